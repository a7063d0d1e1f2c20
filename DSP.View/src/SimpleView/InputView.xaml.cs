/*
 * Drives one input channel strip bound to a ChanInput model. When the data context changes, the
 * view re-binds Ctrl+C and Ctrl+V to the channel's copy and paste commands, caches the device IP
 * and type, and subscribes to that device's GroupSetted message. Each time that message arrives,
 * OnGroupSetted looks for the channel's bit in the group masks, whose layout depends on the device
 * type. It colours the fader with the matching group brush and writes the group index back to the
 * model. The remaining handlers push gain, name and menu actions from the controls into the model
 * or the message managers.
 */
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.ViewModels;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// InputView.xaml 的交互逻辑
    /// </summary>
    public partial class InputView : UserControl
    {
        /// <summary>
        /// The bound channel model; it is set in OnDataContextChanged and refreshed in
        /// tbox_chanName_TextChanged.
        /// </summary>
        [NonSerialized]
        private ChanInput mInput;
        /// <summary>
        /// Key into the per-device dictionaries DSPParamConfigCollection, ParamManagerCollection
        /// and HelperCollection.DicMsgManager; it is copied from the model's DevIP.
        /// </summary>
        private System.Net.IPAddress mIP;
        /// <summary>
        /// Chooses which group-mask layout OnGroupSetted reads.
        /// </summary>
        private EnumDeviceType mDeviceType;

        /// <summary>
        /// Thirty percent of the meter's rendered height, so a 200-pixel meter gives 60.
        /// </summary>
        public double MarkHeightPosition => this.meter.ActualHeight * 0.3;

        public InputView()
        {
            // Must run first, because the named elements used by the next two calls only exist
            // after the XAML is loaded.
            InitializeComponent();
            InitMetroSliderColor();
            InitEvent();
        }

        private void InitMetroSliderColor()
        {
            // The divided points are skipped in the designer, so only the running application gets
            // them.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.metroSlider.DividedPoints = new double[] { -72, -60, -48, -36, -24, -12, -6, -3, 0, 3, 6, 12 };
            }
        }

        private void InitEvent()
        {
            this.DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// The search stops at the first group whose mask has this channel's bit set, and
        /// groupIndex stays -1 if no group matches. The brush index wraps with modulo, so with 10
        /// brushes group 12 gets brush 2.
        /// </summary>
        private void OnGroupSetted(object sender, NetEventArgs e)
        {
            int groupIndex = -1;
            switch (this.mDeviceType)
            {
                case EnumDeviceType.U84:
                case EnumDeviceType.U88:
                case EnumDeviceType.NLS:
                    // At up to 32 inputs, one mask word holds every channel, so only mask[0] is
                    // tested.
                    if (DSPParamConfigCollection.DicDSPParamConfig[this.mIP].TOTALINPUTNUM <= 32)
                    {
                        for (int i = 0; i < ParamManagerCollection.DicParamManager[this.mIP].TagSetup_Normal.group.input_group.Length; i++)
                        {
                            if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[this.mIP].TagSetup_Normal.group.input_group[i].mask[0], this.mInput.ChanIndex))
                            {
                                metroSlider.Background = (Brush)GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                                groupIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // With more than 32 inputs each group takes two words. Group i keeps
                        // channels 0 to 31 in input_group[i].mask[0] and channels 32 and up in
                        // input_group[i].mask[1].
                        if (mInput.ChanIndex >= 32)
                        {
                            for (int i = 0; i < ParamManagerCollection.DicParamManager[this.mIP].TagSetup_Normal.group.input_group.Length; i++)
                            {
                                // This limits the scan to groups 0 to 15: at i = 15 the test is 31
                                // > 32, which is false, and at i = 16 it is 33 > 32, so the loop
                                // stops.
                                if (i * 2 + 1 > 32)
                                    break;
                                if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[this.mIP].TagSetup_Normal.group.input_group[i].mask[1], this.mInput.ChanIndex))
                                {
                                    metroSlider.Background = (Brush)GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                                    groupIndex = i;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < ParamManagerCollection.DicParamManager[this.mIP].TagSetup_Normal.group.input_group.Length; i++)
                            {
                                // This stops at the same point as the other branch: i = 16 gives
                                // 32 >= 32.
                                if (i * 2 >= 32)
                                    break;
                                if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[this.mIP].TagSetup_Normal.group.input_group[i].mask[0], this.mInput.ChanIndex))
                                {
                                    metroSlider.Background = (Brush)GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                                    groupIndex = i;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case EnumDeviceType.FIR_AEC:
                    // In this layout each group entry is a single word, not an array of masks.
                    for (int i = 0; i < ParamManagerCollection.DicParamManager[this.mIP].TagSetup_4Aec.group.input_group.Length; i++)
                    {
                        if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[this.mIP].TagSetup_4Aec.group.input_group[i], this.mInput.ChanIndex))
                        {
                            metroSlider.Background = (Brush)GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                            groupIndex = i;
                            break;
                        }
                    }
                    break;
                case EnumDeviceType.DSP_44:
                    for (int i = 0; i < ParamManagerCollection.DicParamManager[this.mIP].TagSetup_44DA.group.input_group.Length; i++)
                    {
                        if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[this.mIP].TagSetup_44DA.group.input_group[i], this.mInput.ChanIndex))
                        {
                            metroSlider.Background = (Brush)GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                            groupIndex = i;
                            break;
                        }
                    }
                    break;
                case EnumDeviceType.DSP_64:
                    for (int i = 0; i < ParamManagerCollection.DicParamManager[this.mIP].TagSetup_64D.group.input_group.Length; i++)
                    {
                        // The word index is the channel divided by 32 and the bit is the
                        // remainder, so channel 40 reads mask[1], bit 8.
                        if (MyConvert.UintGetBitValue(ParamManagerCollection.DicParamManager[this.mIP].TagSetup_64D.group.input_group[i].mask[(int)Math.Floor((double)(this.mInput.ChanIndex / 32f))], this.mInput.ChanIndex % 32))
                        {
                            metroSlider.Background = (Brush)GroupViewModels.GroupBrushList[i % GroupViewModels.GroupBrushList.Count];
                            groupIndex = i;
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }
            // A channel in no group goes back to the theme's normal fader brush.
            if (groupIndex < 0)
            {
                metroSlider.Background = (Brush)Application.Current.TryFindResource("MetroSliderBackgroundNormalBrush");
            }
            if (this.mInput != null)
                this.mInput.GroupIndex = groupIndex;
        }

        /// <summary>
        /// Key bindings created for the previous model are removed, so Ctrl+C and Ctrl+V don't pile
        /// up or fire old commands. The removal runs backward so that RemoveAt doesn't shift
        /// entries still to be checked.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ChanInput oldInput = e.OldValue as ChanInput;
            if (oldInput != null)
            {
                for (int i = this.InputBindings.Count - 1; i >= 0; i--)
                {
                    KeyBinding kb = this.InputBindings[i] as KeyBinding;
                    if (kb != null && (kb.Command == oldInput.CopyChanelCmd || kb.Command == oldInput.PasteChanelCmd))
                        this.InputBindings.RemoveAt(i);
                }
            }
            this.mInput = this.DataContext as ChanInput;
            if (this.mInput != null)
            {
                KeyBinding keycopy = new KeyBinding(mInput.CopyChanelCmd, Key.C, ModifierKeys.Control);
                this.InputBindings.Add(keycopy);
                KeyBinding keypaste = new KeyBinding(mInput.PasteChanelCmd, Key.V, ModifierKeys.Control);
                this.InputBindings.Add(keypaste);

                // These must be set before the handler is registered, since OnGroupSetted reads
                // them.
                this.mIP = mInput.DevIP;
                this.mDeviceType = mInput.DeviceType;
                //消息注册
                HelperCollection.DicMsgManager[this.mIP].GroupSetted -= OnGroupSetted;
                //消息注册
                HelperCollection.DicMsgManager[this.mIP].GroupSetted += OnGroupSetted;
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Pushes the phase grid down by a fifth of any height above 358. A height of 458 gives
            // a top margin of 35 and 358 gives 15. Below 283 the margin becomes negative.
            double top = 15 + (this.ActualHeight - 358) / 5;
            this.phaseGrid.Margin = new Thickness(0, top, 0, 0);
        }

        private void menu_group_Click(object sender, RoutedEventArgs e)
        {
            // The group request carries only the device IP, not the channel.
            NetEventArgs args = new NetEventArgs();
            args.IP = this.mIP;
            CommonMsgManager.NotifySetGroup(args);
        }

        private void menu_gain_Click(object sender, RoutedEventArgs e)
        {
            // Asks this device's message manager to show the gain and limiter view for this
            // channel index.
            HelperCollection.DicMsgManager[this.mIP].NotifyMsg_InputGainLimiterShow(this.mInput.ChanIndex);
        }

        private void tbox_gain_Loaded(object sender, RoutedEventArgs e)
        {
            this.RecordTextBoxValue();
        }

        private void tbox_gain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.RecordTextBoxValue();
            }
        }

        /// <summary>
        /// Text that doesn't parse as a float is ignored. A parsed value is written to Gain only
        /// while the text box has no data context of its own. The model is then attached as its
        /// data context, so later entries are not written here.
        /// </summary>
        private void RecordTextBoxValue()
        {
            float ret = 0;
            if (float.TryParse(this.tbox_gain.Text, out ret))
            {
                if (this.tbox_gain.DataContext == null)
                {
                    ChanInput chanInput = this.DataContext as ChanInput;
                    if (chanInput != null)
                    {
                        chanInput.Gain = ret;
                        this.tbox_gain.DataContext = chanInput;
                    }
                }
            }
        }

        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (this.mInput != null)
            {
                // Paste is enabled only when the device's channel clipboard list holds at least
                // one entry.
                this.mInput.IsCanPaste = ParamManagerCollection.DicParamManager[this.mIP].AllChanDataClipboardList.Count > 0;
            }
        }

        private void label_chanName_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.tbox_chanName.Visibility = Visibility.Visible;
        }

        private void tbox_chanName_ValueChanged(object sender, RoutedEventArgs e)
        {
            this.tbox_chanName.Visibility = Visibility.Collapsed;
        }

        private void tbox_chanName_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // The model is read again from DataContext here, so a name typed right after a context
            // switch goes to the current model.
            this.mInput = this.DataContext as ChanInput;
            if (textBox != null && this.mInput != null)
            {
                this.mInput.ChanName = textBox.Text;
            }
        }

        private void metroSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            MetroSlider slider = sender as MetroSlider;
            ChanInput chanInput = this.DataContext as ChanInput;
            if (slider != null && this.mInput != null)
            {
                // The gain write is queued on the dispatcher instead of run inline. When it runs,
                // it blocks the UI thread for 100 ms before copying the slider's RealValue into
                // Gain.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    System.Threading.Thread.Sleep(100);
                    chanInput.Gain = (float)slider.RealValue;
                }));
            }
        }
    }

    /// <summary>
    /// Maps a double to (value - 12) * 0.25 + 6. For example, 12 becomes 6, 0 becomes 3 and 36
    /// becomes 12. The input must be a boxed double, or the cast throws.
    /// </summary>
    public class ValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double val = (double)value;
            val -= 12;
            return val * 0.25 + 6;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion works one way only, so a two-way binding that writes back through it
            // will throw.
            throw new NotSupportedException();
        }
    }
}
