/*
 * Collects and confirms a four-digit PIN for locking a Dante device. The bound Dante model serves
 * as the window's DataContext. Each PIN box's change handler enables OK only when both boxes hold
 * exactly four characters and judgeTips finds them equal. That check also switches the error tip
 * and marker rectangles. On OK, a dante_lock is filled with both PINs, the device name and locked
 * = 1.
 */
using DSP.Protocol;
using System.Windows;
using System.Windows.Controls;

using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using System.Timers;


using DSP.Models;
using static DSP.Protocol.DataStructs;


namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_danteLock.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_danteLock : ChildWindow
    {
        private DSP.Models.Dante _dante;
        /// <summary>
        /// DataContext is assigned before InitializeComponent, so the XAML bindings already see the
        /// Dante model when the controls are built.
        /// </summary>
        public wnd_danteLock(DSP.Models.Dante dante)
        {
            this._dante = dante;
            this.DataContext = this._dante;
            InitializeComponent();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {

            // Nothing is filled unless a current device is selected and a Dante model was passed
            // in.
            if (NMCDevManager.CurrentDevice != null && _dante!=null )
            {
                dante_lock lockSetting = new dante_lock(0);
                lockSetting.pin = pwd_pin.Password.ToCharArray();
                lockSetting.confirm_pin = this.pwd_pinConfirm.Password.ToCharArray();
                lockSetting.device_name =  this._dante.DevName;
                lockSetting.locked = 1;

            }
        }

        /// <summary>
        /// If either box is shorter or longer than four characters, only the button is disabled;
        /// the tip and rectangles keep the state from the last judgeTips call.
        /// </summary>
        private void pwd_pin_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (pwd_pin.Password.Length == 4 && pwd_pinConfirm.Password.Length == 4)
            {
                judgeTips();
            }
            else
            {
                btn_ok.IsEnabled = false;
            }
        }

        private void pwd_pinConfirm_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (pwd_pinConfirm.Password.Length == 4 && pwd_pin.Password.Length == 4)
            {
                judgeTips();
            }
            else
            {
                btn_ok.IsEnabled = false;
            }
        }

        /// <summary>
        /// For example, "1234" and "1243" show the error tip and keep OK disabled, while "1234" in
        /// both boxes shows the ok rectangle and enables OK.
        /// </summary>
        private void judgeTips() 
        {
            if (!string.IsNullOrEmpty(pwd_pin.Password) && pwd_pin.Password == pwd_pinConfirm.Password)
            {
                tip_error.Visibility = Visibility.Hidden;
                rect_error.Visibility = Visibility.Hidden;
                rect_ok.Visibility = Visibility.Visible;
                btn_ok.IsEnabled = true;
            }
            else 
            {
                tip_error.Visibility = Visibility.Visible;
                rect_error.Visibility = Visibility.Visible;
                rect_ok.Visibility = Visibility.Hidden;
                btn_ok.IsEnabled = false;
            }
        }

    }
}
