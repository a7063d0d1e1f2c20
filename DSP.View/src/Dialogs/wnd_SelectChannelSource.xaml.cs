/*
 * Shows a fixed grid of 33 toggle buttons, labelled CH1 to CH32 plus Line In, in which the user
 * picks channels for the meeting model. Buttons beyond the current demo's configured input count
 * are hidden. Each click writes straight into ChannelChooseMatrix at the index held in the
 * button's Tag.
 */
using DSP.Config;
using DSP.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_SelectChannelSource.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_SelectChannelSource : DSP.Theme.Controls.Dialogs.ChildWindow
    {
        private MeetingSystemModel _meetingSystem;
        Style btnStyle;
        private List<DSP.Theme.Controls.CornerToogleButton> btnCtrl;

        public wnd_SelectChannelSource(MeetingSystemModel meetingSystem)
        {
            InitializeComponent();

            _meetingSystem = meetingSystem;
            btnCtrl = new List<DSP.Theme.Controls.CornerToogleButton>();
            InitWindow();
        }

        private void InitWindow()
        {
            // Binds the XAML to the meeting model.
            this.DataContext = this._meetingSystem;
            btnStyle = ((Style)this.TryFindResource("DspCornerToogleBtnStyle"));

            btn_grid.Children.Clear();
            btnCtrl.Clear();
            // The count is fixed, so ChannelChooseMatrix needs at least 33 entries.
            for (int i = 0; i < 33; i++)
            {
                // Four buttons per row: for example, i = 5 goes to row 1, column 1, and i = 32
                // (Line In) goes to row 8, column 0.
                int row = i / 4;
                int col = i % 4;
                var btn = new DSP.Theme.Controls.CornerToogleButton();
                if (btnStyle != null)
                {
                    btn.Style = btnStyle;
                }
                btn.Content = "CH" + (i + 1).ToString();
                if (i == 32)
                {
                    btn.Content = "Line In";
                }
                Grid.SetColumn(btn, col);
                Grid.SetRow(btn, row);
                // Set before any handler is attached, so restoring the state writes nothing back.
                if (_meetingSystem.ChannelChooseMatrix[i] == true)
                {
                    btn.IsChecked = true;
                }
                btn.Margin = new Thickness(10, 10, 10, 10);
                // The input count comes from the current demo's configuration. With a count of 16,
                // CH17 through Line In are hidden, but they keep any checked state loaded from the
                // matrix.
                if (i >= DSPParamConfigCollection.DicDSPParamConfig[DevManager.CurrentDemo.DemoIP].TOTALINPUTNUM)
                {
                    btn.Visibility = Visibility.Collapsed;
                }
                btn.Checked +=new RoutedEventHandler(Channel_Checked);
                btn.Tag = i;
                btn.Unchecked +=new RoutedEventHandler(Channel_Unchecked);
                btn_grid.Children.Add(btn);
                btnCtrl.Add(btn);
            }
        }

        private void Channel_Unchecked(object sender, RoutedEventArgs e)
        {
            DSP.Theme.Controls.CornerToogleButton btn = (DSP.Theme.Controls.CornerToogleButton)sender;
            if (btn != null)
            {
                int index = (int)btn.Tag;
                _meetingSystem.ChannelChooseMatrix[index] = false;
            }
        }
        private void Channel_Checked(object sender, RoutedEventArgs e)
        {
            DSP.Theme.Controls.CornerToogleButton btn = (DSP.Theme.Controls.CornerToogleButton)sender;
            if (btn != null)
            {
                int index = (int)btn.Tag;
                _meetingSystem.ChannelChooseMatrix[index] = true;
            }
        }
    }
}
