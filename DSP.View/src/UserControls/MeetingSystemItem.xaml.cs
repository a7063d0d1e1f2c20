/*
 * Code-behind for one meeting-system entry that shows or hides its inputs according to the chosen
 * control type and coding type. It also fills the preset list from the camera that is picked. The
 * handlers only change visibility and item sources; the selected values themselves flow through
 * the XAML bindings.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Models.IPC;

namespace DSP.View.UserControls
{
    /// <summary>
    /// MeetingSystemItem.xaml 的交互逻辑
    /// </summary>
    public partial class MeetingSystemItem : UserControl
    {
        public MeetingSystemItem()
        {
            InitializeComponent();
        }
        private void ipcSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = sender as ComboBox;
            if (combobox.SelectedItem == null)  return;
            // The selected item must be an IpCamera, or this cast throws.
            DSP.Models.IPC.IpCamera ipc = (DSP.Models.IPC.IpCamera)combobox.SelectedItem;
            if (ipc == null) return;
            // The preset chooser lists the PTZ presets of whichever camera is currently selected.
            this.presetSelector.ItemsSource = ipc.PtzPresets;
        }

        private void ControlType_selecter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = sender as ComboBox;
            if (combobox.SelectedItem == null) return;
            // Items of this combo box must be KeyValuePair entries keyed by MeetingControlType, or
            // the cast throws.
            KeyValuePair<DSP.Models.MeetingControlType, string> data = (KeyValuePair<DSP.Models.MeetingControlType, string>)combobox.SelectedItem;

            // For ViscaIP the camera chooser replaces the IP text box, port and preset stay
            // visible, and the coding chooser is hidden. The camera list is reassigned on every
            // switch to this type.
            if (data.Key == Models.MeetingControlType.ViscaIP)
            {
                this.ipcSelector.Visibility = Visibility.Visible;
                this.ipcSelector.ItemsSource = IPCManager.IpCameras;
                this.ipText.Visibility = Visibility.Hidden;
                this.portText.Visibility = Visibility.Visible;
                this.codingSelector.Visibility = Visibility.Hidden;
                this.presetSelector.Visibility = Visibility.Visible;
            }
            else if(data.Key == Models.MeetingControlType.RS232)
            {
                this.ipcSelector.Visibility = Visibility.Hidden;
                this.ipText.Visibility = Visibility.Hidden;
                this.portText.Visibility = Visibility.Hidden;
                this.codingSelector.Visibility = Visibility.Visible;
                this.presetSelector.Visibility = Visibility.Hidden;
            }
            else
            {
                this.ipcSelector.Visibility = Visibility.Hidden;
                this.ipText.Visibility = Visibility.Visible;
                this.portText.Visibility = Visibility.Visible;
                this.codingSelector.Visibility = Visibility.Visible;
                this.presetSelector.Visibility = Visibility.Hidden;
            }
        }

        private void cmdtext_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Allows only CJK ideographs U+4E00–U+9FA5, ASCII letters and digits; input containing
            // any other character is rejected.
            e.Handled = !new Regex(@"^[\u4E00-\u9FA5A-Za-z0-9]*$").IsMatch(e.Text);
        }

        private void mic_selector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // control area
            if (e.AddedItems.Count > 0)
            {
                KeyValuePair<DSP.Models.CodingType, string> ccm = (KeyValuePair < DSP.Models.CodingType, string>)e.AddedItems[0];
                // AiSpeech swaps the free-text microphone command for the area chooser; every
                // other coding type shows the text box.
                if(ccm.Key == Models.CodingType.AiSpeech)
                {
                    this.textMicCmd.Visibility = Visibility.Hidden;
                    this.AreaSelector.Visibility = Visibility.Visible;
                }
                else
                {
                    this.textMicCmd.Visibility = Visibility.Visible;
                    this.AreaSelector.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
