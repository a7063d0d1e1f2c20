/*
 * Saves the setup of the device selected by _demoip to a preset file, and builds the binary setup
 * records that such a file holds. saveFile asks for a path and checks its extension. It then lets
 * the parameter manager compile, picks a compile routine by _deviceType, stores the result back in
 * the manager and writes its marshalled bytes. compileData_64d fills a DataStructs_64D.tag_setup
 * by walking the module configuration and asking each module's parameter object for its struct,
 * then seals it with a CRC-32. dsp2todsp1 copies the manager's DataStructs.tag_setup field by
 * field into the DataStructs_normal layout, and every path reads the per-IP dictionaries keyed by
 * _demoip.
 */
using System;
using DSP.Models;
using static DSP.Protocol.DataStructs_64D;
using SimpleMvvmToolkit;
using SimpleMvvmToolkit.ModelExtensions;
using DSP.Config;
using System.Windows;
using System.Runtime.InteropServices;
using System.IO;
using DSP.Protocol;
using DSP.Common;
using static DSP.Protocol.DataStructs;
using static DSP.Protocol.DataStructs_44DA;
using static DSP.Protocol.DataStructs_4aec;
using static DSP.Protocol.DataStructs_normal;
using DataStructs = DSP.Protocol.DataStructs;
using DataStructs_44DA = DSP.Protocol.DataStructs_44DA;
using DataStructs_4aec = DSP.Protocol.DataStructs_4aec;
using DataStructs_64D = DSP.Protocol.DataStructs_64D;
using DataStructs_normal = DSP.Protocol.DataStructs_normal;

namespace DSP.ViewModels
{
    public partial class MainViewModels : ViewModelBase<MainViewModels>
    {
        /// <summary>
        /// 发送情景
        /// </summary>
        /// <param name="index"></param>
        public void UploadSence(int index)
        {
            // A null device entry for _demoip or a negative scene index makes the call do nothing;
            // otherwise the index is passed to uploadFile unchanged.
            if (DevManager.Demos[_demoip]==null)
                return;
            if (index < 0)
                return;
            uploadFile(index);
        }

        /// <summary>
        /// 保存情景
        /// </summary>
        public DelegateCommand SaveFileCmd
        {
            // The action is chosen once, on the first read: with _demoip null the command runs
            // saveTagFile, otherwise saveFile. The cached command keeps that choice even if
            // _demoip changes later. The cast to Action gives the two method groups a common type
            // for the conditional expression.
            get { return saveFileCmd ?? (saveFileCmd = new DelegateCommand(_demoip == null ? (Action)saveTagFile : saveFile)); }
            // Lets code in this class replace the cached command, which then bypasses the choice
            // made in the getter.
            private set { this.saveFileCmd = value; }
        }

