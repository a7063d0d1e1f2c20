/*
 * Code-behind for an output crossover view tied to a device address and an index, which together
 * select the crossover model shown by the diagram and the bound controls. The constructor sets the
 * address, loads the layout, sets the index and subscribes to the device's message manager and the
 * base view's menu, copy and paste events. Channel and visibility changes look the model up again
 * and refresh the header prefix. Flags make only a choice made in a filter-type drop-down reset
 * its slope list to the first entry. Copy and paste use one clipboard list that has no device key.
 */
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// OutXOver.xaml 的交互逻辑
    /// </summary>
    public partial class OutXOver : Theme.Controls.BaseView
    {
        /// <summary>
        /// Set while the low filter-type drop-down is open. A selection change in that state resets
        /// the low slope to index 0. The reset and the closing of the drop-down both clear it
        /// again.
        /// </summary>
        bool flag_lowFilterType = false;
        bool flag_highFilterType = false;
        /// <summary>
        /// Limits the Loaded handler to binding the model on the first load only, since Loaded can
        /// fire again when the control re-enters the visual tree.
        /// </summary>
        bool flag_loaded = false;

        public override int DspIndex
        {
            get { return base.DspIndex; }
            set
            {
                base.DspIndex = value;
                xOverDiagram.XOverModel = OutXOverViewModel.XOverModel(DevIP, DspIndex);
                this.DataContext = OutXOverViewModel.XOverModel(DevIP, DspIndex);
            }
        }

        public OutXOver(IPAddress devIP, int dspIndex)
        {
            DevIP = devIP;
            InitializeComponent();
            // Set after DevIP and after InitializeComponent, because the setter looks the model up
            // by DevIP and writes to xOverDiagram, which the layout creates.
            DspIndex = dspIndex;
            EventsBinding();
            Foo();
        }

        private void Foo()
        {
            // Design-time rendering skips the slider scales. At run time the frequency sliders get
            // ten divided points from 20 to 20000, and the gain sliders get the two ends -15 and
            // 15.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                slider_lowFreq.DividedPoints = new double[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
                slider_highFreq.DividedPoints = new double[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
                slider_lowGain.DividedPoints = new double[] { -15, 15 };
                slider_highGain.DividedPoints = new double[] { -15, 15 };
            }
            // No model is passed here; the visibility and channel handlers later pass the current
            // crossover.
            HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.OUTPUT, DevIP);
        }

        private void EventsBinding()
        {
            HelperCollection.DicMsgManager[DevIP].CurrentOutputChanChanged += OutXOver_CurrentOutputChanChanged;
            HelperCollection.DicMsgManager[DevIP].OutputViewDetailMouseHeeled += OutXOver_OutputViewDetailMouseHeeled;
            MenuShowed += OutXOver_MenuShowed;
            Copyed += OutXOver_Copyed;
            Pasted += OutXOver_Pasted;
            this.IsVisibleChanged += OutXOver_IsVisibleChanged;
            // Closing either drop-down clears its flag, so selection changes made while the
            // drop-down is shut keep the current slope choice.
            combobox_highFilterType.DropDownClosed += (s, e) => flag_highFilterType = false;
            combobox_lowFilterType.DropDownClosed += (s, e) => flag_lowFilterType = false;
        }

        private void OutXOver_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Tests the Visibility property, not the IsVisible value carried in e. A missing model
            // leaves the header prefix unchanged.
            if (this.Visibility == Visibility.Visible)
            {
                XOver cur = OutXOverViewModel.XOverModel(DevIP, DspIndex);
                if (cur == null) { return; }
                HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.OUTPUT, DevIP, cur);
            }
        }

        private void OutXOver_OutputViewDetailMouseHeeled(object sender, NetEventArgs e)
        {
            // Closes all four filter and slope drop-downs whenever the message manager raises this
            // event.
            combobox_lowLevelType.IsDropDownOpen = false;
            combobox_lowFilterType.IsDropDownOpen = false;
            combobox_highLevelType.IsDropDownOpen = false;
            combobox_highFilterType.IsDropDownOpen = false;
        }

        private void OutXOver_Pasted(object sender, RoutedEventArgs e)
        {
            // Only the first clipboard entry counts, and it must be a crossover. An empty
            // clipboard or any other entry makes the paste do nothing.
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is XOver;
            if (IsCanPaste)
            {
                OutXOverViewModel.XOverModel(DevIP, DspIndex).Paste(ParamManagerCollection.ClipboardList[0]);
            }
        }

        private void OutXOver_Copyed(object sender, RoutedEventArgs e)
        {
            // Clearing first leaves exactly one entry in the clipboard, a copy produced by the
            // model's Copy().
            ParamManagerCollection.ClipboardList.Clear();
            ParamManagerCollection.ClipboardList.Add(OutXOverViewModel.XOverModel(DevIP, DspIndex).Copy());
        }

        private void OutXOver_MenuShowed(object sender, RoutedEventArgs e)
        {
            IsCanPaste = ParamManagerCollection.ClipboardList.Count > 0 && ParamManagerCollection.ClipboardList[0] is XOver;
        }

        private void OutXOver_CurrentOutputChanChanged(object sender, EventArgs e)
        {
            // Ignored while hidden. The visibility handler refreshes only the prefix when the view
            // is shown again.
            if (this.Visibility == Visibility.Visible)
            {
                XOver cur = OutXOverViewModel.XOverModel(DevIP, DspIndex);
                if (cur == null) { return; }
                xOverDiagram.XOverModel = OutXOverViewModel.XOverModel(DevIP, DspIndex);
                this.DataContext = cur;
                HeaderPrefix = CommonData.GetHeaderPrefix(ChanType.OUTPUT, DevIP, cur);
            }
        }

        private void combobox_highFilterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The slope list follows the type stored in the model, not the item in the event
            // arguments.
            XOver cur = OutXOverViewModel.XOverModel(DevIP, DspIndex);
            if (combobox_highLevelType != null && cur != null)
            {
                // Bessel and Butterworth share one slope list and Linkwitz-Riley has its own; other
                // types keep the current list.
                switch (cur.HighFilterType)
                {
                    case (short)DSP.Common.Filters2.FilterType.bessel:
                    case (short)DSP.Common.Filters2.FilterType.butterworth:
                        combobox_highLevelType.ItemsSource = EnumLevelTypeClass.StringDic;
                        break;
                    case (short)DSP.Common.Filters2.FilterType.linkwitz_riley:
                        combobox_highLevelType.ItemsSource = EnumLevelTypeLinkWitzClass.StringDic;
                        break;
                    default:
                        break;
                }
                // Example: open the drop-down and pick Linkwitz-Riley. The slope list switches to
                // the Linkwitz list and the slope resets to its first item. A change that arrives
                // while the drop-down is shut keeps the selected index.
                if (flag_highFilterType)
                {
                    combobox_highLevelType.SelectedIndex = 0;
                    flag_highFilterType = false;
                }
            }
        }

        private void combobox_highFilterType_DropDownOpened(object sender, EventArgs e)
        {
            flag_highFilterType = true;
        }

        private void combobox_lowFilterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            XOver cur = OutXOverViewModel.XOverModel(DevIP, DspIndex);

            if (combobox_lowLevelType != null && cur != null)
            {
                switch (cur.LowFilterType)
                {
                    case ((short)DSP.Common.Filters2.FilterType.bessel):
                    case ((short)DSP.Common.Filters2.FilterType.butterworth):
                        combobox_lowLevelType.ItemsSource = EnumLevelTypeClass.StringDic;
                        break;
                    case ((short)DSP.Common.Filters2.FilterType.linkwitz_riley):
                        combobox_lowLevelType.ItemsSource = EnumLevelTypeLinkWitzClass.StringDic;
                        break;
                    default:
                        break;
                }
                if (flag_lowFilterType)
                {
                    combobox_lowLevelType.SelectedIndex = 0;
                    flag_lowFilterType = false;
                }
            }
        }

        private void combobox_lowFilterType_DropDownOpened(object sender, EventArgs e)
        {
            flag_lowFilterType = true;
        }

        private void OutXOver_Loaded(object sender, RoutedEventArgs e)
        {
            if (!flag_loaded)
            {
                this.DataContext = OutXOverViewModel.XOverModel(DevIP, DspIndex);
                xOverDiagram.XOverModel = OutXOverViewModel.XOverModel(DevIP, DspIndex);
            }
            flag_loaded = true;
        }

        private void CoPasbUniversal_KeyDown(object sender, KeyEventArgs e)
        {
            // Marks every key press as handled so it is routed no further.
            e.Handled = true;
        }

        private void CoPasbUniversal_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Accepts only text that parses as an integer. Typing 7 passes, while a letter, a
            // minus sign or a decimal point is blocked.
            if (!int.TryParse(e.Text, out int i) || e.Text == ".")
            {
                e.Handled = true;
            }
        }
    }
}
