/*
 * Lets the user rename the device's preset scenes and sends the names to the device. The
 * constructor clones the device for the given address from DevManager.Demos and builds one
 * label-and-text-box row per preset name. OK validates the names, writes them UTF-8 encoded into
 * the clone's scene info, sends it with CmdManager.SetDeviceInfo and starts a five-second timer.
 * OnDeviceInfoSetted is subscribed on the message manager for this address and ends the wait. On
 * success it publishes the clone, then encodes the names again in GBK and sends them a second
 * time. On timeout the timer only lifts the busy mask.
 */
using System;
using System.Net;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;

namespace DSP.View.Dialogs
{
    public partial class PresetSetting : ChildWindow
    {
        #region Field

        /// <summary>
        /// Bounds the wait for the device's reply. btn_ok_Click starts it, and the reply handler,
        /// the timeout path and OnClosed stop it.
        /// </summary>
        Timer timer_DevInfoTimeOut = null;
        /// <summary>
        /// Working copy cloned in the constructor, which stays null when DevManager.Demos has no
        /// entry for the address. Edits go here until a successful reply copies it back to the
        /// store.
        /// </summary>
        Models.Device device = null;
        IPAddress addr = null;

        private string strSum = string.Empty;
        /// <summary>
        /// Resource keys passed to TryFindResource to get the text of the result messages.
        /// </summary>
        private const string m_success = "SetSuccess";//成功
        private const string m_falid = "SetFalid";//失败

        #endregion Field

        #region Constructor

        /// <summary>
        /// Subscription and timer setup run before the device lookup, so they are in place even
        /// when no device entry exists and no rows are built.
        /// </summary>
        public PresetSetting(IPAddress devIp, EnumDeviceType deviceType)
        {
            timer_DevInfoTimeOut = new global::System.Timers.Timer();
            addr = devIp;

            InitializeComponent();

            Register();
            InitTimer();

            if (global::DSP.Models.DevManager.Demos[addr] != null)
            {
                device = global::DSP.Models.DevManager.Demos[addr].Device.Clone();
                // Copies the current scene number into the DevInfo block so the block sent back
                // carries it.
                device.DevInfo.scene = (byte)device.Scene;
                for (int i = 0; i < device.ListPresetName.Count; i++)
                {
                    String name = device.ListPresetName[i];
                    // An empty stored name is shown as its 1-based number. For example, the third
                    // preset with no name shows "3".
                    if (String.IsNullOrEmpty(name))
                    {
                        name = (i + 1).ToString();
                    }
                    WrapPanel item = new WrapPanel();
                    item.HorizontalAlignment = HorizontalAlignment.Center;
                    item.Height = 32;

                    Label lb = new Label();
                    lb.Content = (i + 1).ToString();
                    lb.Width = 80;
                    lb.Margin = new Thickness(2);
                    item.Children.Add(lb);

                    MyTextBox tBox = new MyTextBox();
                    tBox.Style = TryFindResource("style_tBox_def_blue") as Style;
                    tBox.Width = 220;
                    tBox.IsNum = false;
                    // Later code finds rows by position (child 1 of each WrapPanel in panel_main),
                    // not by this name.
                    tBox.Name = "tBox_" + i.ToString();
                    tBox.Text = name;
                    tBox.HorizontalContentAlignment = HorizontalAlignment.Left;
                    tBox.GotKeyboardFocus += TextBox_GotKeyboardFocus;
                    item.Children.Add(tBox);

                    panel_main.Children.Add(item);
                }
            }
        }

