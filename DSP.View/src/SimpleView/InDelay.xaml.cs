/*
 * Code-behind for the input delay view. It binds InDelayViewModel.DelayModel as DataContext on
 * first load, and again whenever the current device reports an input channel change. It handles
 * the base view's copy and paste through the shared ParamManagerCollection.ClipboardList, where
 * copy replaces the list's contents with a single copy of the model.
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
    /// InDelay.xaml 的交互逻辑
    /// </summary>
    public partial class InDelay:BaseView
    {
        //是否是第一次加载
        private bool _isFirst = false;

        public InDelay()
        {
            _isFirst = false;

            InitializeComponent();

            Init();
            Events();
        }

        private void Init()
        {
            // The design-time check keeps the designer from running this setup; at run time the
            // delay slider gets the divided points 0 and 85.3.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                //延迟控件
                this.slider_millionSeconds.DividedPoints = new double[] { 0, 85.3 };
            }
        }

        private void Events()
        {
            // The handler is attached to the message manager of whichever device is current,
            // looked up by its IP, when the view is built.
            DSP.Protocol.HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP].CurrentInputChanChanged += new EventHandler<EventArgs>(ParamManager_CurrentInputChanChanged);

            this.MenuShowed += new RoutedEventHandler(InDelay_MenuShowed);
            this.Pasted += new RoutedEventHandler(InDelay_Pasted);
            this.Copyed += new RoutedEventHandler(InDelay_Copyed);
        }

        void InDelay_Copyed(object sender, RoutedEventArgs e)
        {
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(InDelayViewModel.DelayModel.Copy());
        }

        void InDelay_Pasted(object sender, RoutedEventArgs e)
        {
            // IsCanPaste is recomputed here as well as in MenuShowed. Paste applies only when the
            // first clipboard entry is an input delay model.
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.InDelay;
            if (IsCanPaste)
            {
                InDelayViewModel.DelayModel.Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        void InDelay_MenuShowed(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.InDelay;
        }

        void ParamManager_CurrentInputChanChanged(object sender, EventArgs e)
        {
            this.DataContext = InDelayViewModel.DelayModel;
        }

        void InDelayView_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first Loaded event binds the model; later Loaded events leave DataContext
            // as the channel-change handler last set it.
            if (!_isFirst)
            {
                this.DataContext = InDelayViewModel.DelayModel;
            }
            _isFirst = true;
        }
    }
}
