/*
 * A WPF control that shows one automixer strip per input channel for a single device and DSP
 * index, bound to that DSP's automixer model data. The constructor resolves or creates the model
 * and sets it as the DataContext, then wires list mouse handlers and device events. Pressing and
 * dragging on the list scrolls it sideways, and the mouse wheel steps it left or right. When top
 * parameters arrive or the size changes, RefreshChannels rebinds the context, updates strip names,
 * widths and visibility, and rebuilds the shared page ranges. The AutoMixerPageDataSetted event
 * that follows redraws the page buttons, and each button jumps the list to its page at 125 pixels
 * per channel.
 */
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.ViewModels;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// SharingMixer.xaml 的交互逻辑
    /// </summary>
    public partial class SharingMixer : UserControl
    {
        private IPAddress _devIp;
        public int DspIndex;
        private bool _isDragging;
        /// <summary>
        /// Pointer X relative to this control at the last press or drag step; each move scrolls by
        /// the difference from it.
        /// </summary>
        private int _lastMouseX;
        /// <summary>
        /// Element that was directly under the pointer at the last press; it holds mouse capture
        /// during a drag and is checked to exclude scroll-bar parts.
        /// </summary>
        private UIElement _pressedElement;
        private DSP.Models.InputSource _inputSource;

        public SharingMixer(IPAddress devIp, int dspIndex)
        {
            _isDragging = false;
            _lastMouseX = 0;
            _devIp = devIp;
            DspIndex = dspIndex;
            InitializeComponent();
            slider_gain.DividedPoints = new double[] { -72, -36, -12, -8, -4, 0, 4, 8, 12 };
            DSP.Models.AutoMixer autoMixer = AutoMixerViewModel.MixerModel(_devIp, DspIndex);
            if (autoMixer != null)
            {
                // If the automixer has no data yet, a default SharingMixer is built for the
                // current device type and address and stored with the automixer proc type. Later
                // rebinds in OnTopParamSetted then find the same object.
                if (autoMixer.AmData == null)
                {
                    DSP.Models.SharingMixer sharingMixer = new DSP.Models.SharingMixer();
                    sharingMixer.InitParam(DevManager.CurrentDemo.DeviceType, _devIp);
                    autoMixer.AMType = eproc_type.PROC_AUTOMIXER;
                    autoMixer.AmData = sharingMixer;
                }
                this.DataContext = autoMixer.AmData;
            }
            RegisterEvents();
        }

        private void RegisterEvents()
        {
            // Passing true as handledEventsToo means these handlers still run when child controls
            // inside the strips, such as sliders or buttons, have already marked the mouse event
            // handled.
            list.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(List_MouseWheel), true);
            list.AddHandler(MouseDownEvent, new MouseButtonEventHandler(List_MouseDown), true);
            list.AddHandler(MouseMoveEvent, new MouseEventHandler(List_MouseMove), true);
            list.AddHandler(MouseUpEvent, new MouseButtonEventHandler(List_MouseUp), true);

            HelperCollection.DicMsgManager[_devIp].TopParamSetted += new EventHandler<NetEventArgs>(OnTopParamSetted);
            HelperCollection.DicMsgManager[_devIp].AutoMixerPageDataSetted += new EventHandler<NetEventArgs>(OnAutoMixerPageDataSetted);

            // The cast throws if the first parameter of type INPUT is not an InputSource. When no
            // input parameter exists, name-change tracking is skipped here and retried on each
            // RefreshChannels.
            _inputSource = (DSP.Models.InputSource)ParamManagerCollection.DicParamManager[_devIp].DspParamDic.Values.FirstOrDefault(c => c.DspType == EnumDspType.INPUT);
            if (_inputSource != null)
            {
                foreach (ChanInput chan in _inputSource.ChanInputList)
                    chan.ChanNameChanged += new EventHandler<InputChanNameChangedEventArgs>(OnChanNameChanged);
            }
        }

        private void OnChanNameChanged(object a, InputChanNameChangedEventArgs c)
        {
            // The update is queued on this control's dispatcher so the item is changed on the UI
            // thread. The index guard drops names for channels that have no strip in the list.
            this.Dispatcher.BeginInvoke(new Action(() => {
                if (c.ChanIndex < this.list.Items.Count)
                    ((ChanAutoMixer)this.list.Items[c.ChanIndex]).ChanName = c.ChanName;
            }));
        }

        private void OnAutoMixerPageDataSetted(object a, NetEventArgs c)
        {
            this.Dispatcher.BeginInvoke(new Action(RefreshPageButtons));
        }

        private void PageButton_Click(object a, RoutedEventArgs c)
        {
            // The sender is the page button, whose Tag was set in RefreshPageButtons to its page's
            // zero-based start channel.
            MyRadioButton rb = a as MyRadioButton;
            if (rb != null)
            {
                ScrollViewer sv = Lib.FindVisualChild<ScrollViewer>(list);
                if (sv != null)
                {
                    // The offset assumes 125 pixels per channel, the same width UpdatePageData
                    // uses to size pages. For example, start index 8 scrolls to 1000.
                    sv.ScrollToHorizontalOffset((int)rb.Tag * 125);
                }
            }
        }

        private void OnTopParamSetted(object a, NetEventArgs c)
        {
            // Nulling first forces bindings to re-evaluate even if the same model instance is
            // assigned again. The later `as` cast leaves the context null when the data is not a
            // SharingMixer.
            this.DataContext = null;
            DSP.Models.AutoMixer autoMixer = AutoMixerViewModel.MixerModel(_devIp, DspIndex);
            if (autoMixer != null)
            {
                this.DataContext = autoMixer.AmData as DSP.Models.SharingMixer;
            }
            RefreshChannels();
        }

        private void List_MouseWheel(object a, MouseWheelEventArgs c)
        {
            ItemsControl ic = (ItemsControl)a;
            ScrollViewer sv = Lib.FindVisualChild<ScrollViewer>(ic);
            if (sv != null)
            {
                // A positive delta steps one line left and a negative one steps one line right.
                // ScrollToTop then keeps the vertical offset pinned at zero.
                int delta = c.Delta;
                if (delta > 0)
                {
                    sv.LineLeft();
                }
                if (delta < 0)
                {
                    sv.LineRight();
                }
                sv.ScrollToTop();
            }
        }

        private void List_MouseMove(object a, MouseEventArgs c)
        {
            // Drag-scrolling needs the left button held, a recorded press with _isDragging set,
            // and a pressed element that is not a scroll-bar part, checked by type name. This
            // stops scroll-bar use from also dragging the content.
            if (c.LeftButton == MouseButtonState.Pressed && _pressedElement != null &&
                _pressedElement.GetType().Name != "ScrollBarPanel" && _pressedElement.GetType().Name != "ScrollContentPresenter" &&
                _pressedElement.GetType().Name != "ScrollViewer" && _pressedElement.GetType().Name != "ScrollBar" &&
                _pressedElement.GetType().Name != "RepeatButton" && _isDragging)
            {
                ItemsControl ic = (ItemsControl)a;
                ScrollViewer sv = Lib.FindVisualChild<ScrollViewer>(ic);
                if (sv != null)
                {
                    int point = (int)c.MouseDevice.GetPosition(this).X;
                    // Content follows the pointer. If the last X was 300 and the pointer is now at
                    // 320, the offset is 20 and a HorizontalOffset of 500 becomes 480.
                    int offset = point - _lastMouseX;
                    sv.ScrollToHorizontalOffset(sv.HorizontalOffset - offset);
                    sv.ScrollToTop();
                    _lastMouseX = point;
                }
            }
        }

        private void List_MouseDown(object a, MouseButtonEventArgs c)
        {
            // Capturing the mouse keeps move and up events arriving while the pointer leaves the
            // pressed element during a drag.
            _pressedElement = Mouse.DirectlyOver as UIElement;
            if (_pressedElement != null)
            {
                _isDragging = true;
                _lastMouseX = (int)c.MouseDevice.GetPosition(this).X;
                _pressedElement.CaptureMouse();
            }
        }

        private void List_MouseUp(object a, MouseButtonEventArgs c)
        {
            // Only the flag is cleared; _pressedElement keeps its value, but MouseMove ignores it
            // until the next press sets _isDragging again.
            _isDragging = false;
            if(_pressedElement!=null)
            {
                _pressedElement.ReleaseMouseCapture();
            }
        }

        private void UserControl_SizeChanged(object a, SizeChangedEventArgs c)
        {
            RefreshChannels();
        }

        private void RefreshChannels()
        {
            // The input source is looked up again on every refresh because the parameter
            // dictionary may hold a different object after new parameters arrive.
            _inputSource = (DSP.Models.InputSource)ParamManagerCollection.DicParamManager[_devIp].DspParamDic.Values.FirstOrDefault(c => c.DspType == EnumDspType.INPUT);
            if (_inputSource == null)
                return;

            foreach (ChanInput chan in _inputSource.ChanInputList)
            {
                // Removing before adding keeps exactly one subscription per channel, however many
                // times the refresh runs.
                chan.ChanNameChanged -= new EventHandler<InputChanNameChangedEventArgs>(OnChanNameChanged);
                chan.ChanNameChanged += new EventHandler<InputChanNameChangedEventArgs>(OnChanNameChanged);
            }

            // Parallel.For only queues work on the dispatcher. The strip updates themselves run
            // later on the UI thread, in no guaranteed order.
            if (list.Items.Count != 0)
                System.Threading.Tasks.Parallel.For(0, list.Items.Count, delegate (int i)
                {
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        if (i < DSPParamConfigCollection.DicDSPParamConfig[_devIp].TOTALINPUTNUM)
                        {
                            ((ChanAutoMixer)this.list.Items[i]).ChanName = this._inputSource.ChanInputList[i].ChanName;
                        }
                    }));
                });


            if (this.list.Items.Count == 0)
            {
                return;
            }

            // Each visible strip gets an equal share of the list width, truncated. For example, a
            // width of 1000 with 8 inputs gives 125.
            int preWidth = (int)(this.list.ActualWidth / DSPParamConfigCollection.DicDSPParamConfig[_devIp].TOTALINPUTNUM);
            System.Threading.Tasks.Parallel.For(0, list.Items.Count, delegate (int i)
            {
                this.Dispatcher.BeginInvoke(new Action(() => {
                    // Strips beyond the device's total input count are hidden but still take
                    // layout space.
                    if (i < DSPParamConfigCollection.DicDSPParamConfig[_devIp].TOTALINPUTNUM)
                    {
                        ((ChanAutoMixer)this.list.Items[i]).Width = preWidth;
                        ((ChanAutoMixer)this.list.Items[i]).Visible = Visibility.Visible;
                        if (this._inputSource != null)
                        {
                            ((ChanAutoMixer)this.list.Items[i]).ChanName = this._inputSource.ChanInputList[i].ChanName;
                        }
                    }
                    else
                    {
                        ((ChanAutoMixer)this.list.Items[i]).Visible = Visibility.Hidden;
                    }
                    // The Dante element is hidden below index LOCALINPUTNUM-1 and on the last
                    // input, and shown otherwise. With LOCALINPUTNUM 8 and TOTALINPUTNUM 16,
                    // indices 0–6 and 15 are hidden and indices 7–14 are shown.
                    if (i < DSPParamConfigCollection.DicDSPParamConfig[_devIp].LOCALINPUTNUM - 1)
                    {
                        ((ChanAutoMixer)this.list.Items[i]).DanteVisibility = Visibility.Hidden;
                    }
                    else if (i == DSPParamConfigCollection.DicDSPParamConfig[_devIp].TOTALINPUTNUM - 1)
                    {
                        ((ChanAutoMixer)this.list.Items[i]).DanteVisibility = Visibility.Hidden;
                    }
                    else
                    {
                        ((ChanAutoMixer)this.list.Items[i]).DanteVisibility = Visibility.Visible;
                    }
                }));
            });

            UpdatePageData();
        }

        private void UpdatePageData()
        {
            // The shared page list is rebuilt from scratch, and paging is only computed for
            // devices with 16 or more inputs. Otherwise the list stays empty, and the notification
            // at the end hides the page bar.
            ParamManagerCollection.DicParamManager[_devIp].ListAutoMixerPageData.Clear();
            if (DSPParamConfigCollection.DicDSPParamConfig[_devIp].TOTALINPUTNUM >= 16)
            {
                // perPage counts how many whole 125-pixel strips fit across the current width.
                // Before layout, or on a very narrow list, it is zero, and the empty list is
                // published.
                int perPage = (int)Math.Floor(this.list.ActualWidth / 125);
                if (perPage == 0)
                {
                    HelperCollection.DicMsgManager[_devIp].Notify_AutoMixerPageDataSetted();
                    return;
                }
                // With 16 inputs and a width of 800, perPage is 6, pageCount is 3 and remainder is
                // 4. The pages are 0–5, 6–11 and 12–15. At a width of 1000 there are two full
                // pages, 0–7 and 8–15.
                int pageCount = (int)Math.Ceiling(DSPParamConfigCollection.DicDSPParamConfig[_devIp].TOTALINPUTNUM / ((double)perPage));
                if (pageCount <= 1)
                {
                    // When everything fits on one page, no ranges are stored, but subscribers are
                    // still notified so that old buttons are cleared.
                    HelperCollection.DicMsgManager[_devIp].Notify_AutoMixerPageDataSetted();
                    return;
                }
                int remainder = DSPParamConfigCollection.DicDSPParamConfig[_devIp].TOTALINPUTNUM % perPage;
                for (int i = 0; i < pageCount; ++i)
                {
                    PageData pageData = new PageData();
                    pageData.StartIndex = i * perPage;
                    if (i == pageCount - 1 && remainder > 0)
                    {
                        pageData.EndIndex = remainder + pageData.StartIndex - 1;
                    }
                    else
                    {
                        pageData.EndIndex = pageData.StartIndex + perPage - 1;
                    }
                    ParamManagerCollection.DicParamManager[_devIp].ListAutoMixerPageData.Add(pageData);
                }
            }

            HelperCollection.DicMsgManager[_devIp].Notify_AutoMixerPageDataSetted();
        }

        /// <summary>
        /// Marking the press handled stops it bubbling to ancestors of this control.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseDown(e);
        }

        private void UserControl_IsVisibleChanged(object a, DependencyPropertyChangedEventArgs c)
        {
        }

        private void RefreshPageButtons()
        {
            // Old buttons are always removed first. An empty page list hides the whole page bar.
            spannel_page.Children.Clear();
            if (ParamManagerCollection.DicParamManager[_devIp].ListAutoMixerPageData.Count == 0)
            {
                grid_page.Visibility = Visibility.Hidden;
                return;
            }

            grid_page.Visibility = Visibility.Visible;
            foreach (PageData pageData in ParamManagerCollection.DicParamManager[_devIp].ListAutoMixerPageData)
            {
                MyRadioButton btn = new MyRadioButton();
                // Labels are one-based and inclusive. StartIndex 0 with EndIndex 7 reads "1-8".
                string Content = (pageData.StartIndex + 1).ToString();
                Content += ("-");
                Content += (pageData.EndIndex + 1);
                btn.Content = Content;
                btn.Style = (Style)this.TryFindResource("RectRadioBtn");
                btn.Tag = pageData.StartIndex;
                btn.Click += new RoutedEventHandler(PageButton_Click);
                spannel_page.Children.Add(btn);
            }
        }

    }
}
