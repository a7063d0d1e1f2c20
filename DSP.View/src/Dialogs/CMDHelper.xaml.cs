/*
 * Shows command strings raised through CommonMsgManager.CmdGenerated, lets the user copy them, and
 * can apply a gain step to one input or output channel of the current device. The constructor
 * subscribes to that event and to the channel-checked events for the current device's address, and
 * btn_close removes the same subscriptions before closing. handlerCmdGenerated fills the labels
 * and text boxes from the string array and picks which channel list a step targets.
 * CheckedFunction then writes that step through the input or output view model. Shared state
 * passes between these handlers through _eSource, _iChnIndex, _args and _address.
 */
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.ViewModels;
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// Interaction logic for CMDHelper.xaml
    /// </summary>
    public partial class CMDHelper : Window
    {
        /// <summary>
        /// Selects which channel list CheckedFunction writes the step to; NONE shows the step panel
        /// but writes nothing.
        /// </summary>
        enum E_CMD_SOURCE
        {
            INPUT,
            OUTPUT,
            NONE,
        }

        /// <summary>
        /// Starts as INPUT, the enum's zero value, until a handler sets it.
        /// </summary>
        E_CMD_SOURCE _eSource;
        IPAddress _address;
        /// <summary>
        /// True only while ComboBoxItem_PreviewMouseUp runs, so that CheckedFunction takes the
        /// channel from _iChnIndex instead of _args[3].
        /// </summary>
        bool _isByClickMenu;
        /// <summary>
        /// Last command text, restored to textBox_cmd when step mode is unchecked.
        /// </summary>
        string _knobSetValue;
        string[] _args;
        /// <summary>
        /// -1 until a channel event or a command with a fourth element sets it.
        /// </summary>
        int _iChnIndex;

        public CMDHelper()
        {
            _address = IPAddress.Parse("0.0.0.0");
            _isByClickMenu = false;
            _knobSetValue = string.Empty;
            _iChnIndex = -1;
            InitializeComponent();
            registEvent();
        }

        public void registEvent()
        {
            CommonMsgManager.CmdGenerated += new EventHandler<NetEventArgs>(handlerCmdGenerated);
            IPAddress address = IPAddress.Parse("0.0.0.0");
            if (DevManager.CurrentDemo.Device != null)
            {
                var _pair = DevManager.Demos.FirstOrDefault(p => p.Value.Device != null && p.Value.Device.IPAddr.Equals(DevManager.CurrentDemo.Device.IPAddr));
                if (_pair.Key != null)
                {
                    address = _pair.Key;
                    _address = _pair.Key;
                }
            }
            HelperCollection.DicMsgManager[address].OutputChannelChecked += new System.EventHandler<System.EventArgs>(handlerOutputChnUpdatedEvent);
            HelperCollection.DicMsgManager[address].InputChannelChecked += new System.EventHandler<System.EventArgs>(handlerInputChnUpdatedEvent);
        }

        private void handlerInputChnUpdatedEvent(object sender, EventArgs e)
        {
            // Records the input channel the parameter manager now reports as current, and routes
            // later steps to inputs.
            _iChnIndex = ParamManagerCollection.DicParamManager[_address].CurrentInputChanIndex;
            _eSource = E_CMD_SOURCE.INPUT;
        }

        private void handlerOutputChnUpdatedEvent(object sender, EventArgs e)
        {
            _iChnIndex = ParamManagerCollection.DicParamManager[_address].CurrentOutputChanIndex;
            _eSource = E_CMD_SOURCE.OUTPUT;
        }

        /// <summary>
        /// Removes the subscriptions added by registEvent, finding the address by the same lookup.
        /// </summary>
        public void unregistEvent()
        {
            CommonMsgManager.CmdGenerated -= handlerCmdGenerated;
            IPAddress address = IPAddress.Parse("0.0.0.0");
            if (DevManager.CurrentDemo.Device != null)
            {
                var _pair = DevManager.Demos.FirstOrDefault(p => p.Value.Device != null && p.Value.Device.IPAddr.Equals(DevManager.CurrentDemo.Device.IPAddr));
                if (_pair.Key != null)
                {
                    address = _pair.Key;
                }
            }
            HelperCollection.DicMsgManager[address].OutputChannelChecked -= handlerOutputChnUpdatedEvent;
            HelperCollection.DicMsgManager[address].InputChannelChecked -= handlerInputChnUpdatedEvent;
        }

        /// <summary>
        /// Expects a string array: [0] source name, [1] value, [2] command text, and optionally [3]
        /// a channel index as byte text.
        /// </summary>
        private void handlerCmdGenerated(object sender, NetEventArgs e)
        {
            _args = e.obj as string[];
            if (_args != null)
            {
                label_cmdSource.Content = _args[0];
                label_value.Content = _args[1];
                textBox_cmd.Text = _args[2];
                UpdateCmds();

                // The L-A/L-B/LEG checks must come before the plain L/R/SW ones, because "L" also
                // matches "L-A"; for example "INPUT L-A" targets inputs, while "INPUT L" falls to
                // the third branch and targets outputs.
                if ((_args[0].Contains("INPUT") || _args[0].Contains("in")) &&
                    (_args[0].Contains("L-A") || _args[0].Contains("L-B") || _args[0].Contains("LEG"))
                    )
                {
                    panel_step.Visibility = Visibility.Visible;
                    _eSource = E_CMD_SOURCE.INPUT;
                }
                else if ((_args[0].Contains("SPK-L") || _args[0].Contains("SPK-R") || _args[0].Contains("SPK-M")) &&
                    (_args[0].Contains("L-A") || _args[0].Contains("L-B") || _args[0].Contains("LEG"))
                    )
                {
                    panel_step.Visibility = Visibility.Visible;
                    _eSource = E_CMD_SOURCE.INPUT;
                }
                else if ((_args[0].Contains("INPUT") || _args[0].Contains("in")) &&
                    (_args[0].Contains("L") || _args[0].Contains("R") || _args[0].Contains("SW"))
                    )
                {
                    panel_step.Visibility = Visibility.Visible;
                    _eSource = E_CMD_SOURCE.OUTPUT;
                }
                else if ((_args[0].Contains("SPK-L") || _args[0].Contains("SPK-R") || _args[0].Contains("SPK-M")) &&
                    (_args[0].Contains("L") || _args[0].Contains("R") || _args[0].Contains("SW"))
                    )
                {
                    panel_step.Visibility = Visibility.Visible;
                    _eSource = E_CMD_SOURCE.OUTPUT;
                }
                else if (_args[0].Contains("VOL") || _args[0].Contains("PAN") || _args[0].Contains("59"))
                {
                    panel_step.Visibility = Visibility.Visible;
                    _eSource = E_CMD_SOURCE.NONE;
                }
                else
                {
                    // Other sources hide the step panel and clear the check box, so step mode
                    // cannot stay on for them.
                    panel_step.Visibility = Visibility.Collapsed;
                    checkBox_step.IsChecked = false;
                }

                _knobSetValue = _args[2];//参数值 OUT0-MODE-1 ，不带channel参数
            }

            if (checkBox_step.IsChecked.Value)
            {
                if (_args != null && _args.Length > 3)
                {
                    // byte.Parse throws on text that is not a number from 0 to 255.
                    _iChnIndex = byte.Parse(_args[3]);
                }
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject(textBox_cmd.Text);
        }

        private void checkBox_step_Checked(object sender, RoutedEventArgs e)
        {
            CheckedFunction();
            label_valueName.Visibility = Visibility.Hidden;
            label_value.Visibility = Visibility.Hidden;
        }

        private void CheckedFunction()
        {
            IPAddress address = IPAddress.Parse("0.0.0.0");
            if (DevManager.CurrentDemo.Device != null)
            {
                var _pair = DevManager.Demos.FirstOrDefault(p => p.Value.Device != null && p.Value.Device.IPAddr.Equals(DevManager.CurrentDemo.Device.IPAddr));
                if (_pair.Key != null)
                {
                    address = _pair.Key;
                }
            }
            // The channel defaults to 0 when neither a menu click nor a fourth command element
            // supplies one.
            byte _chnIndex = 0;
            if (_isByClickMenu)
            {
                _chnIndex = (byte)_iChnIndex;
            }
            else
            {
                if (_args != null && _args.Length > 3)
                {
                    _chnIndex = byte.Parse(_args[3]);
                } 
            }
            // Stores the chosen index back, so a later menu click reuses it.
            _iChnIndex = _chnIndex;
            string _cmd = combobox_db.SelectedIndex == 0 ? "SPK_ATT_STEP=SPK_ATT_STEP_6dB" : "SPK_ATT_STEP=SPK_ATT_STEP_1dB";
            float sendValue = 0;
            // Combo indices 0–5 map to +1, +2, +3, −1, −2, −3; any other index, such as −1 for no
            // selection, leaves 0.
            switch (combobox_db.SelectedIndex)
            {
                case 0: sendValue = 1; break;
                case 1: sendValue = 2; break;
                case 2: sendValue = 3; break;
                case 3: sendValue = -1; break;
                case 4: sendValue = -2; break;
                case 5: sendValue = -3; break;
            }

            switch (_eSource)
            {
                case E_CMD_SOURCE.INPUT:
                    // IsSendToDevice is false only while Step is assigned and is set true again
                    // right after.
                    ParamManagerCollection.DicParamManager[address].IsSendToDevice = false;
                    InputViewModel.InputModel(address).ChanInputList[_chnIndex].Step = sendValue;
                    ParamManagerCollection.DicParamManager[address].IsSendToDevice = true;
                    break;
                case E_CMD_SOURCE.OUTPUT:
                    ParamManagerCollection.DicParamManager[address].IsSendToDevice = false;
                    OutputViewModel.OutputModel(address).ChanOutputList[_chnIndex].Step = sendValue;
                    ParamManagerCollection.DicParamManager[address].IsSendToDevice = true;
                    break;
                default:
                    break;
            }
        }

        private void checkBox_step_Unchecked(object sender, RoutedEventArgs e)
        {
            // Restores the command text saved by handlerCmdGenerated.
            textBox_cmd.Text = _knobSetValue;
            label_valueName.Visibility = Visibility.Visible;
            label_value.Visibility = Visibility.Visible;
        }

        private void combobox_db_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reapplies the step only while step mode is on; a new selection alone writes nothing
            // otherwise.
            if (checkBox_step.IsChecked.Value)
                CheckedFunction();
        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            unregistEvent();
            Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double click toggles between maximized and normal.
            if (e.ClickCount == 2)
            {
                this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
            else if (e.ChangedButton == MouseButton.Left)
            {
                // Releasing capture and then sending WM_NCLBUTTONDOWN (0xA1) with HTCAPTION (2)
                // makes Windows treat the press as a title-bar drag, which moves the window.
                ReleaseCapture();
                //获取窗体句柄
                object wnd = typeof(Window).GetProperty("CriticalHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(this, new object[] { });
                SendMessage((IntPtr)wnd, 0x0A1, 2, 0);
            }
        }

        private void btnCopys_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject(textBox_cmds.Text);
        }

        /// <summary>
        /// Builds the spaced copy shown in textBox_cmds from the trimmed command text.
        /// </summary>
        public void UpdateCmds()
        {
            string _result = "";
            string _str = textBox_cmd.Text.Trim();
            var chars = _str.ToCharArray();

            foreach (var item in chars)
            {
                // Each append adds two characters, so the length is always even and every
                // character gets a leading space: "AB1" becomes " A B 1".
                if (_result.Length % 2 == 0)
                {
                    _result += " " + item.ToString();
                }
                else
                {
                    _result += item.ToString();
                }
            }

            textBox_cmds.Text = _result;
        }

        private void ComboBoxItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The flag is set only for this call and reset after, so other CheckedFunction calls
            // take the channel from _args.
            _isByClickMenu = true;
            if (checkBox_step.IsChecked.Value)
                CheckedFunction();
            _isByClickMenu = false;
        }
        
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState")]
        private static extern uint SetThreadExecutionState(EXECUTION_STATE esFlags);
        /// <summary>
        /// 用于表示 不使系统进入挂起 状态的枚举
        /// </summary>
        [FlagsAttribute]
        enum EXECUTION_STATE : uint
        {
            /// <summary>
            /// ES_CONTINUOUS keeps the requested state until the next call; the other two flags ask
            /// that the display and the system stay on.
            /// </summary>
            ES_CONTINUOUS = 0x80000000,
            ES_DISPLAY_REQUIRED = 0x00000002,
            ES_SYSTEM_REQUIRED = 0x00000001,
        }
    }
}
