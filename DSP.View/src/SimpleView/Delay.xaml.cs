/*
 * Shows and edits the delay settings of one DSP block on one device, for an input or output
 * channel chosen at construction. The model comes from DelayViewModel.DelayModel, keyed by device
 * address and DspIndex, and setting DspIndex rebinds the DataContext to it. The header prefix is
 * rebuilt from CommonData when the device's current channel changes or when the view becomes
 * visible. Copy and paste go through the shared ParamManagerCollection.ClipboardList, and paste
 * accepts only a Delay model there.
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
    /// Delay.xaml 的交互逻辑
    /// </summary>
    public partial class Delay : BaseView
    {
        private string _msgName;
        /// <summary>
        /// Set once in the constructor; it picks which channel-changed event AddEvent subscribes to
        /// and which channel type the header prefix describes.
        /// </summary>
        private ChanType _chanType;

        public override int DspIndex
        {
            get { return base.DspIndex; }
            // Each assignment swaps the DataContext to the model for the new index on the current
            // DevIP, so DevIP must already be set.
            set
            {
                base.DspIndex = value;
                this.DataContext = DelayViewModel.DelayModel(DevIP, DspIndex);
            }
        }

        public Delay(IPAddress devIP, int dspIndex, ChanType chantype)
        {
            
            InitializeComponent();
            // DevIP is assigned before DspIndex because the DspIndex setter looks up the model by
            // device address.
            this.DevIP = devIP;
            this.DspIndex = dspIndex;
            // Must be set before AddEvent and ChangeHeadPrefix, which both read the channel type.
            this._chanType = chantype;
            InitSlider();
            AddEvent();
            ChangeHeadPrefix();
        }
        private void ChangeHeadPrefix()
        {
            DSP.Models.Delay delay = DelayViewModel.DelayModel(DevIP, DspIndex);
            // With no model for this device and index, the header keeps its previous prefix.
            if (delay == null)
            {
                return;
            }
            this.HeaderPrefix = CommonData.GetHeaderPrefix(_chanType, DevIP, delay);
        }
        private void InitSlider()
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // The slider's division points span 0 to 1200; this is skipped when running inside
                // the designer.
                this.slider_millionSeconds
                    .DividedPoints = new double[] { 0, 1200 };
            }
        }

        private void AddEvent()
        {
            // Channel types other than INPUT and OUTPUT subscribe to neither event, so for them
            // the header only refreshes when the view becomes visible.
            switch (_chanType)
            {
                case ChanType.INPUT:
                    HelperCollection.DicMsgManager[DevIP].CurrentInputChanChanged += Device_CurrentInputChanChanged;
                    break;
                case ChanType.OUTPUT:
                    HelperCollection.DicMsgManager[DevIP].CurrentOutputChanChanged += Device_CurrentOutputChanChanged;
                    break;
            }
            this.MenuShowed += Equalizer_MenuShowed;
            this.Pasted += Equalizer_Pasted;
            this.Copyed += Equalizer_Copyed;
            this.IsVisibleChanged += Delay_IsVisibleChanged;
        }

        private void Delay_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                ChangeHeadPrefix();
            }
        }

        private void Equalizer_Copyed(object sender, RoutedEventArgs e)
        {
            // The shared clipboard holds one item, so a copy here replaces whatever any other view
            // copied before.
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(DelayViewModel.DelayModel(DevIP, DspIndex).Copy());
        }

        private void Equalizer_Pasted(object sender, RoutedEventArgs e)
        {
            // This is rechecked at paste time because the clipboard may have changed after the
            // menu was shown; an item that is not a Delay is ignored.
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.Delay;

            if (IsCanPaste)
            {
                DelayViewModel.DelayModel(DevIP, DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        private void Equalizer_MenuShowed(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is DSP.Models.Delay;
        }

        #region current chan changed
        private void Device_CurrentOutputChanChanged(object sender, EventArgs e)
        {
            ChangeHeadPrefix();
        }

        private void Device_CurrentInputChanChanged(object sender, EventArgs e)
        {
            ChangeHeadPrefix();
        }
        #endregion

        bool _isContentLoaded;
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; only the first
            // load rebinds the DataContext.
            if (!this._isContentLoaded)
            {
                this.DataContext = DelayViewModel.DelayModel(DevIP, DspIndex);
            }
            this._isContentLoaded = true;
        }
    }
}
