/*
 * Hosts the detail pages of one output channel of the DSP device at _ip: a column of radio buttons
 * in grid_menu and a content area that shows one page at a time (EQ, GEQ, delay, crossover,
 * limiter or output settings). ChannelMessageRefresh reads the channel's module list from
 * DSPParamConfigCollection, creates each kind of page at most once, and reorders the shared
 * OutputDetailViewList so that a page's position matches its menu row. ModelRefresh then binds
 * each menu button's switch state to that module's view-model. Checking a button shows the page at
 * the same index and records that index for every channel. Message-manager events rebuild the view
 * on channel changes and parameter loads, mouse handlers drag or wheel the hosting list sideways,
 * and Ctrl+C/Ctrl+V are passed on to the page being shown.
 */
using DSP.Config;
using DSP.Protocol;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Net;
using DSP.Theme.Controls;
using DSP.Models;
using DSP.Common;
using System.Collections.ObjectModel;

namespace DSP.View.CollectionView
{
    using DSP.View.SimpleView;
    /// <summary>
    /// OutputDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class OutputDetailView : UserControl
    {
        /// <summary>
        /// The constructor does not create this; the first ChannelMessageRefresh does. It holds the
        /// page list and the remembered menu index for each channel.
        /// </summary>
        OutputDetailViewModel _viewModel;
        /// <summary>
        /// Drag-to-scroll state: _mouseDown gates PreviewMouseMove, _x is the last pointer X in
        /// this control's coordinates, and _draggedControl is the element that took mouse capture
        /// on press.
        /// </summary>
        bool _mouseDown = false;
        int _x = 0;
        UIElement _draggedControl;
        /// <summary>
        /// There is one page instance per kind. Each is built the first time a channel lists that
        /// module, then reused for later channels by changing its DspIndex and moving it within
        /// OutputDetailViewList.
        /// </summary>
        OutXOver _xOverContent;
        OutEQ _eqContent;
        Delay _delayContent;
        OutLimiter _limiterContent;
        OutputSetting _outputSetting;
        GEQ _gEQContent;

        /// <summary>
        /// A pending navigation target that ScrollInto sets; it is consumed once, the next time the
        /// view becomes visible.
        /// </summary>
        EnumDspType _enumType;
        bool _isSet = false;
        IPAddress _ip;
        /// <summary>
        /// Buttons in grid_menu row order. A button's position in this list is used directly as the
        /// page index in OutputDetailViewList.
        /// </summary>
        List<MyRadioButton> _menuList;
        public OutputDetailView(IPAddress devIP)
        {
            // Order matters here. SetMenu creates _viewModel through ChannelMessageRefresh, so the
            // DataContext can only be assigned after it; swapping those two lines would leave the
            // DataContext null.
            _mouseDown = false;
            _x = 0;
            _menuList = new List<MyRadioButton>();
            _ip = devIP;
            InitializeComponent();
            MessageBind();
            SetMenu();
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Collapses the title of each page built so far and skips kinds never created. It runs
        /// after every rebuild.
        /// </summary>
        void HideAllTitle()
        {
            if (_xOverContent != null)
                _xOverContent.TitleVisibility = Visibility.Collapsed;
            if (_eqContent != null)
                _eqContent.TitleVisibility = Visibility.Collapsed;
            if (_delayContent != null)
                _delayContent.TitleVisibility = Visibility.Collapsed;
            if (_limiterContent != null)
                _limiterContent.TitleVisibility = Visibility.Collapsed;
            if (_outputSetting != null)
                _outputSetting.TitleVisibility = Visibility.Collapsed;
            if (_gEQContent != null)
                _gEQContent.TitleVisibility = Visibility.Collapsed;
        }

        private void SetScrollViewer(object sender, MouseWheelEventArgs e)
        {
            // The sender must be an ItemsControl; any other sender makes this cast throw
            // InvalidCastException.
            var itemsControl = (ItemsControl)sender;
            //ItemsControl配下のScrollViewerを探す
            var scrollViewer = Lib.FindVisualChild<ScrollViewer>(itemsControl);
            if (scrollViewer != null)
            {
                var delta = e.Delta;
                // A positive delta (wheel up) steps one line left and a negative one steps right;
                // a zero delta does neither.
                if (delta > 0)
                {
                    scrollViewer.LineLeft();
                }
                if (delta < 0)
                {
                    scrollViewer.LineRight();
                }

                // Pins the vertical offset at the top, so the wheel only ever moves the list
                // sideways.
                scrollViewer.ScrollToTop();
            }

            // This notification is raised even when no ScrollViewer was found.
            HelperCollection.DicMsgManager[_ip].RaiseOutputDetailViewMouseHeeled();
        }

        private void ScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseDown)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (_draggedControl != null)
                    {
                        // Elements whose runtime type has one of these simple names keep the drag
                        // for themselves, so the list does not scroll under them. The check
                        // compares names only, so a subclass with another name is not excluded.
                        if (_draggedControl.GetType().Name != "CurveView"
                            && _draggedControl.GetType().Name != "SpeedView"
                            && _draggedControl.GetType().Name != "PositionView"
                            && _draggedControl.GetType().Name != "Dsp"
                            && _draggedControl.GetType().Name != "SpectrumAnalyzer"
                            && _draggedControl.GetType().Name != "PhaseAnalyzer"
                            && _draggedControl.GetType().Name != "Image"
                            && _draggedControl.GetType().Name != "VideoBox"
                            && _draggedControl.GetType().Name != "ImageAssembly")
                        {
                            var itemsControl = (ItemsControl)sender;
                            //ItemsControl配下のScrollViewerを探す
                            var scrollViewer = Lib.FindVisualChild<ScrollViewer>(itemsControl);
                            if (scrollViewer != null)
                            {
                                var x = (int)e.MouseDevice.GetPosition(this).X;
                                // The list follows the pointer. With a press at X=200 and a move
                                // to X=170, offsetX is -30 and the horizontal offset grows by 30.
                                var offsetX = x - _x;

                                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - offsetX);
                                scrollViewer.ScrollToTop();
                                // Storing the new X makes every move scroll by the step since the
                                // last event, not by the distance since the press.
                                _x = x;
                            }
                        }
                    }
                }
            }
        }

        private void ScrollViewer_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DirectlyOver can be a non-UIElement such as a ContentElement. The cast then yields
            // null and no drag starts.
            _draggedControl = Mouse.DirectlyOver as UIElement;
            if (_draggedControl != null)
            {
                _mouseDown = true;
                _x = (int)e.MouseDevice.GetPosition(this).X;
                // Capturing the mouse on the pressed element keeps move and up events arriving
                // while the pointer leaves it during a drag.
                _draggedControl.CaptureMouse();
            }
        }

        private void ScrollViewer_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // _draggedControl is kept after release; the move handler ignores it because
            // _mouseDown is now false.
            _mouseDown = false;
            if (_draggedControl != null)
            {
                _draggedControl.ReleaseMouseCapture();
            }
        }
        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void ChangeContent(int index)
        {
            // The index is a menu position and must be valid in OutputDetailViewList, because the
            // indexer throws on -1 or any value past the end.
            detailContent.Content = _viewModel.OutputDetailViewList[index];
            // Every channel's entry is overwritten, not only the current one. The chosen tab
            // therefore carries over: picking menu 2 on one channel also checks menu 2 after
            // switching to another.
            for (int i = 0; i < _viewModel.CheckMenuIndexs.Length; i++)
            {
                _viewModel.CheckMenuIndexs[i] = index;
            }

        }

        //开放给singlewindowview的copy方法，转发给子view
        public void OnCopy()
        {
            // Only BaseView pages take part in copy; other content is ignored. OnPaste below works
            // the same way.
            if (detailContent.Content is BaseView v)
            {
                v.OnCopy();
            }
        }

        //开放给singlewindowview的paste方法，转发给子view
        public void OnPaste()
        {
            if (detailContent.Content is BaseView v)
            {
                v.OnPaste();
            }
        }

        private void OutputDetailView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Clamps a stale channel index before it is used. For example, with TOTALOUTPUTNUM
                // 4 and a current index of 5, the index is reset to 0.
                if (DSPParamConfigCollection.DicDSPParamConfig[_ip].TOTALOUTPUTNUM <= ParamManagerCollection.DicParamManager[_ip].CurrentOutputChanIndex)
                {
                    ParamManagerCollection.DicParamManager[_ip].CurrentOutputChanIndex = 0;
                }
                ChannelMessageRefresh(ParamManagerCollection.DicParamManager[_ip].CurrentOutputChanIndex);
                tb_ChanName.DataContext = OutputViewModel.OutputModel(_ip).ChanOutputList[ParamManagerCollection.DicParamManager[_ip].CurrentOutputChanIndex];

                //如果uc之前没有被加载过，则在第一次加载完成时，显示被导航过来的那个界面
                if (_isSet && (bool)e.NewValue)
                {
                    // If _enumType matches no case, index stays 0 and the first menu item is
                    // checked.
                    int index = 0;
                    switch (_enumType)
                    {
                        case EnumDspType.OUTPUTSETTING:
                            index = _viewModel.OutputDetailViewList.IndexOf(_outputSetting);
                            break;
                        case EnumDspType.DSP_LIMITER:
                        case EnumDspType.DSP_PEQ:
                        case EnumDspType.DSP_SPK:
                            index = _viewModel.OutputDetailViewList.IndexOf(_eqContent);
                            break;
                        case EnumDspType.DSP_XOVER2:
                            index = _viewModel.OutputDetailViewList.IndexOf(_xOverContent);
                            break;
                        case EnumDspType.DSP_DELAY:
                            index = _viewModel.OutputDetailViewList.IndexOf(_delayContent);
                            break;
                        case EnumDspType.OUTLIMITER:
                            index = _viewModel.OutputDetailViewList.IndexOf(_limiterContent);
                            break;
                        case EnumDspType.DSP_GEQ2:
                        case EnumDspType.DSP_GEQ2STEP1:
                        case EnumDspType.DSP_GEQ:
                            index = _viewModel.OutputDetailViewList.IndexOf(_gEQContent);
                            break;
                    }
                    // The page index doubles as the menu index. This holds only while pages were
                    // inserted or moved to the same row as their menu item in
                    // ChannelMessageRefresh. A page never created gives -1 and checks nothing.
                    if (index >= 0)
                        _menuList[index].IsChecked = true;
                    // Clearing the flag makes a navigation request from ScrollInto apply only on
                    // the first time the view is shown after it.
                    _isSet = false;
                }
            }

        }
        //如果将uc加载和删除的话，会导致ChanIndex重置。
        //可以成功加载所有的内容，字典里面所有的ViewList成功加载
        void ChannelMessageRefresh(int Index)
        {
            if (_viewModel == null)
            {
                // Created only once; later calls reuse the same page collection, so pages persist
                // across channel switches.
                _viewModel = new OutputDetailViewModel(_ip);
                _viewModel.OutputDetailViewList = new ObservableCollection<BaseView>();
            }
            int checkMenuIndex;
            if (DSPParamConfigCollection.DicModuleConfig.ContainsKey(_ip))
            {
                var valueConfig = DSPParamConfigCollection.DicModuleConfig[_ip];
                // The menu is rebuilt from scratch each time, but the pages are not. Pages of
                // kinds the new channel lacks stay in OutputDetailViewList, after the ones that
                // are reordered below.
                grid_menu.Children.Clear();
                _menuList.Clear();
                int row = 0;
                // col is the EQ layout value and spCol the GEQ section count, each chosen per
                // module type below. n counts automixer entries, which get neither page nor menu
                // row.
                int col = 8;
                int spCol = 31;
                int n = 0;
                // With a channel index beyond the configured list, the method returns with an
                // empty menu. ModelRefresh and the menu re-check below are then skipped.
                if (valueConfig.ListOutputDspModel.Count <= Index)
                {
                    return;
                }
                // row advances once for each listed module except automixers, so each page is
                // inserted or moved to the row its menu button will take.
                foreach (var item in valueConfig.ListOutputDspModel[Index])
                {
                    switch (item.DspType)
                    {
                        case EnumDspType.DSP_LIMITER:
                        case EnumDspType.DSP_PEQ:
                        case EnumDspType.DSP_SPK:
                            {
                                // col only reaches OutEQ when the page is first constructed; the
                                // existing-page branch updates DspIndex alone.
                                if (item.DspType == EnumDspType.DSP_LIMITER)
                                {
                                    col = 5;
                                }
                                else if (item.DspType == EnumDspType.DSP_PEQ)
                                {
                                    col = 8;
                                }
                                else if (item.DspType == EnumDspType.DSP_SPK)
                                {
                                    col = 12;
                                }
                                if (_eqContent == null)
                                {
                                    _eqContent = new OutEQ(_ip, item.DspIndex, col);
                                    _viewModel.OutputDetailViewList.Insert(row, _eqContent);
                                }
                                else
                                {
                                    _eqContent.DspIndex = item.DspIndex;
                                    var index = _viewModel.OutputDetailViewList.IndexOf(_eqContent);
                                    // Moving the reused page to row keeps the page order equal to
                                    // this channel's menu order.
                                    _viewModel.OutputDetailViewList.Move(index, row);
                                }
                                break;
                            }
                        case EnumDspType.DSP_GEQ2:
                        case EnumDspType.DSP_GEQ2STEP1:
                        case EnumDspType.DSP_GEQ:
                            {
                                // DSP_GEQ2STEP1 gives 10 sections, DSP_GEQ2 gives 15 and DSP_GEQ
                                // gives 31. The value is applied through NSection when the page
                                // already exists.
                                if (item.DspType == EnumDspType.DSP_GEQ2STEP1)
                                {
                                    spCol = 10;
                                }
                                else if (item.DspType == EnumDspType.DSP_GEQ2)
                                {
                                    spCol = 15;
                                }
                                else if (item.DspType == EnumDspType.DSP_GEQ)
                                {
                                    spCol = 31;
                                }
                                if (_gEQContent == null)
                                {
                                    _gEQContent = new GEQ(_ip, item.DspIndex, spCol, ChanType.OUTPUT);
                                    _viewModel.OutputDetailViewList.Insert(row, _gEQContent);
                                }
                                else
                                {
                                    _gEQContent.NSection = spCol;
                                    _gEQContent.DspIndex = item.DspIndex;
                                    var index = _viewModel.OutputDetailViewList.IndexOf(_gEQContent);
                                    _viewModel.OutputDetailViewList.Move(index, row);
                                }
                                break;
                            }
                        case EnumDspType.DSP_DELAY:
                            {
                                if (_delayContent == null)
                                {
                                    _delayContent = new Delay(_ip, item.DspIndex, ChanType.OUTPUT);
                                    _viewModel.OutputDetailViewList.Insert(row, _delayContent);
                                }
                                else
                                {
                                    _delayContent.DspIndex = item.DspIndex;
                                    var index = _viewModel.OutputDetailViewList.IndexOf(_delayContent);
                                    _viewModel.OutputDetailViewList.Move(index, row);
                                }
                                break;
                            }
                        case EnumDspType.DSP_XOVER2:
                            {
                                if (_xOverContent == null)
                                {
                                    _xOverContent = new OutXOver(_ip, item.DspIndex);
                                    _viewModel.OutputDetailViewList.Insert(row, _xOverContent);
                                }
                                else
                                {
                                    _xOverContent.DspIndex = item.DspIndex;
                                    var index = _viewModel.OutputDetailViewList.IndexOf(_xOverContent);
                                    _viewModel.OutputDetailViewList.Move(index, row);
                                }
                                break;
                            }
                        case EnumDspType.OUTLIMITER:
                            {
                                if (_limiterContent == null)
                                {
                                    _limiterContent = new OutLimiter(_ip, item.DspIndex);
                                    _viewModel.OutputDetailViewList.Insert(row, _limiterContent);
                                }
                                else
                                {
                                    _limiterContent.DspIndex = item.DspIndex;
                                    var index = _viewModel.OutputDetailViewList.IndexOf(_limiterContent);
                                    _viewModel.OutputDetailViewList.Move(index, row);
                                }
                                break;
                            }
                        case EnumDspType.DSP_AUTOMIXER:
                            {
                                // continue skips AddMenuItem and row++, so an automixer takes no
                                // menu row and no page slot.
                                n++;
                                continue;
                            }
                        // An unlisted type breaks out of the switch and still gets a menu row at
                        // this row, but no page is inserted for it.
                        default:
                            break;
                    }

                    AddMenuItem(item.DspType, row);
                    row++;
                }

                //如果通道有系统设置界面，则新建或显示
                if (_outputSetting == null)
                {
                    _outputSetting = new OutputSetting(_ip);
                    _viewModel.OutputDetailViewList.Add(_outputSetting);
                }
                else
                {
                    _outputSetting.Visibility = Visibility.Visible;
                }
                // The settings page is placed at 4 - n, and this equals its menu row only when the
                // channel lists four modules in all. For example, four entries with one automixer
                // give row 3 and position 3.
                int index1 = _viewModel.OutputDetailViewList.IndexOf(_outputSetting);
                if (index1 != (4 - n))
                    _viewModel.OutputDetailViewList.Move(index1, (4 - n));

                // The settings button is always last in the menu, after every module row.
                AddMenuItem(EnumDspType.OUTPUTSETTING, row);
            }

            // ModelRefresh binds against CurrentOutputChanIndex rather than Index; the two agree
            // when a handler passes the current channel.
            ModelRefresh();
            HideAllTitle();

            // Re-checking the remembered button runs the Checked handler attached in AddMenuItem.
            // That handler shows the matching page and redraws the neighbours' pressed edges. An
            // out-of-range value checks nothing.
            checkMenuIndex = _viewModel.CheckMenuIndexs[Index];
            if (checkMenuIndex >= 0 && checkMenuIndex < _menuList.Count)
                _menuList[checkMenuIndex].IsChecked = true;
        }

        /// <summary>
        /// Builds one menu button labelled from a resource key, tags it with its module type for
        /// ModelRefresh, and places it in grid row children of grid_menu.
        /// </summary>
        void AddMenuItem(EnumDspType enumType, int children)
        {
            MyRadioButton menuItem = new MyRadioButton();
            menuItem.Style = (Style)TryFindResource("MyRadioButton");
            switch (enumType)
            {
                case EnumDspType.OUTPUTSETTING:
                    // Each label key must resolve, because ToString is called directly on the
                    // TryFindResource result. The settings button hides its on/off switch, since
                    // it has no module to bypass.
                    menuItem.Content = TryFindResource("CoChanOutSetting").ToString();
                    menuItem.IsSwitchOnVisibility = Visibility.Collapsed;
                    break;
                case EnumDspType.DSP_LIMITER:
                case EnumDspType.DSP_PEQ:
                case EnumDspType.DSP_SPK:
                    menuItem.Content = TryFindResource("CoChanOutEQ").ToString();
                    break;
                case EnumDspType.DSP_XOVER2:
                    menuItem.Content = TryFindResource("CoChanOutXover").ToString();
                    break;
                case EnumDspType.DSP_DELAY:
                    menuItem.Content = TryFindResource("CoChanIpDelay").ToString();
                    break;
                case EnumDspType.OUTLIMITER:
                    menuItem.Content = TryFindResource("Limiter").ToString();
                    break;
                case EnumDspType.DSP_GEQ2:
                case EnumDspType.DSP_GEQ2STEP1:
                case EnumDspType.DSP_GEQ:
                    menuItem.Content = TryFindResource("CoChanOutGEQ").ToString();
                    break;
                // Other types get a button with no label text.
                default:
                    break;
            }
            menuItem.Tag = enumType;
            // Removing the handler before adding it keeps at most one subscription even if the
            // same button is passed through here again.
            menuItem.Checked -= MenuToggleButton_Checked;
            menuItem.Checked += MenuToggleButton_Checked;
            grid_menu.Children.Add(menuItem);
            // The grid row and the position in _menuList are both the order of creation, which
            // keeps menu index, grid row and page index aligned.
            Grid.SetRow(menuItem, children);
            _menuList.Add(menuItem);
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var item = sender as MyRadioButton;
            // Passing false clears the pressed-edge flags around this button.
            RadioButton_ButtonGroup(item, false);
        }

        private void MenuToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            var item = sender as MyRadioButton;

            // List IndexOf returns -1 for a null item, so this lookup is safe before the null
            // check.
            var index = _menuList.IndexOf(item);
            if (item != null)
            {
                RadioButton_ButtonGroup(item, true);
                ChangeContent(index);
            }
        }

        //根据色块控件和是否按下去判断色块弧度的变化
        private void RadioButton_ButtonGroup(MyRadioButton radiobutton, bool isSectionPressed)
        {
            if (radiobutton != null)
            {
                int index = _menuList.IndexOf(radiobutton);
                if (index == -1)
                {
                    return;
                }
                // Flags the neighbours whose rounded edge touches the pressed button. With three
                // buttons and the middle one pressed, button 0 gets IsNextPressed and button 2
                // gets IsPrePressed. The first button sets IsPrePressed on itself and its next
                // neighbour, and the last sets IsNextPressed on itself and its previous one. A
                // single button takes the first branch.
                if (index == 0)
                {
                    _menuList[index].IsPrePressed = isSectionPressed;
                    if (_menuList.Count > 1)
                    {
                        _menuList[index + 1].IsPrePressed = isSectionPressed;
                    }
                }
                else if (index == _menuList.Count - 1)
                {
                    _menuList[index].IsNextPressed = isSectionPressed;
                    _menuList[index - 1].IsNextPressed = isSectionPressed;
                }
                else
                {
                    _menuList[index - 1].IsNextPressed = isSectionPressed;
                    _menuList[index + 1].IsPrePressed = isSectionPressed;
                }
            }
        }
        //使开始时单选按钮的按下变色与实际一致
        void SetMenu()
        {
            // Builds the initial menu and pages from channel 0. As a side effect it creates
            // _viewModel, which the constructor needs straight afterwards.
            int index = 0;
            if (ParamManagerCollection.DicParamManager.ContainsKey(_ip))
            {
                index = ParamManagerCollection.DicParamManager[_ip].CurrentOutputChanIndex;
            }
            ChannelMessageRefresh(0);
        }
        //切换uc之后，直接跳转到相应的效果界面
        public void ScrollInto(EnumDspType paramType)
        {
            // Only records the target. The jump happens in OutputDetailView_IsVisibleChanged, so
            // it takes effect the next time the view turns visible, not while it is already shown.
            _enumType = paramType;
            _isSet = true;
        }
        #region Value Changed-Event Handle

        void MessageBind()
        {
            // All three subscriptions are on the message manager for this device's IP; the
            // dictionary lookup throws if that IP has no entry.
            HelperCollection.DicMsgManager[_ip].CurrentOutputChanChanged += MessageProcess_CurrentOutChanChanged;
            HelperCollection.DicMsgManager[_ip].TopParamSetted += MessageProcess_TopParamSetted;
            HelperCollection.DicMsgManager[_ip].ClearOutputModule += OutputDetailView_ClearOutputModule;
        }

        void OutputDetailView_ClearOutputModule(object sender, ClearModuleEventArgs e)
        {
            // Sends that channel back to the first menu item the next time it is rebuilt; a
            // channel index outside the array is ignored.
            if (e.ChanIndex < _viewModel.CheckMenuIndexs.Count())
                _viewModel.CheckMenuIndexs[e.ChanIndex] = 0;
        }

        private void MessageProcess_TopParamSetted(object sender, NetEventArgs e)
        {
            // Reloaded parameters may change the module list, so the current channel's menu and
            // pages are rebuilt.
            ChannelMessageRefresh(ParamManagerCollection.DicParamManager[_ip].CurrentOutputChanIndex);
        }

        void MessageProcess_CurrentOutChanChanged(object sender, EventArgs e)
        {
            ChannelMessageRefresh(ParamManagerCollection.DicParamManager[_ip].CurrentOutputChanIndex);
            // The channel name box follows the newly selected channel's model.
            tb_ChanName.DataContext = OutputViewModel.OutputModel(_ip).ChanOutputList[ParamManagerCollection.DicParamManager[_ip].CurrentOutputChanIndex];
            ModelRefresh();
        }

        /// <summary>
        /// 使每个UserControl中绑定的是正确的数据
        /// </summary>
        void ModelRefresh()
        {
            // For each module button, the view-model factory is looked up by device IP and
            // DspIndex. The first module of the button's type in the current channel supplies that
            // DspIndex.
            var valueConfig = DSPParamConfigCollection.DicModuleConfig[_ip];
            int index = ParamManagerCollection.DicParamManager[_ip].CurrentOutputChanIndex;
            for (int i = 0; i < _menuList.Count; i++)
            {
                var item = _menuList[i];
                if ((EnumDspType)item.Tag == EnumDspType.OUTPUTSETTING)
                {
                    continue;
                }
                int DspIndex = -1;
                if (valueConfig.ListOutputDspModel[index].FirstOrDefault(a => a.DspType == (EnumDspType)item.Tag) != null)
                {
                    DspIndex = valueConfig.ListOutputDspModel[index].FirstOrDefault(a => a.DspType == (EnumDspType)item.Tag).DspIndex;
                }
                // The first module button without a matching module stops the loop with return, so
                // any buttons after it keep their earlier bindings.
                if (DspIndex == -1)
                {
                    return;
                }
                switch ((EnumDspType)item.Tag)
                {
                    case EnumDspType.DSP_LIMITER:
                    case EnumDspType.DSP_PEQ:
                    case EnumDspType.DSP_SPK:
                        item.DataContext = OutEQViewModel.EQModel(_ip, DspIndex);
                        // EQ and crossover buttons bind their switch to IsSwitchOn, while delay,
                        // limiter and GEQ buttons bind to TBypass.
                        BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsSwitchOn"));
                        break;
                    case EnumDspType.DSP_XOVER2:
                        item.DataContext = OutXOverViewModel.XOverModel(_ip, DspIndex);
                        BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsSwitchOn"));
                        break;
                    case EnumDspType.DSP_DELAY:
                        item.DataContext = DelayViewModel.DelayModel(_ip, DspIndex);
                        BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("TBypass"));
                        break;
                    case EnumDspType.OUTLIMITER:
                        item.DataContext = OutLimiterViewModel.LimiterModel(_ip, DspIndex);
                        BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("TBypass"));
                        break;
                    case EnumDspType.DSP_GEQ2:
                    case EnumDspType.DSP_GEQ2STEP1:
                    case EnumDspType.DSP_GEQ:
                        item.DataContext = GEQViewModel.GEQModel(_ip, DspIndex);
                        BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("TBypass"));
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Key Extention Methods

        /// <summary>
        /// Ctrl+C and Ctrl+V go to the shown page. The masks also match when Shift or Alt is held
        /// too, and e.Handled is left unset, so the key keeps routing.
        /// </summary>
        private void CtrlCAndV(object sender, KeyEventArgs e)
        {
            //KeyDown在ScrollViewer中会bubble，进而导致在此处也会触发快捷键event
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.C)
            {
                if (detailContent.Content is BaseView v)
                {
                    v.OnCopy();
                }
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.V)
            {
                if (detailContent.Content is BaseView v)
                {
                    v.OnPaste();
                }
            }
        }


        #endregion

    }
}
