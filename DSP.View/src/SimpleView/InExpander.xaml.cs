/*
 * Shows and edits an expander block on an input channel of one device, pairing sliders with a
 * diagram control that draws the same model. DspIndex selects the model from
 * InExpanderViewModel.ExpanderModel and hands it to both the DataContext and the diagram.
 * Input-channel changes on the device refresh the header prefix and the diagram's channel index,
 * while visibility changes refresh only the header. Copy and paste use the shared
 * ParamManagerCollection.ClipboardList, and releasing a slider drag writes the slider's value to
 * the model's Ratio twice.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using DSP.Theme.Controls;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// InExpander.xaml 的交互逻辑
    /// </summary>
    public partial class InExpander : BaseView
    {
        /// <summary>
        /// Set while UserControl_SizeChanged resizes the children, so a size-change event raised
        /// during those assignments skips the block. It is reset afterwards, so later resizes
        /// recompute.
        /// </summary>
        bool isFirst = false;

        private bool _isContentLoaded;

        public override int DspIndex
        {
            get { return base.DspIndex; }
            set
            {
                // The model is looked up and given both to the bindings and to the diagram, so
                // compressDiagram must already exist. That is why DspIndex is assigned after
                // InitializeComponent.
                base.DspIndex = value;
                this.DataContext = InExpanderViewModel.ExpanderModel(DevIP, DspIndex);
                this.compressDiagram.ExpanderModel = InExpanderViewModel.ExpanderModel(DevIP, DspIndex);
            }
        }

        public InExpander(IPAddress devIP, int dspIndex)
        {
            // DevIP is set before DspIndex because the DspIndex setter looks up the model by
            // device address.
            DevIP = devIP;
            InitializeComponent();

            this.DspIndex = dspIndex;
            InitSlider();
            AddEvent();
        }

        private void InitSlider()
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // Division point ranges per slider: attack 1 to 500, release 1 to 10000, slope 1
                // to 20, threshold -72 to 0.
                this.slider_attack.DividedPoints = new double[] {  1, 500 };
                this.slider_release.DividedPoints
                    = new double[] { 1, 10000 };
                this.slider_slope.DividedPoints = new double[] { 1, 20};
                this.slider_threshold.DividedPoints = new double[] { -72, 0 };
            }
            // This runs in the designer too and uses the overload without a model; later
            // visibility or channel events replace it with the model-specific prefix.
            this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP);
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!isFirst)
            {
                isFirst = true;
                // Sizes derive from the left grid's height. For example, with ActualHeight 300 the
                // wrap panel gets 280, the diagram 300 by 270, and the whole control 270 + 720 =
                // 990 wide.
                this.wrappanel_diagram.Height = grid_left.ActualHeight - 20;
                this.compressDiagram.Width = grid_left.ActualHeight;
                this.compressDiagram.Height = grid_left.ActualHeight - 30;
                this.Width = this.compressDiagram.Height + 720;
                isFirst = false;
            }

          
        }

        private void AddEvent()
        {
            HelperCollection.DicMsgManager[DevIP].CurrentInputChanChanged += Device_CurrentInputChanChanged;
            this.MenuShowed += Compressor_MenuShowed;
            this.Copyed += Compressor_Copyed;
            this.Pasted += Compressor_Pasted;
            this.IsVisibleChanged += MetroExpander_IsVisibleChanged;
        }

        private void MetroExpander_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                DSP.Models.Expander expander = InExpanderViewModel.ExpanderModel(DevIP, DspIndex);
                if (expander == null)
                {
                    return;
                }
                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP, expander);
            }
        }

        private void Compressor_Pasted(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.Expander;

            if (IsCanPaste)
            {
                InExpanderViewModel.ExpanderModel(DevIP, DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        private void Compressor_Copyed(object sender, RoutedEventArgs e)
        {
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(InExpanderViewModel.ExpanderModel(DevIP, DspIndex).Copy());
        }

        private void Compressor_MenuShowed(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.Expander;
        }


        private void Device_CurrentInputChanChanged(object sender, EventArgs e)
        {
            // Hidden instances ignore channel changes. When they reappear, the visibility handler
            // refreshes their header but not the diagram's ChanIndex.
            if(this.Visibility== Visibility.Visible)
            {
                DSP.Models.Expander expander = InExpanderViewModel.ExpanderModel(DevIP, DspIndex);
                if (expander == null)
                {
                    return;
                }
                // Keeps the diagram on the input channel that the device's parameter manager now
                // marks as current.
                this.compressDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex;
                this.HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP, expander);
            }
           
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this._isContentLoaded)
            {
                // On first load only, the diagram takes its channel from the current input
                // channel; later channel moves arrive through Device_CurrentInputChanChanged.
                this.compressDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex;
                this.DataContext = InExpanderViewModel.ExpanderModel(DevIP, DspIndex);

            }
            this._isContentLoaded = true;
        }

        private void DV_Message_Toggle(object sender, DragCompletedEventArgs e)
        {
            // Handles the end of a slider drag. Nothing is written unless the sender is a Slider
            // and the DataContext is an Expander.
            var dv = sender as Slider;
            var expander = this.DataContext as DSP.Models.Expander;
            if (dv == null) { return; }
            if (expander == null) { return; }
            double value = dv.Value;
            Console.WriteLine($"反馈值：{value}");
            // The value is captured before the task starts, so the delayed write repeats the value
            // at drag end even if the slider moves again. Ratio is set once now and once more
            // about 50 ms later from a thread-pool thread.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(50);
                expander.Ratio = value;
            });
            expander.Ratio = value;
        }
    }
}
