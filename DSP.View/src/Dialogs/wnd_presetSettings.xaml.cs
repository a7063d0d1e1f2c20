/*
 * Lets the user rename every preset of the current device and sends all the names in one packed
 * buffer. The constructor builds one row per preset, an index label plus a text box. OK validates
 * each box, packs the UTF-8 bytes, calls MicrophoneTrans.SetPresetName and starts a five-second
 * timer while a mask covers the window. The PresetNameCallback from MsgManager or the timer's
 * Elapsed event stops the timer, hides the mask and shows success or failure. Loaded subscribes
 * the callback and wires the timer; Cancel and Closing unsubscribe it and dispose the timer.
 */
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.ViewModels;
using DSP.View.NMC100;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DSP.Models;

namespace DSP.View.Dialogs
{
    public partial class wnd_presetSettings : ChildWindow
    {
        /// <summary>
        /// Presets to show; stays null if the constructor got null or an empty collection.
        /// </summary>
        private readonly ObservableCollection<MenuItemPreset> mtbPreset;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a pool thread, so its handler marshals UI work
        /// through the Dispatcher.
        /// </summary>
        private Timer mTimer;

        public wnd_presetSettings(ObservableCollection<MenuItemPreset> obs)
        {
            InitializeComponent();
            mTimer = new Timer();

            //参数检查
            if (obs == null || obs.Count < 1)
            {
                // With no presets no rows are built, and OK sends a buffer of zeros.
                return;
            }
            this.mtbPreset = obs;

            //界面初始化
            initControls();
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        private void initControls()
        {
            try
            {
                foreach (MenuItemPreset item in this.mtbPreset)
                {
                    TextBox tb = new TextBox()
                    {
                        Style = (Style)TryFindResource("TextBox_Light"),
                        Text = item.PresetName,
                        MinWidth = 250
                    };
                    TextBlock tbBlock = new TextBlock()
                    {
                        Foreground = Brushes.White,
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        Text = item.PresetIndex + ":"
                    };
                    // Labels for indexes below 10 are one digit, so their boxes get a 17-unit left
                    // margin instead of 10.
                    tb.Margin = item.PresetIndex < 10 ? new Thickness(17, 0, 0, 0) : new Thickness(10, 0, 0, 0);
                    var presetpairBar = new WrapPanel();
                    presetpairBar.Children.Add(tbBlock);
                    presetpairBar.Children.Add(tb);
                    this.panel_presetNames.Children.Add(presetpairBar);
                }
            }
            catch (Exception e)
            {              
                Console.WriteLine(e); 
                throw;
            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                gridMask.Visibility = Visibility.Visible;
                bool flag = true;

                // Fifteen fixed 16-byte slots, zero-filled by default; slot i starts at offset i *
                // 16.
                byte[] retArray = new byte[16 * 15];
                int i = 0;
                foreach (var item in this.panel_presetNames.Children)
                {
                    // Each row is a WrapPanel built in initControls; only its TextBox child is
                    // read, in panel order, so slot order follows preset order.
                    foreach (var itemChild in (item as System.Windows.Controls.WrapPanel).Children)
                    {
                        var tb = itemChild as TextBox;
                        if (null != tb)
                        {
                            string str = tb.Text;

                            byte[] bytes = Encoding.GetEncoding("UTF-8").GetBytes(str);
                            // Names must be 1 to 15 UTF-8 bytes, so every slot keeps at least one
                            // trailing zero byte: Stage fills bytes 0 to 4 of its slot and leaves
                            // 11 zeros.
                            if (bytes.Length > 15 || string.IsNullOrEmpty(str))
                            {
                                flag = false;
                                PopupWindow popWindow = new PopupWindow();
                                popWindow.Owner = this;
                                string nameCheckStr = TryFindResource("strNameCheck").ToString();
                                popWindow.ShowMessage(nameCheckStr, EnumButtonStyle.OK, EnumMessageType.ERROR);
                                // This break leaves only the inner loop; the flag check below ends
                                // the outer one.
                                break;
                            }
                            Array.Copy(bytes, 0, retArray, i * 16, bytes.Length);
                            i++;
                        }
                    }

                    if (!flag)
                        break;
                }

                if (!flag)
                {
                    // The mask is removed here only on failure; on success it stays until the
                    // callback or the timeout hides it.
                    gridMask.Visibility = Visibility.Collapsed;
                    return;
                }

                MicrophoneTrans.SetPresetName(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, retArray, NMCDevManager.CurrentDevice.DeviceCoreType);
                // Starts the five-second wait whose interval was set in the Loaded handler.
                mTimer.Start();
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp); 
                throw;
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so that a later device reply no longer reaches this window.
            MsgManager.PresetNameCallback -= OnPresetNameCallback;
            mTimer.Dispose();
            base.Close();
        }

        private void wnd_presetSettings_Loaded(object sender, RoutedEventArgs e)
        {
            MsgManager.PresetNameCallback += OnPresetNameCallback;
            mTimer.Interval = 5000;
            // The timer repeats by default, so each handler stops it first before showing its
            // popup.
            mTimer.Elapsed += mTimer_Elapsed;
        }

        private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.mTimer.Stop();
                this.gridMask.Visibility = Visibility.Collapsed;
                PopupWindow popWindow = new PopupWindow();
                popWindow.Owner = this;
                string setDevNameStr = TryFindResource("strSetMicNameFailed").ToString();
                popWindow.ShowMessage(setDevNameStr, EnumButtonStyle.OK, EnumMessageType.ERROR);
            }));
        }

        private void OnPresetNameCallback(object sender, NetEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Stopping the timer first keeps the timeout from reporting failure after this
                // success.
                this.mTimer.Stop();
                this.gridMask.Visibility = Visibility.Collapsed;
                PopupWindow popWindow = new PopupWindow();
                popWindow.Owner = this;
                string setDevNameStr = TryFindResource("strSetMicNameSucceed").ToString();
                popWindow.ShowMessage(setDevNameStr, EnumButtonStyle.OK, EnumMessageType.OK);
            }));
        }

        private void wnd_presetSettings_Closing(object sender, CancelEventArgs e)
        {
            // Repeats the Cancel cleanup so that closing by any other means also unsubscribes and
            // disposes the timer.
            MsgManager.PresetNameCallback -= OnPresetNameCallback;
            mTimer.Dispose();
        }
    }
}
