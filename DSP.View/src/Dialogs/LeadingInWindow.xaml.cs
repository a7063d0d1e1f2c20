/*
 * A dialog that broadcasts a device search, lists the devices whose type and mixer counts match
 * MainViewModel.deviceConfig, and returns the ones the user ticks. Loading calls SearchDevice,
 * which queues the broadcast and starts LeadingTimer; its tick hands off to LeadinStopTimer, whose
 * tick reloads and sorts the list, binds it and hides the mask, about one second after the search
 * starts. LoadDevice copies matching entries from the shared CommonData list into this window's
 * own view model. MainViewModel must be set before the window loads, or LoadDevice fails when it
 * reads deviceConfig.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;
using System.Net;

using DSP.ViewModels;
using DSP.Protocol;
using DSP.Models;
using DSP.Theme;

namespace DSP.View.Dialogs
{
    public partial class LeadingInWindow : Window
    {
        /// <summary>
        /// Holds only the filtered subset shown in this dialog; the items are the same objects as
        /// in CommonData's list, so selecting one here also marks it there.
        /// </summary>
        public DeviceListViewModel _deviceListViewModel = new DeviceListViewModel();

        /// <summary>
        /// First 500 ms stage of the wait for search replies; it only starts the second stage.
        /// </summary>
        private DispatcherTimer LeadingTimer = new DispatcherTimer();
        private DispatcherTimer LeadinStopTimer = new DispatcherTimer();

        #region Properties
        public MainViewModels MainViewModel { get; set; }
        #endregion
        #region Ctors
        public LeadingInWindow()
        {
            InitializeComponent();

            Loaded += LeadingInWindow_Loaded;

            ////计时模式（定时搜索设备）
            LeadingTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            LeadingTimer.Tick += LeadingTimer_Tick;

            ////计时模式（停止搜索设备）
            LeadinStopTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            LeadinStopTimer.Tick += LeadinStopTimer_Tick;
        }
        ////停止搜索设备
        void LeadinStopTimer_Tick(object sender, EventArgs e)
        {
            LeadinStopTimer.Stop();

            //添加已存储设备及网络中设备
            LoadDevice();
            _deviceListViewModel.SortDevices();// 设备排序
            this.DataContext = _deviceListViewModel;

            //遮罩界面（搜索设备）
            gridMask.Visibility = System.Windows.Visibility.Collapsed;
            progressRing.IsIndeterminate = false;
        }

        //计时器开始搜索设备
        void LeadingTimer_Tick(object sender, EventArgs e)
        {
            LeadingTimer.Stop();
            LeadinStopTimer.Start();
        }
        /// <summary>
        /// SearchDevice only queues its work with BeginInvoke, so this LoadDevice runs first and
        /// filters the shared list as it was before the search clears it.
        /// </summary>
        void LeadingInWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //搜索新设备
            SearchDevice();
            //添加已存储设备及网络中设备
            LoadDevice();
        }
        #endregion
        #region Methods
        void LoadDevice()
        {
            _deviceListViewModel.DeviceList.Clear();
            // Read through dynamic, so the member lookups and the IPAddress constructor overload
            // are resolved at runtime from the config's actual type.
            dynamic config = MainViewModel.deviceConfig;

            foreach (var item in CommonData._deviceListViewModel.DeviceList)
            {
                // A device is listed only if its type and all four mixer counts match the config
                // after narrowing to byte; for example, a device whose localrx is 8 is left out
                // when RxMixer is 16.
                if ((byte)(int)item.DeviceType == config.DeviceType
                    && (byte)item.localrx == config.RxMixer
                    && (byte)item.localtx == config.TxMixer
                    && (byte)item.danterx == config.DanteRxMixer
                    && (byte)item.dantetx == config.DanteTxMixer)
                {
                    _deviceListViewModel.DeviceList.Add(item);
                    // Preselects the device whose address equals the config's LocalIP, but never
                    // clears IsSelected on the others, so earlier ticks survive a reload.
                    if (item.IPAddr.Equals(new IPAddress(config.LocalIP)))
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }
        void SearchDevice()
        {
            ////向多网络中发送搜索广播
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ////1.获取本机多网络发送广播地址
                UDPCollection.GetMultiNetIp();
                ////2.保存当前网络状态
                DSP.Models.ParamManagerCollection.InitNetInfo();
                ////3.开启计时器
                LeadingTimer.Start();
                ////3.显示遮罩界面
                gridMask.Visibility = System.Windows.Visibility.Visible;
                progressRing.IsIndeterminate = true;
                ////3.清除已曾存在设备
                CommonData._deviceListViewModel.DeviceList.Clear();
                ////4.重新加载本地设备列表
                CommonData.LoadLocalDeviceList();
                ////5.清除临时搜索记录
                DevManager.SearchedDevices.Clear();
                ////6.搜索新设备
                CmdManager.SearchNetDevices();
            }));
        }

        #endregion
        #region UI Events

        private void btn_min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btn_pre_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_next_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Appends every ticked device to MainViewModel.deviceList, even if that list already holds
        /// entries.
        /// </summary>
        private void btn_start_Click(object sender, RoutedEventArgs e)
        {
            var selectedDevice = _deviceListViewModel.DeviceList.Where(who => who.IsSelected);
            foreach (var item in selectedDevice)
            {
                MainViewModel.deviceList.Add(item);
            }
            // The count covers the whole list, including entries added before this dialog opened;
            // when it is zero, the dialog stays open.
            if (MainViewModel.deviceList.Count != 0)
            {
                this.DialogResult = true;
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void check_All_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var item in _deviceListViewModel.DeviceList)
            {
                item.IsSelected = true;
            }
        }

        private void check_All_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (var item in _deviceListViewModel.DeviceList)
            {
                item.IsSelected = false;
            }
        }

        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            wnd_addDevice wnd = new wnd_addDevice();
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog returns a nullable bool; the shared list is saved only on true, and this
            // dialog's list is not reloaded until the next refresh.
            if (wnd.ShowDialog().Value)
            {
                CommonData.SaveLocalDeviceList();
            }
        }

        private void btn_refresh_Click(object sender, RoutedEventArgs e)
        {
            SearchDevice();
            LoadDevice();
            // If the box was checked, this raises Unchecked and clears every selection, including
            // the local-IP device that LoadDevice just selected; the stop-timer reload later
            // reselects that device.
            check_All.IsChecked = false;
        }
        #endregion


    }
}
