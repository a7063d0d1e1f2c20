/*
 * Dialog that collects input and output counts and an IP address for a device. Public fields start
 * at 8 inputs, 8 outputs, margins of 1 and the loopback address. OK overwrites the counts and
 * address, and the caller reads them once DialogResult is true. Warnings appear in an owned
 * PopupWindow, with text taken from resources.
 */
using DSP.Theme.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_deviceMode.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_deviceMode : Theme.Controls.Dialogs.ChildWindow
    {
        public int ReInputNum;
        public int ReOutputNum;
        public int LineMargin_X;
        public int LintMargin_Y;
        public System.Net.IPAddress IPAddr;

        public wnd_deviceMode()
        {
            InitializeComponent();

            this.ReInputNum = 8;
            this.ReOutputNum = 8;
            this.LineMargin_X = 1;
            this.LintMargin_Y = 1;
            this.IPAddr = System.Net.IPAddress.Parse("127.0.0.1");
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both counts are stored before the range check, so after a rejected try the
                // fields hold the rejected numbers. A parse failure is caught below and the dialog
                // stays open.
                this.ReInputNum = (int.Parse(this.cbox_input.Text.Trim()));
                this.ReOutputNum = (int.Parse(this.cbox_output.Text.Trim()));
                // Only the upper bound is checked: 32 passes, and 33 on either side shows the
                // warning.
                if (this.ReOutputNum > 32 || this.ReInputNum > 32)
                {
                    PopupWindow msgBox = new PopupWindow();
                    msgBox.Owner = this;
                    string msgSendFile = this.TryFindResource("WarnPortNumberLong").ToString();
                    msgBox.ShowMessage(msgSendFile, Protocol.EnumButtonStyle.OK, Protocol.EnumMessageType.ERROR);
                }
                else
                {
                    // The address is parsed only after Common.Lib.IsValidIP accepts the trimmed
                    // text.
                    if (Common.Lib.IsValidIP(this.tBox_ip.Text.Trim()))
                    {
                        this.IPAddr = System.Net.IPAddress.Parse(this.tBox_ip.Text.Trim());
                        this.DialogResult = true;
                    }
                    else
                    {
                        PopupWindow msgBox = new PopupWindow();
                        msgBox.Owner = this;
                        string msgSendFile = this.TryFindResource("WarnIPWrong").ToString();
                        msgBox.ShowMessage(msgSendFile, Protocol.EnumButtonStyle.OK, Protocol.EnumMessageType.ERROR);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }


        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
    }
}
