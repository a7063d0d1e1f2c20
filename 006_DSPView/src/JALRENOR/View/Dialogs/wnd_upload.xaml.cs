namespace JALRENOR.View.Dialogs
{
    using JALRENOR.Config;
    using JALRENOR.Models;
    using JALRENOR.Protocol;
    using JALRENOR.Theme.Controls.Dialogs;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Threading;

    public partial class wnd_upload : ChildWindow
    {
        private DispatcherTimer timer;

        /// <summary>
        /// The timer must exist before Init sets its interval and attaches its Tick handler.
        /// </summary>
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

        private void btn_start_Click(object sender, RoutedEventArgs e)
        {
            // Starts an upgrade only on devices ticked in the list; with none ticked, nothing
            // happens.
            foreach (UpgrageDevice device in CommonData._deviceListViewModel.DeviceList)
            {
                if (device.IsSelected)
                {
                    device.StartUpgrade();
                }
            }
        }

        private void BindDataSource()
        {
            base.DataContext = CommonData._deviceListViewModel;
        }

        private void Init()
        {
            base.Loaded += new RoutedEventHandler(this.wnd_upload_Loaded);
            // A 3000 ms wait lets devices answer the search before the list is sorted and shown.
            this.timer.Interval = new TimeSpan(0, 0, 0, 0, 3000);
            this.timer.Tick += new EventHandler(this.timer_Tick);
        }

        private void wnd_upload_Loaded(object sender, RoutedEventArgs e)
        {
            // A search runs each time the window loads, so the list never shows devices from an
            // earlier session.
            this.RefreshNetDevice();
        }

        private void RemoveEvent()
        {
            this.timer.Tick -= new EventHandler(this.timer_Tick);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The timer is one-shot per search; a new search restarts it.
            this.timer.Stop();
            CommonData._deviceListViewModel.SortDevices();
            // Setting DataContext here puts the sorted view model behind the list after the search
            // completes.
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
            // Searches again only when the new value is true.
            if ((bool) e.NewValue)
            {
                this.RefreshNetDevice();
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // The check box only changes the flags on the shared device list; the list's own check
            // boxes update through their TwoWay bindings.
            foreach (UpgrageDevice device in CommonData._deviceListViewModel.DeviceList)
            {
                device.IsSelected = true;
            }
        }

        private void UnSelectAll(object sender, RoutedEventArgs e)
        {
            foreach (UpgrageDevice device in CommonData._deviceListViewModel.DeviceList)
            {
                device.IsSelected = false;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            this.RemoveEvent();
            // The timer is stopped so a pending tick cannot touch the UI of a window that is
            // closing.
            this.timer.Stop();
            base.OnClosing(e);
        }

        private void SearchDevices()
        {
            UDPCollection.GetMultiNetIp();
            // The timer starts before the request is sent, so every search waits a full interval
            // before its results are shown.
            this.timer.Start();
            this.gridMask.Visibility = Visibility.Visible;
            this.progressRing.IsIndeterminate = true;
            HelperCollection.DicMsgManager.Clear();
            CommonData._deviceListViewModel.DeviceList.Clear();
            CmdManager.SearchNetDevices();
        }
    }
}
