/*
 * Moves scene presets between a preset file and a DSP device in both directions. Export: ExportAll
 * creates an empty typed list and asks the device for scene 0. MsgManager_GetAllSenceUpload adds
 * each scene that comes back, and _exportOtherSenceTimer requests the next one until indices 0 to
 * 15 have arrived; LeadingOut then writes a devInfo header followed by every scene. Import:
 * UploadAll and UploadingAllFile split the file into a 360-byte header and 16 equal scene blocks
 * in dataList. LeadingIn copies one block into _bRead and sends packet 0, and
 * MsgManager_SenceReupload sends each later packet as the device acknowledges the previous one.
 * The two import timers step to the next scene or the next device, and all of these steps share
 * _bRead, dataList, deviceList, deviceIndex and _resendIndex.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using SimpleMvvmToolkit;
using System.Linq;
using DataStructs_4aec = DSP.Protocol.DataStructs_4aec;
using DataStructs_44DA = DSP.Protocol.DataStructs_44DA;
using DataStructs_64D = DSP.Protocol.DataStructs_64D;
using Application = System.Windows.Application;
namespace DSP.ViewModels
{
    public partial class MainViewModels : ViewModelBase<MainViewModels>
    {
        /// <summary>
        /// Runs when the device acknowledges a packet: e.obj carries the index it received and the
        /// next index is sent, so uploads advance one acknowledgement at a time. Any exception
        /// here, such as e.obj not parsing as an int, is shown as an upload failure message.
        /// </summary>
        private void MsgManager_SenceReupload(object sender, NetEventArgs e)
        {
            try
            {
                // Each reply resets _tickUploadCount to 4, the same value every other send path in
                // this file sets.
                _tickUploadCount = 4;
                // For example, an acknowledgement of "3" makes 4 the next packet to send.
                var receivePackIndex = int.Parse(e.obj.ToString());
                _currentRevPacketIndex = receivePackIndex + 1;
                // UploadAll creates dataList, so the file-import path takes the overload that
                // targets deviceList[deviceIndex] and reports through ProcParamImportingProgress;
                // otherwise the demo's own device and ProcParamUploadingProgress are used.
                if (dataList != null)
                {
                    uploadFilePacket(deviceList[deviceIndex], _uploadingSenceIndex, _currentRevPacketIndex, e.IP.ToString());
                }
                else
                {
                    uploadFilePacket(_uploadingSenceIndex, _currentRevPacketIndex, e.IP.ToString());
                }
            }
            catch (Exception)
            {
                MessageEventArgs args = new MessageEventArgs()
                {
                    msg = Application.Current.TryFindResource("tip_uploadPresetFail").ToString(),
                    buttonStyle = EnumButtonStyle.OK,
                    messageType = EnumMessageType.ERROR
                };
                HelperCollection.DicMsgManager[_demoip].MsgNotify(args);
            }
        }

        /// <summary>
        /// Cuts _bRead into packets of 1008 bytes and sends packet packIndex to the given device.
        /// Example: a 2500-byte _bRead gives totalPacket 3 and lastSize 484, so packet 0 covers
        /// bytes 0 to 1007, packet 1 covers 1008 to 2015 and packet 2 covers 2016 to 2499. When the
        /// length is an exact multiple of 1008, lastSize is 0 and the last packet is full size.
        /// </summary>
        private void uploadFilePacket(Device device, int senceIndex, int packIndex, string ip)
        {
            var dataSizePerPacket = 1008;
            var totalPacket = (int)Math.Ceiling(_bRead.Length / (dataSizePerPacket * 1.0));
            int lastSize = _bRead.Length % dataSizePerPacket;
            // An acknowledgement of the final packet asks for index totalPacket, and this return
            // ends the sequence without sending anything.
            if (packIndex >= totalPacket)
            {
                return;
            }
            byte[] packetData = null;
            if (lastSize > 0 && packIndex == (totalPacket - 1))
            {
                packetData = new byte[lastSize];
                Array.ConstrainedCopy(_bRead, packIndex * dataSizePerPacket, packetData, 0, lastSize);
            }
            else
            {
                packetData = new byte[dataSizePerPacket];
                Array.ConstrainedCopy(_bRead, packIndex * dataSizePerPacket, packetData, 0, dataSizePerPacket);
            }
            // A missing demo entry stops the upload timer and raises the upload timeout instead of
            // sending.
            if (DevManager.Demos[_demoip] == null)
            {
                _tickUploadCount = 4;
                _uploadTimer.Stop();
                HelperCollection.DicMsgManager[_demoip].RaiseUploadTimeOut();
            }
            else
            {
                if (DevManager.Demos[_demoip].Device != null)
                {
                    // When the device's DmIpaddr appears among the searched devices and weixin is
                    // set, the packet goes to a backup address as well as to the primary one.
                    if (DevManager.SearchedDevices.ContainsKey(device.DmIpaddr) && weixin)
                    {
                        // An empty ip, as on the first packet, or a reply from the primary address
                        // sends to both addresses and marks the send as a primary one.
                        if (string.IsNullOrEmpty(ip) || ip == device.IPAddr.ToString())
                        {
                            CmdManager.UploadSence(_demoip, device.IPAddr, packetData, totalPacket, packIndex, (byte)senceIndex, string.Empty);
                            CmdManager.UploadSenceToBackUpDevice(_demoip, device.DmIpaddr, packetData, totalPacket, packIndex, (byte)senceIndex, string.Empty);
                            backupsdSence = 0;
                        }
                        // A reply from the backup address resends only to the backup and sets
                        // backupsdSence to 1, which keeps the progress value below from moving.
                        if (!string.IsNullOrEmpty(device.DmIpaddr.ToString()) && ip == device.DmIpaddr.ToString())
                        {
                            backupsdSence = 1;
                            CmdManager.UploadSenceToBackUpDevice(_demoip, device.DmIpaddr, packetData, totalPacket, packIndex, (byte)senceIndex, string.Empty);
                        }
                    }
                    else
                    {
                        CmdManager.UploadSence(_demoip, device.IPAddr, packetData, totalPacket, packIndex, (byte)senceIndex, string.Empty);
                        backupsdSence = 0;
                    }
                }
                if (backupsdSence != 1)
                {
                    // Progress is packIndex over the last index: with 3 packets, index 0 gives 0,
                    // index 1 gives 50 and index 2 gives 100.
                    ProcParamImportingProgress = (int)(packIndex / (double)(totalPacket - 1) * 100);
                }
                _currentSendPacketIndex = packIndex;
                // Reaching 100 means the last packet was sent, so the upload flag, the timer and
                // the progress value are reset.
                if (ProcParamImportingProgress == 100)
                {
                    _isUploading = false;
                    _uploadTimer.Stop();
                    this.ProcParamImportingProgress = 0;
                }
            }
        }
        /// <summary>
        /// Same packet slicing as the overload above, but always aimed at the demo's own Device and
        /// reported through ProcParamUploadingProgress. On completion it also hides the uploading
        /// bar and may refresh the live parameters.
        /// </summary>
        private void uploadFilePacket(int senceIndex, int packIndex, string ip)
        {
            var dataSizePerPacket = 1008;
            var totalPacket = (int)Math.Ceiling(_bRead.Length / (dataSizePerPacket * 1.0));
            int lastSize = _bRead.Length % dataSizePerPacket; ;
            if (packIndex >= totalPacket)
            {
                return;
            }
            byte[] packetData = null;
            if (lastSize > 0 && packIndex == (totalPacket - 1))
            {
                packetData = new byte[lastSize];
                Array.ConstrainedCopy(_bRead, packIndex * dataSizePerPacket, packetData, 0, lastSize);
            }
            else
            {
                packetData = new byte[dataSizePerPacket];
                Array.ConstrainedCopy(_bRead, packIndex * dataSizePerPacket, packetData, 0, dataSizePerPacket);
            }
            if (DevManager.Demos[_demoip] == null)
            {
                _tickUploadCount = 4;
                _uploadTimer.Stop();
                HelperCollection.DicMsgManager[_demoip].RaiseUploadTimeOut();
            }
            else
            {
                if (DevManager.Demos[_demoip].Device != null)
                {
                    if (DevManager.SearchedDevices.ContainsKey(DevManager.Demos[_demoip].Device.DmIpaddr) && weixin)
                    {
                        if (string.IsNullOrEmpty(ip) || ip == DevManager.Demos[_demoip].Device.IPAddr.ToString())
                        {
                            CmdManager.UploadSence(_demoip, DevManager.Demos[_demoip].Device.IPAddr, packetData, totalPacket, packIndex, (byte)senceIndex, string.Empty);
                            CmdManager.UploadSenceToBackUpDevice(_demoip, DevManager.Demos[_demoip].Device.DmIpaddr, packetData, totalPacket, packIndex, (byte)senceIndex, string.Empty);
                            backupsdSence = 0;
                        }
                        if (!string.IsNullOrEmpty(DevManager.Demos[_demoip].Device.DmIpaddr.ToString()) && ip == DevManager.Demos[_demoip].Device.DmIpaddr.ToString())
                        {
                            backupsdSence = 1;
                            CmdManager.UploadSenceToBackUpDevice(_demoip, DevManager.Demos[_demoip].Device.DmIpaddr, packetData, totalPacket, packIndex, (byte)senceIndex, string.Empty);
                        }
                    }
                    else
                    {
                        CmdManager.UploadSence(_demoip, DevManager.Demos[_demoip].Device.IPAddr, packetData, totalPacket, packIndex, (byte)senceIndex, string.Empty);
                        backupsdSence = 0;
                    }
                }
                if (backupsdSence != 1)
                {
                    ProcParamUploadingProgress = (int)(packIndex / (double)(totalPacket - 1) * 100);
                }
                _currentSendPacketIndex = packIndex;
                if (ProcParamUploadingProgress == 100)
                {
                    _isUploading = false;
                    _uploadTimer.Stop();
                    this.ProcParamUploadingVisibility = Visibility.Hidden;
                    this.ProcParamUploadingProgress = 0;
                    // Only a scene that is the device's current Scene is reparsed into the
                    // parameter manager, through the setup struct that matches _deviceType. DSPK
                    // and NOSPEC skip the reparse.
                    if (senceIndex == DevManager.Demos[_demoip].Device.Scene)
                    {
                        switch (_deviceType)
                        {
                            case EnumDeviceType.DSP1:
                            case EnumDeviceType.DSP6:
                            case EnumDeviceType.DSP16:
                                ParamManagerCollection.DicParamManager[_demoip].AnalysisTop(DevManager.Demos[_demoip].Device.IPAddr, ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal, _deviceType);
                                break;
                            case EnumDeviceType.DSP15:
                                ParamManagerCollection.DicParamManager[_demoip].AnalysisTop(DevManager.Demos[_demoip].Device.IPAddr, ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec, _deviceType);
                                break;
                            case EnumDeviceType.DSP4:
                                ParamManagerCollection.DicParamManager[_demoip].AnalysisTop(DevManager.Demos[_demoip].Device.IPAddr, ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA, _deviceType);
                                break;
                            case EnumDeviceType.DSP5:
                                ParamManagerCollection.DicParamManager[_demoip].AnalysisTop(DevManager.Demos[_demoip].Device.IPAddr, ParamManagerCollection.DicParamManager[_demoip].TagSetup_64D, _deviceType);
                                break;
                            case EnumDeviceType.DSPK:
                                break;
                            case EnumDeviceType.NOSPEC:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the DelegateCommand bound to ExportAll on the first get and reuses it after
        /// that.
        /// </summary>
        public DelegateCommand LeadingOutCmd
        {
            get { return leadingOutCmd ?? (leadingOutCmd = new DelegateCommand(ExportAll)); }
            private set { leadingOutCmd = value; }
        }

        /// <summary>
        /// 预设文件导出
        /// </summary>
        public void ExportAll()
        {
            // Export does nothing unless the demo has a Device.
            if (DevManager.Demos[_demoip].Device != null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = Application.Current.TryFindResource("tip_dspFile").ToString() + ConfigHelper.PresetFileExt;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // GetExtension returns the extension with its dot, and the comparison is
                    // case-sensitive, so a name whose extension differs only in letter case is
                    // refused.
                    if (Path.GetExtension(dialog.FileName) != "." + ConfigHelper.PresetFileExt)
                    {
                        HelperCollection.DicMsgManager[_demoip].MsgNotify(new MessageEventArgs
                        {
                            messageType = EnumMessageType.ERROR,
                            buttonStyle = EnumButtonStyle.OK,
                            msg = Application.Current.TryFindResource("tip_errorExtension").ToString()
                        });

                        return;
                    }
                    // MyConvert.Module stays true for the whole export and is set back to false in
                    // LeadingOut; a cancelled dialog or a refused extension leaves it down.
                    MyConvert.Module = true;
                    fileName = dialog.FileName;
                    try
                    {
                        // List<tag_setup> is the default for DSP1, DSP6, DSP16 and every type not
                        // named in the switch; DSP15, DSP4 and DSP5 each get the list of their own
                        // struct.
                        Type type = typeof(List<tag_setup>);
                        switch (_deviceType)
                        {
                            case EnumDeviceType.DSP15:
                                type = typeof(List<DataStructs_4aec.tag_setup>);
                                break;
                            case EnumDeviceType.DSP4:
                                type = typeof(List<DataStructs_44DA.tag_setup>);
                                break;
                            case EnumDeviceType.DSP5:
                                type = typeof(List<DataStructs_64D.tag_setup>);
                                break;
                        }
                        // Creates the list by reflection from the chosen type, so _normalList
                        // matches the casts that MsgManager_GetAllSenceUpload applies.
                        this._normalList = type.Assembly.CreateInstance(type.FullName);
                        // Collection starts at scene 0, and each scene's reply arrives through
                        // MsgManager_GetAllSenceUpload.
                        _resendIndex = 0;
                        GetSenceInfo(_resendIndex);
                    }
                    catch (Exception ex)
                    {

                        HelperCollection.DicMsgManager[_demoip].MsgNotify(new MessageEventArgs
                        {
                            messageType = EnumMessageType.ERROR,
                            buttonStyle = EnumButtonStyle.OK,
                            msg = ex.Message
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Asks the device for one scene by sending UploadAllSence with a null payload, zero counts
        /// and the scene index cast to a byte.
        /// </summary>
        private void GetSenceInfo(int senceIndex)
        {
            CmdManager.UploadAllSence(_demoip, DevManager.Demos[_demoip].Device.IPAddr, null, 0, 0, (byte)senceIndex, string.Empty);
        }
        /// <summary>
        /// Writes the export file: the DevInfo bytes come first, then each collected scene's bytes
        /// in collection order. FileMode.Create replaces any existing file.
        /// </summary>
        private void LeadingOut()
        {
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    byte[] headBytes = DataPack.ToBytes(DevManager.Demos[_demoip].Device.DevInfo);
                    fs.Write(headBytes, 0, headBytes.Length);
                    // Items are dynamic, so the DataPack.ToBytes overload is chosen at run time
                    // from each element's struct type.
                    foreach (dynamic item in (System.Collections.IEnumerable)this._normalList)
                    {
                        byte[] sensBytes = DataPack.ToBytes(item);
                        fs.Write(sensBytes, 0, sensBytes.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                HelperCollection.DicMsgManager[_demoip].MsgNotify(new MessageEventArgs
                {
                    messageType = EnumMessageType.ERROR,
                    buttonStyle = EnumButtonStyle.OK,
                    msg = ex.Message
                });
            }
            // These lines run after both success and a caught error, so the module flag is always
            // cleared and the export tip is always shown.
            MyConvert.Module = false;
            HelperCollection.DicMsgManager[_demoip].MsgNotify(new MessageEventArgs
            {
                messageType = EnumMessageType.INFO,
                buttonStyle = EnumButtonStyle.OK,
                msg = Application.Current.TryFindResource("export_tip").ToString()
            });
        }


        /// <summary>
        /// Stops the timer so it fires only once per scene, then requests the next scene index.
        /// </summary>
        private void _exportOtherSenceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _exportOtherSenceTimer.Stop();
            _resendIndex++;
            GetSenceInfo(_resendIndex);
        }


        /// <summary>
        /// Adds a received scene to _normalList through the cast that matches _deviceType; DSPK and
        /// NOSPEC add nothing. A type mismatch throws and is reported as an error message.
        /// </summary>
        private void MsgManager_GetAllSenceUpload(object sender, NetEventArgs e)
        {
            try
            {

                switch (_deviceType)
                {
                    case EnumDeviceType.DSP1:
                    case EnumDeviceType.DSP6:
                    case EnumDeviceType.DSP16:
                        (_normalList as List<tag_setup>).Add(((tag_setup)e.obj));
                        break;
                    case EnumDeviceType.DSP15:
                        (_normalList as List<DataStructs_4aec.tag_setup>).Add(((DataStructs_4aec.tag_setup)e.obj));
                        break;
                    case EnumDeviceType.DSP4:
                        (_normalList as List<DataStructs_44DA.tag_setup>).Add(((DataStructs_44DA.tag_setup)e.obj));
                        break;
                    case EnumDeviceType.DSP5:
                        (_normalList as List<DataStructs_64D.tag_setup>).Add(((DataStructs_64D.tag_setup)e.obj));
                        break;
                    case EnumDeviceType.DSPK:
                        break;
                    case EnumDeviceType.NOSPEC:
                        break;
                }
                // Indices 0 to 14 schedule another request. After the scene at index 15 arrives,
                // 16 scenes have been collected, matching the 16 blocks the import reads.
                if (_resendIndex < 15)
                {
                    _exportOtherSenceTimer.Start();
                }
                else
                {
                    // _isLoadingParam is cleared under _loadingParamLock, the lock other code uses
                    // to guard that flag.
                    lock (_loadingParamLock)
                    {
                        _isLoadingParam = false;
                    }
                    // Hides the exporting bar asynchronously on the UI dispatcher; when the
                    // device's Cuds flag is set it is also hidden directly on the current thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.ProcParamExportingVisibility = Visibility.Hidden;
                    }));
                    if (DevManager.Demos[_demoip].Device.Cuds)
                    {
                        this.ProcParamExportingVisibility = Visibility.Hidden;
                    }
                    this.IsCanChangeSence = true;
                    // The file is written only once every scene has been collected.
                    LeadingOut();
                }
            }
            catch (Exception ex)
            {

                HelperCollection.DicMsgManager[_demoip].MsgNotify(new MessageEventArgs
                {
                    messageType = EnumMessageType.ERROR,
                    buttonStyle = EnumButtonStyle.OK,
                    msg = ex.Message
                });
            }
        }
        /// <summary>
        /// 预设文件导入 
        /// </summary> 
        public bool UploadAll()
        {
            // Requires a demo entry; DoEvents pumps pending UI messages before the dialog opens.
            // Choosing a file resets all import state, and creating a non-null dataList also
            // switches MsgManager_SenceReupload to the device-list overload. deviceList starts
            // empty, and LeadingIn reads deviceList[deviceIndex], so it needs an entry before
            // LeadingIn runs.
            if (DevManager.Demos[_demoip] != null)
            {
                DispatcherHelper.DoEvents();
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = Application.Current.TryFindResource("tip_dspFile").ToString() + ConfigHelper.PresetFileExt;
                dialog.Title = Application.Current.TryFindResource("tip_selectPresetFileToDevice").ToString();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _bRead = null;
                    dataList = new List<byte[]>();
                    deviceIndex = 0;
                    _resendIndex = 0;
                    _resendCRC = 0;
                    _resendUpload = 0;
                    deviceList = new List<Device>();
                    // Returns true only when the file was read and split; a cancelled dialog or a
                    // read error gives false.
                    if (UploadingAllFile(dialog.FileName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Expects a 360-byte header followed by 16 equal scene blocks. Example: a 16360-byte file
        /// gives presetSize (16360 - 360) / 16 = 1000; a 16365-byte file gives the same size, and
        /// its last 5 bytes are ignored.
        /// </summary>
        private bool UploadingAllFile(dynamic filePath)
        {
            try
            {
                // filePath is dynamic, so the FileStream constructor is bound at run time.
                using (FileStream src = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] data = new byte[src.Length];
                    src.Read(data, 0, data.Length);
                    var presetSize = (data.Length - 360) / 16;
                    // The header is parsed into deviceConfig using the devInfo struct for the
                    // device type; DSPK and NOSPEC leave deviceConfig unchanged.
                    switch (_deviceType)
                    {
                        case EnumDeviceType.DSP1:
                        case EnumDeviceType.DSP6:
                        case EnumDeviceType.DSP16:
                            deviceConfig = (devInfo)DataPack.ToStruct(data.Take(360).ToArray(), typeof(devInfo));
                            break;
                        case EnumDeviceType.DSP15:
                            deviceConfig = (DataStructs_4aec.devInfo)DataPack.ToStruct(data.Take(360).ToArray(), typeof(DataStructs_4aec.devInfo));
                            break;
                        case EnumDeviceType.DSP4:
                            deviceConfig = (DataStructs_44DA.devInfo)DataPack.ToStruct(data.Take(360).ToArray(), typeof(DataStructs_44DA.devInfo));
                            break;
                        case EnumDeviceType.DSP5:
                            deviceConfig = (DataStructs_64D.devInfo)DataPack.ToStruct(data.Take(360).ToArray(), typeof(DataStructs_64D.devInfo));
                            break;
                        case EnumDeviceType.DSPK:
                            break;
                        case EnumDeviceType.NOSPEC:
                            break;
                    }
                    for (int j = 0; j < 16; j++)
                    {
                        // Block j starts at byte 360 + j * presetSize; with presetSize 1000, block
                        // 2 covers bytes 2360 to 3359.
                        dataList.Add(data.Skip(360 + j * presetSize).Take(presetSize).ToArray());
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageEventArgs args = new MessageEventArgs();
                args.msg = ex.Message;
                args.buttonStyle = EnumButtonStyle.OK;
                args.messageType = EnumMessageType.ERROR;
                HelperCollection.DicMsgManager[_demoip].MsgNotify(args);
                return false;
            }
        }

        /// <summary>
        /// Starts the upload of one scene block to deviceList[deviceIndex]. The indexing of
        /// dataList happens outside the try, so an index outside 0 to 15 throws
        /// ArgumentOutOfRangeException to the caller.
        /// </summary>
        public void LeadingIn(int senceIndex)
        {
            byte[] tmp = dataList[senceIndex];
            // MsgManager_SenceReupload reads _uploadingSenceIndex to keep sending packets for this
            // scene.
            this._uploadingSenceIndex = senceIndex;
            try
            {
                // _bRead is copied into a new array, so the block stored in dataList is not the
                // array the packet sender reads from.
                _bRead = new byte[tmp.Length];
                Array.ConstrainedCopy(tmp, 0, _bRead, 0, tmp.Length);
                // Only when the target is the demo's own device and the scene is its current Scene
                // are the bytes parsed into the live setup struct. A parse failure, or an empty
                // deviceList, ends in the invalid-preset message and nothing is sent.
                if (senceIndex == DevManager.Demos[_demoip].Device.Scene && deviceList[deviceIndex].IPAddr.Equals(DevManager.Demos[_demoip].Device.IPAddr))
                {
                    switch (_deviceType)
                    {
                        case EnumDeviceType.DSP1:
                        case EnumDeviceType.DSP6:
                        case EnumDeviceType.DSP16:
                            ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal = (tag_setup)DataPack.ToStruct(_bRead, typeof(tag_setup));
                            break;
                        case EnumDeviceType.DSP15:
                            ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec = (DataStructs_4aec.tag_setup)DataPack.ToStruct(_bRead, typeof(DataStructs_4aec.tag_setup));
                            break;
                        case EnumDeviceType.DSP4:
                            ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA = (DataStructs_44DA.tag_setup)DataPack.ToStruct(_bRead, typeof(DataStructs_44DA.tag_setup));
                            break;
                        case EnumDeviceType.DSP5:
                            ParamManagerCollection.DicParamManager[_demoip].TagSetup_64D = (DataStructs_64D.tag_setup)DataPack.ToStruct(_bRead, typeof(DataStructs_64D.tag_setup));
                            break;
                        case EnumDeviceType.DSPK:
                            break;
                        case EnumDeviceType.NOSPEC:
                            break;
                    }
                }
            }
            catch (Exception)
            {
                MessageEventArgs args = new MessageEventArgs();
                args.msg = Application.Current.TryFindResource("tip_validPresetData").ToString();
                args.buttonStyle = EnumButtonStyle.OK;
                args.messageType = EnumMessageType.ERROR;
                HelperCollection.DicMsgManager[_demoip].MsgNotify(args);
                return;
            }
            ProcParamImportingVisibility = Visibility.Visible;
            _tickUploadCount = 4;
            // Packet 0 goes out with a null ip, which takes the primary branch and also sends to
            // the backup when a backup applies. Later packets are sent as each acknowledgement
            // arrives.
            uploadFilePacket(deviceList[deviceIndex], senceIndex, 0, null);
            _isUploading = true;
            _uploadTimer.Start();
        }
        /// <summary>
        /// Moves to the next scene on the same device and clears the per-scene counters _resendCRC
        /// and _resendUpload before starting it.
        /// </summary>
        private void _uploadOtherSenceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _uploadOtherSenceTimer.Stop();
            _resendIndex++;
            _resendCRC = 0;
            _resendUpload = 0;
            LeadingIn(_resendIndex);
        }

        /// <summary>
        /// Moves to the next device in deviceList and starts again from scene 0 with the per-scene
        /// counters cleared.
        /// </summary>
        private void _uploadOtherDeviceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _uploadOtherDeviceTimer.Stop();
            deviceIndex++;
            _resendIndex = 0;
            _resendCRC = 0;
            _resendUpload = 0;
            LeadingIn(_resendIndex);
        }
    }
}
