/*
 * A dialog that takes SSH host, port, user and password from its fields and either uploads a
 * chosen local file to the remote user's home directory or runs the downloads listed in a chosen
 * JSON file; it also sets the device log level. Each button click replaces the shared _sshHelper,
 * opens a file picker, starts an asynchronous transfer and shows a busy overlay. The transfer's
 * continuation goes back to the UI thread to hide the overlay and show a success or error popup.
 * Errors raised before the transfer starts are caught by nested handlers and shown through
 * ShowErrorMsg.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.View.SSH;
using DSP.ViewModels;

namespace DSP.View.Dialogs
{
    public partial class wnd_sshHelper : ChildWindow
    {
        /// <summary>
        /// Key used both for DevManager.Demos and for DanteSettingViewModel.GetInstance, so the log
        /// level is read and written for the same entry.
        /// </summary>
        private IPAddress _demoIp;
        private EnumDeviceType _deviceType;
        /// <summary>
        /// Stays null until the first button click; each later click replaces it and closes the one
        /// it replaced.
        /// </summary>
        private SshHelper _sshHelper;

        public wnd_sshHelper(IPAddress demoIp, EnumDeviceType deviceType)
        {
            InitializeComponent();
            _demoIp = demoIp;
            _deviceType = deviceType;
            // The combo box index is the log level number itself, so the stored level becomes the
            // initial selection.
            com_logLevel.SelectedIndex = DanteSettingViewModel.GetInstance(demoIp).DepLogLevel;
        }

        private void com_logLevel_SelectionChanged(object sender,
            SelectionChangedEventArgs e)
        {
            // The level is sent only when the entry has a device. Without one, the selection
            // changes only on screen. Choosing index 2, for example, sends level 2 to the device's
            // IPAddr.
            if (DevManager.Demos[_demoIp].Device != null)
                CmdManager.SetDepLogLevel(_demoIp,
                    DevManager.Demos[_demoIp].Device.IPAddr,
                    new dep_log_msg_data { level = (uint)com_logLevel.SelectedIndex }, 
                    CommonSetOrGet.Set);
        }

        /// <summary>
        /// Builds a new helper, lets the user pick a file, then uploads it without blocking the UI.
        /// </summary>
        private void btn_upload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The helper is rebuilt from the fields as they are on each click, by both
                // buttons, and the previous one is then closed. A non-numeric port makes
                // int.Parse throw, which the outer catch reports.
                SshHelper previousHelper = _sshHelper;
                _sshHelper = new SshHelper(txt_host.Text, int.Parse(txt_port.Text), txt_userName.Text,
                    txt_password.Password);
                previousHelper?.Close();
                using (var fileDialog = new OpenFileDialog())
                {
                    var result = fileDialog.ShowDialog();
                    // Cancelling the picker does nothing more, but the new helper has already
                    // replaced the old one.
                    if (result == System.Windows.Forms.DialogResult.OK)
                        try
                        {
                            var fileName = fileDialog.FileName;
                            // The stream belongs to the upload task and is disposed in its
                            // continuation once the task completes or faults.
                            var stream = File.OpenRead(fileName);
                            if (stream != null)
                            {
                                // The overlay and indeterminate bar are shown before the task
                                // starts and are cleared only inside the continuation.
                                gridMask.Visibility = Visibility.Visible;
                                IsIndeterminatePB.IsIndeterminate = true;
                                var name = Path.GetFileName(fileName);
                                // The remote path keeps only the local file name. Picking
                                // C:\fw\app.bin, for example, uploads to /home/sl_user/app.bin.
                                _sshHelper.UploadFile(stream, "/home/sl_user/" + name).ContinueWith(task =>
                                {
                                    stream.Dispose();
                                    // Continuations run off the UI thread, so the overlay and
                                    // popup must be reached through the Dispatcher. A faulted
                                    // task shows the error instead of the success message.
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        gridMask.Visibility = Visibility.Collapsed;
                                        IsIndeterminatePB.IsIndeterminate = false;
                                        if (task.IsFaulted)
                                        {
                                            // GetBaseException unwraps the task's
                                            // AggregateException so the innermost error message is
                                            // shown.
                                            ShowErrorMsg(TryFindResource("tip_uploadfaile").ToString() + "£º" + task.Exception.GetBaseException().Message);
                                            return;
                                        }
                                        IsShowMask = true;
                                        var popupWindow = new PopupWindow { Owner = this };
                                        popupWindow.ShowMessage(TryFindResource("tip_sshduncesucceeded").ToString(),
                                            EnumButtonStyle.OK, EnumMessageType.OK);
                                        IsShowMask = false;
                                    }));
                                });
                            }
                            else
                            {
                                ShowErrorMsg(TryFindResource("tip_nogetfile").ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches errors from opening the file or from starting the upload on
                            // this thread. Errors raised later inside the task reach the
                            // continuation instead.
                            ShowErrorMsg(TryFindResource("tip_uploadfaile").ToString() + "£º" + ex.Message);
                        }
                }
            }
            catch (Exception ex)
            {
                // Reached when the helper cannot be built, for example when the port field is not
                // an integer.
                ShowErrorMsg(TryFindResource("tip_sshduncefailed").ToString() + "£º" + ex.Message);
            }
        }

        /// <summary>
        /// Turns IsShowMask on while an error popup owned by this window is shown, then turns it
        /// off. It is called on the UI thread, either directly or from inside Dispatcher.Invoke.
        /// </summary>
        private void ShowErrorMsg(string message)
        {
            IsShowMask = true;
            var popupWindow = new PopupWindow { Owner = this };
            popupWindow.ShowMessage(message, EnumButtonStyle.OK, EnumMessageType.ERROR);
            IsShowMask = false;
        }

        /// <summary>
        /// Works like the upload handler, but the picked file is a JSON description of what to
        /// download rather than data to send.
        /// </summary>
        private void btn_download_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SshHelper previousHelper = _sshHelper;
                _sshHelper = new SshHelper(txt_host.Text, int.Parse(txt_port.Text), txt_userName.Text,
                    txt_password.Password);
                previousHelper?.Close();
                using (var fileDialog = new OpenFileDialog())
                {
                    var result = fileDialog.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK)
                        try
                        {
                            var fileName = fileDialog.FileName;
                            // The whole file is read into memory as text before it is
                            // deserialized.
                            var input = File.ReadAllText(fileName);
                            var jsonDownload = JsonHelper.Deserialize<JsonDownload>(input);
                            // The null-conditional check covers both a null result from
                            // deserialization and a description with no download member. Either
                            // case gets the format message instead of a transfer.
                            if (jsonDownload?.download != null)
                            {
                                gridMask.Visibility = Visibility.Visible;
                                IsIndeterminatePB.IsIndeterminate = true;
                                _sshHelper.DownloadFile(jsonDownload).ContinueWith(task =>
                                {
                                    // Nothing has to be disposed here, so the continuation only
                                    // resets the overlay and reports the result.
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        gridMask.Visibility = Visibility.Collapsed;
                                        IsIndeterminatePB.IsIndeterminate = false;
                                        if (task.IsFaulted)
                                        {
                                            ShowErrorMsg(TryFindResource("tip_sshduncefailed").ToString() + "£º" + task.Exception.GetBaseException().Message);
                                            return;
                                        }
                                        IsShowMask = true;
                                        var popupWindow = new PopupWindow { Owner = this };
                                        popupWindow.ShowMessage(TryFindResource("tip_sshdownsucceeded").ToString(),
                                            EnumButtonStyle.OK, EnumMessageType.OK);
                                        IsShowMask = false;
                                    }));
                                });
                            }
                            else
                            {
                                ShowErrorMsg(TryFindResource("tip_filefontmat").ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            ShowErrorMsg(TryFindResource("tip_uploadfaile").ToString() + "£º" + ex.Message);
                        }
                }
            }
            catch (Exception ex)
            {
                ShowErrorMsg(TryFindResource("tip_sshduncefailed").ToString() + "£º" + ex.Message);
            }
        }
    }
}
