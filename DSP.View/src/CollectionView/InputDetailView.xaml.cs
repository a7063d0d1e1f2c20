/*
 * Shows the DSP processing pages of one input channel of a networked device, keyed by IP address,
 * with a radio-button menu for choosing among them. GetParamDetailForChan walks the channel's
 * configured module list. For each module it places one reused page into the view model's page
 * list and one button into grid_menu, in the same order, so a button's position in ListRadioBtns
 * is its page's position in the list, and checking a button shows that page. The device's message
 * manager triggers a rebuild when the channel or parameters change, and the visibility handler
 * rebuilds when the control becomes visible and applies any ScrollInto request. A second,
 * parameterless constructor instead swaps four fixed pages on the global ModuleChanged event.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using DSP.Theme.Controls;
using DSP.View.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DSP.View.CollectionView
{
    using DSP.View.SimpleView;
    /// <summary>
    /// InputDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class InputDetailView : UserControl
    {
        /// <summary>
        /// Holds the page list and the per-channel remembered menu positions. It is created lazily
        /// on the first GetParamDetailForChan call, which the device constructor reaches through
        /// SetRadioChecked before assigning it as DataContext.
        /// </summary>
        private InputDetailViewModel _inputDetailViewModel = null;
        /// <summary>
        /// Each of these fields holds one page per module kind. The page is created on first need
        /// and then reused for every channel; a later rebuild only retargets its DspIndex, and its
        /// section count where one applies, and moves it to its new menu position.
        /// </summary>
        private InputSource sourceVM = null;
        private InCompress compressVM = null;
        private InPEQ InPEQVM = null;
        private InExpander expanderVM = null;
        private Ducker duckerVM = null;
        private Gate gateVM = null;
        private SPL splVM = null;
        private AFC afcVM = null;
        private GEQ geqVM = null;
        private InAGC agcVM = null;
        private Delay delayVM = null;

        /// <summary>
        /// Key into the device-keyed collections (message managers, parameter managers, module
        /// configs and parameter configs) read throughout this class.
        /// </summary>
        private IPAddress devIP;
        /// <summary>
        /// Module kind requested through ScrollInto; it is read only while isScrollInto is true.
        /// </summary>
        private EnumDspType paramType;
        /// <summary>
        /// Menu buttons in display order; button i selects page i of the view model's page list.
        /// </summary>
        private List<MyRadioButton> ListRadioBtns;
        /// <summary>
        /// Set by ScrollInto and cleared once the visibility handler has acted on the request, so
        /// each request is applied at most once.
        /// </summary>
        private bool isScrollInto = false;

        /////////////////////////////////////////
        //style
        private Style rbStyle = null;
        /// <summary>
        /// Menu labels read from resources once at construction; CreateRadioButton copies them onto
        /// each new button.
        /// </summary>
        private string inputSourceContent;
        private string compressContent;
        private string peqContent;
        private string expanderContent;
        private string aflContent;
        private string agcContent;
        private string duckerContent;
        private string splContent;
        private string geqContent;
        private string delayContent;
        private string gateContent;
        /////////////////////////////////////////

        public InputDetailView(IPAddress devIP)
        {
            // The list must exist before SetRadioChecked creates buttons into it.
            ListRadioBtns = new List<MyRadioButton>();
            this.devIP = devIP;
            InitializeComponent();
            // Style and labels must be loaded before SetRadioChecked builds the menu, since
            // CreateRadioButton reads them.
            GetRacourceString();
            this.SetStyle();

            // Subscriptions look up the message manager by devIP, so they come after it is
            // assigned.
            RegisterEvent();
            // Builds the view model, pages and menu for the current channel; the view model exists
            // only after this call, which is why DataContext is assigned last.
            SetRadioChecked();

            this.DataContext = _inputDetailViewModel;
        }

        /// <summary>
        /// 麦克风程序（DSP.Main）的模块页，不对应矩阵设备：随主窗口的模块按钮（MsgManager.ModuleChanged）
        /// 切换页面：分频器、EQ、压缩器、反馈抑制各一页（NMC100 下）
        /// </summary>
        public InputDetailView()
        {
            InitializeComponent();
            // This instance has no device address, so the visibility handler, which indexes device
            // collections by devIP, is detached.
            this.IsVisibleChanged -= UserControl_IsVisibleChanged;
            // The four pages are built once here and reused on every switch instead of being
            // recreated.
            Dictionary<DSP.Protocol.PreviewParamType, BaseView> pages = new Dictionary<DSP.Protocol.PreviewParamType, BaseView>
            {
                { DSP.Protocol.PreviewParamType.XOVER, new NMC100.PoEXOver() },
                { DSP.Protocol.PreviewParamType.EQ, new NMC100.PoEPEQ() },
                { DSP.Protocol.PreviewParamType.COMPRESS, new NMC100.PoECompress() },
                { DSP.Protocol.PreviewParamType.AFC, new NMC100.PoEAFC() },
            };
            // The event payload is cast to PreviewParamType and looked up; a kind with no page
            // clears the content area to null.
            MsgManager.ModuleChanged += (s, e) =>
                this.detailContent.Content = pages.TryGetValue((DSP.Protocol.PreviewParamType)e.obj, out BaseView page) ? page : null;
        }

        private void SetStyle()
        {
        }
        /// <summary>
        /// 模块菜单选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The button's position in ListRadioBtns is also the position of the page to show,
            // because buttons and pages are laid out in the same order.
            MyRadioButton radio = sender as MyRadioButton;
            int index = ListRadioBtns.IndexOf(radio);
            // A sender that is not a MyRadioButton is ignored.
            if (radio != null)
            {
                ChangeDetailContent(index);
            }
        }
        /// <summary>
        /// 菜单匹配
        /// </summary>
        private void SetRadioChecked()
        {
            // Falls back to channel 0 when the device has no parameter manager.
            int index = 0;
            if (ParamManagerCollection.DicParamManager.ContainsKey(devIP))
                index = ParamManagerCollection.DicParamManager[devIP].CurrentInputChanIndex;
            GetParamDetailForChan(index);

        }

        /// <summary>
        /// Collapses the title bar of every page created so far. It runs at the end of each
        /// rebuild, so pages created during that rebuild are included.
        /// </summary>
        private void SetDetailVisibility()
        {
            if (sourceVM != null)
                sourceVM.TitleVisibility = Visibility.Collapsed;
            if (compressVM != null)
                compressVM.TitleVisibility = Visibility.Collapsed;

            if (InPEQVM != null)
                InPEQVM.TitleVisibility = Visibility.Collapsed;

            if (expanderVM != null)
                expanderVM.TitleVisibility = Visibility.Collapsed;
            if (duckerVM != null)
                duckerVM.TitleVisibility = Visibility.Collapsed;
            if (gateVM != null)
                gateVM.TitleVisibility = Visibility.Collapsed;
            if (splVM != null)
                splVM.TitleVisibility = Visibility.Collapsed;

            if (afcVM != null)
                afcVM.TitleVisibility = Visibility.Collapsed;
            if (geqVM != null)
                geqVM.TitleVisibility = Visibility.Collapsed;
            if (agcVM != null)
                agcVM.TitleVisibility = Visibility.Collapsed;
            if (delayVM != null)
                delayVM.TitleVisibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Attached to each AFC page's Copyed event when that page is created; the body takes no
        /// action.
        /// </summary>
        private void CopyExecuted(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Only records the request. The matching button is checked on the next change to visible
        /// in UserControl_IsVisibleChanged, after the menu has been rebuilt for the current
        /// channel.
        /// </summary>
        public void ScrollInto(EnumDspType paramType)
        {
            this.paramType = paramType;
            isScrollInto = true;
        }

        #region method

        /// <summary>
        /// 监听通讯
        /// </summary>
        private void RegisterEvent()
        {
            // Channel switches, parameter pushes and module clears from this device are routed
            // into the handlers below.
            DSP.Protocol.HelperCollection.DicMsgManager[this.devIP].CurrentInputChanChanged += Input_Channel_Changed;
            DSP.Protocol.HelperCollection.DicMsgManager[this.devIP].TopParamSetted += Input_ParamSetted;
            DSP.Protocol.HelperCollection.DicMsgManager[this.devIP].ClearInputModule += DetailView_ClearModule;
        }
        /// <summary>
        /// 清除后监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DetailView_ClearModule(object sender, ClearModuleEventArgs e)
        {
            // Resets the cleared channel's remembered menu position to 0, the input-source button;
            // a channel index outside the array is ignored.
            if (e.ChanIndex < _inputDetailViewModel.CheckMenuIndexs.Count())
            {
                _inputDetailViewModel.CheckMenuIndexs[e.ChanIndex] = 0;
            }
        }

        private void Input_ParamSetted(object sender, NetEventArgs e)
        {
            // Rebuilds for the current channel on every parameter push, whether or not the control
            // is visible, so page order and DspIndex follow the device's configuration.
            GetParamDetailForChan(ParamManagerCollection.DicParamManager[this.devIP].CurrentInputChanIndex);
        }

        private void Input_Channel_Changed(object sender, EventArgs e)
        {
            // While hidden, channel changes are ignored; the visibility handler rebuilds anyway
            // when the control is shown again.
            if (this.Visibility == Visibility.Visible)
            {
                GetParamDetailForChan(ParamManagerCollection.DicParamManager[this.devIP].CurrentInputChanIndex);
                // Rebinds the channel-name text to the newly selected input channel's model.
                this.tb_ChanName.DataContext = InputViewModel.InputModel(devIP).ChanInputList[ParamManagerCollection.DicParamManager[this.devIP].CurrentInputChanIndex];
                // Rebinds the switch indicators for the new channel's module instances.
                this.SetMenuChecked();
            }
        }
        /// <summary>
        /// 获取前级模块
        /// </summary>
        /// <param name="chanIndex"></param>
        private void GetParamDetailForChan(int chanIndex = 0)
        {
            // The first call creates the view model with an empty page list.
            if (_inputDetailViewModel == null)
            {
                _inputDetailViewModel = new InputDetailViewModel(this.devIP);
                _inputDetailViewModel.InputDetailViewList = new System.Collections.ObjectModel.ObservableCollection<BaseView>();
            }
            // The input-source page is always at position 0 of the list: it is added first, the
            // loop below inserts and moves only at positions 1 and up, and it is never removed.
            if (sourceVM == null)
            {
                sourceVM = new InputSource(devIP);
                _inputDetailViewModel.InputDetailViewList.Add(sourceVM);
            }
            else
            {
                // A reused source page is made visible again.
                sourceVM.Visibility = Visibility.Visible;
            }

            // Without a module config for the device, the menu and page order stay as they were,
            // and only the binding, title and checking steps below run.
            if (DSPParamConfigCollection.DicModuleConfig.ContainsKey(this.devIP))
            {
                DspModuleConfig dspModuleConfig = DSPParamConfigCollection.DicModuleConfig[this.devIP];
                // The whole menu is rebuilt on each call. New buttons start unchecked, so the
                // final IsChecked assignment raises Checked and shows a page.
                this.grid_menu.Children.Clear();
                this.ListRadioBtns.Clear();
                this.CreateRadioButton(EnumDspType.INPUTSOURCE, 0);
                // index is the next shared menu/page position; position 0 is taken by the input
                // source.
                int index = 1;

                // Section counts passed to the PEQ and GEQ pages; each is replaced by the value
                // for the module variant actually found.
                int gatePEQdefaultsection = 8, geqdefaultsection = 31;
                // Walks the channel's modules in configured order, placing each kind's shared page
                // at index. With each kind appearing once, positions 0 to index-1 then hold
                // exactly this channel's pages in menu order. Pages of kinds absent from this
                // channel are pushed behind them and have no button.
                foreach (DspModule dspinfo in dspModuleConfig.ListInputDspModel[chanIndex])
                {

                    switch (dspinfo.DspType)
                    {
                        case EnumDspType.INPUT_COMPRESS:


                            // A new page is inserted at index, shifting later pages back by one.
                            if (compressVM == null)
                            {
                                compressVM = new InCompress(devIP, dspinfo.DspIndex);
                                _inputDetailViewModel.InputDetailViewList.Insert(index, compressVM);
                            }
                            else
                            {
                                // An existing page is retargeted to this channel's DSP block and
                                // moved from wherever the previous channel left it.
                                compressVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(compressVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;
                        case EnumDspType.INPUT_DELAY:

                            if (delayVM == null)
                            {
                                delayVM = new Delay(devIP, dspinfo.DspIndex, ChanType.INPUT);
                                _inputDetailViewModel.InputDetailViewList.Insert(index, delayVM);
                            }
                            else
                            {
                                delayVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(delayVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;
                        case EnumDspType.INPUT_PEQ:
                        case EnumDspType.INPUT_PEQ_HPF:
                        case EnumDspType.INPUT_PEQ_LPF:
                            // Section count by filter variant: plain PEQ 5, HPF 8, LPF 12.
                            if (dspinfo.DspType == EnumDspType.INPUT_PEQ)
                            {
                                gatePEQdefaultsection = 5;
                            }
                            else if (dspinfo.DspType == EnumDspType.INPUT_PEQ_HPF)
                            {
                                gatePEQdefaultsection = 8;
                            }
                            else if (dspinfo.DspType == EnumDspType.INPUT_PEQ_LPF)
                            {
                                gatePEQdefaultsection = 12;
                            }
                            if (InPEQVM == null)
                            {
                                InPEQVM = new InPEQ(devIP, dspinfo.DspIndex, gatePEQdefaultsection);
                                _inputDetailViewModel.InputDetailViewList.Insert(index, InPEQVM);
                            }
                            else
                            {
                                // A reused page receives the new section count as well as the new
                                // DspIndex, because another channel may carry a different PEQ
                                // variant.
                                InPEQVM.NSection = gatePEQdefaultsection;
                                InPEQVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(InPEQVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;
                        case EnumDspType.INPUT_GEQ_10SEG:
                        case EnumDspType.INPUT_GEQ_15SEG:
                        case EnumDspType.INPUT_GEQ_31SEG:
                            // GEQ band count follows the variant: 10, 15 or 31.
                            if (dspinfo.DspType == EnumDspType.INPUT_GEQ_10SEG)
                            {
                                geqdefaultsection = 10;
                            }
                            else if (dspinfo.DspType == EnumDspType.INPUT_GEQ_15SEG)
                            {
                                geqdefaultsection = 15;
                            }
                            else if (dspinfo.DspType == EnumDspType.INPUT_GEQ_31SEG)
                            {
                                geqdefaultsection = 31;
                            }

                            if (geqVM == null)
                            {
                                geqVM = new GEQ(devIP, dspinfo.DspIndex, geqdefaultsection, ChanType.INPUT);
                                _inputDetailViewModel.InputDetailViewList.Insert(index, geqVM);
                            }
                            else
                            {
                                geqVM.NSection = geqdefaultsection;
                                geqVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(geqVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;
                        case EnumDspType.INPUT_EXPANDER:

                            if (expanderVM == null)
                            {
                                expanderVM = new InExpander(devIP, dspinfo.DspIndex);
                                _inputDetailViewModel.InputDetailViewList.Insert(index, expanderVM);
                            }
                            else
                            {
                                expanderVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(expanderVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;
                        // The three AFC variants share one page. Each case sets the section count
                        // to 8, 12 or 16, both at creation and on reuse.
                        case EnumDspType.INPUT_AFC_8MIC:
                            if (afcVM == null)
                            {
                                afcVM = new AFC(devIP, dspinfo.DspIndex, 8);
                                // The Copyed handler is attached only when the AFC page is first
                                // created, so it is attached once.
                                afcVM.Copyed += CopyExecuted;
                                _inputDetailViewModel.InputDetailViewList.Insert(index, afcVM);
                            }
                            else
                            {
                                afcVM.nsection = 8;
                                afcVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(afcVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }

                            break;
                        case EnumDspType.INPUT_AFC_12MIC:

                            if (afcVM == null)
                            {
                                afcVM = new AFC(devIP, dspinfo.DspIndex, 12);
                                afcVM.Copyed += CopyExecuted;
                                _inputDetailViewModel.InputDetailViewList.Insert(index, afcVM);
                            }
                            else
                            {
                                afcVM.nsection = 12;
                                afcVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(afcVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;
                        case EnumDspType.INPUT_AFC_16MIC:

                            if (afcVM == null)
                            {
                                afcVM = new AFC(devIP, dspinfo.DspIndex, 16);
                                afcVM.Copyed += CopyExecuted;
                                _inputDetailViewModel.InputDetailViewList.Insert(index, afcVM);
                            }
                            else
                            {
                                afcVM.nsection = 16;
                                afcVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(afcVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;
                        case EnumDspType.INPUT_AGC:


                            if (agcVM == null)
                            {
                                agcVM = new InAGC(devIP, dspinfo.DspIndex);
                                _inputDetailViewModel.InputDetailViewList.Insert(index, agcVM);
                            }
                            else
                            {
                                agcVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(agcVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;

                        case EnumDspType.INPUT_DUCKER:

                            if (duckerVM == null)
                            {
                                duckerVM = new Ducker(devIP, dspinfo.DspIndex);
                                _inputDetailViewModel.InputDetailViewList.Insert(index, duckerVM);
                            }
                            else
                            {
                                duckerVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(duckerVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;

                        case EnumDspType.INPUT_GATE:


                            if (gateVM == null)
                            {
                                gateVM = new Gate(devIP, dspinfo.DspIndex);
                                _inputDetailViewModel.InputDetailViewList.Insert(index, gateVM);
                            }
                            else
                            {
                                gateVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(gateVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;
                        case EnumDspType.INPUT_SPL:


                            if (splVM == null)
                            {
                                splVM = new SPL(devIP, dspinfo.DspIndex);
                                _inputDetailViewModel.InputDetailViewList.Insert(index, splVM);
                            }
                            else
                            {
                                splVM.DspIndex = dspinfo.DspIndex;
                                int oldIndex = _inputDetailViewModel.InputDetailViewList.IndexOf(splVM);
                                _inputDetailViewModel.InputDetailViewList.Move(oldIndex, index);
                            }


                            break;

                        case EnumDspType.UNKOWN_BLOCK:
                            // An unknown block gets neither page nor button. index is stepped back
                            // here, CreateRadioButton returns without adding, and the increment
                            // below restores it, so the next module takes this position. Example:
                            // [COMPRESS, UNKOWN_BLOCK, PEQ] yields source 0, compress 1, PEQ 2.
                            index--;
                            break;


                    }
                    // The button is created after its page is placed, so both occupy position
                    // index.
                    this.CreateRadioButton(dspinfo.DspType, index);
                    index++;
                }
            }


            // Binds each module button's on/off indicator to its module model.
            this.SetMenuChecked();
            // Runs after the loop so pages created in this call also lose their titles.
            this.SetDetailVisibility();
            // Restores the menu position last chosen for this channel. A negative value, or one
            // past this channel's buttons, leaves all buttons unchecked.
            int checkIndex = _inputDetailViewModel.CheckMenuIndexs[chanIndex];
            // Setting IsChecked on a fresh button raises Checked, which runs ChangeDetailContent
            // for that position.
            if (checkIndex >= 0 && checkIndex < this.ListRadioBtns.Count)
                this.ListRadioBtns[checkIndex].IsChecked = true;
        }
        /// <summary>
        /// 匹配菜单
        /// </summary>
        private void SetMenuChecked()
        {
            // Without a module config there are no module buttons to bind.
            if (!DSPParamConfigCollection.DicModuleConfig.ContainsKey(this.devIP))
                return;
            // Reads the current channel from the parameter manager rather than taking a parameter;
            // GetParamDetailForChan is always called with that same channel.
            int chanIndex = ParamManagerCollection.DicParamManager.ContainsKey(this.devIP) ? ParamManagerCollection.DicParamManager[this.devIP].CurrentInputChanIndex : 0;
            List<DspModule> InputDspModel = DSPParamConfigCollection.DicModuleConfig[this.devIP].ListInputDspModel[chanIndex];

            foreach (var item in this.ListRadioBtns)
            {
                // The input-source button has no on/off binding.
                if ((EnumDspType)item.Tag == EnumDspType.INPUTSOURCE)
                {

                }
                else
                {
                    // Tag holds the EnumDspType set by CreateRadioButton. The first configured
                    // module of that type supplies the DSP block index whose model the button
                    // binds to.
                    var j = InputDspModel.FirstOrDefault(a => a.DspType == (EnumDspType)item.Tag);
                    int dspIndex = j.DspIndex;
                    switch ((EnumDspType)item.Tag)
                    {
                        case EnumDspType.INPUT_COMPRESS:
                            item.DataContext = InCompressViewModel.CompressModel(this.devIP, dspIndex);
                            // IsSwitchOn follows the model's IsOn, so the menu shows whether the
                            // block is enabled.
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsOn"));

                            break;
                        case EnumDspType.INPUT_PEQ:
                        case EnumDspType.INPUT_PEQ_HPF:
                        case EnumDspType.INPUT_PEQ_LPF:
                            item.DataContext = (InEQViewModel.EQModel(this.devIP, dspIndex));
                            // PEQ variants bind the indicator to GateOn rather than IsOn.
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("GateOn"));

                            break;

                        case EnumDspType.INPUT_EXPANDER:
                            item.DataContext = InExpanderViewModel.ExpanderModel(this.devIP, dspIndex);
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsOn"));
                            break;
                        case EnumDspType.INPUT_AFC_8MIC:
                        case EnumDspType.INPUT_AFC_12MIC:
                        case EnumDspType.INPUT_AFC_16MIC:
                            item.DataContext = AFCViewModel.AFCModel(this.devIP, dspIndex);
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsOn"));

                            break;
                        case EnumDspType.INPUT_AGC:
                            item.DataContext = InAGCViewModel.AGCModel(this.devIP, dspIndex);
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsOn"));

                            break;
                        case EnumDspType.INPUT_DUCKER:
                            item.DataContext = DuckerViewModel.DuckerModel(this.devIP, dspIndex);
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsOn"));
                            break;
                        case EnumDspType.INPUT_SPL:
                            item.DataContext = SPLViewModel.SPLModel(this.devIP, dspIndex);
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsOn"));

                            break;
                        case EnumDspType.INPUT_GEQ_10SEG:
                        case EnumDspType.INPUT_GEQ_15SEG:
                        case EnumDspType.INPUT_GEQ_31SEG:
                            item.DataContext = GEQViewModel.GEQModel(this.devIP, dspIndex);
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsOn"));

                            break;

                        case EnumDspType.INPUT_DELAY:
                            item.DataContext = DelayViewModel.DelayModel(this.devIP, dspIndex);
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsOn"));

                            break;
                        case EnumDspType.INPUT_GATE:
                            item.DataContext = GateViewModel.GateModel(this.devIP, dspIndex);
                            BindingOperations.SetBinding(item, MyRadioButton.IsSwitchOnProperty, new Binding("IsOn"));

                            break;


                        // Returning here would skip binding for all later buttons, but
                        // CreateRadioButton never adds a button with this tag.
                        case EnumDspType.UNKOWN_BLOCK:
                            return;


                    }


                }
            }
        }
        /// <summary>
        /// 获取资源字符串
        /// </summary>
        private void GetRacourceString()
        {
            // Runs once from the device constructor, after InitializeComponent, so resources
            // declared on the control itself can be found as well as application-level ones.
            this.rbStyle = (Style)this.TryFindResource("MenuRbBtnStyle");
            this.inputSourceContent = this.TryFindResource("STRING_INPUT").ToString();
            this.compressContent = this.TryFindResource("STRING_INPUT_COMPRESS").ToString();
            this.peqContent = this.TryFindResource("STRING_INPUT_PEQ").ToString();
            this.aflContent = this.TryFindResource("STRING_AFC").ToString();

            this.expanderContent = this.TryFindResource("STRING_EXPANDER").ToString();
            this.agcContent = this.TryFindResource("STRING_AGC").ToString();
            this.duckerContent = this.TryFindResource("STRING_DUCKER").ToString();
            this.splContent = this.TryFindResource("STRING_SPL").ToString();
            this.geqContent = this.TryFindResource("STRING_GEQ").ToString();
            // The delay button uses the STRING_OUTPUT_DELAY label key.
            this.delayContent = this.TryFindResource("STRING_OUTPUT_DELAY").ToString();
            this.gateContent = this.TryFindResource("STRING_GATE").ToString();

        }

        private void CreateRadioButton(EnumDspType type, int tag)
        {
            // Creates one menu button, labels it by module kind, and appends it to both grid_menu
            // and ListRadioBtns so the two stay in the same order.
            MyRadioButton myRadioButton = new MyRadioButton();
            myRadioButton.Style = rbStyle;

            switch (type)
            {
                case EnumDspType.INPUTSOURCE:
                    myRadioButton.Content = this.inputSourceContent;
                    // The input source has no on/off state, so its switch indicator is hidden.
                    myRadioButton.IsSwitchOnVisibility = Visibility.Collapsed;
                    break;
                case EnumDspType.INPUT_COMPRESS:
                    myRadioButton.Content = this.compressContent;
                    break;
                case EnumDspType.INPUT_PEQ:
                case EnumDspType.INPUT_PEQ_HPF:
                case EnumDspType.INPUT_PEQ_LPF:
                    myRadioButton.Content = this.peqContent;
                    break;
                case EnumDspType.INPUT_EXPANDER:
                    myRadioButton.Content = this.expanderContent;
                    break;
                case EnumDspType.INPUT_AFC_8MIC:
                case EnumDspType.INPUT_AFC_12MIC:
                case EnumDspType.INPUT_AFC_16MIC:
                    myRadioButton.Content = this.aflContent;
                    break;
                case EnumDspType.INPUT_AGC:
                    myRadioButton.Content = this.agcContent;
                    break;
                case EnumDspType.INPUT_DUCKER:
                    myRadioButton.Content = this.duckerContent;
                    break;
                case EnumDspType.INPUT_SPL:
                    myRadioButton.Content = this.splContent;
                    break;
                case EnumDspType.INPUT_GEQ_10SEG:
                case EnumDspType.INPUT_GEQ_15SEG:
                case EnumDspType.INPUT_GEQ_31SEG:
                    myRadioButton.Content = this.geqContent;
                    break;
                case EnumDspType.INPUT_DELAY:
                    myRadioButton.Content = this.delayContent;
                    break;
                case EnumDspType.INPUT_GATE:
                    myRadioButton.Content = this.gateContent;
                    break;
                case EnumDspType.UNKOWN_BLOCK:
                    // Unknown blocks return before being added, leaving no button and no list
                    // entry.
                    return;
            }
            // Tag carries the module kind that SetMenuChecked reads back.
            myRadioButton.Tag = type;
            // Removing the handler before adding it keeps exactly one Checked handler on the
            // button.
            myRadioButton.Checked -= MyRadioButton_Checked;
            myRadioButton.Checked += MyRadioButton_Checked;
            grid_menu.Children.Add(myRadioButton);
            ListRadioBtns.Add(myRadioButton);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 切换子页面
        /// </summary>
        /// <param name="index"></param>
        private void ChangeDetailContent(int index)
        {
            // Shows the page at the checked button's position.
            this.detailContent.Content = _inputDetailViewModel.InputDetailViewList[index];
            // Stores the position for every channel, not only the current one, so switching
            // channel tries to reopen the same menu position. Example: choosing position 3 and
            // then moving to a channel with three buttons (positions 0–2) leaves no button checked
            // and the previous page still displayed.
            for (int i = 0; i < _inputDetailViewModel.CheckMenuIndexs.Length; i++)
            {
                _inputDetailViewModel.CheckMenuIndexs[i] = index;
            }
        }

        private void Grid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+C and Ctrl+V are forwarded to the page currently displayed. The Control test
            // masks out other modifiers, so Ctrl+Shift+C also copies.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.C)
            {
                // Content that is null or not a BaseView is ignored.
                var baseView = this.detailContent.Content as BaseView;
                if (baseView != null)
                {
                    baseView.OnCopy();
                }
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.V)
            {
                BaseView baseView = this.detailContent.Content as BaseView;
                if (baseView != null)
                {
                    baseView.OnPaste();
                }
            }
        }

        public void OnCopy()
        {
            // Public entry point that does the same forwarding as the Ctrl+C path of the key
            // handler, for callers outside this control.
            var baseView = this.detailContent.Content as BaseView;
            if (baseView != null)
            {
                baseView.OnCopy();
            }
        }

        public void OnPaste()
        {
            // Public counterpart of the Ctrl+V path; does nothing unless a BaseView page is
            // displayed.
            var baseView = this.detailContent.Content as BaseView;
            if (baseView != null)
            {
                baseView.OnPaste();
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible does work; hiding does nothing.
            if ((bool)e.NewValue)
            {
                // Clamps a stale channel index: with 8 inputs configured, a current index of 8 or
                // more is reset to 0 before it indexes the channel lists.
                if (DSPParamConfigCollection.DicDSPParamConfig[devIP].TOTALINPUTNUM <= ParamManagerCollection.DicParamManager[devIP].CurrentInputChanIndex)
                {
                    ParamManagerCollection.DicParamManager[devIP].CurrentInputChanIndex = 0;
                }
                GetParamDetailForChan(ParamManagerCollection.DicParamManager[devIP].CurrentInputChanIndex);
                // Binds the channel-name text to the current channel's input model.
                this.tb_ChanName.DataContext = InputViewModel.InputModel(devIP).ChanInputList[ParamManagerCollection.DicParamManager[devIP].CurrentInputChanIndex];

                // A pending ScrollInto is applied only after the rebuild, so the button list
                // matches the current channel.
                if (isScrollInto)
                {
                    // A kind the switch does not handle keeps 0 and selects the input-source
                    // button.
                    int index = 0;
                    switch (paramType)
                    {
                        case EnumDspType.INPUTSOURCE:
                            // A page's position in the list is the position of its button. Pages
                            // of kinds absent from this channel sit past the last button and fail
                            // the bound check below.
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(sourceVM);
                            break;
                        case EnumDspType.INPUT_PEQ:
                        case EnumDspType.INPUT_PEQ_HPF:
                        case EnumDspType.INPUT_PEQ_LPF:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(InPEQVM);
                            break;
                        case EnumDspType.INPUT_COMPRESS:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(compressVM);
                            break;
                        case EnumDspType.INPUT_EXPANDER:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(expanderVM);
                            break;
                        case EnumDspType.INPUT_AFC_8MIC:
                        case EnumDspType.INPUT_AFC_12MIC:
                        case EnumDspType.INPUT_AFC_16MIC:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(afcVM);
                            break;
                        case EnumDspType.INPUT_AGC:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(agcVM);
                            break;
                        case EnumDspType.INPUT_SPL:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(splVM);
                            break;
                        case EnumDspType.INPUT_DUCKER:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(duckerVM);
                            break;
                        case EnumDspType.INPUT_GATE:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(gateVM);
                            break;
                        case EnumDspType.INPUT_GEQ_10SEG:
                        case EnumDspType.INPUT_GEQ_15SEG:
                        case EnumDspType.INPUT_GEQ_31SEG:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(geqVM);
                            break;
                        case EnumDspType.INPUT_DELAY:
                            index = _inputDetailViewModel.InputDetailViewList.IndexOf(delayVM);
                            break;
                    }
                    // Guards both bounds; -1 from IndexOf is skipped here.
                    if (index >= 0 && index < ListRadioBtns.Count)
                        this.ListRadioBtns[index].IsChecked = true;
                    // Cleared even when no button was checked, so the request is not retried on
                    // the next showing.
                    isScrollInto = false;
                }
            }
        }



        #endregion
        public void Dispose()
        {

            // Disposes only the AFC page, and only if it was created; the other pages and the
            // device event subscriptions are left as they are.
            if (afcVM != null)
            {

                afcVM.Dispose();
            }
        }
    }
}
