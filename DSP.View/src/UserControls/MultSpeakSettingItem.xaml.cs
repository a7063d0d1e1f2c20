/*
 * Code-behind for a multi-speaker setting item that shows or hides two buttons through bindable
 * flags, opens the audio-source and threshold dialogs for its bound item, and switches its input
 * parts by meeting control mode. Both flags default to true, and their change callbacks set the
 * matching button's visibility. A bound value of false hides a button without freeing its layout
 * space. The mode handler loads the camera list for ViscaIP, and the camera handler then loads
 * that camera's PTZ presets. The number filter keeps the port box to positive integers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.View.UserControls
{
    public partial class MultSpeakSettingItem : UserControl
    {
        /// <summary>
        /// Registered with a default of true, so the threshold button starts visible; the callback
        /// runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty SetThresholdVisibilityProperty = DependencyProperty.Register("SetThresholdVisibility", typeof(bool), typeof(MultSpeakSettingItem), new PropertyMetadata(true, SetThresholdVisbility_Changed));

        public bool SetThresholdVisibility
        {
            get
            {
                return (bool)GetValue(SetThresholdVisibilityProperty);
            }
            set
            {
                SetValue(SetThresholdVisibilityProperty, value);
            }
        }

        private static void SetThresholdVisbility_Changed(DependencyObject d, DependencyPropertyChangedEventArgs eventArg)
        {
            if (d == null)
            {
                return;
            }

            // The cast holds because the property is registered with MultSpeakSettingItem as its
            // owner type.
            var mtsi = (MultSpeakSettingItem)d;
            // False maps to Hidden rather than Collapsed, so the button keeps its space in the
            // layout.
            mtsi.btn_setThreshold.Visibility = mtsi.SetThresholdVisibility ? Visibility.Visible : Visibility.Hidden;
            mtsi.InvalidateVisual();
        }

        /// <summary>
        /// Same pattern as the threshold flag, here driving the audio source button, also
        /// defaulting to visible.
        /// </summary>
        public static readonly DependencyProperty SelectAudioVisibilityProperty = DependencyProperty.Register("SelectAudioVisibility", typeof(bool), typeof(MultSpeakSettingItem), new PropertyMetadata(true, SelectAudioVisibility_Changed));

        public bool SelectAudioVisibility
        {
            get
            {
                return (bool)GetValue(SelectAudioVisibilityProperty);
            }
            set
            {
                SetValue(SelectAudioVisibilityProperty, value);
            }
        }

        private static void SelectAudioVisibility_Changed(DependencyObject d, DependencyPropertyChangedEventArgs eventArg)
        {
            if (d == null)
            {
                return;
            }

            var mtsi = (MultSpeakSettingItem)d;
            mtsi.btn_selectAudio.Visibility = mtsi.SelectAudioVisibility ? Visibility.Visible : Visibility.Hidden;
            mtsi.InvalidateVisual();
        }

        public MultSpeakSettingItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender must be a TextBox; an emptied box gets the zeroed address text back when the
        /// pointer leaves, and non-empty text is left alone.
        /// </summary>
        private void TextBox_MouseLeave(object sender, System.Windows.RoutedEventArgs e)
        {
            var ipElementText = sender as TextBox;
            if (ipElementText.Text == string.Empty)
            {
                ipElementText.Text = "000.000.000.000";
            }
        }

        private void btn_selectAudio_Click(object sender, RoutedEventArgs e)
        {
            // The DataContext is expected to be an AutoMixerCamItem_data, and the dialog receives
            // that item's Parent rather than the item itself; nothing opens when Parent is null.
            var vm = (this.DataContext as Models.AutoMixerCamItem_data).Parent;
            if (vm != null)
            {
                System.Windows.Window dspInputDurationPropertyConfig = new Dialogs.wnd_SelectAudioSource(vm);
                dspInputDurationPropertyConfig.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                // ShowDialog blocks until the dialog closes, so this handler returns only after
                // the user dismisses it.
                dspInputDurationPropertyConfig.ShowDialog();
            }
        }

        private void btn_setThreshold_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the audio button, the threshold dialog gets the bound item itself; a
            // DataContext of any other type gives null and opens nothing.
            var vm = (this.DataContext as Models.AutoMixerCamItem_data);
            if (vm != null)
            {
                System.Windows.Window dspInputDurationPropertyConfig = new Dialogs.wnd_SetThreshold(vm);
                dspInputDurationPropertyConfig.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                dspInputDurationPropertyConfig.ShowDialog();
            }
        }

        private void cmd_DropDown_Cloesd(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // With nothing selected, no part changes visibility.
            if (comboBox.SelectedItem == null)
            {
                return;
            }

            // Unboxing requires the mode list to hold KeyValuePair<MeetingControlType, string>
            // entries.
            var choseMode = (KeyValuePair<Models.MeetingControlType, string>)comboBox.SelectedItem;
            // ViscaIP hides the typed address and preset command, shows the camera picker, port
            // and preset-index parts, and hides the coding part.
            if (choseMode.Key == Models.MeetingControlType.ViscaIP)
            {
                ipTextPart.Visibility = Visibility.Hidden;
                ipcSelectorPart.Visibility = Visibility.Visible;
                ipcSelector.ItemsSource = Models.IPC.IPCManager.IpCameras;
                portPart.Visibility = Visibility.Visible;
                codingPart.Visibility = Visibility.Hidden;
                presetIndexPart.Visibility = Visibility.Visible;
                presetCmdPart.Visibility = Visibility.Hidden;
            }

            else if (choseMode.Key == Models.MeetingControlType.RS232)
            {
                // RS232 leaves only the preset command and coding parts visible, and each part is
                // checked for null before it is changed.
                if (ipTextPart != null) ipTextPart.Visibility = Visibility.Hidden;
                if (ipcSelectorPart != null) ipcSelectorPart.Visibility = Visibility.Collapsed;
                if (portPart != null) portPart.Visibility = Visibility.Hidden;
                if (presetIndexPart != null) presetIndexPart.Visibility = Visibility.Collapsed;
                if (presetCmdPart != null) presetCmdPart.Visibility = Visibility.Visible;
                if (codingPart != null) codingPart.Visibility = Visibility.Visible;

            }

            else
            {
                // Any other mode shows the typed address, port, preset command and coding parts
                // and collapses both pickers.
                ipTextPart.Visibility = Visibility.Visible;
                ipcSelectorPart.Visibility = Visibility.Collapsed;
                portPart.Visibility = Visibility.Visible;
                presetIndexPart.Visibility = Visibility.Collapsed;
                presetCmdPart.Visibility = Visibility.Visible;
                codingPart.Visibility = Visibility.Visible;
            }
        }

        private void ipc_DropDown_Closed(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox.SelectedItem == null)
            {
                return;
            }

            // The camera list holds IpCamera items, so the selected item is cast directly.
            var ipc = (Models.IPC.IpCamera)comboBox.SelectedItem;
            if (ipc != null)
            {
                // The chosen camera's PTZ presets replace the preset list's items.
                presetCombobox.ItemsSource = ipc.PtzPresets;
            }


        }

        /// <summary>
        /// The text the chunk would produce must be 1-9 followed by digits, so a lone "0" or a
        /// leading zero is refused; handling the event drops the chunk before it reaches the port box.
        /// </summary>
        private void num_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = e.OriginalSource as TextBox;
            // For example, with "80" in the box and the caret after "8" (start 1, length 0),
            // typing "0" gives "800" and is accepted, while typing "0" into an empty box gives "0"
            // and is blocked.
            var proposed = tb == null ? e.Text : tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.Text);
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(proposed, "^[1-9]\\d*$");
        }
    }
}
