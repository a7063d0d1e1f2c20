/*
 * Converts between the device's module parameters and whole-device settings images, and runs
 * preset loading and scene upload. compileData_44d walks the 44DA module configuration, has each
 * module's parameter object fill its protocol struct, packs those into a tag_setup and closes it
 * with a CRC-32; openFile goes the other way, reading a preset file into the stored image for the
 * current device type and reparsing it. uploadFile lets the user pick a scene preset for
 * UploadingFile, and _uploadTimer_Elapsed counts down, then retries LeadingIn or reports a
 * timeout. All of them reach shared state through _demoip in the global parameter, module and
 * message dictionaries.
 */
using System;
using System.Windows;
using System.IO;

using SimpleMvvmToolkit;

using DSP.Config;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using System.Runtime.InteropServices;
using System.Timers;

namespace DSP.ViewModels
{
    public partial class MainViewModels : ViewModelBase<MainViewModels>
    {
        #region 公共方法

        /// <summary>
        /// Builds the full settings image for a 44DA device from the current module parameters and
        /// stamps it with a CRC-32 over its marshalled bytes. The result is a value copy; the
        /// stored TagSetup_44DA is not changed here.
        /// </summary>
        public DSP.Protocol.DataStructs_44DA.tag_setup compileData_44d()
        {
            // Any block that no module fills below keeps the value this constructor gives it; a
            // configuration with no AEC2 module returns aec2 as constructed, and input or output
            // slots past a channel's modules stay as constructed too.
            DSP.Protocol.DataStructs_44DA.tag_setup _tagSetup = new DSP.Protocol.DataStructs_44DA.tag_setup(0);
            _tagSetup.crc = 0;

            // The indexer throws if the device address has no entry; the null check only covers an
            // entry stored as null, in which case an image with crc 0 and default fields is
            // returned.
            DspModuleConfig _currentModuleConfig = DSPParamConfigCollection.DicModuleConfig[this._demoip];
            if (_currentModuleConfig == null)
                return _tagSetup;

            // Single-instance blocks are filled from the module list. If two modules map to the
            // same block, the later one in the list wins.
            foreach (DspModule dM in _currentModuleConfig.ListDspModel)
            {
                // DspIndex is the key into the device's DspParamDic. A missing key, or in the
                // non-mixer cases a parameter object that is not a NotifyData, throws from this
                // loop; it has no try around it, so the exception leaves compileData_44d and no
                // image is returned.
                switch (dM.DspType)
                {
                    // AUTOMIXER and MICMIX both write the single automixer block, so a
                    // configuration holding both keeps the block from the later one in
                    // ListDspModel, provided that one's parameter object is an AutoMixer.
                    case EnumDspType.AUTOMIXER:
                    case EnumDspType.MICMIX:

                        // The mixer is packed through SharingMixer's struct and reread as
                        // tag_automixer, so both layouts must keep the same byte size and order. A
                        // module that is not an AutoMixer leaves automixer at its default.
                        AutoMixer aM = ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex] as AutoMixer;
                        if (aM != null)
                        {
                            // AmData must be a SharingMixer: the inner as-cast otherwise gives
                            // null and the FillAudioStruct call throws, a case the null check on
                            // aM above does not cover. ToBytes marshals the filled struct to its
                            // raw byte layout.
                            byte[] bM = DataPack.ToBytes((aM.AmData as SharingMixer).FillAudioStruct());
                            // ToStruct reads those same bytes back as tag_automixer, converting
                            // one struct type to the other without a field-by-field copy.
                            _tagSetup.automixer = DataPack.ToStruct<DSP.Protocol.DataStructs_44DA.tag_automixer>(bM);

                        }
                        // A parameter object that is not an AutoMixer only skips the assignment;
                        // the loop goes on with the next module.
                        break;

                    // The parameter object is cast to NotifyData and the struct from
                    // FillAudioStruct is cast to tag_input; if the module's parameter object
                    // builds a different struct, that cast throws, so each DspType here must be
                    // backed by a parameter class that produces the matching 44DA struct.
                    case EnumDspType.INPUT: _tagSetup.input = (DSP.Protocol.DataStructs_44DA.tag_input)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex]).FillAudioStruct()
                        ; break;

