/*
 * Shows one device's graphic-equalizer model, looked up by device address and DSP index, and binds
 * it to the main panel, the curve diagram and one child control per band section. Rebinding runs
 * whenever DspIndex or NSection is set, so DevIP must be set before either. Depending on the
 * channel type, the view listens for the device's current input or output channel change and then
 * points the diagram at the new channel and refreshes the header. Copy, paste and menu handlers
 * share ParamManagerCollection.ClipboardList, and paste is allowed only between models with the
 * same section count.
 */
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.ViewModels;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// GEQ.xaml 的交互逻辑
    /// </summary>
    public partial class GEQ : BaseView
    {
        /// <summary>
        /// Starts at 31, but the constructor overwrites it directly after setting DspIndex, so that
        /// write does not trigger InitView.
        /// </summary>
        private int _nSection = 31;
        /// <summary>
        /// Fixed at construction; it decides which channel-change event is subscribed and which
        /// header prefix is built.
        /// </summary>
        private ChanType _chanType;
        public override int DspIndex
        {
            get { return base.DspIndex; }
            // Every index change rebuilds all bindings through InitView, using the current DevIP.
            set
            {
                base.DspIndex = value;

                InitView();
            }
        }



        #region 处理对应GEQ设备的属性
        /// <summary>
        /// 设置对应GEQ设备的节数
        /// </summary>
        public int NSection
        {
            get { return _nSection; }
            // Setting this re-runs InitView, but InitView lays out controls from the model's
            // EQSections, not from this value.
            set { _nSection = value; InitView(); }
        }
        #endregion
        #region 初始化类
        public GEQ(IPAddress devIP, int dspIndex, int nsec, ChanType chanType)
        {
            InitializeComponent();
            // DevIP is assigned before DspIndex because the DspIndex setter calls InitView, which
            // looks up the model by DevIP.
            this.DevIP = devIP;
            DspIndex = dspIndex;
            _nSection = nsec;
            _chanType = chanType;
            // Subscribing needs both DevIP and _chanType, so it comes after both are assigned.
            this.AssignEvent();
            this.HeaderPrefix = CommonData.GetHeaderPrefix(chanType, DevIP);
        }

        private void AssignEvent()
        {
            // Only INPUT and OUTPUT get a channel-change handler; any other type leaves the view
            // without one.
            switch (_chanType)
            {
                case ChanType.INPUT:
                    HelperCollection.DicMsgManager[DevIP].CurrentInputChanChanged += GEQ_DataContextChanged;
                    break;
                case ChanType.OUTPUT:
                    HelperCollection.DicMsgManager[DevIP].CurrentOutputChanChanged += GEQ_OutputDataContextChanged;
                    break;
            }
            
            this.MenuShowed += GEQ_MenuShowed;
            this.Pasted += GEQ_Pasted;
            this.Copyed += GEQ_Copyed;
            this.IsVisibleChanged += GEQ_IsVisibleChanged;
        }
        #endregion

        #region 属性变化事件
        private void GEQ_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The pattern match skips the header refresh when no GEQ model exists for this device
            // and index.
            if (this.Visibility == Visibility.Visible && GEQViewModel.GEQModel(DevIP, DspIndex) is DSP.Models.GEQ param_manager)
            {
                this.HeaderPrefix = CommonData.GetHeaderPrefix(_chanType, DevIP, param_manager);
            }
        }
        #endregion
        #region 当前输出通道变化
        private void GEQ_OutputDataContextChanged(object sender, EventArgs e)
        {
            if (this.Visibility == Visibility.Visible && GEQViewModel.GEQModel(DevIP, DspIndex) is DSP.Models.GEQ geq)
            {
                // The output handler follows the output channel index, while
                // GEQ_DataContextChanged follows the input channel index.
                this.eqDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex;
                HeaderPrefix = CommonData.GetHeaderPrefix(_chanType, DevIP, geq);
            }
        }
        #endregion
        #region 复制事件
        private void GEQ_Copyed(object sender, RoutedEventArgs e)
        {
            // The clipboard holds a single entry, and paste and menu checks read index 0, so it is
            // cleared before the new copy is added.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(GEQViewModel.GEQModel(DevIP, DspIndex).Copy());
        }
        #endregion
        #region 粘贴事件
        private void GEQ_Pasted(object sender, RoutedEventArgs e)
        {
            DSP.Models.GEQ geq = (DSP.Models.GEQ)ParamManagerCollection.ClipboardList[0];
            // Sections must match, e.g. a copy with Nsection 31 is refused by a model with
            // Nsection 15.
            IsCanPaste = (ParamManagerCollection.ClipboardList.Count > 0) && (geq != null) && (geq.Nsection == GEQViewModel.GEQModel(DevIP, DspIndex).Nsection);//判断段数是否一致

            if (IsCanPaste)
            {
                GEQViewModel.GEQModel(DevIP, DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }
        #endregion
        #region 菜单弹出通知
        private void GEQ_MenuShowed(object sender, RoutedEventArgs e)
        {
            // The count and null checks run before the cast so that an empty clipboard simply
            // disables paste.
            if ((ParamManagerCollection.ClipboardList.Count > 0) && (ParamManagerCollection.ClipboardList[0] != null))
            {
                try
                {
                    // A clipboard entry of another model type, such as a Compress copied from
                    // InCompress, makes this cast throw, and the catch then disables paste.
                    DSP.Models.GEQ geq = (DSP.Models.GEQ)ParamManagerCollection.ClipboardList[0];
                    IsCanPaste = (ParamManagerCollection.ClipboardList.Count > 0) && (geq != null) && (geq.Nsection == GEQViewModel.GEQModel(DevIP, DspIndex).Nsection);//判断段数是否一致
                }
                catch (System.Exception ex)
                {
                    IsCanPaste = false;
                }
            }
            else
            {
                IsCanPaste = false;
            }



        }
        #endregion
        #region 当前通道频道变化
        private void GEQ_DataContextChanged(object sender, EventArgs e)
        {
            if (this.Visibility == Visibility.Visible && GEQViewModel.GEQModel(DevIP, this.DspIndex) is DSP.Models.GEQ geq)
            {
                this.eqDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex;
                HeaderPrefix = CommonData.GetHeaderPrefix(_chanType, DevIP, geq);
            }
        }
        #endregion


        #region 处理GEQ的子类的相关方法
        private void InitView()
        {
            // With no model, the method returns early and the previous bindings and visibility
            // stay as they were.
            DSP.Models.GEQ gequipmentsection = GEQViewModel.GEQModel(DevIP, DspIndex);
            if (gequipmentsection == null)
            {
                return;
            }
            pannel_main.DataContext = gequipmentsection;
            this.eqDiagram.EQModel = gequipmentsection;
            // All children are hidden first, so any child beyond the section count stays
            // collapsed. Section n binds to child n, so the panel must hold at least as many
            // children as there are sections.
            foreach (UserControl item in pannel_items.Children)
            {
                item.Visibility = Visibility.Collapsed;
            }
            int i = 0;

            foreach (GEQSection gEQ_Section in this.eqDiagram.EQModel.EQSections)
            {
                ((UserControl)pannel_items.Children[i]).DataContext = gEQ_Section;
                ((UserControl)pannel_items.Children[i]).Visibility = Visibility.Visible;
                i++;
            }
        }
        #endregion
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }


        #region 尺寸变化相关方法
        private void view_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            foreach (UserControl item in pannel_items.Children)
            {
                // Each band control is sized to a fixed fraction, about half, of the view height;
                // e.g. an ActualHeight of 400 gives about 200.5.
                item.Height = 0.5011933445930481 * (this.ActualHeight);
            }
        }
        #endregion
    }
}
