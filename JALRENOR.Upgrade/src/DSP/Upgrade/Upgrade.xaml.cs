/*
 * Drives the search page of the upgrade wizard. A search starts from the button, or from
 * OnFirstShow whenever the new visibility value is true. It clears earlier results, shows a busy
 * mask, starts a three-second timer and sends device and panel queries. During that time, replies
 * reach the shared view model through its event handlers. When the timer ticks, it sorts the
 * collected devices, rebinds them and hides the mask. The remaining buttons set or clear
 * IsSelected on every listed device, or open the add-device and IP-filter dialogs modally.
 */
using DSP.Protocol;
using JALRENOR.Upgrade;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DSP.Upgrade
{
    /// <summary>
    /// 升级向导界面
    /// </summary>
    public partial class Upgrade : UserControl
    {
        /// <summary>
        /// 扫描设备超时
        /// </summary>
        DispatcherTimer dTimer;

        /// <summary>
        /// 升级向导界面初始化
        /// </summary>
        public Upgrade()
        {
            // The timer must exist before Initialize sets its interval and handler.
            dTimer = new DispatcherTimer();
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// 开始Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
      
        }

        /// <summary>
        /// 窗口针关联
        /// </summary>
        private void ViewData()
        {
            this.DataContext=CommonData._deviceListViewModel;
        }


        /// <summary>
        /// 窗口初始化
        /// </summary>
        private void Initialize()
        {
             
            // Three seconds is the collection window. Replies that arrive later are still added by
            // the handlers, but after the sort has run.
            dTimer.Interval = TimeSpan.FromMilliseconds(3000);
            dTimer.Tick += dtimer_Tick;
        }

        /// <summary>
        /// 扫描设备倒计时3T
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">数据</param>
        void dtimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick run once per search.
            dTimer.Stop();
            
            // Sorting assigns a new DeviceList collection. Setting DataContext again points the
            // view at the shared model after the sort.
            CommonData._deviceListViewModel.SortDevices();
            //设置表格ItemSource属性
            this.DataContext = CommonData._deviceListViewModel;
            gridMask.Visibility = Visibility.Hidden;
           progressRing.IsIndeterminate = false;
            
        }
        /// <summary>
        /// 执行设备搜索
        /// </summary>
        private void SearchDevice()
        {
            // Queued on the UI dispatcher, so the changes to the mask, the ring and the bound list
            // run on the UI thread.
            Dispatcher.BeginInvoke((Action)delegate()
            {
                
                UDPCollection.GetMultiNetIp();

                // The timer is started before the queries go out, so the three-second window
                // covers every reply.
                dTimer.Start();
               
                gridMask.Visibility = Visibility.Visible;
                progressRing.IsIndeterminate = true;

                //全部清空
                HelperCollection.DicMsgManager.Clear();
                // Both the message managers and the device list are emptied before sending, so
                // only replies to this search fill the list.
                CommonData._deviceListViewModel.DeviceList.Clear();
                //搜索机
                CmdManager.SearchNetDevices();
                CmdManager.SearchPannel();
            });
        }

        /// <summary>
        /// 设备搜索按钮
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">数据</param>
        private void OnSearchClick(object sender, RoutedEventArgs e)
        {
            SearchDevice();
        }
       

       
      
        /// <summary>
        /// 界面第一次显示的时候执行搜索
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">数据</param>
        private void OnFirstShow(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This runs every time the value turns true, not only the first time, so each time the
            // page is shown it searches again.
            if ((bool)e.NewValue == true)
            {
                SearchDevice();
            }
        }



      

        

        /// <summary>
        /// 全选操作
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">数据</param>
        private void OnSelectedAll(object sender, RoutedEventArgs e)
        {
            // Sets the flag on each existing item in place, so the collection itself is not
            // replaced.
            foreach (var i in CommonData._deviceListViewModel.DeviceList)
            {
                i.IsSelected = true;
            }
        }

        /// <summary>
        /// 取消全选
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">数据</param>
        private void OnUnSelectedAll(object sender, RoutedEventArgs e)
        {
            foreach (var i in CommonData._deviceListViewModel.DeviceList)
            {
                i.IsSelected = false;
            }
        }

        private void OnAddClick(object sender, RoutedEventArgs e)
        {
            wnd_addDevice wnd = new wnd_addDevice();

            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog blocks this handler until the dialog closes.
            wnd.ShowDialog();
        }

        private void OnIpFilterClick(object sender, RoutedEventArgs e)
        {
            wnd_ipfilter wnd = new wnd_ipfilter();

            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // As with the add dialog, control returns here only after the filter window closes.
            wnd.ShowDialog();
        }

    }
}
