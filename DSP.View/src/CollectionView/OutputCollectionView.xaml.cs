/*
 * Displays one device's output channels in a horizontally scrolling list and keeps that list in
 * step with shared device state. The IP passed to the constructor is the key for every lookup:
 * channel models come from OutputViewModel, channel counts from DSPParamConfigCollection,
 * selection from ParamManagerCollection, and notifications from HelperCollection.DicMsgManager.
 * Channel widths and paging are recalculated from the list's width. The horizontal scroll position
 * is shared with other channel views through a main window event. Gain and mute changes spread
 * across channels that have the same GroupIndex. Dispose undoes the subscriptions that Events and
 * list_Loaded make.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DSP.Models;
using DSP.Protocol;
using DSP.Config;
using DSP.ViewModels;
using DSP.Common;
using SimpleMvvmToolkit;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using System.Reflection;
using System.Windows.Threading;

namespace DSP.View.CollectionView
{
    /// <summary>
    /// OutputCollectionView.xaml 的交互逻辑
    /// </summary>
    public partial class OutputCollectionView : UserControl
    {

        /// <summary>
        /// The device IP must already be a key in the message manager, parameter manager and config
        /// dictionaries, because Events reads all of them during construction.
        /// </summary>
        public OutputCollectionView(IPAddress devIP)
        {
            // This is stored before Events runs, because every subscription inside Events is
            // indexed by devIP_Backup.
            devIP_Backup = devIP;
            InitializeComponent();

            // This runs after InitializeComponent because Events attaches handlers to list, which
            // the XAML creates.
            Events();
        }      

        #region event handler

        /// <summary>
        /// Loaded can fire again when the control is reattached. Removing the main window handler
        /// before adding it keeps exactly one subscription, since removing a delegate that is not
        /// attached does nothing. initList is queued on the dispatcher, so it runs after this
        /// handler returns rather than inside it.
        /// </summary>
        void list_Loaded(object sender, RoutedEventArgs e)
        {
            ((MetroWindow)Application.Current.MainWindow).OutputChanelsMoved -= new RoutedEventHandler(mainWindow_ChanelsMoved);
            ((MetroWindow)Application.Current.MainWindow).OutputChanelsMoved += new RoutedEventHandler(mainWindow_ChanelsMoved);
            // The ScrollViewer lives inside the list's template. It is searched for once and
            // cached, so its ScrollChanged handler is attached only once.
            if(scViewer == null)
            {
                scViewer = Lib.FindVisualChild<ScrollViewer>(this.list);
                if(scViewer != null)
                {
                    scViewer.ScrollChanged += new ScrollChangedEventHandler(sc_ScrollChanged);
                }
            }
            
            this.Dispatcher.BeginInvoke(new Action(initList), null);
            
        }

        /// <summary>
        /// Every scroll change broadcasts this view's horizontal offset. The view passes itself as
        /// sender so that mainWindow_ChanelsMoved can ignore its own broadcast.
        /// </summary>
        void sc_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ((MetroWindow)Application.Current.MainWindow).OnOutputChanelsMoved(scViewer.HorizontalOffset, this);
        }

        void mainWindow_ChanelsMoved(object sender, RoutedEventArgs e)
        {
            MetroWindow.ChanelsMovedRoutedEventArgs eve = e as MetroWindow.ChanelsMovedRoutedEventArgs;
            // Skipping the event this view raised itself stops a scroll from echoing back and
            // looping between views.
            if (!eve.senderObj.Equals(this))
            {
                if (scViewer != null)
                {
                    scViewer.ScrollToHorizontalOffset(eve.xDistance);
                    // Vertical scrolling is always reset, so only horizontal movement is shared
                    // between views.
                    scViewer.ScrollToTop();
                }
            }
        }

        /// <summary>
        /// Rebuilds the output page list at 105 px per channel, but only when there are at least 16
        /// outputs. With fewer, the list stays empty and the notification is still sent. Example:
        /// width 840 gives 8 channels per page; 20 outputs give 3 pages (0–7, 8–15, 16–19).
        /// </summary>
        void InitPageData()
        {
            ParamManagerCollection.DicParamManager[devIP_Backup].ListOutputPageData.Clear();
            if (DSPParamConfigCollection.DicDSPParamConfig[devIP_Backup].TOTALOUTPUTNUM >= 16)
            {
                int pageItemCount = (int)Math.Floor(this.list.ActualWidth / 105.0);
                // When the list is narrower than 105 px, the method returns with the page list
                // already cleared and without sending the page notification.
                if (pageItemCount == 0)
                {
                    return;
                }

                // Multiplying by 1.0 forces floating-point division, so Ceiling counts a partly
                // filled last page. For example, 20 / 8.0 = 2.5 becomes 3.
                int pageNum = (int)Math.Ceiling(DSPParamConfigCollection.DicDSPParamConfig[devIP_Backup].TOTALOUTPUTNUM / (pageItemCount * 1.0));
                int lastItemNum = DSPParamConfigCollection.DicDSPParamConfig[devIP_Backup].TOTALOUTPUTNUM % pageItemCount;
                for (int i = 0; i < pageNum; i++)
                {
                    PageData page = new PageData();
                    page.StartIndex = i * pageItemCount;
                    // Only a partial last page is shortened. When the total divides evenly,
                    // lastItemNum is 0 and every page stays full.
                    if (i == pageNum - 1 && lastItemNum > 0)
                    {
                        page.EndIndex = DSPParamConfigCollection.DicDSPParamConfig[devIP_Backup].TOTALOUTPUTNUM % pageItemCount + page.StartIndex - 1;
                    }
                    else
                    {
                        page.EndIndex = page.StartIndex + pageItemCount - 1;
                    }
                    ParamManagerCollection.DicParamManager[devIP_Backup].ListOutputPageData.Add(page);
                }
            }

            HelperCollection.DicMsgManager[devIP_Backup].Notify_OutputPageDataSetted();
        }

        /// <summary>
        /// With isNeedRegenerate true (from TopParamSetted), this rebinds each container's
        /// DataContext and shows it. With false (on size change or the first initList), it only
        /// recomputes widths and flags. It exits early if there are no items, or if it is not
        /// regenerating and the list has no width yet.
        /// </summary>
        void InitOutput(bool isNeedRegenerate)
        {
            if (list.Items.Count == 0)
            {
                return;
            }

            if (!isNeedRegenerate && list.ActualWidth <= 0)
            {
                return;
            }
            
            OutputSource outputSource = OutputViewModel.OutputModel(devIP_Backup);
            // The list width is shared equally among the configured outputs, less 2 px each. For
            // example, 1000 px across 10 outputs gives 98 px per channel.
            double chWidth = (list.ActualWidth / DSPParamConfigCollection.DicDSPParamConfig[devIP_Backup].TOTALOUTPUTNUM * 1.0 - 2.0);
            for (int i = 0; i < list.Items.Count; i++)
            {
                ListBoxItem item = list.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                // Items beyond TOTALOUTPUTNUM are collapsed, so the list shows only the configured
                // number of outputs.
                if (i < DSPParamConfigCollection.DicDSPParamConfig[devIP_Backup].TOTALOUTPUTNUM)
                {
                    if (isNeedRegenerate)
                    {
                        item.DataContext = outputSource.ChanOutputList[i];
                        item.Visibility = Visibility.Visible;
                    }
                    // Width is written only when it is positive. A list too narrow to leave more
                    // than 2 px per channel keeps the previous widths.
                    if (chWidth > 0)
                    {
                        outputSource.ChanOutputList[i].Width = chWidth;
                    }
                    outputSource.ChanOutputList[i].Visible = Visibility.Visible;
                    
                    // Dante controls are hidden on indices below LOCALOUTPUTNUM - 1 and on the
                    // last channel. For example, with 8 local outputs out of 16, indices 0–6 and
                    // 15 are hidden and 7–14 are visible.
                    if (i < DSPParamConfigCollection.DicDSPParamConfig[devIP_Backup].LOCALOUTPUTNUM - 1
                        || i == DSPParamConfigCollection.DicDSPParamConfig[devIP_Backup].TOTALOUTPUTNUM - 1)
                    {
                        outputSource.ChanOutputList[i].DanteVisibility = Visibility.Hidden;
                    }
                    else
                    {
                        outputSource.ChanOutputList[i].DanteVisibility = Visibility.Visible;
                    }

                    
                    // ReverseDanteVisibility is set here only for virtual devices. For other
                    // device types it keeps whatever value it already had.
                    if (DevManager.Demos[devIP_Backup].DeviceType == EnumDeviceType.VIRTUAL)
                    {
                        outputSource.ChanOutputList[i].ReverseDanteVisibility = Visibility.Hidden;
                    }
                }
                else
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
            // Pages are rebuilt after every width pass, because the number of channels per page
            // depends on the list's current width.
            InitPageData();
        }

        void Output_chanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A resize keeps the existing bindings and only recomputes widths, flags and pages.
            InitOutput(false);
        }

        void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection yields null and is ignored, so the shared current index keeps
            // its last value.
            ChanOutput output = list.SelectedItem as ChanOutput;
            if(output != null)
            {
                ParamManagerCollection.DicParamManager[devIP_Backup].CurrentOutputChanIndex = output.ChanIndex;
                HelperCollection.DicMsgManager[devIP_Backup].NotifyOutputChannelChecked();
            }
        }

        void TopParamSetted(object a, NetEventArgs c)
        {
            // After new top-level parameters arrive, channels are rebound. Group handlers are
            // removed before they are added again, so each channel keeps exactly one
            // ChangeGroupData subscription.
            InitOutput(true);
            CancelListenGroupDataChange();
            ListenGroupDataChange();
        }

        void DicMsgManager_CurrentInputChanChanged(object sender, EventArgs e)
        {

        }

        void DicMsgManager_CurrentOutputChanChanged(object sender, EventArgs e)
        {
            // Setting SelectedIndex raises list_SelectionChanged, which writes the same index back
            // and calls NotifyOutputChannelChecked again.
            this.list.SelectedIndex = ParamManagerCollection.DicParamManager[this.devIP_Backup].CurrentOutputChanIndex;
        }

        void DicMsgManager_CanceledSelectOutputChanel(object sender, EventArgs e)
        {
            // Setting -1 clears the selection. list_SelectionChanged then sees a null item and
            // leaves the shared index as it is.
            this.list.SelectedIndex = -1;
        }

        void DicMsgManager_CanceledSelectInputChanel(object sender, EventArgs e)
        {
            this.list.SelectedIndex = ParamManagerCollection.DicParamManager[this.devIP_Backup].CurrentOutputChanIndex;
        }

        void DicMsgManager_SelectedOutputChanel(object sender, EventArgs e)
        {
            this.list.SelectedIndex = ParamManagerCollection.DicParamManager[this.devIP_Backup].CurrentOutputChanIndex;
        }

        void DicMsgManager_OutputPageClicked(object sender, NetEventArgs e)
        {
            // e.obj must hold a boxed int. That value is multiplied by 108 px, so 2 scrolls to
            // offset 216.
            int horizontalOffset = (int)e.obj;
            scViewer.ScrollToHorizontalOffset(horizontalOffset * 108);
        }

        /// <summary>
        /// Copies a changed channel's gain or mute to every channel with the same GroupIndex; a
        /// negative GroupIndex skips grouping. IsGroupValueChanged stays true while the copy runs.
        /// The changed channel matches its own group, so it gets its own value assigned back to it.
        /// </summary>
        void ChangeGroupData(object obj, NetEventArgs e)
        {
            ChanOutput changedChannel = obj as ChanOutput;
            if (changedChannel == null || changedChannel.GroupIndex < 0)
            {
                return;
            }
            if (e.obj.ToString() == "gain")
            {
                ParamManagerCollection.DicParamManager[devIP_Backup].IsGroupValueChanged = true;
                foreach (ChanOutput chan in OutputViewModel.OutputModel(devIP_Backup).ChanOutputList)
                {
                    if (chan.GroupIndex == changedChannel.GroupIndex)
                    {
                        // The handler is detached from each peer before its value is set. If that
                        // setter raises GroupDataChanged, this method is therefore not re-entered.
                        chan.GroupDataChanged -= new EventHandler<NetEventArgs>(ChangeGroupData);
                        var condition = chan.N_Gain;
                        if (condition != null)
                        {
                            // A peer is updated only when its N_Gain key is in NotifyValueDic and
                            // its NotSendToDevice flag is currently false. Peers that fail either
                            // test keep their old gain.
                            if (ParamManagerCollection.DicParamManager[devIP_Backup].NotifyValueDic.ContainsKey(condition))
                            {
                                NotifyValueInfo notifyValueInfo = ParamManagerCollection.DicParamManager[devIP_Backup].NotifyValueDic[condition];
                                if (!notifyValueInfo.FieldInfo.NotSendToDevice)
                                {
                                    // NotSendToDevice is true only while the peer's gain is
                                    // assigned and is then reset, which marks the copied value as
                                    // not to be sent to the device.
                                    notifyValueInfo.FieldInfo.NotSendToDevice = true;
                                    chan.Gain = changedChannel.Gain;
                                    notifyValueInfo.FieldInfo.NotSendToDevice = false;
                                }
                            }
                        }
                        
                        chan.GroupDataChanged += new EventHandler<NetEventArgs>(ChangeGroupData);
                    }
                }
                ParamManagerCollection.DicParamManager[devIP_Backup].IsGroupValueChanged = false;
            }
            else if (e.obj.ToString() == "mute")
            {
                // This repeats the gain steps for mute, using N_Mute as the NotifyValueDic key.
                ParamManagerCollection.DicParamManager[devIP_Backup].IsGroupValueChanged = true;
                foreach (ChanOutput chan in OutputViewModel.OutputModel(devIP_Backup).ChanOutputList)
                {
                    if (chan.GroupIndex == changedChannel.GroupIndex)
                    {
                        chan.GroupDataChanged -= new EventHandler<NetEventArgs>(ChangeGroupData);
                        var condition = chan.N_Mute;
                        if (condition != null)
                        {
                            if (ParamManagerCollection.DicParamManager[devIP_Backup].NotifyValueDic.ContainsKey(condition))
                            {
                                NotifyValueInfo notifyValueInfo = ParamManagerCollection.DicParamManager[devIP_Backup].NotifyValueDic[condition];
                                if (!notifyValueInfo.FieldInfo.NotSendToDevice)
                                {
                                    notifyValueInfo.FieldInfo.NotSendToDevice = true;
                                    chan.Mute = changedChannel.Mute;
                                    notifyValueInfo.FieldInfo.NotSendToDevice = false;
                                }
                            }
                        }
                        
                        chan.GroupDataChanged += new EventHandler<NetEventArgs>(ChangeGroupData);
                    }
                }
                ParamManagerCollection.DicParamManager[devIP_Backup].IsGroupValueChanged = false;
            }
        }

        void DicMsgManager_OutputGainLimiterShow(object sender, NetEventArgs e)
        {
            border_gainLimiter.Visibility = Visibility.Visible;
            // e.tag must hold the boxed int index of the channel whose limits are being edited.
            // That channel is kept in current_Output for the OK handler.
            int item_index = (int)e.tag;
            current_Output = OutputViewModel.OutputModel(devIP_Backup).ChanOutputList[item_index];
            double chWidth = (current_Output.Width > 78 ? current_Output.Width : 78);
            chWidth = 105.0;
            // The right edge of the channel in content coordinates, minus the scroll offset, gives
            // the popup's x position within the visible list. Example: index 2 at offset 0 gives
            // 315. A 200 px popup in a 400 px list would overflow, so it moves to 315 - 105 - 200
            // = 10, to the left of the channel.
            double ml = chWidth * (item_index + 1);
            ml -= scViewer.HorizontalOffset;
            if ((ml + border_gainLimiter.ActualWidth) > list.ActualWidth)
            {
                ml = ml - chWidth - border_gainLimiter.ActualWidth;
            }
            // Invariant culture keeps '.' as the decimal separator, matching the invariant parse
            // in list_OutputGainLimiterOK_Click.
            tbox_maxgain.DisText = current_Output.MaxGain.ToString(CultureInfo.InvariantCulture);
            tbox_mingain.DisText = current_Output.MinGain.ToString(CultureInfo.InvariantCulture);
            // The popup's vertical position is a fixed 60 px from the top, whatever the channel.
            border_gainLimiter.Margin = new Thickness(ml, 60, 0, 0);
        }

        private void list_OutputGainLimiterOK_Click(object sender, RoutedEventArgs e)
        {
            float maxTemp;
            float minTemp;
            // If either box does not parse, nothing is saved and the popup stays open.
            if (float.TryParse(this.tbox_maxgain.DisText, NumberStyles.Any, CultureInfo.InvariantCulture, out maxTemp) && float.TryParse(this.tbox_mingain.DisText, NumberStyles.Any, CultureInfo.InvariantCulture, out minTemp))
            {
                // Equal maximum and minimum values are accepted. Only a maximum below the minimum
                // shows the error, and in that case neither value is stored.
                if (maxTemp < minTemp)
                {
                    PopupWindow pw = new PopupWindow();
                    pw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    string gainErrorMessage = this.TryFindResource("GainLimit_ErrorMessage").ToString();
                    pw.ShowGainLimitMessage(gainErrorMessage, EnumButtonStyle.OK, EnumMessageType.ERROR);
                }
                else
                {
                    current_Output.MaxGain = maxTemp;
                    current_Output.MinGain = minTemp;
                    border_gainLimiter.Visibility = Visibility.Hidden;
                }
            }
        }

        private void list_OutputGainLimiterCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only hides the popup. The text boxes are refilled from current_Output the
            // next time it is shown.
            border_gainLimiter.Visibility = Visibility.Hidden;
        }
        #endregion


        #region Event Register


        /// <summary>
        /// The mouse handlers are registered with handledEventsToo set to true, so they run even
        /// after child elements mark an event handled. MouseDownEvent fires for any mouse button,
        /// not only the left one.
        /// </summary>
        void Events()
        {
            list.AddHandler(ScrollViewer.MouseWheelEvent, new MouseWheelEventHandler(list_MouseWheel), true);
            list.AddHandler(ScrollViewer.MouseDownEvent, new MouseButtonEventHandler(list_MouseLeftButtonDown), true);
            list.AddHandler(ScrollViewer.MouseMoveEvent, new MouseEventHandler(list_MouseMove), true);
            list.AddHandler(ScrollViewer.MouseUpEvent, new MouseButtonEventHandler(list_MouseLeftButtonUp), true);

            HelperCollection.DicMsgManager[devIP_Backup].TopParamSetted += new EventHandler<NetEventArgs>(TopParamSetted);
            HelperCollection.DicMsgManager[devIP_Backup].CurrentOutputChanChanged += new EventHandler<EventArgs>(DicMsgManager_CurrentOutputChanChanged);
            HelperCollection.DicMsgManager[devIP_Backup].CurrentInputChanChanged += new EventHandler<EventArgs>(DicMsgManager_CurrentInputChanChanged);
            HelperCollection.DicMsgManager[devIP_Backup].CanceledSelectOutputChanel += new EventHandler<EventArgs>(DicMsgManager_CanceledSelectOutputChanel);
            HelperCollection.DicMsgManager[devIP_Backup].CanceledSelectInputChanel += new EventHandler<EventArgs>(DicMsgManager_CanceledSelectInputChanel);
            HelperCollection.DicMsgManager[devIP_Backup].SelectedOutputChanel += new EventHandler<EventArgs>(DicMsgManager_SelectedOutputChanel);
            HelperCollection.DicMsgManager[devIP_Backup].OutputPageClicked += new EventHandler<NetEventArgs>(DicMsgManager_OutputPageClicked);
            HelperCollection.DicMsgManager[devIP_Backup].OutputGainLimiterShow += new EventHandler<NetEventArgs>(DicMsgManager_OutputGainLimiterShow);
            ListenGroupDataChange();
        }

        /// <summary>
        /// Removal works with new delegate instances because delegates with the same target and
        /// method compare equal.
        /// </summary>
        void CancelEvents()
        {
            list.RemoveHandler(ScrollViewer.MouseWheelEvent, new MouseWheelEventHandler(list_MouseWheel));
            list.RemoveHandler(ScrollViewer.MouseDownEvent, new MouseButtonEventHandler(list_MouseLeftButtonDown));
            list.RemoveHandler(ScrollViewer.MouseMoveEvent, new MouseEventHandler(list_MouseMove));
            list.RemoveHandler(ScrollViewer.MouseUpEvent, new MouseButtonEventHandler(list_MouseLeftButtonUp));

            HelperCollection.DicMsgManager[devIP_Backup].TopParamSetted -= new EventHandler<NetEventArgs>(TopParamSetted);
            HelperCollection.DicMsgManager[devIP_Backup].CurrentOutputChanChanged -= new EventHandler<EventArgs>(DicMsgManager_CurrentOutputChanChanged);
            HelperCollection.DicMsgManager[devIP_Backup].CurrentInputChanChanged -= new EventHandler<EventArgs>(DicMsgManager_CurrentInputChanChanged);
            HelperCollection.DicMsgManager[devIP_Backup].CanceledSelectOutputChanel -= new EventHandler<EventArgs>(DicMsgManager_CanceledSelectOutputChanel);
            HelperCollection.DicMsgManager[devIP_Backup].CanceledSelectInputChanel -= new EventHandler<EventArgs>(DicMsgManager_CanceledSelectInputChanel);
            HelperCollection.DicMsgManager[devIP_Backup].SelectedOutputChanel -= new EventHandler<EventArgs>(DicMsgManager_SelectedOutputChanel);
            HelperCollection.DicMsgManager[devIP_Backup].OutputPageClicked -= new EventHandler<NetEventArgs>(DicMsgManager_OutputPageClicked);
            HelperCollection.DicMsgManager[devIP_Backup].OutputGainLimiterShow -= new EventHandler<NetEventArgs>(DicMsgManager_OutputGainLimiterShow);
            CancelListenGroupDataChange();
        }

        /// <summary>
        /// Each output channel gets one ChangeGroupData subscription. Calling this twice without
        /// CancelListenGroupDataChange in between would subscribe each channel twice.
        /// </summary>
        void ListenGroupDataChange()
        {
            foreach (ChanOutput out_chan in OutputViewModel.OutputModel(devIP_Backup).ChanOutputList)
            {
                out_chan.GroupDataChanged += new EventHandler<NetEventArgs>(ChangeGroupData);
            }
        }

        void CancelListenGroupDataChange()
        {
            foreach (ChanOutput out_chan in OutputViewModel.OutputModel(devIP_Backup).ChanOutputList)
            {
                out_chan.GroupDataChanged -= new EventHandler<NetEventArgs>(ChangeGroupData);
            }
        }

        #endregion

        #region private member

        /// <summary>
        /// This is true from a mouse down until the next mouse up on the list. While it is false,
        /// list_MouseMove ignores movement.
        /// </summary>
        private bool _isListMouseDown = false;  // 第一步清零
        /// <summary>
        /// This holds the last pointer x in this control's coordinates. It is updated on every drag
        /// move, so each step scrolls only by the distance moved since the previous one.
        /// </summary>
        private int _mouseDownX = 0;                             //clear it first
        /// <summary>
        /// This is the element under the pointer at mouse down. It is the element that captures the
        /// mouse and the one whose type decides whether dragging scrolls.
        /// </summary>
        private UIElement _mouseDownOn;
        ScrollViewer scViewer;
        IPAddress devIP_Backup;
        /// <summary>
        /// This makes sure initList calls InitOutput only on the first load, even though Loaded can
        /// fire more than once.
        /// </summary>
        private bool _initOutput = false;
        /// <summary>
        /// This is the channel targeted by the gain limiter popup. It is set when the popup is
        /// shown and written by OK.
        /// </summary>
        private ChanOutput current_Output;

        #endregion

        #region memeber method


        /// <summary>
        /// Each wheel notch scrolls one line: left for a positive delta, right for a negative one.
        /// The size of the delta is ignored, and a zero delta does nothing.
        /// </summary>
        void list_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (this.scViewer != null)
            {
                int num = e.Delta;

                if (num > 0)
                {
                    this.scViewer.LineLeft();
                }
                if (num < 0)
                {
                    this.scViewer.LineRight();
                }

                scViewer.ScrollToTop();
            }
        }

        void list_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (_mouseDownOn != null)
                {
                    // Dragging does not scroll when it began on one of these named types, which
                    // are compared by simple type name, so presses on them keep their own
                    // behaviour.
                    if (_mouseDownOn.GetType().Name != "InputChanelView"
                        && _mouseDownOn.GetType().Name != "OutputChanelView"
                        && _mouseDownOn.GetType().Name != "MoveThumbInfoPopup"
                        && _mouseDownOn.GetType().Name != "DockPanel"
                        && _isListMouseDown)
                    {
                        ItemsControl aa = (ItemsControl)sender;
                        if (scViewer == null)
                        {
                            return;
                        }
                        else
                        {
                            int xPos = (int)e.MouseDevice.GetPosition(this).X;
                            int num = xPos - _mouseDownX;
                            // The offset moves opposite to the pointer. For example, a press at
                            // x=200 and a move to 230 scrolls from 500 to 470, and _mouseDownX
                            // becomes 230.
                            scViewer.ScrollToHorizontalOffset(scViewer.HorizontalOffset - num);
                            scViewer.ScrollToTop();
                            _mouseDownX = xPos;
                        }
                    }

                }
            }
        }
        void list_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            _mouseDownOn = Mouse.DirectlyOver as UIElement;
            if (_mouseDownOn != null)
            {
                _isListMouseDown = true;
                _mouseDownX = (int)e.MouseDevice.GetPosition(this).X;
                // Capturing the pressed element keeps move and up events coming even after the
                // pointer leaves it.
                _mouseDownOn.CaptureMouse();
            }
        }

        void list_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // _mouseDownOn keeps its value, but the cleared flag stops list_MouseMove from
            // scrolling until the next press.
            _isListMouseDown = false;

            if (_mouseDownOn != null)
            {
                _mouseDownOn.ReleaseMouseCapture();
            }
        }

        void initList()
        {
            // ItemsSource is assigned in code here, so the list has items only after the queued
            // initList runs.
            list.ItemsSource = OutputViewModel.OutputModel(devIP_Backup).ChanOutputList;
            // On the first load, pages are built here and built again at the end of InitOutput.
            InitPageData();
            if(!_initOutput)
            {
                InitOutput(false);
            }
            _initOutput = true;
        }
        
        #endregion
        #region Dispose

        /// <summary>
        /// The owner must call this when it discards the view. Otherwise the shared message
        /// manager, the channel models and the main window keep references to it and keep invoking
        /// its handlers.
        /// </summary>
        public void Dispose()
        {
            CancelEvents();
            ((MetroWindow)Application.Current.MainWindow).OutputChanelsMoved -= new RoutedEventHandler(mainWindow_ChanelsMoved);
        }

        #endregion
    }
}
