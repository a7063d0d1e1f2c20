/*
 * Shows a dialog for picking how output windows are laid out, and writes the chosen layout back
 * into an AutoMixerCamFollowModel. The constructor builds fixed lists of the radio buttons. It
 * then checks the button matching the model's current mode inside the grid for the model's window
 * count. Only after that does it attach handlers. From then on, RadioButton_Checked keeps exactly
 * one of the ten buttons checked and stores its mode and path geometry as pending values.
 * btnOk_Click copies those pending values into the model and closes.
 */
using DSP.Models;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.View.UserControls;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DSP.View.Dialogs
{
    public partial class wnd_SelectOutputWindowMode : ChildWindow
    {
        /// <summary>
        /// The four lists must be filled before InitWindowModeSelection and
        /// RegisterRadioButtonEvents run, because both walk them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public wnd_SelectOutputWindowMode(AutoMixerCamFollowModel camFollowModel)
        {
            InitializeComponent();
            this.camFollowModel = camFollowModel;
            this.allRadioButtons = new List<MyRadioButton>
            {
                this.TowWndMode1,
                this.TowWndMode2,
                this.TowWndMode3,
                this.TowWndMode4,
                this.TowWndMode5,
                this.TowWndMode6,
                this.ThreeWndMode1,
                this.ThreeWndMode2,
                this.ThreeWndMode3,
                this.ForeWndMode1
            };
            this.twoWindowRadioButtons = new List<MyRadioButton>
            {
                this.TowWndMode1,
                this.TowWndMode2,
                this.TowWndMode3,
                this.TowWndMode4,
                this.TowWndMode5,
                this.TowWndMode6
            };
            this.threeWindowRadioButtons = new List<MyRadioButton>
            {
                this.ThreeWndMode1,
                this.ThreeWndMode2,
                this.ThreeWndMode3
            };
            this.fourWindowRadioButtons = new List<MyRadioButton>
            {
                this.ForeWndMode1
            };
            // Pending values start as the model's own values, so pressing OK without choosing
            // anything writes the same mode and path data back.
            this.selectedWindowMode = this.camFollowModel.WindowMode;
            this.selectedPathData = this.camFollowModel.PathData;
            // Initial selection happens before handlers are attached, so checking the starting
            // button here does not go through RadioButton_Checked.
            this.InitWindowModeSelection();
            this.RegisterRadioButtonEvents();
        }

        /// <summary>
        /// Shows only the grid that matches the model's window count and checks the button whose
        /// preview Mode equals the model's WindowMode. If WindowNum is none of the three handled
        /// values, no grid visibility is changed and no button is checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitWindowModeSelection()
        {
            if (this.camFollowModel.WindowNum == window_num_t.Two_Window)
            {
                this.TowWndModeGrid.Visibility = Visibility.Visible;
                this.ThreeWndModeGrid.Visibility = Visibility.Collapsed;
                this.ForeWndModeGrid.Visibility = Visibility.Collapsed;
                foreach (MyRadioButton myRadioButton in this.twoWindowRadioButtons)
                {
                    // Relies on each button's Content being a Border whose Child is a
                    // WindowModePreview; the preview carries both the mode number and the
                    // geometry.
                    WindowModePreview windowModePreview = (myRadioButton.Content as Border).Child as WindowModePreview;
                    if (windowModePreview.Mode == (int)this.camFollowModel.WindowMode)
                    {
                        myRadioButton.IsChecked = new bool?(true);
                    }
                }
            }
            else if (this.camFollowModel.WindowNum == window_num_t.Three_Window)
            {
                this.TowWndModeGrid.Visibility = Visibility.Collapsed;
                this.ThreeWndModeGrid.Visibility = Visibility.Visible;
                this.ForeWndModeGrid.Visibility = Visibility.Collapsed;
                foreach (MyRadioButton myRadioButton2 in this.threeWindowRadioButtons)
                {
                    WindowModePreview windowModePreview2 = (myRadioButton2.Content as Border).Child as WindowModePreview;
                    if (windowModePreview2.Mode == (int)this.camFollowModel.WindowMode)
                    {
                        myRadioButton2.IsChecked = new bool?(true);
                    }
                }
            }
            else if (this.camFollowModel.WindowNum == window_num_t.Four_Window)
            {
                this.TowWndModeGrid.Visibility = Visibility.Collapsed;
                this.ThreeWndModeGrid.Visibility = Visibility.Collapsed;
                this.ForeWndModeGrid.Visibility = Visibility.Visible;
                foreach (MyRadioButton myRadioButton3 in this.fourWindowRadioButtons)
                {
                    WindowModePreview windowModePreview3 = (myRadioButton3.Content as Border).Child as WindowModePreview;
                    if (windowModePreview3.Mode == (int)this.camFollowModel.WindowMode)
                    {
                        myRadioButton3.IsChecked = new bool?(true);
                    }
                }
            }
        }

        /// <summary>
        /// Every button in all three grids gets the same two handlers, so exclusivity and selection
        /// tracking work across grids.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterRadioButtonEvents()
        {
            foreach (MyRadioButton myRadioButton in this.allRadioButtons)
            {
                myRadioButton.Checked += this.RadioButton_Checked;
                myRadioButton.Click += this.RadioButton_Click;
            }
        }

        /// <summary>
        /// A click on a sender that casts to ToggleSwitch and is already checked is marked handled,
        /// so the routed Click goes no further.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleSwitch toggleSwitch = sender as ToggleSwitch;
            if (toggleSwitch != null && toggleSwitch.IsChecked.GetValueOrDefault())
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enforces single selection across all ten buttons by hand, since they sit in separate
        /// grids. Setting the others to false raises Unchecked rather than Checked, so this handler
        /// does not re-enter. For the sender, it records the preview's Mode cast to window_mode_t
        /// and the preview's Data geometry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            MyRadioButton myRadioButton = sender as MyRadioButton;
            foreach (MyRadioButton myRadioButton2 in this.allRadioButtons)
            {
                if (myRadioButton2 != myRadioButton)
                {
                    myRadioButton2.IsChecked = new bool?(false);
                }
                else
                {
                    WindowModePreview windowModePreview = (myRadioButton2.Content as Border).Child as WindowModePreview;
                    this.selectedWindowMode = (window_mode_t)windowModePreview.Mode;
                    this.selectedPathData = windowModePreview.Data;
                }
            }
        }

        /// <summary>
        /// Commits the pending layout and resets the model's fixed-window settings to 0 and
        /// VedioSources.HDMI_1 whenever a layout is confirmed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.camFollowModel.PathData = this.selectedPathData;
            this.camFollowModel.WindowMode = this.selectedWindowMode;
            this.camFollowModel.FixedWindow = 0;
            this.camFollowModel.FixedWindowVedioSource = VedioSources.HDMI_1;
            this.Close();
        }

        /// <summary>
        /// Holds all ten buttons; the three lists below split the same buttons by window count.
        /// </summary>
        private List<MyRadioButton> allRadioButtons;

        private List<MyRadioButton> twoWindowRadioButtons;

        private List<MyRadioButton> threeWindowRadioButtons;

        private List<MyRadioButton> fourWindowRadioButtons;

        private window_num_t windowNum;

        /// <summary>
        /// Pending choice, only written to the model by btnOk_Click.
        /// </summary>
        private window_mode_t selectedWindowMode;

        private AutoMixerCamFollowModel camFollowModel;

        private Geometry selectedPathData;
    }
}
