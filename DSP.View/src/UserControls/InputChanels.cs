/*
 * Shows one selectable entry per input channel in a horizontally scrolling list, and keeps the
 * selection in step with the shared current input index in ParamManager. The constructor builds
 * the channel models, and Loaded later binds them to the list. Each model's PropertyChanged feeds
 * MyChannelChanged, which writes the chosen index back to ParamManager; ParamManager's events in
 * turn update IsSelected on every model. Wheel and drag handlers scroll the list sideways and pin
 * it to the top. Scroll offsets go out through the main window, so other instances of this control
 * follow the same horizontal position.
 */
namespace DSP.View.UserControls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using SimpleMvvmToolkit;
    using DSP.ViewModels;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Controls.Primitives;
    using DSP.Theme;
    using DSP.Protocol;
    using DSP.Theme.Controls;
    public partial class InputChanels : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Supplies the channel collection: it is set as DataContext in the constructor and bound
        /// as the list's ItemsSource in UserControl_Loaded.
        /// </summary>
        private DSP.ViewModels.InputChanelsViewModel ContentModel;
        private DSP.ViewModels.InputViewModel InputModel;
        /// <summary>
        /// Drag state: dragflag is raised on mouse down and cleared on mouse up, dragbegin holds
        /// the last pointer X relative to this control, and m_drag_Control is the element that
        /// captured the mouse.
        /// </summary>
        private bool dragflag = false;
        private int dragbegin = 0;
        private UIElement m_drag_Control;

        /// <summary>
        /// Used only as a gate: channels are built only when this is non-null.
        /// </summary>
        DSP.Models.InputSource tempInputSource;
        /// <summary>
        /// The ScrollViewer inside the list's template; it stays null until UserControl_Loaded
        /// finds it, so the scroll handlers do nothing before then.
        /// </summary>
        private ScrollViewer listScroll;
        public InputChanels()
        {
            ContentModel = new DSP.ViewModels.InputChanelsViewModel();
            InputModel = new InputViewModel();
            InitializeComponent();
            // The final true registers the handlers for events already marked handled, so they
            // still run when child items handle the mouse first.
            list.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(OnMouseListWheel), true);
            list.AddHandler(MouseDownEvent, new MouseButtonEventHandler(OnMouseListDown), true);
            list.AddHandler(MouseMoveEvent, new MouseEventHandler(OnMouseListMove), true);
            list.AddHandler(MouseUpEvent, new MouseButtonEventHandler(OnMouseListUp), true);

            DSP.Models.ParamManager.CurrentInputChanChanged += new EventHandler<EventArgs>(OnCurrentInputChannelChanged);
            DSP.Models.ParamManager.SelectedInputChanel += new EventHandler<EventArgs>(OnSelectedInputChannel);
            DSP.Models.ParamManager.CanceledSelectInputChanel += new EventHandler<EventArgs>(OnCanceledSelectInputChannel);
            MsgManager.TopParamSetted += new EventHandler<NetEventArgs>(OnTopParamSetted);
            MsgManager.ProcParamGetted += new EventHandler<NetEventArgs>(MsgManager_ProcParamGetted);

            // In the designer the parameter dictionary is not read and no DataContext is set.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                GetAllParam();
                this.DataContext = ContentModel;
            }
        }

        void MsgManager_ProcParamGetted(object sender, NetEventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the collection from scratch, like GetAllParam but clearing it first, so any
        /// IsSelected state on the old models is lost.
        /// </summary>
        private void RefreshPrivateParam()
        {
            if (tempInputSource != null)
            {

                ContentModel.InputChanelsList.Clear();
                for (int j = 0; j < DSP.Config.DSPParamConfig.TOTALINPUTNUM; j++)
                {
                    DSP.Models.ChanelsModel channel = new DSP.Models.ChanelsModel();
                    channel.ChanIndex = j;
                    if (channel.ChanIndex < DSP.Config.DSPParamConfig.LOCALINPUTNUM)
                    {
                        channel.ChanName = "Input" + (channel.ChanIndex + 1).ToString();
                    }
                    else
                    {
                        // Names after the local range are numbered from ChanIndex minus 7; for
                        // example, index 8 gives "Exter1".
                        channel.ChanName = "Exter" + (channel.ChanIndex - 7).ToString();
                    }
                    channel.PropertyChanged += new PropertyChangedEventHandler(MyChannelChanged);
                    ContentModel.InputChanelsList.Add(channel);
                }
            }
        }

        void OnTopParamSetted(object sender, NetEventArgs e)
        {
            try
            {
                // Rebuild first so that SetWidth sizes the new models.
                RefreshPrivateParam();
                SetWidth();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }


        void OnCanceledSelectInputChannel(object sender, EventArgs e)
        {
            foreach (var item in ContentModel.InputChanelsList)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Marks only the model whose ChanIndex matches ParamManager.CurrentInputChanIndex; setting
        /// IsSelected to true also runs MyChannelChanged for that model.
        /// </summary>
        void OnSelectedInputChannel(object sender, EventArgs e)
        {
            foreach (var item in ContentModel.InputChanelsList)
            {
                if (item.ChanIndex == DSP.Models.ParamManager.CurrentInputChanIndex)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }


        /// <summary>
        /// The sender carries the new channel index as a boxed int; any other sender type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        void OnCurrentInputChannelChanged(object sender, EventArgs e)
        {
            foreach (var item in ContentModel.InputChanelsList)
            {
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


        private void GetAllParam()
        {
            // Takes the first entry of the "Input" list in DspParamDic and casts it to
            // InputSource.
            tempInputSource = (DSP.Models.InputSource)(DSP.Models.ParamManager.DspParamDic["Input"][0]);
            if (tempInputSource != null)
            {

                for (int j = 0; j < DSP.Config.DSPParamConfig.TOTALINPUTNUM; j++)
                {
                    DSP.Models.ChanelsModel channel = new DSP.Models.ChanelsModel();
                    channel.ChanIndex = j;
                    if (channel.ChanIndex < DSP.Config.DSPParamConfig.LOCALINPUTNUM)
                    {
                        channel.ChanName = "Input" + (channel.ChanIndex + 1).ToString();
                    }
                    else
                    {
                        channel.ChanName = "Exter" + (channel.ChanIndex - 7).ToString();
                    }
                    // Each model reports its property changes to MyChannelChanged, which is how a
                    // click on a channel reaches ParamManager.
                    channel.PropertyChanged += new PropertyChangedEventHandler(MyChannelChanged);
                    ContentModel.InputChanelsList.Add(channel);
                }
            }

        }

        /// <summary>
        /// Acts only when IsSelected becomes true; deselecting a channel is not reported. It then
        /// publishes the model's index as the current input channel and raises the checked
        /// notification.
        /// </summary>
        void MyChannelChanged(object sender, PropertyChangedEventArgs e)
        {
            // A sender that is not a ChanelsModel makes this cast throw; the null check below
            // catches only a null sender.
            DSP.Models.ChanelsModel spliter = (DSP.Models.ChanelsModel)sender;

            if (spliter != null)
            {
                if (e.PropertyName == "IsSelected")
                {
                    if (spliter.IsSelected)
                    {
                        foreach (var item in ContentModel.InputChanelsList)
                        {
                            // Finding the model in the collection confirms that the sender belongs
                            // to this control's list before its index is published.
                            if (item.Equals(spliter))
                            {
                                DSP.Models.ParamManager.CurrentInputChanIndex = item.ChanIndex;
                                DSP.Models.ParamManager.NotifyInputChannelChecked();
                                break;
                            }
                        }
                    }
                }

            }
        }


        /// <summary>
        /// A positive wheel delta scrolls one line left, and a negative delta scrolls one line
        /// right. The vertical offset is then forced back to the top in every case, including a
        /// zero delta.
        /// </summary>
        private void OnMouseListWheel(object sender, MouseWheelEventArgs e)
        {
            ItemsControl ic = (ItemsControl)sender;
            if (listScroll != null)
            {
                int a = e.Delta;
                if (a > 0)
                {
                    listScroll.LineLeft();
                }
                if (a < 0)
                {
                    listScroll.LineRight();
                }
                listScroll.ScrollToTop();
            }
        }

        private void OnMouseListMove(object sender, MouseEventArgs e)
        {

            // Scrolls only while the left button is held after a mouse down on this list has set
            // the drag state.
            if (e.LeftButton == MouseButtonState.Pressed && m_drag_Control != null && dragflag)
            {
                ItemsControl ic = (ItemsControl)sender;
                if (listScroll != null)
                {
                    int dragEnd = (int)e.MouseDevice.GetPosition(this).X;
                    int xDistance = dragEnd - dragbegin;
                    // The list moves with the pointer: dragging 30 pixels right lowers the
                    // horizontal offset by 30.
                    listScroll.ScrollToHorizontalOffset(listScroll.HorizontalOffset - xDistance);
                    listScroll.ScrollToTop();
                    // Storing the new X means each move event applies only the distance since the
                    // previous event.
                    dragbegin = dragEnd;
                }
            }
        }

        private void OnMouseListDown(object sender, MouseButtonEventArgs e)
        {

            m_drag_Control = Mouse.DirectlyOver as UIElement;
            if (m_drag_Control != null)
            {
                dragflag = true;
                dragbegin = (int)e.MouseDevice.GetPosition(this).X;
                // Capturing the mouse keeps move and up events arriving while the pointer leaves
                // the element.
                m_drag_Control.CaptureMouse();
            }
        }

        private void OnMouseListUp(object sender, MouseButtonEventArgs e)
        {
            dragflag = false;

            if (m_drag_Control != null)
            {
                m_drag_Control.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Searches depth-first and checks each child before descending into it. It returns the
        /// first element of type T that it finds, or null when obj is null or no match exists.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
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

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ((MetroWindow)Application.Current.MainWindow).InputChanelsMoved -= new RoutedEventHandler(OnMainInputChanelsMoved);
            ((MetroWindow)Application.Current.MainWindow).InputChanelsMoved += new RoutedEventHandler(OnMainInputChanelsMoved);
            if (listScroll == null)
            {

                listScroll = FindVisualChild<ScrollViewer>(list);
                if (listScroll != null)
                {
                    listScroll.ScrollChanged += new ScrollChangedEventHandler(OnInputChanelsScroll);
                }

            }
            // The binding runs asynchronously on the dispatcher after Loaded returns, and
            // DispatcherHelper.DoEvents is called before the list receives its items.
            this.Dispatcher.BeginInvoke(new Action(delegate()
            {
                DSP.Common.DispatcherHelper.DoEvents();
                list.ItemsSource = ContentModel.InputChanelsList;
            }), new object[0]);
        }

        /// <summary>
        /// Reports this list's horizontal offset, together with itself as the source, to the main
        /// window.
        /// </summary>
        private void OnInputChanelsScroll(object sender, ScrollChangedEventArgs e)
        {
            ((MetroWindow)Application.Current.MainWindow).OnInputChanelsMoved(e.HorizontalOffset, this);
        }

        private void OnMainInputChanelsMoved(object sender, RoutedEventArgs e)
        {
            MetroWindow.ChanelsMovedRoutedEventArgs mwArgs = e as MetroWindow.ChanelsMovedRoutedEventArgs;

            // Events that this instance raised are ignored; every other instance scrolls to the
            // reported offset.
            if (!mwArgs.senderObj.Equals(this))
            {
                ScrollViewer tempScrollViewer = FindVisualChild<ScrollViewer>(list);
                tempScrollViewer.ScrollToHorizontalOffset(mwArgs.xDistance);
                tempScrollViewer.ScrollToTop();
            }
        }

        /// <summary>
        /// Splits the list's width evenly across TOTALINPUTNUM channels using integer division; for
        /// example, 810 pixels over 16 channels gives 50 each, with 10 pixels left over. Items
        /// beyond that count are collapsed. It returns early while the list is empty or not yet
        /// laid out.
        /// </summary>
        private void SetWidth()
        {
            if (list.Items.Count == 0 || list.ActualWidth <= 0)
                return;
            int h = (int)list.ActualWidth / DSP.Config.DSPParamConfig.TOTALINPUTNUM;
            for (int i = 0; i < list.Items.Count; i++)
            {
                if (i < DSP.Config.DSPParamConfig.TOTALINPUTNUM)
                {
                    ((DSP.Models.ChanelsModel)list.Items[i]).Width = h;
                    ((DSP.Models.ChanelsModel)list.Items[i]).Visible = Visibility.Visible;
                }
                else
                {
                    ((DSP.Models.ChanelsModel)list.Items[i]).Visible = Visibility.Collapsed;
                }
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetWidth();
        }

    }
}
