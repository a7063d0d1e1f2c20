/*
 * Shows one device's input channels as a horizontally scrolling list and keeps that list in step
 * with the device's shared message manager, parameter manager and the main window. The constructor
 * hooks the per-device events and each channel's GroupDataChanged. Loaded then finds the list's
 * ScrollViewer and joins the main window's scroll broadcast so all channel views scroll together.
 * It also sets ItemsSource on a later dispatcher pass, sizes each channel column and splits the
 * channels into pages. Grouped channels copy Gain and Mute changes to each other, and a gain
 * limiter panel edits one channel's MaxGain and MinGain. Dispose must be called to undo every
 * subscription made here.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.ViewModels;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DSP.View.CollectionView
{
    public partial class InputCollectionView : UserControl
    {
        /// <summary>
        /// Returns 0 on every call, because the local is never assigned anything else.
        /// </summary>
        public int GainPannelHeigt
        {
            get
            {
                int height = 0;
                return height;
            }
        }

        /// <summary>
        /// Drag-to-scroll state: set on mouse down, read in list_MouseMove, cleared on mouse up;
        /// mMousePos holds the last pointer X relative to this control, so each move scrolls only
        /// by the distance since the previous event.
        /// </summary>
        private bool mLeftButtonDown = false;
        private int mMousePos = 0;
        private UIElement mDragDropObject;
        /// <summary>
        /// Found in UserControl_Loaded by searching the list's visual tree; it stays null until
        /// then, and handlers that test it do nothing before that point.
        /// </summary>
        private ScrollViewer _scrollViewer;

        /// <summary>
        /// Key for HelperCollection.DicMsgManager, ParamManagerCollection.DicParamManager,
        /// DSPParamConfigCollection.DicDSPParamConfig and DevManager.Demos; every lookup here
        /// assumes the entry for this device exists.
        /// </summary>
        IPAddress mDevIP = null;
        /// <summary>
        /// Becomes true after the first deferred load, so BindInputData(false) runs on the first
        /// Loaded only, while later loads just reset ItemsSource and page data.
        /// </summary>
        bool FirstLoaded = false;
        public InputCollectionView(IPAddress devIP)
        {
            // Assigned before AddEvent runs, because AddEvent indexes the per-device dictionaries
            // with it.
            mDevIP = devIP;
            InitializeComponent();

            ConfigEvent();
            AddEvent();
        }
        void ConfigEvent()
        {

        }
        /// <summary>
        /// Reports the new offset to the main window so the other channel views follow;
        /// Movechanel_EventHandler ignores events whose sender is this view. The limiter panel is
        /// placed by left margin, so it shifts against the scroll to stay beside its channel:
        /// scrolling right by 30 moves it 30 to the left.
        /// </summary>
        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ((MetroWindow)Application.Current.MainWindow).OnInputChanelsMoved(_scrollViewer.HorizontalOffset, this);
            if (border_gainLimiter.Visibility == Visibility.Visible)
            {
                double left = border_gainLimiter.Margin.Left - e.HorizontalChange;
                border_gainLimiter.Margin = new Thickness(left, border_gainLimiter.Margin.Top, 0, 0);
            }
        }
        /// <summary>
        /// Mirror of AddEvent, and each removal must match an addition there; the new delegate
        /// instances still remove the handlers, because delegates compare equal by target and
        /// method.
        /// </summary>
        void RemoveEvent()
        {
            list.RemoveHandler(MouseWheelEvent, new MouseWheelEventHandler(list_MouseWheel));
            list.RemoveHandler(MouseDownEvent, new MouseButtonEventHandler(list_MouseLeftButtonDown));
            list.RemoveHandler(MouseMoveEvent, new MouseEventHandler(list_MouseMove));
            list.RemoveHandler(MouseUpEvent, new MouseButtonEventHandler(list_MouseLeftButtonUp));

            HelperCollection.DicMsgManager[mDevIP].TopParamSetted -= CollectionView_MessageReceived;


            HelperCollection.DicMsgManager[mDevIP].CurrentInputChanChanged -= CollectionView_CurrentInputChanChanged;
            HelperCollection.DicMsgManager[mDevIP].CurrentOutputChanChanged -= CollectionView_CurrentOutputChanChanged;

            HelperCollection.DicMsgManager[mDevIP].SelectedInputChanel -= CollectionView_SelectedInputChanel;
            HelperCollection.DicMsgManager[mDevIP].CanceledSelectInputChanel -= CollectionView_CanceledSelectInputChanel;
            HelperCollection.DicMsgManager[mDevIP].CanceledSelectOutputChanel -= CollectionView_CanceledSelectOutputChanel;
            HelperCollection.DicMsgManager[mDevIP].InputPageClicked -= CollectionView_InputPageClicked;

            HelperCollection.DicMsgManager[mDevIP].InputGainLimiterShow -= CollectionView_InputGainLimiterShow;

            RemoveActuatorsValueChanged();
        }
        void AddEvent()
        {
            // Passing true runs these handlers even when child controls have already marked the
            // mouse event handled, which lets a drag start over controls inside the items.
            list.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(list_MouseWheel), true);
            list.AddHandler(MouseDownEvent, new MouseButtonEventHandler(list_MouseLeftButtonDown), true);
            list.AddHandler(MouseMoveEvent, new MouseEventHandler(list_MouseMove), true);
            list.AddHandler(MouseUpEvent, new MouseButtonEventHandler(list_MouseLeftButtonUp), true);

            HelperCollection.DicMsgManager[mDevIP].TopParamSetted += CollectionView_MessageReceived;

            HelperCollection.DicMsgManager[mDevIP].CurrentInputChanChanged += CollectionView_CurrentInputChanChanged;
            HelperCollection.DicMsgManager[mDevIP].CurrentOutputChanChanged += CollectionView_CurrentOutputChanChanged;

            HelperCollection.DicMsgManager[mDevIP].SelectedInputChanel += CollectionView_SelectedInputChanel;
            HelperCollection.DicMsgManager[mDevIP].CanceledSelectInputChanel += CollectionView_CanceledSelectInputChanel;
            HelperCollection.DicMsgManager[mDevIP].CanceledSelectOutputChanel += CollectionView_CanceledSelectOutputChanel;
            HelperCollection.DicMsgManager[mDevIP].InputPageClicked += CollectionView_InputPageClicked;

            HelperCollection.DicMsgManager[mDevIP].InputGainLimiterShow += CollectionView_InputGainLimiterShow;

            // Covers only the channels in the list at this moment; CollectionView_MessageReceived
            // subscribes again after the list is rebound.
            AddActuatorsValueChanged();
        }
        void AddActuatorsValueChanged()
        {
            foreach(ChanInput input in InputViewModel.InputModel(mDevIP).ChanInputList)
            {
                input.GroupDataChanged += Input_GroupDataChanged;
            }
        }
        void RemoveActuatorsValueChanged()
        {
            foreach (ChanInput input in InputViewModel.InputModel(mDevIP).ChanInputList)
            {
                input.GroupDataChanged -= Input_GroupDataChanged;
            }
        }
        /// <summary>
        /// Keeps the channels of a group in step: when Gain or Mute changes on a channel with
        /// GroupIndex of 0 or more, the value is copied to every channel with the same GroupIndex,
        /// the sender included. Each channel's handler is detached around its copy so the
        /// assignment does not re-enter this method, and IsGroupValueChanged stays true for the
        /// whole loop.
        /// </summary>
        void Input_GroupDataChanged(object sender, NetEventArgs e)
        {
            ChanInput input = sender as ChanInput;
            if (input == null || input.GroupIndex < 0)
            {
                return;
            }
            // e.obj names the changed property; any name other than Gain or Mute is ignored.
            if (e.obj.ToString() == "Gain")
            {
                ParamManagerCollection.DicParamManager[mDevIP].IsGroupValueChanged = true;
                foreach (ChanInput dac in InputViewModel.InputModel(mDevIP).ChanInputList)
                {
                    if (dac.GroupIndex == input.GroupIndex)
                    {
                        dac.GroupDataChanged -= Input_GroupDataChanged;

                        var model = dac.N_Gain;
                        if (model != null)
                        {
                            // A channel whose gain model has no NotifyValueDic entry, or whose
                            // NotSendToDevice flag is already set, is skipped and keeps its own
                            // gain.
                            if (ParamManagerCollection.DicParamManager[mDevIP].NotifyValueDic.ContainsKey(model))
                            {
                                var v = ParamManagerCollection.DicParamManager[mDevIP].NotifyValueDic[model];
                                if (!v.FieldInfo.NotSendToDevice)
                                {
                                    v.FieldInfo.NotSendToDevice = true;
                                    dac.Gain = input.Gain;
                                    // This branch runs only when the flag was false, so setting it
                                    // to false here returns it to its earlier value.
                                    v.FieldInfo.NotSendToDevice = false;
                                }
                            }
                        }

                        // Reattached even when the copy was skipped, so every channel in the group
                        // keeps exactly one subscription.
                        dac.GroupDataChanged += Input_GroupDataChanged;
                    }
                }
                ParamManagerCollection.DicParamManager[mDevIP].IsGroupValueChanged = false;
            }
            else if (e.obj.ToString() == "Mute")
            {
                ParamManagerCollection.DicParamManager[mDevIP].IsGroupValueChanged = true;
                foreach (ChanInput mic in InputViewModel.InputModel(mDevIP).ChanInputList)
                {
                    if (mic.GroupIndex == input.GroupIndex)
                    {
                        mic.GroupDataChanged -= Input_GroupDataChanged;

                        var model = mic.N_Mute;
                        if (model != null)
                        {
                            if (ParamManagerCollection.DicParamManager[mDevIP].NotifyValueDic.ContainsKey(model))
                            {
                                // Same rule as the Gain branch: the copy happens only when
                                // NotSendToDevice is false, and the flag is raised just for the
                                // assignment.
                                var v = ParamManagerCollection.DicParamManager[mDevIP].NotifyValueDic[model];
                                if (!v.FieldInfo.NotSendToDevice)
                                {
                                    v.FieldInfo.NotSendToDevice = true;
                                    mic.Mute = input.Mute;
                                    v.FieldInfo.NotSendToDevice = false;
                                }
                            }
                        }
                        mic.GroupDataChanged += Input_GroupDataChanged;
                    }
                }
                ParamManagerCollection.DicParamManager[mDevIP].IsGroupValueChanged = false;
            }
        }

        /// <summary>
        /// Page index times 108 gives the scroll offset; page 3 scrolls to 324.
        /// </summary>
        void CollectionView_InputPageClicked(object sender, NetEventArgs e)
        {
            var index = (int)e.obj;
            _scrollViewer.ScrollToHorizontalOffset(index * 108);
        }

        void CollectionView_CanceledSelectOutputChanel(object sender, EventArgs e)
        {
            // Puts the selection back on the current input channel.
            list.SelectedIndex = ParamManagerCollection.DicParamManager[mDevIP].CurrentInputChanIndex;//恢复
        }

        void CollectionView_CanceledSelectInputChanel(object sender, EventArgs e)
        {
            // Clears the selection; list_SelectionChanged then sees no item and notifies no one.
            list.SelectedIndex = -1;
        }

        private void CollectionView_SelectedInputChanel(object sender, EventArgs e)
        {
            list.SelectedIndex = ParamManagerCollection.DicParamManager[mDevIP].CurrentInputChanIndex;
        }

        private void CollectionView_CurrentOutputChanChanged(object sender, EventArgs e)
        {
        }

        private void CollectionView_CurrentInputChanChanged(object sender, EventArgs e)
        {
            list.SelectedIndex = ParamManagerCollection.DicParamManager[mDevIP].CurrentInputChanIndex;
        }

        private void CollectionView_MessageReceived(object sender, NetEventArgs e)
        {
            // Rebinds in forced mode so containers get their DataContext even before the list has
            // a width; then every channel is unsubscribed and subscribed again, leaving each
            // current channel with a single handler.
            BindInputData(true);
            RemoveActuatorsValueChanged();
            AddActuatorsValueChanged();
        }

        /// <summary>
        /// Each wheel event scrolls one line left for a positive delta or right for a negative one,
        /// whatever its size; ScrollToTop keeps the vertical offset at zero.
        /// </summary>
        private void list_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ItemsControl lb = (ItemsControl)sender;

            if (_scrollViewer != null)
            {
                var v = e.Delta;
                if (v > 0)
                { _scrollViewer.LineLeft(); }

                if (v < 0)
                { _scrollViewer.LineRight(); }

                _scrollViewer.ScrollToTop();
            }
        }

        /// <summary>
        /// Acts only while a drag started by list_MouseLeftButtonDown is active and the left button
        /// is still pressed.
        /// </summary>
        private void list_MouseMove(object sender, MouseEventArgs e)
        {


            if (e.LeftButton == MouseButtonState.Pressed && mDragDropObject != null && mLeftButtonDown)
            {
                if (_scrollViewer != null)
                {
                    // Measured against this control, not the scrolled content, so the reading does
                    // not change when the list scrolls. Moving the pointer 20 to the right lowers
                    // the offset by 20, so the content follows the pointer.
                    var cpos = (int)e.MouseDevice.GetPosition(this).X;
                    var move = cpos - mMousePos;
                    _scrollViewer.ScrollToHorizontalOffset(_scrollViewer.HorizontalOffset - move);

                    _scrollViewer.ScrollToTop();
                    mMousePos = cpos;
                }
            }
        }

        private void list_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The element under the pointer captures the mouse, so move and up events keep
            // arriving even after the pointer leaves it; any button press starts this, but moves
            // only scroll while the left button is down.
            mDragDropObject = Mouse.DirectlyOver as UIElement;
            if (mDragDropObject != null)
            {
                mLeftButtonDown = true;
                mMousePos = (int)e.MouseDevice.GetPosition(this).X;
                mDragDropObject.CaptureMouse();
            }
        }

        private void list_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Any button release ends the drag and releases the capture taken on button down.
            mLeftButtonDown = false;
            if (mDragDropObject != null)
                mDragDropObject.ReleaseMouseCapture();
        }
        /// <summary>
        /// Depth-first search: each child is tested before its own children are searched, and the
        /// first match is returned, or null when none is found.
        /// </summary>
        public T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childOfChild = FindVisualChild<T>(child);

                    if (childOfChild != null) return childOfChild;
                }
            }
            return null;
        }
        /// <summary>
        /// Removing before adding keeps a single subscription when Loaded fires more than once, for
        /// instance each time the control re-enters the visual tree.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ((MetroWindow)Application.Current.MainWindow).InputChanelsMoved -= Movechanel_EventHandler;
            ((MetroWindow)Application.Current.MainWindow).InputChanelsMoved += Movechanel_EventHandler;
            if (_scrollViewer == null)
            {
                _scrollViewer = FindVisualChild<ScrollViewer>(list);
                if (_scrollViewer != null)
                {
                    _scrollViewer.ScrollChanged += scrollViewer_ScrollChanged;
                }
            }
            // The background task only queues work back onto the UI thread, so the body runs in a
            // later dispatcher operation instead of inside the Loaded handler.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    list.ItemsSource = InputViewModel.InputModel(mDevIP).ChanInputList;
                    SetInputPageData();
                    //防止加载时控件为空
                    if (!FirstLoaded)
                    {
                        BindInputData(false);
                    }
                    FirstLoaded = true;
                }));
            });
        }
        /// <summary>
        /// Skips events this view raised itself; any other sender's offset is copied, keeping every
        /// channel view at the same horizontal position.
        /// </summary>
        void Movechanel_EventHandler(object sender, RoutedEventArgs e)
        {
            MetroWindow.ChanelsMovedRoutedEventArgs chanevent = e as MetroWindow.ChanelsMovedRoutedEventArgs;
            if (!chanevent.senderObj.Equals(this))
            {
                // 对 ScrollViewer 进行滚动位置的设置
                if (_scrollViewer != null)
                {
                    _scrollViewer.ScrollToHorizontalOffset(chanevent.xDistance);
                    _scrollViewer.ScrollToTop();
                }
            }
        }

        /// <summary>
        /// Stores the item's ChanIndex, not its list position, as the current input channel. This
        /// also runs when other handlers set SelectedIndex; -1 gives a null item and nothing is
        /// sent.
        /// </summary>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChanInput input = list.SelectedItem as ChanInput;
            if (input != null)
            {
                ParamManagerCollection.DicParamManager[mDevIP].CurrentInputChanIndex = input.ChanIndex;

                HelperCollection.DicMsgManager[mDevIP].NotifyInputChannelChecked();
            }
        }

        private void list_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each size change recomputes column widths and pages in non-forced mode.
            BindInputData(false);
        }
        /// <summary>
        /// Pages hold as many 105-wide columns as fit in the list. With width 1000 there are 9 per
        /// page; 20 inputs give 3 pages, 0–8, 9–17 and 18–19 (the last holds the remainder 2). With
        /// 18 inputs the remainder is 0 and the last page is a full 9–17.
        /// </summary>
        void SetInputPageData()
        {
            ParamManagerCollection.DicParamManager[mDevIP].ListInputPageDta.Clear();
            // With fewer than 16 inputs the page list stays empty, but listeners are still
            // notified at the end.
            if (DSPParamConfigCollection.DicDSPParamConfig[mDevIP].TOTALINPUTNUM < 16)
            {

            }
            else
            {
                var iWidth = (int)(Math.Floor(list.ActualWidth / 105d));
                // A width below 105 gives zero columns; the method returns before notifying, so
                // the page list stays cleared.
                if (iWidth == 0)
                {
                    return;
                }
                int iPage = (int)Math.Ceiling(DSPParamConfigCollection.DicDSPParamConfig[mDevIP].TOTALINPUTNUM / (iWidth * 1d));
                int iLast = DSPParamConfigCollection.DicDSPParamConfig[mDevIP].TOTALINPUTNUM % iWidth;
                for (int i = 0; i < iPage; i++)
                {
                    PageData data = new PageData();
                    data.StartIndex = i * iWidth;
                    if (i == iPage - 1 && iLast > 0)
                    {
                        data.EndIndex = DSPParamConfigCollection.DicDSPParamConfig[mDevIP].TOTALINPUTNUM % iWidth + data.StartIndex - 1;
                    }
                    else
                    {
                        data.EndIndex = data.StartIndex + iWidth - 1;
                    }
                    ParamManagerCollection.DicParamManager[mDevIP].ListInputPageDta.Add(data);
                }
            }


            HelperCollection.DicMsgManager[mDevIP].Notify_InputPageDataSetted();
        }
        /// <summary>
        /// With a true, each container gets its DataContext and is made visible, and the work goes
        /// ahead even when the list has no width yet. With a false, only widths and indicator flags
        /// are updated, and an unmeasured list is skipped.
        /// </summary>
        private void BindInputData(bool a)
        {

            if (list.Items.Count == 0)
            {
                return;
            }

            if (!a && list.ActualWidth <= 0)
            {
                return;
            }

            // The list's width is shared evenly by all inputs, less 2.2 for spacing: 1000 wide
            // with 16 inputs gives 60.3. A zero width yields a negative value, and the check below
            // then leaves widths unchanged.
            var nWidth = ((list.ActualWidth / DSPParamConfigCollection.DicDSPParamConfig[mDevIP].TOTALINPUTNUM)) * 1 - 2.2;

            InputSource ioDestination = InputViewModel.InputModel(mDevIP);
            for (int i = 0; i < list.Items.Count; i++)
            {

                ListBoxItem lbi = list.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                // Containers past the configured input count are collapsed, so the list shows only
                // TOTALINPUTNUM channels.
                if (i < DSPParamConfigCollection.DicDSPParamConfig[mDevIP].TOTALINPUTNUM)
                {
                    if (a)
                    {
                        lbi.DataContext = ioDestination.ChanInputList[i];
                        lbi.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (nWidth > 0)
                    {
                        ioDestination.ChanInputList[i].Width = nWidth;
                    }

                    ioDestination.ChanInputList[i].Visible = System.Windows.Visibility.Visible;

                    EnumDeviceType devtype = DevManager.Demos[mDevIP].DeviceType;

                    //dante 指示灯显示

                    if (i < DSPParamConfigCollection.DicDSPParamConfig[mDevIP].LOCALINPUTNUM - 1)
                    {
                        ioDestination.ChanInputList[i].DanteVisibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        ioDestination.ChanInputList[i].DanteVisibility = System.Windows.Visibility.Visible;
                    }

                    //DCS设备
                    if (devtype == EnumDeviceType.DCS || devtype == EnumDeviceType.DCP || devtype == EnumDeviceType.DCP_A || devtype == EnumDeviceType.DCS_N)
                    {
                        if (i == DSPParamConfigCollection.DicDSPParamConfig[mDevIP].TOTALINPUTNUM - 1)
                        {
                            ioDestination.ChanInputList[i].DanteVisibility = System.Windows.Visibility.Hidden;
                            ioDestination.ChanInputList[i].ReverseDanteVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                }
                else
                {
                    lbi.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

            // Paging is recomputed after the widths, so it sees the current list width.
            SetInputPageData();
        }

        /// <summary>
        /// Channel being edited in the limiter panel; set when the panel opens and written by
        /// btn_ok_Click.
        /// </summary>
        ChanInput _CurrentChanInput = null;
        /// <summary>
        /// e.tag is the channel index. The panel goes at 105 × (index + 1) less the scroll offset;
        /// if it would pass the list's right edge, it moves left by the channel width (at least 78)
        /// plus its own width. Index 2, offset 0, panel 200 wide and list 450: 315 + 200 &gt; 450,
        /// so the margin becomes 315 − 78 − 200 = 37.
        /// </summary>
        private void CollectionView_InputGainLimiterShow(object sender, NetEventArgs e)
        {
            border_gainLimiter.Visibility = Visibility.Visible;
            var index = (int)e.tag;
            _CurrentChanInput = InputViewModel.InputModel(mDevIP).ChanInputList[index];

            double _width = _CurrentChanInput.Width > 78 ? _CurrentChanInput.Width : 78;
            double border_margin_left = 105 * (index + 1);
            border_margin_left = border_margin_left - _scrollViewer.HorizontalOffset;
            if (border_margin_left + border_gainLimiter.ActualWidth > list.ActualWidth)
            {
                border_margin_left = border_margin_left - _width - border_gainLimiter.ActualWidth;
            }

            // Written with the invariant culture, so the same text parses back in btn_ok_Click.
            tbox_maxgain.DisText = _CurrentChanInput.MaxGain.ToString(CultureInfo.InvariantCulture);
            tbox_mingain.DisText = _CurrentChanInput.MinGain.ToString(CultureInfo.InvariantCulture);

            border_gainLimiter.Margin = new Thickness(border_margin_left, 60, 0, 0);
        }

        /// <summary>
        /// Both fields must parse, or nothing happens and the panel stays open. A maximum below the
        /// minimum shows an error and keeps the panel open; equal values are accepted.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            float maxgain, mingain;
            if (float.TryParse(tbox_maxgain.DisText, NumberStyles.Any, CultureInfo.InvariantCulture, out maxgain)
                &&
                float.TryParse(tbox_mingain.DisText, NumberStyles.Any, CultureInfo.InvariantCulture, out mingain))
            {
                if (maxgain < mingain)
                {
                    PopupWindow dlgWindow = new PopupWindow();

                    dlgWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    string message = this.TryFindResource("Tip_Input_GainLimit").ToString();
                    dlgWindow.ShowGainLimitMessage(message, EnumButtonStyle.OK, EnumMessageType.ERROR);
                }
                else
                {
                    _CurrentChanInput.MaxGain = maxgain;
                    _CurrentChanInput.MinGain = mingain;

                    border_gainLimiter.Visibility = Visibility.Hidden;
                }
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing discards the edits; the fields are refilled from the channel the next time
            // the panel opens.
            border_gainLimiter.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Detaches from the per-device message manager, the channel models and the main window.
        /// Without this call, those objects keep this view alive and keep updating it.
        /// </summary>
        public void Dispose()
        {
            // RemoveEvent indexes DicMsgManager with mDevIP, so the device's entry must still
            // exist when this is called.
            RemoveEvent();
            ((MetroWindow)Application.Current.MainWindow).InputChanelsMoved -= Movechanel_EventHandler;
        }
    }
}
