/*
 * Takes the PIN for unlocking a Dante device. OK is enabled only while the single PIN box holds
 * exactly four characters. On OK, a dante_lock is filled with locked = 0 and the device name.
 */
using System.Windows;
using System.Windows.Controls;

using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;

using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Models;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_danteUnlock.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_danteUnlock : ChildWindow
    {
        private DSP.Models.Dante _dante;
        public wnd_danteUnlock(DSP.Models.Dante dante)
        {
            _dante = dante;
            InitializeComponent();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (NMCDevManager.CurrentDevice != null && _dante != null)
            {
                dante_lock danteUnlock = new dante_lock(0);
                danteUnlock.pin = pwd_pin.Password.ToCharArray();
                // With no confirmation box on this dialog, the single entry fills both pin and
                // confirm_pin.
                danteUnlock.confirm_pin = pwd_pin.Password.ToCharArray();
                danteUnlock.locked = 0;
                danteUnlock.device_name = this._dante.DevName;
            }
        }

        /// <summary>
        /// Typing a fifth character or deleting one disables OK again.
        /// </summary>
        private void pwd_pin_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (pwd_pin.Password.Length == 4)
            {
                btn_ok.IsEnabled = true;
            }
            else
            {
                btn_ok.IsEnabled = false;
            }
        }

    }
}
