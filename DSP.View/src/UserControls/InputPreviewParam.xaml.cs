/*
 * Builds the input channel preview list for one device, keyed by its IP address, and keeps it
 * scrolled and selected in step with the rest of the window. The constructor fills the view model
 * with one model per input channel, attaches drag and wheel scrolling to the list, and subscribes
 * to the device's message manager so the list selection follows the shared current input channel.
 * Each scroll change is broadcast through the main window's InputChanelsMoved event. Offsets
 * broadcast by other senders are applied here. Dispose must be called to detach the message
 * manager and main window subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DSP.ViewModels;
using DSP.Protocol;
using DSP.Config;
using DSP.Models;
using DSP.Common;
using DSP.Theme.Controls;
using System.Net;

namespace DSP.View.UserControls
{
    /// <summary>
    /// InputPreviewParam.xaml 的交互逻辑
    /// </summary>
    public partial class InputPreviewParam : UserControl
    {
        /// <summary>
        /// Assigned as DataContext only at the end of the constructor, after its list has been
        /// filled.
        /// </summary>
        private InputParamPreviewViewModel InputParamPreviewViewModel = new InputParamPreviewViewModel();

        //标记是否已按下鼠标左键
        private bool _isMousePressed = false;
        //记录鼠标拖动的最后X坐标
        private int _lastValue = 0;
        //当前操作的UI元素
        private UIElement _pressedElement = null;
        //水平移动滚动条
        private ScrollViewer _scrollViewer = null;

        /// <summary>
        /// Key into HelperCollection.DicMsgManager, ParamManagerCollection.DicParamManager and
        /// DSPParamConfigCollection.DicDSPParamConfig; each indexer lookup throws if the device is
        /// not registered there.
        /// </summary>
        private IPAddress devIP;
        private EnumDeviceType _deviceType;

        /// <summary>
        /// Horizontal offset reached after the last drag or synchronised scroll.
        /// </summary>
        private double _lastOffset = 0;

        /// <summary>
        /// devIP and the device type are stored before AddInputPreviewParam and
        /// list_AddEventHandler, because both read them.
        /// </summary>
        public InputPreviewParam(IPAddress devIP,EnumDeviceType deviceType)
        {
            this.devIP = devIP;

            this._deviceType = deviceType;

            InitializeComponent();

            AddInputPreviewParam();

            list_AddEventHandler();

            this.DataContext = InputParamPreviewViewModel;
        }

        /// <summary>
        /// 给ListControl添加事件方法
        /// </summary>
        private void list_AddEventHandler()
        {
            //添加滚轮事件
            this.list.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(list_MouseWheel), true);
            //添加 MouseDown 事件
            this.list.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(list_MouseDown), true);
            //添加 MouseMove 事件
            this.list.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(list_MouseMove), true);
            //添加 MouseUp 事件
            this.list.AddHandler(UIElement.MouseUpEvent, new MouseButtonEventHandler(list_MouseUp), true);            

            // The mouse handlers above are added with handledEventsToo set to true, so they still
            // run when the ListBox marks those events handled. These device events must be
            // unsubscribed through Dispose, or the message manager keeps this control alive.
            HelperCollection.DicMsgManager[this.devIP].TopParamSetted += InputPreview_Loaded;
            HelperCollection.DicMsgManager[this.devIP].CurrentInputChanChanged+=InputPreviewParam_CurrentInputChanChanged;
            HelperCollection.DicMsgManager[this.devIP].CurrentOutputChanChanged += InputPreviewParam_CurrentOutputChanChanged;
            HelperCollection.DicMsgManager[this.devIP].CanceledSelectInputChanel += InputPreviewParam_CanceledSelectInputChanel;
            HelperCollection.DicMsgManager[this.devIP].CanceledSelectOutputChanel += InputPreviewParam_CanceledSelectOutputChanel;
        }

        /// <summary>
        /// 给列表视图移除事件方法
        /// </summary>
        private void list_RemoveEventHandler()
        {
            // New delegates still remove the earlier handlers, because delegate equality compares
            // target and method.
            this.list.RemoveHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(list_MouseWheel));
            this.list.RemoveHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(list_MouseDown));
            this.list.RemoveHandler(UIElement.MouseMoveEvent, new MouseEventHandler(list_MouseMove));
            this.list.RemoveHandler(UIElement.MouseUpEvent, new MouseButtonEventHandler(list_MouseUp));

            HelperCollection.DicMsgManager[this.devIP].TopParamSetted -= InputPreview_Loaded;
            HelperCollection.DicMsgManager[this.devIP].CurrentInputChanChanged -= InputPreviewParam_CurrentInputChanChanged;
            HelperCollection.DicMsgManager[this.devIP].CurrentOutputChanChanged -= InputPreviewParam_CurrentOutputChanChanged;
            HelperCollection.DicMsgManager[this.devIP].CanceledSelectInputChanel -= InputPreviewParam_CanceledSelectInputChanel;
            HelperCollection.DicMsgManager[this.devIP].CanceledSelectOutputChanel -= InputPreviewParam_CanceledSelectOutputChanel;
        }

        /// <summary>
        /// Index -1 makes list_SelectionChanged return early, so the stored current input channel
        /// is left unchanged.
        /// </summary>
        private void InputPreviewParam_CanceledSelectInputChanel(object sender, EventArgs e)
        {
            list.SelectedIndex = -1;
        }

        /// <summary>
        /// Cancelling an output selection puts the highlight back on the stored current input
        /// channel.
        /// </summary>
        private void InputPreviewParam_CanceledSelectOutputChanel(object sender, EventArgs e)
        {
            list.SelectedIndex = ParamManagerCollection.DicParamManager[this.devIP].CurrentInputChanIndex;
        }

        private void InputPreviewParam_CurrentOutputChanChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// If the index differs from the current selection, list_SelectionChanged runs, writes the
        /// same index back and notifies the message manager.
        /// </summary>
        private void InputPreviewParam_CurrentInputChanChanged(object sender, EventArgs e)
        {
            list.SelectedIndex = ParamManagerCollection.DicParamManager[this.devIP].CurrentInputChanIndex;
        }

        /// <summary>
        /// After the device reports its top parameters, widths are recomputed and every generated
        /// container is rebound to its model.
        /// </summary>
        private void InputPreview_Loaded(object sender, NetEventArgs e)
        {
            updateProgressWidth(true);
        }

        /// <summary>
        /// 添加输入预览参数
        /// </summary>
        private void AddInputPreviewParam()
        {
            // Returns with an empty list when there is no INPUT module config or its parameter
            // entry is null; the cast throws if that entry is not an InputSource.
            DspModule dspParam = DSPParamConfigCollection.GetDspModule(devIP, EnumDspType.INPUT);
            
            if (dspParam == null) return;

            InputSource inputPreParam = (InputSource)ParamManagerCollection.DicParamManager[this.devIP].DspParamDic[dspParam.DspIndex];
            if (inputPreParam == null) return;

            // One model per channel, e.g. TOTALINPUTNUM 8 gives ChanIndex 0 to 7.
            for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[devIP].TOTALINPUTNUM; i++)
            {
                InputParamPreviewModel inputParamPreviewModel = new InputParamPreviewModel();

                inputParamPreviewModel.ChanIndex = i;
                inputParamPreviewModel.DevIP = devIP;
                inputParamPreviewModel.DeviceType = _deviceType;

                InputParamPreviewViewModel.InputParamPreviewList.Add(inputParamPreviewModel);

            }

        }

        #region Mouse Events



        //定义MouseWheel事件的处理方法

        void list_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // _scrollViewer stays null until list_Loaded finds it, and until then the wheel does
            // nothing. A positive Delta scrolls one line left, a negative one scrolls one line
            // right, and zero does not move it. ScrollToTop then pins the vertical offset at 0.
            ItemsControl control = (ItemsControl)sender;
            if (this._scrollViewer != null)
            {
                //通过MouseWheel事件的Delta正整数和负整数判断滚轮向左还是向右滚动
                int count = e.Delta;
                if (count > 0)
                {
                    //通过ScrollViewer的LineLeft()和LineRight()方法实现ListBox的水平滚动条向左或者向右移动
                    this._scrollViewer.LineLeft();
                }
                if (count < 0)
                {
                    this._scrollViewer.LineRight();
                }
                this._scrollViewer.ScrollToTop();
            }
        }

        //定义MouseMove事件的处理方法
        void list_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs a drag only after list_MouseDown has set _pressedElement and _isMousePressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (this._pressedElement != null)
                {
                    if (_isMousePressed)
                    {
                        ItemsControl icontrol = (ItemsControl)sender;
                        if (this._scrollViewer != null)
                        {
                            // X is measured relative to this control, as in list_MouseDown.
                            // Example: last X 100 and now 130 gives value 30, so the offset drops
                            // by 30 and the content follows the pointer.
                            int position = (int)e.MouseDevice.GetPosition(this).X;
                            int value = position - this._lastValue;
                            this._scrollViewer.ScrollToHorizontalOffset(this._scrollViewer.HorizontalOffset - value);
                            this._lastOffset = this._scrollViewer.HorizontalOffset;
                            this._scrollViewer.ScrollToTop();
                            this._lastValue = position;
                        }
                    }
                }
            }

        }

        //定义MouseDown事件的处理方法
        void list_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The element under the pointer captures the mouse, so move events keep routing
            // through the list while the pointer is outside it.
            this._pressedElement = Mouse.DirectlyOver as UIElement;
            if (_pressedElement != null)
            {
                this._isMousePressed = true;
                this._lastValue = (int)e.MouseDevice.GetPosition(this).X;
                this._pressedElement.CaptureMouse();
            }
        }

        //定义MouseUp事件的处理方法
        void list_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // _pressedElement is kept, but later moves are ignored because _isMousePressed is now
            // false.
            this._isMousePressed = false;
            if (this._pressedElement != null)
            {
                this._pressedElement.ReleaseMouseCapture();
            }
        }

        #endregion

        /// <summary>
        /// The ScrollViewer is found once from the list's visual tree. The window handler is
        /// removed before it is added, so a repeated Loaded does not subscribe twice. The cast
        /// throws if MainWindow is not a MetroWindow.
        /// </summary>
        private void list_Loaded(object sender, RoutedEventArgs e)
        {
            if (this._scrollViewer == null)
            {
                this._scrollViewer = Lib.FindVisualChild<ScrollViewer>(this.list);
                if (_scrollViewer != null)
                {
                    _scrollViewer.ScrollChanged += new ScrollChangedEventHandler(_scrollViewer_ScrollChanged);
                }
            }

            ((MetroWindow)System.Windows.Application.Current.MainWindow).InputChanelsMoved -= MainWindow_InputChanelsMoved;
            ((MetroWindow)System.Windows.Application.Current.MainWindow).InputChanelsMoved += MainWindow_InputChanelsMoved;
           
        }

        /// <summary>
        /// Every scroll change is broadcast with this control as sender, including changes caused
        /// by another control's broadcast.
        /// </summary>
        private void _scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ((MetroWindow)System.Windows.Application.Current.MainWindow).OnInputChanelsMoved(e.HorizontalOffset,this);
        }

        private void list_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        //当输入滚动条发生滚动变化时，让输出滚动条一起移动
        private void MainWindow_InputChanelsMoved(object sender, RoutedEventArgs e)
        {

            // Offsets broadcast by this control itself are skipped, so only other senders move
            // this list.
            MetroWindow.ChanelsMovedRoutedEventArgs args = e as MetroWindow.ChanelsMovedRoutedEventArgs;
            if (!args.senderObj.Equals(this))
            {
                if (this._scrollViewer != null)
                {
                    this._scrollViewer.ScrollToHorizontalOffset(args.xDistance);
                    this._lastOffset = _scrollViewer.HorizontalOffset;
                    this._scrollViewer.ScrollToTop();
                }
            }
        }

        /// <summary>
        /// On resize, widths are recomputed without rebinding DataContexts.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            updateProgressWidth(false);
        }

        /// <summary>
        /// Returns early when there are no items or the list is not yet laid out, since a zero
        /// width would give negative item widths.
        /// </summary>
        private void updateProgressWidth(bool isupdateSource)
        {
            if (list.Items.Count == 0 || list.ActualWidth <= 0)
            {
                return;
            }

            double width;

            // Example: ActualWidth 802 and TOTALINPUTNUM 8 give 100.25 - 2.3 = 97.95, which is
            // stored as 97.
            width =  list.ActualWidth / (DSPParamConfigCollection.DicDSPParamConfig[devIP]).TOTALINPUTNUM - 2.3;

            for (int i = 0; i < list.Items.Count; i++)//重新生成 每一行 的宽度
            {
                // Items at or beyond TOTALINPUTNUM are collapsed rather than sized.
                if (i < (DSPParamConfigCollection.DicDSPParamConfig[devIP].TOTALINPUTNUM))
                {
                    // ContainerFromIndex returns null for a container not yet generated or
                    // virtualized away, and such an item is not rebound here.
                    ListBoxItem item = list.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;

                    if (isupdateSource && item != null)// 强制刷新数据 源
                    {
                        // Setting null and then the model again forces the container's bindings to
                        // re-evaluate.
                        item.DataContext = null;

                        item.DataContext = InputParamPreviewViewModel.InputParamPreviewList[i];//避免出现手动使用滚动条滚动输入输出 ,加载参数后第一行不显示数据源
                    }
                        InputParamPreviewViewModel.InputParamPreviewList[i].Width = (int)width;
                    InputParamPreviewViewModel.InputParamPreviewList[i].Visible = Visibility.Visible;

                }
                else
                {
                    InputParamPreviewViewModel.InputParamPreviewList[i].Visible = Visibility.Collapsed;
                }
            }
        }


        /// <summary>
        /// A negative index comes from a cleared selection and is not stored.
        /// </summary>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedIndex < 0)
            {
                return;
            }


            ParamManagerCollection.DicParamManager[devIP].CurrentInputChanIndex = list.SelectedIndex;

            HelperCollection.DicMsgManager[devIP].NotifyInputChannelChecked();

        }

        /// <summary>
        /// Detaches the device events, the mouse handlers and the main window scroll subscription.
        /// </summary>
        public void Dispose()
        {
            list_RemoveEventHandler();
            ((MetroWindow)System.Windows.Application.Current.MainWindow).InputChanelsMoved -= MainWindow_InputChanelsMoved;
        }
    }
}
