/*
 * Searches the network for devices, shows CommonData._deviceListViewModel through DataContext, and
 * sends CommData.UpgradeData to every device the user has checked. A search runs on load, on
 * Refresh, and when OpenMaskChanged reports true, and a 3-second timer ends the wait and hides the
 * busy mask. The upload is driven by acknowledgements: each device's MsgManager raises
 * DevUpgradeFileReupload, which sends the next packet to that device's address.
 */
namespace JALRENOR.View.Dialogs
{
    using DSP.Config;
    using DSP.Models;
    using DSP.Protocol;
    using DSP.View;
    using JALRENOR.Theme.Controls.Dialogs;
    using DSP.Common;
    using System;
    using System.Linq;
    using System.Net;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Threading;

    public partial class wnd_upload : ChildWindow
    {
        /// <summary>
        /// Single-shot wait after a search; it is stopped on its first tick and on closing.
        /// </summary>
        private DispatcherTimer timer;

        public wnd_upload()
        {
            this.timer = new DispatcherTimer();
            this.InitializeComponent();
            this.Init();
        }

        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_refresh_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshNetDevice();
        }

        /// <summary>
        /// Each checked device gets packet 0 in turn, and after that every upload moves forward on
        /// its own device's acknowledgements.
        /// </summary>
        private void btn_start_Click(object sender, RoutedEventArgs e)
        {
            foreach (Device device in CommonData._deviceListViewModel.DeviceList)
            {
                if (device.IsSelected)
                {
                    this.StartUpgrade(device);
                }
            }
        }

        /// <summary>
        /// Sends CommData.UpgradeData (the pages packed by the designer) to the device in upgrade
        /// packets of 1008 bytes: packet 0 here, each next one when the device acknowledges the
        /// last. The device's message manager and UDP channel are keyed by its own address, as
        /// the search clears them.
        /// </summary>
        private void StartUpgrade(Device device)
        {
            // A search clears DicMsgManager, so the manager may be missing here and is then
            // created and started on the application dispatcher.
            if (!HelperCollection.DicMsgManager.ContainsKey(device.IPAddr))
            {
                MsgManager manager = new MsgManager();
                manager.Start(Application.Current.Dispatcher);
                HelperCollection.DicMsgManager.Add(device.IPAddr, manager);
            }
            if (!UDPCollection.DicUDPHelper.ContainsKey(device.IPAddr))
            {
                UDPCollection.DicUDPHelper.Add(device.IPAddr, new UDPSingle(device.IPAddr));
            }
            // Removing the handler before adding it leaves exactly one subscription, so starting
            // the same device twice does not send each next packet twice.
            HelperCollection.DicMsgManager[device.IPAddr].DevUpgradeFileReupload -= this.DevUpgradeFileReupload;
            HelperCollection.DicMsgManager[device.IPAddr].DevUpgradeFileReupload += this.DevUpgradeFileReupload;
            UploadPacket(device.IPAddr, 0);
        }

        private void DevUpgradeFileReupload(object sender, NetEventArgs e)
        {
            // e.obj is the index of the packet the device received.
            if (e.result == strCode.Complete)
            {
                // One handler serves every device, and e.IP picks which device receives the next
                // packet.
                UploadPacket(e.IP, int.Parse(e.obj.ToString()) + 1);
            }
        }

        private static void UploadPacket(IPAddress ip, int packIndex)
        {
            // For example, 2500 bytes give Ceiling(2.48) = 3 packets: bytes 0–1007, 1008–2015 and
            // 2016–2499 (492 bytes). Empty data gives 0 packets and nothing is sent.
            int packNum = (int)Math.Ceiling(CommData.UpgradeData.Length / 1008d);
            // The acknowledgement of the last packet asks for index packNum, which fails this
            // test, so the upload stops there.
            if (packIndex < packNum)
            {
                byte[] data = CommData.UpgradeData.Skip(packIndex * 1008).Take(1008).ToArray();
                CmdManager.UploadDevUpgradeFile(ip, ip, data, packNum, packIndex, string.Empty);
            }
        }

        private void BindDataSource()
        {
            base.DataContext = CommonData._deviceListViewModel;
        }

        private void Init()
        {
            // Loaded starts the first search once the window is shown.
            base.Loaded += new RoutedEventHandler(this.wnd_upload_Loaded);
            this.timer.Interval = new TimeSpan(0, 0, 0, 0, 3000);
            this.timer.Tick += new EventHandler(this.timer_Tick);
        }

        private void wnd_upload_Loaded(object sender, RoutedEventArgs e)
        {
            this.RefreshNetDevice();
        }

        private void RemoveEvent()
        {
            this.timer.Tick -= new EventHandler(this.timer_Tick);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            this.timer.Stop();
            CommonData._deviceListViewModel.SortDevices();
            // DataContext is assigned again after the sort so that the view binds to the refreshed
            // model.
            base.DataContext = CommonData._deviceListViewModel;
            this.gridMask.Visibility = Visibility.Hidden;
            this.progressRing.IsIndeterminate = false;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        private void RefreshNetDevice()
        {
            base.Dispatcher.BeginInvoke(new Action(this.SearchDevices), new object[0]);
        }

        private void OpenMaskChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true starts a search; a change to false does nothing.
            if ((bool) e.NewValue)
            {
                this.RefreshNetDevice();
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            foreach (Device device in CommonData._deviceListViewModel.DeviceList)
            {
                device.IsSelected = true;
            }
        }

        private void UnSelectAll(object sender, RoutedEventArgs e)
        {
            foreach (Device device in CommonData._deviceListViewModel.DeviceList)
            {
                device.IsSelected = false;
            }
        }

        /// <summary>
        /// RemoveEvent detaches only the timer's Tick; the DevUpgradeFileReupload handlers stay on
        /// the managers.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            this.RemoveEvent();
            this.timer.Stop();
            base.OnClosing(e);
        }

        /// <summary>
        /// Clears DeviceList and DicMsgManager before sending, so earlier results and per-device
        /// managers are dropped; StartUpgrade creates managers again as needed.
        /// </summary>
        private void SearchDevices()
        {
            UDPCollection.GetMultiNetIp();
            this.timer.Start();
            this.gridMask.Visibility = Visibility.Visible;
            this.progressRing.IsIndeterminate = true;
            HelperCollection.DicMsgManager.Clear();
            CommonData._deviceListViewModel.DeviceList.Clear();
            CmdManager.SearchNetDevices();
        }
    }
}
