/*
 * Shows the input compressor model for one device and DSP index, binding it as DataContext and to
 * the compressor diagram. The DspIndex setter rebinds on every change, so DevIP must be set first.
 * The view listens only for the device's current input channel change, since its header is always
 * built for ChanType.INPUT. Copy, paste and menu handlers share
 * ParamManagerCollection.ClipboardList with other views, and paste is gated on the first entry
 * being a Compress.
 */
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.ViewModels;
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// Interaction logic for InCompress.xaml
    /// </summary>
    public partial class InCompress : BaseView
    {
        public override int DspIndex
        {
            get { return base.DspIndex; }
            // Both the view's DataContext and the diagram take the model for the new index, so
            // they stay in step.
            set
            {
                base.DspIndex = value;
                DataContext = InCompressViewModel.CompressModel(DevIP, DspIndex);
                compressDiagram.CompressModel = InCompressViewModel.CompressModel(DevIP, DspIndex);
            }
        }
        public InCompress(IPAddress devIP, int dspIndex)
        {

            // DevIP must be set before DspIndex, whose setter looks up the model by DevIP.
            this.DevIP = devIP;
            InitializeComponent();
            this.DspIndex = dspIndex;
            InitView();
            AssignEvent();
            InitView();
        }
        /// <summary>
        /// 初始化滑动条范围
        /// </summary>
        private void InitView()
        {

            //初始化独占范围
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The design-mode check keeps these assignments out of the designer. At runtime
                // each slider gets a two-value DividedPoints array.
                slider_gain.DividedPoints = new double[] { -72,  6 };
                slider_attack.DividedPoints = new double[] {  1, 500 };
                slider_release.DividedPoints = new double[] { 1, 10000 };
                slider_slope.DividedPoints = new double[] { 1, 20 };
                slider_threshold.DividedPoints = new double[] { -48,  0 };
            }

            // No model is passed here; the visibility and channel handlers pass the compressor
            // model when they refresh the header.
            HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP);
        }

        private void AssignEvent()
        {
            // Only the input channel event is used, matching the fixed ChanType.INPUT header.
            HelperCollection.DicMsgManager[DevIP].CurrentInputChanChanged += InCompress_DataContextChanged;
            this.Copyed += InCompress_Copyed;
            this.MenuShowed += InCompress_MenuShowed;
            this.Pasted += InCompress_Pasted;
            this.IsVisibleChanged += InCompress_IsVisibleChanged;
        }
        /// <summary>
        /// 可见性变化事件
        /// </summary>
        private void InCompress_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
            if (this.Visibility == Visibility.Visible && InCompressViewModel.CompressModel(DevIP, DspIndex) is Compress compress)
            {
                HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP, compress);


            }
        }
        /// <summary>
        /// 粘贴事件
        /// </summary>
        private void InCompress_Pasted(object sender, RoutedEventArgs e)
        {
            // Unlike GEQ, only the type is checked. The `is` test is also false for a null entry.
            IsCanPaste = (ParamManagerCollection.ClipboardList.Count > 0) && (ParamManagerCollection.ClipboardList[0] is Compress);

            if (IsCanPaste)
            {
                InCompressViewModel.CompressModel(DevIP, DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }
        /// <summary>
        /// 菜单弹出通知
        /// </summary>
        private void InCompress_MenuShowed(object sender, RoutedEventArgs e)
        {
            IsCanPaste = (ParamManagerCollection.ClipboardList.Count > 0) && (ParamManagerCollection.ClipboardList[0] is Compress);
        }

        /// <summary>
        /// 复制事件
        /// </summary>
        private void InCompress_Copyed(object sender, RoutedEventArgs e)
        {
            // Clearing first leaves the new copy as the only entry, at index 0, which is where
            // paste and the menu look.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(InCompressViewModel.CompressModel(DevIP, DspIndex).Copy());
        }

        #region 尺寸变化相关方法
        private bool _flag = false;
        private void view_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this._flag = true;
            // All sizes derive from grid_left's height; e.g. a height of 300 gives a 280 panel, a
            // 300 by 270 diagram and a view width of 1020.
            this.wrappanel_diagram.Height = this.grid_left.ActualHeight - 20;
            this.compressDiagram.Width = this.grid_left.ActualHeight;
            this.compressDiagram.Height = this.grid_left.ActualHeight - 30;
            this.Width = this.compressDiagram.Width + 720;
        }
        #endregion

        private void InCompress_DataContextChanged(object sender, EventArgs e)
        {
            if (this.Visibility == Visibility.Visible && InCompressViewModel.CompressModel(DevIP, DspIndex) is Compress compress)
            {
                // The diagram follows the device's current input channel index; the header is
                // refreshed only while the view is visible and a model exists.
                this.compressDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex;
                HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP, compress);
            }
        }

        bool flag = false;
        private void view_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, and this flag
            // limits the binding to the first time.
            if (!flag)
            {
                this.compressDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex;
                this.DataContext = InCompressViewModel.CompressModel(DevIP, DspIndex);
            }

            flag = true;
        }
    }
}
