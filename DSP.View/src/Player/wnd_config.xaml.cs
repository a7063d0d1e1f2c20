/*
 * Dialog that edits a player's sound output device and left, stereo or right channel choice. The
 * combo box lists NAudio DirectSound output devices by Description, with Guid as the selected
 * value, and the window's DataContext is the player. Window_Loaded saves the selected index and
 * which pan flag is set. Cancel writes those saved values back, and OK just closes and keeps
 * whatever was changed.
 */
using System.Windows;
using System.Windows.Controls;
using SimpleMvvmToolkit;
using DSP.ViewModels;
using DSP.Protocol;
using DSP.Models;
using NAudio.Wave;
using System.Windows.Forms;

namespace DSP.View.Player
{
    /// <summary>
    /// wnd_config.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_config : Window
    {
        /// <summary>
        /// -1 means nothing captured; Cancel then clears the device selection and leaves the
        /// channel flags as they are.
        /// </summary>
        int SelectID = -1;
        /// <summary>
        /// Saved channel choice: 0 left, 1 stereo, 2 right.
        /// </summary>
        int SelectPan = -1;
        Models.Player _model;
        public wnd_config(Models.Player player)
        {
            InitializeComponent();
            // The device list is filled before the player becomes the DataContext.
            LoadSounDevice();
            _model = player;
            Init();
        }
        void LoadSounDevice()
        {
            combobox_soundDevice.DisplayMemberPath = "Description";
            combobox_soundDevice.SelectedValuePath = "Guid";
            combobox_soundDevice.ItemsSource = DirectSoundOut.Devices;
        }
        void Init()
        {
            this.DataContext = _model;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            combobox_soundDevice.SelectedIndex = SelectID;
            // Cancel only sets the saved flag back to true and clears no other flag; with -1
            // nothing is touched.
            switch (SelectPan)
            {
                case 0:
                    _model.LeftPan = true;
                    break;
                case 1:
                    _model.StereoPan = true;
                    break;
                case 2:
                    _model.RightPan = true;
                    break;
            }
            this.Close();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot is taken at Loaded, not in the constructor, so it records the selection
            // the window first shows.
            SelectID = combobox_soundDevice.SelectedIndex;

            // Checked in the order left, stereo, right, so if both LeftPan and RightPan are true,
            // 0 is saved.
            if (_model.LeftPan)
            {
                SelectPan = 0;
            }
            else if (_model.StereoPan)
            {
                SelectPan = 1;
            }
            else if (_model.RightPan)
            {
                SelectPan = 2;
            }

        }
    }
}
