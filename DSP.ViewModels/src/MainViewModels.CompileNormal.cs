/*
 * Builds the complete setup record for one DSP unit from the module configuration stored under the
 * _demoip key, and seals it with a CRC. Top-level modules fill single records such as automixer,
 * input, output, mixer, system and 3A parameters. Each input channel's chain then fills up to five
 * slots, and each output channel's chain up to four. Module parameters come from
 * ParamManagerCollection under the same key, found by each module's DspIndex. The crc field stays
 * zero until group is copied, and the checksum is taken last over the whole marshalled record.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SimpleMvvmToolkit;
using DSP.Config;
using DSP.Models;
using static DSP.Protocol.DataStructs;
using DSP.Common;
using DSP.User;
using System.Windows.Interop;
using System.Windows.Forms;
using System.IO.Ports;
using System.Security.Cryptography;
using DSP.Protocol;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace DSP.ViewModels
{
    /// <summary>
    /// 主页的逻辑处理类。
    /// </summary>
    public partial class MainViewModels : ViewModelBase<MainViewModels>
    {
        /// <summary>
        /// 获取数据，并打包成PC连接DSP的协议
        /// </summary>
        public tag_setup compileData()
        {
            // This is a fresh record for each call. Any field or slot not written below keeps the
            // value the tag_setup(0) constructor gives it. That includes the in and out slots past
            // the end of a chain that is shorter than the slot count.
            tag_setup tag_setup_return = new tag_setup(0);
            // crc is held at zero from here to the end. The early return below hands back a record
            // with crc 0, and the final checksum is computed over bytes whose crc field is zero.
            tag_setup_return.crc = 0;
            // Both DSPParamConfigCollection.DicModuleConfig and
            // ParamManagerCollection.DicParamManager are indexed with _demoip throughout, so the
            // selected device must have an entry in each. The config supplies the module layout
            // (which modules, in which chains and order), and the param manager supplies their
            // parameter objects, keyed by DspIndex.
            DspModuleConfig dspconfig = DSPParamConfigCollection.DicModuleConfig[_demoip];
            // A null config ends the build at once. The caller gets the bare record with crc 0, no
            // module data, no group copied and no checksum computed.
            if (dspconfig == null)
            {
                return tag_setup_return;
            }

            // First pass over the flat module list. Each recognised DspType writes one top-level
            // field of the record. If two modules of the same type appear, the later one in list
            // order overwrites the earlier, so the unit only sees the last.
            foreach (DspModule dsp in dspconfig.ListDspModel)
            {
                #region auto
                // Every branch looks up dsp.DspIndex in the device's DspParamDic. The branch only
                // decides which record field receives the result of FillAudioStruct and which
                // struct type that result is cast to.
                switch (dsp.DspType)
                {
                    // Both automixer variants share one field and one packing path. The byte
                    // layout is chosen by the AutoMixer object's own AMType below, not by which of
                    // these two DspType values matched.
                    case EnumDspType.AUTOMIXER:
                    case EnumDspType.LittleAutomixer:
                            // The as-cast yields null instead of throwing when the stored
                            // parameter object is not an AutoMixer.
                            AutoMixer am =
                                ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex] as
                                AutoMixer;
                            // A mismatched parameter object only leaves this switch. The automixer
                            // field stays as the constructor set it, and the loop goes on with the
                            // next module.
                            if (am == null)
                            {
                                break;
                            }
                            // A new tag_automixer replaces any earlier automixer data, so only the
                            // last automixer module in the list is packed.
                            tag_setup_return.automixer = new tag_automixer(0);
                            // type is written before the payload. If AMType matches neither case
                            // below, the unit still receives this type value with an am buffer
                            // that nothing here has filled.
                            tag_setup_return.automixer.type = (ushort)am.AMType;
                            // The am field is a raw byte area. AMType decides which struct gets
                            // serialised into it.
                            switch (am.AMType)
                            {
                                // This matches AMType, the eproc_type carried by the AutoMixer
                                // object, not the DspType that routed the module here.
                                case eproc_type.PROC_AUTOMIXER:
                                    // Precondition: when AMType is PROC_AUTOMIXER, AmData must be
                                    // a SharingMixer. Otherwise the as-cast gives null and the
                                    // FillAudioStruct call throws a NullReferenceException. This
                                    // first pass has no try block, so that exception leaves
                                    // compileData.
                                    byte[] am_bytes = DataPack.ToBytes((am.AmData as SharingMixer).FillAudioStruct());
                                    // ConstrainedCopy writes am_bytes.Length bytes starting at
                                    // offset zero of am. If the serialised struct is longer than
                                    // am, it throws ArgumentException and copies nothing. That
                                    // exception is not caught anywhere in this method.
                                    Array.ConstrainedCopy(am_bytes, 0, tag_setup_return.automixer.am, 0, am_bytes.Length);
                                    break;
                                // The gating type takes the second packing path. Both paths write
                                // from offset zero of the same am buffer, so only one payload is
                                // present at a time.
                                case eproc_type.PROC_GATING_AUTOMIXER:
                                    // Same pattern as above, except that AmData must be a
                                    // GateMixer for this branch to serialise anything.
                                    am_bytes = DataPack.ToBytes((am.AmData as GateMixer).FillAudioStruct());
                                    Array.ConstrainedCopy(am_bytes, 0, tag_setup_return.automixer.am, 0, am_bytes.Length);
                                    break;
                            }
                            break;
                        #endregion
                        #region input
                    // Input, output, main mixer, system setting, echo and 3A parameters each fill
                    // one whole field by direct assignment. No byte copy is needed because each
                    // field already has the struct type being assigned.
                    case EnumDspType.Input:
                            // FillAudioStruct's result is cast straight to tag_input. If the
                            // stored object produces another struct type, the cast throws
                            // InvalidCastException. Since this pass has no try block, the whole
                            // build then fails.
                            tag_setup_return.input = (tag_input)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct());
                            break;
                        #endregion
                        #region ouput
                    case EnumDspType.Output:
                            // The parentheses differ from the other branches, but the meaning is
                            // the same. Member access binds tighter than a cast, so
                            // FillAudioStruct runs first and its result is what gets cast to
                            // tag_output.
                            tag_setup_return.output = (tag_output)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex]).FillAudioStruct();
                            break;
                        #endregion
                    #region mainMixer
                    case EnumDspType.MAINMIXER:
                      // Main mixer parameters go whole into the mainmixer field as tag_mixer,
                      // unlike the per-channel slots below, which receive raw bytes.
                      tag_setup_return.mainmixer = (tag_mixer)(ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct());
                      break;
                    #endregion
                    #region systemSet
                    case EnumDspType.SYSTEMSETTING:
                      // System settings follow the same whole-struct assignment as the input,
                      // output and mixer cases.
                      tag_setup_return.systemSetting = (tag_systemSetting)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                      break;
                    #endregion
                    // AECRef, UseRef, NoRef and the 3A types are read only from this flat list. If
                    // one sat in a channel chain, the chain passes below would give it a PROC_NULL
                    // slot.
                    case EnumDspType.AECRef:
                      tag_setup_return.aec = (tag_aec)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                      break;
                    case EnumDspType.UseRef:
                      // UseRef and NoRef both produce tag_aec_selector values but go into
                      // different fields. UseRef writes aec_selector here, and NoRef writes
                      // ans_selector below.
                      tag_setup_return.aec_selector = (tag_aec_selector)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                      break;
                    // Audio3A and Audio3AV3 are packed the same way into the single pro3a field.
                    // This switch adds nothing to tell them apart; any difference has to come from
                    // what FillAudioStruct returns.
                    case EnumDspType.Audio3A:
                    case EnumDspType.Audio3AV3:
                        tag_setup_return.pro3a = (tag_3a)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                      break;
                    case EnumDspType.NoRef:
                      // ans_selector takes the same tag_aec_selector type as aec_selector, so both
                      // fields share one struct layout.
                      tag_setup_return.ans_selector = (tag_aec_selector)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                      break;
                    // Any other DspType is ignored in this pass. Per-channel processing modules
                    // are read from ListInputDspModel and ListOutputDspModel below.
                    default:
                      break;
                }
            }

            #region In
            // The whole input pass shares one try block. The first exception stops every remaining
            // input channel, not just the current module. Such exceptions include an index past
            // the end of a slot array, a failed cast, or a serialised struct too long for a slot's
            // common buffer. Slots written before the exception keep their data, and the output
            // pass still runs.
            try
            {
                // ListInputDspModel holds one module chain per input channel. in_index is the
                // channel number and selects the element of each in1..in5 array that this chain
                // fills. The channel count must stay within the length of those arrays, or the
                // write throws and the catch ends the input pass.
                for (int in_index = 0; in_index < dspconfig.ListInputDspModel.Count; ++in_index)
                {
                    // i is the module's position within the chain and chooses the slot array:
                    // position 0 goes to in1, position 1 to in2, and so on up to position 4 in
                    // in5. It is reset to zero for each channel.
                    int i = 0;
                    // index is a copy of in_index, used for every slot write in this channel.
                    int index = in_index;
                    // Worked example: channel 2 holds Exp, Comp, an unrecognised type, then DELAY.
                    // The loop writes in1[2] as PROC_EXPANDER, in2[2] as PROC_COMPRESS, in3[2] as
                    // PROC_NULL and in4[2] as PROC_DELAY. in5[2] is left as constructed.
                    foreach (DspModule dsp in dspconfig.ListInputDspModel[in_index])
                    {
                        // Only five slots exist per input channel, so a sixth module and
                        // everything after it in the chain are dropped without notice.
                        if (i >= 5)
                        {
                            // Leaving the foreach ends only this channel. The for loop continues
                            // with the next channel.
                            break;
                        }
                        // Every branch except default follows one pattern. It fetches the
                        // parameters by DspIndex and serialises them with DataPack.ToBytes. It
                        // then puts the bytes at offset zero of a new tag_module's common buffer
                        // and tags that module with the processing type the unit uses to read
                        // them.
                        switch (dsp.DspType)
                        {
                            #region expander
                            // Expander modules become PROC_EXPANDER slots carrying a serialised
                            // tag_expander.
                            case EnumDspType.Exp:
                                tag_expander exp = (tag_expander)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                // Unlike the later input branches, the expander serialises once
                                // before choosing the slot, not inside each case. The bytes copied
                                // are the same either way.
                                byte[] exp_bytes = DataPack.ToBytes(exp);
                                // The guard at the loop head keeps i between 0 and 4 here, so
                                // exactly one case writes a slot for this module.
                                switch (i)
                                {
                                    // Chain position 0 fills in1 for this channel.
                                    case 0:
                                        {
                                            // The slot is rebuilt from a new tag_module before the
                                            // copy, instead of writing into the module already
                                            // stored in the array.
                                            tag_setup_return.in1[index] = new tag_module(0);
                                            // ConstrainedCopy fills only the first
                                            // exp_bytes.Length bytes of common; the rest keeps
                                            // what the new module started with. A struct longer
                                            // than common throws, and the catch below ends the
                                            // input pass.
                                            Array.ConstrainedCopy(exp_bytes, 0, tag_setup_return.in1[index].common, 0, exp_bytes.Length);
                                            // proc_type must describe the struct copied into
                                            // common. In every non-default input case the two are
                                            // written together for the same slot.
                                            tag_setup_return.in1[index].proc_type =
                                                (byte)eproc_type.PROC_EXPANDER;
                                            break;
                                        }
                                    case 1:
                                        {
                                            tag_setup_return.in2[index] = new tag_module(0);
                                            Array.ConstrainedCopy(exp_bytes, 0, tag_setup_return.in2[index].common, 0, exp_bytes.Length);
                                            tag_setup_return.in2[index].proc_type =
                                                (byte)eproc_type.PROC_EXPANDER;
                                            break;
                                        }
                                    case 2:
                                        {
                                            tag_setup_return.in3[index] = new tag_module(0);
                                            Array.ConstrainedCopy(exp_bytes, 0, tag_setup_return.in3[index].common, 0, exp_bytes.Length);
                                            tag_setup_return.in3[index].proc_type =
                                                (byte)eproc_type.PROC_EXPANDER;
                                            break;
                                        }
                                    case 3:
                                        {
                                            tag_setup_return.in4[index] = new tag_module(0);
                                            Array.ConstrainedCopy(exp_bytes, 0, tag_setup_return.in4[index].common, 0, exp_bytes.Length);
                                            tag_setup_return.in4[index].proc_type =
                                                (byte)eproc_type.PROC_EXPANDER;
                                            break;
                                        }
                                    // Chain position 4 fills in5, the last input slot.
                                    case 4:
                                        {
                                            tag_setup_return.in5[index] = new tag_module(0);
                                            Array.ConstrainedCopy(exp_bytes, 0, tag_setup_return.in5[index].common, 0, exp_bytes.Length);
                                            tag_setup_return.in5[index].proc_type =
                                                (byte)eproc_type.PROC_EXPANDER;
                                            break;
                                        }
                                    default:
                                        {
                                            break;
                                        }
                                }
                                // Leaves the DspType switch so that i can advance for the next
                                // module.
                                break;
                            #endregion
                            #region compress
                            // Compressor modules serialise a tag_compress into a PROC_COMPRESS
                            // slot. From here on, each case runs the serialisation itself.
                            case EnumDspType.Comp:
                                tag_compress comp = (tag_compress)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                switch (i)
                                {
                                    case 0:
                                        byte[] comp_bytes = DataPack.ToBytes(comp);
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        // The copy starts at offset 0 of both arrays. common must
                                        // be at least comp_bytes.Length long, or ConstrainedCopy
                                        // throws and writes nothing into common.
                                        Array.ConstrainedCopy(comp_bytes, 0, tag_setup_return.in1[index].common, 0, comp_bytes.Length);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_COMPRESS;
                                        break;
                                    case 1:
                                        // comp_bytes is in scope here because of its declaration
                                        // in case 0, since all cases share one switch block. It is
                                        // definitely assigned only by this line, because case 0
                                        // does not run on this path.
                                        comp_bytes = DataPack.ToBytes(comp);
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(comp_bytes, 0, tag_setup_return.in2[index].common, 0, comp_bytes.Length);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_COMPRESS;
                                        break;
                                    case 2:
                                        comp_bytes = DataPack.ToBytes(comp);
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(comp_bytes, 0, tag_setup_return.in3[index].common, 0, comp_bytes.Length);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_COMPRESS;
                                        break;
                                    case 3:
                                        comp_bytes = DataPack.ToBytes(comp);
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(comp_bytes, 0, tag_setup_return.in4[index].common, 0, comp_bytes.Length);
                                        tag_setup_return.in4[index].proc_type =
                                            (byte)eproc_type.PROC_COMPRESS;
                                        break;
                                    case 4:
                                        comp_bytes = DataPack.ToBytes(comp);
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        Array.ConstrainedCopy(comp_bytes, 0, tag_setup_return.in5[index].common, 0, comp_bytes.Length);
                                        tag_setup_return.in5[index].proc_type =
                                            (byte)eproc_type.PROC_COMPRESS;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region ducker
                            case EnumDspType.DUCKER:
                                // Ducker modules map to tag_ducker and PROC_DUCKER, following the
                                // same position-to-slot rule.
                                tag_ducker ducker = (tag_ducker)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                switch (i)
                                {
                                    case 0:
                                        // Serialisation runs inside the matching case, so each
                                        // ducker module makes exactly one ToBytes call.
                                        byte[] ducker_bytes = DataPack.ToBytes(ducker);
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(ducker_bytes, 0, tag_setup_return.in1[index].common, 0, ducker_bytes.Length);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_DUCKER;
                                        break;
                                    case 1:
                                        ducker_bytes = DataPack.ToBytes(ducker);
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(ducker_bytes, 0, tag_setup_return.in2[index].common, 0, ducker_bytes.Length);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_DUCKER;
                                        break;
                                    case 2:
                                        ducker_bytes = DataPack.ToBytes(ducker);
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(ducker_bytes, 0, tag_setup_return.in3[index].common, 0, ducker_bytes.Length);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_DUCKER;
                                        break;
                                    case 3:
                                        ducker_bytes = DataPack.ToBytes(ducker);
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(ducker_bytes, 0, tag_setup_return.in4[index].common, 0, ducker_bytes.Length);
                                        // At the fourth chain position the ducker lands in in4.
                                        // The module's position, not its type, decides the slot
                                        // array.
                                        tag_setup_return.in4[index].proc_type = (byte)eproc_type.PROC_DUCKER;
                                        break;
                                    case 4:
                                        ducker_bytes = DataPack.ToBytes(ducker);
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        Array.ConstrainedCopy(ducker_bytes, 0, tag_setup_return.in5[index].common, 0, ducker_bytes.Length);
                                        tag_setup_return.in5[index].proc_type =
                                            (byte)eproc_type.PROC_DUCKER;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region gate
                            // The gate module is tagged eproc_type.PROC_ANS rather than with a
                            // gate-named value. The unit is told to read these bytes as that
                            // processing type.
                            case EnumDspType.GATE:
                                tag_gate gate = (tag_gate)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                switch (i)
                                {
                                    case 0:
                                        byte[] gate_bytes = DataPack.ToBytes(gate);
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(gate_bytes, 0, tag_setup_return.in1[index].common, 0, gate_bytes.Length);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_ANS;
                                        break;
                                    case 1:
                                        gate_bytes = DataPack.ToBytes(gate);
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(gate_bytes, 0, tag_setup_return.in2[index].common, 0, gate_bytes.Length);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_ANS;
                                        break;
                                    case 2:
                                        gate_bytes = DataPack.ToBytes(gate);
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(gate_bytes, 0, tag_setup_return.in3[index].common, 0, gate_bytes.Length);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_ANS;
                                        break;
                                    case 3:
                                        gate_bytes = DataPack.ToBytes(gate);
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(gate_bytes, 0, tag_setup_return.in4[index].common, 0, gate_bytes.Length);
                                        tag_setup_return.in4[index].proc_type =
                                            (byte)eproc_type.PROC_ANS;
                                        break;
                                    case 4:
                                        gate_bytes = DataPack.ToBytes(gate);
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        Array.ConstrainedCopy(gate_bytes, 0, tag_setup_return.in5[index].common, 0, gate_bytes.Length);
                                        tag_setup_return.in5[index].proc_type =
                                            (byte)eproc_type.PROC_ANS;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region speech limiter
                            case EnumDspType.SPL:
                                // Speech limiter modules produce a tag_spl, tagged
                                // PROC_CONTINUNOUS_SPL in whichever of the five slots their
                                // position selects.
                                tag_spl spl = (tag_spl)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                switch (i)
                                {
                                    case 0:
                                        byte[] spl_bytes = DataPack.ToBytes(spl);
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(spl_bytes, 0, tag_setup_return.in1[index].common, 0, spl_bytes.Length);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_CONTINUNOUS_SPL;
                                        break;
                                    case 1:
                                        spl_bytes = DataPack.ToBytes(spl);
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(spl_bytes, 0, tag_setup_return.in2[index].common, 0, spl_bytes.Length);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_CONTINUNOUS_SPL;
                                        break;
                                    case 2:
                                        spl_bytes = DataPack.ToBytes(spl);
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(spl_bytes, 0, tag_setup_return.in3[index].common, 0, spl_bytes.Length);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_CONTINUNOUS_SPL;
                                        break;
                                    case 3:
                                        spl_bytes = DataPack.ToBytes(spl);
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(spl_bytes, 0, tag_setup_return.in4[index].common, 0, spl_bytes.Length);
                                        tag_setup_return.in4[index].proc_type =
                                            (byte)eproc_type.PROC_CONTINUNOUS_SPL;
                                        break;
                                    case 4:
                                        spl_bytes = DataPack.ToBytes(spl);
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        Array.ConstrainedCopy(spl_bytes, 0, tag_setup_return.in5[index].common, 0, spl_bytes.Length);
                                        tag_setup_return.in5[index].proc_type = (byte)eproc_type.PROC_CONTINUNOUS_SPL;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region agc
                            case EnumDspType.AGC:
                                // AGC modules produce a tag_agc, tagged PROC_AGC in the slot their
                                // position selects.
                                tag_agc agc = (tag_agc)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                switch (i)
                                {
                                    case 0:
                                        byte[] agc_bytes = DataPack.ToBytes(agc);
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(agc_bytes, 0, tag_setup_return.in1[index].common, 0, agc_bytes.Length);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_AGC;
                                        break;
                                    case 1:
                                        agc_bytes = DataPack.ToBytes(agc);
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(agc_bytes, 0, tag_setup_return.in2[index].common, 0, agc_bytes.Length);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_AGC;
                                        break;
                                    case 2:
                                        agc_bytes = DataPack.ToBytes(agc);
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(agc_bytes, 0, tag_setup_return.in3[index].common, 0, agc_bytes.Length);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_AGC;
                                        break;
                                    case 3:
                                        agc_bytes = DataPack.ToBytes(agc);
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(agc_bytes, 0, tag_setup_return.in4[index].common, 0, agc_bytes.Length);
                                        tag_setup_return.in4[index].proc_type =
                                            (byte)eproc_type.PROC_AGC;
                                        break;
                                    case 4:
                                        agc_bytes = DataPack.ToBytes(agc);
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        Array.ConstrainedCopy(agc_bytes, 0, tag_setup_return.in5[index].common, 0, agc_bytes.Length);
                                        tag_setup_return.in5[index].proc_type =
                                            (byte)eproc_type.PROC_AGC;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region type-speech eq
                            // Three EnumDspType values share this branch: the HPF and LPF
                            // three-band forms and the six-band form. All serialise as tag_eq and
                            // are tagged PROC_EQ, so the slot itself does not record which of the
                            // three it came from.
                            case EnumDspType.In3BandEQHPF:
                            case EnumDspType.In3BandEQLPF:
                            case EnumDspType.In6BandEQ:
                                // The cast relies on FillAudioStruct returning a tag_eq for all
                                // three EQ variants. Any other struct type throws
                                // InvalidCastException, and the input try catches it.
                                tag_eq eq = (tag_eq)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                switch (i)
                                {
                                    case 0:
                                        byte[] eq_bytes = DataPack.ToBytes(eq);
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in1[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_EQ;
                                        break;
                                    case 1:
                                        eq_bytes = DataPack.ToBytes(eq);
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in2[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_EQ;
                                        break;
                                    case 2:
                                        eq_bytes = DataPack.ToBytes(eq);
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in3[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_EQ;
                                        break;
                                    case 3:
                                        eq_bytes = DataPack.ToBytes(eq);
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in4[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in4[index].proc_type =
                                            (byte)eproc_type.PROC_EQ;
                                        break;
                                    case 4:
                                        eq_bytes = DataPack.ToBytes(eq);
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in5[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in5[index].proc_type =
                                            (byte)eproc_type.PROC_EQ;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region type-Graphic eq
                            // The three graphic EQ sizes likewise share tag_geq and PROC_GEQ. The
                            // local can be named eq_bytes again because the earlier eq_bytes lives
                            // in the other branch's inner switch block.
                            case EnumDspType.In3BandGEQ:
                            case EnumDspType.In31BandGEQ:
                            case EnumDspType.In62BandGEQ:
                                tag_geq geq = (tag_geq)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                switch (i)
                                {
                                    case 0:
                                        byte[] eq_bytes = DataPack.ToBytes(geq);
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in1[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_GEQ;
                                        break;
                                    case 1:
                                        eq_bytes = DataPack.ToBytes(geq);
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in2[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_GEQ;
                                        break;
                                    case 2:
                                        eq_bytes = DataPack.ToBytes(geq);
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in3[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_GEQ;
                                        break;
                                    case 3:
                                        eq_bytes = DataPack.ToBytes(geq);
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in4[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in4[index].proc_type =
                                            (byte)eproc_type.PROC_GEQ;
                                        break;
                                    case 4:
                                        eq_bytes = DataPack.ToBytes(geq);
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        Array.ConstrainedCopy(eq_bytes, 0, tag_setup_return.in5[index].common, 0, eq_bytes.Length);
                                        tag_setup_return.in5[index].proc_type =
                                            (byte)eproc_type.PROC_GEQ;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region type-feedback
                            // Feedback removal, one-band notch and ten-band PEQ modules all
                            // serialise as tag_feedback under PROC_FEEDBACK.
                            case EnumDspType.FeedBackDelete:
                            case EnumDspType.FeedBack1BandNotchEQ:
                            case EnumDspType.FeedBack10BandPEQ:
                                // The feedback parameters are fetched and cast before the slot is
                                // picked. A cast failure therefore throws at any chain position
                                // and ends the input pass through the catch.
                                tag_feedback feedback = (tag_feedback)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                switch (i)
                                {
                                    case 0:
                                        byte[] feedback_bytes = DataPack.ToBytes(feedback);
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(feedback_bytes, 0, tag_setup_return.in1[index].common, 0, feedback_bytes.Length);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_FEEDBACK;
                                        break;
                                    case 1:
                                        feedback_bytes = DataPack.ToBytes(feedback);
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(feedback_bytes, 0, tag_setup_return.in2[index].common, 0, feedback_bytes.Length);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_FEEDBACK;
                                        break;
                                    case 2:
                                        feedback_bytes = DataPack.ToBytes(feedback);
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(feedback_bytes, 0, tag_setup_return.in3[index].common, 0, feedback_bytes.Length);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_FEEDBACK;
                                        break;
                                    case 3:
                                        feedback_bytes = DataPack.ToBytes(feedback);
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(feedback_bytes, 0, tag_setup_return.in4[index].common, 0, feedback_bytes.Length);
                                        tag_setup_return.in4[index].proc_type =
                                            (byte)eproc_type.PROC_FEEDBACK;
                                        break;
                                    case 4:
                                        feedback_bytes = DataPack.ToBytes(feedback);
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        Array.ConstrainedCopy(feedback_bytes, 0, tag_setup_return.in5[index].common, 0, feedback_bytes.Length);
                                        tag_setup_return.in5[index].proc_type =
                                            (byte)eproc_type.PROC_FEEDBACK;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region delay
                            case EnumDspType.DELAY:
                                // Delay on an input chain uses tag_delay and PROC_DELAY. The
                                // output pass handles DELAY the same way, but into out slots.
                                tag_delay delay = (tag_delay)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                switch (i)
                                {
                                    case 0:
                                        byte[] delay_bytes = DataPack.ToBytes(delay);
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(delay_bytes, 0, tag_setup_return.in1[index].common, 0, delay_bytes.Length);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_DELAY;
                                        break;
                                    case 1:
                                        delay_bytes = DataPack.ToBytes(delay);
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(delay_bytes, 0, tag_setup_return.in2[index].common, 0, delay_bytes.Length);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_DELAY;
                                        break;
                                    case 2:
                                        delay_bytes = DataPack.ToBytes(delay);
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(delay_bytes, 0, tag_setup_return.in3[index].common, 0, delay_bytes.Length);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_DELAY;
                                        break;
                                    case 3:
                                        delay_bytes = DataPack.ToBytes(delay);
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(delay_bytes, 0, tag_setup_return.in4[index].common, 0, delay_bytes.Length);
                                        tag_setup_return.in4[index].proc_type =
                                            (byte)eproc_type.PROC_DELAY;
                                        break;
                                    case 4:
                                        delay_bytes = DataPack.ToBytes(delay);
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        Array.ConstrainedCopy(delay_bytes, 0, tag_setup_return.in5[index].common, 0, delay_bytes.Length);
                                        tag_setup_return.in5[index].proc_type =
                                            (byte)eproc_type.PROC_DELAY;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            // Any type with no branch above still takes its position. The slot
                            // becomes an empty tag_module tagged PROC_NULL. No parameters are
                            // fetched, so such a module needs no DspParamDic entry.
                            default:
                                switch (i)
                                {
                                    case 0:
                                        // No bytes are copied, so common keeps whatever state the
                                        // tag_module constructor gave it.
                                        tag_setup_return.in1[index] = new tag_module(0);
                                        tag_setup_return.in1[index].proc_type =
                                            (byte)eproc_type.PROC_NULL;
                                        break;
                                    case 1:
                                        tag_setup_return.in2[index] = new tag_module(0);
                                        tag_setup_return.in2[index].proc_type =
                                            (byte)eproc_type.PROC_NULL;
                                        break;
                                    case 2:
                                        tag_setup_return.in3[index] = new tag_module(0);
                                        tag_setup_return.in3[index].proc_type =
                                            (byte)eproc_type.PROC_NULL;
                                        break;
                                    case 3:
                                        tag_setup_return.in4[index] = new tag_module(0);
                                        tag_setup_return.in4[index].proc_type =
                                            (byte)eproc_type.PROC_NULL;
                                        break;
                                    case 4:
                                        tag_setup_return.in5[index] = new tag_module(0);
                                        tag_setup_return.in5[index].proc_type =
                                            (byte)eproc_type.PROC_NULL;
                                        break;
                                    default: break;
                                }
                                break;
                        }
                        // i is incremented after the switch for every module, PROC_NULL ones
                        // included. This keeps slot positions in step with chain order.
                        ++i;
                    }
                }
            }
            catch (Exception)
            {
            }
            #endregion
            #region out
            // The output pass has its own try block. An exception stops the remaining output
            // channels, but the group and CRC steps after it still run, so a partly filled record
            // is still checksummed and returned.
            try
            {
                // ListOutputDspModel holds one chain per output channel. out_index selects the
                // element of out1..out4 that the chain fills.
                for (int out_index = 0; out_index < dspconfig.ListOutputDspModel.Count; ++out_index)
                {
                    int i = 0;
                    int index = out_index;
                    foreach (DspModule dsp in dspconfig.ListOutputDspModel[out_index])
                    {
                        // Output channels have four slots, one fewer than inputs, so the fifth
                        // module onward is dropped. Example: a chain of OutCrossover, In6BandEQ,
                        // OutLimit, DELAY and In3BandGEQ fills out1 with PROC_CROSSOVER, out2 with
                        // PROC_EQ, out3 with PROC_LIMIT and out4 with PROC_DELAY, and ignores the
                        // graphic EQ.
                        if (i >= 4)
                        {
                            break;
                        }
                        // OutPara_bytes is reset to null for each module. Each recognised branch
                        // serialises once into it before its slot switch, and the default branch
                        // never reads it.
                        byte[] OutPara_bytes = null;
                        // Outputs recognise a narrower set than inputs. EQ, graphic EQ and delay
                        // share the input struct types, while crossover and limit appear only
                        // here. Input types such as Exp, Comp or AGC fall to the PROC_NULL default
                        // in this switch.
                        switch (dsp.DspType)
                        {
                            #region type-peq
                            // These are the same three EQ DspType values as on inputs, packed as
                            // tag_eq under PROC_EQ.
                            case EnumDspType.In3BandEQHPF:
                            case EnumDspType.In3BandEQLPF:
                            case EnumDspType.In6BandEQ:
                                // The cast and ToBytes run once per module, outside the slot
                                // switch. The resulting bytes are copied into whichever of
                                // out1..out4 position i selects.
                                tag_eq out_eq = (tag_eq)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                OutPara_bytes = DataPack.ToBytes(out_eq);
                                switch (i)
                                {
                                    case 0:
                                        tag_setup_return.out1[index] = new tag_module(0);
                                        // OutPara_bytes must fit in common. An oversized struct
                                        // throws inside the output try and ends the output pass.
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out1[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out1[index].proc_type =
                                            (byte)eproc_type.PROC_EQ;
                                        break;
                                    case 1:
                                        tag_setup_return.out2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out2[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out2[index].proc_type =
                                            (byte)eproc_type.PROC_EQ;
                                        break;
                                    case 2:
                                        tag_setup_return.out3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out3[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out3[index].proc_type =
                                            (byte)eproc_type.PROC_EQ;
                                        break;
                                    case 3:
                                        tag_setup_return.out4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out4[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out4[index].proc_type =
                                            (byte)eproc_type.PROC_EQ;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region delay
                            // Output delay reuses tag_delay and PROC_DELAY exactly as the input
                            // delay branch does.
                            case EnumDspType.DELAY:
                                tag_delay out_delay = (tag_delay)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                OutPara_bytes = DataPack.ToBytes(out_delay);
                                switch (i)
                                {
                                    case 0:
                                        tag_setup_return.out1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out1[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out1[index].proc_type =
                                            (byte)eproc_type.PROC_DELAY;
                                        break;
                                    case 1:
                                        tag_setup_return.out2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out2[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out2[index].proc_type =
                                            (byte)eproc_type.PROC_DELAY;
                                        break;
                                    case 2:
                                        tag_setup_return.out3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out3[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out3[index].proc_type =
                                            (byte)eproc_type.PROC_DELAY;
                                        break;
                                    case 3:
                                        tag_setup_return.out4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out4[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out4[index].proc_type =
                                            (byte)eproc_type.PROC_DELAY;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region crossover
                            // Crossover is recognised only on outputs and packs a tag_crossover
                            // under PROC_CROSSOVER.
                            case EnumDspType.OutCrossover:
                                tag_crossover out_crossover = (tag_crossover)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                OutPara_bytes = DataPack.ToBytes(out_crossover);
                                switch (i)
                                {
                                    case 0:
                                        tag_setup_return.out1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out1[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out1[index].proc_type =
                                            (byte)eproc_type.PROC_CROSSOVER;
                                        break;
                                    case 1:
                                        tag_setup_return.out2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out2[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out2[index].proc_type =
                                            (byte)eproc_type.PROC_CROSSOVER;
                                        break;
                                    case 2:
                                        tag_setup_return.out3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out3[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out3[index].proc_type =
                                            (byte)eproc_type.PROC_CROSSOVER;
                                        break;
                                    case 3:
                                        tag_setup_return.out4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out4[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out4[index].proc_type =
                                            (byte)eproc_type.PROC_CROSSOVER;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region limit
                            // OutLimit packs a tag_limit under PROC_LIMIT and is also recognised
                            // only on outputs.
                            case EnumDspType.OutLimit:
                                tag_limit out_limit = (tag_limit)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                OutPara_bytes = DataPack.ToBytes(out_limit);
                                switch (i)
                                {
                                    case 0:
                                        tag_setup_return.out1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out1[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out1[index].proc_type =
                                            (byte)eproc_type.PROC_LIMIT;
                                        break;
                                    case 1:
                                        tag_setup_return.out2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out2[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out2[index].proc_type =
                                            (byte)eproc_type.PROC_LIMIT;
                                        break;
                                    case 2:
                                        tag_setup_return.out3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out3[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out3[index].proc_type =
                                            (byte)eproc_type.PROC_LIMIT;
                                        break;
                                    case 3:
                                        tag_setup_return.out4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out4[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out4[index].proc_type =
                                            (byte)eproc_type.PROC_LIMIT;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            #region type graphic eq
                            // Graphic EQ on outputs matches the same In3BandGEQ, In31BandGEQ and
                            // In62BandGEQ values used for inputs and packs a tag_geq under
                            // PROC_GEQ.
                            case EnumDspType.In3BandGEQ:
                            case EnumDspType.In31BandGEQ:
                            case EnumDspType.In62BandGEQ:
                                // This is the same cast as on inputs. If FillAudioStruct returns
                                // another type, the output try catches the exception and the
                                // remaining output channels are skipped.
                                tag_geq out_geq = (tag_geq)DSP.Models.ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dsp.DspIndex].FillAudioStruct();
                                OutPara_bytes = DataPack.ToBytes(out_geq);
                                switch (i)
                                {
                                    case 0:
                                        tag_setup_return.out1[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out1[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out1[index].proc_type =
                                            (byte)eproc_type.PROC_GEQ;
                                        break;
                                    case 1:
                                        tag_setup_return.out2[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out2[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out2[index].proc_type =
                                            (byte)eproc_type.PROC_GEQ;
                                        break;
                                    case 2:
                                        tag_setup_return.out3[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out3[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out3[index].proc_type =
                                            (byte)eproc_type.PROC_GEQ;
                                        break;
                                    case 3:
                                        tag_setup_return.out4[index] = new tag_module(0);
                                        Array.ConstrainedCopy(OutPara_bytes, 0, tag_setup_return.out4[index].common, 0, OutPara_bytes.Length);
                                        tag_setup_return.out4[index].proc_type =
                                            (byte)eproc_type.PROC_GEQ;
                                        break;
                                    default: break;
                                }
                                break;
                            #endregion
                            // Unrecognised output modules keep their position as empty PROC_NULL
                            // slots, matching the input default.
                            default:
                                switch (i)
                                {
                                    case 0:
                                        // Even with no parameters, position 0 still overwrites
                                        // out1[index] with a new empty module.
                                        tag_setup_return.out1[index] = new tag_module(0);
                                        tag_setup_return.out1[index].proc_type =
                                            (byte)eproc_type.PROC_NULL;
                                        break;
                                    case 1:
                                        tag_setup_return.out2[index] = new tag_module(0);
                                        tag_setup_return.out2[index].proc_type =
                                            (byte)eproc_type.PROC_NULL;
                                        break;
                                    case 2:
                                        tag_setup_return.out3[index] = new tag_module(0);
                                        tag_setup_return.out3[index].proc_type =
                                            (byte)eproc_type.PROC_NULL;
                                        break;
                                    case 3:
                                        tag_setup_return.out4[index] = new tag_module(0);
                                        tag_setup_return.out4[index].proc_type =
                                            (byte)eproc_type.PROC_NULL;
                                        break;
                                    default: break;
                                }
                                break;
                        }
                        // i advances for every module, so later modules land in later slots.
                        ++i;
                    }
                }
            }
            catch (Exception)
            {
            }
            #endregion
            // group is not built from the module lists. It is copied from the TagSetup_Normal
            // record held by the same param manager, and it is set before the CRC so that the
            // checksum covers it.
            tag_setup_return.group = ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal.group;
            // The checksum is taken over the marshalled bytes of the record, with
            // Marshal.SizeOf(typeof(tag_setup)) as the length and the crc field still zero from
            // the start. A field written after this line would not be covered, so this must stay
            // the last change before returning.
            tag_setup_return.crc = CRC.ssh_crc32(DataPack.ToBytes(tag_setup_return), Marshal.SizeOf(typeof(tag_setup)));
            // The returned record may be partly filled if either channel pass caught an exception.
            // Its crc is computed over whatever the record held at that point.
            return tag_setup_return;
        }
    }
}
