/*
 * Code-behind for a list row bound to a RecordFile through its DataContext. Delete asks for a YES
 * confirmation, deletes the file from disk and then removes the record itself. Open folder starts
 * Explorer on the file's directory. Hovering swaps the action panel and the time label. Both
 * button handlers do nothing when the DataContext is not a RecordFile.
 */
using DSP.Models;
using DSP.Theme;
using DSP.Theme.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DSP.View.Player
{
    /// <summary>
    /// us_recordlistItem.xaml 的交互逻辑
    /// </summary>
    public partial class us_recordlistItem : UserControl
    {
        PlayItem _model;
        public us_recordlistItem()
        {
            InitializeComponent();
        }

        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            PopupWindow msgshow = new PopupWindow();
            string tipinfo = this.TryFindResource("AreYouSureDelete").ToString();
            var value = msgshow.ShowMessage(tipinfo, Protocol.EnumButtonStyle.YESORNO, Protocol.EnumMessageType.QUESTION);
            // Any answer other than YES leaves both the file and the record untouched.
            if (value == Protocol.EnumDialogResult.YES)
            {

                RecordFile recordfile = this.DataContext as RecordFile;
                if (recordfile != null)
                {
                    try
                    {
                        System.IO.File.Delete(recordfile.FilePath);
                        Protocol.NetEventArgs e2 = new Protocol.NetEventArgs();
                        e2.obj = recordfile;
                    }
                    catch (Exception e1)
                    {
                        MessageBox.Show(e1.Message);
                    }
                    // This runs after the try/catch, so the record is removed even when the disk
                    // delete failed and its message was shown.
                    recordfile.Remove();
                }
            }
        }

        private void btn_openFolder_Click(object sender, RoutedEventArgs e)
        {
            RecordFile recordfile = this.DataContext as RecordFile;
            if (recordfile != null)
            {
                // The directory is the path cut at its last backslash, so C:\rec\a.wav gives
                // C:\rec, and the path must contain a backslash.
                System.Diagnostics.Process.Start("Explorer.exe", recordfile.FilePath.Remove(recordfile.FilePath.LastIndexOf("\\")));
            }

        }

        private void Loaded_state(object sender, RoutedEventArgs e)
        {

        }

        private void mainBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            wrapPannel_config.Visibility = Visibility.Visible;
            label_time.Visibility = Visibility.Hidden;
        }

        private void mainBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hidden rather than Collapsed keeps each element's layout space, so the row keeps its
            // size as the pointer enters and leaves.
            wrapPannel_config.Visibility = Visibility.Hidden;
            label_time.Visibility = Visibility.Visible;
        }

    }
}