        /// <summary>
        /// 保存情景
        /// </summary>
        private void saveFile()
        {
            // The flag stays raised while the setup is compiled and written, and is lowered again
            // on the way out: after the write attempt, a refused extension or a cancelled dialog.
            MyConvert.Module = true;
            // The filter is a resource text with PresetFileExt appended directly, with nothing in
            // between, so any separator or pattern syntax the filter format needs must come from
            // the resource text.
            var dlg = new System.Windows.Forms.SaveFileDialog()
            {
                Filter = Application.Current.TryFindResource("tip_dspFile").ToString() + ConfigHelper.PresetFileExt
            };
            // Cancelling the dialog skips straight to lowering the flag; no file is created or
            // written.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string ext = System.IO.Path.GetExtension(dlg.FileName);
                // The comparison is ordinal and case-sensitive, so an extension that differs from
                // PresetFileExt only in letter case is refused, as is a name with no extension.
                if (ext != "." + ConfigHelper.PresetFileExt)
                {
                        // On refusal only an error message is shown and no file is opened; the
                        // user has to start the save again.
                        HelperCollection.DicMsgManager[_demoip].MsgNotify(new MessageEventArgs()
                        {
                            messageType = EnumMessageType.ERROR,
                            buttonStyle = EnumButtonStyle.OK,
                            msg = Application.Current.TryFindResource("tip_errorExtension").ToString()
                        });
                }
                else
                {
                    try
                    {
                        // FileMode.Create creates the file, or truncates an existing one, before
                        // anything is compiled. If compiling throws, or the device type writes
                        // nothing, the chosen file is left empty.
                        using (FileStream fileStream = new FileStream(dlg.FileName, FileMode.Create))
                        {
                            // The manager's CompileData runs first for every device type,
                            // including the types the switch below writes nothing for.
                            ParamManagerCollection.DicParamManager[_demoip].CompileData(_demoip, _deviceType);

                            // Each supported type follows the same steps: build a fresh setup,
                            // copy in the group field from the setup the manager already holds,
                            // store the new setup in the manager, then marshal that stored copy
                            // and write it as the whole file content.
                            switch (_deviceType)
                            {
                                case EnumDeviceType.Dev_888:
                                case EnumDeviceType.Dev_1010:
                                case EnumDeviceType.Dev_1212:
                                    DataStructs.tag_setup tagSetup = compileData();
                                    // group is taken from the previously stored setup rather than
                                    // from the freshly compiled one, so whatever compileData
                                    // placed there is replaced.
                                    tagSetup.group = ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal.group;
                                    ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal = tagSetup;
                                    // The bytes are read back from the manager after the
                                    // assignment, so the file matches exactly what the manager now
                                    // holds.
                                    byte[] buffer = DataPack.ToBytes(ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal);
                                    fileStream.Write(buffer, 0, buffer.Length);
                                    break;
                                case EnumDeviceType.Dev_808_AEC:
                                    // Same steps for the AEC layout, using compileData_4aec and
                                    // TagSetup_4Aec.
                                    DataStructs_4aec.tag_setup tagSetup4Aec = compileData_4aec();
                                    tagSetup4Aec.group = ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec.group;
                                    ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec = tagSetup4Aec;
                                    byte[] buffer2 = DataPack.ToBytes(ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec);
                                    fileStream.Write(buffer2, 0, buffer2.Length);
                                    break;
                                case EnumDeviceType.Dev_808_LITE:
                                    // Same steps for the 44DA layout, using compileData_44d and
                                    // TagSetup_44DA.
                                    DataStructs_44DA.tag_setup tagSetup44Da = compileData_44d();
                                    tagSetup44Da.group = ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA.group;
                                    ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA = tagSetup44Da;
                                    byte[] buffer44Da = DataPack.ToBytes(ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA);
                                    fileStream.Write(buffer44Da, 0, buffer44Da.Length);
                                    break;
                                case EnumDeviceType.Dev_66_LITE:
                                    // Same steps for the 64D layout, using compileData_64d and
                                    // TagSetup_64D.
                                    DataStructs_64D.tag_setup tagSetup64d = compileData_64d();
                                    tagSetup64d.group = ParamManagerCollection.DicParamManager[_demoip].TagSetup_64D.group;
                                    ParamManagerCollection.DicParamManager[_demoip].TagSetup_64D = tagSetup64d;
                                    byte[] buffer64d = DataPack.ToBytes(ParamManagerCollection.DicParamManager[_demoip].TagSetup_64D);
                                    fileStream.Write(buffer64d, 0, buffer64d.Length);
                                    break;
                                // Dev_64_EQ, Dev_BRIMEBEX__6060 and any other type write no bytes,
                                // so the file created above stays at zero length.
                                case EnumDeviceType.Dev_64_EQ:
                                    break;
                                case EnumDeviceType.Dev_BRIMEBEX__6060:
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // Any exception from opening the file, compiling or writing ends up here
                        // and is shown with its own message; the flag is still lowered afterwards.
                        HelperCollection.DicMsgManager[_demoip].
                                       MsgNotify(new MessageEventArgs()
                                                     {
                                                         messageType = EnumMessageType.ERROR,
                                                         buttonStyle = EnumButtonStyle.OK,
                                                         msg = err.Message
                                                     });
                    }
                }
            }
            MyConvert.Module = false;
        }


        #region 将DSP2的数据转换为DSP1的数据

        /// <summary>
        /// 将DSP2的数据转换为DSP1的数据
        /// </summary>
        /// <returns></returns>
        private DataStructs_normal.tag_setup dsp2todsp1()
        {
            // Starts from an empty DSP1 layout and fills it section by section from the manager's
            // DSP2 setup; the result is returned and not stored anywhere.
            DataStructs_normal.tag_setup tagSetup = new DataStructs_normal.tag_setup(0);

            // Only the manager's current TagSetup_Normal is read; nothing in the manager is
            // assigned here.
            DataStructs.tag_setup tagSetuponlybutton = ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal;

            tagSetup.magic = tagSetuponlybutton.magic;
            tagSetup.ninmds = tagSetuponlybutton.ninmds;
            tagSetup.noutmds = tagSetuponlybutton.noutmds;
            //IN
            tagSetup.input = new DataStructs_normal.tag_input(0);
            tagSetup.input.input_num = tagSetuponlybutton.input.input_num;
            int i = 0;
            // Each loop writes destination element i from source element i. Every destination
            // array made by the (0) constructors must therefore be at least as long as its source,
            // or an index exception is thrown.
            foreach (DataStructs.input_attr item in tagSetuponlybutton.input.inputAttr)
            {
                tagSetup.input.inputAttr[i].channelID = item.channelID;
                tagSetup.input.inputAttr[i].freq = item.freq;
                tagSetup.input.inputAttr[i].gain = item.gain;
                tagSetup.input.inputAttr[i].link = item.link;
                tagSetup.input.inputAttr[i].maxgain = item.maxgain;
                tagSetup.input.inputAttr[i].mingain = item.mingain;
                tagSetup.input.inputAttr[i].mute = item.mute;
                tagSetup.input.inputAttr[i].name = item.name;
                tagSetup.input.inputAttr[i].phant = item.phant;
                tagSetup.input.inputAttr[i].phase = item.phase;
                tagSetup.input.inputAttr[i].sensitivity = item.sensitivity;
                tagSetup.input.inputAttr[i].type = item.type;
                i++;
            }
            //OUT
            tagSetup.output = new DataStructs_normal.tag_output(0);
            tagSetup.output.output_num = tagSetuponlybutton.output.output_num;
            i = 0;
            foreach (DataStructs.output_attr item in tagSetuponlybutton.output.outputAttr)
            {
                tagSetup.output.outputAttr[i].channelID = item.channelID;
                tagSetup.output.outputAttr[i].gain = item.gain;
                tagSetup.output.outputAttr[i].link = item.link;
                tagSetup.output.outputAttr[i].maxgain = item.maxgain;
                tagSetup.output.outputAttr[i].mingain = item.mingain;
                tagSetup.output.outputAttr[i].mute = item.mute;
                tagSetup.output.outputAttr[i].name = item.name;
                tagSetup.output.outputAttr[i].phase = item.phase;
                tagSetup.output.outputAttr[i].sensitivity = item.sensitivity;
                i++;
            }

            //in1
            i = 0;
            foreach (DataStructs.tag_module item in tagSetuponlybutton.in1)
            {
                // proc_type is shifted down by one between the two layouts, so a source value of 3
                // becomes 2. Only the first 84 bytes of common are kept, and ConstrainedCopy
                // throws if the source array holds fewer.
                tagSetup.in1[i].proc_type = (byte)(item.proc_type - 1);
                tagSetup.in1[i].common = new byte[84];
                Array.ConstrainedCopy(item.common, 0, tagSetup.in1[i].common, 0, tagSetup.in1[i].common.Length);
                i++;
            }
            //in2
            i = 0;
            // The same shift and 84-byte copy repeat for in2 to in5 and out1 to out4, each loop
            // resetting i first.
            foreach (DataStructs.tag_module item in tagSetuponlybutton.in2)
            {
                tagSetup.in2[i].proc_type = (byte)(item.proc_type - 1);
                tagSetup.in2[i].common = new byte[84];
                Array.ConstrainedCopy(item.common, 0, tagSetup.in2[i].common, 0, tagSetup.in2[i].common.Length);
                i++;
            }
            //in3
            i = 0;
            foreach (DataStructs.tag_module item in tagSetuponlybutton.in3)
            {
                tagSetup.in3[i].proc_type = (byte)(item.proc_type - 1);
                tagSetup.in3[i].common = new byte[84];
                Array.ConstrainedCopy(item.common, 0, tagSetup.in3[i].common, 0, tagSetup.in3[i].common.Length);
                i++;
            }
            //in4
            i = 0;
            foreach (DataStructs.tag_module item in tagSetuponlybutton.in4)
            {
                tagSetup.in4[i].proc_type = (byte)(item.proc_type - 1);
                tagSetup.in4[i].common = new byte[84];
                Array.ConstrainedCopy(item.common, 0, tagSetup.in4[i].common, 0, tagSetup.in4[i].common.Length);
                i++;
            }
            //in5
            i = 0;
            foreach (DataStructs.tag_module item in tagSetuponlybutton.in5)
            {
                tagSetup.in5[i].proc_type = (byte)(item.proc_type - 1);
                tagSetup.in5[i].common = new byte[84];
                Array.ConstrainedCopy(item.common, 0, tagSetup.in5[i].common, 0, tagSetup.in5[i].common.Length);
                i++;
            }
            //out1
            i = 0;
            foreach (DataStructs.tag_module item in tagSetuponlybutton.out1)
            {
                tagSetup.out1[i].proc_type = (byte)(item.proc_type - 1);
                tagSetup.out1[i].common = new byte[84];
                Array.ConstrainedCopy(item.common, 0, tagSetup.out1[i].common, 0, tagSetup.out1[i].common.Length);
                i++;
            }
            //out2
            i = 0;
            foreach (DataStructs.tag_module item in tagSetuponlybutton.out2)
            {
                tagSetup.out2[i].proc_type = (byte)(item.proc_type - 1);
                tagSetup.out2[i].common = new byte[84];
                Array.ConstrainedCopy(item.common, 0, tagSetup.out2[i].common, 0, tagSetup.out2[i].common.Length);
                i++;
            }
            //out3
            i = 0;
            foreach (DataStructs.tag_module item in tagSetuponlybutton.out3)
            {
                tagSetup.out3[i].proc_type = (byte)(item.proc_type - 1);
                tagSetup.out3[i].common = new byte[84];
                Array.ConstrainedCopy(item.common, 0, tagSetup.out3[i].common, 0, tagSetup.out3[i].common.Length);
                i++;
            }
            //out4
            i = 0;
            foreach (DataStructs.tag_module item in tagSetuponlybutton.out4)
            {
                tagSetup.out4[i].proc_type = (byte)(item.proc_type - 1);
                tagSetup.out4[i].common = new byte[84];
                Array.ConstrainedCopy(item.common, 0, tagSetup.out4[i].common, 0, tagSetup.out4[i].common.Length);
                i++;
            }
            //automixer
            int tagAutomixerLen = Marshal.SizeOf(typeof(DataStructs_normal.tag_automixer));
            byte[] AutomixerBytes = new byte[tagAutomixerLen];
            Array.ConstrainedCopy(tagSetuponlybutton.automixer.am, 0, AutomixerBytes, 0, tagAutomixerLen);
            tagSetup.automixer = (DataStructs_normal.tag_automixer)DataPack.ToStruct(AutomixerBytes, typeof(DataStructs_normal.tag_automixer));
            //aec selector
            tagSetup.aec_selector.input_num = tagSetuponlybutton.aec_selector.input_num;
            tagSetup.aec_selector.output_num = tagSetuponlybutton.aec_selector.output_num;
            i = 0;
            // Only the two counts and each per-input mask are copied.
            foreach (DataStructs.selector_mask item in tagSetuponlybutton.aec_selector.input_mask)
            {
                tagSetup.aec_selector.input_mask[i].mask = item.mask;
                i++;
            }
            //aec
            tagSetup.aec.bypass = tagSetuponlybutton.aec.bypass;
            tagSetup.aec.mode = tagSetuponlybutton.aec.mode;
            //ans
            int tagAnsLen = Marshal.SizeOf(typeof(DataStructs_normal.tag_aec));
            byte[] AnsBytes = new byte[tagAnsLen];
            Array.ConstrainedCopy(tagSetuponlybutton.pro3a.proc_ins, 0, AnsBytes, 0, tagAnsLen);
            tagSetup.ans = (DataStructs_normal.tag_aec)DataPack.ToStruct(AnsBytes, typeof(DataStructs_normal.tag_aec));
            //ans selector
            tagSetup.ans_selector.input_num = tagSetuponlybutton.ans_selector.input_num;
            tagSetup.ans_selector.output_num = tagSetuponlybutton.ans_selector.output_num;
            i = 0;
            foreach (DataStructs.selector_mask item in tagSetuponlybutton.ans_selector.input_mask)
            {
                tagSetup.ans_selector.input_mask[i].mask = item.mask;
                i++;
            }
            //main mixer
            tagSetup.mainmixer.input_num = tagSetuponlybutton.mainmixer.input_num;
            tagSetup.mainmixer.output_num = tagSetuponlybutton.mainmixer.output_num;
            i = 0;
            // Masks and gains are copied in two separate passes, each with its own index reset.
            foreach (DataStructs.mixer_intput_mask item in tagSetuponlybutton.mainmixer.input_mask)
            {
                tagSetup.mainmixer.input_mask[i].input_mask = item.input_mask;
                i++;
            }
            i = 0;
            foreach (DataStructs.mixer_input_gain item in tagSetuponlybutton.mainmixer.input_gain)
            {
                tagSetup.mainmixer.input_gain[i].input_gain = item.input_gain;
                i++;
            }
            //system setting
            tagSetup.systemSetting.gain = tagSetuponlybutton.systemSetting.gain;
            tagSetup.systemSetting.mute = tagSetuponlybutton.systemSetting.mute;
            tagSetup.systemSetting.time = tagSetuponlybutton.systemSetting.time;
            //crc
            tagSetup.crc = CRC.ssh_crc32(DataPack.ToBytes(tagSetup), Marshal.SizeOf(typeof(DataStructs_normal.tag_setup)));

            return tagSetup;
        }

        #endregion


        /// <summary>
        /// 封装出64DSP的数据包
        /// </summary>
        /// <returns></returns>
        private DataStructs_64D.tag_setup compileData_64d()
        {
            // Builds the 64D setup from the parameter objects registered for _demoip; fields no
            // module supplies keep their initial values.
            DataStructs_64D.tag_setup tagSetup64d = new DataStructs_64D.tag_setup(0);
            // crc is zeroed before filling, so the final checksum is taken over an image whose crc
            // field is 0. A reader recomputing it must zero that field the same way.
            tagSetup64d.crc = 0;

            DspModuleConfig moduleConfig = DSPParamConfigCollection.DicModuleConfig[_demoip];
            // Without a module configuration the empty setup is returned with crc still 0 rather
            // than a checksum.
            if (moduleConfig == null)
            {
                return tagSetup64d;
            }
            //全局参数
            foreach (DspModule dm in moduleConfig.ListDspModel)
            {
                // Each module's parameter object is looked up by DspIndex, cast to NotifyData and
                // asked for its struct, which is then cast to the field's type. If two modules
                // share a type, the later one wins; other types are ignored.
                switch (dm.DspType)
                {
                    case EnumDspType.Dsp64_INPUT:
                        tagSetup64d.input = (DataStructs_64D.tag_input)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                        break;
                    case EnumDspType.Dsp64_OUTPUT:
                        tagSetup64d.output = (DataStructs_64D.tag_output)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                        break;
                    case EnumDspType.Dsp64_MIXER:
                        tagSetup64d.mainmixer = (DataStructs_64D.tag_mixer)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                        break;
                    case EnumDspType.Dsp64_SYSTEM:
                        tagSetup64d.systemSetting = (DataStructs_64D.tag_systemSetting)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                        break;
                    default:
                        break;
                }
            }

            //输入参数
            try
            {
                // index is the input channel position and also the slot written in expander,
                // compress and ineq. Any exception, such as a missing DspIndex key, a failed cast
                // or a channel beyond an array's length, quietly ends the whole input section and
                // leaves the remaining channels unfilled; the output section still runs.
                for (int index = 0; index < moduleConfig.ListInputDspModel.Count; index++)
                {
                    foreach (DspModule dm in moduleConfig.ListInputDspModel[index])
                    {
                        switch (dm.DspType)
                        {
                            case EnumDspType.Dsp64_EXPANDER:
                                tagSetup64d.expander[index] = (DataStructs_64D.tag_expander)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                                break;
                            case EnumDspType.Dsp64_COMPEX:
                                tagSetup64d.compress[index] = (DataStructs_64D.tag_compress)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                                break;
                            case EnumDspType.Dsp64_PEQ:
                            case EnumDspType.Dsp64_LPEQ:
                            case EnumDspType.Dsp64_HPEQ:
                                // PEQ, LPEQ and HPEQ all write the same ineq slot, so when a
                                // channel has more than one of them only the last in its list is
                                // kept.
                                tagSetup64d.ineq[index] = (DataStructs_64D.tag_eq)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception) { }

            //输出参数
            try
            {
                // index selects the output channel slot in crossover, outeq, delay and limit. As
                // with inputs, an exception abandons the rest of this section without notice.
                for (int index = 0; index < moduleConfig.ListOutputDspModel.Count; index++)
                {
                    foreach (DspModule dm in moduleConfig.ListOutputDspModel[index])
                    {
                        switch (dm.DspType)
                        {
                            case EnumDspType.Dsp64_CROSSOVER:
                                tagSetup64d.crossover[index] = (DataStructs_64D.tag_crossover)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                                break;
                            case EnumDspType.Dsp64_PEQ:
                            case EnumDspType.Dsp64_LPEQ:
                            case EnumDspType.Dsp64_HPEQ:
                                // As with the input equalisers, only the last PEQ, LPEQ or HPEQ
                                // module on a channel ends up in outeq.
                                tagSetup64d.outeq[index] = (DataStructs_64D.tag_eq)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                                break;
                            case EnumDspType.Dsp64_DELAY:
                                tagSetup64d.delay[index] = (DataStructs_64D.tag_delay)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                                break;
                            case EnumDspType.Dsp64_MAXLIMIT:
                                tagSetup64d.limit[index] = (DataStructs_64D.tag_limit)((NotifyData)ParamManagerCollection.DicParamManager[_demoip].DspParamDic[dm.DspIndex]).FillAudioStruct();
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception) { }


            // Computed only after both sections, over the full marshalled size of tag_setup.
            tagSetup64d.crc = CRC.ssh_crc32(DataPack.ToBytes(tagSetup64d),
                                             Marshal.SizeOf(typeof(DataStructs_64D.tag_setup)));

            return tagSetup64d;
        }

    }
}
