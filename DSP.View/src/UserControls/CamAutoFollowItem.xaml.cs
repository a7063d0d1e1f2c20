/*
 * Code-behind for a camera follow item that switches which inputs are shown based on the selected
 * MeetingControlType. ViscaIP shows a camera picker, a preset picker and the port. RS232 shows the
 * command text and coding type. Other types show the command, coding and port. Choosing a camera
 * loads its PTZ presets into the preset box. The port box accepts digits only, and empty IP boxes
 * are filled with a dotted placeholder.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using SharpOnvifClient;
using DSP.Models.IPC;
using DSP.Models;

namespace DSP.View.UserControls
{
    /// <summary>
    /// CamAutoFollowItem.xaml 的交互逻辑
    /// </summary>
    public partial class CamAutoFollowItem : UserControl
    {
        public CamAutoFollowItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired as the Loaded handler but does nothing.
        /// </summary>
        private void CamAutoFollowItem_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void ipTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (tb.Text == string.Empty)
            {
                // An empty box gets the all-zero dotted pattern on focus, so the user edits a
                // template instead of typing from nothing.
                tb.Text = "000.000.000.000";
            }
        }

        private void ipTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (tb.Text == string.Empty)
            {
                // The same placeholder is restored on leaving focus, so an IP box never stays
                // empty.
                tb.Text = "000.000.000.000";
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (tb.Text == string.Empty)
            {
                // This mirrors the IP box handler for the other text boxes that use it.
                tb.Text = "000.000.000.000";
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (tb.Text == string.Empty)
            {
                tb.Text = "000.000.000.000";
            }
        }

        /// <summary>
        /// SelectionChanged can fire while XAML is still loading, before the named elements are
        /// assigned, so these null checks prevent a crash.
        /// </summary>
        private void control_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ipc_comboBox == null)
                return;
            if (ipc_preset == null)
                return;
            ComboBox combo = (ComboBox)sender;
            if (combo.SelectedItem != null)
            {
                // The items must be KeyValuePair<MeetingControlType, string>, the shape produced
                // by KeyValuePairToEnumControlConverter, or this cast throws.
                KeyValuePair<MeetingControlType, string> cmd = (KeyValuePair<MeetingControlType, string>)combo.SelectedItem;
                if (cmd.Key == MeetingControlType.ViscaIP)
                {
                    //IP控制
                    ipc_comboBox.Visibility = Visibility.Visible;
                    // The camera list is bound only when ViscaIP is chosen.
                    ipc_comboBox.ItemsSource = IPCManager.IpCameras;
                    ipc_preset.Visibility = Visibility.Visible;
                    cmd_textBox.Visibility = Visibility.Hidden;
                    codingType_comboBox.Visibility = Visibility.Hidden;
                    // The port stays visible for IP control, while the serial command inputs are
                    // hidden.
                    textPort.Visibility = Visibility.Visible;
                }
                else if (cmd.Key == MeetingControlType.RS232)
                {
                    //232控制
                    textPort.Visibility = Visibility.Hidden;
                    ipc_comboBox.Visibility = Visibility.Hidden;
                    ipc_preset.Visibility = Visibility.Hidden;
                    cmd_textBox.Visibility = Visibility.Visible;
                    codingType_comboBox.Visibility = Visibility.Visible;
                }
                else
                {
                    // Any other type, such as UDP or TCP, uses the command text, coding type and
                    // port.
                    ipc_comboBox.Visibility = Visibility.Hidden;
                    ipc_preset.Visibility = Visibility.Hidden;
                    cmd_textBox.Visibility = Visibility.Visible;
                    codingType_comboBox.Visibility = Visibility.Visible;
                    textPort.Visibility = Visibility.Visible;
                }
            }
        }

        

        private void ipc_comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            if (combo == null)
                return;
            if (combo.SelectedItem != null)
            {
                IpCamera ipcamera = (IpCamera)combo.SelectedItem;
                if (ipcamera == null)
                    return;

                // Each camera brings its own preset list, so switching cameras replaces the
                // available presets.
                ipc_preset.ItemsSource = ipcamera.PtzPresets;
            }
        }

        private void textPort_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The input is kept only if the typed text is all digits: "8" passes, but "a" or "-"
            // is marked handled and dropped.
            e.Handled = !new Regex(@"^[0-9]\d*$").IsMatch(e.Text);
        }
    }
}
