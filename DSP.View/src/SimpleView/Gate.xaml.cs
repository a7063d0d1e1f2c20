/*
 * Hosts the gate editor for one DSP channel of the device at DevIP. The view binds to
 * GateViewModel.GateModel(DevIP, DspIndex), and the same model is given to the gate diagram. The
 * constructor order matters: DevIP must be set before AddDefaultGroup builds the header, and
 * DspIndex only after InitializeComponent, because its setter touches gateDiagram. Copy, paste and
 * menu events share ParamManagerCollection.ClipboardList, while visibility and input-channel
 * events refresh the header and the diagram's channel.
 */
using DSP.Protocol;
using DSP.ViewModels;
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;
using DSP.Models;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// Gate.xaml 的交互逻辑
    /// </summary>
    public partial class Gate : DSP.Theme.Controls.BaseView
    {
        /// <summary>
        /// Not read or written in the code shown.
        /// </summary>
        Models.Gate InitCopyObj;
        bool IsInit = false;
        bool Loaded_Flag = false;
        public Gate(IPAddress devIP, int dspIndex)
        {
            IsInit = false;
            Loaded_Flag = false;
            this.DevIP = devIP;
            InitializeComponent();
            AddDefaultGroup();
            this.DspIndex = dspIndex;
            AddEvents();
        }
        /// <summary>
        /// 设置DspIndex必须重写
        /// </summary>
        public override int DspIndex
        {
            get => base.DspIndex;
            set
            {
                // Each index change rebinds both the view and the diagram to the gate model for
                // (DevIP, new index).
                base.DspIndex = value;
                this.DataContext = GateViewModel.GateModel(DevIP, DspIndex);
                gateDiagram.GateModel = GateViewModel.GateModel(DevIP, DspIndex);
            }
        }
        /// <summary>
        /// 添加默认Group
        /// </summary>
        private void AddDefaultGroup()
        {
            //设置动态压缩器时间系数
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Slider ranges are set as {low, high}: attack 1 to 1000, release and hold 5 to
                // 10000, depth −72 to 0 and threshold −48 to 0. They are skipped in the designer.
                slider_attack.DividedPoints = new double[] { 1, 1000 };
                slider_release.DividedPoints = new double[] { 5, 10000 };
                slider_hold.DividedPoints = new double[] { 5, 10000 };

                slider_depth.DividedPoints = new double[] { -72, 0 };
                slider_threshold.DividedPoints = new double[] { -48, 0 };
            }
            //设置头部组成信息
            HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP);
        }
        /// <summary>
        /// 设置头部 和数据绑定
        /// </summary>
        private void AddEvents()
        {
            //设置头部函数绑定事件
            HelperCollection.DicMsgManager[DevIP].CurrentInputChanChanged += Gate_CurrentInputChanChanged;

            //右键菜单
            this.Copyed += Gate_Copyed;
            this.MenuShowed += Gate_MenuShowed;
            this.Pasted += Gate_Pasted;

            //窗口可见性发生改变时，修改HeaderPrefix和ChanIndex
            this.IsVisibleChanged += Gate_IsVisibleChanged;
        }

        private void Gate_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Checks this.Visibility rather than e.NewValue. It returns without changes when no
            // gate model exists for this device and index.
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                Models.Gate gate = GateViewModel.GateModel(DevIP, DspIndex);
                if (gate == null)
                {
                    return;
                }
                HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP, gate);
            }
        }

        private void Gate_Pasted(object sender, RoutedEventArgs e)
        {
            // Copy always leaves exactly one item in the clipboard list, so only item 0 is
            // checked. A non-Gate item, such as one copied from another kind of view, disables
            // paste.
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is Models.Gate;
            if (IsCanPaste)
            {
                GateViewModel.GateModel(DevIP, DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        private void Gate_MenuShowed(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is Models.Gate;
        }

        private void Gate_Copyed(object sender, RoutedEventArgs e)
        {
            // Cleared first so a Gate copy replaces whatever was copied before.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(GateViewModel.GateModel(DevIP, DspIndex).Copy());
        }

        private void Gate_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Loaded_Flag = true;
            // The diagram is kept roughly square to the left grid's height, and the view widens
            // around it. For example, a height of 400 gives a 400×370 diagram, a 380-high wrap
            // panel and a view width of 400 + 720 = 1120.
            wrappanel_diagram.Height = grid_left.ActualHeight - 20;
            gateDiagram.Width = grid_left.ActualHeight;
            gateDiagram.Height = grid_left.ActualHeight - 30;

            this.Width = gateDiagram.Width + 720;
        }
        private void Gate_CurrentInputChanChanged(object sender, EventArgs e)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                Models.Gate gate = GateViewModel.GateModel(DevIP, DspIndex);
                if (gate == null)
                {
                    return;
                }
                // Moves the diagram to the newly selected input channel and rebuilds the header
                // with that gate. Hidden views skip this.
                gateDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex;
                HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.INPUT, DevIP, gate);
            }
        }

        private void Gate_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once: later Loaded events, for example after the view is re-shown, leave the
            // binding and channel set by the other handlers.
            if (!IsInit)
            {
                gateDiagram.ChanIndex = ParamManagerCollection.DicParamManager[DevIP].CurrentInputChanIndex;
                this.DataContext = GateViewModel.GateModel(DevIP, DspIndex);
            }
            IsInit = true;
        }
    }
}
