/*
 * Shows the DSP modules on one input channel of a device as a column of preview panels, and lets
 * the user switch, remove, clear, copy and paste them from a context menu. When the DataContext
 * becomes an InputParamPreviewModel, InitData stores the device address and sets DeviceType, whose
 * setter builds the panel set once. It then subscribes to the device's message events and binds
 * each panel, in stored order, to its parameter object. listControl holds the panels in display
 * order: position i is grid row i+1 and entry i of the channel's module list, and RemoveDspModule
 * keeps the three aligned whenever a row changes. Mouse handlers turn the pointer height into a
 * row number in rowIndex, which the menu handlers pass on, and clipboard and clear actions go
 * through per-device managers so sibling channel controls can react.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Net;
using DSP.Protocol;
using DSP.Config;
using DSP.Models;
using DSP.View.UserControls.Preview;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using System.Collections.Generic;
using System.Windows.Media.Animation;

namespace DSP.View.UserControls
{
    /// <summary>
    /// InputPreviewParamItem.xaml 的交互逻辑
    /// </summary>
    public partial class InputPreviewParamItem : UserControl
    {

        /// <summary>
        /// Device address used as the key into DevManager, HelperCollection, ParamManagerCollection
        /// and DSPParamConfigCollection. It is set in InitData, and every handler below indexes
        /// those dictionaries with it.
        /// </summary>
        private IPAddress devIP;
        /// <summary>
        /// Bound model; its ChanIndex selects which entry of ListInputDspModel this control shows
        /// and edits, and is sent with every preview click.
        /// </summary>
        private InputParamPreviewModel tdataContext;

        /// <summary>
        /// One panel per module family, created once and reused. RemoveDspModule finds them again
        /// by Tag through FindUsControl and re-binds them, and it builds a new panel only when no
        /// panel of the requested family is in grid_main.
        /// </summary>
        private us_preview_expander us_prevEXP = new us_preview_expander();
        private us_preview_compress us_prevCOMP = new us_preview_compress();
        private us_preview_inPeq us_PEQ = new us_preview_inPeq();
        private us_preview_agc us_prevAGC = new us_preview_agc();
        private us_preview_afc us_prevAFC = new us_preview_afc();
        private us_preview_ducker us_prevDucker = new us_preview_ducker();
        private us_preview_gate us_prevGate = new us_preview_gate();
        private us_preview_spl us_prevSPL = new us_preview_spl();
        private us_preview_geq us_prevGEQ = new us_preview_geq();
        private us_preview_delay us_prevDelay = new us_preview_delay();

        /// <summary>
        /// Panels in display order. Index i is drawn in grid row i+1 and corresponds to
        /// listDspModel[i], so every reorder here must match the stored module list.
        /// </summary>
        private ObservableCollection<BaseView> listControl = new ObservableCollection<BaseView>();

        /// <summary>
        /// Backing field for DeviceType; changePreview reads it directly to decide which panels
        /// exist.
        /// </summary>
        private EnumDeviceType deviceType;
        /// <summary>
        /// 设备类型
        /// </summary>
        public EnumDeviceType DeviceType
        {
            get { return deviceType; }
            set 
            {
                // The panels are built only when the new type differs from the stored one. On the
                // first assignment that means differing from the enum's default value; assigning
                // the same type again does nothing.
                if (deviceType != value)
                {
                    // Stored before changePreview runs, because changePreview branches on this
                    // field and not on the setter's argument.
                    deviceType = value;
                    // changePreview sets isChangingPreview and nothing in this class resets it, so
                    // only the first type change builds panels; later changes only update the
                    // field.
                    changePreview();
                }
            }
        }

        #region Construct and Destruct
        /// <summary>
        /// 构造
        /// </summary>
        public InputPreviewParamItem()
        {
            // The DataContext change handler registered next is the only path that loads data, so
            // nothing is bound until a model is assigned.
            InitializeComponent();

            registerEvent();
        }

        private void registerEvent()
        {
            this.DataContextChanged += InputPreviewParamItem_DataContextChanged;
        }

        /// <summary>
        /// Handler for the device's InputMoudlePasted event: it applies the shared clipboard to
        /// this channel. If the clipboard object is not a List&lt;DspModule&gt;, the cast gives
        /// null and pasteDspModules does nothing.
        /// </summary>
        private void pasteInputParam(object sender, NetEventArgs e)
        {
            //添加到本地
            if (ParamManagerCollection.DicParamManager[devIP].InputModuleDataClipboard != null)
            {
                List<DspModule> modules = ParamManagerCollection.DicParamManager[devIP].InputModuleDataClipboard as List<DspModule>;
                pasteDspModules(modules);
            }
        }
        #endregion

        #region Father methods

        /// <summary>
        /// 视图sensitiveView在改变模块类型
        /// </summary>
        private bool isChangingPreview = false;
        //记录位置
        private double posScreenTempo = 0;
        /// <summary>
        /// Horizontal screen position of this control and pointer X, both captured at mouse-down.
        /// FThreePreviewOnClick compares them on release to tell a click from a drag or scroll.
        /// </summary>
        private double posScreenMouse = 0;
        /// <summary>
        /// True while the context menu is open. It freezes rowIndex and the row highlight so moving
        /// over the menu does not retarget the command.
        /// </summary>
        private bool isInPreviewMainWindow = false;
        /// <summary>
        /// Row under the pointer, 1-based for module rows; 0 is the top row, which gets no module
        /// menu.
        /// </summary>
        private int rowIndex = 0;

        /// <summary>
        /// Adds the preview panels to grid_main in a fixed order and copies every BaseView child
        /// into listControl. The gear control's SensitivityNum is first set from the registered
        /// device type and us_main.settingType. The isChangingPreview flag makes this run at most
        /// once per instance.
        /// </summary>
        private void changePreview()
        {
            if (isChangingPreview)
                return;
            // Set before anything is added, so a second call returns at once instead of adding the
            // same panels to the grid again.
            isChangingPreview = true;
            //灵敏度
            if (DevManager.Demos[devIP].DeviceType == EnumDeviceType.DSP1060 || us_main.settingType == EnumDeviceType.DSP8132
                || us_main.settingType == EnumDeviceType.DSP6060 || us_main.settingType == EnumDeviceType.DSP8132_4FDM8116)
                us_gear.SensitivityNum = 17;
            else if (DevManager.Demos[devIP].DeviceType == EnumDeviceType.DSP1042)
                us_gear.SensitivityNum = 9;

            //按照tag的顺序添加进去
            us_prevEXP.Tag = EnumDspType.AudioExpander;
            // The grid child order set here becomes listControl's first order; InitData then moves
            // panels to match the stored module list.
            grid_main.Children.Add(us_prevEXP);

            us_prevCOMP.Tag = EnumDspType.Compressor;
            grid_main.Children.Add(us_prevCOMP);

            //NSECT为8的测试仪
            us_PEQ.Tag = EnumDspType.InPEQ8;
            // InPEQ8 is only a first tag. InitData and RemoveDspModule replace it with the stored
            // or chosen variant and set NSection to match.
            grid_main.Children.Add(us_PEQ);

            // DSP6060 gets no AGC or AFC panel. Grid rows 4 and 5 are squeezed to zero height so
            // no blank rows are left where those panels would sit.
            if (deviceType != EnumDeviceType.DSP6060)
            {
                us_prevAGC.Tag = EnumDspType.AGC;
                grid_main.Children.Add(us_prevAGC);

                us_prevAFC.Tag = EnumDspType.AFC_8;
                grid_main.Children.Add(us_prevAFC);
            }
            else
            {
                grid_main.RowDefinitions[4].Height = new GridLength(0, GridUnitType.Pixel);
                grid_main.RowDefinitions[5].Height = new GridLength(0, GridUnitType.Pixel);
            }

            // Only these device types get gate, SPL, ducker, GEQ and delay panels plus the
            // placeholders; other types keep just the panels added above.
            if (deviceType == EnumDeviceType.DSP1060 || deviceType == EnumDeviceType.DSP8000 ||
                deviceType == EnumDeviceType.DSP8132 || deviceType == EnumDeviceType.DSP8132_4FDM8116)
            {
                us_prevGate.Tag = EnumDspType.GATE;
                grid_main.Children.Add(us_prevGate);
                us_prevSPL.Tag = EnumDspType.SPL;
                grid_main.Children.Add(us_prevSPL);
                us_prevDucker.Tag = EnumDspType.DUCKER;
                grid_main.Children.Add(us_prevDucker);
                us_prevGEQ.Tag = EnumDspType.GEQ_31;
                grid_main.Children.Add(us_prevGEQ);
                us_prevDelay.Tag = EnumDspType.AudioDelay;
                grid_main.Children.Add(us_prevDelay);
                BaseView tem;
                // Five hidden, untitled placeholder views tagged NONE. RemoveDspModule with NONE
                // moves the first hidden one into an emptied row so the row shows a blank slot
                // instead of nothing.
                for (int i = 0; i < 5; i++)
                {
                    tem = new BaseView();
                    tem.TitleVisibility = Visibility.Collapsed;
                    tem.CloseButtonVisibility = Visibility.Collapsed;
                    tem.Visibility = Visibility.Collapsed;
                    tem.Tag = EnumDspType.NONE;
                    grid_main.Children.Add(tem);
                }
            }
            // Only BaseView children are collected, in grid child order. For the full device set
            // that is ten panels followed by five placeholders; for DSP6060 it is just the
            // expander, compressor and PEQ.
            foreach (object entity in grid_main.Children)
            {
                if (entity is BaseView)
                {
                    listControl.Add(entity as BaseView);
                }
            }
        }

        /// <summary>
        /// Bound to the device's ModuleUnEditted event in InitData; hides the menu overlay grid.
        /// </summary>
        private void menu_MouseLeave(object sender, NetEventArgs e)
        {
            grid_menu.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Bound to ModuleEditted in InitData; shows the menu overlay grid while a module is being
        /// edited.
        /// </summary>
        private void menu_MouseMove(object sender, NetEventArgs e)
        {
            grid_menu.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets visibility on the ten named panels only; placeholders keep theirs. When collapsing,
        /// it also drops every grid child to z-index -1 so nothing hidden stays layered above the
        /// rows InitData brings back.
        /// </summary>
        private void setVisibility(Visibility v)
        {
            us_prevEXP.Visibility = v;
            us_prevCOMP.Visibility = v;
            us_PEQ.Visibility = v;
            us_prevAGC.Visibility = v;
            us_prevAFC.Visibility = v;
            us_prevGate.Visibility = v;
            us_prevSPL.Visibility = v;
            us_prevDucker.Visibility = v;
            us_prevGEQ.Visibility = v;
            us_prevDelay.Visibility = v;

            //测量仪置于子底层
            if (v == Visibility.Collapsed)
            {
                foreach (UIElement entity in grid_main.Children)
                {
                    Canvas.SetZIndex(entity, -1);
                }
            }
        }

        /// <summary>
        /// Runs on every DataContext change, including a change back to null, which InitData
        /// ignores.
        /// </summary>
        private void InputPreviewParamItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            InitData();
        }

        /// <summary>
        /// Rebuilds the channel view from stored configuration. It exits early when the DataContext
        /// is null or not an InputParamPreviewModel, when the device has no module config, or when
        /// ChanIndex is past the stored channel lists. In the later cases the panels stay hidden,
        /// because they are hidden before those checks.
        /// </summary>
        private void InitData()
        {
            if (this.DataContext == null) 
                return;

            tdataContext = this.DataContext as InputParamPreviewModel;
            if (tdataContext != null)
            {
                // Everything is hidden first so that only modules found in the stored list become
                // visible again below.
                setVisibility(Visibility.Collapsed);
                // devIP must be set before DeviceType, because the setter's call to changePreview
                // looks up DevManager.Demos by this address.
                devIP = tdataContext.DevIP;
                DeviceType = tdataContext.DeviceType;
                // Removing each handler before adding it keeps a single subscription when the
                // DataContext is reassigned on the same device, so each event triggers one paste,
                // one menu toggle or one clear.
                HelperCollection.DicMsgManager[devIP].InputMoudlePasted -= pasteInputParam;
                HelperCollection.DicMsgManager[devIP].InputMoudlePasted += pasteInputParam;
                HelperCollection.DicMsgManager[devIP].ModuleEditted -= menu_MouseMove;
                HelperCollection.DicMsgManager[devIP].ModuleUnEditted -= menu_MouseLeave;
                HelperCollection.DicMsgManager[devIP].ModuleEditted += menu_MouseMove;
                HelperCollection.DicMsgManager[devIP].ModuleUnEditted += menu_MouseLeave;
                HelperCollection.DicMsgManager[devIP].ClearAllInputModule -= clearAllInput;
                HelperCollection.DicMsgManager[devIP].ClearAllInputModule += clearAllInput;

                if (DSPParamConfigCollection.DicModuleConfig.ContainsKey(devIP))
                {
                    //根据存储的模块列表，加入测量仪
                    DspModuleConfig dmc = DSPParamConfigCollection.DicModuleConfig[devIP];
                    // Channel not in the stored lists: stop here, leaving all panels hidden and
                    // the input-source border unbound.
                    if (dmc.ListInputDspModel.Count <= tdataContext.ChanIndex)
                        return;
                    List<DspModule> listDspModel = dmc.ListInputDspModel[tdataContext.ChanIndex];
                    int indexDspType = -1;
                    // For each stored module at position i, the matching panel gets devIP, the
                    // module's DspIndex and its parameter object from DspParamDic, and is moved to
                    // listControl position i. Example: stored [Compressor, AudioExpander] — at i=0
                    // the compressor moves from 1 to 0, pushing the expander to 1; at i=1 the
                    // expander is already at 1, so Move(1,1) changes nothing.
                    for (int i = 0; i < listDspModel.Count; i++)
                    {
                        if (i == 33) { i = 300; }
                        switch (listDspModel[i].DspType)
                        {
                            case EnumDspType.AudioExpander:
                                us_prevEXP.DevIP = devIP;
                                us_prevEXP.Tag = listDspModel[i].DspType;
                                us_prevEXP.DspIndex = listDspModel[i].DspIndex;
                                // IndexOf gives -1 when the panel was never added for this device
                                // type, and the move is then skipped; the panel is still bound and
                                // made visible.
                                indexDspType = listControl.IndexOf(us_prevEXP);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                // The as cast yields null when the entry in DspParamDic is of
                                // another type, and the panel then gets a null TDataContext.
                                us_prevEXP.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as Models.Expander;
                                // Detach before attach so repeated InitData calls leave one click
                                // handler per panel.
                                us_prevEXP.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_prevEXP.PreviewMouseUp += us_OnPreviewMouseUp;
                             
                                us_prevEXP.Visibility = Visibility.Visible;
                                break;
                            case EnumDspType.Compressor:
                                us_prevCOMP.DevIP = devIP;
                                us_prevCOMP.DspIndex = listDspModel[i].DspIndex;
                                indexDspType = listControl.IndexOf(us_prevCOMP);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                us_prevCOMP.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as Compress;
                                us_prevCOMP.Tag = listDspModel[i].DspType;
                                us_prevCOMP.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_prevCOMP.PreviewMouseUp += us_OnPreviewMouseUp;
                                us_prevCOMP.Visibility = Visibility.Visible;
                                break;
                            case EnumDspType.AudioDelay:
                                us_prevDelay.DevIP = devIP;
                                us_prevDelay.DspIndex = listDspModel[i].DspIndex;
                                indexDspType = listControl.IndexOf(us_prevDelay);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                us_prevDelay.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as Delay;
                                us_prevDelay.Tag = listDspModel[i].DspType;
                                us_prevDelay.Visibility = Visibility.Visible;

                                us_prevDelay.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_prevDelay.PreviewMouseUp += us_OnPreviewMouseUp;
                                break;
                            case EnumDspType.InPEQ5:
                            case EnumDspType.InPEQ8:
                            case EnumDspType.InPEQ12:
                                us_PEQ.DevIP = devIP;
                                us_PEQ.DspIndex = listDspModel[i].DspIndex;
                                indexDspType = listControl.IndexOf(us_PEQ);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                // One panel serves all PEQ sizes; NSection follows the stored
                                // variant: 5, 8 or 12 sections.
                                switch (listDspModel[i].DspType)
                                {
                                    case EnumDspType.InPEQ5:
                                        us_PEQ.NSection = 5;
                                        break;
                                    case EnumDspType.InPEQ8:
                                        us_PEQ.NSection = 8;
                                        break;
                                    case EnumDspType.InPEQ12:
                                        us_PEQ.NSection = 12;
                                        break;
                                }
                                us_PEQ.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as PEQ;
                                us_PEQ.Tag = listDspModel[i].DspType;
                                us_PEQ.Visibility = Visibility.Visible;
                                us_PEQ.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_PEQ.PreviewMouseUp += us_OnPreviewMouseUp;
                                break;
                            case EnumDspType.AGC:
                                us_prevAGC.DevIP = devIP;
                                us_prevAGC.DspIndex = listDspModel[i].DspIndex;
                                indexDspType = listControl.IndexOf(us_prevAGC);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                us_prevAGC.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as AGC;
                                us_prevAGC.Tag = listDspModel[i].DspType;
                                us_prevAGC.Visibility = Visibility.Visible;
                                us_prevAGC.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_prevAGC.PreviewMouseUp += us_OnPreviewMouseUp;
                                break;
                            case EnumDspType.AFC_8:
                            case EnumDspType.AFC_12:
                            case EnumDspType.AFC_16:
                                us_prevAFC.DevIP = devIP;
                                us_prevAFC.DspIndex = listDspModel[i].DspIndex;
                                indexDspType = listControl.IndexOf(us_prevAFC);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                // One AFC panel serves all three variants; FilterNum follows the
                                // stored type: 8, 12 or 16.
                                switch (listDspModel[i].DspType)
                                {
                                    case EnumDspType.AFC_8:
                                        us_prevAFC.FilterNum = 8;
                                        break;
                                    case EnumDspType.AFC_12:
                                        us_prevAFC.FilterNum = 12;
                                        break;
                                    case EnumDspType.AFC_16:
                                        us_prevAFC.FilterNum = 16;
                                        break;
                                }
                                us_prevAFC.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as AFC;
                                us_prevAFC.Tag = listDspModel[i].DspType;
                                us_prevAFC.Visibility = Visibility.Visible;
                                us_prevAFC.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_prevAFC.PreviewMouseUp += us_OnPreviewMouseUp;
                                break;
                            case EnumDspType.GEQ_10:
                            case EnumDspType.GEQ_15:
                            case EnumDspType.GEQ_31:
                                us_prevGEQ.DevIP = devIP;
                                us_prevGEQ.DspIndex = listDspModel[i].DspIndex;
                                indexDspType = listControl.IndexOf(us_prevGEQ);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                // One GEQ panel serves 10, 15 and 31 bands; NSection is set from
                                // the stored variant.
                                switch (listDspModel[i].DspType)
                                {
                                    case EnumDspType.GEQ_10:
                                        us_prevGEQ.NSection = 10;
                                        break;
                                    case EnumDspType.GEQ_15:
                                        us_prevGEQ.NSection = 15;
                                        break;
                                    case EnumDspType.GEQ_31:
                                        us_prevGEQ.NSection = 31;
                                        break;
                                }
                                us_prevGEQ.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as GEQ;
                                us_prevGEQ.Tag = listDspModel[i].DspType;
                                us_prevGEQ.Visibility = Visibility.Visible;
                                us_prevGEQ.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_prevGEQ.PreviewMouseUp += us_OnPreviewMouseUp;
                                break;
                            case EnumDspType.DUCKER:
                                us_prevDucker.DevIP = devIP;
                                us_prevDucker.DspIndex = listDspModel[i].DspIndex;
                                indexDspType = listControl.IndexOf(us_prevDucker);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                us_prevDucker.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as Ducker;
                                us_prevDucker.Tag = listDspModel[i].DspType;
                                us_prevDucker.Visibility = Visibility.Visible;
                                us_prevDucker.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_prevDucker.PreviewMouseUp += us_OnPreviewMouseUp;
                                break;
                            case EnumDspType.GATE:
                                us_prevGate.DevIP = devIP;
                                us_prevGate.DspIndex = listDspModel[i].DspIndex;
                                indexDspType = listControl.IndexOf(us_prevGate);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                us_prevGate.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as Gate;
                                us_prevGate.Tag = listDspModel[i].DspType;
                                us_prevGate.Visibility = Visibility.Visible;
                                us_prevGate.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_prevGate.PreviewMouseUp += us_OnPreviewMouseUp;
                                break;
                            case EnumDspType.SPL:
                                us_prevSPL.DevIP = devIP;
                                us_prevSPL.DspIndex = listDspModel[i].DspIndex;
                                indexDspType = listControl.IndexOf(us_prevSPL);
                                if (indexDspType > -1)
                                {
                                    listControl.Move(indexDspType, i);
                                }
                                us_prevSPL.TDataContext = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex] as SPL;
                                us_prevSPL.Tag = listDspModel[i].DspType;
                                us_prevSPL.Visibility = Visibility.Visible;
                                us_prevSPL.PreviewMouseUp -= us_OnPreviewMouseUp;
                                us_prevSPL.PreviewMouseUp += us_OnPreviewMouseUp;
                                break;
                            // Any other stored type, NONE included, becomes a placeholder row.
                            // Rows are 1-based, so position i is row i+1; the call also writes
                            // NONE back into listDspModel[i].
                            default:
                                RemoveDspModule(i + 1, EnumDspType.NONE);
                                break;
                        }
                        // Attaches the live parameter object to every non-empty module record, so
                        // later readers of the module list and the CPU recalculation see current
                        // values.
                        if(listDspModel[i].DspType != EnumDspType.NONE)
                        {
                            listDspModel[i].Params = ParamManagerCollection.DicParamManager[devIP].DspParamDic[listDspModel[i].DspIndex];
                        }
                    }

                    // Recalculated once after all modules are bound, rather than once for each
                    // one.
                    ParamManagerCollection.DicParamManager[devIP].CaculateCPUInput();

                    //最后再挪动删除选项
                    for (int i = 0; i < listControl.Count; i++)
                    {
                        // Only the first five positions are placed in grid rows 1 to 5, with
                        // z-index i+2 (position 0 gets row 1 and z 2; position 4 gets row 5 and z
                        // 6). Later entries keep their row and the -1 z-index given by
                        // setVisibility.
                        if (i < 5)
                        {
                            Grid.SetRow(listControl[i], i + 1);
                            Canvas.SetZIndex(listControl[i], i + 2);
                        }
                    }

                    // The AudioGain module is looked up in the device-wide ListDspModel, not the
                    // channel list. Its InputSource parameter supplies this channel's entry for
                    // border_inputsource; without that module the border keeps its previous
                    // DataContext.
                    DspModule dm = dmc.ListDspModel.FirstOrDefault(c => c.DspType == EnumDspType.AudioGain);
                    if (dm != null)
                    {
                        border_inputsource.DataContext = (ParamManagerCollection.DicParamManager[devIP].DspParamDic[dm.DspIndex] as InputSource).ChanInputList[tdataContext.ChanIndex];
                    }
                }
            }
        }

        //增加鼠标左键单击进入编辑
        private void us_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Tag must hold an EnumDspType, as set by changePreview, InitData and RemoveDspModule;
            // panels with no Tag are ignored.
            BaseView tcontrol = sender as BaseView;
            if (tcontrol != null && tcontrol.Tag != null)
            {
                EnumDspType tdspType = (EnumDspType)tcontrol.Tag;
                // A left release opens the module for editing; a right release sends the
                // right-click notice. Other buttons do nothing.
                if (e.ChangedButton == MouseButton.Left)
                {
                    // X is measured relative to this control so FThreePreviewOnClick can compare
                    // it with the X recorded at mouse-down.
                    FThreePreviewOnClick(tdspType, e.GetPosition(this).X, tcontrol.DspIndex);
                }
                else if (e.ChangedButton == MouseButton.Right)
                {
                    FThreePreviewOnRightClick(tdspType, tcontrol.DspIndex);
                }
            }
        }

        /// <summary>
        /// Sends a preview-click request for this input channel. It is ignored while a module edit
        /// is in progress, and also when the control or the pointer moved more than 4 pixels
        /// horizontally between press and release.
        /// </summary>
        private void FThreePreviewOnClick(EnumDspType dspType, double x, int index)
        {
            //如果正在编辑，则返回
            if (DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                return;

            // Example: pressed at x=100 and released at x=103 with the control still, the click
            // passes; released at x=105 it is treated as a drag and dropped. Without a recorded
            // press both stored values are 0.
            if (Math.Abs(this.PointToScreen(new Point(this.Margin.Left, this.Margin.Top)).X - posScreenTempo) > 4 || Math.Abs(x - posScreenMouse) > 4)
                return;

            // The request carries the channel index, INPUT as channel type, the module type and
            // its DspIndex, which the message manager passes on.
            Protocol.PreviewParam param = new Protocol.PreviewParam();
            param.chanIndex = tdataContext.ChanIndex;
            param.chanType = ChanType.INPUT;
            param.dspType = dspType;
            param.dspIndex = index;

            HelperCollection.DicMsgManager[devIP].PreviewParamOnClick(param);
        }

        /// <summary>
        /// Right-click version; it is blocked during an edit but has no drag check.
        /// </summary>
        private void FThreePreviewOnRightClick(EnumDspType dspType, int index)
        {
            //如果正在编辑，则返回
            if (DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                return;

            Protocol.PreviewParam param = new Protocol.PreviewParam();
            param.chanIndex = tdataContext.ChanIndex;
            param.chanType = ChanType.INPUT;
            param.dspType = dspType;
            param.dspIndex = index;

            HelperCollection.DicMsgManager[devIP].PreviewParamOnRightClick(param);
        }

        /// <summary>
        /// Captures the control's screen X, found by mapping its margin origin to screen space, and
        /// the pointer X, for the drag check in FThreePreviewOnClick.
        /// </summary>
        private void BaseView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            posScreenTempo = this.PointToScreen(new Point(this.Margin.Left, this.Margin.Top)).X;
            posScreenMouse = e.GetPosition(this).X;
        }

        /// <summary>
        /// Highlights the panel in the row under the pointer while the menu overlay is hovered,
        /// unless the context menu is open.
        /// </summary>
        private void grid_menu_MouseMove(object sender, MouseEventArgs e)
        {
            if (isInPreviewMainWindow)
                return;

            Point point = e.GetPosition(this);
            // The grid is treated as six equal rows: the top row plus up to five module rows.
            double gridHeight = grid_main.ActualHeight / 6;
            int index = (int)Math.Floor(point.Y / gridHeight);
            // Example: grid height 300 gives 50 per row, so y=130 gives row 2 and activates
            // listControl[1]. Row 0 leaves both rowIndex and the highlight unchanged.
            if (index > 0)
            {
                rowIndex = index;
                setContextMenuEnable(index);
            }
        }

        //离开menu
        private void grid_menu_MouseLeave(object sender, MouseEventArgs e)
        {
            // Highlights are cleared on leave only when no context menu holds the current row.
            if (!isInPreviewMainWindow)
            {
                resetMouseOn();
            }
        }

        //增加鼠标左键单击进入编辑
        private void us_OnLeftClickForTemp(object sender, MouseButtonEventArgs e)
        {
            // Click on the input gain area: it sends the same click or right-click request as a
            // module panel, using the device's AudioGain module. Nothing happens during an edit or
            // when no AudioGain module exists.
            if (DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                return;

            DspModule dspModule = DSPParamConfigCollection.GetDspModule(devIP, EnumDspType.AudioGain);
            if (dspModule != null)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    // The gain click goes through the same 4-pixel drag check as the module
                    // panels.
                    FThreePreviewOnClick(EnumDspType.AudioGain, e.GetPosition(this).X, dspModule.DspIndex);
                }
                else if (e.ChangedButton == MouseButton.Right)
                {
                    FThreePreviewOnRightClick(EnumDspType.AudioGain, dspModule.DspIndex);
                }
            }
        }

        //点击菜单，设置菜单可点击状态
        private void grid_menu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            //屏蔽offset的右键菜单
            if (rowIndex == 0)
            {
                // Row 0 holds no module, so its menu is suppressed by marking the event handled.
                e.Handled = true;
                return;
            }

            // Paste is offered only when the device's shared clipboard holds something.
            if (ParamManagerCollection.DicParamManager[devIP].InputModuleDataClipboard == null)
            {
                menuItem_paste.IsEnabled = false;
            }
            else
            {
                menuItem_paste.IsEnabled = true;
            }

            //先进行关掉有的，再进行打开是否有
            menuItem_exp.Visibility = Visibility.Visible;
            // All module items are first shown, then the loop below hides every family already
            // present in this channel, so each family appears at most once.
            menuItem_comp.Visibility = Visibility.Visible;
            menuItem_peq5.Visibility = Visibility.Visible;
            menuItem_peq8.Visibility = Visibility.Visible;
            menuItem_peq12.Visibility = Visibility.Visible;
            menuItem_agc.Visibility = Visibility.Visible;
            menuItem_afc8.Visibility = Visibility.Visible;
            menuItem_afc12.Visibility = Visibility.Visible;
            menuItem_afc16.Visibility = Visibility.Visible;
            menuItem_ducker.Visibility = Visibility.Visible;
            menuItem_gate.Visibility = Visibility.Visible;
            menuItem_spl.Visibility = Visibility.Visible;
            menuItem_geq10.Visibility = Visibility.Visible;
            menuItem_geq15.Visibility = Visibility.Visible;
            menuItem_geq31.Visibility = Visibility.Visible;
            menuItem_delay.Visibility = Visibility.Visible;

            // With no stored config for the device, every item stays visible.
            if (DSPParamConfigCollection.DicModuleConfig.ContainsKey(devIP))
            {
                DspModuleConfig dmc = DSPParamConfigCollection.DicModuleConfig[devIP];
                if (dmc.ListInputDspModel.Count <= tdataContext.ChanIndex)
                    return;
                //根据存储的模块列表，加入对应菜单
                List<DspModule> listDspModel = dmc.ListInputDspModel[tdataContext.ChanIndex];

                foreach (DspModule item in listDspModel)
                {
                    switch (item.DspType)
                    {
                        case EnumDspType.AudioExpander:
                            menuItem_exp.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.Compressor:
                            menuItem_comp.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.InPEQ5:
                        case EnumDspType.InPEQ8:
                        case EnumDspType.InPEQ12:
                            // A PEQ of any size hides all three sizes; likewise for AFC and GEQ
                            // below.
                            menuItem_peq5.Visibility = Visibility.Collapsed;
                            menuItem_peq8.Visibility = Visibility.Collapsed;
                            menuItem_peq12.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.AGC:
                            menuItem_agc.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.AFC_8:
                        case EnumDspType.AFC_12:
                        case EnumDspType.AFC_16:
                            menuItem_afc8.Visibility = Visibility.Collapsed;
                            menuItem_afc12.Visibility = Visibility.Collapsed;
                            menuItem_afc16.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.DUCKER:
                            menuItem_ducker.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.SPL:
                            menuItem_spl.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.GATE:
                            menuItem_gate.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.GEQ_10:
                        case EnumDspType.GEQ_15:
                        case EnumDspType.GEQ_31:
                            menuItem_geq10.Visibility = Visibility.Collapsed;
                            menuItem_geq15.Visibility = Visibility.Collapsed;
                            menuItem_geq31.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.AudioDelay:
                            menuItem_delay.Visibility = Visibility.Collapsed;
                            break;
                    }
                }
                // The clicked row's module is at list index rowIndex-1. If it is a sized family,
                // the other sizes are shown again so the row can be resized. Example: row 2 holds
                // InPEQ8, so peq5 and peq12 reappear, but a second PEQ cannot be added elsewhere.
                switch (listDspModel[rowIndex - 1].DspType)
                {
                    case EnumDspType.InPEQ5:
                        menuItem_peq8.Visibility = Visibility.Visible;
                        menuItem_peq12.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.InPEQ8:
                        menuItem_peq5.Visibility = Visibility.Visible;
                        menuItem_peq12.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.InPEQ12:
                        menuItem_peq8.Visibility = Visibility.Visible;
                        menuItem_peq5.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.AFC_8:
                        menuItem_afc16.Visibility = Visibility.Visible;
                        menuItem_afc12.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.AFC_12:
                        menuItem_afc16.Visibility = Visibility.Visible;
                        menuItem_afc8.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.AFC_16:
                        menuItem_afc8.Visibility = Visibility.Visible;
                        menuItem_afc12.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.GEQ_10:
                        menuItem_geq15.Visibility = Visibility.Visible;
                        menuItem_geq31.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.GEQ_15:
                        menuItem_geq10.Visibility = Visibility.Visible;
                        menuItem_geq31.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.GEQ_31:
                        menuItem_geq15.Visibility = Visibility.Visible;
                        menuItem_geq10.Visibility = Visibility.Visible;
                        break;
                }
            }
            // Freezes rowIndex and the highlight until the menu closes, so the chosen command
            // applies to the row that was clicked.
            isInPreviewMainWindow = true;
            setContextMenuEnable(rowIndex);
        }

        private void grid_menu_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            // Unfreezes row tracking and clears every highlight once the menu is gone.
            isInPreviewMainWindow = false;
            resetMouseOn();
        }

        /// <summary>
        /// Records the row at press time as well, so a right-click opens the menu for the row
        /// actually pressed, using the same six-way split as grid_menu_MouseMove.
        /// </summary>
        private void grid_main_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(this);
            double gridHeight = grid_main.ActualHeight / 6;
            rowIndex = (int)Math.Floor(point.Y / gridHeight);
        }

        /// <summary>
        /// 设置菜单状态
        /// </summary>
        private void setContextMenuEnable(int index)
        {
            // Activates listControl[index-1] and deactivates every other panel. Index 0 is
            // ignored, and an index past the list end leaves all panels inactive.
            if (index == 0)
                return;

            for (int i = 0; i < listControl.Count; i++)
            {
                if (index - 1 == i)
                    listControl[i].IsActived = true;
                else
                    listControl[i].IsActived = false;
            }
        }

        /// <summary>
        /// Clears the highlight on BaseView children of grid_main, starting at child 1 so child 0
        /// is left alone.
        /// </summary>
        private void resetMouseOn()
        {
            for (int i = 1; i < grid_main.Children.Count; i++)
            {
                if (grid_main.Children[i] is BaseView)
                {
                    (grid_main.Children[i] as BaseView).IsActived = false;
                }
            }
        }

        /// <summary>
        /// Delete replaces the clicked row with a blank placeholder.
        /// </summary>
        private void menuItem_delete_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.NONE);
        }

        /// <summary>
        /// Each module menu item calls RemoveDspModule with the chosen type. That call clears
        /// whatever is in the row and installs the chosen module there.
        /// </summary>
        private void menuItem_exp_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.AudioExpander);
        }

        private void menuItem_comp_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.Compressor);
        }

        private void menuItem_peq5_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.InPEQ5);
        }

        private void menuItem_peq8_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.InPEQ8);
        }

        private void menuItem_peq12_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.InPEQ12);
        }

        private void menuItem_geq10_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.GEQ_10);
        }

        private void menuItem_geq15_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.GEQ_15);
        }

        private void menuItem_geq31_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.GEQ_31);
        }

        private void menuItem_agc_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.AGC);
        }

        private void menuItem_ducker_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.DUCKER);
        }

        private void menuItem_gate_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.GATE);
        }

        private void menuItem_spl_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.SPL);
        }

        private void menuItem_afc8_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.AFC_8);
        }

        private void menuItem_afc12_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.AFC_12);
        }

        private void menuItem_afc16_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.AFC_16);
        }

        private void menuItem_delay_Click(object sender, RoutedEventArgs e)
        {
            RemoveDspModule(rowIndex, EnumDspType.AudioDelay);
        }

        /// <summary>
        /// 对应的输入模块内容删除操作，防止输入端体积过大，隐藏不必要的部分
        /// </summary>
        /// <param name="index">删除的区域</param>
        /// <param name="type">将要添加类型，如果为NONE，则是直接删除</param>
        private void RemoveDspModule(int index, EnumDspType type)
        {
            //获取对应的模块信息
            DspModuleConfig dmc = DSPParamConfigCollection.DicModuleConfig[devIP];
            // index is the 1-based row, so listControl[index-1] and listDspModel[index-1] are the
            // slot being replaced. Nothing is done when the channel is not in the stored lists.
            if (dmc.ListInputDspModel.Count <= tdataContext.ChanIndex)
                return;
            List<DspModule> listDspModel = dmc.ListInputDspModel[tdataContext.ChanIndex];

            int tempoIndex = 0;
            if (index - 1 < listDspModel.Count)
            {
                tempoIndex = listDspModel[index - 1].DspIndex;
            }

            //隐藏并置于底层
            listControl[index - 1].Visibility = Visibility.Collapsed;
            // The old panel is hidden and pushed to the bottom layer, and its parameters are reset
            // if its DataContext is a BaseParam.
            Canvas.SetZIndex(listControl[index - 1], -1);
            //重置
            if (listControl[index - 1].DataContext != null)
            {
                BaseParam bp = listControl[index - 1].DataContext as BaseParam;
                if (bp != null)
                {
                    bp.ResetParam();
                }
            }
            // The old panel moves to the end of listControl, freeing position index-1 and shifting
            // later panels up by one. Example: with 15 entries and index 2, the panel at 1 goes to
            // 14 and the one from 2 moves to 1 until the new panel is moved in.
            listControl.Move(index - 1, listControl.Count - 1);

            // Default band count for the GEQ branch; only that branch changes or reads it.
            int setRowIndex = 31;
            // Looks up an existing panel of the requested family. The old panel keeps its Tag
            // while hidden, so switching a row to another size of the same family finds that panel
            // and moves it back into place. InPEQ8 to InPEQ12 in row 2 reuses the PEQ panel with
            // NSection 12.
            BaseView tempo = FindUsControl(type);
            switch (type)
            {
                case EnumDspType.AudioExpander:
                    {
                        us_preview_expander newctl = new us_preview_expander();
                        // No panel of this family exists yet for this device type: the new control
                        // is added to the grid and inserted at index-1, so listControl grows by
                        // one.
                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_expander;
                            // During an edit the reused expander gets a fresh, initialised
                            // Expander as DataContext; otherwise it keeps its current context.
                            if (DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                            {
                                Models.Expander newExp = new Models.Expander();
                                newExp.InitParam(deviceType, devIP);
                                newctl.DataContext = newExp;
                            }
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);
                        }
                        newctl.DevIP = devIP;
                        newctl.Visibility = Visibility.Visible;
                        // Row equals index and z-index is index+1, matching InitData's i+1 row and
                        // i+2 z for list position i = index-1.
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.Tag = type;
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.AudioDelay:
                    {
                        us_preview_delay newctl = new us_preview_delay();
                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_delay;
                            // A Delay is created on every reuse, but it is initialised and bound
                            // only while editing.
                            Delay tempoDelay = new Delay();
                            //如果是编辑状态则需要进行初始化
                            if (DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                            {
                                tempoDelay.InitParam(deviceType, devIP);
                                newctl.DataContext = tempoDelay;
                            }
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);
                        }
                        newctl.DevIP = devIP;
                        newctl.Tag = type;
                        newctl.Visibility = Visibility.Visible;
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.Compressor:
                    {
                        us_preview_compress newctl = new us_preview_compress();

                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_compress;
                            if (DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                            {
                                Compress newValue = new Compress();
                                newValue.InitParam(deviceType, devIP);
                                newctl.DataContext = newValue;
                            }
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);
                        }
                        newctl.DevIP = devIP;
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.Tag = type;
                        newctl.Visibility = Visibility.Visible;
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.InPEQ5:
                case EnumDspType.InPEQ8:
                case EnumDspType.InPEQ12:
                    {
                        us_preview_inPeq newctl = new us_preview_inPeq();
                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_inPeq;
                            // PEQ reuse always builds a fresh PEQ with the chosen section count
                            // and stores it on the module record; the panel's own data context is
                            // not changed here.
                            PEQ newValue = new PEQ();
                            switch (type)
                            {
                                case EnumDspType.InPEQ5:
                                    newValue.Nsection = 5;
                                    newctl.NSection = 5;
                                    break;
                                case EnumDspType.InPEQ8:
                                    newValue.Nsection = 8;
                                    newctl.NSection = 8;
                                    break;
                                case EnumDspType.InPEQ12:
                                    newValue.Nsection = 12;
                                    newctl.NSection = 12;
                                    break;
                            }
                            newValue.InitParam(deviceType, devIP);
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);

                            //添加本地数据表格
                            listDspModel[index - 1].Params = newValue;
                        }
                        newctl.DevIP = devIP;
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.Tag = type;
                        newctl.Visibility = Visibility.Visible;
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.GEQ_10:
                case EnumDspType.GEQ_15:
                case EnumDspType.GEQ_31:
                    {
                        us_preview_geq newctl = new us_preview_geq();
                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_geq;
                            // The band count is set both on the panel and in setRowIndex, which
                            // then sizes the parameter object below.
                            switch (type)
                            {
                                case EnumDspType.GEQ_10:
                                    setRowIndex = 10;
                                    newctl.NSection = 10;
                                    break;
                                case EnumDspType.GEQ_15:
                                    setRowIndex = 15;
                                    newctl.NSection = 15;
                                    break;
                                case EnumDspType.GEQ_31:
                                    setRowIndex = 31;
                                    newctl.NSection = 31;
                                    break;
                            }
                            //结果后续处理
                            GEQ newValue = newctl.TDataContext as GEQ;
                            if (newValue == null)
                            {
                                newValue = new GEQ();
                                newValue.DspType = type;
                                newValue.Nsection = (short)setRowIndex;
                                newValue.InitParam(deviceType, devIP);
                                newctl.TDataContext = newValue;
                            }

                            // The band count is applied and InitParam run for both the reused and
                            // the new GEQ, so a newly created one is initialised twice.
                            newValue.Nsection = (short)setRowIndex;
                            newValue.InitParam(deviceType, devIP);
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);

                            //添加本地数据表格
                            listDspModel[index - 1].Params = newValue;
                        }
                        newctl.DevIP = devIP;
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.Tag = type;
                        newctl.Visibility = Visibility.Visible;
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.AGC:
                    {
                        us_preview_agc newctl = new us_preview_agc();
                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_agc;
                            if (DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                            {
                                AGC newValue = new AGC();
                                newValue.InitParam(deviceType, devIP);
                                newctl.DataContext = newValue;
                            }
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);
                        }
                        newctl.DevIP = devIP;
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.Tag = type;
                        newctl.Visibility = Visibility.Visible;
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.AFC_8:
                case EnumDspType.AFC_12:
                case EnumDspType.AFC_16:
                    {
                        us_preview_afc newctl = new us_preview_afc();
                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_afc;
                            // Same reuse-or-create rule as GEQ: the panel's AFC object keeps its
                            // identity and only its filter count and init change.
                            AFC newValue = newctl.TDataContext as AFC;
                            if (newValue == null)
                            {
                                newValue = new AFC();
                                newctl.TDataContext = newValue;
                            }
                            switch (type)
                            {
                                case EnumDspType.AFC_8:
                                    newValue.FilterNum = 8;
                                    newctl.FilterNum = 8;
                                    break;
                                case EnumDspType.AFC_12:
                                    newValue.FilterNum = 12;
                                    newctl.FilterNum = 12;
                                    break;
                                case EnumDspType.AFC_16:
                                    newValue.FilterNum = 16;
                                    newctl.FilterNum = 16;
                                    break;
                            }
                            newValue.InitParam(deviceType, devIP);
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);

                            //添加本地数据表格
                            listDspModel[index - 1].Params = newValue;
                        }
                        newctl.DevIP = devIP;
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.Tag = type;
                        newctl.Visibility = Visibility.Visible;
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.DUCKER:
                    {
                        us_preview_ducker newctl = new us_preview_ducker();
                        // Ducker parameters are replaced when the panel has none, holds another
                        // type, or an edit is in progress; otherwise the panel and record keep
                        // their current object.
                        Ducker newValue = new Ducker();
                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_ducker;
                            if (newctl.TDataContext == null || !(newctl.TDataContext is Ducker) || DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                            {
                                newValue.InitParam(deviceType, devIP);
                                newctl.TDataContext = newValue;
                                listDspModel[index - 1].Params = newValue;

                            }
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);
                        }
                        newctl.DevIP = devIP;
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.Tag = type;
                        newctl.Visibility = Visibility.Visible;
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.SPL:
                    {
                        us_preview_spl newctl = new us_preview_spl();
                        SPL newValue = new SPL();
                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_spl;
                            // Same replacement rule as the ducker, applied to SPL.
                            if (newctl.TDataContext == null || !(newctl.TDataContext is SPL) || DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                            {
                                newValue.InitParam(deviceType, devIP);
                                newctl.TDataContext = newValue;
                                listDspModel[index - 1].Params = newValue;
                            }
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);
                        }
                        newctl.DevIP = devIP;
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.Tag = type;
                        newctl.Visibility = Visibility.Visible;
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.GATE:
                    {
                        us_preview_gate newctl = new us_preview_gate();
                        Gate newValue = new Gate();
                        if (tempo == null)
                        {
                            grid_main.Children.Add(newctl);
                            listControl.Insert(index - 1, newctl);
                        }
                        else
                        {
                            newctl = tempo as us_preview_gate;
                            // Same replacement rule as the ducker, applied to the gate.
                            if (newctl.TDataContext == null || !(newctl.TDataContext is Gate) || DSPParamConfigCollection.DicDSPParamConfig[devIP].IsModuleEditting)
                            {
                                newValue.InitParam(deviceType, devIP);
                                newctl.TDataContext = newValue;
                                listDspModel[index - 1].Params = newValue;
                            }
                            newValue.InitParam(deviceType, devIP);
                            int indexO = listControl.IndexOf(newctl);
                            listControl.Move(indexO, index - 1);
                        }
                        newctl.DevIP = devIP;
                        Grid.SetRow(newctl, index);
                        Canvas.SetZIndex(newctl, index + 1);
                        newctl.Tag = type;
                        newctl.Visibility = Visibility.Visible;
                        newctl.PreviewMouseUp -= us_OnPreviewMouseUp;
                        newctl.PreviewMouseUp += us_OnPreviewMouseUp;
                        break;
                    }
                case EnumDspType.NONE:
                    {
                        // Takes the first hidden placeholder tagged NONE and moves it into the
                        // emptied slot. When none is left, as on device types without
                        // placeholders, the row stays empty.
                        BaseView btemp = listControl.FirstOrDefault(c => c.Visibility == Visibility.Collapsed && (EnumDspType)c.Tag == EnumDspType.NONE);
                        if (btemp != null)
                        {
                            int indexO = listControl.IndexOf(btemp);
                            listControl.Move(indexO, index - 1);
                            btemp.Visibility = Visibility.Visible;
                            btemp.Tag = type;
                            Grid.SetRow(btemp, index);
                            Canvas.SetZIndex(btemp, index + 1);
                        }
                        break;
                    }
            }

            //设定本地数据，并判断是否已编辑过
            if (index - 1 < listDspModel.Count)
            {
                // The new type is written back only if the channel list has an entry at this
                // position.
                listDspModel[index - 1].DspType = type;
            }
            // Marks the device configuration as edited, then recalculates the input CPU load for
            // the changed module set.
            DSPParamConfigCollection.DicDSPParamConfig[devIP].ModuleBeEditted = true;

            //容量计算
            ParamManagerCollection.DicParamManager[devIP].CaculateCPUInput();
        }

        //根据类型查找相应测量仪
        private BaseView FindUsControl(EnumDspType type)
        {
            // Searches grid_main's children, not listControl, so panels created later by
            // RemoveDspModule are found too. It returns the first match in child order, or null.
            foreach (object entity in grid_main.Children)
            {
                if (entity is BaseView)
                {
                    BaseView bucontrol = entity as BaseView;
                    switch (type)
                    {
                        //5个共1个测试仪
                        case EnumDspType.InPEQ5: //合并
                        // The three PEQ sizes share one panel, so a panel tagged with any size
                        // counts as a match; the AFC and GEQ groups below work the same way.
                        case EnumDspType.InPEQ8:
                        case EnumDspType.InPEQ12:
                            if (bucontrol.Tag != null && (EnumDspType)bucontrol.Tag == EnumDspType.InPEQ5 || (EnumDspType)bucontrol.Tag == EnumDspType.InPEQ8 || (EnumDspType)bucontrol.Tag == EnumDspType.InPEQ12)
                                return bucontrol;
                            break;
                        case EnumDspType.AFC_8: //合并
                        case EnumDspType.AFC_12:
                        case EnumDspType.AFC_16:
                            if (bucontrol.Tag != null && (EnumDspType)bucontrol.Tag == EnumDspType.AFC_8 || (EnumDspType)bucontrol.Tag == EnumDspType.AFC_12 || (EnumDspType)bucontrol.Tag == EnumDspType.AFC_16)
                                return bucontrol;
                            break;
                        case EnumDspType.GEQ_10:
                        case EnumDspType.GEQ_15:
                        case EnumDspType.GEQ_31:
                            if (bucontrol.Tag != null && (EnumDspType)bucontrol.Tag == EnumDspType.GEQ_10 || (EnumDspType)bucontrol.Tag == EnumDspType.GEQ_15 || (EnumDspType)bucontrol.Tag == EnumDspType.GEQ_31)
                                return bucontrol;
                            break;


                        default: //单个控制响应
                            // Exact tag match for single-variant types; for NONE this returns a
                            // placeholder.
                            if (bucontrol.Tag != null && (EnumDspType)bucontrol.Tag == type)
                                return bucontrol;
                            break;
                    }
                }
            }

            return null;
        }
        #endregion

        #region Sub methods

        /// <summary>
        /// 清空当前通道模块
        /// </summary>
        private void ClearAll()
        {
            // Clears this channel. All panels are hidden, rows 1 to 5 are reset to placeholders,
            // and the other controls for the device are told which channel was cleared.
            foreach (BaseView bucontrol in listControl)
            {
                bucontrol.Visibility = Visibility.Collapsed;
            }

            //增益不允许
            for (int i = 1; i < 6 && i <= listControl.Count; i++)
            {
                // Rows 1 to 5 only, capped by listControl's size: a three-panel DSP6060 list
                // clears rows 1 to 3. Row 0, the gain row, is never touched.
                RemoveDspModule(i, EnumDspType.NONE);
            }

            // The notice carries this channel's index.
            HelperCollection.DicMsgManager[devIP].NotifyClearInputModule(new ClearModuleEventArgs() { ChanIndex = tdataContext.ChanIndex });
        }

        /// <summary>
        /// 输入参数全部清除
        /// </summary>
        private void menuItem_clear_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation and clears only this channel on YES.
            PopupWindow popup = new PopupWindow();
            string sMessage = this.TryFindResource("ID_MESSAGE_BOX3").ToString();//清空会使该输入信号路由上的所有模块被删除，确定要清空吗？
            EnumDialogResult result = popup.ShowMessage(sMessage, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
            if (result == EnumDialogResult.YES)
            {
                ClearAll();
            }
        }

        /// <summary>
        /// 全部输入参数清除
        /// </summary>
        private void menuItem_clearAll_Click(object sender, RoutedEventArgs e)
        {
            // On YES the clear-all request is broadcast. clearAllInput, which this control
            // registers for ClearAllInputModule in InitData, handles that event by calling
            // ClearAll.
            PopupWindow popup = new PopupWindow();
            string sMessage = this.TryFindResource("ID_MESSAGE_BOX4").ToString();//清空会使所有输入信号路由上的模块被删除，确定要清空全部输入吗？
            EnumDialogResult result = popup.ShowMessage(sMessage, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
            if (result == EnumDialogResult.YES)
            {
                HelperCollection.DicMsgManager[devIP].NotifyClearAllInputModule();
            }
        }

        /// <summary>
        /// Handler for the device's ClearAllInputModule event.
        /// </summary>
        private void clearAllInput(object sender, NetEventArgs e)
        {
            ClearAll();
        }

        /// <summary>
        /// 复制当前通道模块
        /// </summary>
        private void menuItem_copyChan_Click(object sender, RoutedEventArgs e)
        {
            // The clipboard receives the live module list, not a copy, so later edits to this
            // channel change what a paste applies.
            ParamManagerCollection.DicParamManager[devIP].InputModuleDataClipboard = DSPParamConfigCollection.DicModuleConfig[devIP].ListInputDspModel[tdataContext.ChanIndex];
        }

        /// <summary>
        /// 复制所有输入参数
        /// </summary>
        private void menuItem_copyAll_Click_1(object sender, RoutedEventArgs e)
        {
            // Stores this channel's list on the clipboard and raises InputModulePasted with it;
            // pasteInputParam is this control's handler for that event.
            ParamManagerCollection.DicParamManager[devIP].InputModuleDataClipboard = DSPParamConfigCollection.DicModuleConfig[devIP].ListInputDspModel[tdataContext.ChanIndex];
            HelperCollection.DicMsgManager[devIP].NotifyInputModulePasted(ParamManagerCollection.DicParamManager[devIP].InputModuleDataClipboard);
        }


        /// <summary>
        /// 粘贴模块
        /// </summary>
        private void menuItem_paste_Click(object sender, RoutedEventArgs e)
        {
            // Pastes the shared clipboard into this channel when it is not empty.
            if (ParamManagerCollection.DicParamManager[devIP].InputModuleDataClipboard != null)
            {
                List<DspModule> modules = ParamManagerCollection.DicParamManager[devIP].InputModuleDataClipboard as List<DspModule>;
                pasteDspModules(modules);
            }
        }

        /// <summary>
        /// Applies a module list to this channel row by row. Only each module's DspType is passed
        /// on; its Params are not read here. Example: [Compressor, InPEQ8, NONE] gives row 1 a
        /// compressor, row 2 an 8-section PEQ and row 3 a placeholder.
        /// </summary>
        private void pasteDspModules(List<DspModule> modules)
        {
            // Needs a non-null list and a stored entry for this channel; otherwise nothing
            // changes.
            if (modules != null && DSPParamConfigCollection.DicModuleConfig[devIP].ListInputDspModel.Count > tdataContext.ChanIndex)
            {
                List<DspModule> listDspModel = DSPParamConfigCollection.DicModuleConfig[devIP].ListInputDspModel[tdataContext.ChanIndex];
                int i = 1;

                // Every panel is hidden first, so only rows rebuilt by RemoveDspModule below
                // become visible.
                for (int j = 0; j < listControl.Count; j++)
                {
                    listControl[j].Visibility = Visibility.Collapsed;
                }

                foreach (DspModule item in modules)
                {
                    RemoveDspModule(i, item.DspType);
                    i++;
                }
            }
        }

        #endregion

    }
}
