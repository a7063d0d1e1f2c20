/*
 * Sets up one channel strip of an auto-mixer. It gives two sliders their tick values and, on an Ai
 * device, swaps the normal priority controls for the Ai ones. It limits priority text input to
 * digits. Each time metroSlider loads, it works out a channel number and opens a command-settings
 * window for that channel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using DSP.Config;
using DSP.Theme.Controls;
using DSP.View.Dialogs;
using DSP.ViewModels;
using DSP.Models;

namespace DSP.View.UserControls
{
    /// <summary>
    /// ChanAutoMixer.xaml 的互動邏輯
    /// </summary>
    public partial class ChanAutoMixer : UserControl
    {
        int channelNumber;
        public ChanAutoMixer()
        {
            InitializeComponent();
            // The values at which each slider draws its divisions.
            metroSlider.DividedPoints = new double[] { -72, -60, -48, -36, -24, -12, -6, -3, 0, 3, 6, 12 };
            prAiSlider.DividedPoints = new double[] { -60, 0 };

            if (DevManager.CurrentDemo.DeviceType == EnumDeviceType.Ai)
            {
                aiLabel.Visibility = Visibility.Visible;
                aiCornerBtn.Visibility = Visibility.Visible;
                prAiSlider.Visibility = Visibility.Visible;
                txtaiPriority.Visibility = Visibility.Visible;

                // Hidden rather than Collapsed, so the normal controls keep their layout space.
                normalLabel.Visibility = Visibility.Hidden;
                normalCornerBtn.Visibility = Visibility.Hidden;
                prSlider.Visibility = Visibility.Hidden;
                txtPriority.Visibility = Visibility.Hidden;            
            }
        }

        private void ChanAutoMixer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
     
        }

        private void Priority_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any non-digit character is rejected, including "-". Typing "-" also resets
            // txtPriority to "0".
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
            if (e.Text == "-")
            {
                txtPriority.Text = "0";
            }
        }

        private void metroSlider_Loaded(object sender, RoutedEventArgs e)
        {
            string str = CustomAttchedProperty.GetAttachString(metroSlider);
            // "TBD" means the channel comes from the device type: ptz0616mini gives 5 and AiMixer
            // gives 9. Any other type leaves channelNumber unchanged. Any other string must parse
            // as an integer, or Convert.ToInt32 throws.
            if (str == "TBD")
            {
                switch (DevManager.CurrentDemo.DeviceType)
                {
                    case EnumDeviceType.ptz0616mini:
                        {
                            channelNumber = 5;
                            break;
                        }
                    case EnumDeviceType.AiMixer:
                        {
                            channelNumber = 9;
                            break;
                        }
                }
            } 
            else
            {
                channelNumber = Convert.ToInt32(str);
            }
            // The channel number is turned into a zero-based byte index, so channel 5 becomes 4.
            ChanCmdSettingViewModel vm = new ChanCmdSettingViewModel((byte) (channelNumber - 1));
            MixerChanCommandSetting mxs = new MixerChanCommandSetting(vm);
            mxs.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Show is non-modal and runs every time Loaded fires, so each load opens a new window.
            mxs.Show();
        }
    }
}
