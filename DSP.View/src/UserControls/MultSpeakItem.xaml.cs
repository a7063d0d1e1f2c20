/*
 * Code-behind for a speaker item that shows different input parts depending on the chosen meeting
 * control mode, fills the camera and preset lists, and guards its text boxes. Choosing ViscaIP in
 * the mode list loads the camera list, and choosing a camera then loads that camera's PTZ presets,
 * so the two selection handlers depend on that order. Four pointer-leave handlers put the same
 * text back into an emptied box. The numeric input filter keeps the port box to positive numbers
 * without leading zeros.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.View.UserControls
{
    public partial class MulSpeakItem : UserControl
    {
        public MulSpeakItem()
        {
            InitializeComponent();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }


        /// <summary>
        /// The sender must be a TextBox. When the pointer leaves an empty box, the zeroed address
        /// text goes back in, and any non-empty text, even a partial one, is kept as it is.
        /// </summary>
        private void IpTextBox_MouseLeave(object sender, System.Windows.RoutedEventArgs e)
        {
            var ipElementText = sender as TextBox;
            if (ipElementText.Text == string.Empty)
            {
                ipElementText.Text = "000.000.000.000";
            }
        }

        /// <summary>
        /// Same refill rule as the handler above, attached to another box.
        /// </summary>
        private void TextBox_MouseLeave(object sender, System.Windows.RoutedEventArgs e)
        {
            var ipElementText = sender as TextBox;
            if (ipElementText.Text == string.Empty)
            {
                ipElementText.Text = "000.000.000.000";
            }
        }

        private void ipTextBox_MouseLeave(object sender, System.Windows.RoutedEventArgs e)
        {

            var ipElementText = sender as TextBox;
            if (ipElementText.Text == string.Empty)
            {
                ipElementText.Text = "000.000.000.000";
            }
        }

        private void ipTextBox_MouseLeave_1(object sender, System.Windows.RoutedEventArgs e)
        {

            var ipElementText = sender as TextBox;
            if (ipElementText.Text == string.Empty)
            {
                ipElementText.Text = "000.000.000.000";
            }
        }

        private void cmd_DropDown_Cloesd(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;

            if (comboBox == null)
            {
                return;
            }

            if (comboBox.SelectedItem == null)
            {
                return;
            }

            // SelectedItem is unboxed here, so the mode list must hold
            // KeyValuePair<MeetingControlType, string> entries; any other item type throws
            // InvalidCastException.
            var choseMode = (KeyValuePair<Models.MeetingControlType, string>)comboBox.SelectedItem;
            // ViscaIP swaps the typed address and command entries for the camera and preset
            // pickers and hides the coding part, while the port part takes this control's own
            // visibility.
            if (choseMode.Key == Models.MeetingControlType.ViscaIP)
            {
                ipc_comboBox.ItemsSource = Models.IPC.IPCManager.IpCameras;
                ipAddressText.Visibility = Visibility.Hidden;
                IpAddressSelcetor.Visibility= Visibility.Visible;
                presetCmd.Visibility = Visibility.Hidden;
                presetSelector.Visibility= Visibility.Visible;
                portPart.Visibility = this.Visibility;
                CodingPart.Visibility=Visibility.Hidden;
            }

            else if (choseMode.Key == Models.MeetingControlType.RS232)
            {
                // This branch checks each named part for null before use, hides the port, camera
                // picker, preset picker and typed address, and shows the command and coding parts.
                if (portPart != null)
                {
                    portPart.Visibility = Visibility.Hidden;

                }

                if (IpAddressSelcetor != null)
                {
                    IpAddressSelcetor.Visibility = Visibility.Collapsed;
                }

                if (presetSelector != null) presetSelector.Visibility = Visibility.Hidden;
                if (presetCmd != null) presetCmd.Visibility = Visibility.Visible;
                if (CodingPart != null) CodingPart.Visibility = Visibility.Visible;
                if (ipAddressText != null) ipAddressText.Visibility = Visibility.Hidden;

            }

            else
            {
                // Every mode other than ViscaIP and RS232 lands here and shows the typed address,
                // port, command and coding parts while hiding both pickers.
                IpAddressSelcetor.Visibility = Visibility.Collapsed;
                presetSelector.Visibility = Visibility.Hidden;
                presetCmd.Visibility = Visibility.Visible;
                CodingPart.Visibility = Visibility.Visible;
                ipAddressText.Visibility = Visibility.Visible;
                portPart.Visibility = Visibility.Visible;
            }
        }

        private void ipc_comboBox_DropDown_Closed(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;

            if (comboBox == null)
            {
                return;
            }
            // With no camera selected, the preset list keeps whatever source it had before.
            if (comboBox.SelectedItem != null)
            {
                var ipCamera = (Models.IPC.IpCamera)comboBox.SelectedItem;

                if (ipCamera == null)
                {
                    return;
                }

                // The chosen camera's PTZ presets become the preset list's items, so the camera
                // list must have been loaded by the mode handler first.
                IpcPreset.ItemsSource = ipCamera.PtzPresets;
            }
        }
    
        /// <summary>
        /// The box text with the chunk put in place must start with 1-9 followed by digits; text
        /// that is only "0" or starts with 0 is rejected. Marking the event handled stops the chunk
        /// from reaching the port box.
        /// </summary>
        private void num_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = e.OriginalSource as TextBox;
            // For example, with "12" in the box and "2" selected (start 1, length 1), typing "5"
            // gives "15" and passes, while selecting all of "12" and typing "0" gives "0" and is
            // refused.
            var newText = textBox == null ? e.Text : textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text);
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(newText, "^[1-9]\\d*$");
        }
    }
}
