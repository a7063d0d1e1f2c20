/*
 * Models the input section of one DSP device as a list of ChanInput channels and converts it to
 * and from the device's protocol structures. InitParam must run first: it stores the model and
 * device IP, which the channel setup uses to read channel counts from the shared config and to
 * choose names, ranges and Dante or USB visibility. FillAudioStruct builds the current model's
 * struct from each channel's own struct, and FillParams copies a received struct back. ResetParam
 * and FillParams register this instance as the automixer follow model's input, and a change
 * handler keeps network channel A and B choices exclusive.
 */
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using static DSP.Protocol.DataStructs_44DA;
using static DSP.Protocol.DataStructs_4aec;
using static DSP.Protocol.DataStructs_64D;
using SimpleMvvmToolkit;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace DSP.Models
{
    /// <summary>
    /// 输入源对象
    /// </summary>
    [Serializable]
    [RelaType(typeof(DSP.Protocol.DataStructs.tag_input))]
    public class InputSource : BaseParam
    {
        /// <summary>
        /// 通道集合
        /// </summary>
        [Compile]
        public ObservableCollection<ChanInput> ChanInputList { get => chanInputList; set => chanInputList = value; }
        /// <summary>
        /// Created with the object so the list is never null, but it stays empty until InitParam
        /// fills it.
        /// </summary>
        private ObservableCollection<ChanInput> chanInputList = new ObservableCollection<ChanInput>();

        public InputSource() { }

        /// <summary>
        /// 重置化通道参数
        /// </summary>
        public override void ResetParam()
        {
            // Channels are reset before registering with the automixer follow model. The
            // registration writes only when another instance is currently set.
            ResetChanParam();
            if (ParamManagerCollection.DicParamManager[DevIP].automixerFollowModel.Input != this)
                ParamManagerCollection.DicParamManager[DevIP].automixerFollowModel.Input = this;
        }

        /// <summary> 重置重置输入通道参数 </summary>
        private void ResetChanParam()
        {
            // Reset names are bare numbers ("1", "2", ...), unlike the "IN1" style that
            // InitChanList assigns.
            for (int i = 0; i < ChanInputList.Count; i++)
            {
                ChanInputList[i].ChanName = (i + 1).ToString();
                // For these four models, the channel at TOTALINPUTNUM - 1 is renamed. With
                // TOTALINPUTNUM 17, index 16 becomes "USB IN17".
                if (DeviceType == EnumDeviceType.SKYPRO || DeviceType == EnumDeviceType.SkyHC64 || DeviceType == EnumDeviceType.SkyHC64_O || DeviceType == EnumDeviceType.Sky44DA)
                    if (i == DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM - 1)
                        chanInputList[i].ChanName = "USB IN" + (i + 1).ToString();
                ChanInputList[i].ResetParam();
            }
        }
        /// <summary>
        /// 初始化通道参数
        /// </summary>
        /// <param name="param"></param>
        public override void InitParam(object param, object devIp)
        {
            // Both arguments are cast directly, so a wrong type throws InvalidCastException.
            // DeviceType and DevIP must be set before InitChanList, which reads the config by
            // DevIP and branches on DeviceType.
            DeviceType = (EnumDeviceType)param;
            DevIP = (System.Net.IPAddress)devIp;
            InitChanList();
        }

        /// <summary>通道列表初始化</summary> 
        private void InitChanList()
        {
            // Clearing first lets InitParam be called again without duplicating channels.
            ChanInputList.Clear();
            int tmpCnt = 0;
            for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM; i++)
            {
                ChanInput chInput = new ChanInput();
                chInput.DevIP = DevIP;
                chInput.ChanIndex = i;
                chInput.ChanName = "IN" + (i + 1).ToString();
                // Gain, minimum gain and maximum gain share the range -7200 to 1200, and minimum
                // and maximum start at its two ends. Level runs from -7200 to 0 and frequency from
                // 20 to 20000.
                chInput.N_Gain.Max = 1200; chInput.N_Gain.Min = -7200;
                chInput.N_MinGain.Max = 1200; chInput.N_MinGain.Min = -7200;
                chInput.N_MaxGain.Max = 1200; chInput.N_MaxGain.Min = -7200;
                chInput.N_MinGain.Value = (float)-7200;
                chInput.N_MaxGain.Value = (float)1200;
                chInput.N_Level.Min = -7200; chInput.N_Level.Max = 0;
                chInput.N_Freq.Min = 20; chInput.N_Freq.Max = 20000;

                // Level starts at its floor of -7200, gain at 0 and frequency at 1000, all inside
                // the ranges above.
                chInput.N_Gain.Value = 0; chInput.Level = -7200; chInput.TestLevel = -48.0f;
                chInput.N_Mute.Value = false; chInput.N_Sensitivity.Value = 0; chInput.N_Type.Value = 0;
                chInput.N_Phant.Value = false; chInput.N_Freq.Value = 1000; chInput.Link = false;
                // Every channel reports to the same handler, which uses the sender to update the
                // other channels.
                chInput.PropertyChanged += Cam_PropertyChanged;
                // tmpCnt counts in pairs, so the link control shows only on the second channel of
                // each pair: i = 0 gives 1 (collapsed), i = 1 gives 2 (visible, reset to 0), and i
                // = 2 gives 1 again.
                tmpCnt++;
                if (tmpCnt == 2)
                {
                    chInput.LinkVisible = Visibility.Visible;
                    tmpCnt = 0;
                }
                else
                    chInput.LinkVisible = Visibility.Collapsed;

                // For these four models the last channel is USB, and the channels between the
                // local ones and it are Dante. With LOCALINPUTNUM 8 and TOTALINPUTNUM 17, indices
                // 8 to 15 show the Dante controls, and index 16 becomes "USB IN17" with both Dante
                // views collapsed.
                if (DeviceType == EnumDeviceType.SKYPRO || DeviceType == EnumDeviceType.SkyHC64 || DeviceType == EnumDeviceType.SkyHC64_O || DeviceType == EnumDeviceType.Sky44DA)
                {
                    if ((i >= DSPParamConfigCollection.DicDSPParamConfig[DevIP].LOCALINPUTNUM && i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM - 1))
                        chInput.DanteVisibility = Visibility.Visible;
                    if ((i == DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM - 1))
                    {
                        chInput.ChanName = "USB IN" + (i + 1).ToString();
                        chInput.DanteVisibility = Visibility.Collapsed;
                        chInput.ReverseDanteVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Other models have no USB channel, so every index from LOCALINPUTNUM up is
                    // Dante. Lower channels keep the DanteVisibility they were created with.
                    if ((i >= DSPParamConfigCollection.DicDSPParamConfig[DevIP].LOCALINPUTNUM))
                        chInput.DanteVisibility = Visibility.Visible;
                }
                chInput.DeviceType = DeviceType;
                ChanInputList.Add(chInput);
            }
        }

        /// <summary>
        /// When a channel turns network channel A on, every other channel's IsEnableA becomes
        /// false, and turning it off sets them true again. B works the same way. Changes from a
        /// channel whose own IsEnableA or IsEnableB is false are not passed on.
        /// </summary>
        private void Cam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ChanInput ch = sender as ChanInput;
            switch (e.PropertyName)
            {
                case "NetChannelA":
                    if (ch.IsEnableA)
                    {
                        foreach (var item in ChanInputList)
                        {
                            if (item.ChanIndex != ch.ChanIndex)
                                item.IsEnableA = !ch.NetChannelA;
                        }
                    }
                    break;
                case "NetChannelB":
                    if (ch.IsEnableB)
                    {
                        foreach (var item in ChanInputList)
                        {
                            if (item.ChanIndex != ch.ChanIndex)
                                item.IsEnableB = !ch.NetChannelB;
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// 参数填充，用于传输
        /// </summary>
        /// <returns></returns>
        public override object FillAudioStruct()
        {
            // Each model uses its own protocol namespace, so the name tag_input means a different
            // struct in each case. input_num is the configured total, and each channel's struct is
            // cast to that model's input_attr, which throws InvalidCastException if the channel
            // returned another type.
            switch (DeviceType)
            {
                case EnumDeviceType.Sky44DA:
                    DSP.Protocol.DataStructs_44DA.tag_input tmpInput44DA = new DSP.Protocol.DataStructs_44DA.tag_input(0);
                    tmpInput44DA.input_num = (short)DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM;
                    for (int i = 0; i < chanInputList.Count; i++)
                    {
                        tmpInput44DA.inputAttr[i] = (DSP.Protocol.DataStructs_44DA.input_attr)chanInputList[i].FillAudioStruct();
                        // channelID is overwritten with the list index after the copy, so the
                        // channel's own value is not used.
                        tmpInput44DA.inputAttr[i].channelID = (short)i;
                    }
                    return tmpInput44DA;
                case EnumDeviceType.SkyHC64:
                case EnumDeviceType.SkyHC64_H:
                case EnumDeviceType.SkyHC64_O:
                    DSP.Protocol.DataStructs.tag_input tmpInput = new DSP.Protocol.DataStructs.tag_input(0);
                    tmpInput.input_num = (short)DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM;
                    for (int i = 0; i < chanInputList.Count; i++)
                    {
                        tmpInput.inputAttr[i] = (DSP.Protocol.DataStructs.input_attr)chanInputList[i].FillAudioStruct();
                        tmpInput.inputAttr[i].channelID = (short)i;
                    }
                    return tmpInput;
                case EnumDeviceType.SkyHC64_AEC:
                    DSP.Protocol.DataStructs_4aec.tag_input AEC = new DSP.Protocol.DataStructs_4aec.tag_input(0);
                    AEC.input_num = (short)DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM;
                    for (int i = 0; i < chanInputList.Count; i++)
                    {
                        AEC.inputAttr[i] = (DSP.Protocol.DataStructs_4aec.input_attr)chanInputList[i].FillAudioStruct();
                        AEC.inputAttr[i].channelID = (short)i;
                    }
                    return AEC;
                case EnumDeviceType.SkyPlus:
                    DSP.Protocol.DataStructs_64D.tag_input inputplus = new DSP.Protocol.DataStructs_64D.tag_input(0);
                    inputplus.input_num = (short)DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM;
                    for (int i = 0; i < chanInputList.Count; i++)
                    {
                        inputplus.inputAttr[i] = (DSP.Protocol.DataStructs_64D.input_attr)chanInputList[i].FillAudioStruct();
                        inputplus.inputAttr[i].channelID = (short)i;
                    }
                    return inputplus;
                // Only channel 0 is packed, and input_num keeps whatever tag_input(0) set. Float
                // values are cast to short, so fractions are dropped: 12.7 becomes 12. Booleans
                // are sent as 1 or 0.
                case EnumDeviceType.TYPE_nmc:
                    // NMC麦克风只有一个通道，参数为增益范围、增益、幻象、灵敏度、相位与静音
                    DSP.Protocol.DataStructs.tag_input nmcInput = new DSP.Protocol.DataStructs.tag_input(0);
                    ChanInput mic = chanInputList[0];
                    nmcInput.inputAttr[0].mingain = (short)mic.N_MinGain.Value;
                    nmcInput.inputAttr[0].maxgain = (short)mic.N_MaxGain.Value;
                    nmcInput.inputAttr[0].gain = (short)mic.N_Gain.Value;
                    nmcInput.inputAttr[0].phant = (short)(mic.Phant ? 1 : 0);
                    nmcInput.inputAttr[0].sensitivity = mic.N_Sensitivity.Value;
                    nmcInput.inputAttr[0].phase = (short)(mic.Phase ? 1 : 0);
                    nmcInput.inputAttr[0].mute = (short)(mic.Mute ? 1 : 0);
                    return nmcInput;
            }
            // Any model without a case here, SKYPRO included, gets null.
            return null;
        }

        /// <summary>
        /// 参数结构拷贝
        /// </summary>
        /// <param name="Aud_struct"></param>
        public override void FillParams(object Aud_struct)
        {
            // Inverse of FillAudioStruct: the struct is cast to the current model's type, and
            // entries 0 to TOTALINPUTNUM - 1 are copied into the channel list by index.
            switch (DeviceType)
            {
                case EnumDeviceType.Sky44DA:
                    DSP.Protocol.DataStructs_44DA.tag_input tmpInput44DA = (DSP.Protocol.DataStructs_44DA.tag_input)Aud_struct;
                    for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM; i++)
                    {
                        chanInputList[i].FillParams(tmpInput44DA.inputAttr[i]);
                    }
                    break;
                case EnumDeviceType.SkyHC64:
                case EnumDeviceType.SkyHC64_H:
                case EnumDeviceType.SkyHC64_O:
                    var tmpInput = (DSP.Protocol.DataStructs.tag_input)Aud_struct;
                    for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM; i++)
                    {
                        chanInputList[i].FillParams(tmpInput.inputAttr[i]);
                    }
                    break;
                case EnumDeviceType.SkyHC64_AEC:
                    DSP.Protocol.DataStructs_4aec.tag_input AEC = (DSP.Protocol.DataStructs_4aec.tag_input)Aud_struct;
                    for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM; i++)
                    {
                        chanInputList[i].FillParams(AEC.inputAttr[i]);
                    }
                    break;
                case EnumDeviceType.SkyPlus:
                    DSP.Protocol.DataStructs_64D.tag_input input64d = (DSP.Protocol.DataStructs_64D.tag_input)Aud_struct;
                    for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALINPUTNUM; i++)
                    {
                        chanInputList[i].FillParams(input64d.inputAttr[i]);
                    }
                    break;
                case EnumDeviceType.TYPE_nmc:
                    // NMC values are divided by 100, so a struct gain of 1200 becomes 12.0. Phant,
                    // phase and mute are true only when the field is exactly 1.
                    DSP.Protocol.DataStructs.input_attr micAttr = ((DSP.Protocol.DataStructs.tag_input)Aud_struct).inputAttr[0];
                    chanInputList[0].MinGain = micAttr.mingain / 100f;
                    chanInputList[0].MaxGain = micAttr.maxgain / 100f;
                    chanInputList[0].Gain = micAttr.gain / 100f;
                    chanInputList[0].Phant = micAttr.phant == 1;
                    chanInputList[0].Sensitivity = micAttr.sensitivity;
                    chanInputList[0].Phase = micAttr.phase == 1;
                    chanInputList[0].Mute = micAttr.mute == 1;
                    // NMC设备没有自动混音跟踪
                    return;
            }
            // Reached by every model except NMC. This includes models with no case above, which
            // change no channels but still register this instance.
            if (ParamManagerCollection.DicParamManager[DevIP].automixerFollowModel.Input != this)
                ParamManagerCollection.DicParamManager[DevIP].automixerFollowModel.Input = this;
        }
        public override void Paste(BaseParam param)
        {

        }


    }

}
