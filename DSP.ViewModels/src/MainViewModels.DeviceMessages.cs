/*
 * Reacts to device-manager and message-manager events for the one device this view model is bound
 * to (_demoip), and keeps its parameter and meter models in step with that device. Parameter-set
 * packets are decoded into a string key and written into the matching NotifyValue in the device's
 * ParamManager. Level packets are collected into the shared TotalLevelData buffer and then spread
 * over the meter models by SetMeters. The loading, exporting and finished-loading handlers share
 * the _isLoadingParam flag: while it is true, level packets are dropped. The finished-loading
 * handler stores the device's setup structure, parses it and starts level and source
 * notifications. A few commands at the end save a scene or start a firmware upgrade.
 */
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using static DSP.Protocol.DataStructs_44DA;
using static DSP.Protocol.DataStructs_4aec;
using static DSP.Protocol.DataStructs_64D;
using DSP.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace DSP.ViewModels
{
    public partial class MainViewModels : SimpleMvvmToolkit.ViewModelBase<MainViewModels>
    {
        #region 事件

        /// <summary>
        /// Events for any IP other than _demoip return at once, so one manager can serve several
        /// view models without one clearing another's state.
        /// </summary>
        private void DevManager_CurrentDeviceOfflined(object sender, NetEventArgs e)
        {
            if (!e.IP.Equals(this._demoip))
            {
                return;
            }

            #region 如果断线,各项指标置为空值
           
            // Both meter resets check for a null model, so the handler still works when input or
            // output models were never built for this device; each channel level is set to the
            // fixed value -7200.
            InputSource inputModel = InputViewModel.InputModel(this._demoip);
            if (inputModel != null)
            {
                foreach (var ci in inputModel.ChanInputList)
                {
                    ci.Level = -7200f;
                }
            }

            OutputSource outputModel = OutputViewModel.OutputModel(this._demoip);
            if (outputModel != null)
            {
                foreach (var co in outputModel.ChanOutputList)
                {
                    co.Level = -7200f;
                }
            }
            #endregion

            // Drops both online flags so the view shows the device as disconnected.
            this.IsAdminOnline = false;
            this.IsDeviceOnline = false;
            // MuteAll is cleared while the manager's IsSendToDevice flag is false, and the flag is
            // set back to true straight after; anything triggered by that assignment therefore
            // sees the flag off.
            ParamManagerCollection.DicParamManager[this._demoip].IsSendToDevice = false;
            MuteAll = false;
            ParamManagerCollection.DicParamManager[this._demoip].IsSendToDevice = true;
        }

        /// <summary>
        /// ProcParamSetted事件
        /// </summary>
        private void MsgManager_ProcParamSetted(object sender, NetEventArgs e)
        {
            // Any failure below, such as a missing dictionary key or a packet too short for the
            // offsets read, is swallowed and the packet is dropped.
            try
            {
                byte[] data = (byte[])e.obj;
                if (data != null)
                {
                    // Group +  Index
                    int tag1 = DataConvert.BytesToInt(data, 0, 2);
                    // Bytes 0-1 hold the group (tag1) and bytes 2-3 the index (tag2); the key is
                    // tag1 followed by tag2 padded to two digits, so tag1 = 12 and tag2 = 3 give
                    // "1203", and tag2 = 15 gives "1215".
                    int tag2 = DataConvert.BytesToInt(data, 2, 2);
                    string DSPIndex = tag1.ToString() + (tag2 < 10 ? "0" + tag2.ToString() : tag2.ToString());

                    // A two-part key that already exists names a plain parameter whose value sits
                    // in bytes 4-5; any other packet needs a third key part and is handled in the
                    // else branch.
                    if (ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic.ContainsKey(DSPIndex))
                    {
                        int value = DataConvert.BytesToInt(data, 4, 2);
                        // BytesToInt gives an unsigned reading of 0..65535; above 32767 the same
                        // two bytes are reread as a signed Int16 with BitConverter. The signed
                        // reading is kept only when it lies inside the parameter's Min..Max,
                        // otherwise the unsigned reading is restored, so parameters whose range is
                        // all positive still get large values.
                        if (value > 32767)
                        {
                            value = BitConverter.ToInt16(data, 4);
                            if (value <= Convert.ToInt32(ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value.Max)
                                && value >= Convert.ToInt32(ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value.Min))
                            {
                            }
                            else
                            {
                                value = DataConvert.BytesToInt(data, 4, 2);
                            }
                        }
                        // The write is bracketed by setting the field's NotSendToDevice to true
                        // and back to false, so the flag is true only while the value coming from
                        // the device is assigned.
                        ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].FieldInfo.NotSendToDevice = true;
                        ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value.Value = value;
                        ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].FieldInfo.NotSendToDevice = false;
                    }
                    else
                    {
                        #region Mixer相关
                        // The DspParamDic[tag1] lookup throws when tag1 is unknown, which ends
                        // handling through the outer catch.
                        if (ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[tag1].DspType == EnumDspType.AUTOMIXER
                          || ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[tag1].DspType == EnumDspType.AutoGateMixer)
                        {
                            // For mixers, byte 4 is the input and byte 5 the output; the cell
                            // number is output * TOTALINPUTNUM_MIXER + input, padded to two
                            // digits. With 8 mixer inputs, output 2 and input 3 give 19, so key
                            // "1203" becomes "120319".
                            int inIndex = DataConvert.BytesToInt(data, 4, 1);
                            int outIndex = DataConvert.BytesToInt(data, 5, 1);
                            int dspIndex = outIndex * DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALINPUTNUM_MIXER + inIndex;
                            DSPIndex = DSPIndex + (dspIndex > 9 ? dspIndex.ToString() : "0" + dspIndex.ToString());
                        }
                        //非Mixer
                        else
                        {
                            // For other processors, bytes 4-5 give the third key part, padded to
                            // two digits: tag3 = 4 turns "1203" into "120304".
                            int tag3 = DataConvert.BytesToInt(data, 4, 2);
                            DSPIndex = DSPIndex + (tag3 < 10 ? "0" + tag3.ToString() : tag3.ToString());
                            if (ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[tag1].DspType == EnumDspType.OutputChannelNr)
                            {
                                int addData = BitConverter.ToInt16(data, 6);
                                var tempdic = ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic.Where(p => p.Value.Param.DspType == EnumDspType.OutputChannelNr).ToList();
                            }
                        }
                        #endregion
                        // A three-part key not present in IndexDspParamDic means the packet is
                        // ignored.
                        if (ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic.ContainsKey(DSPIndex))
                        {
                            // String parameters carry UTF-8 text from byte 6 to the end of the
                            // packet; everything from the first NUL character onward is removed,
                            // so a padded fixed-length name ends up as just its text.
                            if (ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value is NotifyValue<string>)
                            {
                                ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].FieldInfo.NotSendToDevice = true;
                                string value = UTF8Encoding.UTF8.GetString(data, 6, data.Length - 6);
                                int index = value.IndexOf('\0');
                                if (index >= 0) value = value.Remove(index);
                                ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value.Value = value;
                                ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].FieldInfo.NotSendToDevice = false;
                            }
                            else
                            {
                                // 储存数值
                                int addData = BitConverter.ToInt16(data, 6);
                                // Numeric values are applied only when the target NotifyValue is
                                // registered in NotifyValueDic, because the NotSendToDevice flag
                                // is set through that dictionary's entry.
                                if (ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic.ContainsKey(ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value))
                                {
                                    ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic[ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value].FieldInfo.NotSendToDevice = true;
                                    // For N_Step fields the signed value at byte 6 is not stored
                                    // as is; it is added to the N_Gain of the channel given by
                                    // ItemIndexs[0]. A gain of 10 and a step of -3 leave 7.
                                    if (ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].FieldInfo.FieldName == "N_Step")
                                    {
                                        int index = ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].FieldInfo.ItemIndexs[0];
                                        ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].FieldInfo.NotSendToDevice = true;
                                        // Param being an InputSource selects the input channel
                                        // list; any other Param is treated as an output and uses
                                        // OutputViewModel's channel list.
                                        if (ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Param is InputSource)
                                        {
                                            // The N_Gain change is bracketed by NotSendToDevice on
                                            // N_Gain's own NotifyValueDic entry, and that
                                            // bracketing is skipped when N_Gain is not registered.
                                            if (ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic.ContainsKey(InputViewModel.InputModel(this._demoip).ChanInputList[index].N_Gain))
                                            {
                                                ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic[InputViewModel.InputModel(this._demoip).ChanInputList[index].N_Gain].FieldInfo.NotSendToDevice = true;
                                            }
                                            InputViewModel.InputModel(this._demoip).ChanInputList[index].N_Gain.Value += addData;
                                            if (ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic.ContainsKey(InputViewModel.InputModel(this._demoip).ChanInputList[index].N_Gain))
                                            {
                                                ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic[InputViewModel.InputModel(this._demoip).ChanInputList[index].N_Gain].FieldInfo.NotSendToDevice = false;
                                            }
                                        }
                                        else
                                        {
                                            if (ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic.ContainsKey(OutputViewModel.OutputModel(this._demoip).ChanOutputList[index].N_Gain))
                                            {
                                                ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic[OutputViewModel.OutputModel(this._demoip).ChanOutputList[index].N_Gain].FieldInfo.NotSendToDevice = true;
                                            }
                                            OutputViewModel.OutputModel(this._demoip).ChanOutputList[index].N_Gain.Value += addData;
                                            if (ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic.ContainsKey(OutputViewModel.OutputModel(this._demoip).ChanOutputList[index].N_Gain))
                                            {
                                                ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic[OutputViewModel.OutputModel(this._demoip).ChanOutputList[index].N_Gain].FieldInfo.NotSendToDevice = false;
                                            }
                                        }
                                        ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].FieldInfo.NotSendToDevice = false;
                                    }
                                    else
                                    {
                                        // value re-reads bytes 4-5 (the same bytes as tag3); its
                                        // parity decides, for the two listed tag pairs, which of
                                        // two neighbouring keys gets the data.
                                        int value = DataConvert.BytesToInt(data, 4, 2);
                                        // temp joins tag1 and tag2 without padding, unlike
                                        // DSPIndex, so tag1 = 299 and tag2 = 11 give "29911".
                                        string temp = tag1.ToString() + tag2.ToString();
                                        if (temp == "29911" || temp == "29507")
                                        {
                                            // For an even value the current entry's flag is
                                            // cleared and the key moves up by one numerically, so
                                            // "2991104" becomes "2991105" and the signed value at
                                            // byte 6 goes to that neighbouring entry; odd values
                                            // stay on the original key.
                                            if (value % 2 == 0)
                                            {
                                                ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic[ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value].FieldInfo.NotSendToDevice = false;
                                                DSPIndex = (Convert.ToInt32(DSPIndex) + 1).ToString();
                                            }
                                            ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value.Value = addData;
                                        }
                                        else
                                        {
                                            // Other numeric parameters take the signed Int16 at
                                            // byte 6 directly, so bytes FF FF give -1.
                                            ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value.Value = addData;
                                        }
                                    }
                                    // DSPIndex may have been shifted by the parity rule above;
                                    // this line clears NotSendToDevice for the entry the key names
                                    // now, which must also be registered in NotifyValueDic or the
                                    // indexer throws into the outer catch.
                                    ParamManagerCollection.DicParamManager[this._demoip].NotifyValueDic[ParamManagerCollection.DicParamManager[this._demoip].IndexDspParamDic[DSPIndex].Value].FieldInfo.NotSendToDevice = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// LevelReported事件
        /// </summary>
        private void MsgManager_LevelReported(object sender, NetEventArgs e)
        {
            try
            {
                // While a parameter load or export is running (_isLoadingParam set by the loading
                // and exporting handlers), level packets are dropped so meters are not written
                // while the models are being rebuilt.
                if ((bool)_isLoadingParam)
                {
                    return;
                }

                #region 处理127.0.0.1的处理
                // Packets tagged with the loopback address are mapped back to the real device by
                // matching e.tag against each searched device's conTag.
                if (e.IP.Equals(IPAddress.Parse("127.0.0.1")))
                {
                    Device device = DevManager.SearchedDevices.Values.FirstOrDefault(c => c.conTag == e.tag.ToString());
                    if (device != null)
                    {
                        e.IP = device.IPAddr;
                    }
                }
                #endregion

                // Each level packet fills a 1008-byte slot of TotalLevelData; packet k is copied
                // to offset k * 1008, so packet 2 lands at 2016. e.tag is read as the total packet
                // count and e.tag2 as this packet's index.
                int sizePerPacket = 1008;

                int allPacketCount = int.Parse(e.tag.ToString());
                int currentPacketIndex = int.Parse(e.tag2.ToString());
                byte[] levelBytes = (byte[])e.obj;

                int _inputnum = DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALINPUTNUM;
                int _outputnum = DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALOUTPUTNUM;

                int curPos = currentPacketIndex * sizePerPacket;
                // ConstrainedCopy throws when the slot runs past the end of TotalLevelData, and
                // that packet is then lost through the catch below.
                Array.ConstrainedCopy(levelBytes, 0, ParamManagerCollection.DicParamManager[this._demoip].TotalLevelData, curPos, levelBytes.Length);

                // Meters are refreshed only after the last packet (index = count - 1). For 3
                // packets with 500 bytes in the last one, the assembled data is 2 * 1008 + 500 =
                // 2516 bytes long.
                if (currentPacketIndex == allPacketCount - 1)
                {
                    byte[] alllevelData = new byte[currentPacketIndex * sizePerPacket + levelBytes.Length];
                    Array.ConstrainedCopy(ParamManagerCollection.DicParamManager[this._demoip].TotalLevelData, 0, alllevelData, 0, alllevelData.Length);
                    SetMeters(ParamManagerCollection.DicParamManager[this._demoip]);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Walks the manager's meter descriptors (ListLevelData) in parallel; each one names a
        /// processor (dspIndex), its type and its byte offset in TotalLevelData, and the matching
        /// model gets the readings found at that offset.
        /// </summary>
        private void SetMeters(ParamManager parammanager)
        {
            try
            {
                // Parallel.ForEach gathers exceptions from its workers into one
                // AggregateException, which the outer catch swallows, so one bad descriptor can
                // stop the rest of the pass.
                Parallel.ForEach(parammanager.ListLevelData, dMeter =>
                {
                    //以前只有输入输出的仪表会在设备初始化,现在很多地方都会在设备初始化时设置默认的仪表,为了保持兼容性和同步性,在这里加个判断
                    if (!ParamManagerCollection.DicParamManager[this._demoip].DspParamDic.ContainsKey(dMeter.dspIndex))
                        return;
                    // Input, output, feedback and automixer readings are written straight from the
                    // worker thread and are not scaled; every other type is queued to the UI
                    // dispatcher and divided by 100, so a reading of -200 becomes -2.0f.
                    switch (dMeter.ptype)
                    {
                        // Input and output meters hold one two-byte value per channel at offset +
                        // j * 2 for each channel the config counts, so channel 3 reads bytes
                        // offset+6 and offset+7.
                        case eproc_type.PROC_INPUT:
                            {
                                InputSource input = (InputSource)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];

                                for (int j = 0; j < DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALINPUTNUM; j++)
                                    input.ChanInputList[j].Level = (float)(short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + j * 2, 2);
                            }
                            break;
                        case eproc_type.PROC_EXPANDER:
                            {
                                // The dispatched lambdas read TotalLevelData when the dispatcher
                                // runs them, not when they are queued, so a later level report
                                // that has already overwritten the buffer supplies the values.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Expander expander = (Expander)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];
                                    expander.Level = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset, 2) / 100.0f;
                                }));
                            }
                            break;
                        case eproc_type.PROC_DUCKER:
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Ducker ducker = (Ducker)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];
                                    ducker.CLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset, 2) / 100.0f;
                                }));

                            }
                            break;
                        // SPL meters carry two values: CLevel at offset and CLevel2 at offset + 2,
                        // both divided by 100.
                        case eproc_type.PROC_CONTINUNOUS_SPL:
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Random r = new Random();
                                    SPL outputSource = (SPL)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];
                                    outputSource.CLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset, 2) / 100.0f;
                                    outputSource.CLevel2 = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + 2, 2) / 100.0f;
                                }));
                            }
                            break;
                        case eproc_type.PROC_GATING:
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Gate gate = (Gate)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];
                                    gate.CLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset, 2) / 100.0f;
                                }));
                            }
                            break;
                        // Compressor, AGC and limiter meters share one layout: CLevel at offset
                        // and OutLevel at offset + 2, each divided by 100.
                        case eproc_type.PROC_COMPRESS:
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Compress outputSource = (Compress)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];
                                    outputSource.CLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset, 2) / 100.0f;
                                    outputSource.OutLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + 2, 2) / 100.0f;
                                }));
                            }
                            break;
                        case eproc_type.PROC_AGC:
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    AGC outputSource = (AGC)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];
                                    outputSource.CLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset, 2) / 100.0f;
                                    outputSource.OutLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + 2, 2) / 100.0f;
                                }));
                            }
                            break;
                        // Feedback data uses four bytes per channel, frequency (FC) then gain
                        // divided by 100, for 16 channels or 8 on AVI440. Channels whose IsNotManu
                        // is false keep their values, and errors here are swallowed so the other
                        // meters still update.
                        case eproc_type.PROC_FEEDBACK:
                            {
                                try
                                {
                                    AFC outputSource = (AFC)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];
                                    int i = 16;
                                    switch (this._deviceType)
                                    {
                                        case EnumDeviceType.AVI440:
                                            i = 8;
                                            break;
                                    }
                                    for (int num = 0; num < i; num++)
                                    {
                                        if (outputSource.ChanAFCList[num].IsNotManu)
                                        {
                                            outputSource.ChanAFCList[num].FC = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + num * 4, 2);
                                            outputSource.ChanAFCList[num].Gain = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + num * 4 + 2, 2) / 100.0f;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            break;
                        // Automixer data uses four bytes per channel, InLevel then GainLevel, both
                        // unscaled; AMType decides whether AmData is read as a SharingMixer or a
                        // GateMixer, and the loop runs over that list's Count.
                        case eproc_type.PROC_AUTOMIXER:
                            {
                                AutoMixer outputSource = (AutoMixer)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];
                                if (outputSource != null)
                                {
                                    switch (outputSource.AMType)
                                    {
                                        case eproc_type.PROC_AUTOMIXER:
                                            SharingMixer output = outputSource.AmData as SharingMixer;
                                            if (output != null)
                                            {
                                                for (int num = 0; num < output.ChanAutoMixerList.Count; num++)
                                                {
                                                    if (num == 9)
                                                    {
                                                        output.ChanAutoMixerList[num].InLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + num * 4, 2);
                                                        output.ChanAutoMixerList[num].GainLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + num * 4 + 2, 2);
                                                    }
                                                    else
                                                    {
                                                        output.ChanAutoMixerList[num].InLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + num * 4, 2);
                                                        output.ChanAutoMixerList[num].GainLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + num * 4 + 2, 2);
                                                    }

                                                }
                                            }
                                            break;
                                        case eproc_type.PROC_GATING_AUTOMIXER:
                                            GateMixer output1 = outputSource.AmData as GateMixer;
                                            if (output1 != null)
                                            {
                                                for (int num = 0; num < output1.ChanAutoMixerList.Count; num++)
                                                {
                                                    output1.ChanAutoMixerList[num].InLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + num * 4, 2);
                                                    output1.ChanAutoMixerList[num].GainLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + num * 4 + 2, 2);
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                            break;
                        case eproc_type.PROC_LIMIT:
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Limiter outputSource = (Limiter)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];
                                    outputSource.CLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset, 2) / 100.0f;
                                    outputSource.OutLevel = (short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + 2, 2) / 100.0f;

                                }));

                            }

                            break;
                        // Output meters use the same two-bytes-per-channel layout as inputs,
                        // counted by TOTALOUTPUTNUM.
                        case eproc_type.PROC_OUTPUT:
                            OutputSource output2 = (OutputSource)ParamManagerCollection.DicParamManager[this._demoip].DspParamDic[dMeter.dspIndex];

                            for (int j = 0; j < DSPParamConfigCollection.DicDSPParamConfig[this._demoip].TOTALOUTPUTNUM; j++)
                            {
                                output2.ChanOutputList[j].Level = (float)(short)DataConvert.BytesToInt(parammanager.TotalLevelData, dMeter.offset + j * 2, 2);
                            }
                            break;
                    }
                });
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// ProcParamGetted事件
        /// </summary>
        private void MsgManager_ProcParamGetted(object sender, NetEventArgs e)
        {
            // Turns IsSendToDevice off before the scene and setup are applied, so model updates
            // made while loading run with the flag off; the catch block turns it back on when
            // parsing fails.
            ParamManagerCollection.DicParamManager[this._demoip].IsSendToDevice = false;

            //窗体的数据在离线获取Device.Scene的数据之后再赋值给Sence
            this.Sence = DevManager.Demos[this._demoip].Device.Scene;
            // Keeps the device's scene as the last known scene so later scene changes can be
            // compared against it.
            this._lastSence = this.Sence;

            //关闭加载
            lock (this._loadingParamLock)
            {
                // Clearing the flag under the same lock the loading handlers use lets
                // MsgManager_LevelReported accept level packets again.
                this._isLoadingParam = false;
            }

            // The overlay is hidden through the dispatcher and, when the device's Cuds flag is
            // set, also straight away on this thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.ProcParamLoadingVisibility = Visibility.Hidden; }));
            if (DevManager.Demos[this._demoip].Device.Cuds)
            {
                this.ProcParamLoadingVisibility = Visibility.Hidden;
            }
            this.IsCanChangeSence = true;

            #region 解析数据-整表
            // Stores e.obj as the setup structure for this device type; the cast throws when e.obj
            // is of another type. This switch runs before the try block, so such a failure is not
            // caught here; AVI880 and AVIC16 store nothing.
            switch (this._deviceType)
            {
                case EnumDeviceType.AVIO1660:
                case EnumDeviceType.AVIO2222:
                case EnumDeviceType.AVIO1050:
                    ParamManagerCollection.DicParamManager[this._demoip].TagSetup_Normal = (DSP.Protocol.DataStructs.tag_setup)e.obj;
                    break;
                case EnumDeviceType.AVIAEC:
                    ParamManagerCollection.DicParamManager[this._demoip].TagSetup_4Aec = (DSP.Protocol.DataStructs_4aec.tag_setup)e.obj;
                    break;
                case EnumDeviceType.AVI440:
                    ParamManagerCollection.DicParamManager[this._demoip].TagSetup_44DA = (DSP.Protocol.DataStructs_44DA.tag_setup)e.obj;
                    break;
                case EnumDeviceType.AVI640:
                    ParamManagerCollection.DicParamManager[this._demoip].TagSetup_64D = (DSP.Protocol.DataStructs_64D.tag_setup)e.obj;
                    break;
                case EnumDeviceType.AVI880:
                    break;
                case EnumDeviceType.AVIC16:
                    break;
            }
            #endregion

            try
            {
                // Return early when the Demos entry for this device is null.
                if (DevManager.Demos[this._demoip] == null)
                {
                    return;
                }

                // Channel counts come from the device only when its address matches the event's
                // IP; otherwise all four counts fall back to 16.
                if (DevManager.Demos[this._demoip].Device != null && DevManager.Demos[this._demoip].Device.IPAddr.Equals(e.IP))
                {
                    DSPParamConfigCollection.DicDSPParamConfig[this._demoip].LOCALINPUTNUM = DevManager.Demos[this._demoip].Device.localrx;
                    DSPParamConfigCollection.DicDSPParamConfig[this._demoip].DANTEINPUTNUM = DevManager.Demos[this._demoip].Device.danterx;
                    DSPParamConfigCollection.DicDSPParamConfig[this._demoip].LOCALOUTPUTNUM = DevManager.Demos[this._demoip].Device.localtx;
                    DSPParamConfigCollection.DicDSPParamConfig[this._demoip].DANTEOUTPUTNUM = DevManager.Demos[this._demoip].Device.dantetx;
                }
                else
                {
                    DSPParamConfigCollection.DicDSPParamConfig[this._demoip].LOCALOUTPUTNUM = 16;
                    DSPParamConfigCollection.DicDSPParamConfig[this._demoip].LOCALINPUTNUM = 16;
                    DSPParamConfigCollection.DicDSPParamConfig[this._demoip].DANTEINPUTNUM = 16;
                    DSPParamConfigCollection.DicDSPParamConfig[this._demoip].DANTEOUTPUTNUM = 16;
                }

                // The product name gets a Dante suffix: "D" when there is any Dante input, plus
                // the count when it is under 8. 4 inputs give "D4", 16 give "D", and 0 add nothing
                // and collapse HasDante.
                string strDante = string.Empty;
                if (DSPParamConfigCollection.DicDSPParamConfig[this._demoip].DANTEINPUTNUM > 0)
                {
                    strDante += "D";
                    if (DSPParamConfigCollection.DicDSPParamConfig[this._demoip].DANTEINPUTNUM < 8)
                    {
                        strDante += DSPParamConfigCollection.DicDSPParamConfig[this._demoip].DANTEINPUTNUM.ToString();
                    }
                }
                this.ProductType += strDante;
                this.HasDante = string.IsNullOrEmpty(strDante)
                    ? Visibility.Collapsed
                    : Visibility.Visible;
                HelperCollection.DicMsgManager[this._demoip].NotifySenceNameChanged();

                IsAdminOnline = true;
                IsDeviceOnline = true;
                // Marks the connection as complete once the online flags are set.
                DevManager.Demos[this._demoip].Device.IsConnectOver = true;
                var os = string.Empty;
                var data = new object();
                // Picks the setup structure stored above for AnalysisTop; for AVI880 and AVIC16 it
                // passes a plain new object.
                switch (this._deviceType)
                {
                    case EnumDeviceType.AVIO1660:
                    case EnumDeviceType.AVIO2222:
                    case EnumDeviceType.AVIO1050:
                        data = ParamManagerCollection.DicParamManager[this._demoip].TagSetup_Normal;
                        break;
                    case EnumDeviceType.AVIAEC:
                        data = ParamManagerCollection.DicParamManager[this._demoip].TagSetup_4Aec;
                        break;
                    case EnumDeviceType.AVI440:
                        data = ParamManagerCollection.DicParamManager[this._demoip].TagSetup_44DA;
                        break;
                    case EnumDeviceType.AVI640:
                        data = ParamManagerCollection.DicParamManager[this._demoip].TagSetup_64D;
                        break;
                    case EnumDeviceType.AVI880:
                        break;
                    case EnumDeviceType.AVIC16:
                        break;
                }
                ParamManagerCollection.DicParamManager[this._demoip].AnalysisTop(e.IP, data, this._deviceType);


                // Once the setup is parsed, level and source notifications are started and the
                // voice track is loaded; the level packets that follow are handled by
                // MsgManager_LevelReported.
                CmdManager.StartLevelNotify(this._demoip, DevManager.Demos[this._demoip].Device.IPAddr, string.Empty);
                CmdManager.StartDspSourceNotify(this._demoip, DevManager.Demos[this._demoip].Device.IPAddr, string.Empty);
                CmdManager.LoadVoiceTrack(this._demoip, DevManager.Demos[this._demoip].Device.IPAddr);
            }
            catch (System.Exception)
            {
                // Any parsing failure re-enables sending to the device and shows the
                // "tip_invalidPreset" text as an info message that needs an OK and does not close
                // by itself.
                ParamManagerCollection.DicParamManager[this._demoip].IsSendToDevice = true;
                MessageEventArgs msg1 = new MessageEventArgs();
                msg1.isAutoClose = false;
                msg1.msg = Application.Current.TryFindResource("tip_invalidPreset").ToString();
                msg1.buttonStyle = EnumButtonStyle.OK;
                msg1.messageType = EnumMessageType.INFO;
                HelperCollection.DicMsgManager[this._demoip].MsgNotify(msg1);
            }
            finally
            {
            }
        }

        /// <summary>
        /// ProcParamExporting事件
        /// </summary>
        private void MsgManager_ProcParamExporting(object sender, NetEventArgs e)
        {
            //禁用界面时间的发生
            lock (this._loadingParamLock)
            {
                // Sets the same _isLoadingParam flag as loading, so level packets are also ignored
                // during an export.
                this._isLoadingParam = true;
            }

            // The progress overlay is shown only while the device reports itself online.
            if (DevManager.Demos[this._demoip].Device.IsOnline == Visibility.Visible)
            {
                ProcParamExportingVisibility = Visibility.Visible;
            }
            else
            {
                ProcParamExportingVisibility = Visibility.Hidden;
            }

            // e may be null to show the overlay without a progress update; otherwise e.obj must be
            // an int progress value or the cast throws.
            if (e != null)
            {
                ProcParamExportingProgress = (int)e.obj;
            }
        }

        /// <summary>
        /// ProcParamLoading事件
        /// </summary>
        private void MsgManager_ProcParamLoading(object sender, NetEventArgs e)
        {
            //禁用界面时间的发生
            lock (this._loadingParamLock)
            {
                // Blocks meter updates until MsgManager_ProcParamGetted clears the flag again
                // after the load finishes.
                this._isLoadingParam = true;
            }
            if (DevManager.Demos[this._demoip].Device.IsOnline == Visibility.Visible)
            {
                ProcParamLoadingVisibility = Visibility.Visible;
            }
            else
            {
                ProcParamLoadingVisibility = Visibility.Hidden;
            }

            // Same rule as exporting: a null e only toggles the overlay, and a non-null e must
            // carry an int progress value.
            if (e != null)
            {
                ProcParamLoadingProgress = (int)e.obj;
            }
        }
        #endregion

        public SimpleMvvmToolkit.DelegateCommand SaveSenceCmd
        {
            get
            {
                // The command is built on first read and reused afterwards.
                return this.saveSenceCmd ?? (this.saveSenceCmd = new SimpleMvvmToolkit.DelegateCommand(this.saveSence));
            }
            private set { this.saveSenceCmd = value; }
        }

        public SimpleMvvmToolkit.DelegateCommand UpgradeDevCmd
        {
            get
            {
                return this.upgradeDevCmd ?? (this.upgradeDevCmd = new SimpleMvvmToolkit.DelegateCommand(this.upgradeDev));
            }
            private set { this.upgradeDevCmd = value; }
        }

        private void upgradeDev()
        {
            // An upgrade starts only when a Demos entry exists for this device.
            if (DevManager.Demos[_demoip] != null)
            {
                this.upgradeDevFile();
            }
        }

        /// <summary>
        /// Saves into the scene the device currently has selected (dev.Scene).
        /// </summary>
        private void saveSence()
        {
            var dev = DevManager.Demos[this._demoip].Device;
            if (dev != null)
            {
               CmdManager.SaveSence(this._demoip, dev.IPAddr, dev.Scene, string.Empty);
            }
        }

        /// <summary>
        /// Saves into the scene slot given by index; a negative index or a missing device does
        /// nothing.
        /// </summary>
        public void SaveSence(int index)
        {
            var dev = DevManager.Demos[this._demoip].Device;
            if (dev != null && !(index < 0))
            {
                 CmdManager.SaveSence(this._demoip, dev.IPAddr, index, string.Empty);
            }
        }
    }
}
