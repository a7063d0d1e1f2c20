/*
 * Holds the output-channel parameters of one DSP device, identified by its IP address, and
 * converts them to and from that device's protocol structures. InitParam must run first: it stores
 * the device type and address, then builds one ChanOutput per configured output with value ranges,
 * names, link and Dante visibility, and a property-change subscription. FillAudioStruct packs the
 * channels into the tag_output layout chosen by DeviceType, and FillParams unpacks a received
 * structure back into the same channels. ResetParam and FillParams also register this instance as
 * the Output of the device's automixer follow model. Cam_PropertyChanged couples the channels'
 * NetChannelA/NetChannelB choices.
 */
using DSP.Config;
using System.Collections.ObjectModel;
using System.Windows;

using SimpleMvvmToolkit;
using DSP.Protocol;
using NAudio;
using System.ComponentModel;
using static DSP.Protocol.DataStructs;
using static DSP.Protocol.DataStructs_64D;
using static DSP.Protocol.DataStructs_44DA;
using static DSP.Protocol.DataStructs_4aec;

namespace DSP.Models
{
     [RelaType(typeof(DSP.Protocol.DataStructs.tag_output))]
    public class OutputSource : BaseParam
    {
        /// <summary>
        /// Channels get their Cam_PropertyChanged subscription only in InitChanList; assigning a
        /// list through the setter just swaps the reference.
        /// </summary>
        private ObservableCollection<ChanOutput> chanOutputList = new ObservableCollection<ChanOutput>();
        [Compile]
        public ObservableCollection<ChanOutput> ChanOutputList
        {
            get { return chanOutputList; }
            set
            {chanOutputList = value;
            }
        }