        /// <summary>
        /// Selects the whole text when a box gains focus, so typing replaces the old name.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
            }
        }

        #endregion Constructor

        #region Method


        /// <summary>
        /// Removing before adding keeps the handler from being attached twice to this address's
        /// message manager. DicMsgManager must already hold an entry for addr.
        /// </summary>
        private void Register()
        {
            HelperCollection.DicMsgManager[addr].DeviceInfoSetted -= OnDeviceInfoSetted;
            HelperCollection.DicMsgManager[addr].DeviceInfoSetted += OnDeviceInfoSetted;
        }

        /// <summary>
        /// Sets the interval only. The timer does not start until btn_ok_Click sends the request.
        /// </summary>
        private void InitTimer()
        {
            timer_DevInfoTimeOut.Elapsed += CancelSetting;
            timer_DevInfoTimeOut.Interval = 5 * 1000;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed off the UI thread, so the mask is hidden through the
        /// Dispatcher.
        /// </summary>
        private void CancelSetting(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(TimerStop));
        }

        /// <summary>
        /// Timeout path: lifts the busy overlay and stops the timer without telling the user any
        /// result.
        /// </summary>
        private void TimerStop()
        {
            gridMask.Visibility = Visibility.Hidden;
            IsIndeterminatePB.IsIndeterminate = false;
            timer_DevInfoTimeOut.Stop();
        }



        /// <summary>
        /// Handles the reply to the set request. Any result other than strCode.Complete is reported
        /// as failure. Both paths mark the device online and finish with the same stop-and-unmask
        /// steps as TimerStop.
        /// </summary>
        private void OnDeviceInfoSetted(object sender, NetEventArgs e)
        {
            PopupWindow popWindow = new PopupWindow();
            popWindow.Owner = this;
            switch (e.result)
            {
                case strCode.Complete:
                    byte[] bData = new byte[4];
                    // e.obj must be a byte array of at least four bytes, or the cast or the copy
                    // throws.
                    Array.ConstrainedCopy((byte[])e.obj, 0, bData, 0, 4);
                    //处理完成刷新视图
                    DevManager.Demos[addr].Device = device.Clone();
                    // Notifies listeners of the scene name change after the store entry has been
                    // replaced with the clone.
                    HelperCollection.DicMsgManager[addr].NotifySenceNameChanged();

                    strSum = this.TryFindResource(m_success).ToString();
                    popWindow.ShowMessage(strSum, EnumButtonStyle.OK, EnumMessageType.OK);
                    DevManager.Demos[addr].Device.IsOnline = Visibility.Visible;
                    // Second pass: the same trimmed names are encoded in GBK. For Chinese text
                    // this can be shorter than UTF-8; for example, one CJK character takes three
                    // bytes in UTF-8 and two in GBK.
                    Encoding ed = Encoding.GetEncoding("GBK");
                    // Assumes panel_main holds at least 16 rows, as btn_ok_Click does.
                    for (int n = 0; n < 16; n++)
                    {
                        MyTextBox textbox = ((panel_main.Children[n] as WrapPanel).Children[1] as MyTextBox);
                        int ct = ed.GetByteCount(textbox.Text.Trim());
                        Byte[] bytes = null;
                        bytes = ed.GetBytes(textbox.Text.Trim());
                        // Clearing first zero-fills the slot, so a shorter new name leaves none of
                        // the old name's bytes behind.
                        Array.Clear(device.DevInfo.senceInfo[n].name, 0, device.DevInfo.senceInfo[n].name.Length);
                        Array.ConstrainedCopy(bytes, 0, device.DevInfo.senceInfo[n].name, 0, bytes.Length);


                        device.ListPresetName[n] = textbox.Text.Trim();
                    }
                    devInfo di = device.DevInfo;

                    // Sends the scene block again through SetDeviceInfoByGBK with the
                    // GBK_SCENE_REQ subtype. The timeout timer is not restarted for this send.
                    CmdManager.SetDeviceInfoByGBK(addr, device.IPAddr, DEV_CONFIG_SubType.GBK_SCENE_REQ, di.ToBytes(), string.Empty);
                    break;
                default:
                    strSum = this.TryFindResource(m_falid).ToString();
                    popWindow.ShowMessage(strSum, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    DevManager.Demos[addr].Device.IsOnline = Visibility.Visible;
                    break;
            }


            timer_DevInfoTimeOut.Stop();
            gridMask.Visibility = Visibility.Hidden;
            IsIndeterminatePB.IsIndeterminate = false;
        }

        #endregion Method

        #region Event Handler

        /// <summary>
        /// Validates first, then shows the busy mask, fills the working copy and sends. The timer
        /// starts only after the send, so a failed check leaves no pending timeout.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {

            byte[] bytes = null;

            // With no device entry, the constructor built no rows and the working copy is null, so
            // the method stops here.
            if (DevManager.Demos[addr] == null)
            {
                PopupWindow popWindow = new PopupWindow();
                popWindow.Owner = this;
                return;
            }

            if (!CheckCanSet())
            {
                return;
            }

            gridMask.Visibility = Visibility.Visible;
            IsIndeterminatePB.IsIndeterminate = true;


            // Uses a fixed count of 16 rows. Each trimmed name is UTF-8 encoded into its scene
            // slot, and CheckCanSet has limited that name to 1–16 bytes.
            for (int n = 0; n < 16; n++)
            {
                MyTextBox textbox = ((panel_main.Children[n] as WrapPanel).Children[1] as MyTextBox);
                int ct = Encoding.UTF8.GetByteCount(textbox.Text.Trim());
                Byte[] bytesUTF8 = null;
                bytesUTF8 = Encoding.UTF8.GetBytes(textbox.Text.Trim());
                Array.Clear(device.DevInfo.senceInfo[n].name, 0, device.DevInfo.senceInfo[n].name.Length);
                Array.ConstrainedCopy(bytesUTF8, 0, device.DevInfo.senceInfo[n].name, 0, bytesUTF8.Length);

                // Keeps the name list in step with the encoded bytes, so the reply handler
                // publishes both together.
                device.ListPresetName[n] = textbox.Text.Trim();
            }

            devInfo di = device.DevInfo;
            byte deviceMasterSec = device.DevInfo.dm_master;
            CmdManager.SetDeviceInfo(addr, device.IPAddr, di.ToBytes(), string.Empty);

            // If no reply arrives within five seconds, CancelSetting lifts the mask.
            timer_DevInfoTimeOut.Start();
        }

        /// <summary>
        /// Rejects at the first trimmed name whose UTF-8 form is empty or longer than 16 bytes. For
        /// example, six CJK characters (18 bytes) fail while sixteen ASCII letters pass. Because
        /// the loop breaks, at most one error popup appears.
        /// </summary>
        private bool CheckCanSet()
        {
            bool result = true;
            for (int n = 0; n < 16; n++)
            {
                MyTextBox textbox = ((panel_main.Children[n] as WrapPanel).Children[1] as MyTextBox);
                int ct = Encoding.UTF8.GetByteCount(textbox.Text.Trim());
                if (ct > (16) || ct == 0)
                {
                    PopupWindow popWindow = new PopupWindow();
                    popWindow.Owner = this;
                    string strTitle_Err = this.TryFindResource("sysE_enterError").ToString();
                    result = false;
                    popWindow.ShowMessage(strTitle_Err, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Detaches from this address's message manager, so a late reply does not reach the closed
        /// window, and stops any pending timeout.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            HelperCollection.DicMsgManager[addr].DeviceInfoSetted -= OnDeviceInfoSetted;
            timer_DevInfoTimeOut.Stop();
            base.OnClosed(e);
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion Event Handler
    }
}
