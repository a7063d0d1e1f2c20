/*
 * Builds one toggle button for each entry of the model's ChannelCamList, labelled CH1, CH2 and so
 * on. The buttons keep the model's AudioSourceMatrix in step with them. Each button's Tag holds
 * its channel index, and the shared handlers write true or false into the matrix at that index.
 * Changes reach the model at the moment of each click.
 */
using DSP.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_SelectAudioSource.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_SelectAudioSource : DSP.Theme.Controls.Dialogs.ChildWindow
    {
        private AutoMixerCamFollowModel _AutoMixerCamFollowModel;
        Style btnStyle;
        private List<DSP.Theme.Controls.CornerToogleButton> btnCtrl;

        public wnd_SelectAudioSource(AutoMixerCamFollowModel autoMixerCamFollowModel)
        {
            InitializeComponent();
            btnCtrl = new List<DSP.Theme.Controls.CornerToogleButton>();
            _AutoMixerCamFollowModel = autoMixerCamFollowModel;
            InitWindow();
        }

        private void InitWindow()
        {
            // If the style is not found, the buttons keep their default look.
            btnStyle = ((Style)this.TryFindResource("DspCornerToogleBtnStyle"));

            btn_grid.Children.Clear();
            btnCtrl.Clear();
            // AudioSourceMatrix needs at least as many entries as ChannelCamList, because the same
            // index reads it.
            for (int i = 0; i < _AutoMixerCamFollowModel.ChannelCamList.Count; i++)
            {
                // Splits the indexes into blocks of eight: for example, i = 10 gives 1 and 2.
                int row = i / 8;
                int col = i % 8;
                var btn = new DSP.Theme.Controls.CornerToogleButton();
                if (btnStyle != null)
                {
                    btn.Style = btnStyle;
                }
                btn.Content = "CH" + (i + 1).ToString();
                Grid.SetColumn(btn, row);
                Grid.SetRow(btn, col);
                // The initial state is set before any handler is attached, so it writes nothing
                // back.
                if (_AutoMixerCamFollowModel.AudioSourceMatrix[i] == true)
                {
                    btn.IsChecked = true;
                }
                btn.Margin = new Thickness(10, 10, 10, 10);
                btn.Checked += new RoutedEventHandler(Channel_Checked);
                btn.Tag = i;
                btn.Unchecked += new RoutedEventHandler(Channel_Unchecked);
                btn_grid.Children.Add(btn);
                btnCtrl.Add(btn);
            }
        }

        private void Channel_Unchecked(object sender, RoutedEventArgs e)
        {
            DSP.Theme.Controls.CornerToogleButton btn = (DSP.Theme.Controls.CornerToogleButton)sender;
            if (btn != null)
            {
                // Unboxes the index stored in Tag when the button was built.
                int index = (int)btn.Tag;
                _AutoMixerCamFollowModel.AudioSourceMatrix[index] = false;
            }
        }
        private void Channel_Checked(object sender, RoutedEventArgs e)
        {
            DSP.Theme.Controls.CornerToogleButton btn = (DSP.Theme.Controls.CornerToogleButton)sender;
            if (btn != null)
            {
                int index = (int)btn.Tag;
                _AutoMixerCamFollowModel.AudioSourceMatrix[index] = true;
            }
        }
    }
}
