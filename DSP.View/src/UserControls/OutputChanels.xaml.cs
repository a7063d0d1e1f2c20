/*
 * A WPF control that shows a horizontal strip of output channels, one ChanelsModel per channel,
 * and keeps the selected channel in step with ParamManager in both directions. Picking an item
 * writes ParamManager.CurrentOutputChanIndex and raises its notification, while ParamManager
 * events set each item's IsSelected back. A TopParamSetted message rebuilds the list and
 * recomputes item widths. Mouse wheel and left-button drag scroll the inner ScrollViewer sideways,
 * and each scroll is relayed through the main window so that other listeners apply the same
 * offset.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;

namespace DSP.View.UserControls
{
    /// <summary>
    /// OutputChanels页面UserControl
    /// OutputChanels.xaml 的交互逻辑
    /// </summary>
    public partial class OutputChanels : UserControl
    {
        OutputChanelsViewModel _ocvm;
        public OutputChanels()
        {
            // The view model must exist before initChanels adds items to it, and before the
            // DataContext is assigned.
            _ocvm = new OutputChanelsViewModel();
            isPressed = false;
            index = 0;
            InitializeComponent();
            // Event wiring, channel data and the DataContext are set only at runtime, so the
            // designer never touches ParamManager or MsgManager.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                EventBind();
                initChanels();
                this.DataContext = _ocvm;
            }
        }

        private void initChanels()
        {
            // Takes the first entry stored under the output source key. The indexer and [0] throw
            // if the key or entry is missing, so the null check only covers a stored null.
            OutputSource ic = (OutputSource)ParamManager.DspParamDic[ProtoBufParamConfig.SourceParamOutput][0];
            //初始化output通道信息
            if (ic != null)
            {
                for (int i = 0; i < DSPParamConfig.TOTALOUTPUTNUM; i++)
                {
                    ChanelsModel cm = new ChanelsModel();
                    cm.ChanIndex = i;
                    // Naming example: index 0 gives "LOCAL 1", and any index at or above
                    // LOCALOUTPUTNUM gives "BLOCK" plus the index minus 7, so index 8 gives "BLOCK
                    // 1".
                    if (cm.ChanIndex < DSPParamConfig.LOCALOUTPUTNUM)
                    {
                        cm.ChanName = "LOCAL " + (cm.ChanIndex + 1).ToString();
                    }
                    else
                    {
                        cm.ChanName = "BLOCK " + (cm.ChanIndex - 7).ToString();
                    }
                    // Each item reports its own property changes here, so a selection made through
                    // the UI reaches ParamManager.
                    cm.PropertyChanged += new PropertyChangedEventHandler(channelSeleted);
                    _ocvm.OutputChanelsList.Add(cm);
                }
            }            
        }

        private void channelSeleted(Object sender, PropertyChangedEventArgs e)
        {
            ChanelsModel cm = (ChanelsModel)sender;
            // Reacts only when IsSelected turns true. Deselections and other properties are
            // ignored.
            if (cm != null && (e.PropertyName == "IsSelected") && cm.IsSelected == true)
            {
                foreach (ChanelsModel item in _ocvm.OutputChanelsList)
                {
                    if (item.Equals(cm))
                    {
                        ParamManager.CurrentOutputChanIndex = item.ChanIndex;
                        ParamManager.NotifyOutputChannelChecked();
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// 事件绑定
        /// </summary>
        private void EventBind()
        {
            // Passing true for handledEventsToo makes these handlers run even when the ListBox or
            // its items have already marked the mouse event handled.
            list.AddHandler(ListBox.MouseWheelEvent, new MouseWheelEventHandler(view_MouseWheel), true);
            list.AddHandler(ListBox.MouseDownEvent, new MouseButtonEventHandler(view_MouseDown), true);
            list.AddHandler(ListBox.MouseMoveEvent, new MouseEventHandler(view_MouseMove), true);
            list.AddHandler(ListBox.MouseUpEvent, new MouseButtonEventHandler(view_MouseUp), true);
            ParamManager.CurrentOutputChanChanged += new EventHandler<EventArgs>(ParamManager_CurrentOutputChanChanged);
            ParamManager.SelectedOutputChanel += new EventHandler<EventArgs>(ParamManager_SelectedOutputChanel);
            ParamManager.CanceledSelectOutputChanel += new EventHandler<EventArgs>(ParamManager_CanceledSelectOutputChanel);
            MsgManager.TopParamSetted += new EventHandler<NetEventArgs>(MsgManager_TopParamSetted);
            MsgManager.ProcParamGetted +=new EventHandler<NetEventArgs>(MsgManager_ProcParamGetted);
        }
        private void MsgManager_ProcParamGetted(object sender, NetEventArgs e)
        {
           
        }
        private void InitData()
        {
            OutputSource ic = (OutputSource)ParamManager.DspParamDic[ProtoBufParamConfig.SourceParamOutput][0];
            //初始化output通道信息
            if (ic != null)
            {
                // Clears first, so after a rebuild every item is a new ChanelsModel and earlier
                // selection flags are gone.
                _ocvm.OutputChanelsList.Clear();
                for (int i = 0; i < DSPParamConfig.TOTALOUTPUTNUM; i++)
                {
                    ChanelsModel cm = new ChanelsModel();
                    cm.ChanIndex = i;
                    if (cm.ChanIndex < DSPParamConfig.LOCALOUTPUTNUM)
                    {
                        cm.ChanName = "LOCAL " + (cm.ChanIndex + 1).ToString();
                    }
                    else
                    {
                        cm.ChanName = "BLOCK " + (cm.ChanIndex - 7).ToString();
                    }
                    cm.PropertyChanged += new PropertyChangedEventHandler(channelSeleted);
                    _ocvm.OutputChanelsList.Add(cm);
                }
            }
        }

        void MsgManager_TopParamSetted(object sender, NetEventArgs e)
        {
            try
            {
                // Rebuilds the items first, then sizes them, because ReSizeChanels works on
                // whatever the list currently holds.
                InitData();
                ReSizeChanels();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        void ParamManager_CanceledSelectOutputChanel(object sender, EventArgs e)
        {
            // Clears every selection, for example when ParamManager cancels the output choice.
            foreach (var item in _ocvm.OutputChanelsList)
            {
                item.IsSelected = false;
            }
        }
        void ParamManager_SelectedOutputChanel(object sender, EventArgs e)
        {
            foreach (var item in _ocvm.OutputChanelsList)
            {
                // Exactly one item, the one matching ParamManager's current index, ends up
                // selected. If none matches, all end up cleared.
                if (item.ChanIndex == ParamManager.CurrentOutputChanIndex)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }
        void ParamManager_CurrentOutputChanChanged(object sender, EventArgs e)
        {
            foreach (var item in _ocvm.OutputChanelsList)
            {
                // The raiser passes the new channel index as the sender. A sender that is not a
                // boxed int makes this cast throw.
                if (item.ChanIndex == (int)sender)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }

        #region ScrollViewer带鼠标的ScrollChanged事件
        /// <summary>
        /// 是否按下鼠标
        /// </summary>
        bool isPressed = false;
        /// <summary>
        /// 目标元素
        /// </summary>
        UIElement el;
        /// <summary>
        /// 滚动容器
        /// </summary>
        ScrollViewer view;
        /// <summary>
        /// 开始滚动的位置
        /// </summary>
        int index = 0;
        /// <summary>
        /// ListBox鼠标滚动事件
        /// </summary>
        void view_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // view stays null until UserControl_Loaded finds the ScrollViewer, so wheel input
            // before that is ignored.
            if (view != null)
            {
                int num = e.Delta;
                // Wheel up (positive Delta) moves one line left and wheel down moves one line
                // right. ScrollToTop then keeps the vertical offset at zero, so only horizontal
                // motion shows.
                if (num > 0)
                {
                    view.LineLeft();
                }
                if (num < 0)
                {
                    view.LineRight();
                }
                view.ScrollToTop();
            }
        }
        /// <summary>
        /// ListBox鼠标移动事件
        /// </summary>
        void view_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && el != null && isPressed)
            {
                if (view != null)
                {
                    // Drag example: pressing at X=100 and moving to X=130 gives cha=30, which
                    // lowers the offset by 30 so the content follows the pointer. index becomes
                    // 130, so the next move measures only the new distance.
                    int point = (int)e.MouseDevice.GetPosition(this).X;
                    int cha = point - index;
                    view.ScrollToHorizontalOffset(view.HorizontalOffset - cha);
                    view.ScrollToTop();
                    index = point;
                }
            }
        }
        /// <summary>
        /// ListBox鼠标按下事件
        /// </summary>
        void view_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing the element under the pointer keeps MouseMove and MouseUp arriving even if
            // the pointer leaves the list during a drag.
            el = Mouse.DirectlyOver as UIElement;
            if (el != null)
            {
                isPressed = true;
                index = (int)e.MouseDevice.GetPosition(this).X;
                el.CaptureMouse();
            }
        }
        /// <summary>
        /// ListBox鼠标松开事件
        /// </summary>
        void view_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ending the press stops view_MouseMove from scrolling, even if capture was never
            // taken.
            isPressed = false;
            if (el != null)
            {
                el.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// 获取界面布局中指定类型元素
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            // Searches depth first. Each child is tested, then its subtree, before the next
            // sibling, so the first match in that order wins. Returns null for a null root or when
            // nothing matches.
            if (obj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is T)
                        return (T)child;
                    else
                    {
                        T childOfChild = FindVisualChild<T>(child);
                        if (childOfChild != null)
                            return childOfChild;
                    }
                }
            }
            return null;
        }
        #endregion
        #region 消息代理
        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree, so the handler is
        /// removed before being added to avoid double subscription. The cast throws if the main
        /// window is not a MetroWindow.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ((Theme.Controls.MetroWindow)Application.Current.MainWindow).OutputChanelsMoved -= new RoutedEventHandler(mWin_OutputChanelsMoved);
            ((Theme.Controls.MetroWindow)Application.Current.MainWindow).OutputChanelsMoved += new RoutedEventHandler(mWin_OutputChanelsMoved);
            // The ScrollViewer is looked up once, when the ListBox template has been applied, and
            // is reused afterwards.
            if (view == null)
            {
                view = FindVisualChild<ScrollViewer>(list);
                if (view != null)
                {
                    view.ScrollChanged += new ScrollChangedEventHandler(view_ScrollChanged);
                }
            }            
            // ItemsSource is assigned through the dispatcher so that it runs after the current
            // Loaded processing has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                hadLoaded();
            }));
        }
        /// <summary>
        /// 转发滚动消息
        /// </summary>
        private void view_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //转发消息滚动视图同时起作用
            ((Theme.Controls.MetroWindow)Application.Current.MainWindow).OnOutputChanelsMoved(e.HorizontalOffset, this);
        }

        /// <summary>
        /// Applies offsets broadcast by other senders. A broadcast whose sender is this control is
        /// skipped, so a control never re-applies its own scroll.
        /// </summary>
        private void mWin_OutputChanelsMoved(object sender, RoutedEventArgs e)
        {
            Theme.Controls.MetroWindow.ChanelsMovedRoutedEventArgs newevent = e as Theme.Controls.MetroWindow.ChanelsMovedRoutedEventArgs;
            if (!newevent.senderObj.Equals(this))
            {
                view.ScrollToHorizontalOffset(newevent.xDistance);
                view.ScrollToTop();
            }
        }
        #endregion

        private void ReSizeChanels()
        {
            // Before the items are bound or layout has given the list a width, there is nothing to
            // size.
            if (list.Items.Count == 0 || list.ActualWidth <= 0)
                return;
            // Integer division drops the remainder. For example, a width of 810 split over 16
            // channels gives 50 each and leaves 10 pixels unused.
            int everyChanelWidth = (int)list.ActualWidth / DSPParamConfig.TOTALOUTPUTNUM;
            for (int i = 0; i < list.Items.Count; i++)
            {
                // Only the first TOTALOUTPUTNUM items are shown and sized. Any further items are
                // collapsed.
                if (i < DSPParamConfig.TOTALOUTPUTNUM)
                {
                    ((ChanelsModel)list.Items[i]).Width = everyChanelWidth;
                    ((ChanelsModel)list.Items[i]).Visible = Visibility.Visible;
                }
                else
                {
                    ((ChanelsModel)list.Items[i]).Visible = Visibility.Collapsed;
                }
            }
        }
        private void hadLoaded()
        {
            // Binds the list to the view model's collection. Until this runs, the ListBox has no
            // items and ReSizeChanels returns early.
            list.ItemsSource = _ocvm.OutputChanelsList;
        }
        private void view_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each size change recomputes the per-channel width so the channels keep filling the
            // list's width.
            ReSizeChanels();
        }
    }
}
