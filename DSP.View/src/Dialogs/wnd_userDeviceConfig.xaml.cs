/*
 * Dialog that lists devices found by a network search next to a user-built list of offline
 * devices. Loading the window or pressing refresh re-reads the local network addresses, clears the
 * searched device lists, shows a busy mask and starts a 2-second timer. The timer's first tick
 * stops it, hides the mask and sorts the found devices. The add panel turns a start and end
 * address into offline Device entries that differ only in the last octet.
 */
using DSP.Models;
using DSP.Theme.Controls.Dialogs;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_userDeviceConfig.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_userDeviceConfig : ChildWindow
    {
        #region Private fields

        /// <summary>
        /// One-shot wait for search results: every tick stops it, and initDialog restarts it.
        /// </summary>
        private DispatcherTimer SearchTimer = new DispatcherTimer();

        #endregion Private fields

        #region Public Constructors

        public wnd_userDeviceConfig()
        {
            InitializeComponent();
            this.initTimer();
            this.InitDataContext();
            this.grid_add.Visibility = Visibility.Collapsed;
        }

        #endregion Public Constructors

        #region Private Methods

        private void InitDataContext()
        {
            this.listbox_ondevice.DataContext = CommonData._deviceListViewModel;
            this.listbox_offdevice.DataContext = CommonData._userOffDeviceListViewModel;
        }

        private void initTimer()
        {
            SearchTimer.Interval = new TimeSpan(0, 0, 0, 0, 2000);
            SearchTimer.Tick += searchTimer_tick;
        }

        private void initDialog()
        {
            // The work is queued on the dispatcher rather than run inline, so it executes after
            // the current event handler returns.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                DSP.Protocol.UDPHelper.GetMultiNetIp();
                ParamManagerCollection.InitNetInfo();
                SearchTimer.Start();
                this.gridMask.Visibility = Visibility.Visible;
                this.progressRing.IsIndeterminate = true;
                CommonData._deviceListViewModel.DeviceList.Clear();
                DevManager.SearchedDevices.Clear();
            }));
        }

        private void searchTimer_tick(object sender, EventArgs e)
        {
            this.SearchTimer.Stop();

            this.gridMask.Visibility = Visibility.Hidden;
            this.progressRing.IsIndeterminate = false;
            CommonData._deviceListViewModel.SortDevices();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            initDialog();
            // The offline list is emptied only when the window loads, so refresh keeps user-added
            // entries.
            CommonData._userOffDeviceListViewModel.DeviceList.Clear();
        }

        private void btn_refresh_Click(object sender, RoutedEventArgs e)
        {
            initDialog();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Stopping here keeps a pending tick from touching controls of the closing window.
            this.SearchTimer.Stop();
            base.OnClosing(e);
        }

        private void btn_ok_click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btn_addok_Click(object sender, RoutedEventArgs e)
        {
            // A start or end text that does not parse throws before anything is added, and the
            // exception is swallowed, leaving the list unchanged.
            try
            {
                var ipstart = IPAddress.Parse(us_iptextBoxStart.Text);
                var ipend = IPAddress.Parse(us_iptextBoxEnd.Text);
                var ipByteStart = ipstart.GetAddressBytes();
                var ipByteEnd = ipend.GetAddressBytes();
                // Only the last octet is iterated, and the first three come from the start
                // address, so a.b.c.10 to x.y.z.12 adds a.b.c.10, a.b.c.11 and a.b.c.12. If the
                // end octet is below the start octet, nothing is added, and repeating a range adds
                // duplicates.
                for (int i = (int)ipByteStart[3]; i <= (int)ipByteEnd[3]; i++)
                {
                    CommonData._userOffDeviceListViewModel.DeviceList.Add(new Device
                    {
                        IPAddr = new IPAddress(new byte[] { ipByteStart[0], ipByteStart[1], ipByteStart[2], (byte)i }),
                        IsSelected = true
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            this.grid_add.Visibility = Visibility.Visible;
        }

        #endregion Private Methods
    }
}
