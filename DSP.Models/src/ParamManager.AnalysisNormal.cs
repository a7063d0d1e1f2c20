/*
 * Turns a preset held in a tag_setup structure into the processing model of one DSP unit, chosen
 * by its IP address. A first pass walks the unit's configured module list, labels each shared
 * module, passes it to initModule and fills it from the matching preset field. A second pass
 * decodes the raw common byte area of every input position (five per channel) and output position
 * (four per channel) into a typed struct, builds one DspModule row per channel and fills each
 * block through DspParamDic. Blocks that produce meter data are gathered per position with offsets
 * counted inside their group, and a last layout pass chains the groups into ListLevelData and
 * sizes TotalLevelData to match. The module pass must come before the layout pass, because it
 * decides IsSharingAm, and that flag sets the size of the automixer meter block.
 */
using NAudio;
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
 
 
using static DSP.Protocol.DataStructs;
using System.Runtime.InteropServices;

using System.Web.Script.Serialization;
using System.Net;

using System.Net.Sockets;
using System.Windows;

namespace DSP.Models
{
        public partial class ParamManager
        {

         
            #region 通道参数解析
            /// <summary>
            /// 通道参数解析
            /// </summary>
            public void AnalysisVertex_normal(tag_setup tagParams, IPAddress _demoip, EnumDeviceType deviceType)
            {
            // Builds the block chains of every input and output channel for the unit at _demoip
            // from the preset. It fills each block's parameters and lays out where each meter sits
            // in the unit's level data. The outer finally always runs, so observers are notified
            // after a full parse, after the preset-error message and after the early return when
            // no module configuration exists.
            try
            {
                // The inner try keeps error reporting apart from notification: its catch shows the
                // preset error, and the surrounding finally sends the notifications. Exceptions
                // raised inside the input loop never reach this catch, because that loop has its
                // own handler further down. Only failures in the module pass, the output loop or
                // the layout pass end up here, so those are the only failures the user is told
                // about.
                try
                {
                    // 获取改ip的模块配置
                    if (DSPParamConfigCollection.DicModuleConfig.ContainsKey(_demoip) == false)
                        return;

                    // Only DicModuleConfig is checked for this address. DicDSPParamConfig,
                    // DicParamManager and DicMsgManager are indexed with the same address without
                    // a check, so they must already hold an entry for it.
                    DspModuleConfig module = DSPParamConfigCollection.DicModuleConfig[_demoip];

                    // Both dictionaries start empty for each preset. Each DspParamDic[...] lookup
                    // right after an initModule call needs an entry for that DspIndex by then. A
                    // missing index throws KeyNotFoundException, which ends in the preset-error
                    // message, or inside the input loop in the silent catch.
                    DspParamDic = new Dictionary<int, BaseParam>();

                    // IndexDspParamDic gets a new empty dictionary here, and no later statement in
                    // this method writes to it, so it stays empty unless one of the calls made
                    // below fills it. The field is given a new object rather than cleared. Any
                    // code that kept a reference to the old dictionary therefore goes on seeing
                    // the old entries. The same holds for DspParamDic on the line above.
                    IndexDspParamDic = new Dictionary<string, NotifyValueInfo>();
                    // These keep the DspIndex of the last module of each kind seen in the loop
                    // below and stay 0 when the module list has none. The meter entries use them.
                    int dspIndex_input = 0;
                    // These indices only label the level blocks with a block number. The size and
                    // position of each block come from channel counts, meter lists and
                    // IsSharingAm, so a 0 left here changes no offset in the layout.
                    int dspIndex_output = 0;
                    // Both automixer cases assign this index. The value kept is therefore the
                    // DspIndex of the last automixer module in list order, whichever of the two
                    // automixer types that module ends up with after the preset retypes it.
                    int dspIndex_automixer = 0;

                    // Both values are zeroed before the module loop, so nothing from a previously
                    // parsed preset remains in them.
                    DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU_Input = 0;
                    // After this reset, this method never raises either counter again. Whatever
                    // value they hold once parsing ends is set by something other than the
                    // statements shown here.
                    DSPParamConfigCollection.DicDSPParamConfig[_demoip].CPU_Output = 0;
                    // This is taken straight from the preset before the loop below retypes the
                    // automixer module from the same field.
                    ParamManagerCollection.DicParamManager[_demoip].CurrentAutoMixerType = (eproc_type)tagParams.automixer.type;

                    #region 各个Dsp的数据
                    // Modules are handled in list order. For Input, Output and AutoMixer the last
                    // module of that kind decides the index kept for the meters.
                    foreach (var moduleTemp in module.ListDspModel)
                    {
                        // A module kind with no case here, for example any type not listed below,
                        // gets no labels, no initModule call and no parameters. It also leaves all
                        // three meter indices unchanged, so it has no effect on the level data
                        // layout.
                        switch (moduleTemp.DspType)
                        {
                            #region Auto mixer
                            // Both automixer types land here, so the preset can retype a module
                            // either way.
                            case EnumDspType.AUTOMIXER:
                            case EnumDspType.AutoMixer_Gating:
                                // The simplified Chinese, English and traditional Chinese labels
                                // are set on the shared module object before initModule is called
                                // for it. They are the same whichever automixer type the preset
                                // picks in the switch below, so only DspType and IsSharingAm tell
                                // the two apart.
                                moduleTemp.Tag = "自动混音"; moduleTemp.TagEn = "AutoMixer"; moduleTemp.TagTw = "自動混音";
                                // Only these two preset types retype the module and set
                                // IsSharingAm. Any other value keeps the module's current DspType
                                // and leaves IsSharingAm as it was, and that flag later sizes the
                                // automixer meter block.
                                switch ((eproc_type)tagParams.automixer.type)
                                {
                                    // Example: a module listed as AutoMixer_Gating whose preset
                                    // type is PROC_AUTOMIXER becomes AUTOMIXER here and sets
                                    // IsSharingAm to true. The layout pass then reserves 4 bytes
                                    // per input for the automixer instead of 6, so with 16 inputs
                                    // the block takes 64 bytes rather than 96.
                                    case eproc_type.PROC_AUTOMIXER:
                                        moduleTemp.DspType = EnumDspType.AUTOMIXER;
                                        DSPParamConfigCollection.DicDSPParamConfig[_demoip].IsSharingAm = true;
                                        break;
                                    case eproc_type.PROC_GATING_AUTOMIXER:
                                        moduleTemp.DspType = EnumDspType.AutoMixer_Gating;
                                        DSPParamConfigCollection.DicDSPParamConfig[_demoip].IsSharingAm = false;
                                        break;
                                }
                                // -1 marks a module not tied to one channel. The channel blocks
                                // further down pass their channel index.
                                initModule(moduleTemp, _demoip, -1, deviceType);

                                // initModule runs after the retype above, so it receives the
                                // DspType chosen by the preset. The fill then gets the whole
                                // tagParams.automixer struct for the block stored under this
                                // module's DspIndex. If the list held two automixer modules, both
                                // would be filled from the same preset struct.
                                DspParamDic[moduleTemp.DspIndex].FillParams(tagParams.automixer);
                                dspIndex_automixer = moduleTemp.DspIndex;
                                break;
                            #endregion

                            #region input
                            // Input, Output and system-setting modules are labelled through the
                            // InputType fields. The automixer, matrix, AEC, AEC selector, PRO3A
                            // and ANS selector modules are labelled through Tag instead.
                            case EnumDspType.Input:
                                moduleTemp.InputType = "输入";
                                moduleTemp.InputTypeEn = "Input";
                                moduleTemp.InputTypeTw = "輸入";
                                initModule(moduleTemp, _demoip, -1, deviceType);
                                // The module-level tagParams.input struct fills this shared block.
                                // The per-channel position structs in1 to in5 are decoded
                                // separately in the input loop, and that loop uses its own block
                                // indices, not this module's DspIndex.
                                DspParamDic[moduleTemp.DspIndex].FillParams(tagParams.input);
                                dspIndex_input = moduleTemp.DspIndex;
                                break;
                            #endregion

                            #region output
                            // An Output module is handled the same way as an Input module. Its
                            // index is kept only to label the output level meter, which the layout
                            // pass always places after the last limiter group.
                            case EnumDspType.Output:
                                moduleTemp.InputType = "输出";
                                moduleTemp.InputTypeEn = "Output";
                                moduleTemp.InputTypeTw = "輸出";
                                initModule(moduleTemp, _demoip, -1, deviceType);
                                // tagParams.output fills this shared block. The processing of each
                                // output channel comes from out1 to out4 in the output loop
                                // further down, under index ranges that are computed there.
                                DspParamDic[moduleTemp.DspIndex].FillParams(tagParams.output);
                                dspIndex_output = moduleTemp.DspIndex;
                                break;
                            #endregion

                            #region matrix
                            // The matrix is only initialised here, with no FillParams call.
                            case EnumDspType.Matrix:
                                // No DspParamDic lookup follows for the matrix, so a matrix module
                                // that initModule does not add to the dictionary causes no
                                // KeyNotFoundException here. That differs from every other case in
                                // this switch.
                                moduleTemp.Tag = "矩阵"; moduleTemp.TagEn = "Matrix"; moduleTemp.TagTw = "矩陣";
                                initModule(moduleTemp, _demoip, -1, deviceType);
                                break;
                            #endregion

                            #region AEC
                            // AEC and the AEC selector are each filled from their own preset
                            // field. Neither adds a meter entry, so neither takes room in the
                            // level data buffer.
                            case EnumDspType.AEC:
                                moduleTemp.Tag = "回声消除"; moduleTemp.TagEn = "AEC"; moduleTemp.TagTw = "回音消除";
                                initModule(moduleTemp, _demoip, -1, deviceType);
                                DspParamDic[moduleTemp.DspIndex].FillParams(tagParams.aec);
                                break;
                            #endregion

                            #region AEC selector
                            // The AEC selector follows the same steps as AEC: labels, then
                            // initModule, then a fill from tagParams.aec_selector under the
                            // module's own DspIndex.
                            case EnumDspType.AECSELECTOR:
                                moduleTemp.Tag = "回声消除矩阵"; moduleTemp.TagEn = "AEC Matrix"; moduleTemp.TagTw = "回聲消除矩陣";
                                initModule(moduleTemp, _demoip, -1, deviceType);
                                DspParamDic[moduleTemp.DspIndex].FillParams(tagParams.aec_selector);
                                break;
                            #endregion

                            #region 前级算法
                            // Only the labels depend on tagParams.pro3a.proc_type. DspType stays
                            // PRO3A in both branches, and the same pro3a struct is passed to
                            // FillParams either way, so a change of processing type shows up only
                            // in the displayed names.
                            case EnumDspType.PRO3A:
                                // Any proc_type other than PROC_ANS is labelled as the
                                // frequency-shift feedback block.
                                if ((eproc_type)tagParams.pro3a.proc_type == eproc_type.PROC_ANS)
                                {
                                    moduleTemp.Tag = "噪声抑制"; moduleTemp.TagEn = "ANS"; moduleTemp.TagTw = "噪音抑制";
                                }
                                else
                                {
                                    moduleTemp.Tag = "移频反馈抑制"; moduleTemp.TagEn = "FS Feedback"; moduleTemp.TagTw = "移頻反饋抑製";
                                }

                                initModule(moduleTemp, _demoip, -1, deviceType);
                                DspParamDic[moduleTemp.DspIndex].FillParams(tagParams.pro3a);
                                break;
                            #endregion

                            #region ANS_selector
                            // The ANS selector follows the AEC selector pattern: labels,
                            // initModule, and a fill from tagParams.ans_selector, with no meter
                            // entry.
                            case EnumDspType.ANSSELECTOR:
                                moduleTemp.Tag = "噪声抑制矩阵"; moduleTemp.TagEn = "ANS Matrix"; moduleTemp.TagTw = "噪音抑制矩陣";
                                initModule(moduleTemp, _demoip, -1, deviceType);
                                DspParamDic[moduleTemp.DspIndex].FillParams(tagParams.ans_selector);
                                break;
                            #endregion

                            #region 音频情况
                            // The system-setting module receives tagParams.systemSetting. As with
                            // every case here, several modules of the same kind in the list would
                            // each be filled from the same preset struct.
                            case EnumDspType.SYSTEMSETTING:
                                moduleTemp.InputType = "系统";
                                moduleTemp.InputTypeEn = "System";
                                moduleTemp.InputTypeTw = "系統";
                                initModule(moduleTemp, _demoip, -1, deviceType);
                                DspParamDic[moduleTemp.DspIndex].FillParams(tagParams.systemSetting);
                                break;
                                #endregion
                        }
                    }

                    #endregion

                    # region 输入通道设置

                    //添加输入电平到levelbyte:0-input_levels
                    MeterTypeData inputLevelMeter = new MeterTypeData();
                    // The PROC_INPUT type marks this entry as the block of raw input levels. It is
                    // separate from the per-block input meters collected in the channel loop.
                    inputLevelMeter.ptype = eproc_type.PROC_INPUT;
                    // This is the DspIndex of the last Input module in the module list, or 0 when
                    // there is none.
                    inputLevelMeter.dspIndex = dspIndex_input;
                    // This is the only level block whose offset is fixed before the layout pass.
                    // Every other block is placed relative to where this one ends.
                    inputLevelMeter.offset = 0;
                    // Input levels take 2 bytes per input at the very start of the level data, so
                    // 16 inputs use bytes 0-31.
                    inputLevelMeter.length = 2 * DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM;

                    // The rows are rebuilt from the preset. One row per channel is appended in
                    // channel order, so row n describes channel n for as many channels as were
                    // parsed.
                    module.ListInputDspModel.Clear();
                    // Both row lists are cleared together before the input loop. A failure before
                    // this line leaves both lists holding the previous preset. A failure in the
                    // output loop leaves complete input rows but only the output rows appended
                    // before the throw.
                    module.ListOutputDspModel.Clear();
                    // There is one meter list per input position. All position-1 meters of every
                    // channel come before any position-2 meter, so the positions cannot share one
                    // list.
                    List<MeterTypeData> ListMtdIn1 = new List<MeterTypeData>();
                    // Within each list, entries appear in channel order. In position 2, for
                    // example, the meter of channel 0 comes before that of channel 3, and both
                    // come after every position-1 meter.
                    List<MeterTypeData> ListMtdIn2 = new List<MeterTypeData>();
                    List<MeterTypeData> ListMtdIn3 = new List<MeterTypeData>();
                    List<MeterTypeData> ListMtdIn4 = new List<MeterTypeData>();
                    List<MeterTypeData> ListMtdIn5 = new List<MeterTypeData>();
                    // Running offsets count from the start of each position's own group. The
                    // layout pass further down shifts them to absolute offsets.
                    int startIn1Offset = 0;
                    // Each running offset always equals the number of meter bytes already
                    // collected for its position. Example: a compressor on channel 0 and a gate on
                    // channel 3, both in position 2, leave startIn2Offset at 6.
                    int startIn2Offset = 0;
                    int startIn3Offset = 0;
                    int startIn4Offset = 0;
                    int startIn5Offset = 0;

                    // Exceptions in the input loop are caught and dropped without a message. A
                    // failure on channel i keeps rows and meters already built for earlier
                    // channels and any positions of channel i handled before the throw. The
                    // remaining channels are skipped, and parsing goes on with the outputs.
                    try
                    {
                        // The loop runs to TOTALINPUTNUM. tagParams.in1 to in5 must each hold at
                        // least that many entries, or the indexer throws and the silent catch
                        // below ends the loop.
                        for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM; i++)
                        {

                            // Each position's common area holds whichever block struct its
                            // proc_type names. The cases below read only as many leading bytes as
                            // their struct needs.
                            byte[] common_in1, common_in2, common_in3, common_in4, common_in5;
                            // All five common areas are converted before any position is examined,
                            // including positions whose proc_type is PROC_NULL or has no case. An
                            // exception in any of these conversions therefore skips the whole
                            // channel, and no row or meter is added for it.
                            common_in1 = tagParams.in1[i].common.ToBytes<byte>();
                            common_in2 = tagParams.in2[i].common.ToBytes<byte>();
                            common_in3 = tagParams.in3[i].common.ToBytes<byte>();
                            common_in4 = tagParams.in4[i].common.ToBytes<byte>();
                            common_in5 = tagParams.in5[i].common.ToBytes<byte>();
                            // ListRow holds at most one module per position, in position order,
                            // and is appended once all five positions are handled.
                            List<DspModule> ListRow = new List<DspModule>();

                            // This offset is the distance between the index ranges of consecutive
                            // positions. It has nothing to do with the byte offsets of the meter
                            // data.
                            int offset = 32;
                            // Position k of input channel i gets block index i + (k-1)*32 + 1.
                            // Channel 0 gets 1, 33, 65, 97 and 129; channel 31 gets 32, 64, 96,
                            // 128 and 160. Every channel's five positions therefore get distinct
                            // indices for channels 0-31.
                            int dspIndexIn1 = i + 1, dspIndexIn2 = i + 1 + offset, dspIndexIn3 = i + 2 * offset + 1, dspIndexIn4 = i + 3 * offset + 1, dspIndexIn5 = i + 4 * offset + 1;

                            // For channel 32 the formula would give 33 for position 1, which is
                            // already position 2 of channel 0. This channel therefore gets the
                            // fixed indices 300-304 instead.
                            if (i == 32)
                            {
                                // Only the block indices change for channel 32. The loop index i,
                                // not the block index, is still what initModule and the ducker and
                                // SPL fills receive for this channel.
                                dspIndexIn1 = 300; dspIndexIn2 = 301; dspIndexIn3 = 302; dspIndexIn4 = 303; dspIndexIn5 = 304;
                            }
                            // New module objects are created for every channel, so no two rows
                            // share a DspModule.
                            DspModule dspt11 = new DspModule();
                            DspModule dspt12 = new DspModule();
                            DspModule dspt13 = new DspModule();
                            DspModule dspt14 = new DspModule();
                            DspModule dspt15 = new DspModule();
                            // InputType is set on all five modules before the switches. Every
                            // module added to an input row carries it, including PROC_NULL
                            // placeholders, which get no Tag labels.
                            dspt11.InputType = "输入";
                            dspt12.InputType = "输入";
                            dspt13.InputType = "输入";
                            dspt14.InputType = "输入";
                            dspt15.InputType = "输入";

                            dspt11.InputTypeEn = "Input";
                            dspt12.InputTypeEn = "Input";
                            dspt13.InputTypeEn = "Input";
                            dspt14.InputTypeEn = "Input";
                            dspt15.InputTypeEn = "Input";

                            dspt11.InputTypeTw = "輸入";
                            dspt12.InputTypeTw = "輸入";
                            dspt13.InputTypeTw = "輸入";
                            dspt14.InputTypeTw = "輸入";
                            dspt15.InputTypeTw = "輸入";

                            #region   --  第一位置
                            // Position 1 of input channel i. A proc_type with no case here adds
                            // nothing to ListRow. The row then has fewer than five modules, and
                            // the modules of later positions each move up one place in the row.
                            switch ((eproc_type)tagParams.in1[i].proc_type)
                            {
                                // The EQ struct is decoded once into eta_e. That same value picks
                                // the PEQ type and is passed to FillParams, so the type shown and
                                // the parameters filled always come from the same bytes.
                                case eproc_type.PROC_EQ:
                                    // Marshal.SizeOf returns the unmanaged size of tag_eq, so the
                                    // buffer is exactly as long as the marshalled struct layout
                                    // that DataPack.ToStruct reads back.
                                    byte[] Equalizer_e = new byte[Marshal.SizeOf(typeof(tag_eq))];
                                    // Copies the first Marshal.SizeOf(tag_eq) bytes of the common
                                    // area. ConstrainedCopy throws if the source is shorter than
                                    // that and then copies nothing. The same holds for every block
                                    // type below.
                                    Array.ConstrainedCopy(common_in1, 0, Equalizer_e, 0, Equalizer_e.Length);
                                    tag_eq eta_e = (tag_eq)DataPack.ToStruct(Equalizer_e, typeof(tag_eq));
                                    // Only 5, 8 and 12 sections map to a PEQ type. Any other count
                                    // leaves DspType as the new DspModule had it, but the module
                                    // is still added, initialised and filled.
                                    switch (eta_e.nsection)
                                    {
                                        case 5:
                                            dspt11.DspType = EnumDspType.PEQ_5;
                                            break;
                                        case 8:
                                            dspt11.DspType = EnumDspType.PEQ_8;
                                            break;
                                        case 12:
                                            dspt11.DspType = EnumDspType.PEQ_12;
                                            break;
                                    }

                                    // DspIndex must be set before initModule and before the
                                    // DspParamDic lookup, because both use it.
                                    dspt11.DspIndex = dspIndexIn1;
                                    // The module is added to the row before initModule runs. If
                                    // initModule or FillParams throws, the object stays in
                                    // ListRow, but the row is thrown away because the throw skips
                                    // the line that appends it.
                                    ListRow.Add(dspt11);
                                    dspt11.Tag = "参量均衡"; dspt11.TagEn = "PEQ"; dspt11.TagTw = "參數等化";
                                    // A channel block passes its channel index i, where the
                                    // modules in the first loop pass -1.
                                    initModule(dspt11, _demoip, i, deviceType);
                                    // Here the already decoded struct is passed. Most other cases
                                    // instead pass the result of ToStruct on the byte buffer
                                    // directly.
                                    DspParamDic[dspIndexIn1].FillParams(eta_e);
                                    break;
                                // Compressor, expander, feedback, AGC, ducker, gate and SPL are
                                // the seven input block types that add a meter entry. Each adds
                                // exactly one entry to its position's list, in the order the
                                // channels are visited.
                                case eproc_type.PROC_COMPRESS:
                                    byte[] com_i11 = new byte[Marshal.SizeOf(typeof(tag_compress))];
                                    Array.ConstrainedCopy(common_in1, 0, com_i11, 0, com_i11.Length);
                                    // The compressor's DspType is fixed. Only EQ, feedback and GEQ
                                    // choose a type from the decoded section count.
                                    dspt11.DspType = EnumDspType.COMPRESS;
                                    dspt11.DspIndex = dspIndexIn1;
                                    ListRow.Add(dspt11);
                                    dspt11.Tag = "压缩器"; dspt11.TagEn = "COMP."; dspt11.TagTw = "壓縮器";
                                    initModule(dspt11, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn1].FillParams(com_i11.ToStruct(typeof(tag_compress)));

                                    // Example: compressors in position 1 of channels 0 and 2, with
                                    // an expander on channel 1, get group offsets 0, 4 and 6 in
                                    // channel order, and startIn1Offset ends at 10.
                                    MeterTypeData mtdCom11 = new MeterTypeData();
                                    // The meter carries the block index, not the channel. A
                                    // compressor in this position on channel 32 is therefore
                                    // metered under index 300.
                                    mtdCom11.dspIndex = dspIndexIn1;
                                    mtdCom11.ptype = eproc_type.PROC_COMPRESS;
                                    mtdCom11.offset = startIn1Offset;
                                    // A compressor takes 4 bytes of meter data, and the running
                                    // offset moves past them. For example, two compressors in
                                    // position 1 occupy group offsets 0 and 4.
                                    mtdCom11.length = 4;
                                    ListMtdIn1.Add(mtdCom11);
                                    startIn1Offset = startIn1Offset + mtdCom11.length;

                                    break;
                                // An expander meter takes half the room of a compressor meter.
                                // Mixing both in one position can give offsets that are not
                                // multiples of 4, so readers of the level data must use each
                                // entry's own offset.
                                case eproc_type.PROC_EXPANDER:
                                    byte[] fra_i11 = new byte[Marshal.SizeOf(typeof(tag_expander))];
                                    Array.ConstrainedCopy(common_in1, 0, fra_i11, 0, fra_i11.Length);
                                    dspt11.DspType = EnumDspType.EXPANDER;
                                    dspt11.DspIndex = dspIndexIn1;
                                    ListRow.Add(dspt11);
                                    dspt11.Tag = "扩展器"; dspt11.TagEn = "EXP"; dspt11.TagTw = "擴展器";
                                    initModule(dspt11, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn1].FillParams(fra_i11.ToStruct(typeof(tag_expander)));

                                    MeterTypeData mtdExpa11 = new MeterTypeData();
                                    mtdExpa11.dspIndex = dspIndexIn1;
                                    mtdExpa11.ptype = eproc_type.PROC_EXPANDER;
                                    mtdExpa11.offset = startIn1Offset;
                                    // An expander takes 2 bytes of meter data.
                                    mtdExpa11.length = 2;
                                    ListMtdIn1.Add(mtdExpa11);
                                    startIn1Offset = startIn1Offset + mtdExpa11.length;

                                    break;
                                // The feedback struct is decoded before its switch because
                                // nsection is needed twice: once to choose the type and again to
                                // size the meter.
                                case eproc_type.PROC_FEEDBACK:
                                    byte[] feedback_i11 = new byte[Marshal.SizeOf(typeof(tag_feedback))];
                                    Array.ConstrainedCopy(common_in1, 0, feedback_i11, 0, feedback_i11.Length);
                                    tag_feedback fte_in11 = (tag_feedback)DataPack.ToStruct(feedback_i11, typeof(tag_feedback));
                                    // Only 8, 12 and 16 sections map to a feedback type. Other
                                    // counts leave DspType unchanged but still add, initialise and
                                    // fill the module.
                                    switch (fte_in11.nsection)
                                    {
                                        case 8:
                                            dspt11.DspType = EnumDspType.Feedback8;
                                            break;
                                        case 12:
                                            dspt11.DspType = EnumDspType.Feedback12;
                                            break;
                                        case 16:
                                            dspt11.DspType = EnumDspType.Feedback16;
                                            break;
                                    }
                                    dspt11.DspIndex = dspIndexIn1;
                                    ListRow.Add(dspt11);
                                    dspt11.Tag = "反馈抑制"; dspt11.TagEn = "Feedback"; dspt11.TagTw = "回授抑制";
                                    initModule(dspt11, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn1].FillParams(fte_in11);

                                    // The meter entry is built only after FillParams returns. A
                                    // fill that throws leaves no meter for this block and leaves
                                    // startIn1Offset where it was.
                                    MeterTypeData mtdFeed11 = new MeterTypeData();
                                    mtdFeed11.dspIndex = dspIndexIn1;
                                    mtdFeed11.ptype = eproc_type.PROC_FEEDBACK;
                                    mtdFeed11.offset = startIn1Offset;
                                    // The feedback meter grows with the section count at 4 bytes
                                    // per section, so 8, 12 and 16 sections take 32, 48 and 64
                                    // bytes. The raw nsection is used here even when it is not one
                                    // of the three counts mapped to a type above.
                                    mtdFeed11.length = 4 * fte_in11.nsection;
                                    // Example: a 16-section feedback block after one compressor in
                                    // the same group sits at group offset 4 and moves
                                    // startIn1Offset to 68.
                                    ListMtdIn1.Add(mtdFeed11);
                                    startIn1Offset = startIn1Offset + mtdFeed11.length;

                                    break;
                                // An AGC meter takes 4 bytes, like a compressor, so the two can
                                // share a group without changing the 4-byte alignment of later
                                // entries.
                                case eproc_type.PROC_AGC:
                                    byte[] agc_i11 = new byte[Marshal.SizeOf(typeof(tag_agc))];
                                    Array.ConstrainedCopy(common_in1, 0, agc_i11, 0, agc_i11.Length);
                                    dspt11.DspType = EnumDspType.AGC;
                                    dspt11.DspIndex = dspIndexIn1;
                                    ListRow.Add(dspt11);
                                    dspt11.Tag = "自动增益"; dspt11.TagEn = "AGC"; dspt11.TagTw = "自動增益";
                                    initModule(dspt11, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn1].FillParams(agc_i11.ToStruct(typeof(tag_agc)));

                                    MeterTypeData mtdAGC11 = new MeterTypeData();
                                    mtdAGC11.dspIndex = dspIndexIn1;
                                    mtdAGC11.ptype = eproc_type.PROC_AGC;
                                    mtdAGC11.offset = startIn1Offset;
                                    // An AGC block takes 4 bytes of meter data.
                                    mtdAGC11.length = 4;
                                    ListMtdIn1.Add(mtdAGC11);
                                    startIn1Offset = startIn1Offset + mtdAGC11.length;
                                    break;
                                // A ducker meter takes 2 bytes, like a gate or an expander.
                                case eproc_type.PROC_DUCKER:
                                    byte[] ducker_i11 = new byte[Marshal.SizeOf(typeof(tag_ducker))];
                                    Array.ConstrainedCopy(common_in1, 0, ducker_i11, 0, ducker_i11.Length);
                                    dspt11.DspType = EnumDspType.DUCKER;
                                    dspt11.DspIndex = dspIndexIn1;
                                    ListRow.Add(dspt11);
                                    dspt11.Tag = "闪避器"; dspt11.TagEn = "Ducker"; dspt11.TagTw = "閃避器";
                                    initModule(dspt11, _demoip, i, deviceType);
                                    // The ducker fill also receives the channel index i, as the
                                    // SPL fill does below.
                                    DspParamDic[dspIndexIn1].FillParams(ducker_i11.ToStruct(typeof(tag_ducker)), i);

                                    MeterTypeData mtdDuc11 = new MeterTypeData();
                                    mtdDuc11.dspIndex = dspIndexIn1;
                                    mtdDuc11.ptype = eproc_type.PROC_DUCKER;
                                    mtdDuc11.offset = startIn1Offset;
                                    // A ducker takes 2 bytes of meter data.
                                    mtdDuc11.length = 2;
                                    ListMtdIn1.Add(mtdDuc11);
                                    startIn1Offset = startIn1Offset + mtdDuc11.length;

                                    break;
                                // PROC_GATING on an input position maps to a GATE block. It is a
                                // different enum value from PROC_GATING_AUTOMIXER, which only the
                                // module pass reads.
                                case eproc_type.PROC_GATING:
                                    byte[] gate_i11 = new byte[Marshal.SizeOf(typeof(tag_gate))];
                                    Array.ConstrainedCopy(common_in1, 0, gate_i11, 0, gate_i11.Length);
                                    dspt11.DspType = EnumDspType.GATE;
                                    dspt11.DspIndex = dspIndexIn1;
                                    ListRow.Add(dspt11);
                                    dspt11.Tag = "门限"; dspt11.TagEn = "Gate"; dspt11.TagTw = "門限器";
                                    initModule(dspt11, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn1].FillParams(gate_i11.ToStruct(typeof(tag_gate)));

                                    MeterTypeData mtdGate11 = new MeterTypeData();
                                    mtdGate11.dspIndex = dspIndexIn1;
                                    mtdGate11.ptype = eproc_type.PROC_GATING;
                                    mtdGate11.offset = startIn1Offset;
                                    // A gate takes 2 bytes of meter data.
                                    mtdGate11.length = 2;
                                    ListMtdIn1.Add(mtdGate11);
                                    startIn1Offset = startIn1Offset + mtdGate11.length;

                                    break;
                                // The SPL labels are the same text in all three languages, and its
                                // meter takes 4 bytes.
                                case eproc_type.PROC_CONTINUNOUS_SPL:
                                    byte[] spl_i11 = new byte[Marshal.SizeOf(typeof(tag_spl))];
                                    Array.ConstrainedCopy(common_in1, 0, spl_i11, 0, spl_i11.Length);
                                    dspt11.DspType = EnumDspType.SPL;
                                    dspt11.DspIndex = dspIndexIn1;
                                    ListRow.Add(dspt11);
                                    dspt11.Tag = "SPL"; dspt11.TagEn = "SPL"; dspt11.TagTw = "SPL";
                                    initModule(dspt11, _demoip, i, deviceType);
                                    // The SPL fill receives the channel index i as well as the
                                    // struct.
                                    DspParamDic[dspIndexIn1].FillParams(spl_i11.ToStruct(typeof(tag_spl)), i);

                                    MeterTypeData mtdSpl11 = new MeterTypeData();
                                    mtdSpl11.dspIndex = dspIndexIn1;
                                    mtdSpl11.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                    mtdSpl11.offset = startIn1Offset;
                                    // An SPL block takes 4 bytes of meter data.
                                    mtdSpl11.length = 4;
                                    ListMtdIn1.Add(mtdSpl11);
                                    startIn1Offset = startIn1Offset + mtdSpl11.length;

                                    break;

                                // GEQ, like PEQ and delay, has no meter entry, so it does not move
                                // the running offset.
                                case eproc_type.PROC_GEQ:
                                    // The decoded GEQ struct picks the GEQ type and is also the
                                    // value passed to the fill, in the same way eta_e works for
                                    // PEQ.
                                    byte[] geq_i11 = new byte[Marshal.SizeOf(typeof(tag_geq))];
                                    Array.ConstrainedCopy(common_in1, 0, geq_i11, 0, geq_i11.Length);
                                    tag_geq geq_in11 = (tag_geq)DataPack.ToStruct(geq_i11, typeof(tag_geq));
                                    // Only 10, 15 and 31 bands map to a GEQ type. Other counts
                                    // leave DspType as the new DspModule had it.
                                    switch (geq_in11.nsection)
                                    {
                                        case 10:
                                            dspt11.DspType = EnumDspType.GEQ_10;
                                            break;
                                        case 15:
                                            dspt11.DspType = EnumDspType.GEQ_15;
                                            break;
                                        case 31:
                                            dspt11.DspType = EnumDspType.GEQ_31;
                                            break;
                                    }
                                    dspt11.DspIndex = dspIndexIn1;
                                    ListRow.Add(dspt11);
                                    dspt11.Tag = "图示均衡"; dspt11.TagEn = "GEQ"; dspt11.TagTw = "圖形等化器";
                                    initModule(dspt11, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn1].FillParams(geq_in11);

                                    break;
                                // Delay sets its labels before the module is added to the row. The
                                // order makes no difference, because the same object is labelled
                                // either way.
                                case eproc_type.PROC_DELAY:
                                    byte[] delay_i11 = new byte[Marshal.SizeOf(typeof(tag_delay))];
                                    Array.ConstrainedCopy(common_in1, 0, delay_i11, 0, delay_i11.Length);
                                    dspt11.DspType = EnumDspType.DELAY;
                                    dspt11.DspIndex = dspIndexIn1;
                                    dspt11.Tag = "延时器"; dspt11.TagEn = "Delay"; dspt11.TagTw = "延時器";
                                    ListRow.Add(dspt11);
                                    initModule(dspt11, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn1].FillParams(delay_i11.ToStruct(typeof(tag_delay)));

                                    break;
                                // PROC_NULL keeps the position's place in the row but gets no
                                // initModule or FillParams call. Its DspIndex therefore gets no
                                // parameters from this method.
                                case eproc_type.PROC_NULL:
                                    // A NULL module still gets its DspIndex, so the row records
                                    // which index belongs to the empty slot even though initModule
                                    // is not called for it.
                                    dspt11.DspType = EnumDspType.NULL;
                                    dspt11.DspIndex = dspIndexIn1;
                                    ListRow.Add(dspt11);
                                    break;
                            }
                            #endregion

                            #region --  第二位置

                            // Position 2 uses the same cases as position 1. It reads common_in2,
                            // uses dspIndexIn2 and collects meters in ListMtdIn2 at
                            // startIn2Offset.
                            switch ((eproc_type)tagParams.in2[i].proc_type)
                            {
                                // Example: for channel 3, every block in this switch uses index
                                // 36. Any position-2 meter is placed after all position-1 meters
                                // of every channel in the level data.
                                case eproc_type.PROC_EQ:
                                    byte[] Equalizer_e = new byte[Marshal.SizeOf(typeof(tag_eq))];
                                    Array.ConstrainedCopy(common_in2, 0, Equalizer_e, 0, Equalizer_e.Length);
                                    tag_eq eta_e = (tag_eq)DataPack.ToStruct(Equalizer_e, typeof(tag_eq));
                                    switch (eta_e.nsection)
                                    {
                                        case 5:
                                            dspt12.DspType = EnumDspType.PEQ_5;
                                            break;
                                        case 8:
                                            dspt12.DspType = EnumDspType.PEQ_8;
                                            break;
                                        case 12:
                                            dspt12.DspType = EnumDspType.PEQ_12;
                                            break;
                                    }

                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    dspt12.Tag = "参量均衡"; dspt12.TagEn = "PEQ"; dspt12.TagTw = "參數等化";
                                    initModule(dspt12, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn2].FillParams(eta_e);
                                    break;
                                // Example: a compressor here on channel 0 gets index 33. In a
                                // preset with 16 inputs and no position-1 meters, its meter ends
                                // up at absolute offset 32 after the layout pass.
                                case eproc_type.PROC_COMPRESS:
                                    byte[] com_i12 = new byte[Marshal.SizeOf(typeof(tag_compress))];
                                    Array.ConstrainedCopy(common_in2, 0, com_i12, 0, com_i12.Length);
                                    dspt12.DspType = EnumDspType.COMPRESS;
                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    dspt12.Tag = "压缩器"; dspt12.TagEn = "COMP."; dspt12.TagTw = "壓縮器";
                                    initModule(dspt12, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn2].FillParams(com_i12.ToStruct(typeof(tag_compress)));

                                    // Position-2 meters go only to ListMtdIn2 and advance only
                                    // startIn2Offset, so nothing in position 1 is moved by them.
                                    MeterTypeData mtdCom12 = new MeterTypeData();
                                    mtdCom12.dspIndex = dspIndexIn2;
                                    mtdCom12.ptype = eproc_type.PROC_COMPRESS;
                                    mtdCom12.offset = startIn2Offset;
                                    mtdCom12.length = 4;
                                    ListMtdIn2.Add(mtdCom12);
                                    startIn2Offset = startIn2Offset + mtdCom12.length;

                                    break;
                                case eproc_type.PROC_EXPANDER:
                                    byte[] fra_i12 = new byte[Marshal.SizeOf(typeof(tag_expander))];
                                    Array.ConstrainedCopy(common_in2, 0, fra_i12, 0, fra_i12.Length);
                                    dspt12.DspType = EnumDspType.EXPANDER;
                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    dspt12.Tag = "扩展器"; dspt12.TagEn = "EXP"; dspt12.TagTw = "擴展器";
                                    initModule(dspt12, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn2].FillParams(fra_i12.ToStruct(typeof(tag_expander)));

                                    MeterTypeData mtdExpa12 = new MeterTypeData();
                                    mtdExpa12.dspIndex = dspIndexIn2;
                                    mtdExpa12.ptype = eproc_type.PROC_EXPANDER;
                                    mtdExpa12.offset = startIn2Offset;
                                    mtdExpa12.length = 2;
                                    ListMtdIn2.Add(mtdExpa12);
                                    startIn2Offset = startIn2Offset + mtdExpa12.length;
                                    break;
                                // With 8 sections this feedback block reserves 32 bytes in the
                                // position-2 group, and every later position-2 meter is shifted by
                                // that amount.
                                case eproc_type.PROC_FEEDBACK:
                                    byte[] feedback_i12 = new byte[Marshal.SizeOf(typeof(tag_feedback))];
                                    Array.ConstrainedCopy(common_in2, 0, feedback_i12, 0, feedback_i12.Length);
                                    tag_feedback fte_in12 = (tag_feedback)DataPack.ToStruct(feedback_i12, typeof(tag_feedback));
                                    switch (fte_in12.nsection)
                                    {
                                        case 8:
                                            dspt12.DspType = EnumDspType.Feedback8;
                                            break;
                                        case 12:
                                            dspt12.DspType = EnumDspType.Feedback12;
                                            break;
                                        case 16:
                                            dspt12.DspType = EnumDspType.Feedback16;
                                            break;
                                    }
                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    dspt12.Tag = "反馈抑制"; dspt12.TagEn = "Feedback"; dspt12.TagTw = "回授抑制";
                                    initModule(dspt12, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn2].FillParams(fte_in12);

                                    MeterTypeData mtdFeed12 = new MeterTypeData();
                                    mtdFeed12.dspIndex = dspIndexIn2;
                                    mtdFeed12.ptype = eproc_type.PROC_FEEDBACK;
                                    mtdFeed12.offset = startIn2Offset;
                                    mtdFeed12.length = 4 * fte_in12.nsection;
                                    ListMtdIn2.Add(mtdFeed12);
                                    startIn2Offset = startIn2Offset + mtdFeed12.length;

                                    break;
                                case eproc_type.PROC_AGC:
                                    byte[] agc_i12 = new byte[Marshal.SizeOf(typeof(tag_agc))];
                                    Array.ConstrainedCopy(common_in2, 0, agc_i12, 0, agc_i12.Length);
                                    dspt12.DspType = EnumDspType.AGC;
                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    dspt12.Tag = "自动增益"; dspt12.TagEn = "AGC"; dspt12.TagTw = "自動增益";
                                    initModule(dspt12, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn2].FillParams(agc_i12.ToStruct(typeof(tag_agc)));

                                    MeterTypeData mtdAGC12 = new MeterTypeData();
                                    mtdAGC12.dspIndex = dspIndexIn2;
                                    mtdAGC12.ptype = eproc_type.PROC_AGC;
                                    mtdAGC12.offset = startIn2Offset;
                                    mtdAGC12.length = 4;
                                    ListMtdIn2.Add(mtdAGC12);
                                    startIn2Offset = startIn2Offset + mtdAGC12.length;

                                    break;
                                case eproc_type.PROC_DUCKER:
                                    byte[] ducker_i12 = new byte[Marshal.SizeOf(typeof(tag_ducker))];
                                    Array.ConstrainedCopy(common_in2, 0, ducker_i12, 0, ducker_i12.Length);
                                    dspt12.DspType = EnumDspType.DUCKER;
                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    dspt12.Tag = "闪避器"; dspt12.TagEn = "Ducker"; dspt12.TagTw = "閃避器";
                                    initModule(dspt12, _demoip, i, deviceType);
                                    // The second argument is the channel index i, not dspIndexIn2,
                                    // as in the position-1 ducker fill.
                                    DspParamDic[dspIndexIn2].FillParams(ducker_i12.ToStruct(typeof(tag_ducker)),i);

                                    MeterTypeData mtdDuc12 = new MeterTypeData();
                                    mtdDuc12.dspIndex = dspIndexIn2;
                                    mtdDuc12.ptype = eproc_type.PROC_DUCKER;
                                    mtdDuc12.offset = startIn2Offset;
                                    mtdDuc12.length = 2;
                                    ListMtdIn2.Add(mtdDuc12);
                                    startIn2Offset = startIn2Offset + mtdDuc12.length;

                                    break;
                                case eproc_type.PROC_GATING:
                                    byte[] gate_i12 = new byte[Marshal.SizeOf(typeof(tag_gate))];
                                    Array.ConstrainedCopy(common_in2, 0, gate_i12, 0, gate_i12.Length);
                                    dspt12.DspType = EnumDspType.GATE;
                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    dspt12.Tag = "门限"; dspt12.TagEn = "Gate"; dspt12.TagTw = "門限器";
                                    initModule(dspt12, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn2].FillParams(gate_i12.ToStruct(typeof(tag_gate)));

                                    MeterTypeData mtdGate12 = new MeterTypeData();
                                    mtdGate12.dspIndex = dspIndexIn2;
                                    mtdGate12.ptype = eproc_type.PROC_GATING;
                                    mtdGate12.offset = startIn2Offset;
                                    mtdGate12.length = 2;
                                    ListMtdIn2.Add(mtdGate12);
                                    startIn2Offset = startIn2Offset + mtdGate12.length;

                                    break;
                                case eproc_type.PROC_CONTINUNOUS_SPL:
                                    byte[] spl_i12 = new byte[Marshal.SizeOf(typeof(tag_spl))];
                                    Array.ConstrainedCopy(common_in2, 0, spl_i12, 0, spl_i12.Length);
                                    dspt12.DspType = EnumDspType.SPL;
                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    dspt12.Tag = "SPL"; dspt12.TagEn = "SPL"; dspt12.TagTw = "SPL";
                                    initModule(dspt12, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn2].FillParams(spl_i12.ToStruct(typeof(tag_spl)),i);

                                    MeterTypeData mtdSpl12 = new MeterTypeData();
                                    mtdSpl12.dspIndex = dspIndexIn2;
                                    mtdSpl12.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                    mtdSpl12.offset = startIn2Offset;
                                    mtdSpl12.length = 4;
                                    ListMtdIn2.Add(mtdSpl12);
                                    startIn2Offset = startIn2Offset + mtdSpl12.length;

                                    break;

                                case eproc_type.PROC_GEQ:
                                    byte[] geq_i12 = new byte[Marshal.SizeOf(typeof(tag_geq))];
                                    Array.ConstrainedCopy(common_in2, 0, geq_i12, 0, geq_i12.Length);
                                    tag_geq geq_in12 = (tag_geq)DataPack.ToStruct(geq_i12, typeof(tag_geq));
                                    switch (geq_in12.nsection)
                                    {
                                        case 10:
                                            dspt12.DspType = EnumDspType.GEQ_10;
                                            break;
                                        case 15:
                                            dspt12.DspType = EnumDspType.GEQ_15;
                                            break;
                                        case 31:
                                            dspt12.DspType = EnumDspType.GEQ_31;
                                            break;
                                    }
                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    dspt12.Tag = "图示均衡"; dspt12.TagEn = "GEQ"; dspt12.TagTw = "圖形等化器";
                                    initModule(dspt12, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn2].FillParams(geq_in12);
                                    break;
                                case eproc_type.PROC_DELAY:
                                    byte[] delay_i12 = new byte[Marshal.SizeOf(typeof(tag_delay))];
                                    Array.ConstrainedCopy(common_in2, 0, delay_i12, 0, delay_i12.Length);
                                    dspt12.DspType = EnumDspType.DELAY;
                                    dspt12.DspIndex = dspIndexIn2;
                                    dspt12.Tag = "延时器"; dspt12.TagEn = "Delay"; dspt12.TagTw = "延時器";
                                    ListRow.Add(dspt12);
                                    initModule(dspt12, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn2].FillParams(delay_i12.ToStruct(typeof(tag_delay)));

                                    break;
                                // A PROC_NULL here keeps its slot, so a later position's module
                                // stays in the same place within the row.
                                case eproc_type.PROC_NULL:
                                    dspt12.DspType = EnumDspType.NULL;
                                    dspt12.DspIndex = dspIndexIn2;
                                    ListRow.Add(dspt12);
                                    break;
                            }
                            #endregion

                            #region --  第三位置
                            // Position 3 uses the same cases as position 1. It reads common_in3,
                            // uses dspIndexIn3 and collects meters in ListMtdIn3.
                            switch ((eproc_type)tagParams.in3[i].proc_type)
                            {
                                // Position-3 indices run from 65 for channel 0 to 96 for channel
                                // 31, and channel 32 uses 302.
                                case eproc_type.PROC_EQ:
                                    byte[] Equalizer_e = new byte[Marshal.SizeOf(typeof(tag_eq))];
                                    Array.ConstrainedCopy(common_in3, 0, Equalizer_e, 0, Equalizer_e.Length);
                                    tag_eq eta_e = (tag_eq)DataPack.ToStruct(Equalizer_e, typeof(tag_eq));
                                    switch (eta_e.nsection)
                                    {
                                        case 5:
                                            dspt13.DspType = EnumDspType.PEQ_5;
                                            break;
                                        case 8:
                                            dspt13.DspType = EnumDspType.PEQ_8;
                                            break;
                                        case 12:
                                            dspt13.DspType = EnumDspType.PEQ_12;
                                            break;
                                    }
                                    dspt13.DspIndex = dspIndexIn3;
                                    ListRow.Add(dspt13);
                                    dspt13.Tag = "参量均衡"; dspt13.TagEn = "PEQ"; dspt13.TagTw = "參數等化";
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(eta_e);
                                    break;
                                // Example: a position-3 compressor on channel 5 has index 70. Its
                                // meter starts at the group offset reached by the position-3
                                // meters of channels 0 to 4.
                                case eproc_type.PROC_COMPRESS:
                                    byte[] com_i13 = new byte[Marshal.SizeOf(typeof(tag_compress))];
                                    Array.ConstrainedCopy(common_in3, 0, com_i13, 0, com_i13.Length);
                                    dspt13.DspType = EnumDspType.COMPRESS;
                                    dspt13.DspIndex = dspIndexIn3;
                                    ListRow.Add(dspt13);
                                    dspt13.Tag = "压缩器"; dspt13.TagEn = "COMP."; dspt13.TagTw = "壓縮器";
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(com_i13.ToStruct(typeof(tag_compress)));

                                    MeterTypeData mtdCom13 = new MeterTypeData();
                                    mtdCom13.dspIndex = dspIndexIn3;
                                    mtdCom13.ptype = eproc_type.PROC_COMPRESS;
                                    mtdCom13.offset = startIn3Offset;
                                    mtdCom13.length = 4;
                                    ListMtdIn3.Add(mtdCom13);
                                    startIn3Offset = startIn3Offset + mtdCom13.length;

                                    break;
                                case eproc_type.PROC_EXPANDER:
                                    byte[] fra_i13 = new byte[Marshal.SizeOf(typeof(tag_expander))];
                                    Array.ConstrainedCopy(common_in3, 0, fra_i13, 0, fra_i13.Length);
                                    dspt13.DspType = EnumDspType.EXPANDER;
                                    dspt13.DspIndex = dspIndexIn3;
                                    ListRow.Add(dspt13);
                                    dspt13.Tag = "扩展器"; dspt13.TagEn = "EXP"; dspt13.TagTw = "擴展器";
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(fra_i13.ToStruct(typeof(tag_expander)));

                                    MeterTypeData mtdExpa13 = new MeterTypeData();
                                    mtdExpa13.dspIndex = dspIndexIn3;
                                    mtdExpa13.ptype = eproc_type.PROC_EXPANDER;
                                    mtdExpa13.offset = startIn3Offset;
                                    mtdExpa13.length = 2;
                                    ListMtdIn3.Add(mtdExpa13);
                                    startIn3Offset = startIn3Offset + mtdExpa13.length;

                                    break;
                                // Position-3 feedback blocks size their meters from nsection just
                                // as in position 1, so a large section count here pushes every
                                // later position-3 meter and every later group.
                                case eproc_type.PROC_FEEDBACK:
                                    byte[] feedback_i13 = new byte[Marshal.SizeOf(typeof(tag_feedback))];
                                    Array.ConstrainedCopy(common_in3, 0, feedback_i13, 0, feedback_i13.Length);
                                    tag_feedback fte_in13 = (tag_feedback)DataPack.ToStruct(feedback_i13, typeof(tag_feedback));
                                    switch (fte_in13.nsection)
                                    {
                                        case 8:
                                            dspt13.DspType = EnumDspType.Feedback8;
                                            break;
                                        case 12:
                                            dspt13.DspType = EnumDspType.Feedback12;
                                            break;
                                        case 16:
                                            dspt13.DspType = EnumDspType.Feedback16;
                                            break;
                                    }
                                    dspt13.DspIndex = dspIndexIn3;
                                    ListRow.Add(dspt13);
                                    dspt13.Tag = "反馈抑制"; dspt13.TagEn = "Feedback"; dspt13.TagTw = "回授抑制";
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(fte_in13);

                                    MeterTypeData mtdFeed13 = new MeterTypeData();
                                    mtdFeed13.dspIndex = dspIndexIn3;
                                    mtdFeed13.ptype = eproc_type.PROC_FEEDBACK;
                                    mtdFeed13.offset = startIn3Offset;
                                    mtdFeed13.length = 4 * fte_in13.nsection;
                                    ListMtdIn3.Add(mtdFeed13);
                                    startIn3Offset = startIn3Offset + mtdFeed13.length;

                                    break;
                                case eproc_type.PROC_AGC:
                                    byte[] agc_i13 = new byte[Marshal.SizeOf(typeof(tag_agc))];
                                    Array.ConstrainedCopy(common_in3, 0, agc_i13, 0, agc_i13.Length);
                                    dspt13.DspType = EnumDspType.AGC;
                                    dspt13.DspIndex = dspIndexIn3;
                                    ListRow.Add(dspt13);
                                    dspt13.Tag = "自动增益"; dspt13.TagEn = "AGC"; dspt13.TagTw = "自動增益";
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(agc_i13.ToStruct(typeof(tag_agc)));

                                    MeterTypeData mtdAGC13 = new MeterTypeData();
                                    mtdAGC13.dspIndex = dspIndexIn3;
                                    mtdAGC13.ptype = eproc_type.PROC_AGC;
                                    mtdAGC13.offset = startIn3Offset;
                                    mtdAGC13.length = 4;
                                    ListMtdIn3.Add(mtdAGC13);
                                    startIn3Offset = startIn3Offset + mtdAGC13.length;

                                    break;
                                // The ducker fill in position 3 also receives the channel index i
                                // as its second argument.
                                case eproc_type.PROC_DUCKER:
                                    byte[] ducker_i13 = new byte[Marshal.SizeOf(typeof(tag_ducker))];
                                    Array.ConstrainedCopy(common_in3, 0, ducker_i13, 0, ducker_i13.Length);
                                    dspt13.DspType = EnumDspType.DUCKER;
                                    dspt13.DspIndex = dspIndexIn3;
                                    ListRow.Add(dspt13);
                                    dspt13.Tag = "闪避器"; dspt13.TagEn = "Ducker"; dspt13.TagTw = "閃避器";
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(ducker_i13.ToStruct(typeof(tag_ducker)),i);

                                    MeterTypeData mtdDuc13 = new MeterTypeData();
                                    mtdDuc13.dspIndex = dspIndexIn3;
                                    mtdDuc13.ptype = eproc_type.PROC_DUCKER;
                                    mtdDuc13.offset = startIn3Offset;
                                    mtdDuc13.length = 2;
                                    ListMtdIn3.Add(mtdDuc13);
                                    startIn3Offset = startIn3Offset + mtdDuc13.length;

                                    break;
                                case eproc_type.PROC_GATING:
                                    byte[] gate_i13 = new byte[Marshal.SizeOf(typeof(tag_gate))];
                                    Array.ConstrainedCopy(common_in3, 0, gate_i13, 0, gate_i13.Length);
                                    dspt13.DspType = EnumDspType.GATE;
                                    dspt13.DspIndex = dspIndexIn3;
                                    ListRow.Add(dspt13);
                                    dspt13.Tag = "门限"; dspt13.TagEn = "Gate"; dspt13.TagTw = "門限器";
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(gate_i13.ToStruct(typeof(tag_gate)));

                                    MeterTypeData mtdGate13 = new MeterTypeData();
                                    mtdGate13.dspIndex = dspIndexIn3;
                                    mtdGate13.ptype = eproc_type.PROC_GATING;
                                    mtdGate13.offset = startIn3Offset;
                                    mtdGate13.length = 2;
                                    ListMtdIn3.Add(mtdGate13);
                                    startIn3Offset = startIn3Offset + mtdGate13.length;

                                    break;
                                case eproc_type.PROC_CONTINUNOUS_SPL:
                                    byte[] spl_i13 = new byte[Marshal.SizeOf(typeof(tag_spl))];
                                    Array.ConstrainedCopy(common_in3, 0, spl_i13, 0, spl_i13.Length);
                                    dspt13.DspType = EnumDspType.SPL;
                                    dspt13.DspIndex = dspIndexIn3;
                                    dspt13.Tag = "SPL"; dspt13.TagEn = "SPL"; dspt13.TagTw = "SPL";
                                    ListRow.Add(dspt13);
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(spl_i13.ToStruct(typeof(tag_spl)),i);

                                    MeterTypeData mtdSpl13 = new MeterTypeData();
                                    mtdSpl13.dspIndex = dspIndexIn3;
                                    mtdSpl13.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                    mtdSpl13.offset = startIn3Offset;
                                    mtdSpl13.length = 4;
                                    ListMtdIn3.Add(mtdSpl13);
                                    startIn3Offset = startIn3Offset + mtdSpl13.length;

                                    break;

                                case eproc_type.PROC_GEQ:
                                    byte[] geq_i13 = new byte[Marshal.SizeOf(typeof(tag_geq))];
                                    Array.ConstrainedCopy(common_in3, 0, geq_i13, 0, geq_i13.Length);
                                    tag_geq geq_in13 = (tag_geq)DataPack.ToStruct(geq_i13, typeof(tag_geq));
                                    switch (geq_in13.nsection)
                                    {
                                        case 10:
                                            dspt13.DspType = EnumDspType.GEQ_10;
                                            break;
                                        case 15:
                                            dspt13.DspType = EnumDspType.GEQ_15;
                                            break;
                                        case 31:
                                            dspt13.DspType = EnumDspType.GEQ_31;
                                            break;
                                    }
                                    dspt13.DspIndex = dspIndexIn3;
                                    ListRow.Add(dspt13);
                                    dspt13.Tag = "图示均衡"; dspt13.TagEn = "GEQ"; dspt13.TagTw = "圖形等化器";
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(geq_in13);

                                    break;
                                case eproc_type.PROC_DELAY:
                                    byte[] delay_i13 = new byte[Marshal.SizeOf(typeof(tag_delay))];
                                    Array.ConstrainedCopy(common_in3, 0, delay_i13, 0, delay_i13.Length);
                                    dspt13.DspType = EnumDspType.DELAY;
                                    dspt13.DspIndex = dspIndexIn3;
                                    dspt13.Tag = "延时器"; dspt13.TagEn = "Delay"; dspt13.TagTw = "延時器";
                                    ListRow.Add(dspt13);
                                    initModule(dspt13, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn3].FillParams(delay_i13.ToStruct(typeof(tag_delay)));

                                    break;
                                case eproc_type.PROC_NULL:
                                    dspt13.DspType = EnumDspType.NULL;
                                    dspt13.DspIndex = dspIndexIn3;
                                    ListRow.Add(dspt13);
                                    break;
                            }
                            #endregion

                            #region -- 第四位置
                            // Position 4 uses the same cases as position 1. It reads common_in4,
                            // uses dspIndexIn4 and collects meters in ListMtdIn4.
                            switch ((eproc_type)tagParams.in4[i].proc_type)
                            {
                                // Position-4 indices run from 97 for channel 0 to 128 for channel
                                // 31, and channel 32 uses 303.
                                case eproc_type.PROC_EQ:
                                    byte[] Equalizer_e = new byte[Marshal.SizeOf(typeof(tag_eq))];
                                    Array.ConstrainedCopy(common_in4, 0, Equalizer_e, 0, Equalizer_e.Length);
                                    tag_eq eta_e = (tag_eq)DataPack.ToStruct(Equalizer_e, typeof(tag_eq));
                                    switch (eta_e.nsection)
                                    {
                                        case 5:
                                            dspt14.DspType = EnumDspType.PEQ_5;
                                            break;
                                        case 8:
                                            dspt14.DspType = EnumDspType.PEQ_8;
                                            break;
                                        case 12:
                                            dspt14.DspType = EnumDspType.PEQ_12;
                                            break;
                                    }
                                    dspt14.DspIndex = dspIndexIn4;
                                    ListRow.Add(dspt14);
                                    dspt14.Tag = "参量均衡"; dspt14.TagEn = "PEQ"; dspt14.TagTw = "參數等化";
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(eta_e);
                                    break;
                                // A position-4 compressor adds a 4-byte meter to ListMtdIn4 at
                                // startIn4Offset, as in the earlier positions.
                                case eproc_type.PROC_COMPRESS:
                                    byte[] com_i14 = new byte[Marshal.SizeOf(typeof(tag_compress))];
                                    Array.ConstrainedCopy(common_in4, 0, com_i14, 0, com_i14.Length);
                                    dspt14.DspType = EnumDspType.COMPRESS;
                                    dspt14.DspIndex = dspIndexIn4;
                                    ListRow.Add(dspt14);
                                    dspt14.Tag = "压缩器"; dspt14.TagEn = "COMP.";
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(com_i14.ToStruct(typeof(tag_compress)));

                                    MeterTypeData mtdCom14 = new MeterTypeData();
                                    mtdCom14.dspIndex = dspIndexIn4;
                                    mtdCom14.ptype = eproc_type.PROC_COMPRESS;
                                    mtdCom14.offset = startIn4Offset;
                                    mtdCom14.length = 4;
                                    ListMtdIn4.Add(mtdCom14);
                                    startIn4Offset = startIn4Offset + mtdCom14.length;

                                    break;
                                case eproc_type.PROC_EXPANDER:
                                    byte[] fra_i14 = new byte[Marshal.SizeOf(typeof(tag_expander))];
                                    Array.ConstrainedCopy(common_in4, 0, fra_i14, 0, fra_i14.Length);
                                    dspt14.DspType = EnumDspType.EXPANDER;
                                    dspt14.DspIndex = dspIndexIn4;
                                    ListRow.Add(dspt14);
                                    dspt14.Tag = "扩展器"; dspt14.TagEn = "EXP"; dspt14.TagTw = "擴展器";
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(fra_i14.ToStruct(typeof(tag_expander)));

                                    MeterTypeData mtdExpa14 = new MeterTypeData();
                                    mtdExpa14.dspIndex = dspIndexIn4;
                                    mtdExpa14.ptype = eproc_type.PROC_EXPANDER;
                                    mtdExpa14.offset = startIn4Offset;
                                    mtdExpa14.length = 2;
                                    ListMtdIn4.Add(mtdExpa14);
                                    startIn4Offset = startIn4Offset + mtdExpa14.length;

                                    break;
                                case eproc_type.PROC_FEEDBACK:
                                    byte[] feedback_i14 = new byte[Marshal.SizeOf(typeof(tag_feedback))];
                                    Array.ConstrainedCopy(common_in4, 0, feedback_i14, 0, feedback_i14.Length);
                                    tag_feedback fte_in14 = (tag_feedback)DataPack.ToStruct(feedback_i14, typeof(tag_feedback));
                                    switch (fte_in14.nsection)
                                    {
                                        case 8:
                                            dspt14.DspType = EnumDspType.Feedback8;
                                            break;
                                        case 12:
                                            dspt14.DspType = EnumDspType.Feedback12;
                                            break;
                                        case 16:
                                            dspt14.DspType = EnumDspType.Feedback16;
                                            break;
                                    }
                                    dspt14.DspIndex = dspIndexIn4;
                                    ListRow.Add(dspt14);
                                    dspt14.Tag = "反馈抑制"; dspt14.TagEn = "Feedback"; dspt14.TagTw = "回授抑制";
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(fte_in14);

                                    MeterTypeData mtdFeed14 = new MeterTypeData();
                                    mtdFeed14.dspIndex = dspIndexIn4;
                                    mtdFeed14.ptype = eproc_type.PROC_FEEDBACK;
                                    mtdFeed14.offset = startIn4Offset;
                                    // A 12-section feedback block here reserves 48 bytes and
                                    // pushes every later position-4 meter 48 bytes further along.
                                    mtdFeed14.length = 4 * fte_in14.nsection;
                                    ListMtdIn4.Add(mtdFeed14);
                                    startIn4Offset = startIn4Offset + mtdFeed14.length;

                                    break;
                                case eproc_type.PROC_AGC:
                                    byte[] agc_i14 = new byte[Marshal.SizeOf(typeof(tag_agc))];
                                    Array.ConstrainedCopy(common_in4, 0, agc_i14, 0, agc_i14.Length);
                                    dspt14.DspType = EnumDspType.AGC;
                                    dspt14.DspIndex = dspIndexIn4;
                                    ListRow.Add(dspt14);
                                    dspt14.Tag = "自动增益"; dspt14.TagEn = "AGC"; dspt14.TagTw = "自動增益";
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(agc_i14.ToStruct(typeof(tag_agc)));

                                    MeterTypeData mtdAGC14 = new MeterTypeData();
                                    mtdAGC14.dspIndex = dspIndexIn4;
                                    mtdAGC14.ptype = eproc_type.PROC_AGC;
                                    mtdAGC14.offset = startIn4Offset;
                                    mtdAGC14.length = 4;
                                    ListMtdIn4.Add(mtdAGC14);
                                    startIn4Offset = startIn4Offset + mtdAGC14.length;

                                    break;
                                // The ducker in position 4 follows the same 2-byte meter rule and
                                // receives the channel index i.
                                case eproc_type.PROC_DUCKER:
                                    byte[] ducker_i14 = new byte[Marshal.SizeOf(typeof(tag_ducker))];
                                    Array.ConstrainedCopy(common_in4, 0, ducker_i14, 0, ducker_i14.Length);
                                    dspt14.DspType = EnumDspType.DUCKER;
                                    dspt14.DspIndex = dspIndexIn4;
                                    ListRow.Add(dspt14);
                                    dspt14.Tag = "闪避器"; dspt14.TagEn = "Ducker"; dspt14.TagTw = "閃避器";
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(ducker_i14.ToStruct(typeof(tag_ducker)),i);

                                    MeterTypeData mtdDuc14 = new MeterTypeData();
                                    mtdDuc14.dspIndex = dspIndexIn4;
                                    mtdDuc14.ptype = eproc_type.PROC_DUCKER;
                                    mtdDuc14.offset = startIn4Offset;
                                    mtdDuc14.length = 2;
                                    ListMtdIn4.Add(mtdDuc14);
                                    startIn4Offset = startIn4Offset + mtdDuc14.length;
                                    break;
                                case eproc_type.PROC_GATING:
                                    byte[] gate_i14 = new byte[Marshal.SizeOf(typeof(tag_gate))];
                                    Array.ConstrainedCopy(common_in4, 0, gate_i14, 0, gate_i14.Length);
                                    dspt14.DspType = EnumDspType.GATE;
                                    dspt14.DspIndex = dspIndexIn4;
                                    ListRow.Add(dspt14);
                                    dspt14.Tag = "门限"; dspt14.TagEn = "Gate"; dspt14.TagTw = "門限器";
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(gate_i14.ToStruct(typeof(tag_gate)));

                                    MeterTypeData mtdGate14 = new MeterTypeData();
                                    mtdGate14.dspIndex = dspIndexIn4;
                                    mtdGate14.ptype = eproc_type.PROC_GATING;
                                    mtdGate14.offset = startIn4Offset;
                                    mtdGate14.length = 2;
                                    ListMtdIn4.Add(mtdGate14);
                                    startIn4Offset = startIn4Offset + mtdGate14.length;

                                    break;
                                case eproc_type.PROC_CONTINUNOUS_SPL:
                                    byte[] spl_i14 = new byte[Marshal.SizeOf(typeof(tag_spl))];
                                    Array.ConstrainedCopy(common_in4, 0, spl_i14, 0, spl_i14.Length);
                                    dspt14.DspType = EnumDspType.SPL;
                                    dspt14.DspIndex = dspIndexIn4;
                                    dspt14.Tag = "SPL"; dspt14.TagEn = "SPL"; dspt14.TagTw = "SPL";
                                    ListRow.Add(dspt14);
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(spl_i14.ToStruct(typeof(tag_spl)),i);

                                    MeterTypeData mtdSpl14 = new MeterTypeData();
                                    mtdSpl14.dspIndex = dspIndexIn4;
                                    mtdSpl14.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                    mtdSpl14.offset = startIn4Offset;
                                    mtdSpl14.length = 4;
                                    ListMtdIn4.Add(mtdSpl14);
                                    startIn4Offset = startIn4Offset + mtdSpl14.length;

                                    break;

                                case eproc_type.PROC_GEQ:
                                    byte[] geq_i14 = new byte[Marshal.SizeOf(typeof(tag_geq))];
                                    Array.ConstrainedCopy(common_in4, 0, geq_i14, 0, geq_i14.Length);
                                    tag_geq geq_in14 = (tag_geq)DataPack.ToStruct(geq_i14, typeof(tag_geq));
                                    switch (geq_in14.nsection)
                                    {
                                        case 10:
                                            dspt14.DspType = EnumDspType.GEQ_10;
                                            break;
                                        case 15:
                                            dspt14.DspType = EnumDspType.GEQ_15;
                                            break;
                                        case 31:
                                            dspt14.DspType = EnumDspType.GEQ_31;
                                            break;
                                    }
                                    dspt14.DspIndex = dspIndexIn4;
                                    ListRow.Add(dspt14);
                                    dspt14.Tag = "图示均衡"; dspt14.TagEn = "GEQ"; dspt14.TagTw = "圖形等化器";
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(geq_in14);

                                    break;
                                case eproc_type.PROC_DELAY:
                                    byte[] delay_i14 = new byte[Marshal.SizeOf(typeof(tag_delay))];
                                    Array.ConstrainedCopy(common_in4, 0, delay_i14, 0, delay_i14.Length);
                                    dspt14.DspType = EnumDspType.DELAY;
                                    dspt14.DspIndex = dspIndexIn4;
                                    dspt14.Tag = "延时器"; dspt14.TagEn = "Delay"; dspt14.TagTw = "延時器";
                                    ListRow.Add(dspt14);
                                    initModule(dspt14, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn4].FillParams(delay_i14.ToStruct(typeof(tag_delay)));

                                    break;
                                case eproc_type.PROC_NULL:
                                    dspt14.DspType = EnumDspType.NULL;
                                    dspt14.DspIndex = dspIndexIn4;
                                    ListRow.Add(dspt14);
                                    break;
                            }
                            #endregion

                            #region - 第五位置 
                            // Position 5 uses the same cases as position 1. It reads common_in5,
                            // uses dspIndexIn5 and collects meters in ListMtdIn5.
                            switch ((eproc_type)tagParams.in5[i].proc_type)
                            {
                                // Position 5 is the last input group. When it holds any meter, its
                                // last entry decides where the automixer block starts.
                                case eproc_type.PROC_EQ:
                                    byte[] Equalizer_e = new byte[Marshal.SizeOf(typeof(tag_eq))];
                                    Array.ConstrainedCopy(common_in5, 0, Equalizer_e, 0, Equalizer_e.Length);
                                    tag_eq eta_e = (tag_eq)DataPack.ToStruct(Equalizer_e, typeof(tag_eq));
                                    switch (eta_e.nsection)
                                    {
                                        case 5:
                                            dspt15.DspType = EnumDspType.PEQ_5;
                                            break;
                                        case 8:
                                            dspt15.DspType = EnumDspType.PEQ_8;
                                            break;
                                        case 12:
                                            dspt15.DspType = EnumDspType.PEQ_12;
                                            break;
                                    }

                                    dspt15.DspIndex = dspIndexIn5;
                                    ListRow.Add(dspt15);
                                    dspt15.Tag = "参量均衡"; dspt15.TagEn = "PEQ"; dspt15.TagTw = "參數等化";
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(eta_e);
                                    break;
                                case eproc_type.PROC_COMPRESS:
                                    byte[] com_i15 = new byte[Marshal.SizeOf(typeof(tag_compress))];
                                    Array.ConstrainedCopy(common_in5, 0, com_i15, 0, com_i15.Length);
                                    dspt15.DspType = EnumDspType.COMPRESS;
                                    dspt15.DspIndex = dspIndexIn5;
                                    ListRow.Add(dspt15);
                                    dspt15.Tag = "压缩器"; dspt15.TagEn = "COMP."; dspt15.TagTw = "壓縮器";
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(com_i15.ToStruct(typeof(tag_compress)));

                                  // The compressor meter in position 5 follows the same 4-byte
                                  // rule as in the other positions.
                                  MeterTypeData  mtdCom15 = new MeterTypeData();
                                   mtdCom15.dspIndex = dspIndexIn5;
                                   mtdCom15.ptype = eproc_type.PROC_COMPRESS;
                                   mtdCom15.offset = startIn5Offset;
                                   mtdCom15.length = 4;
                                   ListMtdIn5.Add(mtdCom15);
                                    startIn5Offset = startIn5Offset + mtdCom15.length;

                                    break;
                                case eproc_type.PROC_EXPANDER:
                                    byte[] fra_i15 = new byte[Marshal.SizeOf(typeof(tag_expander))];
                                    Array.ConstrainedCopy(common_in5, 0, fra_i15, 0, fra_i15.Length);
                                    dspt15.DspType = EnumDspType.EXPANDER;
                                    dspt15.DspIndex = dspIndexIn5;
                                    ListRow.Add(dspt15);
                                    dspt15.Tag = "扩展器"; dspt15.TagEn = "EXP"; dspt15.TagTw = "擴展器";
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(fra_i15.ToStruct(typeof(tag_expander)));

                                    MeterTypeData mtdExpa15 = new MeterTypeData();
                                    mtdExpa15.dspIndex = dspIndexIn5;
                                    mtdExpa15.ptype = eproc_type.PROC_EXPANDER;
                                    mtdExpa15.offset = startIn5Offset;
                                    mtdExpa15.length = 2;
                                    ListMtdIn5.Add(mtdExpa15);
                                    startIn5Offset = startIn5Offset + mtdExpa15.length;

                                    break;
                                // Position-5 feedback meters are sized from fte_in15.nsection at 4
                                // bytes per section.
                                case eproc_type.PROC_FEEDBACK:
                                    byte[] feedback_i15 = new byte[Marshal.SizeOf(typeof(tag_feedback))];
                                    Array.ConstrainedCopy(common_in5, 0, feedback_i15, 0, feedback_i15.Length);
                                    tag_feedback fte_in15 = (tag_feedback)DataPack.ToStruct(feedback_i15, typeof(tag_feedback));
                                    switch (fte_in15.nsection)
                                    {
                                        case 8:
                                            dspt15.DspType = EnumDspType.Feedback8;
                                            break;
                                        case 12:
                                            dspt15.DspType = EnumDspType.Feedback12;
                                            break;
                                        case 16:
                                            dspt15.DspType = EnumDspType.Feedback16;
                                            break;
                                    }
                                    dspt15.DspIndex = dspIndexIn5;
                                    ListRow.Add(dspt15);
                                    dspt15.Tag = "反馈抑制"; dspt15.TagEn = "Feedback"; dspt15.TagTw = "回授抑制";
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(fte_in15);

                                    MeterTypeData mtdFeed15 = new MeterTypeData();
                                    mtdFeed15.dspIndex = dspIndexIn5;
                                    mtdFeed15.ptype = eproc_type.PROC_FEEDBACK;
                                    mtdFeed15.offset = startIn5Offset;
                                    mtdFeed15.length = 4 * fte_in15.nsection;
                                    ListMtdIn5.Add(mtdFeed15);
                                    startIn5Offset = startIn5Offset + mtdFeed15.length;

                                    break;
                                case eproc_type.PROC_AGC:
                                    byte[] agc_i15 = new byte[Marshal.SizeOf(typeof(tag_agc))];
                                    Array.ConstrainedCopy(common_in5, 0, agc_i15, 0, agc_i15.Length);
                                    dspt15.DspType = EnumDspType.AGC;
                                    dspt15.DspIndex = dspIndexIn5;
                                    ListRow.Add(dspt15);
                                    dspt15.Tag = "自动增益"; dspt15.TagEn = "AGC"; dspt15.TagTw = "自動增益";
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(agc_i15.ToStruct(typeof(tag_agc)));

                                    MeterTypeData mtdAGC15 = new MeterTypeData();
                                    mtdAGC15.dspIndex = dspIndexIn5;
                                    mtdAGC15.ptype = eproc_type.PROC_AGC;
                                    mtdAGC15.offset = startIn5Offset;
                                    mtdAGC15.length = 4;
                                    ListMtdIn5.Add(mtdAGC15);
                                    startIn5Offset = startIn5Offset + mtdAGC15.length;

                                    break;
                                case eproc_type.PROC_DUCKER:
                                    byte[] ducker_i15 = new byte[Marshal.SizeOf(typeof(tag_ducker))];
                                    Array.ConstrainedCopy(common_in5, 0, ducker_i15, 0, ducker_i15.Length);
                                    dspt15.DspType = EnumDspType.DUCKER;
                                    dspt15.DspIndex = dspIndexIn5;
                                    ListRow.Add(dspt15);
                                    dspt15.Tag = "闪避器"; dspt15.TagEn = "Ducker"; dspt15.TagTw = "閃避器";
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(ducker_i15.ToStruct(typeof(tag_ducker)),i);

                                    MeterTypeData mtdDuc15 = new MeterTypeData();
                                    mtdDuc15.dspIndex = dspIndexIn5;
                                    mtdDuc15.ptype = eproc_type.PROC_DUCKER;
                                    mtdDuc15.offset = startIn5Offset;
                                    mtdDuc15.length = 2;
                                    ListMtdIn5.Add(mtdDuc15);
                                    startIn5Offset = startIn5Offset + mtdDuc15.length;
                                    break;
                                case eproc_type.PROC_GATING:
                                    byte[] gate_i15 = new byte[Marshal.SizeOf(typeof(tag_gate))];
                                    Array.ConstrainedCopy(common_in5, 0, gate_i15, 0, gate_i15.Length);
                                    dspt15.DspType = EnumDspType.GATE;
                                    dspt15.DspIndex = dspIndexIn5;
                                    ListRow.Add(dspt15);
                                    dspt15.Tag = "门限"; dspt15.TagEn = "Gate"; dspt15.TagTw = "門限器";
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(gate_i15.ToStruct(typeof(tag_gate)));

                                    MeterTypeData mtdGate15 = new MeterTypeData();
                                    mtdGate15.dspIndex = dspIndexIn5;
                                    mtdGate15.ptype = eproc_type.PROC_GATING;
                                    mtdGate15.offset = startIn5Offset;
                                    mtdGate15.length = 2;
                                    ListMtdIn5.Add(mtdGate15);
                                    startIn5Offset = startIn5Offset + mtdGate15.length;

                                    break;
                                case eproc_type.PROC_CONTINUNOUS_SPL:
                                    byte[] spl_i15 = new byte[Marshal.SizeOf(typeof(tag_spl))];
                                    Array.ConstrainedCopy(common_in5, 0, spl_i15, 0, spl_i15.Length);
                                    dspt15.DspType = EnumDspType.SPL;
                                    dspt15.DspIndex = dspIndexIn5;
                                    dspt15.Tag = "SPL"; dspt15.TagEn = "SPL"; dspt15.TagTw = "SPL";
                                    ListRow.Add(dspt15);
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(spl_i15.ToStruct(typeof(tag_spl)),i);

                                    MeterTypeData mtdSpl15 = new MeterTypeData();
                                    mtdSpl15.dspIndex = dspIndexIn5;
                                    mtdSpl15.ptype = eproc_type.PROC_CONTINUNOUS_SPL;
                                    mtdSpl15.offset = startIn5Offset;
                                    mtdSpl15.length = 4;
                                    ListMtdIn5.Add(mtdSpl15);
                                    startIn5Offset = startIn5Offset + mtdSpl15.length;

                                    break;

                                case eproc_type.PROC_GEQ:
                                    byte[] geq_i15 = new byte[Marshal.SizeOf(typeof(tag_geq))];
                                    Array.ConstrainedCopy(common_in5, 0, geq_i15, 0, geq_i15.Length);
                                    tag_geq geq_in15 = (tag_geq)DataPack.ToStruct(geq_i15, typeof(tag_geq));
                                    switch (geq_in15.nsection)
                                    {
                                        case 10:
                                            dspt15.DspType = EnumDspType.GEQ_10;
                                            break;
                                        case 15:
                                            dspt15.DspType = EnumDspType.GEQ_15;
                                            break;
                                        case 31:
                                            dspt15.DspType = EnumDspType.GEQ_31;
                                            break;
                                    }
                                    dspt15.DspIndex = dspIndexIn5;
                                    ListRow.Add(dspt15);
                                    dspt15.Tag = "图示均衡"; dspt15.TagEn = "GEQ"; dspt15.TagTw = "圖形等化器";
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(geq_in15);

                                    break;
                                case eproc_type.PROC_DELAY:
                                    byte[] delay_i15 = new byte[Marshal.SizeOf(typeof(tag_delay))];
                                    Array.ConstrainedCopy(common_in5, 0, delay_i15, 0, delay_i15.Length);
                                    dspt15.DspType = EnumDspType.DELAY;
                                    dspt15.DspIndex = dspIndexIn5;
                                    dspt15.Tag = "延时器"; dspt15.TagEn = "Delay"; dspt15.TagTw = "延時器";
                                    ListRow.Add(dspt15);
                                    initModule(dspt15, _demoip, i, deviceType);
                                    DspParamDic[dspIndexIn5].FillParams(delay_i15.ToStruct(typeof(tag_delay)));
                                    break;

                                // When every other position also matches a case, this placeholder
                                // makes the row five entries long, so row indices line up with
                                // positions.
                                case eproc_type.PROC_NULL:
                                    dspt15.DspType = EnumDspType.NULL;
                                    dspt15.DspIndex = dspIndexIn5;
                                    ListRow.Add(dspt15);
                                    break;
                            }
                            #endregion

                            // A row is appended only when all five positions of the channel were
                            // handled without an exception.
                            module.ListInputDspModel.Add(ListRow);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    #endregion

                    #region 自动混音

                    // Offset 0 is only a placeholder here. The layout pass sets the real offset
                    // once every input-position meter has been placed.
                    MeterTypeData meterTypeAutomixer = new MeterTypeData();
                    // The automixer entry is always added to the level data, even when the preset
                    // has no automixer module. In that case it carries block index 0, and its size
                    // still follows IsSharingAm.
                    meterTypeAutomixer.dspIndex = dspIndex_automixer;
                    meterTypeAutomixer.ptype = eproc_type.PROC_AUTOMIXER;
                    meterTypeAutomixer.offset = 0;

                    // There is one limiter meter list and one running offset per output position.
                    // On outputs only limiters add meter data.
                    List<MeterTypeData> ListMtdLimiter = new List<MeterTypeData>();
                    // The limiter lists work like the input position lists. Each collects one
                    // output position across all channels, and every position-1 limiter comes
                    // before any position-2 limiter in the level data.
                    List<MeterTypeData> ListMtdLimiter_out2 = new List<MeterTypeData>();
                    List<MeterTypeData> ListMtdLimiter_out3 = new List<MeterTypeData>();
                    List<MeterTypeData> ListMtdLimiter_out4 = new List<MeterTypeData>();
                    // These offsets are relative to each output position's own group until the
                    // layout pass shifts them.
                    int startOutput1LimiterOffset = 0;
                    // Each limiter offset equals 4 times the number of limiters already collected
                    // for that output position.
                    int startOutput2LimiterOffset = 0;
                    int startOutput3LimiterOffset = 0;
                    int startOutput4LimiterOffset = 0;

                    #endregion

                    #region 输出通道设置1-4
                    // The output loop has no catch of its own. An exception here ends in the
                    // preset-error message, and the method stops without building the meter
                    // layout.
                    for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALOUTPUTNUM; i++)
                    {

                        // An output channel has four positions, one fewer than an input channel,
                        // so an output row holds at most four modules.
                        byte[] common_out1, common_out2, common_out3, common_out4;
                        // tagParams.out1 to out4 must each hold at least TOTALOUTPUTNUM entries,
                        // or the indexer throws and the preset-error message is shown.
                        common_out1 = tagParams.out1[i].common.ToBytes<byte>();
                        common_out2 = tagParams.out2[i].common.ToBytes<byte>();
                        common_out3 = tagParams.out3[i].common.ToBytes<byte>();
                        common_out4 = tagParams.out4[i].common.ToBytes<byte>();
                        // Each output channel gets a new row list, so rows never share a list.
                        List<DspModule> ListRow = new List<DspModule>();

                        // This is the base index for output block numbering, used when the device
                        // is not RA408.
                        int offset = 167;


                        // RA408 uses a different base index for the output blocks.
                        if (deviceType == EnumDeviceType.RA408)
                            offset = 301;


                        // Position k of output channel i gets block index i + (k-1)*32 + offset.
                        // With the base 167, channel 0 gets 167, 199, 231 and 263. On RA408 it
                        // gets 301, 333, 365 and 397.
                        int dspIndex1 = i + offset, dspIndex2 = i + 32 + offset, dspIndex3 = i + 2 * 32 + offset, dspIndex4 = i + 3 * 32 + offset;

                        // Example: with 8 outputs and base 167, position 4 of the last channel
                        // gets 7 + 96 + 167 = 270.
                        DspModule dspt21 = new DspModule();
                        DspModule dspt22 = new DspModule();
                        DspModule dspt23 = new DspModule();
                        DspModule dspt24 = new DspModule();

                        // The output labels are set before the switches, so PROC_NULL placeholders
                        // in output rows carry them too.
                        dspt21.InputType = "输出";
                        dspt22.InputType = "输出";
                        dspt23.InputType = "输出";
                        dspt24.InputType = "输出";

                        dspt21.InputTypeEn = "Output";
                        dspt22.InputTypeEn = "Output";
                        dspt23.InputTypeEn = "Output";
                        dspt24.InputTypeEn = "Output";

                        dspt21.InputTypeTw = "輸出";
                        dspt22.InputTypeTw = "輸出";
                        dspt23.InputTypeTw = "輸出";
                        dspt24.InputTypeTw = "輸出";

                        #region --- 1
                        // Output position 1. EXPANDER, COMPRESS and MIXER are matched but add no
                        // module, and neither does any unlisted type. In those cases the row is
                        // shorter and later positions move up one place.
                        switch ((eproc_type)tagParams.out1[i].proc_type)
                        {
                            // The crossover bytes are decoded only for the fill. No field of the
                            // struct affects the module type.
                            case eproc_type.PROC_CROSSOVER:
                                byte[] cro_e = new byte[Marshal.SizeOf(typeof(tag_crossover))];
                                Array.ConstrainedCopy(common_out1, 0, cro_e, 0, cro_e.Length);
                                // A crossover always maps to Crossover28, with no section count
                                // read.
                                dspt21.DspType = EnumDspType.Crossover28;
                                dspt21.DspIndex = dspIndex1;
                                ListRow.Add(dspt21);
                                dspt21.Tag = "分频器"; dspt21.TagEn = "XOver"; dspt21.TagTw = "分頻器";
                                initModule(dspt21, _demoip, i, deviceType);
                                DspParamDic[dspIndex1].FillParams(cro_e.ToStruct(typeof(tag_crossover)));

                                break;
                            // Output EQ follows the input rules: 5, 8 and 12 sections pick a PEQ
                            // type, and other counts keep the new module's DspType.
                            case eproc_type.PROC_EQ:
                                byte[] Equalizer_e = new byte[Marshal.SizeOf(typeof(tag_eq))];
                                Array.ConstrainedCopy(common_out1, 0, Equalizer_e, 0, Equalizer_e.Length);
                                tag_eq eta_e = (tag_eq)DataPack.ToStruct(Equalizer_e, typeof(tag_eq));
                                switch (eta_e.nsection)
                                {
                                    case 5:
                                        dspt21.DspType = EnumDspType.PEQ_5;
                                        break;
                                    case 8:
                                        dspt21.DspType = EnumDspType.PEQ_8;
                                        break;
                                    case 12:
                                        dspt21.DspType = EnumDspType.PEQ_12;
                                        break;
                                }

                                dspt21.DspIndex = dspIndex1;
                                ListRow.Add(dspt21);
                                dspt21.Tag = "参量均衡"; dspt21.TagEn = "PEQ"; dspt21.TagTw = "參數等化";
                                initModule(dspt21, _demoip, i, deviceType);
                                DspParamDic[dspIndex1].FillParams(eta_e);
                                break;
                            // Delay on an output uses the same tag_delay struct as on an input and
                            // adds no meter.
                            case eproc_type.PROC_DELAY:
                                byte[] delay_i21 = new byte[Marshal.SizeOf(typeof(tag_delay))];
                                Array.ConstrainedCopy(common_out1, 0, delay_i21, 0, delay_i21.Length);
                                dspt21.DspType = EnumDspType.DELAY;
                                dspt21.DspIndex = dspIndex1;
                                dspt21.Tag = "延时器"; dspt21.TagEn = "Delay"; dspt21.TagTw = "延時器";
                                ListRow.Add(dspt21);
                                initModule(dspt21, _demoip, i, deviceType);
                                DspParamDic[dspIndex1].FillParams(delay_i21.ToStruct(typeof(tag_delay)));

                                break;
                            // A limiter in position 1 of channel i has index i + offset. Its group
                            // offset is 4 times the number of position-1 limiters on earlier
                            // channels.
                            case eproc_type.PROC_LIMIT:
                                byte[] limit_i21 = new byte[Marshal.SizeOf(typeof(tag_limit))];
                                Array.ConstrainedCopy(common_out1, 0, limit_i21, 0, limit_i21.Length);
                                dspt21.DspType = EnumDspType.Limit;
                                dspt21.DspIndex = dspIndex1;
                                dspt21.Tag = "限幅器"; dspt21.TagEn = "Limiter"; dspt21.TagTw = "限幅器";
                                ListRow.Add(dspt21);
                                initModule(dspt21, _demoip, i, deviceType);
                                DspParamDic[dspIndex1].FillParams(limit_i21.ToStruct(typeof(tag_limit)));

                                // The limiter meter is built only after the fill returns, so a
                                // fill that throws adds no limiter entry.
                                MeterTypeData mtdLimit21 = new MeterTypeData();
                                mtdLimit21.dspIndex = dspIndex1;
                                mtdLimit21.ptype = eproc_type.PROC_LIMIT;
                                mtdLimit21.offset = startOutput1LimiterOffset;
                                // A limiter takes 4 bytes of meter data, and only limiters add
                                // meter data on outputs.
                                mtdLimit21.length = 4;
                                ListMtdLimiter.Add(mtdLimit21);
                                startOutput1LimiterOffset = startOutput1LimiterOffset + mtdLimit21.length;

                                break;
                            // Output GEQ maps the same band counts as input GEQ and adds no meter.
                            case eproc_type.PROC_GEQ:
                                byte[] geq_i21 = new byte[Marshal.SizeOf(typeof(tag_geq))];
                                Array.ConstrainedCopy(common_out1, 0, geq_i21, 0, geq_i21.Length);
                                tag_geq geq_in21 = (tag_geq)DataPack.ToStruct(geq_i21, typeof(tag_geq));
                                switch (geq_in21.nsection)
                                {
                                    case 10:
                                        dspt21.DspType = EnumDspType.GEQ_10;
                                        break;
                                    case 15:
                                        dspt21.DspType = EnumDspType.GEQ_15;
                                        break;
                                    case 31:
                                        dspt21.DspType = EnumDspType.GEQ_31;
                                        break;
                                }
                                dspt21.DspIndex = dspIndex1;
                                ListRow.Add(dspt21);
                                dspt21.Tag = "图示均衡"; dspt21.TagEn = "GEQ"; dspt21.TagTw = "圖形等化器";
                                initModule(dspt21, _demoip, i, deviceType);
                                DspParamDic[dspIndex1].FillParams(geq_in21);

                                break;
                            // PROC_NULL keeps its slot on outputs too, with no initModule or fill.
                            case eproc_type.PROC_NULL:
                                dspt21.DspType = EnumDspType.NULL;
                                dspt21.DspIndex = dspIndex1;
                                ListRow.Add(dspt21);
                                break;
                            // No module is added for these three types, so the row skips this
                            // position.
                            case eproc_type.PROC_EXPANDER:
                                break;
                            case eproc_type.PROC_COMPRESS:
                                break;
                            case eproc_type.PROC_MIXER:
                                break;
                        }
                        #endregion

                        #region --- 2
                        // Output position 2 uses the same cases as position 1, with common_out2,
                        // dspIndex2 and ListMtdLimiter_out2.
                        switch ((eproc_type)tagParams.out2[i].proc_type)
                        {
                            // With base 167, output position 2 starts at 199 for channel 0. On
                            // RA408 it starts at 333.
                            case eproc_type.PROC_CROSSOVER:
                                byte[] cro_e = new byte[Marshal.SizeOf(typeof(tag_crossover))];
                                Array.ConstrainedCopy(common_out2, 0, cro_e, 0, cro_e.Length);
                                dspt22.DspType = EnumDspType.Crossover28;
                                dspt22.DspIndex = dspIndex2;
                                ListRow.Add(dspt22);
                                dspt22.Tag = "分频器"; dspt22.TagEn = "XOver"; dspt22.TagTw = "分頻器";
                                initModule(dspt22, _demoip, i, deviceType);
                                DspParamDic[dspIndex2].FillParams(cro_e.ToStruct(typeof(tag_crossover)));

                                break;
                            case eproc_type.PROC_EQ:
                                byte[] Equalizer_e = new byte[Marshal.SizeOf(typeof(tag_eq))];
                                Array.ConstrainedCopy(common_out2, 0, Equalizer_e, 0, Equalizer_e.Length);
                                tag_eq eta_e = (tag_eq)DataPack.ToStruct(Equalizer_e, typeof(tag_eq));
                                switch (eta_e.nsection)
                                {
                                    case 5:
                                        dspt22.DspType = EnumDspType.PEQ_5;
                                        break;
                                    case 8:
                                        dspt22.DspType = EnumDspType.PEQ_8;
                                        break;
                                    case 12:
                                        dspt22.DspType = EnumDspType.PEQ_12;
                                        break;
                                }
                                dspt22.DspIndex = dspIndex2;
                                ListRow.Add(dspt22);
                                dspt22.Tag = "参量均衡"; dspt22.TagEn = "PEQ"; dspt22.TagTw = "參數等化";
                                initModule(dspt22, _demoip, i, deviceType);
                                DspParamDic[dspIndex2].FillParams(eta_e);
                                break;
                            case eproc_type.PROC_DELAY:
                                byte[] delay_i22 = new byte[Marshal.SizeOf(typeof(tag_delay))];
                                Array.ConstrainedCopy(common_out2, 0, delay_i22, 0, delay_i22.Length);
                                dspt22.DspType = EnumDspType.DELAY;
                                dspt22.DspIndex = dspIndex2;
                                dspt22.Tag = "延时器"; dspt22.TagEn = "Delay"; dspt22.TagTw = "延時器";
                                ListRow.Add(dspt22);
                                initModule(dspt22, _demoip, i, deviceType);
                                DspParamDic[dspIndex2].FillParams(delay_i22.ToStruct(typeof(tag_delay)));

                                break;
                            // Example: limiters in position 2 of outputs 0 and 3 get group offsets
                            // 0 and 4 in ListMtdLimiter_out2, whatever position 1 holds.
                            case eproc_type.PROC_LIMIT:
                                byte[] limit_i22 = new byte[Marshal.SizeOf(typeof(tag_limit))];
                                Array.ConstrainedCopy(common_out2, 0, limit_i22, 0, limit_i22.Length);
                                dspt22.DspType = EnumDspType.Limit;
                                dspt22.DspIndex = dspIndex2;
                                dspt22.Tag = "限幅器";
                                dspt22.TagEn = "Limiter";
                                ListRow.Add(dspt22);
                                initModule(dspt22, _demoip, i, deviceType);
                                DspParamDic[dspIndex2].FillParams(limit_i22.ToStruct(typeof(tag_limit)));

                                MeterTypeData mtdLimit22 = new MeterTypeData();
                                mtdLimit22.dspIndex = dspIndex2;
                                mtdLimit22.ptype = eproc_type.PROC_LIMIT;
                                mtdLimit22.offset = startOutput2LimiterOffset;
                                mtdLimit22.length = 4;
                                ListMtdLimiter_out2.Add(mtdLimit22);
                                startOutput2LimiterOffset = startOutput2LimiterOffset + mtdLimit22.length;
                                break;
                            case eproc_type.PROC_GEQ:
                                byte[] geq_i22 = new byte[Marshal.SizeOf(typeof(tag_geq))];
                                Array.ConstrainedCopy(common_out2, 0, geq_i22, 0, geq_i22.Length);
                                tag_geq geq_in22 = (tag_geq)DataPack.ToStruct(geq_i22, typeof(tag_geq));
                                switch (geq_in22.nsection)
                                {
                                    case 10:
                                        dspt22.DspType = EnumDspType.GEQ_10;
                                        break;
                                    case 15:
                                        dspt22.DspType = EnumDspType.GEQ_15;
                                        break;
                                    case 31:
                                        dspt22.DspType = EnumDspType.GEQ_31;
                                        break;
                                }
                                dspt22.DspIndex = dspIndex2;
                                ListRow.Add(dspt22);
                                dspt22.Tag = "图示均衡"; dspt22.TagEn = "GEQ"; dspt22.TagTw = "圖形等化器";
                                initModule(dspt22, _demoip, i, deviceType);
                                DspParamDic[dspIndex2].FillParams(geq_in22);

                                break;
                            case eproc_type.PROC_NULL:
                                dspt22.DspType = EnumDspType.NULL;
                                dspt22.DspIndex = dspIndex2;
                                ListRow.Add(dspt22);
                                break;
                            case eproc_type.PROC_EXPANDER:
                                break;
                            case eproc_type.PROC_COMPRESS:
                                break;
                            case eproc_type.PROC_MIXER:
                                break;
                        }
                        #endregion

                        #region  -- 3
                        // Output position 3 uses the same cases as position 1, with common_out3,
                        // dspIndex3 and ListMtdLimiter_out3.
                        switch ((eproc_type)tagParams.out3[i].proc_type)
                        {
                            // Output position 3 starts at 231 for channel 0 with base 167, and at
                            // 365 on RA408.
                            case eproc_type.PROC_CROSSOVER:
                                byte[] cro_e = new byte[Marshal.SizeOf(typeof(tag_crossover))];
                                Array.ConstrainedCopy(common_out3, 0, cro_e, 0, cro_e.Length);
                                dspt23.DspType = EnumDspType.Crossover28;
                                dspt23.DspIndex = dspIndex3;
                                ListRow.Add(dspt23);
                                dspt23.Tag = "分频器"; dspt23.TagEn = "XOver"; dspt23.TagTw = "分頻器";
                                initModule(dspt23, _demoip, i, deviceType);
                                DspParamDic[dspIndex3].FillParams(cro_e.ToStruct(typeof(tag_crossover)));

                                break;
                            case eproc_type.PROC_EQ:
                                byte[] Equalizer_e = new byte[Marshal.SizeOf(typeof(tag_eq))];
                                Array.ConstrainedCopy(common_out3, 0, Equalizer_e, 0, Equalizer_e.Length);
                                tag_eq eta_e = (tag_eq)DataPack.ToStruct(Equalizer_e, typeof(tag_eq));
                                switch (eta_e.nsection)
                                {
                                    case 5:
                                        dspt23.DspType = EnumDspType.PEQ_5;
                                        break;
                                    case 8:
                                        dspt23.DspType = EnumDspType.PEQ_8;
                                        break;
                                    case 12:
                                        dspt23.DspType = EnumDspType.PEQ_12;
                                        break;
                                }
                                dspt23.DspIndex = dspIndex3;
                                ListRow.Add(dspt23);
                                dspt23.Tag = "参量均衡"; dspt23.TagEn = "PEQ"; dspt23.TagTw = "參數等化";
                                initModule(dspt23, _demoip, i, deviceType);
                                DspParamDic[dspIndex3].FillParams(eta_e);
                                break;
                            case eproc_type.PROC_DELAY:
                                byte[] delay_i23 = new byte[Marshal.SizeOf(typeof(tag_delay))];
                                Array.ConstrainedCopy(common_out3, 0, delay_i23, 0, delay_i23.Length);
                                dspt23.DspType = EnumDspType.DELAY;
                                dspt23.DspIndex = dspIndex3;
                                dspt23.Tag = "延时器"; dspt23.TagEn = "Delay"; dspt23.TagTw = "延時器";
                                ListRow.Add(dspt23);
                                initModule(dspt23, _demoip, i, deviceType);
                                DspParamDic[dspIndex3].FillParams(delay_i23.ToStruct(typeof(tag_delay)));

                                break;
                            // Position-3 limiters collect in ListMtdLimiter_out3 and move only
                            // startOutput3LimiterOffset.
                            case eproc_type.PROC_LIMIT:
                                byte[] limit_i23 = new byte[Marshal.SizeOf(typeof(tag_limit))];
                                Array.ConstrainedCopy(common_out3, 0, limit_i23, 0, limit_i23.Length);
                                dspt23.DspType = EnumDspType.Limit;
                                dspt23.DspIndex = dspIndex3;
                                dspt23.Tag = "限幅器"; dspt23.TagEn = "Limiter"; dspt23.TagTw = "限幅器";
                                ListRow.Add(dspt23);
                                initModule(dspt23, _demoip, i, deviceType);
                                DspParamDic[dspIndex3].FillParams(limit_i23.ToStruct(typeof(tag_limit)));

                                MeterTypeData mtdLimit23 = new MeterTypeData();
                                mtdLimit23.dspIndex = dspIndex3;
                                mtdLimit23.ptype = eproc_type.PROC_LIMIT;
                                mtdLimit23.offset = startOutput3LimiterOffset;
                                mtdLimit23.length = 4;
                                ListMtdLimiter_out3.Add(mtdLimit23);
                                startOutput3LimiterOffset = startOutput3LimiterOffset + mtdLimit23.length;

                                break;
                            case eproc_type.PROC_GEQ:
                                byte[] geq_i23 = new byte[Marshal.SizeOf(typeof(tag_geq))];
                                Array.ConstrainedCopy(common_out3, 0, geq_i23, 0, geq_i23.Length);
                                tag_geq geq_in23 = (tag_geq)DataPack.ToStruct(geq_i23, typeof(tag_geq));
                                switch (geq_in23.nsection)
                                {
                                    case 10:
                                        dspt23.DspType = EnumDspType.GEQ_10;
                                        break;
                                    case 15:
                                        dspt23.DspType = EnumDspType.GEQ_15;
                                        break;
                                    case 31:
                                        dspt23.DspType = EnumDspType.GEQ_31;
                                        break;
                                }
                                dspt23.DspIndex = dspIndex3;
                                ListRow.Add(dspt23);
                                dspt23.Tag = "图示均衡"; dspt23.TagEn = "GEQ"; dspt23.TagTw = "圖形等化器";
                                initModule(dspt23, _demoip, i, deviceType);
                                DspParamDic[dspIndex3].FillParams(geq_in23);

                                break;
                            case eproc_type.PROC_NULL:
                                dspt23.DspType = EnumDspType.NULL;
                                dspt23.DspIndex = dspIndex3;
                                ListRow.Add(dspt23);
                                break;
                            case eproc_type.PROC_EXPANDER:
                                break;
                            case eproc_type.PROC_COMPRESS:
                                break;
                            case eproc_type.PROC_MIXER:
                                break;
                        }
                        #endregion

                        #region  --4

                        // Output position 4 uses the same cases as position 1, with common_out4,
                        // dspIndex4 and ListMtdLimiter_out4.
                        switch ((eproc_type)tagParams.out4[i].proc_type)
                        {
                            // Output position 4 starts at 263 for channel 0 with base 167, and at
                            // 397 on RA408.
                            case eproc_type.PROC_CROSSOVER:
                                byte[] cro_e = new byte[Marshal.SizeOf(typeof(tag_crossover))];
                                Array.ConstrainedCopy(common_out4, 0, cro_e, 0, cro_e.Length);
                                dspt24.DspType = EnumDspType.Crossover28;
                                dspt24.DspIndex = dspIndex4;
                                dspt24.Tag = "分频器"; dspt24.TagEn = "XOver"; dspt24.TagTw = "分頻器";

                                ListRow.Add(dspt24);
                                initModule(dspt24, _demoip, i, deviceType);
                                DspParamDic[dspIndex4].FillParams(cro_e.ToStruct(typeof(tag_crossover)));

                                break;
                            case eproc_type.PROC_EQ:
                                byte[] Equalizer_e = new byte[Marshal.SizeOf(typeof(tag_eq))];
                                Array.ConstrainedCopy(common_out4, 0, Equalizer_e, 0, Equalizer_e.Length);
                                tag_eq eta_e = (tag_eq)DataPack.ToStruct(Equalizer_e, typeof(tag_eq));
                                switch (eta_e.nsection)
                                {
                                    case 5:
                                        dspt24.DspType = EnumDspType.PEQ_5;
                                        break;
                                    case 8:
                                        dspt24.DspType = EnumDspType.PEQ_8;
                                        break;
                                    case 12:
                                        dspt24.DspType = EnumDspType.PEQ_12;
                                        break;
                                }
                                dspt24.DspIndex = dspIndex4;
                                ListRow.Add(dspt24);
                                dspt24.Tag = "参量均衡"; dspt24.TagEn = "PEQ"; dspt24.TagTw = "參數等化";
                                initModule(dspt24, _demoip, i, deviceType);
                                DspParamDic[dspIndex4].FillParams(eta_e);
                                break;
                            case eproc_type.PROC_DELAY:
                                byte[] delay_i24 = new byte[Marshal.SizeOf(typeof(tag_delay))];
                                Array.ConstrainedCopy(common_out4, 0, delay_i24, 0, delay_i24.Length);
                                dspt24.DspType = EnumDspType.DELAY;
                                dspt24.DspIndex = dspIndex4;
                                dspt24.Tag = "延时器"; dspt24.TagEn = "Delay"; dspt24.TagTw = "延時器";
                                ListRow.Add(dspt24);
                                initModule(dspt24, _demoip, i, deviceType);
                                DspParamDic[dspIndex4].FillParams(delay_i24.ToStruct(typeof(tag_delay)));

                                break;
                            // Position-4 limiters form the last limiter group, just before the
                            // output levels.
                            case eproc_type.PROC_LIMIT:
                                byte[] limit_i24 = new byte[Marshal.SizeOf(typeof(tag_limit))];
                                Array.ConstrainedCopy(common_out4, 0, limit_i24, 0, limit_i24.Length);
                                dspt24.DspType = EnumDspType.Limit;
                                dspt24.DspIndex = dspIndex4;
                                dspt24.Tag = "限幅器"; dspt24.TagEn = "Limiter"; dspt24.TagTw = "限幅器";
                                ListRow.Add(dspt24);
                                initModule(dspt24, _demoip, i, deviceType);
                                DspParamDic[dspIndex4].FillParams(limit_i24.ToStruct(typeof(tag_limit)));

                                MeterTypeData mtdLimit24 = new MeterTypeData();
                                mtdLimit24.dspIndex = dspIndex4;
                                mtdLimit24.ptype = eproc_type.PROC_LIMIT;
                                mtdLimit24.offset = startOutput4LimiterOffset;
                                mtdLimit24.length = 4;
                                ListMtdLimiter_out4.Add(mtdLimit24);
                                startOutput4LimiterOffset = startOutput4LimiterOffset + mtdLimit24.length;

                                break;
                            case eproc_type.PROC_GEQ:
                                byte[] geq_i24 = new byte[Marshal.SizeOf(typeof(tag_geq))];
                                Array.ConstrainedCopy(common_out4, 0, geq_i24, 0, geq_i24.Length);
                                tag_geq geq_in24 = (tag_geq)DataPack.ToStruct(geq_i24, typeof(tag_geq));
                                switch (geq_in24.nsection)
                                {
                                    case 10:
                                        dspt24.DspType = EnumDspType.GEQ_10;
                                        break;
                                    case 15:
                                        dspt24.DspType = EnumDspType.GEQ_15;
                                        break;
                                    case 31:
                                        dspt24.DspType = EnumDspType.GEQ_31;
                                        break;
                                }
                                dspt24.DspIndex = dspIndex4;
                                ListRow.Add(dspt24);
                                dspt24.Tag = "图示均衡"; dspt24.TagEn = "GEQ"; dspt24.TagTw = "圖形等化器";
                                initModule(dspt24, _demoip, i, deviceType);
                                DspParamDic[dspIndex4].FillParams(geq_in24);

                                break;
                            // A PROC_NULL in output position 4 still adds its placeholder to the
                            // row.
                            case eproc_type.PROC_NULL:
                                dspt24.DspType = EnumDspType.NULL;
                                dspt24.DspIndex = dspIndex4;
                                ListRow.Add(dspt24);
                                break;
                            case eproc_type.PROC_EXPANDER:
                                break;
                            case eproc_type.PROC_COMPRESS:
                                break;
                            case eproc_type.PROC_MIXER:
                                break;
                        }
                        #endregion

                        // Output rows are appended in channel order, one per output channel.
                        module.ListOutputDspModel.Add(ListRow);
                    }
                    #endregion

                    #region  输出电平
                    // outputMeter is created here, but its offset is set only after all limiter
                    // groups have been placed.
                    MeterTypeData outputMeter = new MeterTypeData();
                    outputMeter.ptype = eproc_type.PROC_OUTPUT;
                    // This is the DspIndex of the last Output module in the module list, or 0 when
                    // there is none.
                    outputMeter.dspIndex = dspIndex_output;

                    // ListLevelData is rebuilt for each preset and lists the level data blocks in
                    // a fixed order. The order is: input levels, position 1 to 5 input meters,
                    // automixer, output position 1 to 4 limiters, then output levels. Every block
                    // starts where the previous one ends, so inserting, removing or reordering a
                    // block shifts every later offset.
                    ListLevelData.Clear();
                    // startOffset is the running end of the layout in bytes. Each group is placed
                    // at its current value and then moves it forward.
                    int startOffset = 0;
                    int startOffsetState = 0;

                    // The input level block is always first, at offset 0.
                    ListLevelData.Add(inputLevelMeter);
                    // Position 1 meters start right after the input levels, at 2 bytes per input.
                    // With 16 inputs they start at byte 32.
                    startOffset = startOffset + 2 * DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM;
                    MeterTypeData mdt;
                    // Moves each position-1 meter from an offset relative to its own group to an
                    // absolute offset in the level data. This works only because MeterTypeData is
                    // a reference type, which the null assignment to mtdTemp below proves. mdt and
                    // mdt_em are the same object, so the shifted offset appears both in
                    // ListLevelData and in ListMtdIn1. If MeterTypeData were a struct, the copy in
                    // mdt would be shifted and the unshifted original would be added, leaving
                    // every block at its group-relative offset.
                    foreach (MeterTypeData mdt_em in ListMtdIn1)
                    {
                        mdt = mdt_em;
                        mdt.offset += startOffset;
                        ListLevelData.Add(mdt_em);
                    }
                    // mtdTemp is reused for every group and only ever holds the last entry of the
                    // group just placed.
                    MeterTypeData mtdTemp = null;
                    // The next group starts where the last rebased entry of this group ends.
                    // Entries were appended in ascending order with no gaps, so the last one marks
                    // the end of the group. An empty group leaves startOffset unchanged, so the
                    // next group starts at the same byte.
                    if (ListMtdIn1.Count > 0)
                    {
                        // Last() on a non-empty list returns the final appended entry, which after
                        // rebasing has the highest offset in its group.
                        mtdTemp = ListMtdIn1.Last();
                        if (mtdTemp != null)
                            startOffset = mtdTemp.offset + mtdTemp.length;

                    }
                    // Position 2 meters start where position 1 ended, or after the input levels if
                    // position 1 has none.
                    foreach (MeterTypeData mdt_Emcl in ListMtdIn2)
                    {
                        // Example: with 16 inputs and one 4-byte compressor in position 1, that
                        // group ends at 36. A position-2 expander at group offset 0 becomes 36,
                        // and the next group starts at 38.
                        mdt = mdt_Emcl;
                        mdt.offset = mdt.offset + startOffset;
                        ListLevelData.Add(mdt_Emcl);
                    }
                    if (ListMtdIn2.Count > 0)
                    {
                        mtdTemp = ListMtdIn2.Last();
                        if (mtdTemp != null)
                            startOffset = mtdTemp.offset + mtdTemp.length;

                    }
                    // Example: 16 inputs and 8 bytes of earlier input meters put a 12-section
                    // position-3 feedback block at 40 and move startOffset to 88.
                    foreach (MeterTypeData mdt_Emeop in ListMtdIn3)
                    {
                        mdt = mdt_Emeop;
                        mdt.offset = mdt.offset + startOffset;
                        ListLevelData.Add(mdt_Emeop);
                    }
                    if (ListMtdIn3.Count > 0)
                    {
                        mtdTemp = ListMtdIn3.Last();
                        if (mtdTemp != null)
                            startOffset = mtdTemp.offset + mtdTemp.length;

                    }
                    // Position-4 meters continue from the end of position 3, or from an earlier
                    // group when position 3 has none.
                    foreach (MeterTypeData mdt_Emode in ListMtdIn4)
                    {
                        mdt = mdt_Emode;
                        mdt.offset = mdt.offset + startOffset;
                        ListLevelData.Add(mdt_Emode);
                    }
                    if (ListMtdIn4.Count > 0)
                    {
                        mtdTemp = ListMtdIn4.Last();
                        if (mtdTemp != null)
                            startOffset = mtdTemp.offset + mtdTemp.length;

                    }
                    // After this group, startOffset marks the end of all input block meters, and
                    // that value becomes the automixer's offset.
                    foreach (MeterTypeData mdt_Emode in ListMtdIn5)
                    {
                        mdt = mdt_Emode;
                        mdt.offset = mdt.offset + startOffset;
                        ListLevelData.Add(mdt_Emode);
                    }
                    if (ListMtdIn5.Count > 0)
                    {
                        mtdTemp = ListMtdIn5.Last();
                        if (mtdTemp != null)
                            startOffset = mtdTemp.offset + mtdTemp.length;

                    }
                    // The entry is added before its offset is known. The assignment on the next
                    // line still reaches the listed object because MeterTypeData is a reference
                    // type.
                    ListLevelData.Add(meterTypeAutomixer);
                    // The automixer block starts right after the last input-position meter. It
                    // starts directly after the input levels when no input block has a meter.
                    meterTypeAutomixer.offset = startOffset;
                    // The automixer block size depends on IsSharingAm, which only the module loop
                    // at the top sets. It is 4 bytes per input for PROC_AUTOMIXER and 6 bytes per
                    // input for the gating automixer. For example, 16 inputs take 64 or 96 bytes.
                    // The module loop must therefore run before this layout pass. When the preset
                    // has no automixer module, IsSharingAm keeps the value from an earlier parse.
                    if (!DSPParamConfigCollection.DicDSPParamConfig[_demoip].IsSharingAm)
                        startOffset = startOffset + 6 * DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM;
                    else
                        startOffset = startOffset + 4 * DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM;
                    // Output limiter meters begin right after the automixer block, position 1
                    // first, each shifted from its group-relative offset like the input groups.
                    foreach (MeterTypeData mdt_Emls in ListMtdLimiter)
                    {
                        // Example: with 16 inputs, no input meters and a gating automixer, the
                        // automixer spans bytes 32 to 127, so the first position-1 limiter lands
                        // at 128.
                        mdt = mdt_Emls;
                        mdt.offset = mdt.offset + startOffset;
                        ListLevelData.Add(mdt_Emls);
                    }
                    if (ListMtdLimiter.Count > 0)
                    {
                        mtdTemp = ListMtdLimiter.Last();
                        if (mtdTemp != null)
                            startOffset = mtdTemp.offset + mtdTemp.length;

                    }


                    // Example: two position-1 limiters move the start of this group 8 bytes
                    // further along.
                    foreach (MeterTypeData mdt_Emls in ListMtdLimiter_out2)
                    {
                        mdt = mdt_Emls;
                        mdt.offset = mdt.offset + startOffset;
                        ListLevelData.Add(mdt_Emls);
                    }
                    if (ListMtdLimiter_out2.Count > 0)
                    {
                        mtdTemp = ListMtdLimiter_out2.Last();
                        if (mtdTemp != null)
                            startOffset = mtdTemp.offset + mtdTemp.length;

                    }


                    // Position-3 limiters continue from the end of position 2, or from an earlier
                    // group when position 2 has none.
                    foreach (MeterTypeData mdt_Emls in ListMtdLimiter_out3)
                    {
                        mdt = mdt_Emls;
                        mdt.offset = mdt.offset + startOffset;
                        ListLevelData.Add(mdt_Emls);
                    }
                    if (ListMtdLimiter_out3.Count > 0)
                    {
                        mtdTemp = ListMtdLimiter_out3.Last();
                        if (mtdTemp != null)
                            startOffset = mtdTemp.offset + mtdTemp.length;

                    }
                    // Position-4 limiters are rebased last, so their end becomes the start of the
                    // output levels.
                    foreach (MeterTypeData mdt_Emls in ListMtdLimiter_out4)
                    {
                        mdt = mdt_Emls;
                        mdt.offset = mdt.offset + startOffset;
                        ListLevelData.Add(mdt_Emls);
                    }
                    if (ListMtdLimiter_out4.Count > 0)
                    {
                        mtdTemp = ListMtdLimiter_out4.Last();
                        if (mtdTemp != null)
                            startOffset = mtdTemp.offset + mtdTemp.length;

                    }
                    // The output levels follow the last limiter. When there are no limiters they
                    // follow the automixer block directly.
                    outputMeter.offset = startOffset;
                    // The output level block is always the last entry in ListLevelData.
                    ListLevelData.Add(outputMeter);
                    // The output levels take 2 bytes per output, so 8 outputs take 16 bytes.
                    startOffset = startOffset + 2 * DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALOUTPUTNUM;


                    // The level buffer is exactly as long as the layout built above. Example: 8
                    // inputs and 8 outputs, compressors in position 1 of inputs 0 and 1, a
                    // 12-section feedback block in position 3 of input 0, a gating automixer and
                    // no limiters. Input levels take bytes 0-15 and the compressors sit at 16 and
                    // 20. The feedback block is at 24 with length 48, the automixer at 72 with
                    // length 48, and the output levels at 120 with length 16, for 136 bytes in
                    // all.
                    TotalLevelData = new byte[startOffset];
                    // Unlike TotalLevelData, this buffer is recreated on each successful parse
                    // with a fixed length that does not depend on channel counts or on the layout.
                    TotalStateData = new byte[142];

                    #endregion
                }
                catch (Exception)
                {
                    // Any exception outside the input loop lands here. It shows the preset-error
                    // message with a close button and stops. Dictionaries and lists keep whatever
                    // was built before the throw.
                    MessageEventArgs msg = new MessageEventArgs();
                    // The message kind and button style are fixed. The same text is sent for every
                    // kind of failure, so neither the exception nor the channel involved is
                    // reported.
                    msg.messageType = EnumMessageType.QUESTION;
                    msg.buttonStyle = EnumButtonStyle.OK;
                    msg.msg = "预设参数错误";
                    // If this lookup or MsgNotify throws, the new exception leaves the catch, and
                    // the finally still runs before it leaves the method.
                    HelperCollection.DicMsgManager[_demoip].MsgNotify(msg);
                    // This return does not skip the finally block, so observers are still
                    // notified.
                    return;
                }
            }
            finally
            {
                // Runs on every exit from the method. After the early return for a missing module
                // configuration, DspParamDic and the lists still hold the previous preset. After a
                // preset error they hold whatever was built before the throw.
                ParamManagerCollection.DicParamManager[_demoip].InitNotifyValue();

                //讲算法参数通知界面
                HelperCollection.DicMsgManager[_demoip].NotifyParamSetted();

                // The group notification is sent last, after InitNotifyValue and the parameter
                // notification, on every exit.
                HelperCollection.DicMsgManager[_demoip].NotifyMsg_GroupSetted();
            }

        }
        #endregion
    }
}
