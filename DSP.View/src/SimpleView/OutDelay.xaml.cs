/*
 * Code-behind for the output delay view. Outside the designer it sets the delay slider's divided
 * points to 1 and 1200, and it subscribes to the current device's output channel change and to the
 * base view's menu, copy and paste events. Copy only clears the shared clipboard list; the other
 * handlers change no state except the first-load flag.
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
    /// OutDelay.xaml 的交互逻辑
    /// </summary>
    public partial class OutDelay:BaseView
    {
        //是否为第一次加载
        private bool _isFirst = false;

        public OutDelay()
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
                //延迟控件
                this.slider_millionSeconds.DividedPoints = new double[] {1, 1200 };
            }
        }

        private void Events()
        {
            // The handler is attached to the message manager of whichever device is current when
            // the view is built.
            DSP.Protocol.HelperCollection.DicMsgManager[DevManager.CurrentDemo.DemoIP].CurrentOutputChanChanged += new EventHandler<EventArgs>(ParamManager_CurrentOutputChanChanged);

            this.MenuShowed += new RoutedEventHandler(OutDelay_MenuShowed);
            this.Pasted += new RoutedEventHandler(OutDelay_Pasted);
            this.Copyed += new RoutedEventHandler(OutDelay_Copyed);
        }

        void OutDelay_Copyed(object sender, RoutedEventArgs e)
        {
            ParamManagerCollection.ClipboardList.Clear();
        }

        void OutDelay_Pasted(object sender, RoutedEventArgs e)
        {
            if (IsCanPaste)
            {
            }
        }

        void OutDelay_MenuShowed(object sender, RoutedEventArgs e)
        {
        }

        void ParamManager_CurrentOutputChanChanged(object sender, EventArgs e)
        {
        }

        void SimpleFirWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isFirst)
            {
            }
            // The flag is set on every Loaded event, so the empty first-load branch is reached
            // once per instance.
            _isFirst = true;
        }
    }
}