        public OutputSource()
        {
        }
        /// <summary>
        /// The casts throw if param is not an EnumDeviceType or devIp is not an IPAddress. DevIP
        /// must be set before InitChanList, because the channel count is read from the config entry
        /// keyed by DevIP.
        /// </summary>
        public override void InitParam(object param,object devIp)
        {
            DeviceType = (EnumDeviceType)param;
            DevIP = (System.Net.IPAddress)devIp;
            InitChanList();
        }
        public override void ResetParam()
        {
            // Channels keep their count and index but are renamed to plain numbers, so "OUT3" from
            // InitChanList becomes "3".
            ResetChanList();
            // Re-registers this instance with the automixer follow model, in case another
            // OutputSource had been assigned there.
            if (ParamManagerCollection.DicParamManager[DevIP].automixerFollowModel.Output != this)
            {
                ParamManagerCollection.DicParamManager[DevIP].automixerFollowModel.Output = this;
            }
        }
        private void ResetChanList()
        {

            for (int i = 0; i < ChanOutputList.Count; i++)
            {
                ChanOutputList[i].ChanName = (i + 1).ToString();
                ChanOutputList[i].ResetParam();
            }
        }
        private void InitChanList()
        {
            // Clearing first means a repeated InitParam rebuilds the list instead of appending a
            // second set of channels.
            ChanOutputList.Clear();

            // j counts channels in pairs so every second channel shows its link control: i=0 gives
            // j=1 (collapsed), i=1 gives j=2 (visible, j reset to 0), i=2 collapsed, i=3 visible.
            int j = 0;
            for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM; i++)
            {
                ChanOutput co = new ChanOutput();
                co.DevIP = DevIP;
                co.ChanName = "OUT" + (i + 1).ToString();
                // Gain, step, max gain and min gain all share the range -7200 to 1200; gain starts
                // at 0, max gain at the top, min gain and level at the floor.
                co.N_Gain.Max = 1200;
                co.N_Gain.Min = -7200;
                co.N_Gain.Value = 0.0f;
                co.N_Step.Max = 1200;
                co.N_Step.Min = -7200;
                co.Level = -7200;
                co.N_MaxGain.Max = 1200;
                co.N_MaxGain.Min = -7200;
                co.N_MaxGain.Value = 1200.0f;
                co.N_MinGain.Max = 1200;
                co.N_MinGain.Min = -7200;
                co.N_MinGain.Value = -7200.0f;
                co.N_Mute.Value = false;
                co.N_Phase.Value = false;
                co.ChanIndex = i;
                co.Sen0 = true;
                co.Link = false;
                co.PropertyChanged += Cam_PropertyChanged;

                // Dante visibility is only ever switched on by this test and the LOCALINPUTNUM
                // tests below, so a channel becomes visible if either threshold is reached; only
                // the USB case resets it.
                if (i >= DSPParamConfigCollection.DicDSPParamConfig[DevIP].LOCALOUTPUTNUM)
                    co.DanteVisibility = Visibility.Visible;

                j++;
                if (j == 2)
                {
                    co.LinkVisible = Visibility.Visible;
                    j = 0;
                }
                else
                {

                    co.LinkVisible = Visibility.Collapsed;
                }

                if (DeviceType == EnumDeviceType.ESD6224 || DeviceType == EnumDeviceType.EnumDevice_ESD6224_Dante || DeviceType == EnumDeviceType.EnumDevice_CAN620D || DeviceType == EnumDeviceType.EnumDevice_CAN300IOD_Dante)
                {
                    if (i >= DSPParamConfigCollection.DicDSPParamConfig[DevIP].LOCALINPUTNUM)
                        co.DanteVisibility = Visibility.Visible;

                    // On these four device types the last channel is the USB output, e.g. with
                    // TOTALOUTPUTNUM 8, index 7 becomes "USB OUT8" and both Dante visibilities are
                    // collapsed, overriding the earlier tests.
                    if (i == DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM - 1)
                    {
                        co.ChanName = "USB OUT" + (i + 1).ToString();
                        co.DanteVisibility = Visibility.Collapsed;
                        co.ReverseDanteVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (i >= DSPParamConfigCollection.DicDSPParamConfig[DevIP].LOCALINPUTNUM)
                        co.DanteVisibility = Visibility.Visible;
                }
                
                // DeviceType is copied so each channel's own FillAudioStruct and FillParams can
                // pick the matching struct layout.
                co.DeviceType = DeviceType;
                ChanOutputList.Add(co);
            }

        }
        /// <summary>
        /// Only NetChannelA and NetChannelB changes matter. When the changed channel has IsEnableA
        /// (or B) set, every other channel's IsEnableA (or B) becomes the inverse of its
        /// NetChannelA (or B): selecting the network channel on one output disables it on the rest,
        /// and deselecting re-enables them. Channels are matched by ChanIndex, not by reference.
        /// </summary>
        void Cam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ChanOutput chanOut = sender as ChanOutput;
            switch (e.PropertyName)
            {
                case "NetChannelA":
                    if (chanOut.IsEnableA)
                    {
                        foreach (var chan in ChanOutputList)
                        {
                            if (chan.ChanIndex != chanOut.ChanIndex)
                                chan.IsEnableA = !chanOut.NetChannelA;
                        }
                    }
                    break;
                case "NetChannelB":
                    if (chanOut.IsEnableB)
                    {
                        foreach (var chan in ChanOutputList)
                        {
                            if (chan.ChanIndex != chanOut.ChanIndex)
                                chan.IsEnableB = !chanOut.NetChannelB;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Each branch builds the structure for its device family, sets output_num to
        /// TOTALOUTPUTNUM, copies each channel's output_attr and overwrites channelID with the list
        /// position, so a list of 8 yields channel IDs 0 to 7. Each channel's FillAudioStruct must
        /// return the output_attr type of the same family or the cast throws, and outputAttr must
        /// have room for every channel in the list.
        /// </summary>
        public override object FillAudioStruct()
        {
            switch (DeviceType)
            {
                case EnumDeviceType.EnumDevice_CAN300IOD_Dante:
                    {
                        DSP.Protocol.DataStructs_44DA.tag_output outputParam = new DSP.Protocol.DataStructs_44DA.tag_output(0);
                        outputParam.output_num = (short)DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM;
                        for (int i = 0; i < chanOutputList.Count; i++)
                        {
                            outputParam.outputAttr[i] = (DSP.Protocol.DataStructs_44DA.output_attr)chanOutputList[i].FillAudioStruct();
                            outputParam.outputAttr[i].channelID = (short)i;
                        }
                        return outputParam;
                    }
                // These three device types share the base DataStructs layout.
                case EnumDeviceType.EnumDevice_ESD6224_Dante:
                case EnumDeviceType.EnumDevice_DDA:
                case EnumDeviceType.EnumDevice_CAN620D:
                    {
                        DSP.Protocol.DataStructs.tag_output outputParam = new DSP.Protocol.DataStructs.tag_output(0);
                        outputParam.output_num = (short)DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM;
                        for (int i = 0; i < chanOutputList.Count; i++)
                        {
                            outputParam.outputAttr[i] = (DSP.Protocol.DataStructs.output_attr)chanOutputList[i].FillAudioStruct();
                            outputParam.outputAttr[i].channelID = (short)i;
                        }
                        return outputParam;
                    }
                case EnumDeviceType.EnumDevice_CAN600D:
                    {
                        DSP.Protocol.DataStructs_4aec.tag_output outputParam = new DSP.Protocol.DataStructs_4aec.tag_output(0);
                        outputParam.output_num = (short)DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM;
                        for (int i = 0; i < chanOutputList.Count; i++)
                        {
                            outputParam.outputAttr[i] = (DSP.Protocol.DataStructs_4aec.output_attr)chanOutputList[i].FillAudioStruct();
                            outputParam.outputAttr[i].channelID = (short)i;
                        }
                        return outputParam;
                    }
                case EnumDeviceType.EnumDevice_CAN660:
                    {
                        DSP.Protocol.DataStructs_64D.tag_output outputParam = new DSP.Protocol.DataStructs_64D.tag_output(0);
                        outputParam.output_num = (short)DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM;
                        for (int i = 0; i < chanOutputList.Count; i++)
                        {
                            outputParam.outputAttr[i] = (DSP.Protocol.DataStructs_64D.output_attr)chanOutputList[i].FillAudioStruct();
                            outputParam.outputAttr[i].channelID = (short)i;
                        }
                        return outputParam;
                    }
            }
            // Device types without a case here, such as EnumDeviceType.ESD6224, produce no
            // structure and the caller receives null.
            return null;
        }

        /// <summary>
        /// Aud_struct must be the tag_output type that FillAudioStruct would build for the current
        /// DeviceType, otherwise the cast throws. The loops run to TOTALOUTPUTNUM, not the list
        /// count, so the list must already hold that many channels, as InitChanList builds it.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            switch (DeviceType)
            {
                case EnumDeviceType.EnumDevice_CAN300IOD_Dante:
                    {
                        DSP.Protocol.DataStructs_44DA.tag_output outputParam = (DSP.Protocol.DataStructs_44DA.tag_output)Aud_struct;
                        for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM; i++)
                        {
                            chanOutputList[i].FillParams(outputParam.outputAttr[i]);
                        }
                    }
                    break;
                case EnumDeviceType.EnumDevice_ESD6224_Dante:
                case EnumDeviceType.EnumDevice_DDA:
                case EnumDeviceType.EnumDevice_CAN620D:
                    {
                        DSP.Protocol.DataStructs.tag_output outputParam = (DSP.Protocol.DataStructs.tag_output)Aud_struct;
                        for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM; i++)
                        {
                            chanOutputList[i].FillParams(outputParam.outputAttr[i]);
                        }
                    }
                    break;
                case EnumDeviceType.EnumDevice_CAN600D:
                    {
                        DSP.Protocol.DataStructs_4aec.tag_output outputParam = (DSP.Protocol.DataStructs_4aec.tag_output)Aud_struct;
                        for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM; i++)
                        {
                            chanOutputList[i].FillParams(outputParam.outputAttr[i]);
                        }
                    }
                    break;
                case EnumDeviceType.EnumDevice_CAN660:
                    {
                        DSP.Protocol.DataStructs_64D.tag_output outputParam = (DSP.Protocol.DataStructs_64D.tag_output)Aud_struct;
                        for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DevIP].TOTALOUTPUTNUM; i++)
                        {
                            chanOutputList[i].FillParams(outputParam.outputAttr[i]);
                        }
                    }
                    break;
            }

            // Runs for every device type, including those with no case above, where no channel is
            // updated but the registration still happens.
            if (ParamManagerCollection.DicParamManager[DevIP].automixerFollowModel.Output != this)
            {
                ParamManagerCollection.DicParamManager[DevIP].automixerFollowModel.Output = this;
            }
        }
    }
}
