/*
 * Runs the editor view for the AGC block of one device and DSP index. Setting DspIndex points both
 * the DataContext and the compression diagram at the model from InAGCViewModel.AGCModel(DevIP,
 * DspIndex). Input-channel changes and visibility changes update the diagram's channel and the
 * header while the view is visible. Copy and paste go through the shared single-slot
 * ClipboardList, and the diagram's size follows the height of the left grid.
 */
using DSP.Protocol;
using static DSP.Protocol.HelperCollection;
using static DSP.Models.ParamManagerCollection;
using DSP.Theme.Controls;
using DSP.View.UserControls;
using DSP.ViewModels;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using DSP.Models;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// InAGC.xaml 的交互逻辑
    /// </summary>
    public partial class InAGC : BaseView
    {
        private bool isInited;
        public override int DspIndex
        {
            get
            {
                return base.DspIndex;
            }
            set
            {
                // The base index is stored first, so the model lookups that follow use the new
                // value.
                base.DspIndex = value;
                this.DataContext = InAGCViewModel.AGCModel(this.DevIP, this.DspIndex);
                this.compressDiagram.AGCModel = InAGCViewModel.AGCModel(this.DevIP, this.DspIndex);
            }
        }
        public InAGC(IPAddress devIP, int dspIndex)
        {
            this.isInited = false;
            InitializeComponent();
            // DevIP is assigned before DspIndex because the DspIndex setter looks up the model by
            // device address.
            this.DevIP = devIP;
            this.DspIndex = dspIndex;
            this.InitializeEvent();
            InitializeSource();
        }

        private void InitializeSource()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {

            }
            else
            {
                // Slider DividedPoints are assigned only at run time; in design mode they are left
                // unset.
                this.slider_attack.DividedPoints = new double[] { 1, 500 };
                this.slider_release.DividedPoints = new double[] { 1, 10000 };
                this.slider_slope.DividedPoints = new double[] { 1, 3, 5, 20 };
                this.slider_threshold.DividedPoints = new double[] { -72, -20 };
                this.slider_tarThreshold.DividedPoints = new double[] { -40, 0 };
            }

            this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, this.DevIP);
        }

        private void InitializeEvent()
        {
            // The handlers are attached once, here; changing DspIndex later does not rehook them,
            // and each handler looks up the model at call time.
            DicMsgManager[this.DevIP].CurrentInputChanChanged += InAGC_CurrentInputChanChanged;
            Copyed += InAGC_Copyed;
            MenuShowed += InAGC_MenuShowed;
            Pasted += InAGC_Pasted;
            this.IsVisibleChanged += InAGC_IsVisibleChanged;
        }

        private void InAGC_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                var agc = InAGCViewModel.AGCModel(this.DevIP, this.DspIndex);
                if (agc == null)
                    return;
                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, this.DevIP, agc);
            }
        }

        private void InAGC_Pasted(object sender, RoutedEventArgs e)
        {
            // Pasting needs the first clipboard entry to be an AGC; otherwise IsCanPaste becomes
            // false and nothing changes.
            this.IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.AGC;
            if (this.IsCanPaste)
            {
               InAGCViewModel.AGCModel(this.DevIP, this.DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        private void InAGC_MenuShowed(object sender, RoutedEventArgs e)
        {
            this.IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.AGC;
        }

        private void InAGC_Copyed(object sender, RoutedEventArgs e)
        {
            // Copying replaces the single clipboard entry with a copy of the current AGC model.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(InAGCViewModel.AGCModel(this.DevIP, this.DspIndex).Copy());
        }

        private void diagram_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.isInited = true;
            // All sizes come from the left grid's height; at 500 the wrap panel becomes 480 high,
            // the diagram 500 wide by 470 high, and the whole view 1220 wide.
            this.wrappanel_diagram.Height = this.grid_left.ActualHeight - 20;
            this.compressDiagram.Width = this.grid_left.ActualHeight;
            this.compressDiagram.Height = this.grid_left.ActualHeight - 30;
            this.Width = this.compressDiagram.Width + 720;
        }

        /// <summary>
        /// 当前输入通道发生改变时更新界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InAGC_CurrentInputChanChanged(object sender, EventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                var agc = InAGCViewModel.AGCModel(this.DevIP, this.DspIndex);
                if (agc == null)
                    return;

                // Only the diagram's channel index and the header change here; the DataContext
                // stays on the same model.
                this.compressDiagram.ChanIndex = DicParamManager[this.DevIP].CurrentInputChanIndex;
                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, this.DevIP, agc);
            }
        }

        private void BaseView_Loaded(object sender, RoutedEventArgs e)
        {
          
        }
    }
}