                    // OUTPUT fills the single output block, which is separate from the per-channel
                    // out1 to out4 module slots packed further down.
                    case EnumDspType.OUTPUT: _tagSetup.output = (DSP.Protocol.DataStructs_44DA.tag_output)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex]).FillAudioStruct()
                        ; break;
                    // MIXER fills mainmixer, a block apart from automixer, so one configuration
                    // can carry a MIXER module and an automixer module together.
                    case EnumDspType.MIXER: _tagSetup.mainmixer = (DSP.Protocol.DataStructs_44DA.tag_mixer)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex]).FillAudioStruct()
                        ; break;
                    // systemSetting is rebuilt from its module like the other blocks, unlike
                    // group, which is copied from the stored image after the channel loops.
                    case EnumDspType.SYSTEMSETTING: _tagSetup.systemSetting = (DSP.Protocol.DataStructs_44DA.tag_systemSetting)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex]).FillAudioStruct()
                        ; break;
                    case EnumDspType.AEC:
                        // AEC and AEC2 build the same tag_aec layout but fill aec1 and aec2, so
                        // which block a module lands in depends only on its DspType, not on where
                        // it sits in the list.
                        _tagSetup.aec1 = (DSP.Protocol.DataStructs_44DA.tag_aec)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex]).FillAudioStruct();
                        break;
                    case EnumDspType.AEC2:
                        _tagSetup.aec2 = (DSP.Protocol.DataStructs_44DA.tag_aec)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex]).FillAudioStruct()
                      ; break;
                    case EnumDspType.AECSELECTOR: _tagSetup.aec_selector = (DSP.Protocol.DataStructs_44DA.tag_aec_selector)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex]).FillAudioStruct(); break;

                    // The noise canceller reuses the tag_aec layout and the ANS selector reuses
                    // tag_aec_selector.
                    case EnumDspType.ANS1:

                        _tagSetup.ans = (DSP.Protocol.DataStructs_44DA.tag_aec)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex]).FillAudioStruct()
                       ; break;

                    case EnumDspType.ANSSELECTOR: _tagSetup.ans_selector = (DSP.Protocol.DataStructs_44DA.tag_aec_selector)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dM.DspIndex]).FillAudioStruct(); break;

                }
            }
            // Any failure while packing inputs is swallowed; the image is still checksummed and
            // returned with whatever slots were filled before the failure.
            try
            {
                #region 输入通道

                // ch serves both as the position in ListInputDspModel and as the index into in1 to
                // in5, so the configuration must not list more input channels than those arrays
                // hold; a larger ch throws inside this try and stops input packing for that
                // channel and every later one.
                for (int ch = 0; ch < _currentModuleConfig.ListInputDspModel.Count; ch++)
                {
                    // i gives the slot for each module in order. For a channel list [EQ1,
                    // COMPRESS, DELAY], i runs 0, 1, 2 and the channel gets in1 with proc_type 2,
                    // in2 with proc_type 4 and in3 with proc_type 7, while in4 and in5 keep the
                    // values the tag_setup constructor gave them.
                    int i = 0;

                    // A null module list for a channel throws here, inside the try, which leaves
                    // this and all later input channels unbuilt.
                    foreach (DspModule dO in _currentModuleConfig.ListInputDspModel[ch])
                    {

                        // Only the first five modules of an input channel fit the image, in slots
                        // in1 to in5 by position in the list; a sixth or later module is counted
                        // but dropped. The slot comes from list order, not from the module type,
                        // so reordering ListInputDspModel moves modules between slots.
                        if (i < 5)
                        {
                            // Each typed case first packs the module's struct to bytes, then
                            // writes it into the slot chosen by i, so supporting another module
                            // type means adding one such case with all five slots.
                            switch (dO.DspType)
                            {
                                case EnumDspType.EXPANDER:
                                    byte[] b2 = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_expander)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    // This inner switch has cases for 0 to 4 only, matching the i
                                    // < 5 guard; a sixth slot would need a wider guard, a matching
                                    // case in every module type and a matching field in tag_setup.
                                    switch (i)
                                    {
                                        // Each slot gets a fresh tag_module before the copy, so
                                        // bytes left over from a longer earlier module cannot
                                        // remain in common. ConstrainedCopy throws if the packed
                                        // module is larger than common, and that throw is
                                        // swallowed by the catch around the input loop, leaving
                                        // the rest of the inputs unbuilt.
                                        case 0: _tagSetup.in1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);

                                            Array.ConstrainedCopy(b2, 0, _tagSetup.in1[ch].common, 0, b2.Length);
                                            // proc_type tells the device how to read common: 3
                                            // marks an expander here, 4 a compressor, 13 AGC, 2
                                            // EQ, 11 feedback, 7 delay and 0 an empty slot. These
                                            // values must match between the input and output
                                            // paths, which share 2 for EQ and 7 for delay.
                                            _tagSetup.in1[ch].proc_type = 3;
                                            break;
                                        // The second module in the channel lands in in2 whatever
                                        // its type; a channel that starts with a delay and then an
                                        // expander gets the delay in in1 and the expander here.
                                        case 1: _tagSetup.in2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b2, 0, _tagSetup.in2[ch].common, 0, b2.Length);
                                            _tagSetup.in2[ch].proc_type = 3;
                                          
                                            break;
                                        case 2: _tagSetup.in3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b2, 0, _tagSetup.in3[ch].common, 0, b2.Length);
                                            _tagSetup.in3[ch].proc_type = 3;
                                          
                                            break;
                                        case 3: _tagSetup.in4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b2, 0, _tagSetup.in4[ch].common, 0, b2.Length);
                                            _tagSetup.in4[ch].proc_type = 3;
                                          
                                            break;
                                        case 4: _tagSetup.in5[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b2, 0, _tagSetup.in5[ch].common, 0, b2.Length);
                                            _tagSetup.in5[ch].proc_type = 3;
                                           
                                            break;
                                    }
                                    break;

                                case EnumDspType.COMPRESS:
                                    // A compressor follows the same slot rules as the expander
                                    // above; only the packed struct, tag_compress, and the
                                    // proc_type written with it differ.
                                    byte[] b3 = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_compress)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    switch (i)
                                    {
                                        case 0: _tagSetup.in1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b3, 0, _tagSetup.in1[ch].common, 0, b3.Length);
                                            _tagSetup.in1[ch].proc_type = 4;
                                       
                                            break;
                                        case 1: _tagSetup.in2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b3, 0, _tagSetup.in2[ch].common, 0, b3.Length);
                                            _tagSetup.in2[ch].proc_type = 4;
                                          
                                            break;
                                        case 2: _tagSetup.in3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b3, 0, _tagSetup.in3[ch].common, 0, b3.Length);
                                            _tagSetup.in3[ch].proc_type = 4;
                                           
                                            break;
                                        case 3: _tagSetup.in4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b3, 0, _tagSetup.in4[ch].common, 0, b3.Length);
                                            _tagSetup.in4[ch].proc_type = 4;
                                           
                                            break;
                                        case 4: _tagSetup.in5[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b3, 0, _tagSetup.in5[ch].common, 0, b3.Length);
                                            _tagSetup.in5[ch].proc_type = 4;
                                          
                                            break;
                                    }
                                    break;

                                case EnumDspType.AGC:
                                    // AGC packs tag_agc. Each case declares its own byte array, so
                                    // the bytes copied for this module never come from a module
                                    // packed earlier in the same channel.
                                    byte[] b4 = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_agc)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    switch (i)
                                    {
                                        case 0: _tagSetup.in1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b4, 0, _tagSetup.in1[ch].common, 0, b4.Length);
                                            _tagSetup.in1[ch].proc_type = 13;

                                            break;
                                        case 1: _tagSetup.in2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b4, 0, _tagSetup.in2[ch].common, 0, b4.Length);
                                            _tagSetup.in2[ch].proc_type = 13;

                                            break;
                                        case 2: _tagSetup.in3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b4, 0, _tagSetup.in3[ch].common, 0, b4.Length);
                                            _tagSetup.in3[ch].proc_type = 13;

                                            break;
                                        case 3: _tagSetup.in4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b4, 0, _tagSetup.in4[ch].common, 0, b4.Length);
                                            _tagSetup.in4[ch].proc_type = 13;

                                            break;
                                        case 4: _tagSetup.in5[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b4, 0, _tagSetup.in5[ch].common, 0, b4.Length);
                                            _tagSetup.in5[ch].proc_type = 13;

                                            break;
                                    }
                                    break;

                                // All three EQ module types pack the same tag_eq layout and write
                                // proc_type 2, so the image does not tell EQ1, EQ2 and EQ3 apart;
                                // in the device image an EQ is told apart only by the slot it
                                // lands in.
                                case EnumDspType.EQ1:
                                case EnumDspType.EQ2:
                                case EnumDspType.EQ3:
                                    byte[] b5 = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_eq)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    switch (i)
                                    {
                                        case 0: _tagSetup.in1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b5, 0, _tagSetup.in1[ch].common, 0, b5.Length);
                                            _tagSetup.in1[ch].proc_type = 2;
                                           
                                            break;
                                        case 1: _tagSetup.in2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b5, 0, _tagSetup.in2[ch].common, 0, b5.Length);
                                            _tagSetup.in2[ch].proc_type = 2;
                                          
                                            break;
                                        case 2: _tagSetup.in3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b5, 0, _tagSetup.in3[ch].common, 0, b5.Length);
                                            _tagSetup.in3[ch].proc_type = 2;
                                           
                                            break;
                                        case 3: _tagSetup.in4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b5, 0, _tagSetup.in4[ch].common, 0, b5.Length);
                                            _tagSetup.in4[ch].proc_type = 2;
                                            
                                            
                                            break;
                                        case 4: _tagSetup.in5[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b5, 0, _tagSetup.in5[ch].common, 0, b5.Length);
                                            _tagSetup.in5[ch].proc_type = 2;
                                           
                                            break;
                                    }
                                    break;

                                // FEEDBACK1 to FEEDBACK3 likewise share tag_feedback and proc_type
                                // 11, and differ in the image only by slot position.
                                case EnumDspType.FEEDBACK1:
                                case EnumDspType.FEEDBACK2:
                                case EnumDspType.FEEDBACK3:

                                    byte[] b6 = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_feedback)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    switch (i)
                                    {
                                        case 0: _tagSetup.in1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b6, 0, _tagSetup.in1[ch].common, 0, b6.Length);
                                            _tagSetup.in1[ch].proc_type = 11;
                                          
                                            break;
                                        case 1: _tagSetup.in2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b6, 0, _tagSetup.in2[ch].common, 0, b6.Length);
                                            _tagSetup.in2[ch].proc_type = 11;
                                            
                                            break;
                                        case 2: _tagSetup.in3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b6, 0, _tagSetup.in3[ch].common, 0, b6.Length);
                                            _tagSetup.in3[ch].proc_type = 11;
                                            
                                            break;
                                        case 3: _tagSetup.in4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b6, 0, _tagSetup.in4[ch].common, 0, b6.Length);
                                            _tagSetup.in4[ch].proc_type = 11;
                                            
                                            break;
                                        case 4: _tagSetup.in5[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b6, 0, _tagSetup.in5[ch].common, 0, b6.Length);
                                            _tagSetup.in5[ch].proc_type = 11;
                                            
                                            break;
                                    }
                                    break;
                                // A delay packs tag_delay, the same struct the output path packs
                                // in its DELAY case, so a delay's common bytes have one layout on
                                // inputs and outputs.
                                case EnumDspType.DELAY:
                                    byte[] b7 = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_delay)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    switch (i)
                                    {
                                        case 0: _tagSetup.in1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b7, 0, _tagSetup.in1[ch].common, 0, b7.Length);
                                            _tagSetup.in1[ch].proc_type = 7;
                                            
                                            break;
                                        case 1: _tagSetup.in2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b7, 0, _tagSetup.in2[ch].common, 0, b7.Length);
                                            _tagSetup.in2[ch].proc_type = 7;
                                            
                                            break;
                                        case 2: _tagSetup.in3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b7, 0, _tagSetup.in3[ch].common, 0, b7.Length);
                                            _tagSetup.in3[ch].proc_type = 7;
                                            
                                            break;
                                        case 3: _tagSetup.in4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b7, 0, _tagSetup.in4[ch].common, 0, b7.Length);
                                            _tagSetup.in4[ch].proc_type = 7;
                                            
                                            break;
                                        case 4: _tagSetup.in5[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b7, 0, _tagSetup.in5[ch].common, 0, b7.Length);
                                            _tagSetup.in5[ch].proc_type = 7;
                                           
                                            break;
                                    }
                                    break;

                                // An unknown module type still takes its slot, written as an empty
                                // module with proc_type 0, so later modules keep their positions.
                                default:
                                    // An unknown module placed sixth or later is not written at
                                    // all, since the i < 5 guard is checked before this switch.
                                    switch (i)
                                    {
                                        case 0: _tagSetup.in1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            _tagSetup.in1[ch].proc_type = 0;
                                          
                                            break;
                                        case 1: _tagSetup.in2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            _tagSetup.in2[ch].proc_type = 0;
                                          
                                            break;
                                        case 2: _tagSetup.in3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            _tagSetup.in3[ch].proc_type = 0;
                                          
                                            break;
                                        case 3: _tagSetup.in4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            _tagSetup.in4[ch].proc_type = 0;
                                           
                                            break;
                                        case 4: _tagSetup.in5[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            _tagSetup.in5[ch].proc_type = 0;
                                          
                                            break;
                                    }
                                    break;
                            }
                        }
                        // i is advanced after every module, including those past the fifth, so
                        // when the foreach ends i equals the number of modules in the channel, not
                        // the number of slots filled.
                        i++;

                    }

                }
                #endregion
            }
            catch (Exception e)
            {
            }

            // Outputs are packed in their own try so an input failure does not stop the outputs
            // from being built, and the other way round.
            try
            {
                #region 输出通道
                // The output loop takes its own count, ListOutputDspModel.Count, independent of
                // the input channel count; ch again doubles as the index into out1 to out4, with
                // the same limit as on inputs.
                for (int ch = 0; ch < _currentModuleConfig.ListOutputDspModel.Count; ch++)
                {
                    // For an output channel [CROSSOVER, EQ2, LIMIT, DELAY, EQ1], i runs 0 to 4:
                    // out1 to out4 get proc_type 8, 2, 5 and 7, and the trailing EQ1, reached with
                    // i at 4, is counted and dropped.
                    int i = 0;
                    // A null module list for an output channel throws inside this try and ends
                    // output packing for that channel and every later one.
                    foreach (DspModule dO in _currentModuleConfig.ListOutputDspModel[ch])
                    {
                        // Outputs have four slots, out1 to out4; modules from the fifth on are
                        // counted and dropped, and the slot again follows list order.
                        if (i < 4)
                        {
                            // b is set again by each typed case; the default case never reads it.
                            byte[] b = default(byte[]);
                            // Only crossover, EQ, delay and limiter modules are packed on outputs;
                            // an expander, compressor, AGC or feedback module listed on an output
                            // channel reaches the default case and is sent as an empty slot with
                            // proc_type 0.
                            switch (dO.DspType)
                            {
                                case EnumDspType.CROSSOVER:
                                    b = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_crossover)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    switch (i)
                                    {
                                        case 0: _tagSetup.out1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out1[ch].common, 0, b.Length);
                                            // 8 is written for a crossover; only the output path
                                            // writes it.
                                            _tagSetup.out1[ch].proc_type = 8;
                                           
                                            break;
                                        case 1: _tagSetup.out2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out2[ch].common, 0, b.Length);
                                            _tagSetup.out2[ch].proc_type = 8;
                                          
                                            break;
                                        case 2: _tagSetup.out3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out3[ch].common, 0, b.Length);
                                            _tagSetup.out3[ch].proc_type = 8;
                                           
                                            break;
                                        case 3: _tagSetup.out4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out4[ch].common, 0, b.Length);
                                            _tagSetup.out4[ch].proc_type = 8;
                                           
                                            break;
                                    }
                                    break;
                                case EnumDspType.EQ1:
                                case EnumDspType.EQ2:
                                case EnumDspType.EQ3:
                                    b = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_eq)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    switch (i)
                                    {
                                        case 0: _tagSetup.out1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out1[ch].common, 0, b.Length);
                                            _tagSetup.out1[ch].proc_type = 2;
                                           
                                            break;
                                        case 1: _tagSetup.out2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out2[ch].common, 0, b.Length);
                                            _tagSetup.out2[ch].proc_type = 2;
                                          
                                            break;
                                        case 2: _tagSetup.out3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out3[ch].common, 0, b.Length);
                                            _tagSetup.out3[ch].proc_type = 2;
                                           
                                            break;
                                        case 3: _tagSetup.out4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out4[ch].common, 0, b.Length);
                                            _tagSetup.out4[ch].proc_type = 2;
                                            
                                            break;
                                    }
                                    break;

                                case EnumDspType.DELAY:
                                    b = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_delay)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    switch (i)
                                    {
                                        case 0: _tagSetup.out1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out1[ch].common, 0, b.Length);
                                            _tagSetup.out1[ch].proc_type = 7;
                                            
                                            break;
                                        case 1: _tagSetup.out2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out2[ch].common, 0, b.Length);
                                            _tagSetup.out2[ch].proc_type = 7;
                                           
                                            break;
                                        case 2: _tagSetup.out3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out3[ch].common, 0, b.Length);
                                            _tagSetup.out3[ch].proc_type = 7;
                                            
                                            break;
                                        case 3: _tagSetup.out4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out4[ch].common, 0, b.Length);
                                            _tagSetup.out4[ch].proc_type = 7;
                                            
                                            break;
                                    }
                                    break;
                                case EnumDspType.LIMIT:
                                    b = DataPack.ToBytes((DSP.Protocol.DataStructs_44DA.tag_limit)((NotifyData)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dO.DspIndex]).FillAudioStruct());
                                    switch (i)
                                    {
                                        case 0: _tagSetup.out1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out1[ch].common, 0, b.Length);
                                            // 5 is written for a limiter, which, like the
                                            // crossover, only the output path packs.
                                            _tagSetup.out1[ch].proc_type = 5;

                                            break;
                                        case 1: _tagSetup.out2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out2[ch].common, 0, b.Length);
                                            _tagSetup.out2[ch].proc_type = 5;

                                            break;
                                        case 2: _tagSetup.out3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out3[ch].common, 0, b.Length);
                                            _tagSetup.out3[ch].proc_type = 5;

                                            break;
                                        case 3: _tagSetup.out4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            Array.ConstrainedCopy(b, 0, _tagSetup.out4[ch].common, 0, b.Length);
                                            _tagSetup.out4[ch].proc_type = 5;

                                            break;
                                    }
                                    break;


                                // An unhandled type gets a fresh empty module with proc_type 0, so
                                // later modules on the output channel keep their slot positions.
                                default:
                                    switch (i)
                                    {
                                        case 0: _tagSetup.out1[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            _tagSetup.out1[ch].proc_type = 0;
                                            break;
                                        case 1: _tagSetup.out2[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            _tagSetup.out2[ch].proc_type = 0;
                                            break;
                                        case 2: _tagSetup.out3[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            _tagSetup.out3[ch].proc_type = 0;
                                            break;
                                        case 3: _tagSetup.out4[ch] = new DSP.Protocol.DataStructs_44DA.tag_module(0);
                                            _tagSetup.out4[ch].proc_type = 0;
                                            break;
                                    }

                                    break;
                            }
                        }
                        // As on inputs, i advances for every module, so it ends equal to the
                        // channel's module count.
                        i++;
                    }
                }
                #endregion

            }
            catch (Exception e)
            {
            }

            // The group block is not rebuilt from the modules; it is carried over from the image
            // last held for this device, so group settings survive a rebuild unchanged.
            _tagSetup.group = ((DSP.Protocol.DataStructs_44DA.tag_setup)ParamManagerCollection.DicParamManager[this._demoip].TagSetup_44DA).group;
            
            // The checksum covers the whole struct image, so every field including group must be
            // filled before this call; crc was set to 0 at the top, so the image is hashed with a
            // zeroed crc field and a reader must zero it the same way before checking. Any field
            // written after this line would not be covered by the checksum.
            _tagSetup.crc = CRC.ssh_crc32(DataPack.ToBytes(_tagSetup), Marshal.SizeOf(typeof(DSP.Protocol.DataStructs_44DA.tag_setup)));

            // If input or output packing stopped early, the CRC above still matches the partial
            // image returned here, so the checksum alone does not show that every channel was
            // built.
            return _tagSetup;
        }

        #endregion

        #region 事件

        /// <summary>
        /// The command is created on first access and then cached in openFileCmd; the private
        /// setter can replace it, and setting it to null makes the next get build a new command
        /// around openFile.
        /// </summary>
        public DelegateCommand OpenFileCmd
        {
            get { return (openFileCmd) ?? (openFileCmd = new DelegateCommand(openFile)); }
            private set { this.openFileCmd = value; }
        }

        /// <summary>
        /// Loads a preset file into the in-memory image for the current device type and reparses it
        /// into the module parameters. Nothing is sent to the device here. A read or layout failure
        /// shows the invalid-preset warning.
        /// </summary>
        private void openFile()
        {
            // Presets are loaded only while InverseDeviceOnline is true.
            if (!InverseDeviceOnline)
                return;

            // This try covers the dialog, the read and the parse. A missing tip_dspFile resource
            // makes TryFindResource return null and ToString throw, so that case also ends in the
            // invalid-preset warning rather than an unhandled exception.
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();

                // The localized text and PresetFileExt together must form a valid WinForms filter
                // of description and pattern parts, since the Filter setter throws
                // ArgumentException for a malformed string.
                openFileDialog.Filter = Application.Current.TryFindResource("tip_dspFile").ToString() + ConfigHelper.PresetFileExt;
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    using (FileStream stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                    {
                        // The buffer takes the whole file; its length, not the device type, sets
                        // how many bytes reach ToStruct.
                        byte[] _bRead = new byte[stream.Length];

                        // A single Read is trusted to fill the buffer. A file shorter than the
                        // struct is expected to fail in ToStruct and reach the warning below.
                        stream.Read(_bRead, 0, _bRead.Length);

                        // _deviceType alone picks the layout the bytes are read as; no type marker
                        // or CRC is checked here, so a preset saved from another device type is
                        // read with this device's layout.
                        switch (_deviceType)
                        {
                            // DSP_4MIC, DSP_6MIC and DSP_4REF share the DataStructs layout kept in
                            // TagSetup_Normal.
                            case Config.EnumDeviceType.DSP_4MIC:
                            case Config.EnumDeviceType.DSP_6MIC:
                            case Config.EnumDeviceType.DSP_4REF:
                                // The stored image is replaced before AnalysisTop runs, so if
                                // AnalysisTop throws, the new image stays stored and the warning
                                // is still shown.
                                ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal = (DSP.Protocol.DataStructs.tag_setup)(DataPack.ToStruct(_bRead, typeof(DSP.Protocol.DataStructs.tag_setup)));

                                ParamManagerCollection.DicParamManager[_demoip].AnalysisTop(null, ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal, _deviceType);
                                break;
                            case Config.EnumDeviceType.DSP_4AEC:
                                ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec = (DSP.Protocol.DataStructs_4aec.tag_setup)(DataPack.ToStruct(_bRead, typeof(DSP.Protocol.DataStructs_4aec.tag_setup)));

                                ParamManagerCollection.DicParamManager[_demoip].AnalysisTop(null, ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec, _deviceType);
                                break;
                            case Config.EnumDeviceType.DSP_44DA:
                                // TagSetup_44DA is the image compileData_44d copies its group
                                // block from, so loading a 44DA preset also sets the group
                                // settings that the next compile carries over.
                                ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA = (DSP.Protocol.DataStructs_44DA.tag_setup)(DataPack.ToStruct(_bRead, typeof(DSP.Protocol.DataStructs_44DA.tag_setup)));

                                ParamManagerCollection.DicParamManager[_demoip].AnalysisTop(null, ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA, _deviceType);
                                break;

                            case Config.EnumDeviceType.DSP_64D:
                                ParamManagerCollection.DicParamManager[_demoip].TagSetup_64D = (DSP.Protocol.DataStructs_64D.tag_setup)(DataPack.ToStruct(_bRead, typeof(DSP.Protocol.DataStructs_64D.tag_setup)));

                                ParamManagerCollection.DicParamManager[_demoip].AnalysisTop(null, ParamManagerCollection.DicParamManager[_demoip].TagSetup_64D, _deviceType);
                                break;

                            // 86U and 66U presets are read but ignored, with no warning.
                            case Config.EnumDeviceType.DSP_86U:

                                break;
                            case Config.EnumDeviceType.DSP_66U:

                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception itself is neither shown nor logged; the user sees only the
                // localized warning, sent through the message manager for this device address.
                MessageEventArgs msg = new MessageEventArgs();
                msg.msg = Application.Current.TryFindResource("tip_validPresetData").ToString();
                msg.buttonStyle = EnumButtonStyle.OK;
                msg.messageType = EnumMessageType.WARNING;
                HelperCollection.DicMsgManager[_demoip].MsgNotify(msg);
            }
        }

        /// <summary>
        /// Lets the user pick a preset file for scene senceIndex and starts the upload. The dialog
        /// runs on the UI dispatcher so this can be called from a non-UI thread.
        /// </summary>
        private void uploadFile(int senceIndex)
        {
            // Nothing is shown when the device entry for _demoip is null.
            if (DevManager.Demos[_demoip] == null)
                return;

            // BeginInvoke queues the work and returns at once, so uploadFile returns before the
            // user picks a file and its caller cannot tell whether an upload was started or
            // cancelled.
            Application.Current.Dispatcher.BeginInvoke(new Action(
                   () =>
                   {
                       DispatcherHelper.DoEvents();
                       System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();

                       openFileDialog.Filter = Application.Current.TryFindResource("tip_dspFile").ToString() + ConfigHelper.PresetFileExt;
                       // The title shows the scene as one-based, so index 0 reads as scene 1.
                       openFileDialog.Title = Application.Current.TryFindResource("tip_selectPresetFileToDevice").ToString() + (senceIndex+1).ToString();
                       // Cancelling the dialog ends the action with nothing changed; _bRead keeps
                       // whatever bytes it held.
                       if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                       {
                           // The cached file buffer is cleared so UploadingFile reads the newly
                           // chosen file rather than bytes from the last upload.
                           _bRead = null;
                           // senceIndex is passed on unchanged and zero-based; only the dialog
                           // title adds one.
                           UploadingFile(openFileDialog.FileName, senceIndex);
                       }
                   }
             ));
        }

        /// <summary>
        /// Upload watchdog. Each tick first uses up _tickUploadCount; once it reaches 0 the timer
        /// stops and the counter resets to 4 for the next run.
        /// </summary>
        private void _uploadTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // After a reset to 4, ticks one to four count it down to 0 and the fifth tick takes
            // the else branch, so a retry or timeout comes after five elapsed intervals of this
            // timer.
            if (this._tickUploadCount > 0)
            {
                this._tickUploadCount--;
            }
            else
            {

                // The timer stays stopped after this point and runs again only if some other call
                // starts it.
                this._uploadTimer.Stop();
                // The counter is reset before the retry decision, so a retried LeadingIn that
                // restarts the timer gets the full five ticks again.
                this._tickUploadCount = 4;
                // An upload is retried only while dataList is set and fewer than 2 retries have
                // been made. After that, the progress panel hides and a timeout is reported.
                // _resendUpload is not reset here, so the limit counts across runs until some
                // other code clears it.
                if (dataList != null && this._resendUpload<2)
                {
                    this._resendUpload++;
                    // With _resendUpload at 0 and dataList set, the first two expiries call
                    // LeadingIn with _resendIndex and raise the count to 1 and then 2; the third
                    // expiry hides the progress panel and reports the timeout.
                    this.LeadingIn(this._resendIndex);
                }
                else
                {
                    // The panel is hidden before RaiseUploadTimeOut runs, so anything reacting to
                    // the timeout already finds ProcParamImportingVisibility set to Hidden.
                    this.ProcParamImportingVisibility = Visibility.Hidden;
                    HelperCollection.DicMsgManager[_demoip].RaiseUploadTimeOut();
                }
            }
        }
        #endregion





    }
}
