/*
 * Edits a UserImage in place while keeping a way back: the constructor sets BackgroundMode to 1,
 * takes a Clone() snapshot, and binds the dialog to the live object. Browsing for a file loads its
 * path and bytes straight into that live object. OK only sets DialogResult; cancel hands the
 * snapshot back through SetData.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Controls.Primitives;
using DSP.User.Models;
using DSP.Protocol;

namespace DSP.View.Dialogs
{
    // ============================================================
    // wnd_imageProperty
    //
    // image 속성 대화상자
    // ============================================================
    public partial class wnd_imageProperty : DSP.Theme.Controls.Dialogs.ChildWindow
    {

        /// <summary>
        /// The live image that the bindings and the browse handler change; event handlers name
        /// their own parameter sender, so they reach this field through this.sender.
        /// </summary>
        private UserImage sender = null;
        /// <summary>
        /// Snapshot for cancel. It is cloned after BackgroundMode is set to 1, so cancelling does
        /// not undo that change.
        /// </summary>
        private UserImage origin = null;

        /// <summary>
        /// Leaves sender and origin null and sets no DataContext.
        /// </summary>
        public wnd_imageProperty()
        {
            InitializeComponent();

        }
        public wnd_imageProperty(UserImage userimage)
        {
            InitializeComponent();
            userimage.BackgroundMode = 1;
            sender = userimage;
            origin = (UserImage)userimage.Clone();
            // Binding to the live object rather than the clone makes every edit visible at once,
            // which is why cancel needs the snapshot.
            this.DataContext = this.sender;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            // Passes the constructor-time snapshot to SetData so the live image takes back its
            // earlier values.
            this.sender.SetData(origin);
        }

        private void btn_browser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDlg = new System.Windows.Forms.OpenFileDialog();

                //// Set filter for file extension and default file extension 
                openFileDlg.Filter = "Image(*.bmp ; *.jpg ; *.gif ; *.png)|*.bmp;*.jpg;*.gif;*.png";
                //// Display OpenFileDialog by calling ShowDialog method 
                openFileDlg.Multiselect = false;
                System.Windows.Forms.DialogResult result = openFileDlg.ShowDialog();

                //// Get the selected file name and display in a TextBox 
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    this.tbox_path.Text = openFileDlg.FileName;
                    this.sender.ImageURL = openFileDlg.FileName;
                    // Reads the whole file into one buffer sized to the stream length, so
                    // ImageData holds the file's raw bytes.
                    using (System.IO.FileStream fs = new System.IO.FileStream(openFileDlg.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        Byte[] buffer = new Byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        this.sender.ImageData = buffer;
                        // Hides the default image once real image data has been loaded.
                        this.sender.DefaultImageVisible = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the file dialog or the read is shown as an error message with
                // an OK button instead of propagating.
                MessageEventArgs msgEvent = new MessageEventArgs();
                msgEvent.msg = ex.Message;
                msgEvent.buttonStyle = EnumButtonStyle.OK;
                msgEvent.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(msgEvent);
            }

        }


    }
}
