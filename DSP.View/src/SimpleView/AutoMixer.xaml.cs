/*
 * Hosts one of two automixer views for a device and DSP index, switching between a sharing mixer
 * and a gating mixer by processor type. The type starts from the constructor argument and is
 * replaced when the device's message manager reports a new automixer type. ShowMixer runs on load
 * and on each such report.
 */
namespace DSP.View.SimpleView
{
    using DSP.Models;
    using DSP.Protocol;
    using System;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    
    /// <summary>
    /// AutoMixer.xaml 的交互逻辑
    /// </summary>
    public partial class AutoMixer : UserControl
    {
        eproc_type procType = eproc_type.PROC_AUTOMIXER;
       
        SharingMixer sharingmixer;
        GateMixer gatemixer;
        IPAddress devip;
        public int DspIndex = 0;
        public AutoMixer(IPAddress devIp, int dspIndex, eproc_type procTypes)
        {
            // ShowMixer is not called here, so a mixer is created only in AutoMixer_Loaded or on a
            // type change.
            this.InitializeComponent();
            this.procType = procTypes;
            this.devip = devIp;
            this.DspIndex = dspIndex;
            this.RegisterEvents();
        }

        private void RegisterEvents()
        {
            HelperCollection.DicMsgManager[this.devip].CurrentAutoMixerTypeChanged += new EventHandler<DSP.Protocol.NetEventArgs>(this.OnCurrentAutoMixerTypeChanged);
        }

        private void OnCurrentAutoMixerTypeChanged(object a, DSP.Protocol.NetEventArgs b)
        {
            // The new processor type arrives as the event sender, not in the event arguments.
            this.procType = (eproc_type)a;
            this.ShowMixer();
        }

        private void AutoMixer_Loaded(object a, RoutedEventArgs b)
        {
            this.ShowMixer();
        }

        /// <summary>
        /// Each mixer control is created on first use and added to grid_main, then kept and only
        /// shown or collapsed, so switching back reuses the existing instance. Other processor
        /// types change nothing.
        /// </summary>
        private void ShowMixer()
        {
            switch (this.procType)
            {
                case DSP.Models.eproc_type.PROC_AUTOMIXER:
                    if (this.sharingmixer == null)
                    {
                        this.sharingmixer = new SharingMixer(this.devip, this.DspIndex);
                        this.grid_main.Children.Add(this.sharingmixer);
                    }
                    this.sharingmixer.Visibility = System.Windows.Visibility.Visible;
                    if (this.gatemixer != null)
                        this.gatemixer.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case DSP.Models.eproc_type.PROC_GATING_AUTOMIXER:
                    if (this.gatemixer == null)
                    {
                        this.gatemixer = new GateMixer(this.devip, this.DspIndex);
                        this.grid_main.Children.Add(this.gatemixer);
                    }
                    this.gatemixer.Visibility = System.Windows.Visibility.Visible;
                    if (this.sharingmixer != null)
                        this.sharingmixer.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }
    }
}
