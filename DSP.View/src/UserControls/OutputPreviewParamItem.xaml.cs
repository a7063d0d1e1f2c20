/*
 * Shows one output channel's processing chain as four stacked preview slots with an output row
 * below, and lets the user rearrange that chain. On each DataContext change, UpdateData reads the
 * channel's module list from DSPParamConfigCollection and binds each matching preview block to its
 * parameters in ParamManagerCollection. It also reorders mControlList so that list position i is
 * grid row i. Hovering or right-pressing picks a slot (mIndex), and context menu items call
 * ClearAModuleInGrid, which swaps that slot's block and writes the new type back into the shared
 * module list. Copy, paste and clear-all use the device's clipboard and message-manager events, so
 * other subscribed controls react too.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.View.UserControls.Preview;
using SimpleMvvmToolkit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.View.UserControls
{
    /// <summary>
    /// OutputPreviewParamItem.xaml 的交互逻辑
    /// </summary>
    public partial class OutputPreviewParamItem : UserControl
    {
        /// <summary>
        /// Device key for every dictionary lookup in this control. It is set only in UpdateData, so
        /// the menu and mouse handlers depend on a model having been bound first.
        /// </summary>
        IPAddress mDevIP;
        /// <summary>
        /// The bound OutputParamPreviewModel. Its ChanIndex selects which entry of
        /// ListOutputDspModel this control shows and edits.
        /// </summary>
        private OutputParamPreviewModel mModel;
        /// <summary>
        /// One reusable preview block per module kind. Initial puts them back into grid_main, and
        /// UpdateData rebinds them rather than creating new ones.
        /// </summary>
        private us_preview_xover us_preview_xover1 = new us_preview_xover();
        private us_preview_outPeq us_preview_outPeq1 = new us_preview_outPeq();
        private us_preview_delay us_preview_delay1 = new us_preview_delay();
        private us_preview_limiter us_preview_limiter1 = new us_preview_limiter();
        private us_preview_geq us_preview_geq1 = new us_preview_geq();
        /// <summary>
        /// Display order of the BaseView children. Entries 0 to 3 are the four visible slots, laid
        /// out by row and z-index in UpdateData and ClearAModuleInGrid; later entries are hidden
        /// spares. Moving an entry in this list, not in grid_main.Children, changes which slot it
        /// fills.
        /// </summary>
        private ObservableCollection<BaseView> mControlList = new ObservableCollection<BaseView>();
        /// <summary>
        /// 输出预览是 Output还是 Output.Aux
        /// </summary>
        public EnumDeviceType DeviceType
        {
            get { return mDeviceType; }
            set
            {
                // Rebuilds only when the value changes, so UpdateData can assign the model's type
                // on every DataContext change without discarding the current blocks.
                if (mDeviceType != value)
                {
                    mDeviceType = value;
                    Initial();
                }
            }
        }

        private EnumDeviceType mDeviceType;
        /// <summary>
        /// Screen X of the control's margin corner, captured on mouse press by display and compared
        /// in displayModule.
        /// </summary>
        private double mLeft;
        /// <summary>
        /// Pointer X relative to this control at mouse press. A release more than 4 pixels away
        /// from it is not treated as a click.
        /// </summary>
        private double mMouseX;
        /// <summary>
        /// True while the slot context menu is open. Hover tracking is frozen meanwhile, so the
        /// highlighted slot stays the one the menu will change.
        /// </summary>
        private bool mIsMenuOpened;
        /// <summary>
        /// Slot under the pointer, taken from the last mouse move or right press. Every menu
        /// handler acts on this slot, and 4 means the output row.
        /// </summary>
        private int mIndex;
        public OutputPreviewParamItem()
        {
            // InitializeComponent runs first so that grid_main, border_output and the menu items
            // exist before any handler touches them.
            InitializeComponent();
            Initialize();
        }
        #region Preview Khởi tạo, vẽ preview live hiển thị
        /// <summary>
        /// Khởi tạo và gắn sự kiện
        /// </summary>
        private void Initialize()
        {
            // Nothing is built here. The slots are created by the DeviceType setter and filled by
            // UpdateData once a DataContext arrives.
            DataContextChanged += UserControl_DataContextChanged_1; ;
        }
        /// <summary>
        /// Khởi tạo preview
        /// </summary>
        private void Initial()
        {
            // A later type change builds the blocks again, so those of the earlier type are taken
            // out of the grid first.
            foreach (BaseView view in mControlList)
            {
                grid_main.Children.Remove(view);
            }
            mControlList.Clear();
            // These tags are only initial labels. UpdateData overwrites the Tag of each block it
            // binds, and getBaseViewToPreview finds blocks by Tag.
            us_preview_xover1.Tag = EnumDspType.MIXER;
            // mSplit is hidden here because the crossover block starts in slot 0;
            // ClearAModuleInGrid shows it for any slot after the first.
            us_preview_xover1.mSplit.Visibility = Visibility.Collapsed;                
            grid_main.Children.Add(us_preview_xover1);
            us_preview_outPeq1.Tag = EnumDspType.PEQ_8;
            grid_main.Children.Add(us_preview_outPeq1);
            us_preview_delay1.Tag = EnumDspType.DELAY;
            grid_main.Children.Add(us_preview_delay1);
            us_preview_limiter1.Tag = EnumDspType.LIMITER;
            grid_main.Children.Add(us_preview_limiter1);
            // VIOAMP gets neither the GEQ block nor the blank placeholders; both are added only
            // for other device types.
            if (mDeviceType != EnumDeviceType.VIOAMP)
            {
                us_preview_geq1.Tag = EnumDspType.GEQ_31;
                grid_main.Children.Add(us_preview_geq1);                     
                // Four hidden views tagged NONE serve as blank slots. ClearAModuleInGrid with NONE
                // moves one of them into a slot that is being emptied.
                for (int i = 0; i < 4; i++)
                {
                    BaseView base_view = new BaseView();
                    base_view.TitleVisibility = Visibility.Collapsed;
                    base_view.CloseButtonVisibility = Visibility.Collapsed;
                    base_view.Visibility = Visibility.Collapsed;
                    base_view.Tag = EnumDspType.NONE;
                    grid_main.Children.Add(base_view);
                }         
            
            }
            // mControlList is rebuilt in grid child order, so before UpdateData reorders it the
            // list begins xover, PEQ, delay, limiter, followed by GEQ and the blanks when present.
            foreach (var i in grid_main.Children)
            {
                if (i is BaseView)
                {
                    mControlList.Add((BaseView)i);
                }
            }
        }
        /// <summary>
        /// Xóa bộ lọc hiển thị
        /// </summary>
        /// <param name="a">Ẩn hiện</param>
        private void ClearModuleInGrid(Visibility a)
        {
            // Shows or hides the five fixed blocks together. Blank placeholders and blocks created
            // later by ClearAModuleInGrid are not touched here.
            us_preview_xover1.Visibility = a;
            us_preview_outPeq1.Visibility = a;
            us_preview_delay1.Visibility = a;
            us_preview_limiter1.Visibility = a;
            us_preview_geq1.Visibility = a;
            // Collapsing also drops every grid child to z-index -1, so nothing from the previous
            // binding stays above the slots until UpdateData assigns z-order 1 to 4 again.
            if (a == Visibility.Collapsed)
            {
                foreach (UIElement i in grid_main.Children)
                {
                    Panel.SetZIndex(i, -1);
                }
            }
        }
        /// <summary>
        /// Cập nhật khi dữ liệu thay đổi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Every DataContext change rebinds the whole preview.
            UpdateData();
        }
        /// <summary>
        /// Cập nhật dữ liệu hiển thị preview của filter
        /// </summary>
        private void UpdateData()
        {
            // If DataContext is null or not an OutputParamPreviewModel, mModel becomes null and
            // the displayed blocks are left as they are.
            mModel = DataContext as OutputParamPreviewModel;
            if (mModel != null)
            {
                mDevIP = mModel.DevIP;
                // Assigning DeviceType may run Initial and rebuild the blocks, so this must happen
                // before they are hidden and rebound below.
                DeviceType = mModel.DeviceType;
                ClearModuleInGrid(Visibility.Collapsed);
                //edit
                HelperCollection.DicMsgManager[mDevIP].ModuleEditted -= DispatcherMessageEventHandler_ModuleEditted;
                HelperCollection.DicMsgManager[mDevIP].ModuleUnEditted -= DispatcherMessageEventHandler_ModuleUnEditted;
                HelperCollection.DicMsgManager[mDevIP].ModuleEditted += DispatcherMessageEventHandler_ModuleEditted;
                HelperCollection.DicMsgManager[mDevIP].ModuleUnEditted += DispatcherMessageEventHandler_ModuleUnEditted;
                //paste
                HelperCollection.DicMsgManager[mDevIP].OutputMoudlePasted -= DispatcherMessageEventHandler_OutputMoudlePasted;
                HelperCollection.DicMsgManager[mDevIP].OutputMoudlePasted += DispatcherMessageEventHandler_OutputMoudlePasted;
                //clear all
                HelperCollection.DicMsgManager[mDevIP].ClearAllOutputModule -= DispatcherMessageEventHandler_ClearAllModule;
                HelperCollection.DicMsgManager[mDevIP].ClearAllOutputModule += DispatcherMessageEventHandler_ClearAllModule;
                if (DSPParamConfigCollection.DicModuleConfig.ContainsKey(mDevIP))
                {
                    // mConfig belongs to the device, and its ListOutputDspModel holds one module
                    // list per output channel, indexed by ChanIndex.
                    DspModuleConfig mConfig = DSPParamConfigCollection.DicModuleConfig[mDevIP];
                    // A channel index past the configured output channels returns here with every
                    // block still hidden.
                    if (mConfig.ListOutputDspModel.Count <= mModel.ChanIndex)
                        return;
                    List<DspModule> moduleColllection = mConfig.ListOutputDspModel[mModel.ChanIndex];
                    int index = -1;
                    // Module i of the channel goes into slot i, because its block is moved to
                    // position i of mControlList. Example: with modules [PEQ_8, XOVER, DELAY,
                    // LIMITER] and the list starting [xover, peq, delay, limiter], at i=0 peq
                    // moves from 1 to 0, giving [peq, xover, delay, limiter], and the later moves
                    // leave that order unchanged.
                    for (int i = 0; i < moduleColllection.Count; i++)
                    {
                        switch (moduleColllection[i].DspType)
                        {
                            case EnumDspType.XOVER://xover
                                us_preview_xover1.DevIP = mDevIP;
                                us_preview_xover1.Tag = moduleColllection[i].DspType;
                                us_preview_xover1.DspIndex = moduleColllection[i].DspIndex;
                                // IndexOf returns -1 only when the block is not in mControlList,
                                // and then no reordering happens.
                                index = mControlList.IndexOf(us_preview_xover1);
                                if (index > -1) mControlList.Move(index, i);
                                us_preview_xover1.Visibility = Visibility.Visible;
                                // The parameter object is looked up by the module's DspIndex and
                                // cast to the block's model type. The mouse handler is detached
                                // and reattached so that it is attached exactly once.
                                us_preview_xover1.TDataContext = (Models.XOver)ParamManagerCollection.DicParamManager[mDevIP].DspParamDic[moduleColllection[i].DspIndex];
                                us_preview_xover1.PreviewMouseUp -= Base_OnPreviewMouseUp;
                                us_preview_xover1.PreviewMouseUp += Base_OnPreviewMouseUp;
                                break;
                            case EnumDspType.PEQ_5:
                            case EnumDspType.PEQ_8:
                            case EnumDspType.PEQ_12://パラメトリック ・イコライザ
                                us_preview_outPeq1.DevIP = mDevIP;
                                us_preview_outPeq1.Tag = (EnumDspType)moduleColllection[i].DspType;
                                us_preview_outPeq1.DspIndex = moduleColllection[i].DspIndex;
                                us_preview_outPeq1.Visibility = Visibility.Visible;
                                //sap xep lai thu tu hien thi
                                index = mControlList.IndexOf(us_preview_outPeq1);
                                if (index > -1) mControlList.Move(index, i);
                                //so section hien thi
                                switch ((EnumDspType)moduleColllection[i].DspType)
                                {
                                    case EnumDspType.PEQ_5:
                                        us_preview_outPeq1.NSection = 5;
                                        break;
                                    case EnumDspType.PEQ_8:
                                        us_preview_outPeq1.NSection = 8;
                                        break;
                                    case EnumDspType.PEQ_12:
                                        us_preview_outPeq1.NSection = 12;
                                        break;
                                }
                                us_preview_outPeq1.TDataContext = (Models.PEQ)ParamManagerCollection.DicParamManager[mDevIP].DspParamDic[moduleColllection[i].DspIndex];
                                us_preview_outPeq1.PreviewMouseUp -= Base_OnPreviewMouseUp;
                                us_preview_outPeq1.PreviewMouseUp += Base_OnPreviewMouseUp;
                                break;
                            case EnumDspType.GEQ_10://GEQ
                            case EnumDspType.GEQ_15:
                            case EnumDspType.GEQ_31:
                                us_preview_geq1.DevIP = mDevIP;
                                us_preview_geq1.DspIndex = moduleColllection[i].DspIndex;
                                index = mControlList.IndexOf(us_preview_geq1);
                                if (index > -1) mControlList.Move(index, i);
                                // As with PEQ, one GEQ block serves 10, 15 and 31 bands, and
                                // NSection is taken from the module type.
                                switch ((EnumDspType)moduleColllection[i].DspType)
                                {
                                    case EnumDspType.GEQ_10:
                                        us_preview_geq1.NSection = 10;
                                        break;
                                    case EnumDspType.GEQ_15:
                                        us_preview_geq1.NSection = 15;
                                        break;
                                    case EnumDspType.GEQ_31:
                                        us_preview_geq1.NSection = 31;
                                        break;
                                }
                                us_preview_geq1.TDataContext = (GEQ)ParamManagerCollection.DicParamManager[mDevIP].DspParamDic[moduleColllection[i].DspIndex];
                                us_preview_geq1.Tag = (EnumDspType)moduleColllection[i].DspType;
                                us_preview_geq1.Visibility = Visibility.Visible;
                                us_preview_geq1.PreviewMouseUp -= Base_OnPreviewMouseUp;
                                us_preview_geq1.PreviewMouseUp += Base_OnPreviewMouseUp;
                                break;
                            case EnumDspType.DELAY://delay
                                us_preview_delay1.DevIP = mDevIP;
                                us_preview_delay1.Tag = moduleColllection[i].DspType;
                                us_preview_delay1.DspIndex = moduleColllection[i].DspIndex;
                                us_preview_delay1.Visibility = Visibility.Visible;
                                //sap xep thu tu
                                index = mControlList.IndexOf(us_preview_delay1);
                                if (index > -1) mControlList.Move(index, i);
                                us_preview_delay1.TDataContext = (Models.Delay)ParamManagerCollection.DicParamManager[mDevIP].DspParamDic[moduleColllection[i].DspIndex];
                                us_preview_delay1.PreviewMouseUp -= Base_OnPreviewMouseUp;
                                us_preview_delay1.PreviewMouseUp += Base_OnPreviewMouseUp;
                                break;
                            case EnumDspType.LIMITER://limiter
                                us_preview_limiter1.DevIP = mDevIP;
                                us_preview_limiter1.Tag = moduleColllection[i].DspType;
                                us_preview_limiter1.DspIndex = moduleColllection[i].DspIndex;
                                us_preview_limiter1.Visibility = Visibility.Visible;
                                //sap xep thu tu
                                index = mControlList.IndexOf(us_preview_limiter1);
                                if (index > -1) mControlList.Move(index, i);
                                us_preview_limiter1.TDataContext = (Limiter)ParamManagerCollection.DicParamManager[mDevIP].DspParamDic[moduleColllection[i].DspIndex];
                                us_preview_limiter1.PreviewMouseUp -= Base_OnPreviewMouseUp;
                                us_preview_limiter1.PreviewMouseUp += Base_OnPreviewMouseUp;
                                break;
                            // Any other type, NONE included, puts a blank placeholder into slot i
                            // through ClearAModuleInGrid. That call also writes NONE back to
                            // module i and sets ModuleBeEditted.
                            default:
                                ClearAModuleInGrid(i, EnumDspType.NONE);
                                break;
                        }
                    }
                    // CPU load is recalculated once all the slots are bound.
                    ParamManagerCollection.DicParamManager[mDevIP].CaculateCPUOutput();
                    //sap xep lai 
                    for (int i = 0; i < 4; i++)
                    {
                        Grid.SetRow(mControlList[i], i);
                        Panel.SetZIndex(mControlList[i], i + 1);
                    }
                    //order cua btn hien thị output;
                    Grid.SetRow(border_output, 4);
                    Panel.SetZIndex(border_output, 5);
                    // The OUTPUT module comes from the device-wide list, not the channel list. The
                    // border binds to this channel's entry in that module's ChanOutputList and
                    // keeps its previous DataContext when no OUTPUT module exists.
                    DspModule md = (from m in mConfig.ListDspModel where m.DspType == EnumDspType.OUTPUT select m).FirstOrDefault();
                    if (md != null) border_output.DataContext = ((OutputSource)ParamManagerCollection.DicParamManager[mDevIP].DspParamDic[md.DspIndex]).ChanOutputList[mModel.ChanIndex];
                }
            }            
        }


        void DispatcherMessageEventHandler_ModuleUnEditted(object sender, NetEventArgs e)
        {
            // Hides grid_menu when the device's message manager reports that module editing has
            // ended.
            grid_menu.Visibility = Visibility.Collapsed;
        }

        void DispatcherMessageEventHandler_ModuleEditted(object sender, NetEventArgs e)
        {
            // Shows grid_menu while a module is being edited on this device.
            grid_menu.Visibility = Visibility.Visible;
        }

        void Base_OnPreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // On mouse-up over a slot block, the left button requests the module preview, passing
            // the pointer X for the click check in displayModule. The right button requests the
            // block's parameter panel. Blocks with a null Tag are ignored, and any other Tag must
            // be an EnumDspType for the cast to succeed.
            BaseView baseview = sender as BaseView;
            if (baseview != null)
            {
                if (baseview.Tag != null)
                {
                    EnumDspType enumTag = (EnumDspType)baseview.Tag;
                    if (e.ChangedButton == MouseButton.Left)//leftbutton
                    {
                        displayModule(enumTag, e.GetPosition(this).X, baseview.DspIndex);
                    }
                    else if (e.ChangedButton == MouseButton.Right)//rightbutton
                    {
                        displayParamPanel(enumTag, baseview.DspIndex);
                    }
                }
            }
        }
        //clear all module
        private void ClearAllModule()
        {
            // Hides every block, then fills slots 0 to 3 with blank placeholders through
            // ClearAModuleInGrid, which writes NONE into the channel's module list for each slot
            // the list has. The notification carries only this channel's index.
            for (int i = 0; i < mControlList.Count; i++)
            {
                mControlList[i].Visibility = Visibility.Collapsed;
            }
            for (int i = 0; i < 4; i++)
            {
                ClearAModuleInGrid(i, EnumDspType.NONE);
            }
            //send message request clear all
            HelperCollection.DicMsgManager[mDevIP].NotifyClearOutputModule(new ClearModuleEventArgs() { ChanIndex = mModel.ChanIndex });
        }
        //clear 1 module
        private void ClearAModuleInGrid(int i, EnumDspType enumType)
        {
            // Replaces the block in slot i with one for enumType. The old occupant is hidden, its
            // parameters are reset, and it is moved to the end of mControlList. A block for the
            // new type is then found by Tag and moved to position i, or created and inserted
            // there, and given row i and z-index i+1. Finally the type is stored in module i, the
            // config is marked edited and CPU load is recomputed.
            DspModuleConfig mConfig = DSPParamConfigCollection.DicModuleConfig[mDevIP];
            if (mConfig.ListOutputDspModel.Count <= mModel.ChanIndex)
                return;
            List<DspModule> moduleColllection = mConfig.ListOutputDspModel[mModel.ChanIndex];
            int index = 0;
            if (i < moduleColllection.Count)
            {
                index = moduleColllection[i].DspIndex;
            }
            //ẩn control
            mControlList[i].Visibility = Visibility.Collapsed;
            Panel.SetZIndex(mControlList[i], -1);
            // Its parameters are reset only when its DataContext is a BaseParam; other blocks keep
            // theirs.
            if (mControlList[i].DataContext != null)
            {
                var param = mControlList[i].DataContext as BaseParam;
                if (param != null)
                {
                    param.ResetParam();
                }
            }
            // Moving the old occupant to the end takes it out of slots 0 to 3 and shifts later
            // entries up by one. It is still a grid child, so getBaseViewToPreview can find it
            // again. For example, changing PEQ_5 to PEQ_8 in the same slot reuses that same block
            // and moves it back to i.
            mControlList.Move(i, mControlList.Count - 1);
            // mfirst is an existing block whose Tag matches the requested type, or null when there
            // is none.
            BaseView mfirst = getBaseViewToPreview(enumType);
            // type holds the GEQ band count and is used only when a reused GEQ block has no GEQ
            // parameters yet.
            int type = 0;
            switch ((EnumDspType)enumType)
            {
                case EnumDspType.XOVER://xover
                    us_preview_xover newControl = new us_preview_xover();
                    // With no existing crossover block, the new instance is added to the grid and
                    // inserted at position i. Otherwise the existing block is moved there and the
                    // new instance is not used. For a new block, only DevIP, Tag, position and the
                    // mouse handler are set here.
                    if (mfirst == null)
                    {
                        grid_main.Children.Add(newControl);
                        mControlList.Insert(i, newControl);
                    }
                    else
                    {
                        newControl = (us_preview_xover)mfirst;
                        int index1 = mControlList.IndexOf(newControl);
                        mControlList.Move(index1, i);
                    }
                    newControl.DevIP = mDevIP;
                    newControl.Tag = enumType;
                    newControl.Visibility = Visibility.Visible;
                    Grid.SetRow(newControl, i);
                    Panel.SetZIndex(newControl, i + 1);
                    newControl.PreviewMouseUp -= Base_OnPreviewMouseUp;
                    newControl.PreviewMouseUp += Base_OnPreviewMouseUp;
                    // mSplit is shown for every slot except the first.
                    newControl.mSplit.Visibility = (i == 0) ? Visibility.Collapsed : Visibility.Visible;
                    break;
                case EnumDspType.PEQ_5:
                case EnumDspType.PEQ_8:
                case EnumDspType.PEQ_12://パラメトリック ・イコライザ
                    us_preview_outPeq newOut = new us_preview_outPeq();
                    // Placement works as in the crossover case, but a reused PEQ block is also
                    // resized to the requested section count.
                    if (mfirst == null)
                    {
                        grid_main.Children.Add(newOut);
                        mControlList.Insert(i, newOut);
                    }
                    else
                    {
                        newOut = (us_preview_outPeq)mfirst;
                        // The reused PEQ preview's parameters are resized to the chosen section
                        // count. If the preview has no PEQ parameters yet (the channel had no PEQ
                        // module), a new PEQ is built and bound first, as for GEQ below.
                        Models.PEQ eq = newOut.TDataContext as Models.PEQ;
                        if (eq == null)
                        {
                            eq = new Models.PEQ();
                            eq.InitParam(mDeviceType, mDevIP);
                            newOut.TDataContext = eq;
                        }
                        // Both the PEQ parameters and the block get the new size; for example,
                        // PEQ_12 sets both Nsection and NSection to 12.
                        switch (enumType)
                        {
                            case EnumDspType.PEQ_5:
                                eq.Nsection = 5;
                                newOut.NSection = 5;
                                break;
                            case EnumDspType.PEQ_8:
                                eq.Nsection = 8;
                                newOut.NSection = 8;
                                break;
                            case EnumDspType.PEQ_12:
                                eq.Nsection = 12;
                                newOut.NSection = 12;
                                break;
                        }
                        int index1 = mControlList.IndexOf(newOut);
                        mControlList.Move(index1, i);
                    }
                    newOut.DevIP = mDevIP;
                    newOut.Tag = enumType;
                    newOut.Visibility = Visibility.Visible;
                    Grid.SetRow(newOut, i);
                    Panel.SetZIndex(newOut, i + 1);
                    newOut.PreviewMouseUp -= Base_OnPreviewMouseUp;
                    newOut.PreviewMouseUp += Base_OnPreviewMouseUp;
                    newOut.mSplit.Visibility = (i == 0) ? Visibility.Collapsed : Visibility.Visible;
                    break;
                case EnumDspType.GEQ_10://GEQ10
                case EnumDspType.GEQ_15:
                case EnumDspType.GEQ_31:
                    us_preview_geq newGEQ = new us_preview_geq();
                    // A reused GEQ block takes its band count from the requested type, and its
                    // parameters are also stored as module i's Params.
                    if (mfirst == null)
                    {
                        grid_main.Children.Add(newGEQ);
                        mControlList.Insert(i, newGEQ);
                    }
                    else
                    {
                        newGEQ = (us_preview_geq)mfirst;
                        switch (enumType)
                        {
                            case EnumDspType.GEQ_10:
                                type = 10;
                                newGEQ.NSection = 10;
                                break;
                            case EnumDspType.GEQ_15:
                                type = 15;
                                newGEQ.NSection = 15;
                                break;
                            case EnumDspType.GEQ_31:
                                type = 31;
                                newGEQ.NSection = 31;
                                break;
                        }
                        // When the block has no GEQ parameters, a new GEQ sized by type (for
                        // example 15 for GEQ_15) is built and bound.
                        GEQ rr = newGEQ.TDataContext as Models.GEQ;
                        if (rr == null || rr == null)
                        {
                            Models.GEQ mData = new GEQ();
                            mData.Nsection = (short)type;
                            mData.InitParam(mDeviceType, mDevIP);
                            newGEQ.TDataContext = mData;
                            rr = mData;
                        }
                        int index1 = mControlList.IndexOf(newGEQ);
                        mControlList.Move(index1, i);
                        // Module i's Params now refers to the same GEQ object that the block
                        // shows.
                        moduleColllection[i].Params = rr;
                    }
                    newGEQ.DevIP = mDevIP;
                    Grid.SetRow(newGEQ, i);
                    Panel.SetZIndex(newGEQ, i + 1);
                    newGEQ.Tag = enumType;
                    newGEQ.Visibility = Visibility.Visible;
                    newGEQ.PreviewMouseUp -= Base_OnPreviewMouseUp;
                    newGEQ.PreviewMouseUp += Base_OnPreviewMouseUp;
                    newGEQ.mSplit.Visibility = (i == 0) ? Visibility.Collapsed : Visibility.Visible;
                    break;
                case EnumDspType.DELAY://delay
                    us_preview_delay newDelay = new us_preview_delay();
                    // Placed as in the crossover case: the existing delay block is moved to i, or
                    // a new one is added to the grid and inserted there.
                    if (mfirst == null)
                    {
                        grid_main.Children.Add(newDelay);
                        mControlList.Insert(i, newDelay);
                    }
                    else
                    {
                        newDelay = (us_preview_delay)mfirst;
                        int index1 = mControlList.IndexOf(newDelay);
                        mControlList.Move(index1, i);
                    }
                    newDelay.DevIP = mDevIP;
                    newDelay.Tag = enumType;
                    newDelay.Visibility = Visibility.Visible;
                    Grid.SetRow(newDelay, i);
                    Panel.SetZIndex(newDelay, i + 1);
                    newDelay.PreviewMouseUp -= Base_OnPreviewMouseUp;
                    newDelay.PreviewMouseUp += Base_OnPreviewMouseUp;
                    newDelay.mSplit.Visibility = (i == 0) ? Visibility.Collapsed : Visibility.Visible;
                    break;
                case EnumDspType.LIMITER://limiter
                    us_preview_limiter newlimiter = new us_preview_limiter();
                    // Placed as in the crossover case: the existing limiter block is moved to i,
                    // or a new one is added to the grid and inserted there.
                    if (mfirst == null)
                    {
                        grid_main.Children.Add(newlimiter);
                        mControlList.Insert(i, newlimiter);
                    }
                    else
                    {
                        newlimiter = (us_preview_limiter)mfirst;
                        int index1 = mControlList.IndexOf(newlimiter);
                        mControlList.Move(index1, i);
                    }
                    newlimiter.DevIP = mDevIP;
                    newlimiter.Tag = enumType;
                    newlimiter.Visibility = Visibility.Visible;
                    Grid.SetRow(newlimiter, i);
                    Panel.SetZIndex(newlimiter, i + 1);
                    newlimiter.PreviewMouseUp -= Base_OnPreviewMouseUp;
                    newlimiter.PreviewMouseUp += Base_OnPreviewMouseUp;
                    newlimiter.mSplit.Visibility = (i == 0) ? Visibility.Collapsed : Visibility.Visible;
                    break;
                case EnumDspType.NONE:
                    // A slot is emptied using a hidden placeholder tagged NONE, which may be the
                    // old occupant itself if that was a placeholder. If no hidden placeholder
                    // exists, as for VIOAMP where Initial adds none, no view is moved into slot i.
                    BaseView mBase = (from m in mControlList
                                      where m.Visibility == Visibility.Collapsed && (EnumDspType)m.Tag == EnumDspType.NONE
                                      select m).FirstOrDefault();
                    if (mBase != null)
                    {
                        int index1 = mControlList.IndexOf(mBase);
                        mControlList.Move(index1, i);
                        mBase.Visibility = Visibility.Visible;
                        mBase.Tag = enumType;
                        Grid.SetRow(mBase, i);
                        Panel.SetZIndex(mBase, i + 1);
                    }
                    break;
            }
            // Module i's type is updated only when the channel list has an entry at i; for slots
            // beyond the list, only the display changes.
            if (i < moduleColllection.Count)
            {
                moduleColllection[i].DspType = enumType;
            }
            //set editting
            DSPParamConfigCollection.DicDSPParamConfig[mDevIP].ModuleBeEditted = true;
            ParamManagerCollection.DicParamManager[mDevIP].CaculateCPUOutput();
        }
        //select base view by dsp type
        private BaseView getBaseViewToPreview(EnumDspType t)
        {
            // Returns the first BaseView child of grid_main, in child order, whose Tag matches t.
            // Any PEQ size matches a PEQ request and any GEQ size matches a GEQ request, so one
            // block serves all sizes. Hidden blocks and blocks outside slots 0 to 3 are found as
            // well, and null is returned when nothing matches.
            foreach (var i in grid_main.Children)
            {
                //lay phan tu base view trong grid_main
                if (i is BaseView)
                {
                    BaseView v = i as BaseView;
                    switch (t)
                    {
                        case EnumDspType.PEQ_5:
                        case EnumDspType.PEQ_8:
                        case EnumDspType.PEQ_12://パラメトリック ・イコライザ
                            if ((v.Tag != null && (EnumDspType)v.Tag == EnumDspType.PEQ_5) || (EnumDspType)v.Tag == EnumDspType.PEQ_8 || EnumDspType.PEQ_12 == (EnumDspType)v.Tag)
                            {
                                return v;
                            }
                            break;
                        case EnumDspType.GEQ_10://GEQ10
                        case EnumDspType.GEQ_15:
                        case EnumDspType.GEQ_31:
                            if ((v.Tag != null && (EnumDspType)v.Tag == EnumDspType.GEQ_10) || (EnumDspType)v.Tag == EnumDspType.GEQ_15 || (EnumDspType)v.Tag == EnumDspType.GEQ_31)
                            {
                                return v;
                            }
                            break;
                        default:
                            if (v.Tag != null && (EnumDspType)v.Tag == t)
                            {
                                return v;
                            }
                            break;
                    }

                }
            }
            return null;
        }
        #endregion

        #region event chuyot moi hien thị filter vào vị trí chuột
        /// <summary>
        /// Sự kiện chuyển đến vị trí Objet tương ứng filter
        /// </summary>
        /// <param name="a">enum filter </param>
        /// <param name="c">Vị trí chuột</param>
        private void displayModule(EnumDspType a, double c, int d)
        {
            #region check dic allowd editting
            // No preview request is sent while a module is being edited on this device.
            if (DSPParamConfigCollection.DicDSPParamConfig[mDevIP].IsModuleEditting == true)
            {                
                return;
            }
            #endregion
            //kiểm tra khoảng cách vị trí chuột lúc dòng 
            //IF vị trí chuột hiện tại (x) - vị trí chuột lúc nhắc và thả chuột (bằng nhau thì đổi dsp
            if ((Math.Abs(this.PointToScreen(new Point(this.Margin.Left, this.Margin.Top)).X - mLeft) > 4) || Math.Abs(c - mMouseX) > 4)
            {
                // Either test above failing counts as a drag or scroll: the control's screen X or
                // the pointer moved more than 4 pixels since the press. Example: a press at X=100
                // and release at X=103 sends the request, while a release at X=106 returns here.
                return;
            }
            else
            {
                // The request names the output channel, module type and DspIndex, and is passed to
                // the device's message manager as a left-click preview.
                Protocol.PreviewParam param = new Protocol.PreviewParam();
                param.chanIndex = mModel.ChanIndex;
                param.chanType = ChanType.OUTPUT;
                param.dspType = a;
                param.dspIndex = d;
                HelperCollection.DicMsgManager[mDevIP].PreviewParamOnClick(param);
            }

        }

        /// <summary>
        /// Hiển thị bảng tương ứng bộ lọc
        /// </summary>
        /// <param name="a">Bộ lọc</param>
        /// <param name="index">DspIndex</param>
        private void displayParamPanel(EnumDspType a,int index)
        {
            #region check dic allowd editting
            // Uses the same editing guard as displayModule but no movement check, so any right
            // release asks for the parameter panel.
            if (DSPParamConfigCollection.DicDSPParamConfig[mDevIP].IsModuleEditting == true)
            {             
                return;
            }
            #endregion
            Protocol.PreviewParam param = new Protocol.PreviewParam();
            param.chanIndex = mModel.ChanIndex;
            param.chanType = ChanType.OUTPUT;
            param.dspType =a;
            param.dspIndex = index;
            HelperCollection.DicMsgManager[mDevIP].PreviewParamOnRightClick(param);
        }
        #endregion
        #region find vị trị lúc chuột nhắc hiển thị filter

        /// <summary>
        /// Sự kiện lưu vị trí chuột và hiển thị
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void display(object sender, MouseButtonEventArgs e)
        {
            //lưu vị lúc chuột nhắc
            mLeft = this.PointToScreen(new Point(this.Margin.Left, this.Margin.Top)).X;
            // displayModule compares mLeft and mMouseX with the release position.
            mMouseX = e.GetPosition(this).X;
        }
        #endregion
        #region sự kiện hiển thị popup khi chuột mouse có thể chọn

        /// <summary>
        /// Hiển thị phần menu đặc biệt, bắt vị trí bộ lọc vừa chọn
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void OnMouseMove(object a, MouseEventArgs e)
        {
            // While the context menu is open, the highlighted slot is kept.
            if (mIsMenuOpened) return;
            //
            Point point = e.GetPosition(this);
            // The grid is split into four equal bands. Example: ActualHeight 200 gives 50 per
            // band, and Y=120 gives floor(2.4)=2, the third slot; a Y of 200 or more gives 4 or
            // higher and is ignored.
            double height = this.grid_main.ActualHeight / 4;
            int index = (int)Math.Floor(point.Y / height);
            if (index < 4)
            {
                mIndex = index;
                updateBaseSelected(index);

            }
        }
        /// <summary>
        /// Bỏ chọn bộ lọc khi chuột rời khỏi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseLeave(object sender, MouseEventArgs e)
        {
            // The highlight stays while the menu is open; the menu's closing handler clears it.
            if (mIsMenuOpened == false)
                clearBaseSelected();
        }
        /// <summary>
        /// Hiển thị phần output
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void outputClickEvent(object sender, MouseButtonEventArgs e)
        {
            // The OUTPUT module is looked up for the device, and without one the click does
            // nothing. Left and right buttons take the same paths as for slot blocks.
            DspModule module = DSPParamConfigCollection.GetDspModule(mDevIP, EnumDspType.OUTPUT);
            if (module != null)
            {
                if (e.ChangedButton == MouseButton.Left)//leftbutton
                {
                    displayModule(EnumDspType.OUTPUT, e.GetPosition(this).X, module.DspIndex);
                }
                else if (e.ChangedButton == MouseButton.Right)//rightbutton
                {
                    displayParamPanel(EnumDspType.OUTPUT, module.DspIndex);
                }
            }
        }

        void OnMenuDeleteClick(object a, RoutedEventArgs c)
        {
            // Each menu handler replaces slot mIndex through ClearAModuleInGrid: delete fills it
            // with a blank placeholder, and the others put the named module type there.
            ClearAModuleInGrid(mIndex, EnumDspType.NONE); ;
        }
        void OnMenuFilterClick(object a, RoutedEventArgs c)
        {
            ClearAModuleInGrid(mIndex, EnumDspType.XOVER);
        }
        void OnMenuPeq5Click(object a, RoutedEventArgs c)
        {
            // The three PEQ sizes share one block, so choosing another size on a PEQ slot resizes
            // that block in place.
            ClearAModuleInGrid(mIndex, EnumDspType.PEQ_5);
        }
        void OnMenuPeq8Click(object a, RoutedEventArgs c)
        {
            ClearAModuleInGrid(mIndex, EnumDspType.PEQ_8);
        }
        void OnMenuPeq12Click(object a, RoutedEventArgs c)
        {
            ClearAModuleInGrid(mIndex, EnumDspType.PEQ_12);
        }

        void OnMenuDelayClick(object a, RoutedEventArgs c)
        {
            ClearAModuleInGrid(mIndex, EnumDspType.DELAY);
        }

        void OnMenuLimiterClick(object a, RoutedEventArgs c)
        {
            ClearAModuleInGrid(mIndex, EnumDspType.LIMITER);
        }

        void OnMenuGeq10Click(object a, RoutedEventArgs c)
        {
            // The three GEQ sizes share one block, so choosing another size on a GEQ slot resizes
            // that block in place.
            ClearAModuleInGrid(mIndex, EnumDspType.GEQ_10);
        }

        void OnMenuGeq15Click(object a, RoutedEventArgs c)
        {
            ClearAModuleInGrid(mIndex, EnumDspType.GEQ_15);
        }
        void OnMenuGeq31Click(object a, RoutedEventArgs c)
        {
            ClearAModuleInGrid(mIndex, EnumDspType.GEQ_31);
        }

        #endregion
        #region 
        /// <summary>
        /// Sự kiện đóng popup sự kiện
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenu_module_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            // When the menu closes, hover tracking resumes and every highlight is removed.
            mIsMenuOpened = false;
            clearBaseSelected();
        }
        /// <summary>
        /// Sự kiện Menu sự kiện filter nhắc lên
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenu_module_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (mIndex >= 4)
            {
                // Handling the event cancels the menu when the pointer is on the output row
                // (mIndex 4 or more).
                e.Handled = true;
                return;
            }
            //
            if (ParamManagerCollection.DicParamManager[mDevIP].OutputModuleDataClipboard == null)
            {
                // Paste is enabled only when the device clipboard holds a copied module list.
                menuItem_paste.IsEnabled = false;
            }
            else
            {
                menuItem_paste.IsEnabled = true;
            }
            #region 
            // All module items are shown first, and those whose type is already in this channel
            // are hidden afterwards, so each type is offered at most once per channel.
            menuItem_filter.Visibility = Visibility.Visible;
            menuItem_peq5.Visibility = Visibility.Visible;
            menuItem_peq8.Visibility = Visibility.Visible;
            menuItem_peq12.Visibility = Visibility.Visible;
            menuItem_delay.Visibility = Visibility.Visible;
            menuItem_limiter.Visibility = Visibility.Visible;
            menuItem_geq10.Visibility = Visibility.Visible;
            menuItem_geq15.Visibility = Visibility.Visible;
            menuItem_geq31.Visibility = Visibility.Visible;
            #endregion
            if (DSPParamConfigCollection.DicModuleConfig.ContainsKey(mDevIP))
            {
                DspModuleConfig mConfig = DSPParamConfigCollection.DicModuleConfig[mDevIP];
                if (mConfig.ListOutputDspModel.Count <= mModel.ChanIndex)
                    return;
                List<DspModule> moduleColllection = mConfig.ListOutputDspModel[mModel.ChanIndex];
                // PEQ and GEQ sizes are hidden as groups: a channel holding PEQ_8 is offered no
                // PEQ of any size at this point.
                foreach (DspModule item in moduleColllection)
                {
                    switch (item.DspType)
                    {
                        case EnumDspType.XOVER:
                            menuItem_filter.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.PEQ_5:
                        case EnumDspType.PEQ_8:
                        case EnumDspType.PEQ_12:
                            menuItem_peq5.Visibility = Visibility.Collapsed;
                            menuItem_peq8.Visibility = Visibility.Collapsed;
                            menuItem_peq12.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.DELAY:
                            menuItem_delay.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.LIMITER:
                            menuItem_limiter.Visibility = Visibility.Collapsed;
                            break;
                        case EnumDspType.GEQ_10:
                        case EnumDspType.GEQ_15:
                        case EnumDspType.GEQ_31:
                            menuItem_geq10.Visibility = Visibility.Collapsed;
                            menuItem_geq15.Visibility = Visibility.Collapsed;
                            menuItem_geq31.Visibility = Visibility.Collapsed;
                            break;
                    }
                }
                // If the chosen slot itself holds a PEQ or GEQ, the other two sizes of that kind
                // are shown again so the slot can be resized. Example: channel [PEQ_8, DELAY,
                // NONE, NONE] with mIndex 0 offers PEQ_5 and PEQ_12 but no delay.
                switch (moduleColllection[mIndex].DspType)
                {
                    case EnumDspType.PEQ_5://5 section
                        menuItem_peq8.Visibility = Visibility.Visible;
                        menuItem_peq12.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.PEQ_8://8 section
                        menuItem_peq5.Visibility = Visibility.Visible;
                        menuItem_peq12.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.PEQ_12://12 section
                        menuItem_peq8.Visibility = Visibility.Visible;
                        menuItem_peq5.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.GEQ_10://10 section
                        menuItem_geq15.Visibility = Visibility.Visible;
                        menuItem_geq31.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.GEQ_15://15 section
                        menuItem_geq10.Visibility = Visibility.Visible;
                        menuItem_geq31.Visibility = Visibility.Visible;
                        break;
                    case EnumDspType.GEQ_31://31 section
                        menuItem_geq15.Visibility = Visibility.Visible;
                        menuItem_geq10.Visibility = Visibility.Visible;
                        break;
                }

            }
            // Marking the menu open freezes mIndex and keeps slot mIndex highlighted until the
            // menu closes.
            mIsMenuOpened = true;
            updateBaseSelected(mIndex);
        }
        private void contextMenu_module_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A right press sets mIndex from its Y using the same four-band split as OnMouseMove,
            // so mIndex names the pressed slot even when no mouse move came before it.
            if (e.ChangedButton == MouseButton.Right)//rightbutton
            {
                Point mouse = e.GetPosition(this);
                double height = this.grid_main.ActualHeight / 4;
                int index = (int)Math.Floor(mouse.Y / height);
                mIndex = index;
            }
        }
        /// <summary>
        /// Cập nhật phần bộ lọc hiển thị
        /// </summary>
        /// <param name="a"></param>
        private void updateBaseSelected(int a)
        {
            // 4 is the output row, which has no block to highlight.
            if (a == 4)
                return;
            // Only the entry at position a of mControlList is marked active, so the highlight
            // follows slot order rather than grid child order.
            for (int i = 0; i < mControlList.Count; i++)
            {
                mControlList[i].IsActived = ((a == i) ? true : false);
            }
        }
        /// <summary>
        /// Ẩn phần hiển thị
        /// </summary>
        private void clearBaseSelected()
        {
            // Every BaseView child is cleared, hidden spares included.
            for (int i = 0; i < grid_main.Children.Count; i++)
            {
                BaseView bs = grid_main.Children[i] as BaseView;
                if (bs != null)
                    bs.IsActived = false;
            }
        }

        /// <summary>
        /// Xóa toàn bộ Module trên grid hiển thị
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuItem_ClearAllClick(object sender, RoutedEventArgs e)
        {
            // After confirmation, only this channel is cleared; ClearAllModule then sends a
            // notification with its channel index.
            PopupWindow popup = new PopupWindow();
            string message = this.TryFindResource(LanguageItems.CONFIRM_DELETE_ALL_MODULES).ToString();
            if (popup.ShowMessage(message, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION) == EnumDialogResult.YES)
            {
                ClearAllModule();
            }
        }
        /// <summary>
        /// Copy các thông số của Module trong Grid hiển thị
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuClipboardCopyClick(object sender, RoutedEventArgs e)
        {
            // The clipboard is set to this channel's module list, which the paste handlers read
            // back as a List<DspModule>.
            ParamManagerCollection.DicParamManager[mDevIP].OutputModuleDataClipboard = DSPParamConfigCollection.DicModuleConfig[mDevIP].ListOutputDspModel[mModel.ChanIndex];
        }
        /// <summary>
        /// Paste bộ thông số Module vào Grid hiển thị
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuClipboardPasteClick(object sender, RoutedEventArgs e)
        {
            if (ParamManagerCollection.DicParamManager[mDevIP].OutputModuleDataClipboard != null)
            {
                // A clipboard holding another type casts to null, and pasteOutputModule then does
                // nothing.
                List<DspModule> moduleObject = ParamManagerCollection.DicParamManager[mDevIP].OutputModuleDataClipboard as List<DspModule>;
                pasteOutputModule(moduleObject);
            }
        }
        /// <summary>
        /// Applies a copied chain to this channel by type: every block is hidden, then pasted
        /// module i is placed into slot i with ClearAModuleInGrid. Only DspType is passed, and each
        /// call writes that type into this channel's list and sets ModuleBeEditted. Example:
        /// pasting [XOVER, PEQ_12, NONE, NONE] puts a crossover in slot 0, a 12-section PEQ in slot
        /// 1, and blanks below.
        /// </summary>
        private void pasteOutputModule(List<DspModule> pasteBase)
        {
            if (pasteBase != null)
            {
                // Nothing happens when this channel is past the configured output channels.
                if (DSPParamConfigCollection.DicModuleConfig[mDevIP].ListOutputDspModel.Count <= mModel.ChanIndex)
                    return;
                List<DspModule> moduleColllection = DSPParamConfigCollection.DicModuleConfig[mDevIP].ListOutputDspModel[mModel.ChanIndex];
                int i = 0;
                for (int j = 0; j < mControlList.Count; j++)
                {
                    mControlList[j].Visibility = Visibility.Collapsed;
                }
                //paste module
                foreach (DspModule module in pasteBase)
                {
                    ClearAModuleInGrid(i, module.DspType);
                    i++;
                }
            }
        }

        #endregion
        #region copy all, clear all
        /// <summary>
        /// Copy các thông số của Module trong Grid hiển thị
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuClipboardCopyAllClick(object sender, RoutedEventArgs e)
        {
            //update config into clipboard
            ParamManagerCollection.DicParamManager[mDevIP].OutputModuleDataClipboard = DSPParamConfigCollection.DicModuleConfig[mDevIP].ListOutputDspModel[mModel.ChanIndex];
            //notify copy
            HelperCollection.DicMsgManager[mDevIP].NotifyOutputModulePasted(ParamManagerCollection.DicParamManager[mDevIP].OutputModuleDataClipboard);
        }

        /// <summary>
        /// Asks for confirmation, then announces a clear-all for the device. Each control
        /// subscribed to ClearAllOutputModule for this device clears its own channel in
        /// DispatcherMessageEventHandler_ClearAllModule.
        /// </summary>
        private void OnMenuClearAllModuleClick(object sender, RoutedEventArgs e)
        {
            PopupWindow popup = new PopupWindow();
            string message = this.TryFindResource(LanguageItems.CONFIRM_DELETE_INPUT_MODULES).ToString();
            if (popup.ShowMessage(message, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION) == EnumDialogResult.YES)
            {
                HelperCollection.DicMsgManager[mDevIP].NotifyClearAllOutputModule();
            }
        }
        #endregion
        #region call back

        void DispatcherMessageEventHandler_OutputMoudlePasted(object sender, NetEventArgs e)
        {
            // Runs when a paste is announced for the device, for example after copy-all; this
            // control applies the clipboard to its own channel, as the paste menu item does.
            if (ParamManagerCollection.DicParamManager[mDevIP].OutputModuleDataClipboard != null)
            {
                List<DspModule> moduleObject = ParamManagerCollection.DicParamManager[mDevIP].OutputModuleDataClipboard as List<DspModule>;
                pasteOutputModule(moduleObject);
            }
        }

        void DispatcherMessageEventHandler_ClearAllModule(object sender, NetEventArgs e)
        {
            // Clears this channel when a clear-all is announced for the device; ClearAllModule
            // then sends its own per-channel notification.
            ClearAllModule();
        }
        #endregion
    }
}
