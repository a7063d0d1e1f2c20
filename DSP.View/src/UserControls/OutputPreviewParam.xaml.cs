/*
 * A WPF control that shows one horizontal preview item for each output channel of the device
 * identified by an IP address, and keeps the list selection in step with the shared current output
 * channel index. The constructor fills the view model, sets the DataContext and subscribes to
 * mouse events and to the device's message-manager events. Selecting an item writes the index into
 * the parameter manager and notifies the device, while device events set the selection back. Wheel
 * and drag input scroll the inner ScrollViewer horizontally, and each offset change is broadcast
 * through the main window so that other panels follow. Dispose removes these subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Common;
using DSP.Protocol;
using DSP.Models;
using DSP.Theme.Controls;
using DSP.ViewModels;
using DSP.Config;
using System.Net;
using static DSP.Protocol.HelperCollection;

namespace DSP.View.UserControls
{
    /// <summary>
    /// OutputPreviewParam.xaml 的交互逻辑
    /// </summary>
    public partial class OutputPreviewParam : UserControl
    {
        //定义输出参数预览模型
        OutputParamPreviewViewModel _vm;
        /// <summary>
        /// 标记为是否鼠标按下处于拖动状态
        /// </summary>
        bool IsMouseDown = false;
        /// <summary>
        /// 纪录拖动前鼠标所在位置
        /// </summary>
        int mousePosition;
        /// <summary>
        /// 像素拖动的目标
        /// </summary>
        UIElement ui;

        /// <summary>
        /// Stays null until the first Loaded finds it, so the wheel, drag and sync handlers do
        /// nothing before then.
        /// </summary>
        ScrollViewer scrollViewer = null;//参数预览的scrollviewer

        /// <summary>
        /// This IP is the key into DicMsgManager, DicParamManager and DSPParamConfigCollection, and
        /// each preview model also receives it.
        /// </summary>
        IPAddress _devIP;
        EnumDeviceType _deviceType;

        //构造方法
        public OutputPreviewParam(IPAddress devIP, EnumDeviceType deviceType)
        {
            _vm = new OutputParamPreviewViewModel();
            IsMouseDown = false;
            mousePosition = 0;
            _devIP = devIP;
            _deviceType = deviceType;

            // Must run before AddScollEvent and ShowOutputPreviewList, because the named element
            // list is created here.
            InitializeComponent();

            //加载初始输出参数预览数据
            LoadOutputParamPreviewList();

            InitDataContext();

            AddScollEvent();
        }

        void InitDataContext()
        {
            this.DataContext = _vm;
        }

        void AddScollEvent()
        {
            // Passing true for handledEventsToo makes these handlers run even when the ListBox or
            // a child has already marked the event handled, for example during the ListBox's own
            // wheel scrolling.
            list.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(IsScrolling), true);
            list.AddHandler(MouseDownEvent, new MouseButtonEventHandler(IsMouseLeftButtonDown), true);
            list.AddHandler(MouseMoveEvent, new MouseEventHandler(IsMouseMove), true);
            list.AddHandler(MouseUpEvent, new MouseButtonEventHandler(IsMouseLeftButtonUP), true);
            // These device-level subscriptions hold a reference to this control until
            // RemoveScollEvent runs through Dispose.
            DicMsgManager[_devIP].TopParamSetted += OutputPreviewParam_TopParamSetted;
            DicMsgManager[_devIP].CurrentOutputChanChanged += OutputPreviewParam_CurrentOutputChanChanged;
            DicMsgManager[_devIP].CurrentInputChanChanged += OutputPreviewParam_CurrentInputChanChanged;

            DicMsgManager[_devIP].CanceledSelectOutputChanel += OutputPreviewParam_CanceledSelectOutputChanel;
            DicMsgManager[_devIP].CanceledSelectInputChanel += OutputPreviewParam_CanceledSelectInputChanel;
        }

        void RemoveScollEvent()
        {
            // A new delegate for the same instance method matches the one that was added, because
            // delegate equality compares the target and the method.
            list.RemoveHandler(MouseWheelEvent, new MouseWheelEventHandler(IsScrolling));
            list.RemoveHandler(MouseDownEvent, new MouseButtonEventHandler(IsMouseLeftButtonDown));
            list.RemoveHandler(MouseMoveEvent, new MouseEventHandler(IsMouseMove));
            list.RemoveHandler(MouseUpEvent, new MouseButtonEventHandler(IsMouseLeftButtonUP));
            DicMsgManager[_devIP].TopParamSetted -= OutputPreviewParam_TopParamSetted;
            DicMsgManager[_devIP].CurrentOutputChanChanged -= OutputPreviewParam_CurrentOutputChanChanged;
            DicMsgManager[_devIP].CurrentInputChanChanged -= OutputPreviewParam_CurrentInputChanChanged;

            DicMsgManager[_devIP].CanceledSelectOutputChanel -= OutputPreviewParam_CanceledSelectOutputChanel;
            DicMsgManager[_devIP].CanceledSelectInputChanel -= OutputPreviewParam_CanceledSelectInputChanel;
        }

        void OutputPreviewParam_CanceledSelectInputChanel(object sender, EventArgs e)
        {
            // Cancelling an input selection restores the highlight to the stored output channel
            // index.
            list.SelectedIndex = ParamManagerCollection.DicParamManager[_devIP].CurrentOutputChanIndex;
        }

        void OutputPreviewParam_CanceledSelectOutputChanel(object sender, EventArgs e)
        {
            // An index of -1 clears the highlight, and list_SelectionChanged returns early on a
            // negative index, so the stored channel index is left as it is.
            list.SelectedIndex = -1;
        }

        void OutputPreviewParam_CurrentInputChanChanged(object sender, EventArgs e)
        {
        }

        void OutputPreviewParam_CurrentOutputChanChanged(object sender, EventArgs e)
        {
            // If this differs from the current selection, list_SelectionChanged fires, writes the
            // same index back and sends NotifyOutputChannelChecked again.
            list.SelectedIndex = ParamManagerCollection.DicParamManager[_devIP].CurrentOutputChanIndex;
        }

        void OutputPreviewParam_TopParamSetted(object sender, NetEventArgs e)
        {
            // Passes true so that realized item containers are rebound to their models after the
            // device's parameters are set.
            ShowOutputPreviewList(true);
        }

        #region UI加载处理
        void LoadOutputParamPreviewList()
        {
            DspModule dspModule = DSPParamConfigCollection.GetDspModule(_devIP, EnumDspType.OUTPUT);

            // If the output source entry is null, no models are created and the list stays empty,
            // so ShowOutputPreviewList returns at once.
            OutputSource outputSrc = (OutputSource)ParamManagerCollection.DicParamManager[_devIP].DspParamDic[dspModule.DspIndex];
            if (outputSrc != null)
            {

                // Creates one model for each channel index from 0 to TOTALOUTPUTNUM - 1, in order,
                // so the list index equals the channel index.
                for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[_devIP].TOTALOUTPUTNUM; ++i)
                {
                    OutputParamPreviewModel model = new OutputParamPreviewModel();
                    model.DevIP = _devIP;
                    model.DeviceType = _deviceType;
                    model.ChanIndex = i;
                    _vm.OutputParamPreviewList.Add(model);
                }
            }
        }


        /// <summary>
        /// 定义鼠标滚动滚动条的方法
        /// </summary>
        void IsScrolling(object sender, MouseWheelEventArgs e)
        {
            if (scrollViewer != null)
            {
                // A vertical wheel scrolls horizontally: a positive delta moves one line left and
                // a negative delta moves one line right.
                int delta = e.Delta;
                if (delta > 0)
                {
                    scrollViewer.LineLeft();
                }
                if (delta < 0)
                {
                    scrollViewer.LineRight();
                }
                // Keeps the vertical offset pinned at the top after each horizontal move.
                scrollViewer.ScrollToTop();
            }
        }

        /// <summary>
        /// 鼠标可以拖动参数栏并保持原位置不动
        /// </summary>
        void IsMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && ui != null && IsMouseDown)
            {
                if (scrollViewer != null)
                {
                    // Moves are measured step by step: pressing at X=200 and moving to X=230 gives
                    // moveLength 30, so an offset of 100 becomes 70 and the content follows the
                    // pointer; 230 then becomes the new reference.
                    int mouseNow = (int)e.MouseDevice.GetPosition(this).X;
                    int moveLength = mouseNow - mousePosition;
                    scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - moveLength);
                    scrollViewer.ScrollToTop();
                    mousePosition = mouseNow;

                }
            }
        }
        /// <summary>
        /// 鼠标左键按下方法
        /// </summary>
        void IsMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button sets this state, but IsMouseMove scrolls only while the left button
            // is pressed. Capturing the mouse keeps move and up events coming even after the
            // pointer leaves the element.
            ui = Mouse.DirectlyOver as UIElement;
            if (ui != null)
            {
                IsMouseDown = true;
                mousePosition = (int)e.MouseDevice.GetPosition(this).X;
                ui.CaptureMouse();
            }
        }

        /// <summary>
        /// 鼠标左键释放方法
        /// </summary>
        void IsMouseLeftButtonUP(object sender, MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            if (ui != null)
            {
                ui.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// 加载完成后的处理
        /// </summary>
        void OutputPreviewParam_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, and this guard
            // stops ScrollChanged from being subscribed more than once.
            if (scrollViewer == null)
            {
                scrollViewer = Lib.FindVisualChild<ScrollViewer>(this.list);//找到ScrollViewer
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollChanged += new ScrollChangedEventHandler(RightScrollViewerScrollChanged);
                }
            }
            (Application.Current.MainWindow as MetroWindow).OutputChanelsMoved -= MainWindow_ChanelsMoved;
            (Application.Current.MainWindow as MetroWindow).OutputChanelsMoved += MainWindow_ChanelsMoved;
            
        }

        /// <summary>
        /// Every offset change is broadcast with this control as the sender, including changes
        /// applied from another panel's broadcast.
        /// </summary>
        void RightScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            (Application.Current.MainWindow as MetroWindow).OnOutputChanelsMoved(e.HorizontalOffset, this);
        }

        void MainWindow_ChanelsMoved(object sender, RoutedEventArgs e)
        {
            MetroWindow.ChanelsMovedRoutedEventArgs args = e as MetroWindow.ChanelsMovedRoutedEventArgs;
            // Ignores its own broadcast, while other panels copy the offset so that their channel
            // columns stay aligned.
            if (!args.senderObj.Equals(this))   //不是本次事件的发送者,执行自己滚动条移动
            {
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToHorizontalOffset(args.xDistance);
                    scrollViewer.ScrollToTop();
                }
            }
        }

        /// <summary>
        /// 窗口大小改变后的处理
        /// </summary>
        void OutputPreviewParam_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ShowOutputPreviewList(false);
        }

        void ShowOutputPreviewList(bool isChangeItemsSource)
        {
            // Skips the work when there are no items or the list has not been measured yet; this
            // early return also skips NotifyParamUILoaded.
            if (list.Items.Count == 0 || list.ActualWidth <= 0)
                return;
            // Splits the list width evenly with integer division and a 2-pixel margin: 810 / 8 =
            // 101, minus 2 gives 99.
            int width = ((int)list.ActualWidth) / DSPParamConfigCollection.DicDSPParamConfig[_devIP].TOTALOUTPUTNUM - 2;

            for (int i = 0; i < list.Items.Count; i++)
            {
                if (i < DSPParamConfigCollection.DicDSPParamConfig[_devIP].TOTALOUTPUTNUM)
                {
                    // ContainerFromIndex returns null for containers not yet generated; their
                    // rebinding is skipped, but the model's width and visibility are still set.
                    ListBoxItem item = list.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                    if (isChangeItemsSource && item != null)
                    {
                        // Setting the DataContext to null first forces a rebind, because assigning
                        // the same object again would not refresh the bindings.
                        item.DataContext = null;
                        item.DataContext = _vm.OutputParamPreviewList[i];
                    }
                    _vm.OutputParamPreviewList[i].Width = width;
                    _vm.OutputParamPreviewList[i].Visible = Visibility.Visible;
                }
                else
                {
                    // Items past the configured channel count are collapsed rather than removed.
                    _vm.OutputParamPreviewList[i].Visible = Visibility.Collapsed;
                }
            }


            DicMsgManager[_devIP].NotifyParamUILoaded();
        }

        #endregion
        /// <summary>
        /// 列表值改变事件
        /// </summary>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedIndex < 0)
                return;

            // The list index is stored directly as the output channel index, which relies on the
            // models being created in channel order.
            ParamManagerCollection.DicParamManager[_devIP].CurrentOutputChanIndex = list.SelectedIndex;

            //通知选中输出业务扇区索引发生变化
            DicMsgManager[_devIP].NotifyOutputChannelChecked();
        }

        /// <summary>
        /// Should be called when the control is discarded so that the device events and the main
        /// window's event stop referencing it.
        /// </summary>
        public void Dispose()
        {
            RemoveScollEvent();
            (Application.Current.MainWindow as MetroWindow).OutputChanelsMoved -= MainWindow_ChanelsMoved;
        }
    }
}
