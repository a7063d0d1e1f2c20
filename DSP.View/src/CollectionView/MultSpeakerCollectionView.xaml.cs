/*
 * Serves as the code-behind for a per-device camera-follow settings panel. The constructor uses
 * the device address to look up the device's automixer and meeting-system follow models in
 * ParamManagerCollection, binds the four level panels and the USB and far channel controls to the
 * automixer model, and subscribes to that model's PropertyChanged. On later changes it rebinds the
 * channel controls, rewrites the labels of the two fixed-window choices, and enables or disables
 * entries in the shared video-source list. OnFollowModelChanged swaps the DataContext between the
 * two models, switches which detail section is shown and sets currentMode, which the send button
 * and the row-height logic rely on. Text boxes are filtered as keys are typed and parsed into
 * model properties when Enter is pressed.
 */
using DSP.Config;
using DSP.Models;
using DSP.Models.IPC;
using DSP.Theme.Controls;
using DSP.View.Dialogs;
using DSP.View.UserControls;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DSP.View.CollectionView
{
    /// <summary>
    /// MultSpeakerCollectionView.xaml 的交互逻辑
    /// </summary>
    public partial class MultSpeakerCollectionView : UserControl
    {
        /// <summary>
        /// Key used to fetch this device's entry from ParamManagerCollection.DicParamManager; the
        /// constructor reads that entry several times.
        /// </summary>
        IPAddress deviceIp;
        /// <summary>
        /// Null until OnFollowModelChanged first runs; CornerButton_Click and the grid-height
        /// methods read it.
        /// </summary>
        public BaseFollowModel currentMode;
        AutoMixerCamFollowModel curAutoMixerSettingModel;
        MeetingSystemModel curMeetingSystemSettingModel;
        /// <summary>
        /// Set to false here and read only in OnFollowModelChanged, where true makes a mode switch
        /// also resize the parent grid row.
        /// </summary>
        public bool IsShow;
        InputSource source;
        OutputSource output;
        string WindowMode1;
        string WindowMode2;
        /// <summary>
        /// Maps the fixed-window ComboBox keys 0 and 1 to display labels; entries are overwritten
        /// in place when the window mode changes.
        /// </summary>
        Dictionary<int, string> fixViewSource = null;
        /// <summary>
        /// True while the parent grid's third row is shrunk to a max height of 20.
        /// </summary>
        public bool isHiden;
        public MultSpeakerCollectionView(IPAddress address)
        {
            IsShow = false;
            WindowMode1 = Application.Current.TryFindResource("str_mode_one").ToString();
            WindowMode2 = Application.Current.TryFindResource("str_mode_two").ToString();
            isHiden = false;
            deviceIp = address;
            fixViewSource = new Dictionary<int, string>() { { 0, WindowMode1 }, { 1, WindowMode2 } };
            // Both models come from the same device entry, so this view and the rest of the
            // program work on the same instances.
            this.curAutoMixerSettingModel = ParamManagerCollection.DicParamManager[deviceIp].automixerFollowModel;
            this.curMeetingSystemSettingModel = ParamManagerCollection.DicParamManager[deviceIp].meetingSystemFollowModel;
            InitializeComponent();
            // Runs after InitializeComponent and before MultSpeakList is indexed below; the list
            // must then hold at least four entries (0 to 3) for the level panels.
            this.curAutoMixerSettingModel.InitMultList();
            source = (InputSource)ParamManagerCollection.DicParamManager[deviceIp].DspParamDic.Values.FirstOrDefault(c => c.DspType == EnumDspType.Input);
            output = (OutputSource)ParamManagerCollection.DicParamManager[deviceIp].DspParamDic.Values.FirstOrDefault(c => c.DspType == EnumDspType.Output);
            // The control starts in automixer mode; OnFollowModelChanged replaces this DataContext
            // later.
            this.DataContext = curAutoMixerSettingModel;
            UsbChannel.Visibility = Visibility.Visible;
            UsbChannel.DataContext = curAutoMixerSettingModel.UsbChannel;
            FarChannel.DataContext = curAutoMixerSettingModel.FarChannel;
            this.highLevelMult.DataContext = curAutoMixerSettingModel.MultSpeakList[0];
            this.MidLevelMult.DataContext = curAutoMixerSettingModel.MultSpeakList[1];
            this.LowLevelMult.DataContext = curAutoMixerSettingModel.MultSpeakList[2];
            this.NoneLevelMult.DataContext = curAutoMixerSettingModel.MultSpeakList[3];
            // Removing each handler before adding it keeps at most one subscription of each
            // handler for this instance.
            curAutoMixerSettingModel.InputSourceChangeEvent -= CurParamManger_InputSourceChangeEvent;
            curAutoMixerSettingModel.OutputSourceChangeEvent -= CurParamManger_OutputSourceChangeEvent;
            curAutoMixerSettingModel.InputSourceChangeEvent += CurParamManger_InputSourceChangeEvent;
            curAutoMixerSettingModel.OutputSourceChangeEvent += CurParamManger_OutputSourceChangeEvent;
            curAutoMixerSettingModel.PropertyChanged -= CurParamManger_PropertyChanged;
            curAutoMixerSettingModel.PropertyChanged += CurParamManger_PropertyChanged;
            // Items are KeyValuePair<int, string>, so the key 0 or 1 is the value and the resource
            // string is the label.
            fixedViewCombobox.ItemsSource = fixViewSource;
        }

        /// <summary>
        /// Reacts to changes on the automixer model: the channel controls are rebound when their
        /// source properties change, and window or video-output changes refresh the fixed-window
        /// labels and the enabled video sources.
        /// </summary>
        private void CurParamManger_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UsbChacheSrc")
            {
                UsbChannel.DataContext = curAutoMixerSettingModel.UsbChannel;
            }
            if (e.PropertyName == "Far_mainSrc")
            {
                FarChannel.DataContext = curAutoMixerSettingModel.FarChannel;
            }
            // Example: WindowNum Two_Window with WindowMode WIN_Mode2 sets entry 0 to
            // str_mode_three and entry 1 to str_mode_four; with one window the labels are left
            // unchanged.
            if (e.PropertyName == "VideoOutMode" || e.PropertyName == "WindowMode" || e.PropertyName == "WindowNum")
            {
                if (curAutoMixerSettingModel.WindowNum == window_num_t.Two_Window)
                {
                    switch (curAutoMixerSettingModel.WindowMode)
                    {
                        case window_mode_t.WIN_Mode1:
                            WindowMode1 = Application.Current.TryFindResource("str_mode_one").ToString();
                            WindowMode2 = Application.Current.TryFindResource("str_mode_two").ToString();
                            fixViewSource[0] = WindowMode1;
                            fixViewSource[1] = WindowMode2;
                            break;
                        case window_mode_t.WIN_Mode2:
                            WindowMode1 = Application.Current.TryFindResource("str_mode_three").ToString();
                            WindowMode2 = Application.Current.TryFindResource("str_mode_four").ToString();
                            fixViewSource[0] = WindowMode1;
                            fixViewSource[1] = WindowMode2;
                            break;
                        // Modes 3 to 6 share one pair of labels.
                        case window_mode_t.WIN_Mode3:
                        case window_mode_t.WIN_Mode4:
                        case window_mode_t.WIN_Mode5:
                        case window_mode_t.WIN_Mode6:
                            WindowMode1 = Application.Current.TryFindResource("str_mode_eight").ToString();
                            WindowMode2 = Application.Current.TryFindResource("str_mode_four_two").ToString();
                            fixViewSource[0] = WindowMode1;
                            fixViewSource[1] = WindowMode2;
                            break;
                    }
                    // A Dictionary raises no change notifications, and assigning the same
                    // reference to ItemsSource again would not count as a change, so it is cleared
                    // first to make the ComboBox re-read the entries.
                    fixedViewCombobox.ItemsSource = null;
                    fixedViewCombobox.ItemsSource = fixViewSource;
                    // Resetting ItemsSource drops the selection, so the model's FixedWindow is
                    // selected again.
                    fixedViewCombobox.SelectedValue = curAutoMixerSettingModel.FixedWindow;
                }
                // Runs whatever WindowNum is. In Multi_Frame the fixed window's source is disabled
                // in the list and both models check it; any other output mode re-enables all
                // sources.
                if (curAutoMixerSettingModel.VideoOutMode == Video_out_t.Multi_Frame)
                {
                    EnalebeItem(curAutoMixerSettingModel.FixedWindowVedioSource);
                    curAutoMixerSettingModel.CheckVideoSource(curAutoMixerSettingModel.FixedWindowVedioSource);
                    curMeetingSystemSettingModel.CheckVideoSource(curAutoMixerSettingModel.FixedWindowVedioSource);
                }
                else
                {
                    DisableItem();
                }
            }
        }

        private void CurParamManger_OutputSourceChangeEvent(object sender, EventArgs e)
        {
            var output = curAutoMixerSettingModel.Output;
            if (output != null && output.ChanOutputList.Count > 0)
            {
            }
        }

        private void CurParamManger_InputSourceChangeEvent(object sender, EventArgs e)
        {
            var input = curAutoMixerSettingModel.Input;
            if (input != null && input.ChanInputList.Count > 0)
            {
            }

        }

        /// <summary>
        /// Sends the settings of whichever model OnFollowModelChanged last made current.
        /// </summary>
        private void CornerButton_Click(object sender, RoutedEventArgs e)
        {
            currentMode.SendData();
        }

        /// <summary>
        /// A box left empty is refilled with "0.00" so it never stays blank.
        /// </summary>
        private void TxtMoveIn(object sender, RoutedEventArgs e)
        {
            TextBox thisBox = sender as TextBox;
            if (thisBox.Text == string.Empty)
            {
                thisBox.Text = "0.00";
            }
        }

        private void TxtMoveOut(object sender, RoutedEventArgs e)
        {
            TextBox thisBox = sender as TextBox;
            if (thisBox.Text == string.Empty)
            {
                thisBox.Text = "0.00";
            }
        }

        private void MainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            MainGrid.UpdateLayout();
        }

        /// <summary>
        /// Toggles the panel: collapsing caps the third row of the third Grid ancestor at 20;
        /// expanding restores 100 in meeting-system mode and 360 otherwise.
        /// </summary>
        private void DropButton_Click(object sender, RoutedEventArgs e)
        {
            if (isHiden == false)
            {
                var parentGrid = this.TryFindParent<Grid>().TryFindParent<Grid>().TryFindParent<Grid>();
                parentGrid.RowDefinitions[2].MaxHeight = 20;
                isHiden = true;
            }
            else
            {
                var parentGrid = this.TryFindParent<Grid>().TryFindParent<Grid>().TryFindParent<Grid>();
                if (currentMode is MeetingSystemModel)
                {
                    parentGrid.RowDefinitions[2].MaxHeight = 100;
                }
                else
                {
                    parentGrid.RowDefinitions[2].MaxHeight = 360;
                }
                isHiden = false;
            }
        }

        /// <summary>
        /// Applies the same heights as DropButton_Click without toggling isHiden. It does nothing
        /// when currentMode is neither model type.
        /// </summary>
        private void SetGirdView()
        {
            if (currentMode is MeetingSystemModel)
            {
                if (isHiden == false)
                {
                    var parentGrid = this.TryFindParent<Grid>().TryFindParent<Grid>().TryFindParent<Grid>();
                    parentGrid.RowDefinitions[2].MaxHeight = 100;
                }
                else
                {
                    var parentGrid = this.TryFindParent<Grid>().TryFindParent<Grid>().TryFindParent<Grid>();
                    parentGrid.RowDefinitions[2].MaxHeight = 20;
                }
            }
            else if (currentMode is AutoMixerCamFollowModel)
            {
                if (isHiden == false)
                {
                    var parentGrid = this.TryFindParent<Grid>().TryFindParent<Grid>().TryFindParent<Grid>();
                    parentGrid.RowDefinitions[2].MaxHeight = 360;
                }
                else
                {
                    var parentGrid = this.TryFindParent<Grid>().TryFindParent<Grid>().TryFindParent<Grid>();
                    parentGrid.RowDefinitions[2].MaxHeight = 20;
                }
            }
        }

        /// <summary>
        /// On Enter, the trimmed text is parsed with double.Parse into the property chosen by the
        /// TextBox name; for example "2.5" in the box named Holding sets Holding to 2.5. Any
        /// exception, including a parse failure, is swallowed and leaves the property as it was.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox thisTextBox = sender as TextBox;
            AutoMixerCamFollowModel automixSettingModel = thisTextBox.DataContext as AutoMixerCamFollowModel;
            // This local hides the field of the same name; the NotAntiShake case below writes
            // through the field via this.
            MeetingSystemModel curMeetingSystemSettingModel = thisTextBox.DataContext as MeetingSystemModel;

            if (e.Key == Key.Return && (automixSettingModel != null || curMeetingSystemSettingModel != null))
            {
                try
                {
                    switch (thisTextBox.Name)
                    {
                        case "Anti_shake":
                            automixSettingModel.Anti_shake = double.Parse(thisTextBox.Text.Trim());
                            break;
                        case "Channel_holding":
                            automixSettingModel.Channel_holding = double.Parse(thisTextBox.Text.Trim());
                            break;
                        case "Holding":
                            automixSettingModel.Holding = double.Parse(thisTextBox.Text.Trim());
                            break;
                        case "Mult_Shake":
                            automixSettingModel.Mult_Shake = double.Parse(thisTextBox.Text.Trim());
                            break;
                        case "Mult_high_holding":
                            automixSettingModel.Mult_high_holding = double.Parse(thisTextBox.Text.Trim());
                            break;
                        case "Mult_mid_holding":
                            automixSettingModel.Mult_mid_holding = double.Parse(thisTextBox.Text.Trim());
                            break;
                        case "Mult_low_holding":
                            automixSettingModel.Mult_low_holding = double.Parse(thisTextBox.Text.Trim());
                            break;
                        case "None_Shake":
                            automixSettingModel.None_Shake = double.Parse(thisTextBox.Text.Trim());
                            break;
                        case "NotAntiShake":
                            // Uses the field, so it writes to the device's meeting-system model
                            // whatever model the box's DataContext holds.
                            this.curMeetingSystemSettingModel.NotAntiShanke = double.Parse(thisTextBox.Text.Trim());
                            break;
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

            }
        }

        /// <summary>
        /// <para>处理自动跟随模式与视频导播模式的切换</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnFollowModelChanged(object sender, FollowModelChangeEventArgs e)
        {
            // The two type checks are independent; if the model is neither type, only the optional
            // resize below runs.
            BaseFollowModel cfm = e.currentModel;
            if (cfm is MeetingSystemModel)//视频模式
            {
                MeetingSystemModel curMeetingSystemSettingModel = (cfm as MeetingSystemModel);
                // The level panels and NotAntiShake are bound to the model passed in the event,
                // not to the fields set in the constructor.
                this.DataContext = curMeetingSystemSettingModel;

                // Meeting-system mode hides the scale bar and shows only the meeting-system
                // details, with the panorama settings in the lowest-level panel.
                ScaleBar.Visibility = Visibility.Collapsed;
                MeetingSystemDetail.Visibility = Visibility.Visible;
                AutoMixerDetail.Visibility = Visibility.Collapsed;
                this.meetingSystemNoneLevelMult.DataContext = curMeetingSystemSettingModel.PanoramaSetting;
                NotAntiShake.DataContext = curMeetingSystemSettingModel;
                currentMode = curMeetingSystemSettingModel;
            }
            if (cfm is AutoMixerCamFollowModel)//自动跟踪模式
            {
                AutoMixerCamFollowModel curAutoMixerSettingModel = (cfm as AutoMixerCamFollowModel);
                this.DataContext = curAutoMixerSettingModel;

                // Automixer mode shows the scale bar and rebinds the four level panels to
                // MultSpeakList entries 0 to 3 of the passed model.
                ScaleBar.Visibility = Visibility.Visible;
                MeetingSystemDetail.Visibility = Visibility.Collapsed;
                AutoMixerDetail.Visibility = Visibility.Visible;
                this.highLevelMult.DataContext = curAutoMixerSettingModel.MultSpeakList[0];
                this.MidLevelMult.DataContext = curAutoMixerSettingModel.MultSpeakList[1];
                this.LowLevelMult.DataContext = curAutoMixerSettingModel.MultSpeakList[2];
                this.NoneLevelMult.DataContext = curAutoMixerSettingModel.MultSpeakList[3];
                currentMode = curAutoMixerSettingModel;
            }
            // SetGirdView reads currentMode, so it must run after currentMode is assigned above.
            if (IsShow)
            {
                SetGirdView();
            }
        }

        /// <summary>
        /// Expects the selected item to be an IpCamera, and fills the preset list with that
        /// camera's PtzPresets.
        /// </summary>
        private void presetSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox == null) return;
            if (comboBox.SelectedItem == null) return;
            var selectedCamera = (IpCamera)comboBox.SelectedItem;
            if (selectedCamera == null) return;
            presetSelector.ItemsSource = selectedCamera.PtzPresets;
        }

        /// <summary>
        /// Picks one of three layouts by control type. ViscaIP shows the camera picker and the
        /// preset list, RS232 shows the coding and preset-command fields with no address or port,
        /// and every other type shows address, port, coding and preset command. Hidden keeps layout
        /// space, unlike Collapsed.
        /// </summary>
        private void controlType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox == null) return;
            if (comboBox.SelectedItem == null) return;
            var selectedItem = (KeyValuePair<MeetingControlType, string>)comboBox.SelectedItem;
            if (selectedItem.Key == MeetingControlType.ViscaIP)
            {
                ipcSelector.Visibility = Visibility.Visible;
                // ViscaIP targets are chosen from IPCManager.IpCameras instead of being typed in.
                ipcSelector.ItemsSource = IPCManager.IpCameras;
                TextIpAddr.Visibility = Visibility.Hidden;
                portText.Visibility = Visibility.Visible;

                codingCombobox.Visibility = Visibility.Hidden;

                presetSelector.Visibility = Visibility.Visible;
                presetCmd.Visibility = Visibility.Hidden;
            }
            else if (selectedItem.Key == MeetingControlType.RS232)
            {
                ipcSelector.Visibility = Visibility.Hidden;
                portText.Visibility = Visibility.Hidden;
                TextIpAddr.Visibility = Visibility.Hidden;

                codingCombobox.Visibility = Visibility.Visible;

                presetSelector.Visibility = Visibility.Hidden;
                presetCmd.Visibility = Visibility.Visible;

            }
            else
            {
                ipcSelector.Visibility = Visibility.Hidden;
                portText.Visibility = Visibility.Visible;
                TextIpAddr.Visibility = Visibility.Visible;

                codingCombobox.Visibility = Visibility.Visible;

                presetSelector.Visibility = Visibility.Hidden;
                presetCmd.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Opens the modal channel-source dialog only while the meeting-system model is the
        /// DataContext.
        /// </summary>
        private void CornerButton_Click_1(object sender, RoutedEventArgs e)
        {
            MeetingSystemModel curMeetingSystemSettingModel = this.DataContext as MeetingSystemModel;
            if (curMeetingSystemSettingModel == null) return;
            wnd_SelectChannelSource dialog = new wnd_SelectChannelSource(curMeetingSystemSettingModel);
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialog.ShowDialog();
        }

        /// <summary>
        /// <para>使TextBox只能输入指定范围的实数</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_number_Handler(object sender, TextCompositionEventArgs e)
        {
            // A keystroke is accepted only if its first character is a digit or '.', and the text
            // it would produce parses as a number from 0 to 10. For example "9" followed by "9"
            // gives "99", which is rejected. A leading "." gives "." alone, which does not parse,
            // so it is rejected too.
            var dependency = (TextBox)sender;

            // [0-9,.]
            if ((!char.IsDigit(e.Text[0])) && (e.Text[0] != '.'))
            {
                e.Handled = true;
                return;
            }
            else
            {
                // Builds the text as it would be after this input: the current selection is
                // removed and the typed text is inserted at the caret.
                String text = dependency.Text.Remove(dependency.SelectionStart, dependency.SelectionLength).Insert(dependency.SelectionStart, e.Text);
                if (double.TryParse(text, out double tb_averNoise))
                {
                    if (tb_averNoise < 0.00d || tb_averNoise > 10.00d)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the window-mode dialog only while the automixer model is the DataContext.
        /// </summary>
        private void SelectWindowMode_Click(object sender, RoutedEventArgs e)
        {
            AutoMixerCamFollowModel automixSettingModel = this.DataContext as AutoMixerCamFollowModel;
            if (automixSettingModel == null) return;
            wnd_SelectOutputWindowMode dialog = new wnd_SelectOutputWindowMode(automixSettingModel);
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Handles a ComboBox selection: the fixed-view controls are shown only when Two_Window is
        /// selected and collapsed otherwise.
        /// </summary>
        private void TwoWindow_Checked(object sender, RoutedEventArgs e)
        {
            var combox = sender as ComboBox;
            if (combox == null) return;
            if (combox.SelectedItem == null) return;
            if (((KeyValuePair<window_num_t, string>)combox.SelectedItem).Key == window_num_t.Two_Window)
            {
                fixedView.Visibility = Visibility.Visible;
                fixedViewSource.Visibility = Visibility.Visible;
            }
            else
            {
                fixedView.Visibility = Visibility.Collapsed;
                fixedViewSource.Visibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Ignored in Single_Frame output. Otherwise both models check the selected source and it
        /// is disabled in the shared source list, the same steps the PropertyChanged handler takes
        /// for Multi_Frame.
        /// </summary>
        private void fixedViewSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = sender as ComboBox;
            if (combobox == null) return;
            if (combobox.SelectedItem == null) return;
            if (curAutoMixerSettingModel.VideoOutMode == Video_out_t.Single_Frame)
                return;

            // Items are expected to be KeyValuePair<VedioSources, string>; any other item type
            // would make this cast throw.
            var selectedItem = (KeyValuePair<VedioSources, string>)combobox.SelectedItem;
            curAutoMixerSettingModel.CheckVideoSource(selectedItem.Key);
            curMeetingSystemSettingModel.CheckVideoSource(selectedItem.Key);
            EnalebeItem(selectedItem.Key);
        }

        /// <summary>
        /// Calls DisabelItem for the given source on the EnumVedioSourcesClass held by the
        /// FixedWindowSource resource, then calls Refresh on the provider so that bound controls
        /// take up the change.
        /// </summary>
        private void EnalebeItem(VedioSources source)
        {
            var objectDataProvider = (ObjectDataProvider)this.Resources["FixedWindowSource"];
            var thisObj = objectDataProvider.Data as EnumVedioSourcesClass;
            thisObj.DisabelItem(source);
            objectDataProvider.Refresh();
        }

        /// <summary>
        /// Reverses EnalebeItem for every source through EnableAll on the same resource, then
        /// refreshes the provider.
        /// </summary>
        private void DisableItem()
        {
            var objectDataProvider = (ObjectDataProvider)this.Resources["FixedWindowSource"];
            var thisObj = objectDataProvider.Data as EnumVedioSourcesClass;
            thisObj.EnableAll();
            objectDataProvider.Refresh();
        }

        private void portText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Accepts the input only if it is made entirely of ASCII digits, so "8" passes while
            // "8a" or "-" is blocked.
            e.Handled = !Regex.IsMatch(e.Text, "^[0-9]+$");
        }

        /// <summary>
        /// A selection with no added item, such as a cleared selection, is ignored.
        /// </summary>
        private void Mic_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            // AiSpeech coding swaps the mic command box for the area-type selector; every other
            // coding shows the command box and hides the selector.
            if (((KeyValuePair<CodingType, string>)(e.AddedItems[0])).Key == CodingType.AiSpeech)
            {
                textMicCmd.Visibility = Visibility.Hidden;
                areaTypeSelector.Visibility = Visibility.Visible;
            }
            else
            {
                textMicCmd.Visibility = Visibility.Visible;
                areaTypeSelector.Visibility = Visibility.Hidden;
            }
        }
    }
}
