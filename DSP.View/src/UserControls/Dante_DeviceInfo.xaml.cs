/*
 * Shows the shared Dante receive list in a grid and, when a row's checkbox is clicked, opens a
 * lock or unlock dialog for the matching device. The grid is bound only after the checkbox is
 * checked.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Common;
using DSP.ViewModels;
using DSP.User;
using DSP.Models;
using DSP.Protocol;
using DSP.View.Dialogs;

namespace DSP.View.UserControls
{
    /// <summary>
    /// Dante_DeviceInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Dante_DeviceInfo : UserControl
    {
        public Dante_DeviceInfo()
        {
            InitializeComponent();
        }

        private void SetDanteRxSource()
        {
            datagrid.ItemsSource = CommonData._danteMainViewModel.ListDanteRx;
        }

        private void cbox_danteRx_Checked(object sender, RoutedEventArgs e)
        { 
            SetDanteRxSource();
        }

        private void cboxChecked_Lock(object sender, MouseButtonEventArgs e)
        {
            // Marks the mouse event handled so later handlers on its route do not process the
            // click.
            e.Handled = true;

            CheckBox cbox = (CheckBox)sender;
            // Finds the device by comparing the checkbox Tag text with each DevName, taking the
            // first match.
            DSP.Models.Dante tt = CommonData._danteMainViewModel.ListDanteRx.FirstOrDefault(p => p.DevName == cbox.Tag.ToString());

            CommonData._danteMainViewModel.ListDanteRx.DanteRxRequestAllInfo();


            // An unlocked device opens the lock dialog and a locked one opens the unlock dialog;
            // ShowDialog blocks until it closes.
            if (!tt.IsLocked)
            {
                wnd_danteLock dt = new wnd_danteLock(tt);
                dt.ShowDialog();
            }
            else
            {
                wnd_danteUnlock dt = new wnd_danteUnlock(tt);
                dt.ShowDialog();
            }
        }
    }
}
