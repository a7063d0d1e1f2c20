/*
 * Builds one DataStructs_4aec.tag_setup value for the device chosen by _demoip and seals it with a
 * checksum from CRC.ssh_crc32. The module list comes from
 * DSPParamConfigCollection.DicModuleConfig. Each module's current parameters come from
 * ParamManagerCollection.DicParamManager, looked up first by _demoip and then by the module's
 * DspIndex, so both collections must describe the same device. The steps run in a fixed order:
 * single-instance modules by type, then each input chain into in1..in5 by position, then each
 * output chain into out1..out4, then the group, and the checksum last. A failure inside a chain
 * pass ends only that pass, while a failure anywhere else returns the block with crc still 0.
 */
using System;
using System.Windows.Forms;
using SimpleMvvmToolkit;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Common;
using DSP.User;
using System.IO;

namespace DSP.ViewModels
{
    public partial class MainViewModels : ViewModelBase<MainViewModels>
    {
        /// <summary>
        /// Takes no arguments: the device is chosen only by the _demoip field, which must already
        /// name a key in both collections. Every Exception raised inside is caught, so the caller
        /// always gets a value back. That value either carries the computed checksum or still has
        /// the crc of 0 set at the start.
        /// </summary>
        public DataStructs_4aec.tag_setup compileData_4aec()
        {
            // The block starts from its zero-argument defaults. Any chain slot or module that the
            // loops below never reach is sent with those defaults.
            DataStructs_4aec.tag_setup temp = new DataStructs_4aec.tag_setup(0);
            // The checksum field has to be zero before the block is serialized. The CRC at the end
            // is computed over the whole struct, including this field.
            temp.crc = 0;

            //参数管理器文件
            try
            {
                // The dictionary indexer throws if _demoip has no entry. The outer catch then
                // returns the block with crc still 0, so callers can spot an unsealed result by
                // its zero checksum.
                DspModuleConfig File = DSPParamConfigCollection.DicModuleConfig[_demoip];
                // With no module list there is nothing to pack. The block goes back with defaults,
                // no group and a zero checksum.
                if (File == null)
                    return temp;
                else
                {
                    // This pass fills the single-instance modules. The per-channel processing
                    // types are packed by the chain loops further down.
                    foreach (DspModule tempModel in File.ListDspModel)
                    {
                        // The module type alone picks the target field, and DspIndex serves only
                        // as the key into DspParamDic. This switch has no default, so DUCKER,
                        // GATE, SPL, DELAY, LIMIT, FILTER and the BQ types pass through this loop
                        // untouched and are handled only by the chain passes.
                        switch (tempModel.DspType)
                        {
                            // AUTOMIX and GATEMIX both write temp.automixer. If the list holds
                            // both, the later one overwrites the earlier one.
                            case EnumDspType.AUTOMIX:
                            // The parameter lookup below throws if nothing is stored under this
                            // DspIndex. That exception ends the whole build through the outer
                            // catch before any chain is packed.
                            case EnumDspType.GATEMIX:
                                // A parameter object that is not an AutoMixer is skipped, and
                                // temp.automixer keeps its default.
                                AutoMixer automixe = ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex] as AutoMixer;
                                // The plain casts used by the other module types throw on a type
                                // mismatch. This "as" cast is the only place in this loop where a
                                // wrong parameter object passes quietly.
                                if (automixe != null)
                                {
                                    // The automixer field is rebuilt from its constructor before
                                    // it is filled. When both mixer types are present, the second
                                    // one therefore starts from the constructor's defaults instead
                                    // of writing over the first one's bytes.
                                    temp.automixer = new DataStructs_4aec.tag_automixer(0);
                                    // The type is written even when AMType matches neither case
                                    // below. In that case am stays all zero.
                                    temp.automixer.type = (ushort)automixe.AMType;
                                    // The type field and the contents of am have to agree. The
                                    // device gets in type the same AMType that chose the layout
                                    // copied here, so changing one without the other would
                                    // mismatch them.
                                    switch (automixe.AMType)
                                    {
                                        // Sharing mixer: the struct from FillAudioStruct is turned
                                        // into bytes by DataPack.ToBytes and copied to the very
                                        // start of am.
                                        case eproc_type.PROC_AUTOMIXER:
                                            {
                                                // AmData must actually be a SharingMixer when AMType
                                                // says sharing. Otherwise the "as" gives null, the
                                                // call throws, and the outer catch returns an
                                                // unsealed block.
                                                byte[] da = DataPack.ToBytes((automixe.AmData as SharingMixer).FillAudioStruct());
                                                // ConstrainedCopy throws if the packed bytes are
                                                // longer than am. Shorter data leaves the tail of am
                                                // at zero.
                                                Array.ConstrainedCopy(da, 0, temp.automixer.am, 0, da.Length);
                                            }
                                            // This break leaves only the AMType switch. The module
                                            // case still ends at its own break further down.
                                            break;
                                        // Gating mixer: same path as the sharing case, but the
                                        // bytes come from the GateMixer's struct.
                                        case eproc_type.PROC_GATING_AUTOMIXER:
                                            {
                                                // Same rule as the sharing case: AmData must be a
                                                // GateMixer whenever AMType is the gating type.
                                                byte[] da = DataPack.ToBytes((automixe.AmData as GateMixer).FillAudioStruct());
                                                // As in the sharing case, the copy length is the
                                                // length of the packed data, so am must be at least
                                                // that long for the copy to succeed.
                                                Array.ConstrainedCopy(da, 0, temp.automixer.am, 0, da.Length);
                                            }
                                            break;
                                    }

                                }
                                // Ends the mixer case whether or not a mixer was packed.
                                break;
                            // INPUT fills the single input field directly, with no slot or
                            // position involved. A second INPUT module later in the list replaces
                            // the first.
                            case EnumDspType.INPUT:
                                // FillAudioStruct must return exactly tag_input here. Any other
                                // type fails the unboxing cast and aborts the whole build through
                                // the outer catch.
                                temp.input = (DataStructs_4aec.tag_input)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            case EnumDspType.OUTPUT:
                                // OUTPUT follows the same rule as INPUT. FillAudioStruct must
                                // return a tag_output, and the last OUTPUT module in the list
                                // decides the field.
                                temp.output = (DataStructs_4aec.tag_output)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            case EnumDspType.MAINMIXER:
                                // The main mixer is packed as tag_mixer into its own field. Its
                                // parameters are read from the manager entry under this module's
                                // DspIndex.
                                temp.mainmixer = (DataStructs_4aec.tag_mixer)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            case EnumDspType.SYSTEMSETTING:
                                // The system settings struct is stored as it is. Anything
                                // FillAudioStruct puts into it is covered by the checksum computed
                                // at the end.
                                temp.systemSetting = (DataStructs_4aec.tag_systemSetting)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            // The four AEC module types map one-to-one onto aec[0] to aec[3]. The
                            // array is assumed to hold at least four entries.
                            case EnumDspType.AEC0:
                                // An AEC type absent from the list leaves its entry as the setup
                                // constructor made it. The entry comes from the module type and
                                // not from list order, so AEC modules may appear in any order.
                                temp.aec[0] = (DataStructs_4aec.tag_aec)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            case EnumDspType.AEC1:
                                // AEC1 is always written to index 1, however many AEC modules come
                                // before it in the list.
                                temp.aec[1] = (DataStructs_4aec.tag_aec)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            case EnumDspType.AEC2:
                                // AEC2 is fixed to index 2 in the same way.
                                temp.aec[2] = (DataStructs_4aec.tag_aec)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            case EnumDspType.AEC3:
                                // AEC3 is the highest index written. If the aec field holds fewer
                                // than four entries, this assignment throws and the outer catch
                                // ends the build.
                                temp.aec[3] = (DataStructs_4aec.tag_aec)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            case EnumDspType.AECSELECTOR:
                                // FillAudioStruct for this module must return tag_aec_selector, or
                                // the cast aborts the build.
                                temp.aec_selector = (DataStructs_4aec.tag_aec_selector)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            // PRO3A and PRO3A2 share the pro3a field, so the last one in the list
                            // wins.
                            case EnumDspType.PRO3A:
                            case EnumDspType.PRO3A2:
                                // Both PRO3A types are cast to tag_3a, so both parameter classes
                                // must produce that same struct type.
                                temp.pro3a = (DataStructs_4aec.tag_3a)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                break;
                            // The NS selector is read from its own DspIndex and does not touch
                            // aec_selector.
                            case EnumDspType.NSSELECTOR:
                                // The noise-suppression selector is packed with the same struct
                                // type as the AEC selector but goes into its own field.
                                temp.ans_selector = (DataStructs_4aec.tag_aec_selector)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct());
                                // Ends the NS selector case. The list loop then moves on to the
                                // next module.
                                break;
                            // These types live inside the per-channel chains and are packed by the
                            // loops below. Here they are deliberately ignored.
                            case EnumDspType.EXP:
                            // These chain types get an explicit empty case. Types that are simply
                            // not listed, such as DELAY or DUCKER, are passed over in the same way
                            // because the switch has no default.
                            case EnumDspType.COM:
                            case EnumDspType.AGC:
                            case EnumDspType.EQ0:
                            case EnumDspType.EQ1:
                            case EnumDspType.EQ2:
                            case EnumDspType.FB1:
                            case EnumDspType.FB2:
                            case EnumDspType.FB3:
                                // This break only leaves the switch, and the foreach continues
                                // with the next module.
                                break;

                        }
                    }
                    //相当于留出5通道的空位给前置模块，只有这样才能兼容EQ和压缩的对号入座。
                    try
                    {
                        // Channel i of ListInputDspModel fills index i of in1..in5. The slot
                        // arrays must be at least as long as the channel list, otherwise the inner
                        // catch ends packing at that channel.
                        for (int i = 0; i < File.ListInputDspModel.Count; i++)
                        {
                            // j is the module's position in the channel's chain and picks the
                            // slot: 0 goes to in1, 1 to in2, and so on up to 4 for in5.
                            int j = 0;
                            // Each element of ListInputDspModel is one channel's chain, and its
                            // order is the slot order. Example chain [EQ0, COM, DUCKER, unknown,
                            // DELAY, AGC]: EQ0 goes to in1 with proc_type 3, COM to in2 with 5,
                            // DUCKER to in3 with 23, the unknown one leaves in4 empty with 0,
                            // DELAY goes to in5 with 8, and AGC at j=5 gets no slot.
                            foreach (DspModule tempModel in File.ListInputDspModel[i])
                            {
                                // Only the first five modules of a chain have a slot. j keeps
                                // counting past them, so a sixth module is silently dropped rather
                                // than overwriting in5.
                                if (j < 5)
                                    switch (tempModel.DspType)
                                    {
                                        // The expander's parameters must produce a tag_expander.
                                        // On a mismatch the cast throws and the inner catch ends
                                        // the input pass here. Earlier channels and this channel's
                                        // earlier slots stay packed, while later channels keep the
                                        // constructor's defaults.
                                        case EnumDspType.EXP:
                                            // Each module is serialized to bytes and copied into
                                            // the slot's common buffer. proc_type then tells the
                                            // device how to read that buffer.
                                            byte[] exBytes = DataPack.ToBytes((DataStructs_4aec.tag_expander)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            // The j<5 guard limits j to 0..4 here, so exactly one
                                            // case of this switch runs for each module that
                                            // reaches it.
                                            switch (j)
                                            {
                                                // in1 holds the first position of every channel,
                                                // indexed by channel number i.
                                                case 0:
                                                    // The slot is recreated before the copy so that
                                                    // bytes from an earlier fill cannot survive past the
                                                    // new payload.
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    // Array.ConstrainedCopy either copies everything or
                                                    // undoes its changes, so a failed copy leaves common
                                                    // as the constructor made it. A successful one fills
                                                    // common from index 0 for exBytes.Length bytes and
                                                    // leaves the rest untouched.
                                                    Array.ConstrainedCopy(exBytes, 0, temp.in1[i].common, 0, exBytes.Length);
                                                    // Expander slots are tagged with proc_type 4. The
                                                    // number has to stay paired with the tag_expander
                                                    // layout.
                                                    temp.in1[i].proc_type = 4;
                                                    // Leaves only the position switch. The outer break
                                                    // ends the EXP case.
                                                    break;
                                                case 1:
                                                    // Second position of channel i. This case differs
                                                    // from the others only in which slot array it
                                                    // writes.
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(exBytes, 0, temp.in2[i].common, 0, exBytes.Length);
                                                    temp.in2[i].proc_type = 4;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(exBytes, 0, temp.in3[i].common, 0, exBytes.Length);
                                                    temp.in3[i].proc_type = 4;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(exBytes, 0, temp.in4[i].common, 0, exBytes.Length);
                                                    temp.in4[i].proc_type = 4;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(exBytes, 0, temp.in5[i].common, 0, exBytes.Length);
                                                    temp.in5[i].proc_type = 4;
                                                    break;
                                            }

                                            // Ends the EXP case. j is then advanced for the next
                                            // module in this chain.
                                            break;
                                        case EnumDspType.COM:
                                            // The compressor's parameters must produce a
                                            // tag_compress. Its bytes land in whichever slot array
                                            // j selects.
                                            byte[] comBytes = DataPack.ToBytes((DataStructs_4aec.tag_compress)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            // Same five-way position switch as the expander case.
                                            // Only the bytes and the proc_type differ.
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(comBytes, 0, temp.in1[i].common, 0, comBytes.Length);
                                                    // Compressor slots use proc_type 5.
                                                    temp.in1[i].proc_type = 5;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(comBytes, 0, temp.in2[i].common, 0, comBytes.Length);
                                                    temp.in2[i].proc_type = 5;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(comBytes, 0, temp.in3[i].common, 0, comBytes.Length);
                                                    temp.in3[i].proc_type = 5;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(comBytes, 0, temp.in4[i].common, 0, comBytes.Length);
                                                    temp.in4[i].proc_type = 5;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(comBytes, 0, temp.in5[i].common, 0, comBytes.Length);
                                                    temp.in5[i].proc_type = 5;
                                                    break;
                                            }
                                            break;
                                        // DUCKER is handled only in input chains. In the first
                                        // loop it is not listed, and in an output chain it falls
                                        // to the default and leaves an empty slot.
                                        case EnumDspType.DUCKER:
                                            // The ducker's parameters must produce a tag_ducker,
                                            // or the input pass ends at this channel.
                                            byte[] duckerBytes = DataPack.ToBytes((DataStructs_4aec.tag_ducker)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(duckerBytes, 0, temp.in1[i].common, 0, duckerBytes.Length);
                                                    // Ducker slots use proc_type 23.
                                                    temp.in1[i].proc_type = 23;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(duckerBytes, 0, temp.in2[i].common, 0, duckerBytes.Length);
                                                    temp.in2[i].proc_type = 23;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(duckerBytes, 0, temp.in3[i].common, 0, duckerBytes.Length);
                                                    temp.in3[i].proc_type = 23;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(duckerBytes, 0, temp.in4[i].common, 0, duckerBytes.Length);
                                                    temp.in4[i].proc_type = 23;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(duckerBytes, 0, temp.in5[i].common, 0, duckerBytes.Length);
                                                    temp.in5[i].proc_type = 23;
                                                    break;
                                            }
                                            break;
                                        // GATE is likewise packed only on the input side. A gate
                                        // in an output chain gets an empty proc_type 0 slot.
                                        case EnumDspType.GATE:
                                            // The gate's struct is tag_gate. Its packed length
                                            // must not exceed the slot's common buffer.
                                            byte[] gateBytes = DataPack.ToBytes((DataStructs_4aec.tag_gate)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(gateBytes, 0, temp.in1[i].common, 0, gateBytes.Length);
                                                    // Gate slots use proc_type 22.
                                                    temp.in1[i].proc_type = 22;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(gateBytes, 0, temp.in2[i].common, 0, gateBytes.Length);
                                                    temp.in2[i].proc_type = 22;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(gateBytes, 0, temp.in3[i].common, 0, gateBytes.Length);
                                                    temp.in3[i].proc_type = 22;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(gateBytes, 0, temp.in4[i].common, 0, gateBytes.Length);
                                                    temp.in4[i].proc_type = 22;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(gateBytes, 0, temp.in5[i].common, 0, gateBytes.Length);
                                                    temp.in5[i].proc_type = 22;
                                                    break;
                                            }
                                            break;
                                        // SPL appears only in this input switch, so an SPL module
                                        // anywhere else is either skipped or turned into an empty
                                        // slot.
                                        case EnumDspType.SPL:
                                            // The SPL parameters must produce a tag_spl.
                                            byte[] splBytes = DataPack.ToBytes((DataStructs_4aec.tag_spl)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(splBytes, 0, temp.in1[i].common, 0, splBytes.Length);
                                                    // SPL slots use proc_type 21.
                                                    temp.in1[i].proc_type = 21;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(splBytes, 0, temp.in2[i].common, 0, splBytes.Length);
                                                    temp.in2[i].proc_type = 21;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(splBytes, 0, temp.in3[i].common, 0, splBytes.Length);
                                                    temp.in3[i].proc_type = 21;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(splBytes, 0, temp.in4[i].common, 0, splBytes.Length);
                                                    temp.in4[i].proc_type = 21;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(splBytes, 0, temp.in5[i].common, 0, splBytes.Length);
                                                    temp.in5[i].proc_type = 21;
                                                    break;
                                            }
                                            break;
                                        // AGC is also named in the first loop's ignore list, so
                                        // this is the only place its parameters are packed.
                                        case EnumDspType.AGC:
                                            // The AGC parameters must produce a tag_agc.
                                            byte[] agcBytes = DataPack.ToBytes((DataStructs_4aec.tag_agc)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(agcBytes, 0, temp.in1[i].common, 0, agcBytes.Length);
                                                    // AGC slots use proc_type 14.
                                                    temp.in1[i].proc_type = 14;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(agcBytes, 0, temp.in2[i].common, 0, agcBytes.Length);
                                                    temp.in2[i].proc_type = 14;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(agcBytes, 0, temp.in3[i].common, 0, agcBytes.Length);
                                                    temp.in3[i].proc_type = 14;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(agcBytes, 0, temp.in4[i].common, 0, agcBytes.Length);
                                                    temp.in4[i].proc_type = 14;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(agcBytes, 0, temp.in5[i].common, 0, agcBytes.Length);
                                                    temp.in5[i].proc_type = 14;
                                                    break;
                                            }
                                            break;
                                        // All three EQ module types share the tag_eq layout and
                                        // proc_type 3.
                                        case EnumDspType.EQ0:
                                        // Which EQ type a module is never reaches the device. Only
                                        // its position and proc_type 3 are sent.
                                        case EnumDspType.EQ1:
                                        case EnumDspType.EQ2:
                                            // Each of the three EQ types must produce a tag_eq,
                                            // since all of them share this cast.
                                            byte[] eqBytes = DataPack.ToBytes((DataStructs_4aec.tag_eq)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(eqBytes, 0, temp.in1[i].common, 0, eqBytes.Length);
                                                    // In this EQ case proc_type is set directly after
                                                    // the copy, as in every other case.
                                                    temp.in1[i].proc_type = 3;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(eqBytes, 0, temp.in2[i].common, 0, eqBytes.Length);
                                                    temp.in2[i].proc_type = 3;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(eqBytes, 0, temp.in3[i].common, 0, eqBytes.Length);
                                                    temp.in3[i].proc_type = 3;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(eqBytes, 0, temp.in4[i].common, 0, eqBytes.Length);
                                                    temp.in4[i].proc_type = 3;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(eqBytes, 0, temp.in5[i].common, 0, eqBytes.Length);
                                                    temp.in5[i].proc_type = 3;
                                                    break;
                                            }
                                            break;
                                        // The BQ types are serialized as tag_geq and tagged 26.
                                        case EnumDspType.BQ0:
                                        // All three BQ types go through one tag_geq cast.
                                        case EnumDspType.BQ1:
                                        case EnumDspType.BQ2:
                                            // The BQ bytes are stored in the same common buffer as
                                            // every other module type. The proc_type written below
                                            // is what tells the types apart.
                                            byte[] bqBytes = DataPack.ToBytes((DataStructs_4aec.tag_geq)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(bqBytes, 0, temp.in1[i].common, 0, bqBytes.Length);
                                                    // BQ slots on the input side use 26, the same value
                                                    // the output chain uses.
                                                    temp.in1[i].proc_type = 26;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(bqBytes, 0, temp.in2[i].common, 0, bqBytes.Length);
                                                    temp.in2[i].proc_type = 26;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(bqBytes, 0, temp.in3[i].common, 0, bqBytes.Length);
                                                    temp.in3[i].proc_type = 26;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(bqBytes, 0, temp.in4[i].common, 0, bqBytes.Length);
                                                    temp.in4[i].proc_type = 26;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(bqBytes, 0, temp.in5[i].common, 0, bqBytes.Length);
                                                    temp.in5[i].proc_type = 26;
                                                    break;
                                            }
                                            break;
                                        // The three FB types share the tag_feedback layout and
                                        // proc_type 12.
                                        case EnumDspType.FB1:
                                        // FB modules are named in the first loop's ignore list and
                                        // are packed only here.
                                        case EnumDspType.FB2:
                                        case EnumDspType.FB3:
                                            // All three FB types must produce a tag_feedback.
                                            byte[] fbBytes = DataPack.ToBytes((DataStructs_4aec.tag_feedback)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(fbBytes, 0, temp.in1[i].common, 0, fbBytes.Length);
                                                    temp.in1[i].proc_type = 12;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(fbBytes, 0, temp.in2[i].common, 0, fbBytes.Length);
                                                    temp.in2[i].proc_type = 12;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(fbBytes, 0, temp.in3[i].common, 0, fbBytes.Length);
                                                    temp.in3[i].proc_type = 12;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(fbBytes, 0, temp.in4[i].common, 0, fbBytes.Length);
                                                    temp.in4[i].proc_type = 12;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(fbBytes, 0, temp.in5[i].common, 0, fbBytes.Length);
                                                    temp.in5[i].proc_type = 12;
                                                    break;
                                            }
                                            break;
                                        // Delay slots use proc_type 8, both here and in the output
                                        // chain.
                                        case EnumDspType.DELAY:
                                            // The delay's parameters must produce a tag_delay.
                                            // This is the one module type, besides EQ and BQ, that
                                            // both chain switches accept.
                                            byte[] delayBytes = DataPack.ToBytes((DataStructs_4aec.tag_delay)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(delayBytes, 0, temp.in1[i].common, 0, delayBytes.Length);
                                                    // Delay on the input side, first position, tagged
                                                    // with the same 8 as on the output side.
                                                    temp.in1[i].proc_type = 8;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(delayBytes, 0, temp.in2[i].common, 0, delayBytes.Length);
                                                    temp.in2[i].proc_type = 8;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(delayBytes, 0, temp.in3[i].common, 0, delayBytes.Length);
                                                    temp.in3[i].proc_type = 8;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(delayBytes, 0, temp.in4[i].common, 0, delayBytes.Length);
                                                    temp.in4[i].proc_type = 8;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(delayBytes, 0, temp.in5[i].common, 0, delayBytes.Length);
                                                    temp.in5[i].proc_type = 8;
                                                    break;
                                            }
                                            break;
                                        // An unrecognised module still takes up its position as an
                                        // empty slot with proc_type 0. This keeps the modules
                                        // after it in their matching slots.
                                        default:
                                            // No bytes are copied here, so common keeps whatever
                                            // tag_module(0) gave it. LIMIT and FILTER modules in
                                            // an input chain land here, because only the output
                                            // switch packs them.
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.in1[i] = new DataStructs_4aec.tag_module(0);
                                                    // proc_type is written as 0 explicitly instead of
                                                    // relying on the constructor's value.
                                                    temp.in1[i].proc_type = 0;
                                                    break;
                                                case 1:
                                                    temp.in2[i] = new DataStructs_4aec.tag_module(0);
                                                    temp.in2[i].proc_type = 0;
                                                    break;
                                                case 2:
                                                    temp.in3[i] = new DataStructs_4aec.tag_module(0);
                                                    temp.in3[i].proc_type = 0;
                                                    break;
                                                case 3:
                                                    temp.in4[i] = new DataStructs_4aec.tag_module(0);
                                                    temp.in4[i].proc_type = 0;
                                                    break;
                                                case 4:
                                                    temp.in5[i] = new DataStructs_4aec.tag_module(0);
                                                    temp.in5[i].proc_type = 0;
                                                    break;
                                            }
                                            break;
                                    }
                                // j advances for every module, including those past the fifth. It
                                // starts again at 0 for each channel, because it is declared
                                // inside the channel loop.
                                j++;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // A separate try means a failure in the input pass does not stop the outputs.
                    // An output failure does not stop the group or the checksum either, so a block
                    // can be sealed while some channels still hold defaults.
                    try
                    {
                        
                        // Output chains follow the same slot rule as inputs, but with four slots,
                        // out1..out4, per channel.
                        for (int i = 0; i < File.ListOutputDspModel.Count; i++)
                        {
                            // Reset for each output channel, so every channel's first module goes
                            // to out1.
                            int j = 0;
                            // Example output chain [FILTER, EQ1, GATE, LIMIT, DELAY]: FILTER goes
                            // to out1 with proc_type 9 and EQ1 to out2 with 3. GATE is not handled
                            // here, so out3 stays empty with 0. LIMIT goes to out4 with 6, and
                            // DELAY at j=4 gets no slot.
                            foreach (DspModule tempModel in File.ListOutputDspModel[i])
                            {
                                // A fifth or later output module is dropped, and j keeps counting.
                                if (j < 4)
                                {
                                    // This one buffer holds the bytes for whichever module type
                                    // matches, despite its name.
                                    byte[] out_eq_byte = null;
                                    // The output switch packs only EQ, DELAY, LIMIT, BQ and
                                    // FILTER. Every other type takes the default branch.
                                    switch (tempModel.DspType)
                                    {
                                        // Output EQs use the same tag_eq cast and proc_type 3 as
                                        // input EQs.
                                        case EnumDspType.EQ0:
                                        case EnumDspType.EQ1:
                                        case EnumDspType.EQ2:
                                            // out_eq_byte is declared inside the loop body and
                                            // starts as null for each module, so no bytes carry
                                            // over from the previous module.
                                            out_eq_byte = DataPack.ToBytes((DataStructs_4aec.tag_eq)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.out1[i] = new DataStructs_4aec.tag_module(0);
                                                    // Copies the packed EQ from offset 0 of out1's
                                                    // common buffer. An exception here ends the output
                                                    // pass at this channel.
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out1[i].common, 0, out_eq_byte.Length);
                                                    temp.out1[i].proc_type = 3;
                                                    break;
                                                case 1:
                                                    temp.out2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out2[i].common, 0, out_eq_byte.Length);
                                                    temp.out2[i].proc_type = 3;
                                                    break;
                                                case 2:
                                                    temp.out3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out3[i].common, 0, out_eq_byte.Length);
                                                    temp.out3[i].proc_type = 3;
                                                    break;
                                                case 3:
                                                    temp.out4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out4[i].common, 0, out_eq_byte.Length);
                                                    temp.out4[i].proc_type = 3;
                                                    break;
                                            }

                                            break;
                                        // Delay on the output side: same tag_delay struct and
                                        // proc_type 8 as on the input side.
                                        case EnumDspType.DELAY:
                                            // Reuses out_eq_byte. It is assigned in this case
                                            // before any copy, so the value never comes from
                                            // another module.
                                            out_eq_byte = DataPack.ToBytes((DataStructs_4aec.tag_delay)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.out1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out1[i].common, 0, out_eq_byte.Length);
                                                    temp.out1[i].proc_type = 8;
                                                    break;
                                                case 1:
                                                    temp.out2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out2[i].common, 0, out_eq_byte.Length);
                                                    temp.out2[i].proc_type = 8;
                                                    break;
                                                case 2:
                                                    temp.out3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out3[i].common, 0, out_eq_byte.Length);
                                                    temp.out3[i].proc_type = 8;
                                                    break;
                                                case 3:
                                                    temp.out4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out4[i].common, 0, out_eq_byte.Length);
                                                    temp.out4[i].proc_type = 8;
                                                    break;
                                            }
                                            break;
                                        // LIMIT appears only in this output switch. In an input
                                        // chain it takes the default branch.
                                        case EnumDspType.LIMIT:
                                            // The limiter's parameters must produce a tag_limit.
                                            out_eq_byte = DataPack.ToBytes((DataStructs_4aec.tag_limit)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.out1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out1[i].common, 0, out_eq_byte.Length);
                                                    // Limiter slots use proc_type 6.
                                                    temp.out1[i].proc_type = 6;
                                                    break;
                                                case 1:
                                                    temp.out2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out2[i].common, 0, out_eq_byte.Length);
                                                    temp.out2[i].proc_type = 6;
                                                    break;
                                                case 2:
                                                    temp.out3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out3[i].common, 0, out_eq_byte.Length);
                                                    temp.out3[i].proc_type = 6;
                                                    break;
                                                case 3:
                                                    temp.out4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(out_eq_byte, 0, temp.out4[i].common, 0, out_eq_byte.Length);
                                                    temp.out4[i].proc_type = 6;
                                                    break;
                                            }
                                            break;
                                        // The BQ types share one cast and one tag, as on the input
                                        // side.
                                        case EnumDspType.BQ0:
                                        case EnumDspType.BQ1:
                                        case EnumDspType.BQ2:
                                            // The BQ case stores its bytes in its own local, and
                                            // out_eq_byte stays null for this module. The input
                                            // side's bqBytes is in a different scope, so the two
                                            // names do not clash.
                                            byte[] bqBytes = DataPack.ToBytes((DataStructs_4aec.tag_geq)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.out1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(bqBytes, 0, temp.out1[i].common, 0, bqBytes.Length);
                                                    temp.out1[i].proc_type = 26;
                                                    break;
                                                case 1:
                                                    temp.out2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(bqBytes, 0, temp.out2[i].common, 0, bqBytes.Length);
                                                    temp.out2[i].proc_type = 26;
                                                    break;
                                                case 2:
                                                    temp.out3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(bqBytes, 0, temp.out3[i].common, 0, bqBytes.Length);
                                                    temp.out3[i].proc_type = 26;
                                                    break;
                                                case 3:
                                                    temp.out4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(bqBytes, 0, temp.out4[i].common, 0, bqBytes.Length);
                                                    temp.out4[i].proc_type = 26;
                                                    break;
                                            }
                                            break;
                                        // FILTER is packed only in output chains.
                                        case EnumDspType.FILTER:
                                            // A FILTER's parameters must produce a tag_crossover.
                                            byte[] filterBytes = DataPack.ToBytes((DataStructs_4aec.tag_crossover)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[tempModel.DspIndex].FillAudioStruct()));
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.out1[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(filterBytes, 0, temp.out1[i].common, 0, filterBytes.Length);
                                                    // Filter modules are packed as tag_crossover and
                                                    // tagged 9.
                                                    temp.out1[i].proc_type = 9;
                                                    break;
                                                case 1:
                                                    temp.out2[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(filterBytes, 0, temp.out2[i].common, 0, filterBytes.Length);
                                                    temp.out2[i].proc_type = 9;
                                                    break;
                                                case 2:
                                                    temp.out3[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(filterBytes, 0, temp.out3[i].common, 0, filterBytes.Length);
                                                    temp.out3[i].proc_type = 9;
                                                    break;
                                                case 3:
                                                    temp.out4[i] = new DataStructs_4aec.tag_module(0);
                                                    Array.ConstrainedCopy(filterBytes, 0, temp.out4[i].common, 0, filterBytes.Length);
                                                    temp.out4[i].proc_type = 9;
                                                    break;
                                            }
                                            break;
                                        // As on the input side, an unknown type leaves an empty
                                        // proc_type 0 slot so the later modules keep their
                                        // positions.
                                        default:
                                            // Types that are packed only in input chains, such as
                                            // EXP, COM, DUCKER, GATE, SPL, AGC and FB, end up here
                                            // when they appear in an output chain. They leave an
                                            // empty slot.
                                            switch (j)
                                            {
                                                case 0:
                                                    temp.out1[i] = new DataStructs_4aec.tag_module(0);
                                                    temp.out1[i].proc_type = 0;
                                                    break;
                                                case 1:
                                                    temp.out2[i] = new DataStructs_4aec.tag_module(0);
                                                    temp.out2[i].proc_type = 0;
                                                    break;
                                                case 2:
                                                    temp.out3[i] = new DataStructs_4aec.tag_module(0);
                                                    temp.out3[i].proc_type = 0;
                                                    break;
                                                case 3:
                                                    temp.out4[i] = new DataStructs_4aec.tag_module(0);
                                                    temp.out4[i].proc_type = 0;
                                                    break;
                                            }
                                            break;
                                    }
                                }
                                // Advances for every output module, so a module beyond the fourth
                                // is counted but never written.
                                j++;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
           
                }
                // The group setting is taken from the stored setup rather than from any module. It
                // must be set before the CRC, or it would fall outside the checksummed bytes.
                temp.group = ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec.group;
                // The CRC covers the full marshalled size of tag_setup with crc still 0. Any field
                // changed after this line makes the checksum stale.
                temp.crc = CRC.ssh_crc32(DataPack.ToBytes(temp), System.Runtime.InteropServices.Marshal.SizeOf(typeof(DataStructs_4aec.tag_setup)));
                // The only return that carries a computed checksum. The early return and the outer
                // catch both return crc 0.
                return temp;
            }
            catch (Exception)
            {
                // Any exception from the lookup, the casts or a copy lands here. The block is
                // returned partly filled with crc 0.
                return temp;
            }       
        }
    }
}
