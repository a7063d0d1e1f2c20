/*
 * Converts one 4aec preset block for a single device address into stage objects inside this
 * partial ParamManager, and builds a map of where each meter's values sit in the live level data.
 * Each stage gets its DspType and labels first. initModule is then called, and the stage object is
 * read from DspParamDic under the module's DspIndex and given its preset struct through
 * FillParams, so initModule has to run before that lookup. Channel counts, the module list and
 * message delivery come from the shared DSPParamConfigCollection, ParamManagerCollection and
 * HelperCollection, each looked up by the IP address. Meter entries are collected per layer while
 * the channels are parsed. Only after both channel loops end are they given absolute byte offsets.
 */
using NAudio;
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace DSP.Models
{
    partial class ParamManager
    {
        #region 解析数据
        /// <summary>
        /// 解析参数
        /// </summary>
        public void AnalysisVertex_normal_4aec(DataStructs_4aec.tag_setup tagParams, IPAddress _demoip, EnumDeviceType deviceType)
        {
            // Rebuilds every stage object and the level meter layout of one device from its preset
            // block. DspParamDic and IndexDspParamDic are replaced. ListInputDspModel and
            // ListOutputDspModel get one stage list per channel. ListLevelData and TotalLevelData
            // describe where each meter sits in the live level data. Failures show a warning
            // instead of throwing, and the completion notifications are sent in every case.
            try
            {
                // Only DicModuleConfig is checked here. DicDSPParamConfig, ParamManagerCollection
                // and DicMsgManager must also hold this address. Otherwise a lookup throws, into
                // the outer catch inside the try, or out of the method from the finally block.
                if (!DSPParamConfigCollection.DicModuleConfig.ContainsKey(_demoip))
                {
                    // Returning here still runs the finally block, so InitNotifyValue and both
                    // notifications fire although nothing was parsed. DspParamDic,
                    // IndexDspParamDic, ListLevelData and TotalLevelData keep the previous parse's
                    // contents, because they are only replaced further down.
                    return;
                }
                // ListDspModel sets the order in which module-level stages are set up. Its last
                // INPUT, OUTPUT and automixer entries also decide which DspIndex the per-input,
                // per-output and automixer meters point at.
                DspModuleConfig dspModuleInfo = DSPParamConfigCollection.DicModuleConfig[_demoip];

                // The dictionaries are replaced with new instances rather than cleared. Any code
                // still holding the old instances keeps the previous preset's stages. Everything
                // below fills the new ones from tagParams.
                DspParamDic = new Dictionary<int, BaseParam>(); //重新初始化
                // IndexDspParamDic is replaced together with DspParamDic, so both start empty for
                // this parse whatever the previous preset held.
                IndexDspParamDic = new Dictionary<string, NotifyValueInfo>();
                // These stay 0 when the module list has no INPUT, OUTPUT or automixer module, and
                // the matching level meters then point at key 0.
                int index_input = 0, index_output = 0;
                int index_am = 0;
                // CPU_Input and CPU_Output are zeroed at the start of every parse, before any
                // module is set up, so values from an earlier preset do not carry over.
                DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU_Input = 0;
                DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU_Output = 0;
                // The automixer type is stored on the ParamManager registered for this address,
                // looked up by IP. It is set before the module loop, so it reflects the preset
                // even when no automixer module is configured.
                ParamManagerCollection.DicParamManager[_demoip].CurrentAutoMixerType = (eproc_type)tagParams.automixer.type; ;
                // A throw inside any branch of this loop skips straight to the outer catch. The
                // per-channel loops and the whole meter layout are then never run, and the preset
                // warning is shown.
                foreach (DspModule dspInfo in dspModuleInfo.ListDspModel)
                {
                    // Module types that no case names, such as DELAY, CROSSOVER, LIMIT or the GEQ
                    // types, go to the default branch and are neither labelled nor set up at
                    // module level.
                    switch (dspInfo.DspType)
                    {
                        // Both automixer kinds share one branch. The configured DspType is
                        // overwritten from the preset's automixer.type, so a module listed as one
                        // kind becomes the other if the preset says so.
                        case EnumDspType.AUTOMIXER:
                        // DspType is rewritten in the switch below before initModule runs, so
                        // initModule and FillParams see the type that the preset reports rather
                        // than the configured one.
                        case EnumDspType.GATING_AUTOMIXER:

                            // Stage modules carry their display names in Tag, TagEn and TagTw. The
                            // INPUT, OUTPUT and SYSTEM modules use InputType, InputTypeEn and
                            // InputTypeTw instead.
                            dspInfo.Tag = "自动混音";
                            dspInfo.TagEn = "AutoMixer";
                            dspInfo.TagTw = "自動混音";

                            // An automixer.type other than these two leaves DspType and
                            // IsSharingAm unchanged from before this parse.
                            switch ((eproc_type)tagParams.automixer.type)
                            {
                                case eproc_type.PROC_AUTOMIXER:
                                    // The type is written onto the configured DspModule itself, so
                                    // later code that reads ListDspModel sees the rewritten type
                                    // after this parse.
                                    dspInfo.DspType = EnumDspType.AUTOMIXER;
                                    // IsSharingAm is true only for the plain automixer; the gating
                                    // automixer sets it false.
                                    DSPParamConfigCollection.DicDSPParamConfig[_demoip].IsSharingAm = true;
                                    break;
                                case eproc_type.PROC_GATING_AUTOMIXER:
                                    // Switching the module to the gating type here also changes
                                    // which case label later passes take, because this switch
                                    // reads the updated DspType on the next parse.
                                    dspInfo.DspType = EnumDspType.GATING_AUTOMIXER;
                                    DSPParamConfigCollection.DicDSPParamConfig[_demoip].IsSharingAm = false;
                                    break;
                            }

                            // Module-level stages pass -1 as the channel; per-channel stages below
                            // pass the channel index.
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // The automixer stage gets the preset's whole automixer block under
                            // the DspIndex set in the module configuration, not under a key
                            // computed from a channel number.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.automixer);

                            // When several automixer modules are listed, the last one's DspIndex
                            // wins and is used for the automixer meter.
                            index_am = dspInfo.DspIndex;
                            break;
                        case EnumDspType.INPUT:
                            dspInfo.InputType = "输入";
                            dspInfo.InputTypeEn = "Input";
                            dspInfo.InputTypeTw = "輸入";
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // The INPUT module gets the device-wide input block. The per-channel
                            // stage data comes later from in1 to in5.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.input);
                            // The last INPUT module's DspIndex is kept for the per-input level
                            // meter.
                            index_input = dspInfo.DspIndex;
                            break;
                        case EnumDspType.OUTPUT:
                            dspInfo.InputType = "输出";
                            dspInfo.InputTypeEn = "Output";
                            dspInfo.InputTypeTw = "輸出";
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // The OUTPUT module gets the device-wide output block. The per-channel
                            // output stages come later from out1 to out4.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.output);
                            // The last OUTPUT module's DspIndex is kept for the per-output level
                            // meter.
                            index_output = dspInfo.DspIndex;
                            break;
                        case EnumDspType.MATRIX_MIXER:
                            dspInfo.Tag = "矩阵";
                            dspInfo.TagEn = "Matrix";
                            dspInfo.TagTw = "矩陣";
                            // The matrix mixer is set up, but no preset block is applied to it
                            // here.
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // Only initModule runs for the matrix mixer, so its stage object keeps
                            // whatever initModule leaves in it.
                            break;
                        case EnumDspType.AEC1:
                            dspInfo.Tag = "回声消除1";
                            dspInfo.TagEn = "AEC1";
                            dspInfo.TagTw = "回音消除1";
                            // Each AEC case calls initModule before FillParams, in the same order
                            // as the other module branches.
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // AEC1 to AEC4 read aec[0] to aec[3], so the aec array must hold at
                            // least four entries.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.aec[0]);
                            break;
                        case EnumDspType.AEC2:
                            dspInfo.Tag = "回声消除2";
                            dspInfo.TagEn = "AEC2";
                            dspInfo.TagTw = "回音消除2";
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // The aec array entry is chosen by the case, not by DspIndex, so AEC2
                            // always reads entry one even when its configured DspIndex differs.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.aec[1]);
                            break;
                        case EnumDspType.AEC3:
                            dspInfo.Tag = "回声消除3";
                            dspInfo.TagEn = "AEC3";
                            dspInfo.TagTw = "回音消除3";
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // AEC3 always reads the third aec entry.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.aec[2]);
                            break;
                        case EnumDspType.AEC4:
                            dspInfo.Tag = "回声消除4";
                            dspInfo.TagEn = "AEC4";
                            dspInfo.TagTw = "回音消除4";
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // AEC4 always reads the fourth aec entry, so a shorter aec array
                            // throws here and ends module parsing through the outer catch.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.aec[3]);
                            break;
                        case EnumDspType.AEC_MATRIX_MIXER:
                            dspInfo.Tag = "回声消除矩阵";
                            dspInfo.TagEn = "AEC Matrix";
                            dspInfo.TagTw = "回聲消除矩陣";
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // The AEC selector block fills the AEC matrix module as a whole.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.aec_selector);
                            break;
                        case EnumDspType.ANS1:
                            // Only proc_type 16 gets the noise suppression labels; every other
                            // value gets the frequency-shift feedback labels. The same pro3a block
                            // is applied either way.
                            if (tagParams.pro3a.proc_type == 16)
                            {
                                dspInfo.Tag = "噪声抑制";
                                dspInfo.TagEn = "ANS";
                                dspInfo.TagTw = "噪音抑制";
                            }
                            else
                            {
                                dspInfo.Tag = "移频反馈抑制";
                                dspInfo.TagEn = "FS Feedback";
                                dspInfo.TagTw = "移頻反饋抑製";
                            }

                            initModule(dspInfo, _demoip,-1, deviceType);
                            // The branch above changes only the labels. initModule and FillParams
                            // run the same way for both label sets.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.pro3a);
                            break;
                        case EnumDspType.ANS_MATRIX_MIXER:
                            dspInfo.Tag = "噪声抑制矩阵";
                            dspInfo.TagEn = "ANS Matrix";
                            dspInfo.TagTw = "噪音抑制矩陣";
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // The ANS selector block fills the ANS matrix module as a whole.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.ans_selector);
                            break;
                        case EnumDspType.SYSTEM:
                            dspInfo.InputType = "系统";
                            dspInfo.InputTypeEn = "System";
                            dspInfo.InputTypeTw = "系統";
                            initModule(dspInfo, _demoip,-1, deviceType);
                            // systemSetting goes to the SYSTEM module, which like INPUT and OUTPUT
                            // gets InputType labels rather than Tag labels.
                            DspParamDic[dspInfo.DspIndex].FillParams(tagParams.systemSetting);
                            break;
                        // At module level these stage types are skipped. Their per-channel
                        // instances are created in the channel loops below.
                        case EnumDspType.EXP:
                            // Listing one of these types in the module configuration has no effect
                            // at this point. Their stage objects come from the preset's layer
                            // data, not from the configured list.
                            break;
                        case EnumDspType.COMP:
                            break;
                        case EnumDspType.AGC:
                            break;
                        case EnumDspType.PEQ1:
                            break;
                        case EnumDspType.PEQ2:
                            break;
                        case EnumDspType.PEQ3:
                            break;
                        case EnumDspType.FEEDBACK1:
                            break;
                        case EnumDspType.FEEDBACK2:
                            break;
                        case EnumDspType.FEEDBACK3:
                            break;
                        // Unnamed module types are skipped, and the loop moves on to the next
                        // configured module.
                        default:
                            break;
                    }
                }

                // The per-input level block always starts at offset 0 with 2 bytes per input
                // channel. Example: 16 bytes for 8 inputs.
                MeterTypeData inmeter = new MeterTypeData();
                // PROC_INPUT marks this block as the per-input level block. It has the same
                // 2-byte-per-channel shape as the per-output block, and ptype is what tells them
                // apart.
                inmeter.ptype = eproc_type.PROC_INPUT;
                // dspIndex links the meter to the last INPUT module seen in the loop above.
                inmeter.dspIndex = index_input;
                inmeter.offset = 0;
                // TOTALINPUTNUM is read here and again in the input loop, in the layout step and
                // for the automixer block. All of them must see the same count for the offsets to
                // line up.
                inmeter.length = 2 * DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM;

                // Both lists are emptied before the loops so that each parse adds exactly one list
                // per channel it manages to read.
                dspModuleInfo.ListInputDspModel.Clear();
                dspModuleInfo.ListOutputDspModel.Clear();
                // These lists group metered stages by input layer, not by stage type. tmpLevelComp
                // holds every metered stage of layer one, tmpLevelExp of layer two, tmpLevelAGC of
                // layer three, tmpLevelGate of layer four and tmpLevelDucker of layer five.
                List<MeterTypeData> tmpLevelComp = new List<MeterTypeData>();
                List<MeterTypeData> tmpLevelExp = new List<MeterTypeData>();
                List<MeterTypeData> tmpLevelAGC = new List<MeterTypeData>();
                List<MeterTypeData> tmpLevelGate = new List<MeterTypeData>();
                List<MeterTypeData> tmpLevelDucker = new List<MeterTypeData>();

                // Each counter is the running byte size of one input layer's meter block: a1 for
                // layer one through a5 for layer five. Offsets stored in the layer lists are
                // relative to their block and are rebased when ListLevelData is built.
                int a1 = 0;
                int a2 = 0;
                int a3 = 0;
                int a4 = 0;
                int a5 = 0;

                // An exception anywhere in this loop is caught right after it and ends the loop
                // for every remaining channel. Examples are a missing DspParamDic key, an in array
                // shorter than TOTALINPUTNUM, or a common block shorter than a stage struct. No
                // warning is shown for it. Channels read before the throw stay in
                // ListInputDspModel, their meters stay in the layer lists, and parsing carries on
                // with the automixer and the outputs.
                try
                {
                    // The bound is re-read from the configuration on each pass. With zero inputs
                    // the loop body never runs, ListInputDspModel stays empty and all five layer
                    // lists stay empty.
                    for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM; i++)
                    {
                        // All five common blocks are serialised before any layer is looked at,
                        // including layers marked PROC_NULL. tagParams.in1 through in5 must each
                        // hold at least TOTALINPUTNUM entries; a shorter array throws here.
                        byte[] in1 = DataPack.ToBytes(tagParams.in1[i].common);
                        byte[] in2 = DataPack.ToBytes(tagParams.in2[i].common);
                        byte[] in3 = DataPack.ToBytes(tagParams.in3[i].common);
                        byte[] in4 = DataPack.ToBytes(tagParams.in4[i].common);
                        // The five byte arrays are local to this channel. Each layer's switch
                        // copies from the start of its own array, so the layers never share bytes.
                        byte[] in5 = DataPack.ToBytes(tagParams.in5[i].common);

                        // This list holds this channel's stages in layer order. It is appended
                        // only after all five layers are read, so a throw part-way leaves the
                        // channel out entirely.
                        List<DspModule> listProc = new List<DspModule>();
                        // With a gap of g and channel counts filling it, the highest input key is
                        // 5 × g: 160 for a gap of 32. It has to stay below the output base of 167,
                        // so any gap above 33 would make input and output keys collide on the
                        // default base.
                        int iGap = 32;//8层的gap固定是32，新增网关时，需要调整这个值
                        // Input keys start at 1, so channel 0, layer one uses key 1 and no input
                        // stage uses key 0.
                        int index1 = i + 1;
                        // With a gap of 32, the five layers of input channel i use DspParamDic
                        // keys i+1, i+33, i+65, i+97 and i+129. Example: channel 3, layer three is
                        // 3 + 64 + 1 = 68. The keys stay distinct only while TOTALINPUTNUM is at
                        // most 32; a 33rd channel's index1 would equal channel 0's index2. The
                        // highest key this can produce is 31 + 128 + 1 = 160.
                        int index2 = i + iGap + 1;
                        int index3 = i + 2 * iGap + 1;
                        int index4 = i + 3 * iGap + 1;
                        int index5 = i + 4 * iGap + 1;

                        // Each layer gets its own fresh DspModule. A layer whose proc_type matches
                        // no case leaves its module unused and unlisted.
                        DspModule in1_eq = new DspModule();
                        DspModule in2_eq = new DspModule();
                        DspModule in3_eq = new DspModule();
                        DspModule in4_eq = new DspModule();
                        DspModule in5_eq = new DspModule();
                        #region 输入5层

                        // Every input layer module gets the same input labels whatever stage it
                        // turns out to be; the stage labels are set in each case below.
                        in1_eq.InputType = "输入";
                        in1_eq.InputTypeEn = "Input";
                        in1_eq.InputTypeTw = "輸入";
                        in2_eq.InputType = "输入";
                        in2_eq.InputTypeEn = "Input";
                        in2_eq.InputTypeTw = "輸入";
                        in3_eq.InputType = "输入";
                        in3_eq.InputTypeEn = "Input";
                        in3_eq.InputTypeTw = "輸入";
                        in4_eq.InputType = "输入";
                        in4_eq.InputTypeEn = "Input";
                        in4_eq.InputTypeTw = "輸入";
                        in5_eq.InputType = "输入";
                        in5_eq.InputTypeEn = "Input";
                        in5_eq.InputTypeTw = "輸入";

                        // A proc_type missing from this switch adds nothing for the layer.
                        // listProc then ends up shorter than five, and the stages of later layers
                        // sit at lower positions in it. Only PROC_NULL keeps the slot filled.
                        switch ((eproc_type)tagParams.in1[i].proc_type)
                        {
                            case eproc_type.PROC_EQ:
                                // Marshal.SizeOf gives the unmanaged size of tag_eq, so exactly
                                // that many bytes are taken from the front of in1.
                                byte[] in1_eq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_eq))];
                                // Only the first Marshal.SizeOf(tag_eq) bytes of the common block
                                // are read, so every stage struct must line up with the start of
                                // common. ConstrainedCopy throws ArgumentException when common is
                                // shorter than the struct, and then copies nothing.
                                Array.ConstrainedCopy(in1, 0, in1_eq_byte, 0, in1_eq_byte.Length);
                                // The EQ struct is decoded before the type is chosen because its
                                // nsection field decides between PEQ1, PEQ2 and PEQ3. Example:
                                // nsection 8 selects PEQ2.
                                DataStructs_4aec.tag_eq in1_eq_tag = (DataStructs_4aec.tag_eq)DataPack.ToStruct(in1_eq_byte, typeof(DataStructs_4aec.tag_eq));
                                // nsection 5, 8 and 12 select PEQ1, PEQ2 and PEQ3. Any other value
                                // leaves DspType at whatever a new DspModule holds, and initModule
                                // and FillParams still run with it.
                                switch (in1_eq_tag.nsection)
                                {
                                    case 5:
                                        in1_eq.DspType = EnumDspType.PEQ1;
                                        break;
                                    case 8:
                                        in1_eq.DspType = EnumDspType.PEQ2;
                                        break;
                                    case 12:
                                        in1_eq.DspType = EnumDspType.PEQ3;
                                        break;
                                    default:
                                        break;
                                }
                                // DspIndex is the key both initModule and the DspParamDic lookup
                                // below use for this stage.
                                in1_eq.DspIndex = index1;
                                // The module is in listProc before initModule runs. If initModule
                                // or FillParams throws, the list is discarded along with the
                                // channel anyway.
                                listProc.Add(in1_eq);
                                in1_eq.Tag = "参量均衡";
                                in1_eq.TagEn = "PEQ";
                                in1_eq.TagTw = "參數等化";
                                // DspIndex is set before initModule runs, and the same key is read
                                // back from DspParamDic straight after it. A missing key throws
                                // KeyNotFoundException, which for input layers ends the channel
                                // loop.
                                initModule(in1_eq, _demoip, i,deviceType);
                                // The struct passed here is the same decoded value whose nsection
                                // chose the DspType above.
                                DspParamDic[index1].FillParams(in1_eq_tag);
                                break;
                            case eproc_type.PROC_COMPRESS:
                                // The compressor's type does not depend on any field, so its
                                // struct is decoded inline inside the FillParams call rather than
                                // beforehand.
                                byte[] in1_cp_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_compress))];
                                Array.ConstrainedCopy(in1, 0, in1_cp_byte, 0, in1_cp_byte.Length);
                                in1_eq.DspType = EnumDspType.COMP;
                                in1_eq.DspIndex = index1;
                                listProc.Add(in1_eq);
                                in1_eq.Tag = "压缩器";
                                in1_eq.TagEn = "COMP.";
                                in1_eq.TagTw = "壓縮器";
                                initModule(in1_eq,_demoip, i, deviceType);
                                // The stage is filled before its meter is recorded. A throw in
                                // FillParams therefore adds no meter for this layer and leaves a1
                                // unchanged.
                                DspParamDic[index1].FillParams((DataStructs_4aec.tag_compress)DataPack.ToStruct(in1_cp_byte, typeof(DataStructs_4aec.tag_compress)));
                                // Meter sizes per stage: compressor 4 bytes, expander 2, feedback
                                // 4 per section, AGC 4, ducker 2, gate 2, SPL 4. EQ, GEQ, delay
                                // and PROC_NULL add no meter and leave the layer counter
                                // unchanged.
                                MeterTypeData in1_comp_meter = new MeterTypeData();
                                // The meter shares the stage's key, index1, which links each slice
                                // of level data to its stage object.
                                in1_comp_meter.dspIndex = index1;
                                in1_comp_meter.ptype = eproc_type.PROC_COMPRESS;
                                // The offset is relative to the start of the layer-one block. For
                                // the first metered stage of channel 0 it is 0, and it only grows
                                // as later channels add meters.
                                in1_comp_meter.offset = a1;
                                in1_comp_meter.length = 4;
                                // If a later layer of the same channel throws, meters already
                                // added for this channel stay in the layer lists and keep their
                                // place in the byte layout. Its stage objects stay in DspParamDic
                                // too, even though the channel's list is never added.
                                tmpLevelComp.Add(in1_comp_meter);
                                // a1 grows after the offset is taken, so each layer-one meter
                                // starts where the one before it ended. Example: a compressor on
                                // channel 0 and an expander on channel 1 get offsets 0 and 4, and
                                // a1 ends at 6.
                                a1 += in1_comp_meter.length;
                                break;
                            case eproc_type.PROC_EXPANDER:
                                byte[] in1_ex_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_expander))];
                                Array.ConstrainedCopy(in1, 0, in1_ex_byte, 0, in1_ex_byte.Length);
                                // The expander uses the same pattern as the compressor, with a
                                // 2-byte meter.
                                in1_eq.DspType = EnumDspType.EXP;
                                in1_eq.DspIndex = index1;
                                listProc.Add(in1_eq);
                                in1_eq.Tag = "扩展器";
                                in1_eq.TagEn = "EXP";
                                in1_eq.TagTw = "擴展器";
                                initModule(in1_eq, _demoip,i, deviceType);
                                // The expander struct is decoded inline, like the compressor,
                                // because nothing in it decides the DspType.
                                DspParamDic[index1].FillParams((DataStructs_4aec.tag_expander)DataPack.ToStruct(in1_ex_byte, typeof(DataStructs_4aec.tag_expander)));
                                MeterTypeData in1_exp_meter = new MeterTypeData();
                                in1_exp_meter.dspIndex = index1;
                                in1_exp_meter.ptype = eproc_type.PROC_EXPANDER;
                                in1_exp_meter.offset =a1;
                                // Example: an expander placed when a1 is 4 gets offset 4 and moves
                                // a1 to 6.
                                in1_exp_meter.length = 2;
                                tmpLevelComp.Add(in1_exp_meter);
                                a1 += in1_exp_meter.length;
                                break;
                            case eproc_type.PROC_FEEDBACK:
                                byte[] in1_fb_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_feedback))];
                                Array.ConstrainedCopy(in1, 0, in1_fb_byte, 0, in1_fb_byte.Length);
                                // The feedback struct is decoded up front because nsection both
                                // picks the DspType and sizes the meter further down.
                                DataStructs_4aec.tag_feedback fb = (DataStructs_4aec.tag_feedback)DataPack.ToStruct(in1_fb_byte, typeof(DataStructs_4aec.tag_feedback));
                                // nsection 8, 12 and 16 select FEEDBACK1, FEEDBACK2 and FEEDBACK3.
                                // With no default branch, any other value keeps the type a new
                                // DspModule holds.
                                switch (fb.nsection)
                                {
                                    case 8:
                                        in1_eq.DspType = EnumDspType.FEEDBACK1;
                                        break;
                                    case 12:
                                        in1_eq.DspType = EnumDspType.FEEDBACK2;
                                        break;
                                    case 16:
                                        in1_eq.DspType = EnumDspType.FEEDBACK3;
                                        break;
                                }
                                in1_eq.DspIndex = index1;
                                listProc.Add(in1_eq);
                                in1_eq.Tag = "反馈抑制";
                                in1_eq.TagEn = "Feedback";
                                in1_eq.TagTw = "回授抑制";
                                initModule(in1_eq, _demoip,i, deviceType);
                                // FillParams gets the already decoded fb value, so the struct is
                                // unpacked only once for this stage.
                                DspParamDic[index1].FillParams(fb);
                                MeterTypeData in1_fb_meter = new MeterTypeData();
                                in1_fb_meter.dspIndex = index1;
                                in1_fb_meter.ptype = eproc_type.PROC_FEEDBACK;
                                // The offset is taken before the length is known; the length then
                                // depends on fb.nsection.
                                in1_fb_meter.offset = a1;
                                // The feedback meter grows with its section count at 4 bytes per
                                // section: 8 sections take 32 bytes, 12 take 48 and 16 take 64.
                                // The length follows nsection even when nsection matches none of
                                // the cases above.
                                in1_fb_meter.length = 4 * fb.nsection;
                                tmpLevelComp.Add(in1_fb_meter);
                                // Example: a 12-section feedback stage placed when a1 is 4 takes
                                // offsets 4 to 51 and moves a1 to 52.
                                a1 += in1_fb_meter.length;
                                break;
                            case eproc_type.PROC_AGC:
                                byte[] in1_agc_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_agc))];
                                Array.ConstrainedCopy(in1, 0, in1_agc_byte, 0, in1_agc_byte.Length);
                                // AGC uses a fixed type and a fixed 4-byte meter.
                                in1_eq.DspType = EnumDspType.AGC;
                                in1_eq.DspIndex = index1;
                                listProc.Add(in1_eq);
                                in1_eq.Tag = "自动增益";
                                in1_eq.TagEn = "AGC";
                                in1_eq.TagTw = "自動增益";
                                initModule(in1_eq,_demoip, i, deviceType);
                                // The AGC struct is decoded inline inside the FillParams call.
                                DspParamDic[index1].FillParams((DataStructs_4aec.tag_agc)DataPack.ToStruct(in1_agc_byte, typeof(DataStructs_4aec.tag_agc)));
                                MeterTypeData in1_agc_meter = new MeterTypeData();
                                in1_agc_meter.dspIndex = index1;
                                in1_agc_meter.ptype = eproc_type.PROC_AGC;
                                in1_agc_meter.offset = a1;
                                in1_agc_meter.length = 4;
                                tmpLevelComp.Add(in1_agc_meter);
                                // Example: an AGC meter placed when a1 is 8 gets offset 8 and
                                // moves a1 to 12.
                                a1 += in1_agc_meter.length;
                                break;
                            case eproc_type.PROC_DUCKER:
                                byte[] in1_ducker_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_ducker))];
                                Array.ConstrainedCopy(in1, 0, in1_ducker_byte, 0, in1_ducker_byte.Length);
                                // The ducker stage is set up like the other metered stages, but
                                // its FillParams call below also receives the channel index.
                                in1_eq.DspType = EnumDspType.DUCKER;
                                in1_eq.DspIndex = index1;
                                listProc.Add(in1_eq);
                                in1_eq.Tag = "闪避器";
                                in1_eq.TagEn = "Ducker";
                                in1_eq.TagTw = "閃避器";
                                initModule(in1_eq, _demoip,i, deviceType);
                                // Ducker and SPL are the only input stages whose FillParams also
                                // receives the channel index.
                                DspParamDic[index1].FillParams((DataStructs_4aec.tag_ducker)DataPack.ToStruct(in1_ducker_byte, typeof(DataStructs_4aec.tag_ducker)), i);
                                MeterTypeData in1_ducker_meter = new MeterTypeData();
                                in1_ducker_meter.dspIndex = index1;
                                in1_ducker_meter.ptype = eproc_type.PROC_DUCKER;
                                in1_ducker_meter.offset = a1;
                                in1_ducker_meter.length = 2;
                                tmpLevelComp.Add(in1_ducker_meter);
                                // The ducker meter takes 2 bytes, so a1 rises by 2.
                                a1 += in1_ducker_meter.length;
                                break;
                            case eproc_type.PROC_GATING:
                                byte[] in1_gate_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_gate))];
                                Array.ConstrainedCopy(in1, 0, in1_gate_byte, 0, in1_gate_byte.Length);
                                in1_eq.DspType = EnumDspType.GATING;
                                in1_eq.DspIndex = index1;
                                listProc.Add(in1_eq);
                                in1_eq.Tag = "门限";
                                in1_eq.TagEn = "Gate";
                                in1_eq.TagTw = "門限器";
                                initModule(in1_eq,_demoip, i, deviceType);
                                // The gate struct is decoded inline; its type is fixed at GATING.
                                DspParamDic[index1].FillParams((DataStructs_4aec.tag_gate)DataPack.ToStruct(in1_gate_byte, typeof(DataStructs_4aec.tag_gate)));
                                MeterTypeData in1_gating_meter = new MeterTypeData();
                                in1_gating_meter.dspIndex = index1;
                                in1_gating_meter.ptype = eproc_type.PROC_GATING;
                                in1_gating_meter.offset = a1;
                                in1_gating_meter.length = 2;
                                tmpLevelComp.Add(in1_gating_meter);
                                // The gate meter takes 2 bytes.
                                a1 += in1_gating_meter.length;
                                break;
                            case eproc_type.PROC_CONTINUNOUS_SPL:
                                byte[] in1_spl_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_spl))];
                                Array.ConstrainedCopy(in1, 0, in1_spl_byte, 0, in1_spl_byte.Length);
                                // SPL stages take 4 bytes of meter and, like the ducker, pass the
                                // channel index to FillParams.
                                in1_eq.DspType = EnumDspType.CONTINUNOUS_SPL;
                                in1_eq.DspIndex = index1;
                                listProc.Add(in1_eq);
                                in1_eq.Tag = "SPL";
                                in1_eq.TagEn = "SPL";
                                in1_eq.TagTw = "SPL";
                                initModule(in1_eq, _demoip,i, deviceType);
                                // The channel index i follows the struct as a second argument, the
                                // same as for the ducker.
                                DspParamDic[index1].FillParams((DataStructs_4aec.tag_spl)DataPack.ToStruct(in1_spl_byte, typeof(DataStructs_4aec.tag_spl)), i);
                                MeterTypeData in1_spl_meter = new MeterTypeData();
                                in1_spl_meter.dspIndex = index1;
                                in1_spl_meter.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                in1_spl_meter.offset = a1;
                                in1_spl_meter.length = 4;
                                tmpLevelComp.Add(in1_spl_meter);
                                a1 += in1_spl_meter.length;
                                break;
                            case eproc_type.PROC_GEQ:
                                byte[] in1_geq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_geq))];
                                Array.ConstrainedCopy(in1, 0, in1_geq_byte, 0, in1_geq_byte.Length);
                                // The GEQ struct is decoded first because nsection decides the GEQ
                                // variant. Example: nsection 15 selects GEQ_15.
                                var in1_geq_tag = (DataStructs_4aec.tag_geq)DataPack.ToStruct(in1_geq_byte, typeof(DataStructs_4aec.tag_geq));
                                // nsection 10, 15 and 31 select GEQ10, GEQ15 and GEQ31; other
                                // values keep the default type. GEQ stages add no meter.
                                switch (in1_geq_tag.nsection)
                                {
                                    case 10:
                                        in1_eq.DspType = EnumDspType.GEQ_10;
                                        break;
                                    case 15:
                                        in1_eq.DspType = EnumDspType.GEQ_15;
                                        break;
                                    case 31:
                                        in1_eq.DspType = EnumDspType.GEQ_31;
                                        break;
                                    default:
                                        break;
                                }
                                in1_eq.DspIndex = index1;
                                listProc.Add(in1_eq);
                                in1_eq.Tag = "图示均衡";
                                in1_eq.TagEn = "GEQ";
                                in1_eq.TagTw = "圖形等化器";
                                initModule(in1_eq, _demoip, i, deviceType);
                                // No meter follows, so a1 keeps its value and the next layer-one
                                // meter starts where the last one ended.
                                DspParamDic[index1].FillParams(in1_geq_tag);
                                break;
                            // Delay stages are set up and filled but add no meter.
                            case eproc_type.PROC_DELAY:
                                byte[] in1_delay_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_delay))];
                                Array.ConstrainedCopy(in1, 0, in1_delay_byte, 0, in1_delay_byte.Length);
                                // The delay's type is fixed, and its labels are set before the
                                // module joins listProc. The list holds the same object either
                                // way.
                                in1_eq.DspType = EnumDspType.DELAY;
                                in1_eq.DspIndex = index1;
                                in1_eq.Tag = "延时器";
                                in1_eq.TagEn = "Delay";
                                in1_eq.TagTw = "延時器";
                                listProc.Add(in1_eq);
                                initModule(in1_eq, _demoip, i, deviceType);
                                // The delay struct is decoded inline. Nothing is added to
                                // tmpLevelComp.
                                DspParamDic[index1].FillParams((DataStructs_4aec.tag_delay)DataPack.ToStruct(in1_delay_byte, typeof(DataStructs_4aec.tag_delay)));
                                break;
                            case eproc_type.PROC_NULL:
                                // A DSP_NULL entry still carries its computed key, so the position
                                // in listProc and the key both match this layer.
                                in1_eq.DspType = EnumDspType.DSP_NULL;
                                in1_eq.DspIndex = index1;
                                listProc.Add(in1_eq);
                                // PROC_NULL still adds a module, so the list keeps a slot for a
                                // layer the preset marks as empty. It calls neither initModule nor
                                // FillParams, so DspParamDic gets no entry for this key.
                                break;
                        }


                        // Layer two uses key index2 and collects its meters in tmpLevelExp with
                        // counter a2. It handles the same stage types and sizes as layer one.
                        switch ((eproc_type)tagParams.in2[i].proc_type)
                        {
                            // Layer two repeats the layer-one cases with in2, index2, tmpLevelExp
                            // and a2. Example: channel 0's layer-two stage uses key 33.
                            case eproc_type.PROC_EQ:
                                byte[] in2_eq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_eq))];
                                Array.ConstrainedCopy(in2, 0, in2_eq_byte, 0, in2_eq_byte.Length);
                                // As in layer one, the EQ struct is decoded first so that nsection
                                // can choose PEQ1, PEQ2 or PEQ3.
                                DataStructs_4aec.tag_eq in2_eq_tag = (DataStructs_4aec.tag_eq)DataPack.ToStruct(in2_eq_byte, typeof(DataStructs_4aec.tag_eq));
                                switch (in2_eq_tag.nsection)
                                {
                                    case 5:
                                        in2_eq.DspType = EnumDspType.PEQ1;
                                        break;
                                    case 8:
                                        in2_eq.DspType = EnumDspType.PEQ2;
                                        break;
                                    case 12:
                                        in2_eq.DspType = EnumDspType.PEQ3;
                                        break;
                                    default:
                                        break;
                                }
                                // Example: channel 5's layer-two EQ is keyed 5 + 32 + 1 = 38.
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                in2_eq.Tag = "参量均衡";
                                in2_eq.TagEn = "PEQ";
                                in2_eq.TagTw = "參數等化";
                                initModule(in2_eq, _demoip, i, deviceType);
                                // The decoded in2_eq_tag goes to the stage registered under
                                // index2.
                                DspParamDic[index2].FillParams(in2_eq_tag);
                                break;
                            case eproc_type.PROC_COMPRESS:
                                byte[] in2_cp_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_compress))];
                                Array.ConstrainedCopy(in2, 0, in2_cp_byte, 0, in2_cp_byte.Length);
                                in2_eq.DspType = EnumDspType.COMP;
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                in2_eq.Tag = "压缩器";
                                in2_eq.TagEn = "COMP.";
                                in2_eq.TagTw = "壓縮器";
                                initModule(in2_eq, _demoip, i, deviceType);
                                DspParamDic[index2].FillParams((DataStructs_4aec.tag_compress)DataPack.ToStruct(in2_cp_byte, typeof(DataStructs_4aec.tag_compress)));
                                MeterTypeData in2_comp_meter = new MeterTypeData();
                                in2_comp_meter.dspIndex = index2;
                                in2_comp_meter.ptype = eproc_type.PROC_COMPRESS;
                                // a2 counts only layer-two meters and starts from 0 on its own,
                                // whatever a1 has reached.
                                in2_comp_meter.offset = a2;
                                in2_comp_meter.length = 4;
                                tmpLevelExp.Add(in2_comp_meter);
                                // Example: compressors on layer two of channels 0 and 1 get
                                // offsets 0 and 4, and a2 ends at 8.
                                a2 += in2_comp_meter.length;
                                break;
                            case eproc_type.PROC_EXPANDER:
                                byte[] in2_ex_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_expander))];
                                Array.ConstrainedCopy(in2, 0, in2_ex_byte, 0, in2_ex_byte.Length);
                                in2_eq.DspType = EnumDspType.EXP;
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                in2_eq.Tag = "扩展器";
                                in2_eq.TagEn = "EXP";
                                in2_eq.TagTw = "擴展器";
                                initModule(in2_eq, _demoip, i, deviceType);
                                DspParamDic[index2].FillParams((DataStructs_4aec.tag_expander)DataPack.ToStruct(in2_ex_byte, typeof(DataStructs_4aec.tag_expander)));
                                MeterTypeData in2_exp_meter = new MeterTypeData();
                                in2_exp_meter.dspIndex = index2;
                                in2_exp_meter.ptype = eproc_type.PROC_EXPANDER;
                                in2_exp_meter.offset = a2;
                                // A layer-two expander meter is 2 bytes, the same as on layer one.
                                in2_exp_meter.length = 2;
                                tmpLevelExp.Add(in2_exp_meter);
                                a2 +=in2_exp_meter.length;
                                break;
                            case eproc_type.PROC_FEEDBACK:
                                byte[] in2_fb_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_feedback))];
                                Array.ConstrainedCopy(in2, 0, in2_fb_byte, 0, in2_fb_byte.Length);
                                // in2_fb is decoded once and used for the type choice, FillParams
                                // and the meter length.
                                DataStructs_4aec.tag_feedback in2_fb = (DataStructs_4aec.tag_feedback)DataPack.ToStruct(in2_fb_byte, typeof(DataStructs_4aec.tag_feedback));
                                switch (in2_fb.nsection)
                                {
                                    case 8:
                                        in2_eq.DspType = EnumDspType.FEEDBACK1;
                                        break;
                                    case 12:
                                        in2_eq.DspType = EnumDspType.FEEDBACK2;
                                        break;
                                    case 16:
                                        in2_eq.DspType = EnumDspType.FEEDBACK3;
                                        break;
                                }
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                in2_eq.Tag = "反馈抑制";
                                in2_eq.TagEn = "Feedback";
                                in2_eq.TagTw = "回授抑制";
                                initModule(in2_eq, _demoip, i, deviceType);
                                // The feedback stage is filled from the same struct whose nsection
                                // chose its type.
                                DspParamDic[index2].FillParams(in2_fb);
                                MeterTypeData in2_fb_meter = new MeterTypeData();
                                in2_fb_meter.dspIndex = index2;
                                in2_fb_meter.ptype = eproc_type.PROC_FEEDBACK;
                                in2_fb_meter.offset = a2;
                                // A layer-two feedback meter also takes 4 bytes per section.
                                // Example: 12 sections add 48 to a2.
                                in2_fb_meter.length = 4 * in2_fb.nsection;
                                tmpLevelExp.Add(in2_fb_meter);
                                a2 += in2_fb_meter.length;
                                break;
                            case eproc_type.PROC_AGC:
                                byte[] in2_agc_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_agc))];
                                Array.ConstrainedCopy(in2, 0, in2_agc_byte, 0, in2_agc_byte.Length);
                                in2_eq.DspType = EnumDspType.AGC;
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                in2_eq.Tag = "自动增益";
                                in2_eq.TagEn = "AGC";
                                in2_eq.TagTw = "自動增益";
                                initModule(in2_eq, _demoip, i, deviceType);
                                // The AGC struct is decoded inline for layer two as well.
                                DspParamDic[index2].FillParams((DataStructs_4aec.tag_agc)DataPack.ToStruct(in2_agc_byte, typeof(DataStructs_4aec.tag_agc)));
                                MeterTypeData in2_agc_meter = new MeterTypeData();
                                in2_agc_meter.dspIndex = index2;
                                in2_agc_meter.ptype = eproc_type.PROC_AGC;
                                in2_agc_meter.offset = a2;
                                in2_agc_meter.length = 4;
                                tmpLevelExp.Add(in2_agc_meter);
                                // The AGC meter adds 4 bytes to a2.
                                a2 +=in2_agc_meter.length;
                                break;
                            case eproc_type.PROC_DUCKER:
                                byte[] in2_ducker_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_ducker))];
                                Array.ConstrainedCopy(in2, 0, in2_ducker_byte, 0, in2_ducker_byte.Length);
                                in2_eq.DspType = EnumDspType.DUCKER;
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                in2_eq.Tag = "闪避器";
                                in2_eq.TagEn = "Ducker";
                                in2_eq.TagTw = "閃避器";
                                initModule(in2_eq, _demoip, i, deviceType);
                                // The layer-two ducker also gets the channel index i as the second
                                // FillParams argument.
                                DspParamDic[index2].FillParams((DataStructs_4aec.tag_ducker)DataPack.ToStruct(in2_ducker_byte, typeof(DataStructs_4aec.tag_ducker)), i);
                                MeterTypeData in2_ducker_meter = new MeterTypeData();
                                in2_ducker_meter.dspIndex = index2;
                                in2_ducker_meter.ptype = eproc_type.PROC_DUCKER;
                                in2_ducker_meter.offset = a2;
                                in2_ducker_meter.length = 2;
                                tmpLevelExp.Add(in2_ducker_meter);
                                // The ducker meter adds 2 bytes to a2.
                                a2 +=in2_ducker_meter.length;
                                break;
                            case eproc_type.PROC_GATING:
                                byte[] in2_gate_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_gate))];
                                Array.ConstrainedCopy(in2, 0, in2_gate_byte, 0, in2_gate_byte.Length);
                                in2_eq.DspType = EnumDspType.GATING;
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                in2_eq.Tag = "门限";
                                in2_eq.TagEn = "Gate";
                                in2_eq.TagTw = "門限器";
                                initModule(in2_eq, _demoip, i, deviceType);
                                // The gate is filled under index2 and metered at 2 bytes.
                                DspParamDic[index2].FillParams((DataStructs_4aec.tag_gate)DataPack.ToStruct(in2_gate_byte, typeof(DataStructs_4aec.tag_gate)));
                                MeterTypeData in2_gating_meter = new MeterTypeData();
                                in2_gating_meter.dspIndex = index2;
                                in2_gating_meter.ptype = eproc_type.PROC_GATING;
                                in2_gating_meter.offset = a2;
                                in2_gating_meter.length = 2;
                                tmpLevelExp.Add(in2_gating_meter);
                                a2 +=in2_gating_meter.length;
                                break;
                            case eproc_type.PROC_CONTINUNOUS_SPL:
                                byte[] in2_spl_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_spl))];
                                Array.ConstrainedCopy(in2, 0, in2_spl_byte, 0, in2_spl_byte.Length);
                                in2_eq.DspType = EnumDspType.CONTINUNOUS_SPL;
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                in2_eq.Tag = "SPL";
                                in2_eq.TagEn = "SPL";
                                in2_eq.TagTw = "SPL";
                                initModule(in2_eq, _demoip, i, deviceType);
                                // The SPL struct is passed with the channel index, as on layer
                                // one.
                                DspParamDic[index2].FillParams((DataStructs_4aec.tag_spl)DataPack.ToStruct(in2_spl_byte, typeof(DataStructs_4aec.tag_spl)), i);
                                MeterTypeData in2_spl_meter = new MeterTypeData();
                                in2_spl_meter.dspIndex = index2;
                                in2_spl_meter.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                in2_spl_meter.offset = a2;
                                in2_spl_meter.length = 4;
                                tmpLevelExp.Add(in2_spl_meter);
                                // The SPL meter adds 4 bytes to a2.
                                a2 +=in2_spl_meter.length;
                                break;
                            case eproc_type.PROC_GEQ:
                                byte[] in2_geq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_geq))];
                                Array.ConstrainedCopy(in2, 0, in2_geq_byte, 0, in2_geq_byte.Length);
                                // The GEQ variant follows nsection exactly as on layer one; GEQ
                                // adds no meter.
                                var in2_geq_tag = (DataStructs_4aec.tag_geq)DataPack.ToStruct(in2_geq_byte, typeof(DataStructs_4aec.tag_geq));
                                switch (in2_geq_tag.nsection)
                                {
                                    case 10:
                                        in2_eq.DspType = EnumDspType.GEQ_10;
                                        break;
                                    case 15:
                                        in2_eq.DspType = EnumDspType.GEQ_15;
                                        break;
                                    case 31:
                                        in2_eq.DspType = EnumDspType.GEQ_31;
                                        break;
                                    default:
                                        break;
                                }
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                in2_eq.Tag = "图示均衡";
                                in2_eq.TagEn = "GEQ";
                                in2_eq.TagTw = "圖形等化器";
                                initModule(in2_eq, _demoip, i, deviceType);
                                // The layer-two GEQ is filled without touching a2.
                                DspParamDic[index2].FillParams(in2_geq_tag);
                                break;
                            case eproc_type.PROC_DELAY:
                                byte[] in2_delay_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_delay))];
                                Array.ConstrainedCopy(in2, 0, in2_delay_byte, 0, in2_delay_byte.Length);
                                in2_eq.DspType = EnumDspType.DELAY;
                                in2_eq.DspIndex = index2;
                                in2_eq.Tag = "延时器";
                                in2_eq.TagEn = "Delay";
                                in2_eq.TagTw = "延時器";
                                listProc.Add(in2_eq);
                                initModule(in2_eq, _demoip, i, deviceType);
                                // The layer-two delay is filled with no meter entry.
                                DspParamDic[index2].FillParams((DataStructs_4aec.tag_delay)DataPack.ToStruct(in2_delay_byte, typeof(DataStructs_4aec.tag_delay)));
                                break;
                            case eproc_type.PROC_NULL:
                                // An empty layer two still gives listProc an entry, so the next
                                // layer's module lands in the third position.
                                in2_eq.DspType = EnumDspType.DSP_NULL;
                                in2_eq.DspIndex = index2;
                                listProc.Add(in2_eq);
                                break;
                        }


                        // Layer three uses key index3 and collects its meters in tmpLevelAGC with
                        // counter a3.
                        switch ((eproc_type)tagParams.in3[i].proc_type)
                        {
                            // Layer three repeats the same cases with in3, index3, tmpLevelAGC and
                            // a3. Example: channel 0's layer-three key is 65.
                            case eproc_type.PROC_EQ:
                                byte[] in3_eq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_eq))];
                                Array.ConstrainedCopy(in3, 0, in3_eq_byte, 0, in3_eq_byte.Length);
                                // The EQ struct is decoded before the switch, as in the other
                                // layers.
                                DataStructs_4aec.tag_eq in3_eq_tag = (DataStructs_4aec.tag_eq)DataPack.ToStruct(in3_eq_byte, typeof(DataStructs_4aec.tag_eq));
                                switch (in3_eq_tag.nsection)
                                {
                                    case 5:
                                        in3_eq.DspType = EnumDspType.PEQ1;
                                        break;
                                    case 8:
                                        in3_eq.DspType = EnumDspType.PEQ2;
                                        break;
                                    case 12:
                                        in3_eq.DspType = EnumDspType.PEQ3;
                                        break;
                                    default:
                                        break;
                                }
                                // Example: channel 2's layer-three stage is keyed 2 + 64 + 1 = 67.
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                in3_eq.Tag = "参量均衡";
                                in3_eq.TagEn = "PEQ";
                                in3_eq.TagTw = "參數等化";
                                initModule(in3_eq, _demoip, i, deviceType);
                                // The stage under index3 receives the decoded EQ struct.
                                DspParamDic[index3].FillParams(in3_eq_tag);
                                break;
                            case eproc_type.PROC_COMPRESS:
                                byte[] in3_cp_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_compress))];
                                Array.ConstrainedCopy(in3, 0, in3_cp_byte, 0, in3_cp_byte.Length);
                                in3_eq.DspType = EnumDspType.COMP;
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                in3_eq.Tag = "压缩器";
                                in3_eq.TagEn = "COMP.";
                                in3_eq.TagTw = "壓縮器";
                                initModule(in3_eq, _demoip, i, deviceType);
                                DspParamDic[index3].FillParams((DataStructs_4aec.tag_compress)DataPack.ToStruct(in3_cp_byte, typeof(DataStructs_4aec.tag_compress)));
                                MeterTypeData in3_comp_meter = new MeterTypeData();
                                in3_comp_meter.dspIndex = index3;
                                in3_comp_meter.ptype = eproc_type.PROC_COMPRESS;
                                // a3 starts at 0 for this layer, independent of a1 and a2.
                                in3_comp_meter.offset = a3;
                                in3_comp_meter.length = 4;
                                tmpLevelAGC.Add(in3_comp_meter);
                                // Example: a compressor placed at a3 = 4 moves a3 to 8.
                                a3 +=in3_comp_meter.length;
                                break;
                            case eproc_type.PROC_EXPANDER:
                                byte[] in3_ex_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_expander))];
                                Array.ConstrainedCopy(in3, 0, in3_ex_byte, 0, in3_ex_byte.Length);
                                in3_eq.DspType = EnumDspType.EXP;
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                in3_eq.Tag = "扩展器";
                                in3_eq.TagEn = "EXP";
                                in3_eq.TagTw = "擴展器";
                                initModule(in3_eq, _demoip, i, deviceType);
                                DspParamDic[index3].FillParams((DataStructs_4aec.tag_expander)DataPack.ToStruct(in3_ex_byte, typeof(DataStructs_4aec.tag_expander)));
                                MeterTypeData in3_exp_meter = new MeterTypeData();
                                in3_exp_meter.dspIndex = index3;
                                in3_exp_meter.ptype = eproc_type.PROC_EXPANDER;
                                in3_exp_meter.offset = a3;
                                in3_exp_meter.length = 2;
                                tmpLevelAGC.Add(in3_exp_meter);
                                // A layer-three expander adds 2 bytes to a3.
                                a3 +=in3_exp_meter.length;
                                break;
                            case eproc_type.PROC_FEEDBACK:
                                byte[] in3_fb_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_feedback))];
                                Array.ConstrainedCopy(in3, 0, in3_fb_byte, 0, in3_fb_byte.Length);
                                // in3_fb drives the type, the parameters and the meter length, all
                                // from one decode.
                                DataStructs_4aec.tag_feedback in3_fb = (DataStructs_4aec.tag_feedback)DataPack.ToStruct(in3_fb_byte, typeof(DataStructs_4aec.tag_feedback));
                                switch (in3_fb.nsection)
                                {
                                    case 8:
                                        in3_eq.DspType = EnumDspType.FEEDBACK1;
                                        break;
                                    case 12:
                                        in3_eq.DspType = EnumDspType.FEEDBACK2;
                                        break;
                                    case 16:
                                        in3_eq.DspType = EnumDspType.FEEDBACK3;
                                        break;
                                }
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                in3_eq.Tag = "反馈抑制";
                                in3_eq.TagEn = "Feedback";
                                in3_eq.TagTw = "回授抑制";
                                initModule(in3_eq, _demoip, i, deviceType);
                                // The feedback stage is filled from in3_fb after initModule has
                                // run for index3.
                                DspParamDic[index3].FillParams(in3_fb);
                                MeterTypeData in3_fb_meter = new MeterTypeData();
                                in3_fb_meter.dspIndex = index3;
                                in3_fb_meter.ptype = eproc_type.PROC_FEEDBACK;
                                in3_fb_meter.offset = a3;
                                // A layer-three feedback meter takes 4 bytes per section, the same
                                // as the other layers.
                                in3_fb_meter.length = 4 * in3_fb.nsection;
                                tmpLevelAGC.Add(in3_fb_meter);
                                a3 +=in3_fb_meter.length;
                                break;
                            case eproc_type.PROC_AGC:
                                byte[] in3_agc_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_agc))];
                                Array.ConstrainedCopy(in3, 0, in3_agc_byte, 0, in3_agc_byte.Length);
                                in3_eq.DspType = EnumDspType.AGC;
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                in3_eq.Tag = "自动增益";
                                in3_eq.TagEn = "AGC";
                                in3_eq.TagTw = "自動增益";
                                initModule(in3_eq, _demoip, i, deviceType);
                                // The AGC struct is decoded inline for layer three.
                                DspParamDic[index3].FillParams((DataStructs_4aec.tag_agc)DataPack.ToStruct(in3_agc_byte, typeof(DataStructs_4aec.tag_agc)));
                                MeterTypeData in3_agc_meter = new MeterTypeData();
                                in3_agc_meter.dspIndex = index3;
                                in3_agc_meter.ptype = eproc_type.PROC_AGC;
                                in3_agc_meter.offset = a3;
                                in3_agc_meter.length = 4;
                                tmpLevelAGC.Add(in3_agc_meter);
                                // The AGC meter adds 4 bytes to a3.
                                a3 +=in3_agc_meter.length;
                                break;
                            case eproc_type.PROC_DUCKER:
                                byte[] in3_ducker_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_ducker))];
                                Array.ConstrainedCopy(in3, 0, in3_ducker_byte, 0, in3_ducker_byte.Length);
                                in3_eq.DspType = EnumDspType.DUCKER;
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                in3_eq.Tag = "闪避器";
                                in3_eq.TagEn = "Ducker";
                                in3_eq.TagTw = "閃避器";
                                initModule(in3_eq, _demoip,i, deviceType);
                                // The layer-three ducker also receives the channel index.
                                DspParamDic[index3].FillParams((DataStructs_4aec.tag_ducker)DataPack.ToStruct(in3_ducker_byte, typeof(DataStructs_4aec.tag_ducker)), i);
                                MeterTypeData in3_ducker_meter = new MeterTypeData();
                                in3_ducker_meter.dspIndex = index3;
                                in3_ducker_meter.ptype = eproc_type.PROC_DUCKER;
                                in3_ducker_meter.offset = a3;
                                in3_ducker_meter.length = 2;
                                tmpLevelAGC.Add(in3_ducker_meter);
                                // The ducker meter adds 2 bytes to a3.
                                a3 +=in3_ducker_meter.length;
                                break;
                            case eproc_type.PROC_GATING:
                                byte[] in3_gate_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_gate))];
                                Array.ConstrainedCopy(in3, 0, in3_gate_byte, 0, in3_gate_byte.Length);
                                in3_eq.DspType = EnumDspType.GATING;
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                in3_eq.Tag = "门限";
                                in3_eq.TagEn = "Gate";
                                in3_eq.TagTw = "門限器";
                                initModule(in3_eq,_demoip, i, deviceType);
                                // The gate is filled under index3 and metered at 2 bytes.
                                DspParamDic[index3].FillParams((DataStructs_4aec.tag_gate)DataPack.ToStruct(in3_gate_byte, typeof(DataStructs_4aec.tag_gate)));
                                MeterTypeData in3_gating_meter = new MeterTypeData();
                                in3_gating_meter.dspIndex = index3;
                                in3_gating_meter.ptype = eproc_type.PROC_GATING;
                                in3_gating_meter.offset = a3;
                                in3_gating_meter.length = 2;
                                tmpLevelAGC.Add(in3_gating_meter);
                                a3 +=in3_gating_meter.length;
                                break;
                            case eproc_type.PROC_CONTINUNOUS_SPL:
                                byte[] in3_spl_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_spl))];
                                Array.ConstrainedCopy(in3, 0, in3_spl_byte, 0, in3_spl_byte.Length);
                                in3_eq.DspType = EnumDspType.CONTINUNOUS_SPL;
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                in3_eq.Tag = "SPL";
                                in3_eq.TagEn = "SPL";
                                in3_eq.TagTw = "SPL";
                                initModule(in3_eq, _demoip,i, deviceType);
                                // The SPL struct and the channel index go to the stage under
                                // index3.
                                DspParamDic[index3].FillParams((DataStructs_4aec.tag_spl)DataPack.ToStruct(in3_spl_byte, typeof(DataStructs_4aec.tag_spl)), i);
                                MeterTypeData in3_spl_meter = new MeterTypeData();
                                in3_spl_meter.dspIndex = index3;
                                in3_spl_meter.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                in3_spl_meter.offset = a3;
                                in3_spl_meter.length = 4;
                                tmpLevelAGC.Add(in3_spl_meter);
                                // The SPL meter adds 4 bytes to a3.
                                a3 +=in3_spl_meter.length;
                                break;
                            case eproc_type.PROC_GEQ:
                                byte[] in3_geq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_geq))];
                                Array.ConstrainedCopy(in3, 0, in3_geq_byte, 0, in3_geq_byte.Length);
                                // The GEQ variant follows nsection, with no meter.
                                var in3_geq_tag = (DataStructs_4aec.tag_geq)DataPack.ToStruct(in3_geq_byte, typeof(DataStructs_4aec.tag_geq));
                                switch (in3_geq_tag.nsection)
                                {
                                    case 10:
                                        in3_eq.DspType = EnumDspType.GEQ_10;
                                        break;
                                    case 15:
                                        in3_eq.DspType = EnumDspType.GEQ_15;
                                        break;
                                    case 31:
                                        in3_eq.DspType = EnumDspType.GEQ_31;
                                        break;
                                    default:
                                        break;
                                }
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                in3_eq.Tag = "图示均衡";
                                in3_eq.TagEn = "GEQ";
                                in3_eq.TagTw = "圖形等化器";
                                initModule(in3_eq, _demoip, i, deviceType);
                                // The layer-three GEQ is filled, and a3 is left unchanged.
                                DspParamDic[index3].FillParams(in3_geq_tag);
                                break;
                            case eproc_type.PROC_DELAY:
                                byte[] in3_delay_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_delay))];
                                Array.ConstrainedCopy(in3, 0, in3_delay_byte, 0, in3_delay_byte.Length);
                                in3_eq.DspType = EnumDspType.DELAY;
                                in3_eq.DspIndex = index3;
                                in3_eq.Tag = "延时器";
                                in3_eq.TagEn = "Delay";
                                in3_eq.TagTw = "延時器";
                                listProc.Add(in3_eq);
                                initModule(in3_eq, _demoip, i, deviceType);
                                // The layer-three delay is filled, with no meter.
                                DspParamDic[index3].FillParams((DataStructs_4aec.tag_delay)DataPack.ToStruct(in3_delay_byte, typeof(DataStructs_4aec.tag_delay)));
                                break;
                            case eproc_type.PROC_NULL:
                                // The placeholder keeps layer three's slot in listProc.
                                in3_eq.DspType = EnumDspType.DSP_NULL;
                                in3_eq.DspIndex = index3;
                                listProc.Add(in3_eq);
                                break;
                        }


                        // Layer four uses key index4 and collects its meters in tmpLevelGate with
                        // counter a4.
                        switch ((eproc_type)tagParams.in4[i].proc_type)
                        {
                            // Layer four repeats the cases with in4, index4, tmpLevelGate and a4.
                            // Example: channel 0's layer-four key is 97.
                            case eproc_type.PROC_EQ:
                                byte[] in4_eq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_eq))];
                                Array.ConstrainedCopy(in4, 0, in4_eq_byte, 0, in4_eq_byte.Length);
                                // The EQ struct is decoded first so that nsection can select the
                                // PEQ variant.
                                DataStructs_4aec.tag_eq in4_eq_tag = (DataStructs_4aec.tag_eq)DataPack.ToStruct(in4_eq_byte, typeof(DataStructs_4aec.tag_eq));
                                switch (in4_eq_tag.nsection)
                                {
                                    case 5:
                                        in4_eq.DspType = EnumDspType.PEQ1;
                                        break;
                                    case 8:
                                        in4_eq.DspType = EnumDspType.PEQ2;
                                        break;
                                    case 12:
                                        in4_eq.DspType = EnumDspType.PEQ3;
                                        break;
                                    default:
                                        break;
                                }
                                // Example: channel 7's layer-four stage is keyed 7 + 96 + 1 = 104.
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                in4_eq.Tag = "参量均衡";
                                in4_eq.TagEn = "PEQ";
                                in4_eq.TagTw = "參數等化";
                                initModule(in4_eq, _demoip, i, deviceType);
                                // The stage under index4 receives the decoded EQ struct.
                                DspParamDic[index4].FillParams(in4_eq_tag);
                                break;
                            case eproc_type.PROC_COMPRESS:
                                byte[] in4_cp_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_compress))];
                                Array.ConstrainedCopy(in4, 0, in4_cp_byte, 0, in4_cp_byte.Length);
                                in4_eq.DspType = EnumDspType.COMP;
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                in4_eq.Tag = "压缩器";
                                in4_eq.TagEn = "COMP.";
                                initModule(in4_eq, _demoip, i, deviceType);
                                DspParamDic[index4].FillParams((DataStructs_4aec.tag_compress)DataPack.ToStruct(in4_cp_byte, typeof(DataStructs_4aec.tag_compress)));
                                MeterTypeData in4_comp_meter = new MeterTypeData();
                                in4_comp_meter.dspIndex = index4;
                                in4_comp_meter.ptype = eproc_type.PROC_COMPRESS;
                                // a4 starts at 0 for this layer and counts layer-four meters only.
                                in4_comp_meter.offset = a4;
                                in4_comp_meter.length = 4;
                                tmpLevelGate.Add(in4_comp_meter);
                                // Example: a compressor placed at a4 = 0 moves a4 to 4.
                                a4 += in4_comp_meter.length;
                                break;
                            case eproc_type.PROC_EXPANDER:
                                byte[] in4_ex_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_expander))];
                                Array.ConstrainedCopy(in4, 0, in4_ex_byte, 0, in4_ex_byte.Length);
                                in4_eq.DspType = EnumDspType.EXP;
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                in4_eq.Tag = "扩展器";
                                in4_eq.TagEn = "EXP";
                                in4_eq.TagTw = "擴展器";
                                initModule(in4_eq, _demoip, i, deviceType);
                                DspParamDic[index4].FillParams((DataStructs_4aec.tag_expander)DataPack.ToStruct(in4_ex_byte, typeof(DataStructs_4aec.tag_expander)));
                                MeterTypeData in4_exp_meter = new MeterTypeData();
                                in4_exp_meter.dspIndex = index4;
                                in4_exp_meter.ptype = eproc_type.PROC_EXPANDER;
                                in4_exp_meter.offset = a4;
                                in4_exp_meter.length = 2;
                                tmpLevelGate.Add(in4_exp_meter);
                                // A layer-four expander adds 2 bytes to a4.
                                a4 += in4_exp_meter.length;
                                break;
                            case eproc_type.PROC_FEEDBACK:
                                byte[] in4_fb_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_feedback))];
                                Array.ConstrainedCopy(in4, 0, in4_fb_byte, 0, in4_fb_byte.Length);
                                // in4_fb is decoded once and drives the type, the parameters and
                                // the meter length.
                                DataStructs_4aec.tag_feedback in4_fb = (DataStructs_4aec.tag_feedback)DataPack.ToStruct(in4_fb_byte, typeof(DataStructs_4aec.tag_feedback));
                                switch (in4_fb.nsection)
                                {
                                    case 8:
                                        in4_eq.DspType = EnumDspType.FEEDBACK1;
                                        break;
                                    case 12:
                                        in4_eq.DspType = EnumDspType.FEEDBACK2;
                                        break;
                                    case 16:
                                        in4_eq.DspType = EnumDspType.FEEDBACK3;
                                        break;
                                }
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                in4_eq.Tag = "反馈抑制";
                                in4_eq.TagEn = "Feedback";
                                in4_eq.TagTw = "回授抑制";
                                initModule(in4_eq, _demoip, i, deviceType);
                                // The feedback stage under index4 is filled after initModule.
                                DspParamDic[index4].FillParams(in4_fb);
                                MeterTypeData in4_fb_meter = new MeterTypeData();
                                in4_fb_meter.dspIndex = index4;
                                in4_fb_meter.ptype = eproc_type.PROC_FEEDBACK;
                                in4_fb_meter.offset = a4;
                                // A layer-four feedback meter takes 4 bytes per section; 16
                                // sections add 64 to a4.
                                in4_fb_meter.length = 4 * in4_fb.nsection;
                                tmpLevelGate.Add(in4_fb_meter);
                                a4 += in4_fb_meter.length;
                                break;
                            case eproc_type.PROC_AGC:
                                byte[] in4_agc_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_agc))];
                                Array.ConstrainedCopy(in4, 0, in4_agc_byte, 0, in4_agc_byte.Length);
                                in4_eq.DspType = EnumDspType.AGC;
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                in4_eq.Tag = "自动增益";
                                in4_eq.TagEn = "AGC";
                                in4_eq.TagTw = "自動增益";
                                initModule(in4_eq, _demoip, i, deviceType);
                                // The AGC struct is decoded inline for layer four.
                                DspParamDic[index4].FillParams((DataStructs_4aec.tag_agc)DataPack.ToStruct(in4_agc_byte, typeof(DataStructs_4aec.tag_agc)));
                                MeterTypeData in4_agc_meter = new MeterTypeData();
                                in4_agc_meter.dspIndex = index4;
                                in4_agc_meter.ptype = eproc_type.PROC_AGC;
                                in4_agc_meter.offset = a4;
                                in4_agc_meter.length = 4;
                                tmpLevelGate.Add(in4_agc_meter);
                                // The AGC meter adds 4 bytes to a4.
                                a4 += in4_agc_meter.length;
                                break;
                            case eproc_type.PROC_DUCKER:
                                byte[] in4_ducker_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_ducker))];
                                Array.ConstrainedCopy(in4, 0, in4_ducker_byte, 0, in4_ducker_byte.Length);
                                in4_eq.DspType = EnumDspType.DUCKER;
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                in4_eq.Tag = "闪避器";
                                in4_eq.TagEn = "Ducker";
                                in4_eq.TagTw = "閃避器";
                                initModule(in4_eq,_demoip, i, deviceType);
                                // The layer-four ducker receives the channel index as well.
                                DspParamDic[index4].FillParams((DataStructs_4aec.tag_ducker)DataPack.ToStruct(in4_ducker_byte, typeof(DataStructs_4aec.tag_ducker)), i);
                                MeterTypeData in4_ducker_meter = new MeterTypeData();
                                in4_ducker_meter.dspIndex = index4;
                                in4_ducker_meter.ptype = eproc_type.PROC_DUCKER;
                                in4_ducker_meter.offset = a4;
                                in4_ducker_meter.length = 2;
                                tmpLevelGate.Add(in4_ducker_meter);
                                // The ducker meter adds 2 bytes to a4.
                                a4 += in4_ducker_meter.length;
                                break;
                            case eproc_type.PROC_GATING:
                                byte[] in4_gate_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_gate))];
                                Array.ConstrainedCopy(in4, 0, in4_gate_byte, 0, in4_gate_byte.Length);
                                in4_eq.DspType = EnumDspType.GATING;
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                in4_eq.Tag = "门限";
                                in4_eq.TagEn = "Gate";
                                in4_eq.TagTw = "門限器";
                                initModule(in4_eq, _demoip, i, deviceType);
                                // The gate is filled under index4 and metered at 2 bytes.
                                DspParamDic[index4].FillParams((DataStructs_4aec.tag_gate)DataPack.ToStruct(in4_gate_byte, typeof(DataStructs_4aec.tag_gate)));
                                MeterTypeData in4_gating_meter = new MeterTypeData();
                                in4_gating_meter.dspIndex = index4;
                                in4_gating_meter.ptype = eproc_type.PROC_GATING;
                                in4_gating_meter.offset = a4;
                                in4_gating_meter.length = 2;
                                tmpLevelGate.Add(in4_gating_meter);
                                a4 += in4_gating_meter.length;
                                break;
                            case eproc_type.PROC_CONTINUNOUS_SPL:
                                byte[] in4_spl_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_spl))];
                                Array.ConstrainedCopy(in4, 0, in4_spl_byte, 0, in4_spl_byte.Length);
                                in4_eq.DspType = EnumDspType.CONTINUNOUS_SPL;
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                in4_eq.Tag = "SPL";
                                in4_eq.TagEn = "SPL";
                                in4_eq.TagTw = "SPL";
                                initModule(in4_eq, _demoip, i, deviceType);
                                // The SPL struct and the channel index go to the stage under
                                // index4.
                                DspParamDic[index4].FillParams((DataStructs_4aec.tag_spl)DataPack.ToStruct(in4_spl_byte, typeof(DataStructs_4aec.tag_spl)), i);
                                MeterTypeData in4_spl_meter = new MeterTypeData();
                                in4_spl_meter.dspIndex = index4;
                                in4_spl_meter.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                in4_spl_meter.offset = a4;
                                in4_spl_meter.length = 4;
                                tmpLevelGate.Add(in4_spl_meter);
                                // The SPL meter adds 4 bytes to a4.
                                a4 += in4_spl_meter.length;
                                break;
                            case eproc_type.PROC_GEQ:
                                byte[] in4_geq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_geq))];
                                Array.ConstrainedCopy(in4, 0, in4_geq_byte, 0, in4_geq_byte.Length);
                                // This switch has no default branch but behaves the same as the
                                // ones that do: section counts other than 10, 15 and 31 leave
                                // DspType unchanged.
                                DataStructs_4aec.tag_geq in4_geq_tag = (DataStructs_4aec.tag_geq)DataPack.ToStruct(in4_geq_byte, typeof(DataStructs_4aec.tag_geq));
                                switch (in4_geq_tag.nsection)
                                {
                                    case 10:
                                        in4_eq.DspType = EnumDspType.GEQ_10;
                                        break;
                                    case 15:
                                        in4_eq.DspType = EnumDspType.GEQ_15;
                                        break;
                                    case 31:
                                        in4_eq.DspType = EnumDspType.GEQ_31;
                                        break;
                                }
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                in4_eq.Tag = "图示均衡";
                                in4_eq.TagEn = "GEQ";
                                in4_eq.TagTw = "圖形等化器";
                                initModule(in4_eq, _demoip, i, deviceType);
                                // The layer-four GEQ is filled without a meter.
                                DspParamDic[index4].FillParams(in4_geq_tag);
                                break;
                            case eproc_type.PROC_DELAY:
                                byte[] in4_delay_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_delay))];
                                Array.ConstrainedCopy(in4, 0, in4_delay_byte, 0, in4_delay_byte.Length);
                                in4_eq.DspType = EnumDspType.DELAY;
                                in4_eq.DspIndex = index4;
                                in4_eq.Tag = "延时器";
                                in4_eq.TagEn = "Delay";
                                in4_eq.TagTw = "延時器";
                                listProc.Add(in4_eq);
                                initModule(in4_eq, _demoip, i, deviceType);
                                // The layer-four delay is filled without a meter.
                                DspParamDic[index4].FillParams((DataStructs_4aec.tag_delay)DataPack.ToStruct(in4_delay_byte, typeof(DataStructs_4aec.tag_delay)));
                                break;
                            case eproc_type.PROC_NULL:
                                // The placeholder keeps layer four's slot in listProc.
                                in4_eq.DspType = EnumDspType.DSP_NULL;
                                in4_eq.DspIndex = index4;
                                listProc.Add(in4_eq);
                                break;
                        }


                        // Layer five uses key index5 and collects its meters in tmpLevelDucker
                        // with counter a5.
                        switch ((eproc_type)tagParams.in5[i].proc_type)
                        {
                            // Layer five repeats the cases with in5, index5, tmpLevelDucker and
                            // a5. Example: channel 0 uses key 129, and channel 31 uses the highest
                            // input key, 160.
                            case eproc_type.PROC_EQ:
                                byte[] in5_eq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_eq))];
                                Array.ConstrainedCopy(in5, 0, in5_eq_byte, 0, in5_eq_byte.Length);
                                // The EQ struct is decoded before the PEQ switch, as in every
                                // other layer.
                                DataStructs_4aec.tag_eq in5_eq_tag = (DataStructs_4aec.tag_eq)DataPack.ToStruct(in5_eq_byte, typeof(DataStructs_4aec.tag_eq));
                                switch (in5_eq_tag.nsection)
                                {
                                    case 5:
                                        in5_eq.DspType = EnumDspType.PEQ1;
                                        break;
                                    case 8:
                                        in5_eq.DspType = EnumDspType.PEQ2;
                                        break;
                                    case 12:
                                        in5_eq.DspType = EnumDspType.PEQ3;
                                        break;
                                    default:
                                        break;
                                }
                                // Example: channel 3's layer-five stage is keyed 3 + 128 + 1 =
                                // 132.
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                in5_eq.Tag = "参量均衡";
                                in5_eq.TagEn = "PEQ";
                                in5_eq.TagTw = "參數等化";
                                initModule(in5_eq, _demoip, i, deviceType);
                                // The stage under index5 receives the decoded EQ struct.
                                DspParamDic[index5].FillParams(in5_eq_tag);
                                break;
                            case eproc_type.PROC_COMPRESS:
                                byte[] in5_cp_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_compress))];
                                Array.ConstrainedCopy(in5, 0, in5_cp_byte, 0, in5_cp_byte.Length);
                                in5_eq.DspType = EnumDspType.COMP;
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                in5_eq.Tag = "压缩器";
                                in5_eq.TagEn = "COMP.";
                                in5_eq.TagTw = "壓縮器";
                                initModule(in5_eq, _demoip, i, deviceType);
                                DspParamDic[index5].FillParams((DataStructs_4aec.tag_compress)DataPack.ToStruct(in5_cp_byte, typeof(DataStructs_4aec.tag_compress)));
                                MeterTypeData in5_comp_meter = new MeterTypeData();
                                in5_comp_meter.dspIndex = index5;
                                in5_comp_meter.ptype = eproc_type.PROC_COMPRESS;
                                // a5 starts at 0 and counts layer-five meters only.
                                in5_comp_meter.offset = a5;
                                in5_comp_meter.length = 4;
                                tmpLevelDucker.Add(in5_comp_meter);
                                // Example: a compressor placed at a5 = 2 moves a5 to 6.
                                a5 += in5_comp_meter.length;
                                break;
                            case eproc_type.PROC_EXPANDER:
                                byte[] in5_ex_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_expander))];
                                Array.ConstrainedCopy(in5, 0, in5_ex_byte, 0, in5_ex_byte.Length);
                                in5_eq.DspType = EnumDspType.EXP;
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                in5_eq.Tag = "扩展器";
                                in5_eq.TagEn = "EXP";
                                in5_eq.TagTw = "擴展器";
                                initModule(in5_eq, _demoip, i, deviceType);
                                DspParamDic[index5].FillParams((DataStructs_4aec.tag_expander)DataPack.ToStruct(in5_ex_byte, typeof(DataStructs_4aec.tag_expander)));
                                MeterTypeData in5_exp_meter = new MeterTypeData();
                                in5_exp_meter.dspIndex = index5;
                                in5_exp_meter.ptype = eproc_type.PROC_EXPANDER;
                                in5_exp_meter.offset =a5;
                                in5_exp_meter.length = 2;
                                tmpLevelDucker.Add(in5_exp_meter);
                                // A layer-five expander adds 2 bytes to a5.
                                a5 +=in5_exp_meter.length;
                                break;
                            case eproc_type.PROC_FEEDBACK:
                                byte[] in5_fb_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_feedback))];
                                Array.ConstrainedCopy(in5, 0, in5_fb_byte, 0, in5_fb_byte.Length);
                                // in5_fb is decoded once for the type, the parameters and the
                                // meter length.
                                DataStructs_4aec.tag_feedback in5_fb = (DataStructs_4aec.tag_feedback)DataPack.ToStruct(in5_fb_byte, typeof(DataStructs_4aec.tag_feedback));
                                switch (in5_fb.nsection)
                                {
                                    case 8:
                                        in5_eq.DspType = EnumDspType.FEEDBACK1;
                                        break;
                                    case 12:
                                        in5_eq.DspType = EnumDspType.FEEDBACK2;
                                        break;
                                    case 16:
                                        in5_eq.DspType = EnumDspType.FEEDBACK3;
                                        break;
                                }
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                in5_eq.Tag = "反馈抑制";
                                in5_eq.TagEn = "Feedback";
                                in5_eq.TagTw = "回授抑制";
                                initModule(in5_eq, _demoip,i, deviceType);
                                // The feedback stage under index5 is filled after initModule.
                                DspParamDic[index5].FillParams(in5_fb);
                                MeterTypeData in5_fb_meter = new MeterTypeData();
                                in5_fb_meter.dspIndex = index5;
                                in5_fb_meter.ptype = eproc_type.PROC_FEEDBACK;
                                in5_fb_meter.offset =a5;
                                // A layer-five feedback meter takes 4 bytes per section, the same
                                // as the other layers.
                                in5_fb_meter.length = 4 * in5_fb.nsection;
                                tmpLevelDucker.Add(in5_fb_meter);
                                a5 +=in5_fb_meter.length;
                                break;
                            case eproc_type.PROC_AGC:
                                byte[] in5_agc_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_agc))];
                                Array.ConstrainedCopy(in5, 0, in5_agc_byte, 0, in5_agc_byte.Length);
                                in5_eq.DspType = EnumDspType.AGC;
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                in5_eq.Tag = "自动增益";
                                in5_eq.TagEn = "AGC";
                                in5_eq.TagTw = "自動增益";
                                initModule(in5_eq, _demoip,i, deviceType);
                                // The AGC struct is decoded inline for layer five.
                                DspParamDic[index5].FillParams((DataStructs_4aec.tag_agc)DataPack.ToStruct(in5_agc_byte, typeof(DataStructs_4aec.tag_agc)));
                                MeterTypeData in5_agc_meter = new MeterTypeData();
                                in5_agc_meter.dspIndex = index5;
                                in5_agc_meter.ptype = eproc_type.PROC_AGC;
                                in5_agc_meter.offset =a5;
                                in5_agc_meter.length = 4;
                                tmpLevelDucker.Add(in5_agc_meter);
                                // The AGC meter adds 4 bytes to a5.
                                a5 +=in5_agc_meter.length;
                                break;
                            case eproc_type.PROC_DUCKER:
                                byte[] in5_ducker_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_ducker))];
                                Array.ConstrainedCopy(in5, 0, in5_ducker_byte, 0, in5_ducker_byte.Length);
                                in5_eq.DspType = EnumDspType.DUCKER;
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                in5_eq.Tag = "闪避器";
                                in5_eq.TagEn = "Ducker";
                                in5_eq.TagTw = "閃避器";
                                initModule(in5_eq, _demoip, i, deviceType);
                                // The layer-five ducker receives the channel index as well.
                                DspParamDic[index5].FillParams((DataStructs_4aec.tag_ducker)DataPack.ToStruct(in5_ducker_byte, typeof(DataStructs_4aec.tag_ducker)), i);
                                MeterTypeData in5_ducker_meter = new MeterTypeData();
                                in5_ducker_meter.dspIndex = index5;
                                in5_ducker_meter.ptype = eproc_type.PROC_DUCKER;
                                in5_ducker_meter.offset =a5;
                                in5_ducker_meter.length = 2;
                                tmpLevelDucker.Add(in5_ducker_meter);
                                // The ducker meter adds 2 bytes to a5.
                                a5 +=in5_ducker_meter.length;
                                break;
                            case eproc_type.PROC_GATING:
                                byte[] in5_gate_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_gate))];
                                Array.ConstrainedCopy(in5, 0, in5_gate_byte, 0, in5_gate_byte.Length);
                                in5_eq.DspType = EnumDspType.GATING;
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                in5_eq.Tag = "门限";
                                in5_eq.TagEn = "Gate";
                                in5_eq.TagTw = "門限器";
                                initModule(in5_eq, _demoip, i, deviceType);
                                // The gate is filled under index5 and metered at 2 bytes.
                                DspParamDic[index5].FillParams((DataStructs_4aec.tag_gate)DataPack.ToStruct(in5_gate_byte, typeof(DataStructs_4aec.tag_gate)));
                                MeterTypeData in5_gating_meter = new MeterTypeData();
                                in5_gating_meter.dspIndex = index5;
                                in5_gating_meter.ptype = eproc_type.PROC_GATING;
                                in5_gating_meter.offset =a5;
                                in5_gating_meter.length = 2;
                                tmpLevelDucker.Add(in5_gating_meter);
                                a5 +=in5_gating_meter.length;
                                break;
                            case eproc_type.PROC_CONTINUNOUS_SPL:
                                byte[] in5_spl_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_spl))];
                                Array.ConstrainedCopy(in5, 0, in5_spl_byte, 0, in5_spl_byte.Length);
                                in5_eq.DspType = EnumDspType.CONTINUNOUS_SPL;
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                in5_eq.Tag = "SPL";
                                in5_eq.TagEn = "SPL";
                                in5_eq.TagTw = "SPL";
                                initModule(in5_eq, _demoip, i, deviceType);
                                // The SPL struct and the channel index go to the stage under
                                // index5.
                                DspParamDic[index5].FillParams((DataStructs_4aec.tag_spl)DataPack.ToStruct(in5_spl_byte, typeof(DataStructs_4aec.tag_spl)), i);
                                MeterTypeData in5_spl_meter = new MeterTypeData();
                                in5_spl_meter.dspIndex = index5;
                                in5_spl_meter.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                in5_spl_meter.offset =a5;
                                in5_spl_meter.length = 4;
                                tmpLevelDucker.Add(in5_spl_meter);
                                // The SPL meter adds 4 bytes to a5.
                                a5 +=in5_spl_meter.length;
                                break;
                            case eproc_type.PROC_GEQ:
                                byte[] in5_geq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_geq))];
                                Array.ConstrainedCopy(in5, 0, in5_geq_byte, 0, in5_geq_byte.Length);
                                var in5_geq_tag = (DataStructs_4aec.tag_geq)DataPack.ToStruct(in5_geq_byte, typeof(DataStructs_4aec.tag_geq));
                                // As in layer four, this switch has no default branch. Unmatched
                                // section counts keep the default DspType.
                                switch (in5_geq_tag.nsection)
                                {
                                    case 10:
                                        in5_eq.DspType = EnumDspType.GEQ_10;
                                        break;
                                    case 15:
                                        in5_eq.DspType = EnumDspType.GEQ_15;
                                        break;
                                    case 31:
                                        in5_eq.DspType = EnumDspType.GEQ_31;
                                        break;
                                }
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                in5_eq.Tag = "图示均衡";
                                in5_eq.TagEn = "GEQ";
                                in5_eq.TagTw = "圖形等化器";
                                initModule(in5_eq, _demoip,i, deviceType);
                                // The layer-five GEQ is filled with no meter.
                                DspParamDic[index5].FillParams(in5_geq_tag);
                                break;
                            case eproc_type.PROC_DELAY:
                                byte[] in5_delay_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_delay))];
                                Array.ConstrainedCopy(in5, 0, in5_delay_byte, 0, in5_delay_byte.Length);
                                in5_eq.DspType = EnumDspType.DELAY;
                                in5_eq.DspIndex = index5;
                                in5_eq.Tag = "延时器";
                                in5_eq.TagEn = "Delay";
                                in5_eq.TagTw = "延時器";
                                listProc.Add(in5_eq);
                                initModule(in5_eq, _demoip, i, deviceType);
                                // The layer-five delay is filled with no meter.
                                DspParamDic[index5].FillParams((DataStructs_4aec.tag_delay)DataPack.ToStruct(in5_delay_byte, typeof(DataStructs_4aec.tag_delay)));
                                break;
                            case eproc_type.PROC_NULL:
                                // The placeholder fills the last of the channel's five slots.
                                in5_eq.DspType = EnumDspType.DSP_NULL;
                                in5_eq.DspIndex = index5;
                                listProc.Add(in5_eq);
                                break;
                        }
                        #endregion
                        // Position i of ListInputDspModel matches input channel i only because
                        // every earlier channel completed. After the first throw no further
                        // channel lists are added.
                        dspModuleInfo.ListInputDspModel.Add(listProc);
                    }
                }
                catch (Exception)
                {
                }

                // Offset 0 is a placeholder here. The real offset is set once every input layer
                // meter has been placed.
                MeterTypeData ammeter = new MeterTypeData();
                // The automixer meter points at the last automixer module seen in the module loop,
                // or at key 0 when none was listed.
                ammeter.dspIndex = index_am;
                // PROC_AUTOMIXER marks this entry for readers of ListLevelData. Its size is not
                // stored in a length field; it is the 4 bytes per input that the layout step
                // reserves.
                ammeter.ptype = eproc_type.PROC_AUTOMIXER;
                ammeter.offset = 0;


                // Each list holds the limiter meters of one output layer for every output channel.
                // b1 to b4 are the running byte sizes of those blocks, relative to each block's
                // start.
                List<MeterTypeData> tmpLevelLimit_1 = new List<MeterTypeData>();
                List<MeterTypeData> tmpLevelLimit_2 = new List<MeterTypeData>();
                List<MeterTypeData> tmpLevelLimit_3 = new List<MeterTypeData>();
                List<MeterTypeData> tmpLevelLimit_4 = new List<MeterTypeData>();

                int b1 = 0;
                int b2 = 0;
                int b3 = 0;
                int b4 = 0;

                //输出4层
                for (int oindex = 0; oindex < DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALOUTPUTNUM; oindex++)
                {
                    // The output loop has no inner try, unlike the input loop. Any throw here goes
                    // to the outer catch and shows the preset warning; a short out array or a
                    // missing DspParamDic key are examples. It also skips the whole meter layout,
                    // so ListLevelData and TotalLevelData keep the previous parse's layout while
                    // DspParamDic has already been replaced.
                    byte[] out1 = DataPack.ToBytes(tagParams.out1[oindex].common);
                    // Outputs have four layers where inputs have five. out1 to out4 must each hold
                    // at least TOTALOUTPUTNUM entries.
                    byte[] out2 = DataPack.ToBytes(tagParams.out2[oindex].common);
                    byte[] out3 = DataPack.ToBytes(tagParams.out3[oindex].common);
                    byte[] out4 = DataPack.ToBytes(tagParams.out4[oindex].common);

                    // A fresh list per output channel. It is appended only after all four layers
                    // are read, and a throw ends the whole parse at the outer catch rather than
                    // just this loop.
                    List<DspModule> listProc = new List<DspModule>();
                    // Output layers use the same 32-key gap, so TOTALOUTPUTNUM must stay at or
                    // below 32 for the four layers' keys not to overlap.
                    int iGap = 32;//8层的gap固定是32，新增网关时，需要调整这个值

                    // Output stage keys start at 167, or at 301 for SYNTHESIS_MIC_Z300; every
                    // other device type uses 167. Both bases lie above 160, the highest input
                    // stage key, so input and output stages do not share a DspParamDic key while
                    // both channel counts stay within 32.
                    int add=167;
                    // add is worked out again for every output channel, with the same result each
                    // time because deviceType does not change during the call.
                    switch (deviceType)
                    {
                        case EnumDeviceType.SYNTHESIS_MIC_Z300:
                            add = 301;
                            break;
                    }


                    // Output channel oindex, layer n, gets key oindex + (n - 1) * 32 + add.
                    // Example with the default base: output 2, layer four is 2 + 96 + 167 = 265.
                    // With 32 outputs the last key is 31 + 96 + 167 = 294, or 428 on the 301 base.
                    int index1 = oindex + add;
                    // Example with the default base: output 0, layer two is 0 + 32 + 167 = 199. On
                    // the 301 base it is 333.
                    int index2 = oindex + iGap + add;
                    int index3 = oindex + 2 * iGap + add;
                    int index4 = oindex + 3 * iGap + add;


                    // Each output layer gets its own fresh DspModule. A layer whose proc_type
                    // matches no case leaves its module out of listProc.
                    DspModule out1_eq = new DspModule();
                    DspModule out2_eq = new DspModule();
                    DspModule out3_eq = new DspModule();
                    DspModule out4_eq = new DspModule();

                    #region 输出4层
                    // Every output layer module gets the same output labels; the stage labels are
                    // set in each case below.
                    out1_eq.InputType = "输出";
                    // InputType marks these modules as output stages, while Tag names the stage
                    // kind.
                    out1_eq.InputTypeEn = "Output";
                    out1_eq.InputTypeTw = "輸出";
                    out2_eq.InputType = "输出";
                    out2_eq.InputTypeEn = "Output";
                    out2_eq.InputTypeTw = "輸出";
                    out3_eq.InputType = "输出";
                    out3_eq.InputTypeEn = "Output";
                    out3_eq.InputTypeTw = "輸出";
                    out4_eq.InputType = "输出";
                    out4_eq.InputTypeEn = "Output";
                    out4_eq.InputTypeTw = "輸出";
                    // Outputs accept crossover, EQ, delay, limiter, GEQ and PROC_NULL. Any other
                    // proc_type adds nothing, so listProc holds fewer than four entries.
                    switch ((eproc_type)tagParams.out1[oindex].proc_type)
                    {
                        // Crossover stages exist only on outputs and add no meter.
                        case eproc_type.PROC_CROSSOVER:
                            // The crossover struct is copied from the start of out1, the same
                            // alignment rule as the input stages.
                            byte[] out1_cp_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_crossover))];
                            Array.ConstrainedCopy(out1, 0, out1_cp_byte, 0, out1_cp_byte.Length);
                            out1_eq.DspType = EnumDspType.CROSSOVER;
                            out1_eq.DspIndex = index1;
                            listProc.Add(out1_eq);
                            out1_eq.Tag = "分频器";
                            out1_eq.TagEn = "XOver";
                            out1_eq.TagTw = "分頻器";
                            // initModule gets oindex as the channel. Output stages are numbered
                            // from 0 on the output side, separately from input channels.
                            initModule(out1_eq, _demoip, oindex, deviceType);
                            // The crossover struct is decoded inline; no meter is recorded.
                            DspParamDic[index1].FillParams((DataStructs_4aec.tag_crossover)DataPack.ToStruct(out1_cp_byte, typeof(DataStructs_4aec.tag_crossover)));
                            break;
                        case eproc_type.PROC_EQ:
                            byte[] out1_eq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_eq))];
                            Array.ConstrainedCopy(out1, 0, out1_eq_byte, 0, out1_eq_byte.Length);
                            // The output EQ struct is decoded first because its nsection picks the
                            // PEQ variant.
                            DataStructs_4aec.tag_eq out1_eq_tag = (DataStructs_4aec.tag_eq)DataPack.ToStruct(out1_eq_byte, typeof(DataStructs_4aec.tag_eq));
                            // Output EQ uses the same section-count mapping as the inputs: 5, 8
                            // and 12 select PEQ1, PEQ2 and PEQ3.
                            switch (out1_eq_tag.nsection)
                            {
                                case 5:
                                    out1_eq.DspType = EnumDspType.PEQ1;
                                    break;
                                case 8:
                                    out1_eq.DspType = EnumDspType.PEQ2;
                                    break;
                                case 12:
                                    out1_eq.DspType = EnumDspType.PEQ3;
                                    break;
                                default:
                                    break;
                            }
                            out1_eq.DspIndex = index1;
                            listProc.Add(out1_eq);
                            out1_eq.Tag = "参量均衡";
                            out1_eq.TagEn = "PEQ";
                            out1_eq.TagTw = "參數等化";
                            initModule(out1_eq, _demoip, oindex, deviceType);
                            // The decoded EQ struct goes to the stage under the output key index1.
                            DspParamDic[index1].FillParams(out1_eq_tag);
                            break;
                        case eproc_type.PROC_DELAY:
                            byte[] out1_delay_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_delay))];
                            // An output delay uses the same tag_delay struct as the input delays.
                            Array.ConstrainedCopy(out1, 0, out1_delay_byte, 0, out1_delay_byte.Length);
                            out1_eq.DspType = EnumDspType.DELAY;
                            out1_eq.DspIndex = index1;
                            out1_eq.Tag = "延时器";
                            out1_eq.TagEn = "Delay";
                            out1_eq.TagTw = "延時器";
                            listProc.Add(out1_eq);
                            initModule(out1_eq, _demoip, oindex, deviceType);
                            // The output delay is filled with no meter entry.
                            DspParamDic[index1].FillParams((DataStructs_4aec.tag_delay)DataPack.ToStruct(out1_delay_byte, typeof(DataStructs_4aec.tag_delay)));
                            break;
                        // Limiters are the only metered output stages, at 4 bytes each. Layer one
                        // counts them in b1.
                        case eproc_type.PROC_LIMIT:
                            byte[] out1_limit_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_limit))];
                            // The limiter struct is copied from the front of out1.
                            Array.ConstrainedCopy(out1, 0, out1_limit_byte, 0, out1_limit_byte.Length);
                            out1_eq.DspType = EnumDspType.LIMIT;
                            out1_eq.DspIndex = index1;
                            out1_eq.Tag = "限幅器";
                            out1_eq.TagEn = "Limiter";
                            out1_eq.TagTw = "限幅器";
                            listProc.Add(out1_eq);
                            initModule(out1_eq, _demoip, oindex, deviceType);
                            // The limiter is filled before its meter is recorded, so a throw here
                            // adds no meter and leaves b1 unchanged.
                            DspParamDic[index1].FillParams((DataStructs_4aec.tag_limit)DataPack.ToStruct(out1_limit_byte, typeof(DataStructs_4aec.tag_limit)));
                            MeterTypeData out1_limit_meter = new MeterTypeData();
                            out1_limit_meter.dspIndex = index1;
                            out1_limit_meter.ptype = eproc_type.PROC_LIMIT;
                            // b1 counts only output layer one, and it starts from 0 independent of
                            // the input counters.
                            out1_limit_meter.offset =b1;
                            out1_limit_meter.length = 4;
                            tmpLevelLimit_1.Add(out1_limit_meter);
                            // Example: limiters on layer one of outputs 0 and 2 get offsets 0 and
                            // 4. Output 1 uses an EQ there and adds nothing, so b1 ends at 8.
                            b1 += out1_limit_meter.length;
                            break;
                        case eproc_type.PROC_GEQ:
                            byte[] out1_geq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_geq))];
                            Array.ConstrainedCopy(out1, 0, out1_geq_byte, 0, out1_geq_byte.Length);
                            // The GEQ struct is decoded first so that nsection can choose the
                            // variant.
                            var out1_geq_tag = (DataStructs_4aec.tag_geq)DataPack.ToStruct(out1_geq_byte, typeof(DataStructs_4aec.tag_geq));
                            // Output GEQ uses 10, 15 and 31 sections the same way as the inputs
                            // and adds no meter.
                            switch (out1_geq_tag.nsection)
                            {
                                case 10:
                                    out1_eq.DspType = EnumDspType.GEQ_10;
                                    break;
                                case 15:
                                    out1_eq.DspType = EnumDspType.GEQ_15;
                                    break;
                                case 31:
                                    out1_eq.DspType = EnumDspType.GEQ_31;
                                    break;
                                default:
                                    break;
                            }
                            out1_eq.DspIndex = index1;
                            listProc.Add(out1_eq);
                            out1_eq.Tag = "图示均衡";
                            out1_eq.TagEn = "GEQ";
                            out1_eq.TagTw = "圖形等化器";
                            initModule(out1_eq, _demoip, oindex, deviceType);
                            // The output GEQ is filled with no meter.
                            DspParamDic[index1].FillParams(out1_geq_tag);
                            break;
                        // The placeholder keeps the slot for an empty output layer. It has no
                        // DspParamDic entry.
                        case eproc_type.PROC_NULL:
                            // DSP_NULL keeps its computed output key, which matches the layer's
                            // slot.
                            out1_eq.DspType = EnumDspType.DSP_NULL;
                            out1_eq.DspIndex = index1;
                            listProc.Add(out1_eq);
                            break;
                    }
                    // Output layer two uses key index2 and collects limiter meters in
                    // tmpLevelLimit_2 with counter b2.
                    switch ((eproc_type)tagParams.out2[oindex].proc_type)
                    {
                        // Output layer two repeats the layer-one cases with out2 and index2.
                        // Example: output 1's crossover is keyed 1 + 32 + 167 = 200.
                        case eproc_type.PROC_CROSSOVER:
                            byte[] out2_cp_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_crossover))];
                            Array.ConstrainedCopy(out2, 0, out2_cp_byte, 0, out2_cp_byte.Length);
                            out2_eq.DspType = EnumDspType.CROSSOVER;
                            out2_eq.DspIndex = index2;
                            listProc.Add(out2_eq);
                            out2_eq.Tag = "分频器";
                            out2_eq.TagEn = "XOver";
                            out2_eq.TagTw = "分頻器";
                            initModule(out2_eq, _demoip, oindex, deviceType);
                            // The crossover struct is decoded inline; no meter is recorded.
                            DspParamDic[index2].FillParams((DataStructs_4aec.tag_crossover)DataPack.ToStruct(out2_cp_byte, typeof(DataStructs_4aec.tag_crossover)));
                            break;
                        case eproc_type.PROC_EQ:
                            byte[] out2_eq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_eq))];
                            Array.ConstrainedCopy(out2, 0, out2_eq_byte, 0, out2_eq_byte.Length);
                            // The EQ struct is decoded before the PEQ switch.
                            DataStructs_4aec.tag_eq out2_eq_tag = (DataStructs_4aec.tag_eq)DataPack.ToStruct(out2_eq_byte, typeof(DataStructs_4aec.tag_eq));
                            switch (out2_eq_tag.nsection)
                            {
                                case 5:
                                    out2_eq.DspType = EnumDspType.PEQ1;
                                    break;
                                case 8:
                                    out2_eq.DspType = EnumDspType.PEQ2;
                                    break;
                                case 12:
                                    out2_eq.DspType = EnumDspType.PEQ3;
                                    break;
                                default:
                                    break;
                            }
                            out2_eq.DspIndex = index2;
                            listProc.Add(out2_eq);
                            out2_eq.Tag = "参量均衡";
                            out2_eq.TagEn = "PEQ";
                            out2_eq.TagTw = "參數等化";
                            initModule(out2_eq, _demoip, oindex, deviceType);
                            // The decoded EQ struct goes to the stage under index2.
                            DspParamDic[index2].FillParams(out2_eq_tag);
                            break;
                        case eproc_type.PROC_DELAY:
                            byte[] out2_delay_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_delay))];
                            Array.ConstrainedCopy(out2, 0, out2_delay_byte, 0, out2_delay_byte.Length);
                            out2_eq.DspType = EnumDspType.DELAY;
                            out2_eq.DspIndex = index2;
                            out2_eq.Tag = "延时器";
                            out2_eq.TagEn = "Delay";
                            out2_eq.TagTw = "延時器";
                            listProc.Add(out2_eq);
                            initModule(out2_eq, _demoip, oindex, deviceType);
                            // The layer-two delay is filled with no meter.
                            DspParamDic[index2].FillParams((DataStructs_4aec.tag_delay)DataPack.ToStruct(out2_delay_byte, typeof(DataStructs_4aec.tag_delay)));
                            break;
                        case eproc_type.PROC_LIMIT:
                            byte[] out2_limit_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_limit))];
                            Array.ConstrainedCopy(out2, 0, out2_limit_byte, 0, out2_limit_byte.Length);
                            out2_eq.DspType = EnumDspType.LIMIT;
                            out2_eq.DspIndex = index2;
                            out2_eq.Tag = "限幅器";
                            out2_eq.TagEn = "Limiter";
                            listProc.Add(out2_eq);
                            initModule(out2_eq, _demoip, oindex, deviceType);
                            // The limiter is filled before its meter is recorded.
                            DspParamDic[index2].FillParams((DataStructs_4aec.tag_limit)DataPack.ToStruct(out2_limit_byte, typeof(DataStructs_4aec.tag_limit)));
                            MeterTypeData out2_limit_meter = new MeterTypeData();
                            out2_limit_meter.dspIndex = index2;
                            out2_limit_meter.ptype = eproc_type.PROC_LIMIT;
                            // b2 starts at 0 and counts layer-two limiters only.
                            out2_limit_meter.offset =b2;
                            out2_limit_meter.length = 4;
                            tmpLevelLimit_2.Add(out2_limit_meter);
                            // Example: two layer-two limiters get offsets 0 and 4, and b2 ends at
                            // 8.
                            b2 +=out2_limit_meter.length;
                            break;
                        case eproc_type.PROC_GEQ:
                            byte[] out2_geq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_geq))];
                            Array.ConstrainedCopy(out2, 0, out2_geq_byte, 0, out2_geq_byte.Length);
                            var out2_geq_tag = (DataStructs_4aec.tag_geq)DataPack.ToStruct(out2_geq_byte, typeof(DataStructs_4aec.tag_geq));
                            // This switch has no default branch; unmatched section counts keep the
                            // default DspType.
                            switch (out2_geq_tag.nsection)
                            {
                                case 10:
                                    out2_eq.DspType = EnumDspType.GEQ_10;
                                    break;
                                case 15:
                                    out2_eq.DspType = EnumDspType.GEQ_15;
                                    break;
                                case 31:
                                    out2_eq.DspType = EnumDspType.GEQ_31;
                                    break;
                            }
                            out2_eq.DspIndex = index2;
                            listProc.Add(out2_eq);
                            out2_eq.Tag = "图示均衡";
                            out2_eq.TagEn = "GEQ";
                            out2_eq.TagTw = "圖形等化器";
                            initModule(out2_eq, _demoip, oindex, deviceType);
                            // The layer-two GEQ is filled with no meter.
                            DspParamDic[index2].FillParams(out2_geq_tag);
                            break;
                        case eproc_type.PROC_NULL:
                            // The placeholder keeps output layer two's slot in listProc.
                            out2_eq.DspType = EnumDspType.DSP_NULL;
                            out2_eq.DspIndex = index2;
                            listProc.Add(out2_eq);
                            break;
                    }
                    // Output layer three uses key index3 and collects limiter meters in
                    // tmpLevelLimit_3 with counter b3.
                    switch ((eproc_type)tagParams.out3[oindex].proc_type)
                    {
                        // Output layer three uses out3 and index3. Example: output 0's layer-three
                        // key is 0 + 64 + 167 = 231.
                        case eproc_type.PROC_CROSSOVER:
                            byte[] out3_cp_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_crossover))];
                            Array.ConstrainedCopy(out3, 0, out3_cp_byte, 0, out3_cp_byte.Length);
                            out3_eq.DspType = EnumDspType.CROSSOVER;
                            out3_eq.DspIndex = index3;
                            listProc.Add(out3_eq);
                            out3_eq.Tag = "分频器";
                            out3_eq.TagEn = "XOver";
                            out3_eq.TagTw = "分頻器";
                            initModule(out3_eq, _demoip, oindex, deviceType);
                            // The crossover struct is decoded inline; no meter is recorded.
                            DspParamDic[index3].FillParams((DataStructs_4aec.tag_crossover)DataPack.ToStruct(out3_cp_byte, typeof(DataStructs_4aec.tag_crossover)));
                            break;
                        case eproc_type.PROC_EQ:
                            byte[] out3_eq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_eq))];
                            Array.ConstrainedCopy(out3, 0, out3_eq_byte, 0, out3_eq_byte.Length);
                            // The EQ struct is decoded before the PEQ switch.
                            DataStructs_4aec.tag_eq out3_eq_tag = (DataStructs_4aec.tag_eq)DataPack.ToStruct(out3_eq_byte, typeof(DataStructs_4aec.tag_eq));
                            switch (out3_eq_tag.nsection)
                            {
                                case 5:
                                    out3_eq.DspType = EnumDspType.PEQ1;
                                    break;
                                case 8:
                                    out3_eq.DspType = EnumDspType.PEQ2;
                                    break;
                                case 12:
                                    out3_eq.DspType = EnumDspType.PEQ3;
                                    break;
                                default:
                                    break;
                            }
                            out3_eq.DspIndex = index3;
                            listProc.Add(out3_eq);
                            out3_eq.Tag = "参量均衡";
                            out3_eq.TagEn = "PEQ";
                            out3_eq.TagTw = "參數等化";
                            initModule(out3_eq, _demoip, oindex, deviceType);
                            // The decoded EQ struct goes to the stage under index3.
                            DspParamDic[index3].FillParams(out3_eq_tag);
                            break;
                        case eproc_type.PROC_DELAY:
                            byte[] out3_delay_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_delay))];
                            Array.ConstrainedCopy(out3, 0, out3_delay_byte, 0, out3_delay_byte.Length);
                            out3_eq.DspType = EnumDspType.DELAY;
                            out3_eq.DspIndex = index3;
                            out3_eq.Tag = "延时器";
                            out3_eq.TagEn = "Delay";
                            out3_eq.TagTw = "延時器";
                            listProc.Add(out3_eq);
                            initModule(out3_eq, _demoip, oindex, deviceType);
                            // The layer-three delay is filled with no meter.
                            DspParamDic[index3].FillParams((DataStructs_4aec.tag_delay)DataPack.ToStruct(out3_delay_byte, typeof(DataStructs_4aec.tag_delay)));
                            break;
                        case eproc_type.PROC_LIMIT:
                            byte[] out3_limit_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_limit))];
                            Array.ConstrainedCopy(out3, 0, out3_limit_byte, 0, out3_limit_byte.Length);
                            out3_eq.DspType = EnumDspType.LIMIT;
                            out3_eq.DspIndex = index3;
                            out3_eq.Tag = "限幅器";
                            out3_eq.TagEn = "Limiter";
                            out3_eq.TagTw = "限幅器";
                            listProc.Add(out3_eq);
                            initModule(out3_eq, _demoip, oindex, deviceType);
                            // The limiter is filled before its meter is recorded.
                            DspParamDic[index3].FillParams((DataStructs_4aec.tag_limit)DataPack.ToStruct(out3_limit_byte, typeof(DataStructs_4aec.tag_limit)));
                            MeterTypeData out3_limit_meter = new MeterTypeData();
                            out3_limit_meter.dspIndex = index3;
                            out3_limit_meter.ptype = eproc_type.PROC_LIMIT;
                            // b3 starts at 0 and counts layer-three limiters only.
                            out3_limit_meter.offset =b3;
                            out3_limit_meter.length = 4;
                            tmpLevelLimit_3.Add(out3_limit_meter);
                            // Each layer-three limiter adds 4 bytes to b3.
                            b3 +=out3_limit_meter.length;
                            break;
                        case eproc_type.PROC_GEQ:
                            byte[] out3_geq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_geq))];
                            Array.ConstrainedCopy(out3, 0, out3_geq_byte, 0, out3_geq_byte.Length);
                            var out3_geq_tag = (DataStructs_4aec.tag_geq)DataPack.ToStruct(out3_geq_byte, typeof(DataStructs_4aec.tag_geq));
                            // Unmatched section counts keep the default DspType, since this switch
                            // has no default branch.
                            switch (out3_geq_tag.nsection)
                            {
                                case 10:
                                    out3_eq.DspType = EnumDspType.GEQ_10;
                                    break;
                                case 15:
                                    out3_eq.DspType = EnumDspType.GEQ_15;
                                    break;
                                case 31:
                                    out3_eq.DspType = EnumDspType.GEQ_31;
                                    break;
                            }
                            out3_eq.DspIndex = index3;
                            listProc.Add(out3_eq);
                            out3_eq.Tag = "图示均衡";
                            out3_eq.TagEn = "GEQ";
                            out3_eq.TagTw = "圖形等化器";
                            initModule(out3_eq, _demoip, oindex, deviceType);
                            // The layer-three GEQ is filled with no meter.
                            DspParamDic[index3].FillParams(out3_geq_tag);
                            break;
                        case eproc_type.PROC_NULL:
                            // The placeholder keeps output layer three's slot in listProc.
                            out3_eq.DspType = EnumDspType.DSP_NULL;
                            out3_eq.DspIndex = index3;
                            listProc.Add(out3_eq);
                            break;
                    }
                    // Output layer four uses key index4 and collects limiter meters in
                    // tmpLevelLimit_4 with counter b4.
                    switch ((eproc_type)tagParams.out4[oindex].proc_type)
                    {
                        // Output layer four uses out4 and index4. Example: output 0's layer-four
                        // key is 0 + 96 + 167 = 263.
                        case eproc_type.PROC_CROSSOVER:
                            byte[] out4_cp_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_crossover))];
                            Array.ConstrainedCopy(out4, 0, out4_cp_byte, 0, out4_cp_byte.Length);
                            out4_eq.DspType = EnumDspType.CROSSOVER;
                            out4_eq.DspIndex = index4;
                            out4_eq.Tag = "分频器";
                            out4_eq.TagEn = "XOver";
                            out4_eq.TagTw = "分頻器";
                            listProc.Add(out4_eq);
                            initModule(out4_eq, _demoip, oindex, deviceType);
                            // The crossover is filled after its labels and list entry are set,
                            // with no meter.
                            DspParamDic[index4].FillParams((DataStructs_4aec.tag_crossover)DataPack.ToStruct(out4_cp_byte, typeof(DataStructs_4aec.tag_crossover)));
                            break;
                        case eproc_type.PROC_EQ:
                            byte[] out4_eq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_eq))];
                            Array.ConstrainedCopy(out4, 0, out4_eq_byte, 0, out4_eq_byte.Length);
                            // The EQ struct is decoded before the PEQ switch.
                            DataStructs_4aec.tag_eq out4_eq_tag = (DataStructs_4aec.tag_eq)DataPack.ToStruct(out4_eq_byte, typeof(DataStructs_4aec.tag_eq));
                            switch (out4_eq_tag.nsection)
                            {
                                case 5:
                                    out4_eq.DspType = EnumDspType.PEQ1;
                                    break;
                                case 8:
                                    out4_eq.DspType = EnumDspType.PEQ2;
                                    break;
                                case 12:
                                    out4_eq.DspType = EnumDspType.PEQ3;
                                    break;
                                default:
                                    break;
                            }
                            out4_eq.DspIndex = index4;
                            listProc.Add(out4_eq);
                            out4_eq.Tag = "参量均衡";
                            out4_eq.TagEn = "PEQ";
                            out4_eq.TagTw = "參數等化";
                            initModule(out4_eq, _demoip, oindex, deviceType);
                            // The decoded EQ struct goes to the stage under index4.
                            DspParamDic[index4].FillParams(out4_eq_tag);
                            break;
                        case eproc_type.PROC_DELAY:
                            byte[] out4_delay_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_delay))];
                            Array.ConstrainedCopy(out4, 0, out4_delay_byte, 0, out4_delay_byte.Length);
                            out4_eq.DspType = EnumDspType.DELAY;
                            out4_eq.DspIndex = index4;
                            out4_eq.Tag = "延时器";
                            out4_eq.TagEn = "Delay";
                            out4_eq.TagTw = "延時器";
                            listProc.Add(out4_eq);
                            initModule(out4_eq, _demoip, oindex, deviceType);
                            // The layer-four delay is filled with no meter.
                            DspParamDic[index4].FillParams((DataStructs_4aec.tag_delay)DataPack.ToStruct(out4_delay_byte, typeof(DataStructs_4aec.tag_delay)));
                            break;
                        case eproc_type.PROC_LIMIT:
                            byte[] out4_limit_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_limit))];
                            Array.ConstrainedCopy(out4, 0, out4_limit_byte, 0, out4_limit_byte.Length);
                            out4_eq.DspType = EnumDspType.LIMIT;
                            out4_eq.DspIndex = index4;
                            out4_eq.Tag = "限幅器";
                            out4_eq.TagEn = "Limiter";
                            out4_eq.TagTw = "限幅器";
                            listProc.Add(out4_eq);
                            initModule(out4_eq, _demoip, oindex, deviceType);
                            // The limiter is filled before its meter is recorded.
                            DspParamDic[index4].FillParams((DataStructs_4aec.tag_limit)DataPack.ToStruct(out4_limit_byte, typeof(DataStructs_4aec.tag_limit)));
                            MeterTypeData out4_limit_meter = new MeterTypeData();
                            out4_limit_meter.dspIndex = index4;
                            out4_limit_meter.ptype = eproc_type.PROC_LIMIT;
                            // b4 starts at 0 and counts layer-four limiters only.
                            out4_limit_meter.offset =b4;
                            out4_limit_meter.length = 4;
                            tmpLevelLimit_4.Add(out4_limit_meter);
                            // Each layer-four limiter adds 4 bytes to b4.
                            b4 +=out4_limit_meter.length;
                            break;
                        case eproc_type.PROC_GEQ:
                            byte[] out4_geq_byte = new byte[Marshal.SizeOf(typeof(DataStructs_4aec.tag_geq))];
                            Array.ConstrainedCopy(out4, 0, out4_geq_byte, 0, out4_geq_byte.Length);
                            var out4_geq_tag = (DataStructs_4aec.tag_geq)DataPack.ToStruct(out4_geq_byte, typeof(DataStructs_4aec.tag_geq));
                            // Unmatched section counts keep the default DspType.
                            switch (out4_geq_tag.nsection)
                            {
                                case 10:
                                    out4_eq.DspType = EnumDspType.GEQ_10;
                                    break;
                                case 15:
                                    out4_eq.DspType = EnumDspType.GEQ_15;
                                    break;
                                case 31:
                                    out4_eq.DspType = EnumDspType.GEQ_31;
                                    break;
                            }
                            out4_eq.DspIndex = index4;
                            listProc.Add(out4_eq);
                            out4_eq.Tag = "图示均衡";
                            out4_eq.TagEn = "GEQ";
                            out4_eq.TagTw = "圖形等化器";
                            initModule(out4_eq, _demoip, oindex, deviceType);
                            // The layer-four GEQ is filled with no meter.
                            DspParamDic[index4].FillParams(out4_geq_tag);
                            break;
                        case eproc_type.PROC_NULL:
                            // The placeholder fills the last of the output channel's four slots.
                            out4_eq.DspType = EnumDspType.DSP_NULL;
                            out4_eq.DspIndex = index4;
                            listProc.Add(out4_eq);
                            break;

                    }


                    #endregion
                    // This list is appended after all four layers are read, one list per output
                    // channel in channel order.
                    dspModuleInfo.ListOutputDspModel.Add(listProc);

                }

                // The output meter is created here, but it is added and given its offset only
                // after every other block is placed.
                MeterTypeData outputmeter = new MeterTypeData();
                // PROC_OUTPUT tells this block apart from the per-input block, which has the same
                // 2-byte-per-channel shape.
                outputmeter.ptype = eproc_type.PROC_OUTPUT;
                // dspIndex links the meter to the last OUTPUT module seen in the module loop, or
                // to key 0 when none was listed.
                outputmeter.dspIndex = index_output;

                // ListLevelData is cleared only here, after both channel loops have finished. A
                // throw in the module loop or the output loop leaves the previous layout in place.
                ListLevelData.Clear();
                //每一级别数据内容和偏移

                int offsetItem = 0;

                // The level data layout runs in this order: per-input levels, then the metered
                // stages of input layer one for every channel, then input layers two to five, then
                // the automixer block, then the limiters of output layers one to four, then
                // per-output levels. Within a layer, entries follow channel order because the
                // channel loops ran upward. Anything that reads TotalLevelData must walk the
                // blocks in this order.
                ListLevelData.Add(inmeter);
                // This step skips past the per-input block and must match inmeter.length, which is
                // 2 bytes per input channel.
                offsetItem += 2 * DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM;
                //输入5层

                foreach (MeterTypeData item in tmpLevelComp)
                {
                    // tmp and item are the same object only while MeterTypeData is a class. The
                    // offset shift is then seen through item, through the layer list and through
                    // ListLevelData. If MeterTypeData became a struct, tmp would be a copy and
                    // every input layer meter would keep its offset relative to its own layer.
                    MeterTypeData tmp = item;
                    // Example: with 8 inputs offsetItem is 16 here, so a layer-one meter counted
                    // at 4 ends up at 20.
                    tmp.offset += offsetItem;
                    // ListLevelData receives the shifted entry, and the layer list holds the same
                    // object.
                    ListLevelData.Add(item);
                }
                // meter is reused for every layer. It is always set from a fresh Last call before
                // it is read, so a value left from an earlier layer is never used.
                MeterTypeData meter;
                if (tmpLevelComp.Count > 0)
                {
                    // The Count check keeps Last from throwing InvalidOperationException when a
                    // layer has no metered stages.
                    meter = tmpLevelComp.Last();
                    if (meter != null)
                    {
                        // The next layer starts right after the last meter of this one. Item
                        // offsets were already shifted, so this equals the previous offsetItem
                        // plus a1. Example: 8 inputs give a 16-byte per-input block. If layer one
                        // holds a compressor (4 bytes) and then an 8-section feedback (32 bytes),
                        // their offsets become 16 and 20, and the next start is 20 + 32 = 52. An
                        // empty layer leaves offsetItem unchanged.
                        offsetItem = meter.offset + meter.length;
                    }
                }


                // Layer-two meters start where layer one ended, or right after the per-input block
                // when layer one has no meters.
                foreach (MeterTypeData item in tmpLevelExp)
                {
                    // Layer-two offsets were counted from 0 in a2. Example: when layer one ended
                    // at 52, a layer-two expander counted at 2 moves to 54.
                    MeterTypeData tmp = item;
                    tmp.offset += offsetItem;
                    ListLevelData.Add(item);
                }
                if (tmpLevelExp.Count > 0)
                {
                    meter = tmpLevelExp.Last();
                    if (meter != null)
                    {
                        // offsetItem moves only when layer two had meters. An empty layer leaves
                        // it where layer one ended.
                        offsetItem = meter.offset + meter.length;
                    }
                }

                // Layer-three meters start where layer two ended.
                foreach (MeterTypeData item in tmpLevelAGC)
                {
                    MeterTypeData tmp = item;
                    // Layer-three offsets were counted from 0 in a3 and are shifted by the end of
                    // layer two.
                    tmp.offset += offsetItem;
                    ListLevelData.Add(item);
                }
                if (tmpLevelAGC.Count > 0)
                {
                    meter = tmpLevelAGC.Last();
                    if (meter != null)
                    {
                        // After this, offsetItem is where layer four's meters begin.
                        offsetItem = meter.offset + meter.length;
                    }
                }

                // Layer-four meters start where layer three ended.
                foreach (MeterTypeData item in tmpLevelGate)
                {
                    MeterTypeData tmp = item;
                    // Layer-four offsets were counted from 0 in a4 and are shifted by the end of
                    // layer three.
                    tmp.offset += offsetItem;
                    ListLevelData.Add(item);
                }
                if (tmpLevelGate.Count > 0)
                {
                    meter = tmpLevelGate.Last();
                    if (meter != null)
                    {
                        // After this, offsetItem is where layer five's meters begin.
                        offsetItem = meter.offset + meter.length;
                    }
                }

                // Layer-five meters start where layer four ended; after this, offsetItem is the
                // start of the automixer block.
                foreach (MeterTypeData item in tmpLevelDucker)
                {
                    MeterTypeData tmp = item;
                    // Layer-five offsets were counted from 0 in a5 and are shifted by the end of
                    // layer four.
                    tmp.offset += offsetItem;
                    ListLevelData.Add(item);
                }
                if (tmpLevelDucker.Count > 0)
                {
                    meter = tmpLevelDucker.Last();
                    if (meter != null)
                    {
                        // This value becomes the automixer offset. With no metered input stages at
                        // all, it stays at the end of the per-input block.
                        offsetItem = meter.offset + meter.length;
                    }
                }

                //自动混音
                ListLevelData.Add(ammeter);
                // The automixer entry was added to ListLevelData just above, before this offset
                // was known. The list sees this value only because it holds a reference to the
                // same object. The offset is wherever the five input layers ended. Example: 52
                // when the per-input block is 16 bytes and layer one used 36.
                ammeter.offset = offsetItem;
                // The automixer block reserves 4 bytes per input channel. Example: 32 bytes for 8
                // inputs.
                offsetItem += 4 * DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM;
                #region 输出4层meter


                // Output limiter meters follow the automixer block: all channels of output layer
                // one first, then layers two to four.
                foreach (MeterTypeData item in tmpLevelLimit_1)
                {
                    MeterTypeData tmp = item;
                    // Example: an automixer at 52 with 8 inputs ends at 84, so a layer-one limiter
                    // counted at 0 moves to 84.
                    tmp.offset += offsetItem;
                    ListLevelData.Add(item);
                }
                if (tmpLevelLimit_1.Count > 0)
                {
                    meter = tmpLevelLimit_1.Last();
                    if (meter != null)
                    {
                        // The next output layer starts right after this one's last limiter.
                        // Example: one limiter at 84 moves the start to 88.
                        offsetItem = meter.offset + meter.length;
                    }
                }

                foreach (MeterTypeData item in tmpLevelLimit_2)
                {
                    MeterTypeData tmp = item;
                    // Layer-two limiter offsets counted from 0 in b2 are shifted past the last
                    // layer-one limiter, or past the automixer block when layer one had none.
                    tmp.offset += offsetItem;
                    ListLevelData.Add(item);
                }
                if (tmpLevelLimit_2.Count > 0)
                {
                    meter = tmpLevelLimit_2.Last();
                    if (meter != null)
                    {
                        // An empty output layer two leaves offsetItem where layer one ended.
                        offsetItem = meter.offset + meter.length;
                    }
                }

                foreach (MeterTypeData item in tmpLevelLimit_3)
                {
                    MeterTypeData tmp = item;
                    // Layer-three limiter offsets are shifted past the end of layer two.
                    tmp.offset += offsetItem;
                    ListLevelData.Add(item);
                }
                if (tmpLevelLimit_3.Count > 0)
                {
                    meter = tmpLevelLimit_3.Last();
                    if (meter != null)
                    {
                        // After this, offsetItem is where the layer-four limiters begin.
                        offsetItem = meter.offset + meter.length;
                    }
                }

                foreach (MeterTypeData item in tmpLevelLimit_4)
                {
                    MeterTypeData tmp = item;
                    // Layer-four limiter offsets are shifted past the end of layer three.
                    tmp.offset += offsetItem;
                    ListLevelData.Add(item);
                }
                if (tmpLevelLimit_4.Count > 0)
                {
                    meter = tmpLevelLimit_4.Last();
                    if (meter != null)
                    {
                        // After this, offsetItem is the start of the per-output block.
                        offsetItem = meter.offset + meter.length;
                    }
                }

                #endregion

                // The per-output meter is the last entry in ListLevelData, matching its place at
                // the end of the byte layout.
                ListLevelData.Add(outputmeter);

                // This follows the same pattern as the automixer entry: the entry is added first
                // and its offset is set afterwards, which relies on the list holding the same
                // object. The per-output block always comes last in the level data.
                outputmeter.offset = offsetItem;

                // The per-output block takes 2 bytes per output channel. Example: 8 bytes for 4
                // outputs.
                offsetItem += 2 * DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALOUTPUTNUM;

                // The buffer is sized to the end of the last block. Example: 8 inputs and 4
                // outputs, with 36 bytes of layer-one meters, no other input layer meters and one
                // output limiter, gives 16 + 36 + 32 + 4 + 8 = 96 bytes.
                TotalLevelData = new byte[offsetItem];

                // TotalStateData is fixed at 142 bytes whatever the channel counts.
                TotalStateData = new byte[142];

            }
            catch (Exception)
            { 
                // The warning is reached when the module loop, the output loop or the meter layout
                // throws. Input channel failures are caught earlier and never get here. The
                // warning goes to the message manager registered for this address.
                MessageEventArgs e = new MessageEventArgs();
                // The warning is given one OK button.
                e.messageType = EnumMessageType.WARNING;
                e.buttonStyle = EnumButtonStyle.OK;
                // The text is fixed and does not say which part of the preset failed.
                e.msg = "预设参数错误";
                // DicMsgManager is indexed without a check. A missing entry throws from inside
                // this catch, and that exception leaves the method once the finally block has run.
                HelperCollection.DicMsgManager[_demoip].MsgNotify(e);
            }
            finally
            {
                //配置和上面都置位之后，initNotifyValue根据设备输入输出初始化通道强长电平均衡参数，正式状态标识
                ParamManagerCollection.DicParamManager[_demoip].InitNotifyValue();
                // The finally block runs after success, after the warning and after the early
                // return alike, so listeners are always told the parameters are set. A missing
                // DicParamManager or DicMsgManager entry for this address throws out of the method
                // from here.
                HelperCollection.DicMsgManager[_demoip].NotifyParamSetted();
                //消息提示 参组配置完成，2组参数完成
                HelperCollection.DicMsgManager[_demoip].NotifyMsg_GroupSetted();
            }
        }
        #endregion


    }
}
