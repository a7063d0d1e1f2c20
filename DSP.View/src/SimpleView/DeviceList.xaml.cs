/*
 * Shows the flyout listing DSP devices and runs a network search each time it opens, on a refresh
 * click, or on a broadcast refresh message. A search clears the shared device list, reloads
 * locally saved devices and sends a search command. Two chained 500 ms timers then hold a busy
 * mask for about one second before the collected list is sorted and bound. The per-device settings
 * button and the add button open modal dialogs; a confirmed settings change restarts the search,
 * and a confirmed add saves the local list.
 */
using DSP.Protocol;
using DSP.View.Dialogs;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DSP.Theme.Controls;
using DSP.Models;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// DeviceList.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceList : Flyout
    {
        /// <summary>
        /// First stage of the wait after a search is sent; its tick only hands over to
        /// searchDevicesTimer, so results are shown about two intervals (about 1 s) later.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();
        DispatcherTimer searchDevicesTimer = new DispatcherTimer();
        public DeviceList()
        {

            InitializeComponent();

            timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            timer.Tick += Timer_Tick;

            searchDevicesTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            searchDevicesTimer.Tick += SearchDevicesTimer_Tick;

            CommonMsgManager.RefreshDeviceList += CommonMsgManager_RefreshDeviceList;
        }

        /// <summary>
        /// Searches only while the flyout is open, so refresh messages received while it is closed
        /// are ignored.
        /// </summary>
        private void CommonMsgManager_RefreshDeviceList(object sender, NetEventArgs e)
        {
            if (this.IsOpen)
            {
                StartSearchDevices();
            }
        }

        private void SearchDevicesTimer_Tick(object sender, EventArgs e)
        {
            // Stops itself so the sort and rebind run once per search.
            searchDevicesTimer.Stop();
            CommonData._deviceListViewModel.SortDevices();
            this.DataContext = CommonData._deviceListViewModel;

            foreach (Device device in CommonData._deviceListViewModel.DeviceList)
            {
                if (device.IPAddr == IPAddress.Parse("169.254.245.59"))
                {
                }
            }
            gridMask.Visibility = Visibility.Hidden;
            progressRing.IsIndeterminate = false;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            searchDevicesTimer.Start();
        }

        private void Flyout_IsOpenChanged(object sender, RoutedEventArgs e)
        {
            if (this.IsOpen)
            {
                StartSearchDevices();
            }
        }

        private void StartSearchDevices()
        {
            // The search steps are queued on the UI dispatcher rather than run inline.
            this.Dispatcher.BeginInvoke(new Action(delegate ()
            {
                //刷新可用网卡列表
                UDPCollection.GetMultiNetIp();
                ParamManagerCollection.InitNetInfo();

                // Started before the list is cleared and the command sent, so the one-second wait
                // begins at the same moment as the mask.
                timer.Start();

                gridMask.Visibility = Visibility.Visible;
                progressRing.IsIndeterminate = true;

                // Clear first, then reload the saved devices, so saved entries are in the list
                // before devices found on the network are collected.
                CommonData._deviceListViewModel.DeviceList.Clear();
                CommonData.LoadLocalDeviceList();
                DevManager.SearchedDevices.Clear();
                CmdManager.SearchNetDevices();
            }));
        }


        private void button_reFresh_Click(object sender, RoutedEventArgs e)
        {
            StartSearchDevices();
        }

        private void button_list_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled stops the button's context menu from opening.
            e.Handled = true;
        }

        private void set_Click(object sender, RoutedEventArgs e)
        {
            CornerButton cornerButton = sender as CornerButton;
            if (cornerButton != null && cornerButton.Tag != null)
            {
                // Tag is expected to hold the device's Ssid as text; uint.Parse throws if it is
                // not numeric.
                uint ssid = uint.Parse(cornerButton.Tag.ToString());

                foreach (Device device in CommonData._deviceListViewModel.DeviceList)
                {
                    if (device.Ssid == ssid)
                    {
                        // The dialog receives device.Clone() rather than the listed instance; if
                        // it returns true the list is searched again to show the new settings.
                        wnd_SetIP wND_SetIP = new wnd_SetIP(device.Clone());
                        wND_SetIP.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        if (wND_SetIP.ShowDialog().Value)
                        {
                            StartSearchDevices();
                        }
                        break;
                    }
                }
            }
        }

        private void button_add_Click(object sender, RoutedEventArgs e)
        {
            wnd_addDevice wND_AddDevice = new wnd_addDevice();
            wND_AddDevice.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (wND_AddDevice.ShowDialog().Value)
            {
                //添加设备后，需要重新保存本地设备列表
                CommonData.SaveLocalDeviceList();
            }
        }
    }
}
