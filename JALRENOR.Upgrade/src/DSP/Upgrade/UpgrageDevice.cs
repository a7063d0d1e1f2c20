/*
 * Models one device in the upgrade list and sends it a firmware file over the network. Either
 * constructor reads the type, addresses, name and version from a device record. It registers a
 * message manager and a UDP helper for that address in shared static dictionaries if none exists
 * yet, then picks the local interface on the device's subnet. StartUpgrade checks the version,
 * hooks up the timer and the manager's reupload event, and sends the file one slice at a time.
 * Each device reply arrives in UpgradeDevice_DevUpgradeFileReupload, which sends the next slice,
 * while the timer resends a slice that got no reply; the bound properties show progress, tips and
 * buttons.
 */
namespace DSP.Upgrade
{
    using DSP.Common;
    using DSP.Protocol;
    using SimpleMvvmToolkit;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Net;
    using System.Text;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using Enum_DeviceType = DSP.Config.EnumDeviceType;

    public class UpgrageDevice : INotifyPropertyChanged
    {
        /// <summary>
        /// Runs both the one-second resend check and the 60-second wait after the last slice;
        /// Attach adds its Elapsed handler and Detach removes it.
        /// </summary>
        private Timer m_timer = new Timer();
        private string m_name;
        private IPAddress m_ipaddress;
        private IPAddress m_netmask;
        private IPAddress m_gateway;
        private string m_version;
        private bool m_isSelected;
        /// <summary>
        /// Set true when the first slice is sent, and false on stop, success or any error result
        /// from the device.
        /// </summary>
        public bool Uploading = false;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
                this.NotifyPropertyChanged("Name");
            }
        }
        public IPAddress IPAddr
        {
            get
            {
                return this.m_ipaddress;
            }
            set
            {
                this.m_ipaddress = value;
                this.NotifyPropertyChanged("IpAddr");
            }
        }

        public IPAddress Netmask
        {
            get
            {
                return this.m_netmask;
            }
            set
            {
                this.m_netmask = value;
                this.NotifyPropertyChanged("Netmask");
            }
        }
        public IPAddress Gateway
        {
            get
            {
                return this.m_gateway;
            }
            set
            {
                this.m_gateway = value;
                this.NotifyPropertyChanged("Gateway");
            }
        }
        public string Version
        {
            get
            {
                return this.m_version;
            }
            set
            {
                this.m_version = value;
                this.NotifyPropertyChanged("Version");
            }
        }
        public bool IsSelected
        {
            get
            {
                return this.m_isSelected;
            }
            set
            {
                this.m_isSelected = value;
                this.NotifyPropertyChanged("IsSelected");
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IPAddress Ip;
        /// <summary>
        /// Local address picked by CheckIsInSubNet and passed to UdpInit in StartUpgrade; it stays
        /// null when no local interface shares the device's subnet.
        /// </summary>
        public IPAddress SelectedIP { get => Ip; set => Ip = value; }
        public void CheckIsInSubNet() {
            // Walks IPList in steps of three, reading each entry as address, mask and interface;
            // this needs the list length to be a multiple of three.
            for (int i = 0; i < UDPCollection.IPList.Count; i += 3)
            {
                string ipstr = ((IPAddress)UDPCollection.IPList[i]).ToString();
                string maskstr = ((IPAddress)UDPCollection.IPList[i + 1]).ToString();
                string ifacestr = UDPCollection.IPList[i + 2].ToString();
                if (this.Netmask != null)
                    if (Lib.CompIPSameNat(this.IPAddr.ToString(), this.Netmask.ToString(), ipstr, maskstr) == 0)
                    {
                        this.SelectedIP = IPAddress.Parse(ipstr);
                        break;
                    }
            }
        }


        /// <summary>
        /// Builds the item from a discovery record; IPAddr must be set before the dictionary
        /// lookups and the subnet check, because both are keyed on it or read it.
        /// </summary>
        public UpgrageDevice(DataStructs.devInfo s_devInfo)
        {
            this.DeviceType = (Enum_DeviceType)s_devInfo.device_type;
            this.IPAddr = new IPAddress(s_devInfo.ipaddr);
            this.Netmask = new IPAddress(s_devInfo.netmask);
            // The gateway is optional; when it is missing, Gateway stays null.
            if (s_devInfo.gateway != null)
            { this.Gateway = new IPAddress(s_devInfo.gateway);
            }
                
            // A null name becomes an empty string; trailing NUL padding from the fixed-size field
            // is trimmed.
            this.Name = Encoding.Default.GetString(s_devInfo.name ?? new byte[0]).TrimEnd('\0');
            if (s_devInfo.version != null)
            {
                this.Version = s_devInfo.version;
                // Cuts the version at its first NUL, so "2.5\0\0" becomes "2.5".
                int len = Version.IndexOf('\0');
                if (len >= 0)
                {
                    this.Version = this.Version.Remove(len);
                }
            }
            // Only one message manager exists per device address; later items for the same address
            // reuse it, and it is started on the UI dispatcher before it is stored.
            if (!HelperCollection.DicMsgManager.ContainsKey(this.IPAddr))
            {
                var manager = new MsgManager();
                manager.Start(Application.Current.Dispatcher);
                HelperCollection.DicMsgManager.Add(this.IPAddr, manager);
            }
            if (!UDPCollection.DicUDPHelper.ContainsKey(this.IPAddr))
            {
                UDPCollection.DicUDPHelper.Add(this.IPAddr, new UDPSingle(this.IPAddr));
            }
            // Runs last because it needs IPAddr and Netmask to be set.
            CheckIsInSubNet();
        }

        /// <summary>
        /// Same steps as the other constructor, fed from a panel record.
        /// </summary>
        public UpgrageDevice(DataStructs.tag_pannel s_pannel)
        {
            this.DeviceType = (Enum_DeviceType)s_pannel.ptype;
            this.IPAddr = new IPAddress(s_pannel.ipadddr);
            this.Netmask = new IPAddress(s_pannel.netmsk);
            if (s_pannel.gateway != null)
            { this.Gateway = new IPAddress(s_pannel.gateway);
            }
            // The panel name is used as given, with no NUL trimming.
            this.Name = s_pannel.name;
            if (s_pannel.ver != null)
            {
                this.Version = s_pannel.ver;
                int len = this.Version.IndexOf('\0');
                if (len >= 0)
                {
                    this.Version = this.Version.Remove(len);
                }
            }
            if (!HelperCollection.DicMsgManager.ContainsKey(this.IPAddr))
            {
                var manager = new MsgManager();
                manager.Start(Application.Current.Dispatcher);
                HelperCollection.DicMsgManager.Add(this.IPAddr, manager);
            }
            if (!UDPCollection.DicUDPHelper.ContainsKey(this.IPAddr))
            {
                UDPCollection.DicUDPHelper.Add(this.IPAddr, new UDPSingle(this.IPAddr));
            }
            CheckIsInSubNet();
        }

        /// <summary>
        /// Passed with every slice in the upload command.
        /// </summary>
        public int MsgPort;

        public Enum_DeviceType DeviceType;

        private int m_intProgress = 0;

        public int DevUpgradeProgress
        {
            get
            {
                return this.m_intProgress;
            }
            set
            {
                this.m_intProgress = value;
                // Setting the progress also sets the tip text to "N%", which makes the tip visible
                // through the ProgressTip setter.
                this.ProgressTip = value + "%";
                NotifyPropertyChanged("DevUpgradeProgress");
            }
        }

        private string m_strProgressTip;
        public string ProgressTip
        {
            get
            {
                return this.m_strProgressTip;
            }
            set
            {
                this.m_strProgressTip = value;
                // The tip's visibility follows its text: empty or null text hides it.
                if (string.IsNullOrEmpty(value))
                {
                    this.ProgressTipVisibility = Visibility.Collapsed;
                }
                else
                {
                    this.ProgressTipVisibility = Visibility.Visible;
                }
                NotifyPropertyChanged("ProgressTip");
            }
        }

        private Visibility m_visibilityProgressTip = Visibility.Collapsed;
        public Visibility ProgressTipVisibility
        {
            get
            {
                return this.m_visibilityProgressTip;
            }
            set
            {
                this.m_visibilityProgressTip = value;
                NotifyPropertyChanged("ProgressTipVisibility");
            }
        }
        private Visibility m_visibilityStopUpgradeBtn = Visibility.Collapsed;
        public Visibility StopUpgradeVisibility
        {
            get
            {
                return this.m_visibilityStopUpgradeBtn;
            }
            set
            {
                this.m_visibilityStopUpgradeBtn = value;
                NotifyPropertyChanged("StopUpgradeVisibility");
            }
        }

        private Visibility m_visibilitySuccessTip = Visibility.Collapsed;
        public Visibility SuccessTipVisibility
        {
            get
            {
                return this.m_visibilitySuccessTip;
            }
            set
            {
                this.m_visibilitySuccessTip = value;
                NotifyPropertyChanged("SuccessTipVisibility");
            }
        }

        private Visibility m_visibilityErrorTip = Visibility.Collapsed;
        public Visibility ErrorTipVisibility
        {
            get
            {
                return this.m_visibilityErrorTip;
            }
            set
            {
                this.m_visibilityErrorTip = value;
                NotifyPropertyChanged("ErrorTipVisibility");
            }
        }
        private Visibility ReupgradeBtnv= Visibility.Collapsed;
        public Visibility ReupgradeBtnVibility
        {
            get
            {
                return this.ReupgradeBtnv;
            }
            set
            {
                this.ReupgradeBtnv = value;
                NotifyPropertyChanged("ReupgradeBtnVibility");
            }
        }

        private DelegateCommand m_stopUpgradeCmd;
        public DelegateCommand StopUpgradeCmd
        {
            get
            {
                return m_stopUpgradeCmd ?? (m_stopUpgradeCmd = new DelegateCommand(StopUpgradeCmd_callback));
            }
            private set
            {
                m_stopUpgradeCmd = value;
            }
        }
        /// <summary>
        /// Clears the UI state, stops the resend timer and unhooks the handlers, so a late device
        /// reply or a timer tick no longer moves the upload forward.
        /// </summary>
        private void StopUpgradeCmd_callback()
        {
            this.Uploading = false;
            Reset();
            m_timer.Stop();
            Detach();
        }
        private DelegateCommand m_reupgradeCmd;
        public DelegateCommand ReupgradeCmd
        {
            get
            {
                return m_reupgradeCmd ?? (m_reupgradeCmd = new DelegateCommand(ReUpgradeCmd_Callback));
            }
            private set
            {
                m_reupgradeCmd = value;
            }
        }
        /// <summary>
        /// Runs the full start again, so the version is checked again and sending restarts from
        /// slice 0.
        /// </summary>
        private void ReUpgradeCmd_Callback()
        {
            this.StartUpgrade();
        }
        /// <summary>
        /// Resends left for the current slice; reset to 4 at each start and each device reply.
        /// </summary>
        int tc = 4;
        /// <summary>
        /// Runs when the timer fires; a slice is still waiting for a reply whenever this fires,
        /// because every reply either stops the timer or sends the next slice.
        /// </summary>
        private void m_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // m_dwOffset is the slice expected next and m_iOffsetBefore is the slice last sent;
            // equal values mean the device has not answered.
            if (this.m_dwOffset == this.m_iOffsetBefore)
            {
                if (tc > 0)
                {
                    Console.WriteLine("Reupload:" + this.m_dwOffset.ToString() + ":");
                    // The resend calls the upload method, which restarts the timer at one second,
                    // even after the 60-second wait.
                    UploadDevUpgradeFile(this.m_dwOffset);
                    tc--;
                }
                else
                {
                    // After four resends the fifth tick gives up, shows the upgrade error and
                    // offers the re-upgrade button.
                    m_timer.Stop();
                    this.tc = 4;
                    this.ProgressTip =System.Windows.Application.Current.TryFindResource("Msg_Upgrade_Error").ToString();
                    this.ReupgradeBtnVibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Checks the device version against the loaded firmware, then begins sending slice 0 and
        /// lets the reply handler and timer carry on from there.
        /// </summary>
        public void StartUpgrade()
        {
            // A version without a dot, or none, cannot be checked and is rejected with the version error.
            var result = (this.Version?.Split('.').Length > 1);
            if (result == true)
            {
                // The first dot-separated number is the device code; "14.3.1" gives 14. A part
                // that is not a number throws from Convert.ToInt32.
                int deviceCode = Convert.ToInt32(this.Version.Split('.')[0]);
                // These device codes skip the firmware check, so "14.3" uploads whatever
                // CommonData.FirmwareVer holds.
                bool skipVersionCheck = deviceCode == 50 || deviceCode == 14 || deviceCode == 21 || deviceCode == 24
                    || deviceCode == 20 || deviceCode == 23 || deviceCode == 22 || deviceCode == 19
                    || deviceCode == 54 || deviceCode == 53;
                // For other codes the second number must equal CommonData.FirmwareVer; "30.5"
                // passes only when it is 5.
                if (!skipVersionCheck && CommonData.FirmwareVer != Convert.ToInt32(this.Version.Split('.')[1]))
                {
                    this.ProgressTip = System.Windows.Application.Current.TryFindResource("Msg_File_Version_Error").ToString();
                    this.ErrorTipVisibility = Visibility.Visible;
                    return;
                }
                m_timer.Interval = 1000;
                // Detaching first keeps a single handler on the timer and the manager when the
                // upgrade is started again.
                Detach();
                Attach();
                if (UDPCollection.DicUDPHelper.ContainsKey(this.IPAddr))
                {
                    // Binds the device's UDP helper to the local address chosen by
                    // CheckIsInSubNet.
                    UDPCollection.DicUDPHelper[this.IPAddr].UdpInit(this.SelectedIP);
                }
                UpgradeData = CommonData.UpgradeData;
                // With no firmware loaded, the handlers stay attached but nothing is sent.
                if (UpgradeData != null)
                {
                    Uploading = true;
                    Reset();
                    this.StopUpgradeVisibility = Visibility.Visible;
                    startTime = DateTime.Now;
                    // Resets the offset and retry count before the first send, so a restart does
                    // not carry over state from an earlier run.
                    m_dwOffset = 0;
                    tc = 4;
                    UploadDevUpgradeFile(0);
                }
            }
            else
            {
                var temp= System.Windows.Application.Current.TryFindResource("Msg_File_Version_Error").ToString();

                this.ProgressTip = temp;
                this.ErrorTipVisibility = Visibility.Visible;
            }

        }
        /// <summary>
        /// Clears progress first: that sets the tip to "0%", and clearing ProgressTip afterwards
        /// leaves the tip hidden.
        /// </summary>
        private void Reset()
        {
            this.DevUpgradeProgress = 0;
            this.StopUpgradeVisibility = Visibility.Collapsed;
            this.ReupgradeBtnVibility = Visibility.Collapsed;
            this.ProgressTip = string.Empty;
            ErrorTipVisibility = Visibility.Collapsed;
            SuccessTipVisibility = Visibility.Collapsed;
        }
        public void StopUpgrade()
        {
        }

        private void Attach()
        { 
            m_timer.Elapsed += new ElapsedEventHandler(m_timer_Elapsed);
            if (HelperCollection.DicMsgManager.ContainsKey(this.IPAddr))
            {
                HelperCollection.DicMsgManager[this.IPAddr].DevUpgradeFileReupload += this.UpgradeDevice_DevUpgradeFileReupload;
            }
        }
        private void Detach()
        {
            // Removing a new delegate works because delegates for the same method and target count
            // as equal.
            m_timer.Elapsed -= new ElapsedEventHandler(m_timer_Elapsed);
            if (HelperCollection.DicMsgManager.ContainsKey(this.IPAddr))
            {
                HelperCollection.DicMsgManager[this.IPAddr].DevUpgradeFileReupload -= this.UpgradeDevice_DevUpgradeFileReupload;
            }
        }

        /// <summary>
        /// Reference to CommonData.UpgradeData taken at start, sliced by UploadDevUpgradeFile.
        /// </summary>
        private byte[] UpgradeData;
        private DateTime startTime;
        private DateTime endTime;
        int m_iOffsetBefore = 0;
        /// <summary>
        /// Index of the next slice to send, kept so the timer can resend it.
        /// </summary>
        int m_dwOffset = 0;
        /// <summary>
        /// Packet size; each slice holds 16 bytes less, 1008 bytes of file data.
        /// </summary>
        private int dataPer = 1024;
        /// <summary>
        /// Handles device replies raised by this address's message manager; the result code picks
        /// continue, success, version error or failure.
        /// </summary>
        private void UpgradeDevice_DevUpgradeFileReupload(object sender, NetEventArgs e)
        {
            switch (e.result)
            {
                case strCode.Complete:
                    m_timer.Stop();
                    tc = 4;
                    try
                    {
                        // The reply carries the index of the slice just received; a bad value
                        // throws and ends in the exception branch below.
                        int dwOffset = int.Parse(e.obj.ToString());
                        m_dwOffset = dwOffset + 1;
                        // Example with 3 slices: a reply for slice 0 sends slice 1, and a reply
                        // for slice 2 fails this test and reports success.
                        if (this.TotalSlices > dwOffset + 1)
                        {
                            this.UploadDevUpgradeFile(m_dwOffset);
                            // When the slice just sent is the last one, the tip switches to
                            // waiting, and the timer gets 60 seconds in place of one.
                            if (dwOffset + 1 >= this.TotalSlices - 1)
                            {
                                this.ProgressTip = System.Windows.Application.Current.TryFindResource("Msg_Upgrade_Waiting").ToString();
                                // This must come after the upload call, which has just set the
                                // timer back to one second.
                                m_timer.Stop();
                                m_timer.Interval = 60000;
                                m_timer.Start();
                            }
                        }
                        else
                        {
                            this.endTime = DateTime.Now;
                            Console.WriteLine("啊啊啊啊啊,总共花了" + (this.endTime - startTime).TotalSeconds + "s");
                            m_timer.Stop();
                            MessageEventArgs msg_arg = new MessageEventArgs();
                            string success= System.Windows.Application.Current.TryFindResource("Msg_Upgrade_Success").ToString();
                            msg_arg.msg = success;
                            msg_arg.buttonStyle = EnumButtonStyle.OK;
                            msg_arg.messageType = EnumMessageType.OK;
                            this.Uploading = false;
                            this.ProgressTip = success;
                            StopUpgradeVisibility = Visibility.Collapsed;
                            SuccessTipVisibility = Visibility.Visible;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageEventArgs msg_arg = new MessageEventArgs();
                        string   error= System.Windows.Application.Current.TryFindResource("Msg_Upgrade_Exception").ToString();
                        this.ProgressTip = error;
                        msg_arg.msg = error;
                        msg_arg.buttonStyle = EnumButtonStyle.OK;
                        msg_arg.messageType = EnumMessageType.ERROR;
                        this.Uploading = false;
                        ErrorTipVisibility = Visibility.Visible;
                        ReupgradeBtnVibility = Visibility.Visible;
                    }
                    break;
                // The device rejected the file version; unlike the other failures, no re-upgrade
                // button is shown.
                case strCode.True:
                    m_timer.Stop();
                    tc = 4;
                    try
                    {
                        MessageEventArgs msg_arg = new MessageEventArgs();
                        string error = System.Windows.Application.Current.TryFindResource("Msg_File_Version_Error").ToString();
                        msg_arg.msg = error;
                        msg_arg.buttonStyle = EnumButtonStyle.OK;
                        msg_arg.messageType = EnumMessageType.ERROR;
                        this.Uploading = false;
                        this.ProgressTip = error;
                        ErrorTipVisibility = Visibility.Visible;
                    }
                    catch (Exception ex)
                    {
                        MessageEventArgs msg_arg = new MessageEventArgs();
                        string error = System.Windows.Application.Current.TryFindResource("Msg_Upgrade_Exception").ToString();
                        this.ProgressTip = error;
                        msg_arg.msg = error;
                        msg_arg.buttonStyle = EnumButtonStyle.OK;
                        msg_arg.messageType = EnumMessageType.ERROR;
                        this.Uploading = false;
                        ErrorTipVisibility = Visibility.Visible;
                        ReupgradeBtnVibility = Visibility.Visible;
                    }
                    break;
                // Any other result code stops the upload with the generic error and offers a
                // re-upgrade.
                default:
                    m_timer.Stop();
                   this.Uploading = false;
                   MessageEventArgs msg_arg2 = new MessageEventArgs();
                    string error2 = System.Windows.Application.Current.TryFindResource("Msg_Upgrade_Error").ToString();
                    msg_arg2.msg = error2;
                    this.ProgressTip = error2;
                    msg_arg2.buttonStyle = EnumButtonStyle.OK;
                    msg_arg2.messageType = EnumMessageType.ERROR;
                    ErrorTipVisibility = Visibility.Visible;
                    ReupgradeBtnVibility = Visibility.Visible;
                    break;
            }
        }
        /// <summary>
        /// Slice count, recomputed from UpgradeData on each send.
        /// </summary>
        int TotalSlices=0;
        /// <summary>
        /// Sends slice number offset, updates progress, records it as the last slice sent and
        /// restarts the one-second reply timer.
        /// </summary>
        void UploadDevUpgradeFile(int offset)
        {
            int subLen = dataPer - 16;
            // Example: 2500 bytes with 1008 per slice gives ceil(2.48) = 3 slices.
            TotalSlices =(int)Math.Ceiling( UpgradeData.Length / (subLen*1.0));
            // With 2500 bytes this is 484, the size of the short last slice; 0 means every slice
            // is full.
            int remain = (int)UpgradeData.Length % (subLen);
            // An offset past the end sends nothing and leaves the timer as it is.
            if (offset >= TotalSlices)
            {
                return;
            }
            byte[] bTemp = null;
            if (remain > 0 && offset == TotalSlices - 1)
            {
                //最後一包
                bTemp = new byte[remain];
                Array.ConstrainedCopy(UpgradeData, offset * subLen, bTemp, 0, remain);
            }
            else
            {
                bTemp = new byte[subLen];
                Array.ConstrainedCopy(UpgradeData, offset * subLen, bTemp, 0, subLen);
            }
            // The total count and the index go with each slice.
            CmdManager.UploadDevUpgradeFile(this.IPAddr, this.IPAddr, bTemp, TotalSlices, offset, string.Empty, this.MsgPort);
            // Progress counts slices sent out of the last index: with 3 slices, offsets 0, 1 and 2
            // give 0, 50 and 100.
            this.DevUpgradeProgress = (int)((((double)offset) / (TotalSlices - 1)) * 100.0);
            // Lets the timer tell a stalled slice from one that got a reply.
            m_iOffsetBefore = offset;
            m_timer.Interval = 1000;
            m_timer.Start();
        }
    }
}
