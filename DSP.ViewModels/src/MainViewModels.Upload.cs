/*
 * Runs two transfers to a DSP device through the protocol layer. A preset load converts file bytes
 * into the setup struct for the device model, stores that struct in the parameter manager for this
 * address, sends packet 0 and starts _uploadTimer. A separate handler steps through scenes and
 * then devices during an import. A firmware upgrade picks a file, checks its header and asks for
 * confirmation. NotifyDevUpgrade then sends 1008-byte packets, each one only after the previous
 * packet is acknowledged, and a timer resends an unacknowledged packet up to four times.
 */
using SimpleMvvmToolkit;
using DSP.Models;
using System.Windows;
using System.Collections.Generic;
using DSP.Common;
using System.Windows.Controls;
using static DSP.Protocol.DataStructs;
using System.IO;
using System;
using System.Timers;
using System.Text;
using DSP.Config;

namespace DSP.ViewModels
{
    public partial class MainViewModels : ViewModelBase<MainViewModels>
    {
        #region 加载文件到设备
        /// <summary>
        /// Handles the device's reply during a scene import, and does nothing while dataList is
        /// null, which UploadData causes. A 0xFF reply resends the same scene while _resendCRC is
        /// under 2: starting from 0, that allows two resends, and a third 0xFF moves on. Any other
        /// code also moves on, whatever the result.
        /// </summary>
        private void MsgManager_LeadingInSence(object sender, Protocol.NetEventArgs e)
        {
            if (dataList != null)
            {
                Protocol.strCode result = (Protocol.strCode)e.obj;
                if ((int)result == 0xFF && _resendCRC < 2)
                {
                    _resendCRC++;
                    LeadingIn(_resendIndex);
                }
                else
                {
                    // Below 15 the next scene follows through _uploadOtherSenceTimer. At 15 or
                    // above, the configuration gathered for this device is written in one call,
                    // and the next device is started if there is one.
                    if (_resendIndex < 15)
                    {
                        _uploadOtherSenceTimer.Start();
                    }
                    else
                    {
                        //导入完所有情景后，将导入的预设参数数据全部赋值给设备，然后导入其他设备的预设参数，如果没有其他设备则停止导入
                        Protocol.CmdManager.SetDeviceConfig(_demoip, deviceList[deviceIndex].IPAddr, DataPack.ToBytes((dynamic)deviceConfig), string.Empty);
                        if (deviceIndex < deviceList.Count - 1)
                        {
                            _uploadOtherDeviceTimer.Start();
                        }
                        else
                        {
                            // After the last device, the progress indicator is hidden and every
                            // device still online is disconnected.
                            ProcParamImportingVisibility = Visibility.Hidden;
                            foreach (Device dev in deviceList)
                            {
                                //如果有设备在线，则断开连接
                                if (dev.IsOnline == Visibility.Visible)
                                {
                                    dev.DisConnectDev();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void BackupsdSenceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Reads the whole file into memory and hands it to UploadData. A failure to open or read
        /// the file is shown to the user with the exception message, and nothing is sent.
        /// </summary>
        private void UploadingFile(object filePath,int senceIndex)
        {
            try
            {
                using (FileStream fsRead = new FileStream(filePath.ToString(), FileMode.Open, FileAccess.Read))
                {
                    byte[] fileData = new byte[fsRead.Length];
                    fsRead.Read(fileData, 0, fileData.Length);
                    UploadData(fileData,senceIndex);
                }
            }
            catch (Exception e)
            {
                Protocol.MessageEventArgs args = new Protocol.MessageEventArgs();
                args.msg = e.Message;
                args.buttonStyle = Protocol.EnumButtonStyle.OK;
                args.messageType = Protocol.EnumMessageType.ERROR;
                Protocol.HelperCollection.DicMsgManager[_demoip].MsgNotify(args);
            }
        }

        /// <summary>
        /// 加载数据到设备
        /// </summary>
        /// <param name="data">加载的数据</param>
        public void UploadData(byte[] data,int senceIndex)
        {
            _uploadingSenceIndex = senceIndex;
            try
            {
                _bRead = new byte[data.Length];
                // While dataList is null, MsgManager_LeadingInSence ignores replies.
                dataList = null;
                Array.ConstrainedCopy(data, 0, _bRead, 0, data.Length);
                // Reads the bytes as the setup struct of the current device model and stores it
                // under this device's address. The FMIO8 expander, and any model not listed,
                // stores nothing but still goes on to upload.
                switch (_deviceType)
                {
                    case EnumDeviceType.DSP6416_60:
                    case EnumDeviceType.DSP6416_64:
                    case EnumDeviceType.DSP6416_8M:
                        tag_setup tagSetup = (tag_setup)DataPack.ToStruct(_bRead, typeof(tag_setup));
                        ParamManagerCollection.DicParamManager[_demoip].TagSetup_Normal = tagSetup;
                        break;
                    case EnumDeviceType.DSP4AEC:
                        Protocol.DataStructs_4aec.tag_setup tagSetup_4aec = (Protocol.DataStructs_4aec.tag_setup)DataPack.ToStruct(_bRead, typeof(Protocol.DataStructs_4aec.tag_setup));
                        ParamManagerCollection.DicParamManager[_demoip].TagSetup_4Aec = tagSetup_4aec;
                        break;
                    case EnumDeviceType.DSP44_DA:
                        Protocol.DataStructs_44DA.tag_setup tagSetup44da = (Protocol.DataStructs_44DA.tag_setup)DataPack.ToStruct(_bRead, typeof(Protocol.DataStructs_44DA.tag_setup));
                        ParamManagerCollection.DicParamManager[_demoip].TagSetup_44DA = tagSetup44da;
                        break;
                    case EnumDeviceType.DSP64_D:
                        Protocol.DataStructs_64D.tag_setup tagSetup64d = (Protocol.DataStructs_64D.tag_setup)DataPack.ToStruct(_bRead, typeof(Protocol.DataStructs_64D.tag_setup));
                        ParamManagerCollection.DicParamManager[_demoip].TagSetup_64D = tagSetup64d;
                        break;
                    case EnumDeviceType.DSPFMIO8Expander:
                        break;
                }
            }
            catch (Exception)
            {
                // A conversion that throws is reported as invalid preset data, and the method
                // returns before any packet is sent or the timer is started.
                Protocol.MessageEventArgs msgArgs = new Protocol.MessageEventArgs();
                msgArgs.msg = Application.Current.TryFindResource("tip_validPresetData").ToString();
                msgArgs.buttonStyle = Protocol.EnumButtonStyle.OK;
                msgArgs.messageType = Protocol.EnumMessageType.ERROR;
                Protocol.HelperCollection.DicMsgManager[_demoip].MsgNotify(msgArgs);
                return;
            }
            // Reached only after a successful conversion: shows progress, sends packet 0 of the
            // chosen scene, marks the upload active and starts _uploadTimer.
            ProcParamUploadingVisibility = Visibility.Visible;
            uploadFilePacket(senceIndex, 0, null);
            _isUploading = true;
            _uploadTimer.Start();
        }
        #endregion

        #region 上传设备固件
        /// <summary>
        /// Notifies only when the value actually changes.
        /// </summary>
        public Visibility ProcParamUpgradeVisibility
        {
            get { return devUpgradeVisibility; }
            set
            {
                if (devUpgradeVisibility != value)
                {
                    devUpgradeVisibility = value;
                    this.NotifyPropertyChanged(m => m.ProcParamUpgradeVisibility);
                }
            }
        }
        

        /// <summary>
        /// Notifies on every assignment, including an unchanged value.
        /// </summary>
        public int ProcParamUpgradeProgress
        {
            get { return devUpgradeProgress; }
            set 
            {
                devUpgradeProgress = value;
                this.NotifyPropertyChanged(m => m.ProcParamUpgradeProgress);
            }
        }
        
        /// <summary>
        /// Shows the file dialog asynchronously through the dispatcher, after pumping pending UI
        /// messages. Nothing happens when this address has no device entry. The previous firmware
        /// image is dropped before the chosen file is read.
        /// </summary>
        private void upgradeDevFile()
        {
            if (DevManager.Demos[_demoip] != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(()=>{
                    DispatcherHelper.DoEvents();
                    System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                    openFileDialog.Filter = Application.Current.TryFindResource("devFile_Filter").ToString();
                    string msg = Application.Current.TryFindResource("tip_upgrading").ToString();
                    openFileDialog.Title = msg;
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _bRead_devUpgrade = null;
                        UploadingUpgradeDevFile(openFileDialog.FileName);
                    }
                }), null);
            }
        }
        

        /// <summary>
        /// Equal indices mean the last packet sent is still unacknowledged, because an
        /// acknowledgement moves the received index one past it. With the count at 4, the packet is
        /// resent on four ticks. On the fifth tick the timer stops, the count goes back to 4 and a
        /// timeout is raised.
        /// </summary>
        private void _uploadDevUpgradeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_currentRevPacketIndex_devUpagrade == _currentSendPacketIndex_devUpgrade)
            {
                if (_tickUploadCount_devUpgrade > 0)
                {
                    uploadUpgradeFilePacket(_currentRevPacketIndex_devUpagrade);
                    _tickUploadCount_devUpgrade -= 1;
                }
                else
                {
                    _uploadDevUpgradeTimer.Stop();
                    _tickUploadCount_devUpgrade = 4;
                    Protocol.HelperCollection.DicMsgManager[_demoip].RaiseUploadDevUpgradeFileTimeOut();
                }
            }
        }

        /// <summary>
        /// On success, e.obj carries the acknowledged packet index. The timer is stopped and the
        /// resend count restored, so the next packet gets its own four resends.
        /// </summary>
        private void MsgManager_DevUpgradeFileReupload(object sender, Protocol.NetEventArgs e)
        {
            Protocol.strCode resultCode = e.result;
            switch (resultCode)
            {
                case Protocol.strCode.Success:
                    try
                    {
                        _uploadDevUpgradeTimer.Stop();
                        _tickUploadCount_devUpgrade = 4;
                        int currentIndex = int.Parse(e.obj.ToString());
                        _currentRevPacketIndex_devUpagrade = currentIndex + 1;
                        // With packNum 3, an acknowledgement for index 2 gives 3 <= 3 and ends the
                        // upgrade; an acknowledgement for index 1 sends packet 2 instead.
                        if (packNum <= currentIndex + 1)
                        {
                            _uploadDevUpgradeTimer.Stop();
                            ProcParamUpgradeVisibility = Visibility.Hidden;
                            ProcParamUpgradeProgress = 0;
                            Protocol.MessageEventArgs msgArgs = new Protocol.MessageEventArgs();
                            string msg = Application.Current.TryFindResource("tip_upgraded").ToString();
                            msgArgs.msg = msg;
                            msgArgs.buttonStyle = Protocol.EnumButtonStyle.OK;
                            msgArgs.messageType = Protocol.EnumMessageType.OK;
                            Protocol.HelperCollection.DicMsgManager[_demoip].MsgNotify(msgArgs);
                        }
                        else
                        {
                            uploadUpgradeFilePacket(_currentRevPacketIndex_devUpagrade);
                        }
                    }
                    catch (Exception)
                    {
                        Protocol.MessageEventArgs msgArgs = new Protocol.MessageEventArgs();
                        string msg = Application.Current.TryFindResource("tip_uploadFileFailed").ToString();
                        msgArgs.msg = msg;
                        msgArgs.buttonStyle = Protocol.EnumButtonStyle.OK;
                        msgArgs.messageType = Protocol.EnumMessageType.ERROR;
                        Protocol.HelperCollection.DicMsgManager[_demoip].MsgNotify(msgArgs);
                    }
                    
                    break;
                // Any other result code ends the upgrade at once with a file check error, and no
                // resend is tried.
                default:
                    _uploadDevUpgradeTimer.Stop();
                    Protocol.MessageEventArgs msgArgs1 = new Protocol.MessageEventArgs();
                    string msg1 = Application.Current.TryFindResource("tip_fileCheckFailed").ToString();
                    msgArgs1.msg = msg1;
                    msgArgs1.buttonStyle = Protocol.EnumButtonStyle.OK;
                    msgArgs1.messageType = Protocol.EnumMessageType.ERROR;
                    Protocol.HelperCollection.DicMsgManager[_demoip].MsgNotify(msgArgs1);
                    ProcParamUpgradeVisibility = Visibility.Hidden;
                    break;
            }
        }

        private void MsgManager_DisconnectSetted(object sender, Protocol.NetEventArgs e)
        {
            if (DevManager.Demos[_demoip].Device != null)
            {
                DevManager.Demos[_demoip].Device.DisConnectDev();
            }
        }

        /// <summary>
        /// 设备升级
        /// </summary>
        /// <param name="filePath">文件路径</param>
        private void UploadingUpgradeDevFile(object filePath)
        {
            try
            {
                using (FileStream fsRead = new FileStream(filePath.ToString(), FileMode.Open, FileAccess.Read))
                {
                    _bRead_devUpgrade = new byte[fsRead.Length];
                    fsRead.Read(_bRead_devUpgrade, 0, _bRead_devUpgrade.Length);
                    // The file must begin with the four ASCII bytes "enot", or it is rejected
                    // before any version is read. A file shorter than four bytes throws and is
                    // reported through the catch below.
                    string encodeString = Encoding.ASCII.GetString(_bRead_devUpgrade, 0, 4);
                    if (encodeString != "enot")
                    {
                        Protocol.MessageEventArgs args = new Protocol.MessageEventArgs();
                        string msg = Application.Current.TryFindResource("tip_invalidUpgradePackage").ToString();
                        args.msg = msg;
                        args.buttonStyle = Protocol.EnumButtonStyle.OK;
                        args.messageType = Protocol.EnumMessageType.ERROR;
                        Protocol.HelperCollection.DicMsgManager[_demoip].MsgNotify(args);
                        return;
                    }
                    // The version is a 16-byte ASCII field at offset 28, cut at its first NUL. A
                    // field with no NUL makes Remove throw, which lands in the catch and shows the
                    // exception message.
                    string version = Encoding.ASCII.GetString(_bRead_devUpgrade, 28, 16);
                    version = version.Remove(version.IndexOf('\0'));
                    // An empty version raises no confirmation. Otherwise the prompt shows the
                    // device's current version and the file's version.
                    if (!string.IsNullOrEmpty(version))
                    {
                        string msg = Application.Current.TryFindResource("tip_confirmUpgrade").ToString();
                        var mess = string.Format(msg, DevManager.Demos[_demoip].Device.version, version);
                        Protocol.HelperCollection.DicMsgManager[_demoip].RaiseConfirmUpgradeEvent(mess);
                    }
                }
            }
            catch (Exception e)
            {
                Protocol.MessageEventArgs args = new Protocol.MessageEventArgs();
                args.msg = e.Message;
                args.buttonStyle = Protocol.EnumButtonStyle.OK;
                args.messageType = Protocol.EnumMessageType.ERROR;
                Protocol.HelperCollection.DicMsgManager[_demoip].MsgNotify(args);
            }
        }

        /// <summary>
        /// Starts sending the image loaded by UploadingUpgradeDevFile. Later packets follow from
        /// acknowledgements in MsgManager_DevUpgradeFileReupload.
        /// </summary>
        public void NotifyDevUpgrade()
        {
            ProcParamUpgradeVisibility = Visibility.Visible;
            // A new upgrade starts from packet 0 with four resends, so the acknowledged index and
            // the resend count left by an earlier upgrade are reset for the timer to resend a lost
            // packet 0.
            _currentRevPacketIndex_devUpagrade = 0;
            _tickUploadCount_devUpgrade = 4;
            uploadUpgradeFilePacket(0);
        }
        #endregion

        /// <summary>
        /// Cuts packet packIndex from the firmware image and sends it, storing packNum for the
        /// acknowledgement handler. For a 2500-byte image, packNum is 3 and lastDataLenth is 484.
        /// Packets 0 and 1 then carry 1008 bytes from offsets 0 and 1008, and packet 2 carries the
        /// last 484 bytes from offset 2016. For an exact multiple of 1008, every packet is full
        /// size.
        /// </summary>
        private void uploadUpgradeFilePacket(int packIndex)
        {
            int devUpgradePackMaxDataLenth = 1008;
            packNum = (int)Math.Ceiling(_bRead_devUpgrade.Length / ((double)(devUpgradePackMaxDataLenth)));
            int lastDataLenth = _bRead_devUpgrade.Length % devUpgradePackMaxDataLenth;
            // An index past the end sends nothing and leaves the timer as it is.
            if (packIndex >= packNum)
            {
                return;
            }
            byte[] data = null;
            if (lastDataLenth > 0 && packIndex == packNum - 1)
            {
                data = new byte[lastDataLenth];
                Array.ConstrainedCopy(_bRead_devUpgrade, packIndex * devUpgradePackMaxDataLenth, data, 0, lastDataLenth);
            }
            else
            {
                data = new byte[devUpgradePackMaxDataLenth];
                Array.ConstrainedCopy(_bRead_devUpgrade, packIndex * devUpgradePackMaxDataLenth, data, 0, devUpgradePackMaxDataLenth);
            }
            // With no device entry for this address, the upgrade ends as a timeout instead of
            // sending.
            if (DevManager.Demos[_demoip] == null)
            {
                _tickUploadCount_devUpgrade = 4;
                _uploadDevUpgradeTimer.Stop();
                Protocol.HelperCollection.DicMsgManager[_demoip].RaiseUploadDevUpgradeFileTimeOut();
                return;
            }
            Protocol.CmdManager.UploadDevUpgradeFile(_demoip, DevManager.Demos[_demoip].Device.IPAddr, data, packNum, packIndex, string.Empty);

            // Progress runs from 0 on the first packet to 100 on the last; with packNum 3, packet
            // 1 gives 50.
            ProcParamUpgradeProgress = (int)(packIndex / ((double)(packNum - 1)) * 100);
            _currentSendPacketIndex_devUpgrade = packIndex;
            _uploadDevUpgradeTimer.Start();
        }

        /// <summary>
        /// Unhooks the event handlers first, then stops and releases both upload timers.
        /// </summary>
        public void Dispose()
        {
            unregistEvent();
            _uploadTimer.Stop();
            _uploadTimer.Dispose();
            _uploadDevUpgradeTimer.Stop();
            _uploadDevUpgradeTimer.Dispose();
            
        }
    }
}
