/*
 * Shows and edits a limiter block on an output channel of one device, with sliders and a diagram
 * control bound to the same model. DspIndex selects the model from
 * OutLimiterViewModel.LimiterModel and gives it to the DataContext and the diagram. Output-channel
 * changes on the device and visibility changes refresh the header prefix, and channel changes also
 * move the diagram to the current output channel. Copy and paste go through the shared
 * ParamManagerCollection.ClipboardList, and paste accepts only a Limiter.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using DSP.Theme.Controls;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// OutLimiter.xaml 的交互逻辑
    /// </summary>
    public partial class OutLimiter : BaseView
    {
        /// <summary>
        /// Set while UserControl_SizeChanged resizes the children, so a size-change event raised
        /// during those assignments skips the block. It is cleared afterwards, so later resizes
        /// recompute.
        /// </summary>
        bool isFirst = false;

        private bool _isContentLoaded;

        public override int DspIndex
		{
            get { return base.DspIndex;}
            set
            {
                // Both the bindings and the diagram get the model, so this setter needs
                // compressDiagram from InitializeComponent and an already assigned DevIP.
                base.DspIndex = value;
                this.DataContext = OutLimiterViewModel.LimiterModel(DevIP, DspIndex);
                compressDiagram.LimiterModel = OutLimiterViewModel.LimiterModel(DevIP, DspIndex);
            }
        }

        public OutLimiter(System.Net.IPAddress devIP, int dspIndex)
        {
            InitializeComponent();
            // Assigned after InitializeComponent and before DspIndex, which matches what the
            // DspIndex setter reads.
            this.DevIP = devIP;
            this.DspIndex = dspIndex;
            InitSlider();
            AddEvent();
        }

        private void InitSlider()
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // Release spans 1 to 10000 and threshold spans -48 to 0; these are not set inside
                // the designer.
                this.slider_release.DividedPoints
                    = new double[] { 1, 10000 };

                this.slider_threshold.DividedPoints = new double[] { -48, 0 };
            }
            // Starts with the model-less output prefix; the visibility and channel handlers later
            // replace it with one built from the limiter.
            this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.OUTPUT, DevIP);
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!isFirst)
            {
                isFirst = true;
                // For example, with a left grid ActualHeight of 400 the wrap panel gets 380, the
                // diagram 400 by 370, and the control 370 + 720 = 1090 wide.
                this.wrappanel_diagram.Height = grid_left.ActualHeight - 20;
                this.compressDiagram.Width = grid_left.ActualHeight;
                this.compressDiagram.Height = grid_left.ActualHeight - 30;
                this.Width = this.compressDiagram.Height + 720;
                isFirst = false;
            }
        }

        private void AddEvent()
        {
            HelperCollection.DicMsgManager[DevIP].CurrentOutputChanChanged += OutLimiter_CurrentOutputChanChanged;
            this.MenuShowed += Compressor_MenuShowed;
            this.Copyed += Compressor_Copyed;
            this.Pasted += Compressor_Pasted;
            this.IsVisibleChanged += OutLimiter_IsVisibleChanged;
        }

        private void OutLimiter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(this.Visibility== Visibility.Visible)
            {
                DSP.Models.Limiter limiter = OutLimiterViewModel.LimiterModel(DevIP, DspIndex);
                if (limiter == null)
                {
                    return;
                }
                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.OUTPUT, DevIP, limiter);
            }
        }

        private void Compressor_Pasted(object sender, RoutedEventArgs e)
        {
            // This is rechecked at paste time because the clipboard may have changed after the
            // menu was shown; an item that is not a Limiter is ignored.
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is Limiter;
            if (IsCanPaste)
            {
                OutLimiterViewModel.LimiterModel(DevIP, DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        private void Compressor_Copyed(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a single item in the shared clipboard, so this copy replaces
            // any earlier one from any view.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(OutLimiterViewModel.LimiterModel(DevIP, DspIndex).Copy());
        }

        private void Compressor_MenuShowed(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is Limiter;
        }

        private void OutLimiter_CurrentOutputChanChanged(object sender, EventArgs e)
        {
            // Hidden instances skip channel changes. When they become visible again, only the
            // header is refreshed, not the diagram's ChanIndex.
            if (this.Visibility == Visibility.Visible)
            {
                DSP.Models.Limiter limiter = OutLimiterViewModel.LimiterModel(DevIP, DspIndex);
                if (limiter == null)
                {
                    return;
                }
                this.compressDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex;
                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.OUTPUT, DevIP, limiter);
            }
         
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this._isContentLoaded)
            {
                // On the first load only, the diagram is placed on the device's current output
                // channel and the DataContext is bound; later loads keep both.
                this.compressDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentOutputChanIndex;
                this.DataContext = OutLimiterViewModel.LimiterModel(DevIP, DspIndex);

            }
            this._isContentLoaded = true;
        }
    }
}
