/*
 * Confirmation dialog that reports the user's choice through Result: 1 for OK, 2 for upload, 0
 * when cancelled. When the parameter config for the given IP marks the module as edited, the
 * cancel button is hidden and closing is blocked until OK or upload is chosen.
 */
using DSP.Protocol;
using DSP.Theme.Controls.Dialogs;
using System.Net;
using DSP.Config;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_tipEdit.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_tipEdit : ChildWindow
    {
        public int Result = 0;
        private bool enableUpload = false;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "<挂起>")]
        public wnd_tipEdit(bool canUpload,IPAddress ip)
        {
            InitializeComponent();
            btn_upload.IsEnabled = canUpload;
            enableUpload = canUpload;
            this.SetChildVisble(ip);
        }

        /// <summary>
        /// If there is no config entry for ip, the cancel button and CanClose keep the defaults
        /// they already have.
        /// </summary>
        void SetChildVisble(IPAddress ip)
        {
            if (DSPParamConfigCollection.DicDSPParamConfig.ContainsKey(ip))
            {
                btn_cancel.Visibility = DSPParamConfigCollection.DicDSPParamConfig[ip].ModuleBeEditted ? Visibility.Collapsed : Visibility.Visible;

                CanClose = !DSPParamConfigCollection.DicDSPParamConfig[ip].ModuleBeEditted;
            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // When upload is available, OK asks for confirmation first; answering NO leaves Result
            // unchanged and the dialog open.
            if (enableUpload)
            {
                var dlgPopupBox = new PopupWindow();
                dlgPopupBox.Owner = this;
                dlgPopupBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                string strMsg = this.TryFindResource("Dlg_TipEditEmtry").ToString();
                if (dlgPopupBox.ShowMessage(strMsg, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION) == EnumDialogResult.NO)
                {
                    return;
                }
            }
            Result = 1;
            this.DialogResult = true;
        }

        private void btn_upload_Click(object sender, RoutedEventArgs e)
        {
            Result = 2;
            this.DialogResult = true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // OK and upload both set Result before DialogResult, so the close that this assignment
            // triggers passes this check even when CanClose is false.
            if (this.CanClose || (Result == 1 || Result == 2))
            {
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
            }
        }
    }
}
