/*
 * Code-behind for the input crossover view. Each instance keeps its own InXOverViewModel, and that
 * view model's XOverModel is shared by the DataContext and the xOverDiagram. When the device
 * reports an input channel change, the view swaps in the current channel's crossover model. Copy
 * and paste go through the shared ParamManagerCollection.ClipboardList, and paste accepts only an
 * InXOver model in first position.
 */
using DSP.Models;
using DSP.Theme.Controls;
using DSP.ViewModels;
using SimpleMvvmToolkit;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// InXOver.xaml 的交互逻辑
    /// </summary>
    public partial class InXOver:BaseView
    {
        /// <summary>
        /// Loaded binds this view model's initial XOverModel, and that model stays bound until the
        /// first channel change replaces it.
        /// </summary>
        private InXOverViewModel inXOverViewModel = new InXOverViewModel();
        //是否是第一次加载
        private bool _isFirst = false;

        public InXOver()
        {
            _isFirst = false;

            InitializeComponent();

            Init();
            Events();
        }

        private void Init()
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                //分频控件
                this.slider_lowFreq.DividedPoints = new double[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
                // Frequency sliders get ten divided points from 20 to 20000. Gain sliders span -45
                // to 15, and Q sliders span 0.02 to 50.
                this.slider_highFreq.DividedPoints = new double[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
                this.slider_highGain.DividedPoints = new double[] {  -45, 15 };
                this.slider_highQ.DividedPoints = new double[] { 0.02, 0.1, 0.5, 1, 5,10, 50 };
                this.slider_lowGain.DividedPoints = new double[] {  -45, 15 };
                this.slider_lowQ.DividedPoints = new double[] { 0.02, 0.1, 0.5, 1, 5,10, 50 };
            }
        }

        private void Events()
        {
            DSP.Protocol.HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP].CurrentInputChanChanged += new EventHandler<EventArgs>(ParamManager_CurrentInputChanChanged);

            this.MenuShowed += new RoutedEventHandler(InXOver_MenuShowed);
            this.Copyed += new RoutedEventHandler(InXOver_Copyed);
            this.Pasted += new RoutedEventHandler(InXOver_Pasted);
        }

        void InXOver_Pasted(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.InXOver;
            if (IsCanPaste)
            {
                // Paste goes to the model held by the view model, which is the same object the
                // diagram and DataContext reference.
                this.inXOverViewModel.XOverModel.Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        void InXOver_Copyed(object sender, RoutedEventArgs e)
        {
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(this.inXOverViewModel.XOverModel.Copy());
        }

        void InXOver_MenuShowed(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.InXOver;
        }

        void ParamManager_CurrentInputChanChanged(object sender, EventArgs e)
        {
            // The model is taken from the InputXOver list in ParamManager.NMCDspParamDic at the
            // current device's input channel index; index 2, for example, gives the third entry,
            // cast to InXOver. Both the diagram and DataContext are reassigned so they keep
            // pointing to one object.
            this.inXOverViewModel.XOverModel = (DSP.Models.InXOver)ParamManager.NMCDspParamDic["InputXOver"][ParamManagerCollection.DicParamManager[DevManager.CurrentDemo.DemoIP].CurrentInputChanIndex];
            this.xOverDiagram.XOverModel = inXOverViewModel.XOverModel;
            this.DataContext = inXOverViewModel.XOverModel;
        }

        void XOverView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isFirst)
            {
                this.DataContext = inXOverViewModel.XOverModel;
                this.xOverDiagram.XOverModel = inXOverViewModel.XOverModel;
            }
            _isFirst = true;
        }
    }
}
