/*
 * Builds and maintains the parameter model of one DSP device, identified by its IP address.
 * InitParam clears the lookup tables and walks that device's module configuration: global modules
 * first with channel -1, then each input and each output channel list. initModule creates each
 * module's parameter object, registers it in DspParamDic and indexes its compiled fields in
 * IndexDspParamDic. GetCommandDataByNotifyValue looks up a changed value in NotifyValueDic and
 * turns it into a cmd_data. It also builds a localized description and a hex dump for display,
 * then hands the payload to notifyLink. The current-channel and current-type setters report
 * changes through the message manager found under _demoip, so they depend on InitParam having set
 * that address.
 */
using NAudio;
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    public partial class ParamManager
    {
        /// <summary>
        /// Device address set by InitParam; it is the key into HelperCollection.DicMsgManager and
        /// the DSPParamConfigCollection dictionaries.
        /// </summary>
        public IPAddress _demoip;
        /// <summary>
        /// Parameter object per module, keyed by DspIndex; a later module with the same index
        /// replaces the earlier entry.
        /// </summary>
        public Dictionary<int, BaseParam> DspParamDic { get; private set; }

        /// <summary>
        /// Compiled fields keyed by DspIndex followed by a two-digit field index, plus a two-digit
        /// item index for collection fields. For example DspIndex 3 and field 7 give "307", and
        /// item 12 of that field gives "30712".
        /// </summary>
        public Dictionary<string, NotifyValueInfo> IndexDspParamDic { get; private set; }

        /// <summary>
        /// Looked up by GetCommandDataByNotifyValue; a value that is not a key here makes that
        /// method return false.
        /// </summary>
        public Dictionary<INotifyValue, NotifyValueInfo> NotifyValueDic { get; private set; }

        public Dictionary<int, tag_AtsCmdDetalInfo> AtsChanCmdInfoDic { get; private set; }

        private tag_setup tagsetup_normal;
        public tag_setup TagSetup_Normal;

        public tag_setup_includMeeting tag_Setup_IncludMeeting;

        public DataStructs_4aec.tag_setup TagSetup_4Aec;

        public DataStructs_64D.tag_setup TagSetup_64D;

        public DataStructs_44DA.tag_setup TagSetup_44DA;

        public follow_state_t State;

        public byte[] TotalStateData;

        public byte[] TotalLevelData;

        public object InputModuleDataClipboard;

        public object OutputModuleDataClipboard;

        public Dictionary<int, bool> ChannelInputStateDic;

        public Dictionary<int, bool> ChannelOutputStateDic;

        public Dictionary<int, bool> MulSpeaktStateDic;

        public AutoMixerCamFollowModel automixerFollowModel;

        public MeetingSystemModel meetingSystemFollowModel;

        public meeting_mode CurrentMode;

        public CameraSetting CameraSetting;

        private int currentInputChanIndex;

        private int currentOutputChanIndex;

        /// <summary>
        /// Stores the value with no change check and no notification, unlike the properties below.
        /// </summary>
        public bool IsSendToDevice
        {
            get => isSendToDevice;
            set
            {
                isSendToDevice = value;
            }
        }

        /// <summary>
        /// Notifies only when the index actually changes, so assigning the current value again
        /// sends nothing.
        /// </summary>
        public int CurrentInputChanIndex
        {
            get => currentInputChanIndex;
            set
            {
                if (currentInputChanIndex != value)
                {
                    currentInputChanIndex = value;
                    HelperCollection.DicMsgManager[_demoip].NotifyCurrentInputChanChanged(value);
                }
            }
        }

        /// <summary>
        /// Same change-only notification as CurrentInputChanIndex, sent to the output-channel
        /// handler.
        /// </summary>
        public int CurrentOutputChanIndex
        {
            get => currentOutputChanIndex;
            set
            {
                if (currentOutputChanIndex != value)
                {
                    currentOutputChanIndex = value;
                    HelperCollection.DicMsgManager[_demoip]
                        .NotifyCurrentOutputChanChanged(value);
                }
            }
        }

        /// <summary>
        /// Notifies the message manager for _demoip only when the mixer type differs from the
        /// stored one.
        /// </summary>
        public eproc_type CurrentAutoMixerType
        {
            get => currentAutoMixerType;
            set
            {
                if (currentAutoMixerType != value)
                {
                    currentAutoMixerType = value;
                    HelperCollection.DicMsgManager[_demoip].NotifyCurrentAutoMixerTypeChanged(value);
                }
            }
        }

        public eproc_type CurrentANSType
        {
            get => currentANSType;
            set
            {
                if (currentANSType != value)
                {
                    currentANSType = value;
                    HelperCollection.DicMsgManager[_demoip].NotifyCurrentANSTypeChanged(value);
                }
            }
        }

        /// <summary>
        /// Rebuilding the dictionaries means a second call discards everything registered before.
        /// If the device has no module configuration, or it is null, the dictionaries stay empty.
        /// Global modules are registered first, then inputs, then outputs. A later module with a
        /// repeated DspIndex therefore wins in DspParamDic, while IndexDspParamDic keeps the first
        /// field registered under each key.
        /// </summary>
        public void InitParam(IPAddress _demoip, EnumDeviceType deviceType)
        {
            this._demoip = _demoip;
            DspParamDic = new Dictionary<int, BaseParam>();
            IndexDspParamDic = new Dictionary<string, NotifyValueInfo>();
            AtsChanCmdInfoDic = new Dictionary<int, tag_AtsCmdDetalInfo>();
            // Follow models are recreated on every call and are bound to the same address.
            automixerFollowModel = new AutoMixerCamFollowModel(_demoip);
            meetingSystemFollowModel = new MeetingSystemModel(_demoip);
            if (DSPParamConfigCollection.DicModuleConfig.ContainsKey(_demoip))
            {
                DspModuleConfig moduleConfig = DSPParamConfigCollection.DicModuleConfig[_demoip];

                if (moduleConfig != null)
                {
                    foreach (DspModule module in moduleConfig.ListDspModel)
                        this.initModule(module, _demoip, -1, deviceType);

                    // The counter advances once per list, not per module, so every module in the
                    // nth input list gets channel n, counting from zero. An empty list still uses
                    // up a number.
                    int chanIndex = 0;
                    foreach (List<DspModule> modulelist in moduleConfig.ListInputDspModel)
                    {
                        foreach (DspModule module in modulelist)
                        {
                            this.initModule(module, _demoip, chanIndex, deviceType);
                        }

                        chanIndex++;
                    }

                    // Output channels restart at zero, so input and output channel numbers overlap
                    // and only the list they came from tells them apart.
                    chanIndex = 0;
                    foreach (List<DspModule> modulelist in moduleConfig.ListOutputDspModel)
                    {
                        foreach (DspModule module in modulelist)
                        {
                            this.initModule(module, _demoip, chanIndex, deviceType);
                        }

                        chanIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Modules whose DspType has no entry in ConfigHelper.DicDspType are skipped silently. Any
        /// exception thrown while building or indexing is caught and discarded, so such a module
        /// can end up missing or only partly indexed.
        /// </summary>
        private void initModule(DspModule module, IPAddress _demoip, int chanIndex, EnumDeviceType deviceType)
        {
            if (!ConfigHelper.DicDspType.ContainsKey(module.DspType))
            {
                return;
            }

            try
            {
                //创建DSP参数类型
                Assembly dspassembly = Assembly.GetAssembly(typeof(BaseParam));
                // The class name is "DSP.Models." plus the mapped type name, searched in the
                // assembly that defines BaseParam. If no such type exists, nothing is registered.
                string objName = "DSP.Models." + ConfigHelper.DicDspType[module.DspType];

                Type t = dspassembly.GetType(objName, false);
                if (t != null)
                {
                    // Assembly.CreateInstance uses the public parameterless constructor.
                    BaseParam value = (BaseParam)dspassembly.CreateInstance(objName);

                    //初始化对象
                    object[] args = new object[2];
                    args[0] = deviceType;
                    args[1] = _demoip;
                    // Needs an InitParam overload taking two object parameters, called with the
                    // device type and address. If none exists, objinit is null and the resulting
                    // exception is swallowed by the catch below.
                    MethodInfo objinit = dspassembly.GetType(objName).GetMethod("InitParam", new Type[] { typeof(object), typeof(object) });
                    objinit.Invoke(value, args);
                    // Section and filter counts are set after InitParam, so they override whatever
                    // it chose. For example GEQ_30 gives 31 sections, and a DspType not listed
                    // keeps the value InitParam left.
                    if (value is DSP.Models.AFC)
                    {
                        AFC afc = value as AFC;
                        switch (module.DspType)
                        {
                            case EnumDspType.AFC_2:
                                afc.FilterNum = 12;
                                break;

                            case EnumDspType.AFC_3:
                                afc.FilterNum = 16;
                                break;

                            case EnumDspType.AFC_1:
                                afc.FilterNum = 8;
                                break;
                        }

                    }
                    else if (value is DSP.Models.PEQ)
                    {
                        PEQ peq = value as PEQ;
                        switch (module.DspType)
                        {
                            case DSP.Config.EnumDspType.PEQ_1:
                                peq.Nsection = 5;
                                break;
                            case DSP.Config.EnumDspType.PEQ_2:
                                peq.Nsection = 8;
                                break;
                            case DSP.Config.EnumDspType.PEQ_3:
                                peq.Nsection = 12;
                                break;
                        }

                    }
                    else if (value is DSP.Models.GEQ)
                    {
                        GEQ geq = value as GEQ;
                        switch (module.DspType)
                        {

                            case DSP.Config.EnumDspType.GEQ_10:
                                geq.Nsection = 10;
                                break;

                            case DSP.Config.EnumDspType.GEQ_15:
                                geq.Nsection = 15;
                                break;

                            case DSP.Config.EnumDspType.GEQ_30:
                                geq.Nsection = 31;
                                break;
                        }

                    }

                    // Labels in all three languages and the indexes are copied from the
                    // configuration. ChnnIndex comes from the caller: -1 for global modules,
                    // otherwise the list position.
                    value.Name = module.DspName;
                    value.InputType = module.InputType;
                    value.InputTypeEn = module.InputTypeEn;
                    value.InputTypeTw = module.InputTypeTw;
                    value.DspType = module.DspType;
                    value.Tag = module.Tag;
                    value.TagEn = module.TagEn;
                    value.TagTw = module.TagTw;
                    value.DspIndex = module.DspIndex;
                    value.ChnnIndex = chanIndex;

                    // Parameters stored in the configuration replace the fresh object only when
                    // they are compatible. When they do, the stored object is used as-is, so the
                    // labels and ChnnIndex set above stay on the discarded fresh object.
                    if (module.Params != null)
                    {
                        BaseParam mdlparam = module.Params as BaseParam;
                        // An AutoMixer is replaced only when both objects have the same AMType and
                        // their inner mixers have the same ChanAutoMixerList count.
                        if (mdlparam is AutoMixer)
                        {
                            AutoMixer amm = value as AutoMixer;
                            AutoMixer amm2 = module.Params as AutoMixer;
                            if (amm.AMType == amm2.AMType)
                            {
                                // PROC_AUTOMIXER compares SharingMixer data; every other AMType is
                                // compared as GateMixer.
                                if (amm.AMType == eproc_type.PROC_AUTOMIXER)
                                {
                                    SharingMixer mic = amm.AmData as SharingMixer;
                                    SharingMixer mic1 = amm2.AmData as SharingMixer;
                                    if (mic.ChanAutoMixerList.Count == mic1.ChanAutoMixerList.Count)
                                    {
                                        value = module.Params as BaseParam;
                                    }
                                }
                                else
                                {
                                    GateMixer mic = amm.AmData as GateMixer;
                                    GateMixer mic1 = amm2.AmData as GateMixer;
                                    if (mic.ChanAutoMixerList.Count == mic1.ChanAutoMixerList.Count)
                                    {
                                        value = module.Params as BaseParam;
                                    }
                                }
                            }
                        }
                        else if (mdlparam != null && mdlparam.DspType == value.DspType)
                        {
                            // With MyConvert.Module set, any stored object with a matching DspType
                            // is taken. Without it, MAINMIXER, MIXER and MIXERDA keep the freshly
                            // initialized object.
                            if (MyConvert.Module)
                            {
                                value = module.Params as BaseParam;
                            }
                            else
                            {
                                if (mdlparam.DspType != EnumDspType.MAINMIXER &&
                                    mdlparam.DspType != EnumDspType.MIXER &&
                                    mdlparam.DspType != EnumDspType.MIXERDA)
                                {
                                    value = module.Params as BaseParam;
                                }
                            }
                        }
                    }

                    // Overwrites rather than adds, so a repeated DspIndex replaces the earlier
                    // module instead of throwing.
                    if (DspParamDic.ContainsKey(module.DspIndex))
                    {
                        DspParamDic[module.DspIndex] = value;
                    }
                    else
                    {
                        DspParamDic.Add(module.DspIndex, value);
                    }

                    // An AutoMixer exposes its fields through its inner mixer. An AMType other
                    // than the two handled leaves the list empty, so none of its fields get
                    // indexed.
                    List<NotifyValueInfo> filefiledlist = new List<NotifyValueInfo>();
                    if(value is AutoMixer)
                    {
                        AutoMixer amm = value as AutoMixer;
                        switch (amm.AMType)
                        {
                            case eproc_type.PROC_AUTOMIXER:
                                filefiledlist = (amm.AmData as SharingMixer).CompileFiledList;
                                break;

                            case eproc_type.PROC_GATING_AUTOMIXER:
                                filefiledlist = (amm.AmData as GateMixer).CompileFiledList;
                                break;

                        }
                    }
                    else
                    {
                        filefiledlist = value.CompileFiledList;
                    }
                    foreach (NotifyValueInfo nv in filefiledlist)
                    {
                        //兼容二进制文件中不正确的DSP对象索引
                        if (value.DspType == EnumDspType.InOutCut ||
                            value.DspType == EnumDspType.InOutMute)
                        {
                            // This writes to the field's Param object, so both the key built below
                            // and later cmd_data use the module's own index.
                            nv.Param.DspIndex = value.DspIndex;
                        }

                        // Indexes below 10 are padded to two digits. For example DspIndex 12 with
                        // field 5 gives "1205"; field 15 gives "1215".
                        string key = nv.Param.DspIndex.ToString() + (nv.FieldInfo.FieldIndex < 10 ? "0" + nv.FieldInfo.FieldIndex.ToString() : nv.FieldInfo.FieldIndex.ToString());
                        if (nv.FieldInfo.Type == CompileFiledType.Collection)
                        {
                            //添加索引字段
                            int itemIndex = nv.FieldInfo.ItemIndexs[0];
                            key = key + (itemIndex < 10 ? "0" + itemIndex.ToString() : itemIndex.ToString());
                        }

                        // The first field registered under a key is kept and later duplicates are
                        // ignored.
                        if (!IndexDspParamDic.ContainsKey(key))
                        {
                            IndexDspParamDic.Add(key, nv);
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Returns false with a default cmd_data when nv is unknown. When innerValue is null, the
        /// stored value is used. For step fields the difference from the old value is used instead,
        /// so a value of 12 with an old value of 10 sends 2.
        /// </summary>
        public bool GetCommandDataByNotifyValue(INotifyValue nv, object innerValue, out cmd_data cmdData)
        {
            if (NotifyValueDic.ContainsKey(nv))
            {
                NotifyValueInfo info = NotifyValueDic[nv];
                if (innerValue == null)
                {
                    innerValue = info.Value.Value;
                    if (info.Value.IsSetp)
                    {
                        innerValue = Convert.ToInt32(info.Value.Value) - Convert.ToInt32(info.Value.OldValue);
                    }
                }

                int[] cmdBytes = null;
                if (cmdBytes == null)
                {
                    // The value is converted into int words. Below, with two or more words, the
                    // first is read as a section or channel and the second as the value.
                    cmdBytes = GetCmdDataValue(info, innerValue);
                }

                int chanIndex = info.Param.ChnnIndex;
                int in_chan = 0;
                int out_chan = 0;
                // The first word is a flat matrix index that is split into input and output using
                // the mixer input count. It is repacked as input | (output << 8), since << binds
                // tighter than |. With 16 inputs, index 35 gives input 3 and output 2, so 3 | 512
                // = 515.
                if(info.Param is AECSelector)
                {
                    in_chan = cmdBytes[0] % DSPParamConfigCollection.DicDSPParamConfig[_demoip].INITTOTALINPUTNUM_MIXER;
                    out_chan = cmdBytes[0] / DSPParamConfigCollection.DicDSPParamConfig[_demoip].INITTOTALINPUTNUM_MIXER;
                    cmdBytes = new int[] { in_chan | out_chan << 8,cmdBytes[1]};
                }
                else if (info.Param is MainMixer)
                {
                    // MainMixer decodes the same way, but divides by TOTALINPUTNUM_MIXER instead
                    // of INITTOTALINPUTNUM_MIXER.
                    in_chan = cmdBytes[0] % DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM_MIXER;
                    out_chan = cmdBytes[0] / DSPParamConfigCollection.DicDSPParamConfig[_demoip].TOTALINPUTNUM_MIXER;
                    cmdBytes = new int[] { in_chan | out_chan << 8, cmdBytes[1] };
                }
                // The third argument is fixed at -1; the words passed are the repacked ones when a
                // mixer matrix was decoded.
                cmdData = new DataStructs.cmd_data(info.Param.DspIndex, (int)info.FieldInfo.FieldIndex, -1, cmdBytes);

                // The description is joined with "->": input type, tag, channel, then field name.
                // Language 0 uses the base labels, 1 the En labels and any other value the Tw
                // labels; empty labels are left out.
                string str = string.Empty;
                if(CommData.CurrentLanguage == 0)
                {
                    if (!string.IsNullOrEmpty(info.Param.InputType))
                    {
                        str += info.Param.InputType + "->";
                    }
                }
                else if (CommData.CurrentLanguage == 1)
                {
                    if (!string.IsNullOrEmpty(info.Param.InputTypeEn))
                    {
                        str += info.Param.InputTypeEn + "->";
                    }
                }
                else 
                {
                    if (!string.IsNullOrEmpty(info.Param.InputTypeTw))
                    {
                        str += info.Param.InputTypeTw + "->";
                    }
                }

                if (CommData.CurrentLanguage == 0)
                {
                    if (!string.IsNullOrEmpty(info.Param.Tag))
                    {
                        str += info.Param.Tag + "->";
                    }
                }
                else if (CommData.CurrentLanguage == 1)
                {
                    if (!string.IsNullOrEmpty(info.Param.TagEn))
                    {
                        str += info.Param.TagEn + "->";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(info.Param.TagTw))
                    {
                        str += info.Param.TagTw + "->";
                    }
                }

                // Slots are [0] description, [1] formatted value, [2] hex of the command bytes and
                // [3] zero-based channel. Slot 3 stays null for a global module sending a single
                // word.
                string[] paramList = new string[4];
                // The five listed field names get two decimals; every other field gets one.
                string valueFormat = "0.0";
                if (info.FieldInfo.ObjectFileName == "Q值" || info.FieldInfo.ObjectFileName == "高架Q值" || info.FieldInfo.ObjectFileName == "低架Q值" || info.FieldInfo.ObjectFileName == "比率" || info.FieldInfo.ObjectFileName == "斜率")
                {
                    valueFormat = "0.00";
                }
                string channelStr = Application.Current.TryFindResource("channel").ToString();
                string inputChannelStr = Application.Current.TryFindResource("inputChannel").ToString();
                string outputChannelStr = Application.Current.TryFindResource("outputChannel").ToString();

                // For channel modules the channel comes from ChnnIndex and is shown counting from
                // one, so index 0 reads as channel 1.
                if (chanIndex > -1)
                {
                    paramList[3] = chanIndex.ToString();
                    str = str + channelStr + (chanIndex + 1).ToString() + "->";
                    // For a PEQ command with at least two words, the first word is the section,
                    // shown counting from one, and the value is taken from the second word.
                    if ((info.Param is PEQ || info.Param is PEQ) && cmdBytes.Length >= 2)
                    {
                        if (CommData.CurrentLanguage == 0)
                        {
                            str = str + (cmdBytes[0] + 1).ToString() + "段";
                        }
                        else if (CommData.CurrentLanguage == 1)
                        {
                            str = str + "Section" + (cmdBytes[0] + 1).ToString();
                        }
                        else
                        {
                            str = str + (cmdBytes[0] + 1).ToString() + "段";
                        }
                        // A positive DisplayDecimalOffset divides the raw value, so 125 with an
                        // offset of 10 shows "12.5". An offset of zero or less shows the raw
                        // integer.
                        paramList[1] = info.FieldInfo.DisplayDecimalOffset > 0 ? (cmdBytes[1] * 1.0 / info.FieldInfo.DisplayDecimalOffset).ToString(valueFormat) : cmdBytes[1].ToString();
                    }
                    else
                    {
                        paramList[1] = info.FieldInfo.DisplayDecimalOffset > 0 ? (cmdBytes[0] * 1.0 / info.FieldInfo.DisplayDecimalOffset).ToString(valueFormat) : cmdBytes[0].ToString();
                    }

                }
                else
                {
                    // Global modules take the channel from the payload. MainMixer shows the
                    // decoded input and output, both counting from one.
                    if (cmdBytes.Length >= 2)
                    {
                        if (info.Param is MainMixer)
                        {
                            paramList[3] = in_chan.ToString();
                            str = str + inputChannelStr+ (in_chan + 1).ToString() + " &"+ outputChannelStr + (out_chan + 1).ToString() + "->";
                        }
                        else
                        {
                            paramList[3] = cmdBytes[0].ToString();
                            str = str + channelStr + (cmdBytes[0] + 1).ToString() + "->";
                        }
                        paramList[1] = info.FieldInfo.DisplayDecimalOffset > 0 ? (cmdBytes[1] * 1.0 / info.FieldInfo.DisplayDecimalOffset).ToString(valueFormat) : cmdBytes[1].ToString();
                    }
                    else
                    {
                        paramList[1] = info.FieldInfo.DisplayDecimalOffset > 0 ? (cmdBytes[0] * 1.0 / info.FieldInfo.DisplayDecimalOffset).ToString(valueFormat) : cmdBytes[0].ToString();
                    }
                }

                if (CommData.CurrentLanguage == 0)
                {
                    if (!string.IsNullOrEmpty(info.FieldInfo.ObjectFileName))
                    {
                        str += info.FieldInfo.ObjectFileName;
                    }
                }
                else if (CommData.CurrentLanguage == 1)
                {
                    if (!string.IsNullOrEmpty(info.FieldInfo.ObjectFileName_En))
                    {
                        str += info.FieldInfo.ObjectFileName_En;
                    }
                }
                else 
                {
                    if (!string.IsNullOrEmpty(info.FieldInfo.ObjectFileName_Tw))
                    {
                        str += info.FieldInfo.ObjectFileName_Tw;
                    }
                }

                paramList[0] = str;

                // The payload is the serialized cmd_data carried in a MSG_SET_DEVPARAM message.
                MsgData msgData = new MsgData();
                msgData.messageType = MsgType.MSG_SET_DEVPARAM;
                if (cmdBytes != null)
                {
                    msgData.data = cmdData.ToBytes();
                }

                byte[] data = msgData.ToBytes();

                // The hex text is taken from ToCmdBytes, the command form of the message.
                paramList[2] = DataConvert.BytesToHex(msgData.ToCmdBytes());

                // The command is shown only for changes flagged IsChangeBySelf, when IsShowCmd is
                // set and the field name is not "NONE".
                if (IsChangeBySelf && (info.FieldInfo.ObjectFileName != "NONE"))
                {
                    if (IsShowCmd)
                    {
                        CommonMsgManager.NotifyCmdGenerated(paramList);
                    }
                }

                //联动暂时处理
                if (!IsGroupValueChanged)
                {
                    try
                    {
                        notifyLink(msgData.data);
                    }
                    catch (Exception e)
                    {
                    }
                }

                return true;
            }
            else
            {
                cmdData = new DataStructs.cmd_data();
                return false;
            }
        }
    }
}
