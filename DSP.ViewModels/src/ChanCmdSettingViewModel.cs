/*
 * A dialog view model for editing one channel's camera command: its type, port, IP address and
 * command text. The constructor finds the current device's camera-follow model, picks the channel
 * item for the given index and copies its fields into bindable properties whose setters raise
 * PropertyChanged. SaveAtsData packs the edited values into a device struct, writes them back into
 * that same channel item and sends the whole follow record. CancelWindow disposes the view model
 * and closes the window passed in as the command parameter.
 */
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;

using SimpleMvvmToolkit;
using System;
using System.Net;
using System.Windows;
using DSP.Theme.Controls.Dialogs;
using System.ComponentModel;

namespace DSP.ViewModels
{
    public class ChanCmdSettingViewModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name; when no handler is attached, nothing
        /// happens.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #region 属性
        /// <summary>
        /// The channel item chosen in the constructor. SaveAtsData writes the edited values into it
        /// before sending the follow record.
        /// </summary>
        private AutoMixerCamItem_data chanCmdInfo;
        private tag_AtsCmdDetalInfo atsCmdCache;
        private byte m_index;
        public byte ChanIndex
        {
            get { return m_index; }
            set
            {
                m_index = value;
                NotifyPropertyChanged("ChanIndex");
            }
        }
        /// <summary>
        /// The current device's IP, captured at construction and used as the key into
        /// ParamManagerCollection.DicParamManager.
        /// </summary>
        private IPAddress demoip;
        private Enum_CAMgate_CmdType m_type;
        public Enum_CAMgate_CmdType Type
        {
            get { return m_type; }
            set
            {
                m_type = value;
                NotifyPropertyChanged("Type");
                Console.WriteLine(m_type.ToString());
            }
        }
        private string m_ipAddress;
        public string IpAddress
        {
            get { return m_ipAddress; }
            set
            {
                m_ipAddress = value;
                NotifyPropertyChanged("IpAddress");
            }
        }
        /// <summary>
        /// Held as text for binding. SaveAtsData parses it with Convert.ToUInt16, so a non-number
        /// or a value over 65535 throws and is reported by its catch.
        /// </summary>
        private string m_port;
        public string Port
        {
            get { return m_port; }
            set
            {
                m_port = value;
                NotifyPropertyChanged("Port");
            }
        }
        private string m_cmd;
        public string Cmd
        {
            get { return m_cmd; }
            set
            {
                m_cmd = value;
                NotifyPropertyChanged("Cmd");
            }
        }
        public DelegateCommand SaveCmdCommand { get; set; }
        public DelegateCommand<Window> CancelCommand { get; set; }
        #endregion
        private byte[] ats_data;
        /// <summary>
        /// Requires DevManager.CurrentDemo to be set and DicParamManager to hold an entry for its
        /// IP; otherwise the lookup throws before any property is filled.
        /// </summary>
        public ChanCmdSettingViewModel(byte chanIndex)
        {
            this.ChanIndex = chanIndex;
            this.demoip = DevManager.CurrentDemo.DemoIP;
            AutoMixerCamFollowModel ft = ParamManagerCollection.DicParamManager[demoip].automixerFollowModel;
            // The normal channels come first in ChannelCamList; the index after them is the USB
            // channel and the one after that the far-end channel, as the model lays them out.
            this.chanCmdInfo = chanIndex < ft.ChannelCamList.Count ? ft.ChannelCamList[chanIndex] : (chanIndex == ft.ChannelCamList.Count ? ft.UsbChannel : ft.FarChannel);
            this.Cmd = this.chanCmdInfo.Cmd;
            this.Port = this.chanCmdInfo.Port.ToString();
            this.IpAddress = this.chanCmdInfo.Ipaddr;
            this.Type = this.chanCmdInfo.CmdType;
            // SaveCmdCommand takes no parameter. CancelCommand expects the dialog's Window so it
            // can close it.
            this.SaveCmdCommand = new DelegateCommand(SaveAtsData);
            this.CancelCommand = new DelegateCommand<Window>(CancelWindow);
        }
        void OnAtsSetted(object sender, NetEventArgs e)
        {
            PopupWindow popupWindow = new PopupWindow();
            popupWindow.IsAutoClose = true;
            popupWindow.AutoCloseTime = 3;
            popupWindow.ShowMessage("命令设置成功", EnumMessageType.OK);
        }
        #region 保存数据
        /// <summary>
        /// Packs the edited fields into the device struct, then writes them back into the follow
        /// model's channel item and sends the follow record. Any conversion error is shown in a
        /// message box, and nothing is written back or sent.
        /// </summary>
        public void SaveAtsData()
        {
            // A fresh struct is built on every save, so nothing from an earlier attempt carries
            // over.
            tag_AtsCmdDetalInfo atsCmdCache = new tag_AtsCmdDetalInfo();
            try
            {
                IPAddress view_demoIPAddress = DevManager.CurrentDemo.DemoIP;
                IPAddress demoip = DevManager.Demos[view_demoIPAddress].Device.IPAddr;
                atsCmdCache.cmdType = (byte)Type;
                // The command buffer is fixed at 32 bytes. If the converted command is longer,
                // ConstrainedCopy throws, the catch shows the message, and nothing is written back
                // or sent.
                atsCmdCache.cmd = new byte[32];
                // The serial types, RS232 and RS485, leave ipAdress null. The network types parse
                // IpAddress into its address bytes.
                if (Type == Enum_CAMgate_CmdType.RS232 || Type == Enum_CAMgate_CmdType.RS485)
                {
                    atsCmdCache.port = Convert.ToUInt16(Port);
                    byte[] cmdBytes = DataConvert.OddStrToHexByte(Cmd);
                    Array.ConstrainedCopy(cmdBytes, 0, atsCmdCache.cmd, 0, cmdBytes.Length);
                    // Records how many of the 32 bytes are used. A 5-byte command gives 5, and the
                    // other 27 bytes stay zero.
                    atsCmdCache.cmd_length = (ushort)cmdBytes.Length;
                    atsCmdCache.active = ChanIndex;
                    atsCmdCache.ipAdress = null;
                }
                else
                {
                    atsCmdCache.port = Convert.ToUInt16(Port);
                    byte[] cmdBytes = DataConvert.OddStrToHexByte(Cmd);
                    Array.ConstrainedCopy(cmdBytes, 0, atsCmdCache.cmd, 0, cmdBytes.Length);
                    atsCmdCache.cmd_length = (ushort)cmdBytes.Length;
                    atsCmdCache.active = ChanIndex;
                    IPAddress iPAddress;
                    // The TryParse result is not checked. On unparsable text iPAddress stays null,
                    // GetAddressBytes throws, and the catch reports it, so nothing is sent.
                    IPAddress.TryParse(IpAddress, out iPAddress);
                    byte[] ipBytes = iPAddress.GetAddressBytes();
                    atsCmdCache.ipAdress = ipBytes;
                }
                byte[] data = DataPack.ToBytes(atsCmdCache);
                ats_data = data;
                // The command is sent as part of the whole camera-follow record, the same way the
                // follow panel's send button does.
                chanCmdInfo.CmdType = Type;
                chanCmdInfo.Port = atsCmdCache.port;
                chanCmdInfo.Cmd = Cmd;
                // For serial types ipAdress is null, so the stored Ipaddr is left unchanged. For
                // network types it is rewritten as the text form of the parsed address.
                if (atsCmdCache.ipAdress != null)
                {
                    chanCmdInfo.Ipaddr = new IPAddress(atsCmdCache.ipAdress).ToString();
                }
                // Sends through the follow model of the device currently in view, keyed by
                // view_demoIPAddress.
                ParamManagerCollection.DicParamManager[view_demoIPAddress].automixerFollowModel.SendData();
            }
            catch (Exception ex)
            {
                // Every failure in the steps above ends here. Any writes to chanCmdInfo made
                // before the failing step remain.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region 窗口操作
        /// <summary>
        /// Dispose runs before the window closes.
        /// </summary>
        public void CancelWindow(Window window)
        {
            Dispose();
            window.Close();
        }
        #endregion
        #region 回收资源
        public void Dispose()
        {

        }
        #endregion
    }
}
