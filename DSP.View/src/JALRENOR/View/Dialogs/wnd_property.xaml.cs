/*
 * Edits a UserImage background in place while the dialog is open. The constructor keeps a cloned
 * snapshot, binds the window to the live object and forwards changes to its image data or URL
 * through ImageChanged. The colour picker, the file browser and the stretch selector write
 * straight into that object. When cancelled, or closed with a false result, the snapshot is copied
 * back with SetData, so the caller's object ends up unchanged. OK keeps the live edits.
 */
using System;
using System.Windows;
using DSP.User.Models;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using DSP.Protocol;

using DSP.Config;
using JALRENOR.Theme.Controls;
using JALRENOR.Theme.Controls.Dialogs;
using System.ComponentModel;

namespace JALRENOR.View.Dialogs
{
    public partial class wnd_backgroundProperty : ChildWindow
    {
        public event EventHandler<NetEventArgs> ColorChanged;
        /// <summary>
        /// Raised with a null sender; the edited image is passed in NetEventArgs.obj.
        /// </summary>
        public event EventHandler<NetEventArgs> ImageChanged;

        /// <summary>
        /// The caller's object, mutated directly by every handler here.
        /// </summary>
        UserImage userImage;
        UserImage userImageOrig;

        public wnd_backgroundProperty(UserImage userimage)
        {
            InitializeComponent();

            this.FillPropertyCbox();
            this.userImage = userimage;

            // The snapshot is taken before the handlers are attached and before any edit, so it
            // records the state the dialog opened with.
            this.userImageOrig = (UserImage)userimage.Clone();

            this.DataContext = userimage;
            this.AddEventHandlers();

            // Image mode opens the second tab. Otherwise the picker starts from the existing
            // brush, which must be a SolidColorBrush for the cast to succeed.
            if (this.userImage.BackgroundMode == (int)EnumBackgroundMode.IMAGE)
                this.tabMain.SelectedIndex = 1;
            else
            {
                if(this.userImage.MBackground!=null)
                    this.ColorPicker.SelectedColor = ((SolidColorBrush)this.userImage.MBackground).Color;
            }
        }

        /// <summary>
        /// Only builds the visual tree; no image, snapshot or handlers are set, so the editing
        /// handlers have nothing to work on.
        /// </summary>
        public wnd_backgroundProperty()
        {
            InitializeComponent();
        }

        private void FillPropertyCbox()
        {
            // Each item is a KeyValuePair of a Stretch value and its text key, shown in this
            // order.
            Dictionary<Stretch, string> dic = new Dictionary<Stretch, string>();

            dic.Add(Stretch.None, "Stretch_None");
            dic.Add(Stretch.Fill, "Stretch_Fill");
            dic.Add(Stretch.Uniform, "Stretch_Uniform");
            dic.Add(Stretch.UniformToFill, "Stretch_UniformToFill");

            this.cbox_mode.ItemsSource = dic;
        }

        private void AddEventHandlers()
        {
            this.userImage.PropertyChanged += new PropertyChangedEventHandler(ImagePropery_Changed);
        }

        void ImagePropery_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Other properties, such as MBackground or BackgroundMode, do not raise ImageChanged.
            if (e.PropertyName == "ImageData" || e.PropertyName == "ImageURL")
            {
                if (this.ImageChanged != null)
                    this.ImageChanged(null, new NetEventArgs() { obj = this.userImage});
            }
        }

        #region Initialize Data     
        private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            // Every colour change swaps in a new SolidColorBrush on the live object.
            this.userImage.MBackground = new SolidColorBrush(e.NewValue);
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        #endregion

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;

            // The caller's object was edited live, so the state from before is copied back.
            this.userImage.SetData(this.userImageOrig);
        }

        private void btn_browser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog myDialog = new System.Windows.Forms.OpenFileDialog();
                myDialog.Filter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.tga;*.ppm;*.dds;*.ppm)|*.png;*.jpg;*.jpeg;*.bmp;*.tga;*.ppm;*.dds;*.ppm;";
                myDialog.Multiselect = false;

                if (myDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.tbox_path.Text = myDialog.FileName;

                    // The URL and the path box are updated before the file is read, so if reading
                    // fails they show the new path while ImageData keeps its old bytes.
                    userImage.ImageURL = myDialog.FileName;

                    using (System.IO.FileStream fileStream = new System.IO.FileStream(myDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        byte[] fileBytes = new byte[fileStream.Length];
                        fileStream.Read(fileBytes, 0, fileBytes.Length);

                        userImage.ImageData = fileBytes;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether from the file dialog or from reading the file, is reported
                // as an error message with a single OK button.
                MessageEventArgs e1 = new MessageEventArgs();
                e1.msg = ex.Message;
                e1.buttonStyle = EnumButtonStyle.OK;
                e1.messageType = EnumMessageType.ERROR;
                CommonMsgManager.MsgNotify(e1);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // The restore runs only for an explicit false result. This repeats the cancel
            // handler's restore from the same snapshot.
            if (this.DialogResult.Value == false)
                this.userImage.SetData(this.userImageOrig);
        }

        private void PathBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void cbox_mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The mode follows the selected tab, not the chosen stretch value: with tab 1 open,
            // choosing Fill sets IMAGE. Switching tabs alone changes nothing until the selection
            // changes.
            if (this.tabMain.SelectedIndex == 0)// color
                this.userImage.BackgroundMode = (int)EnumBackgroundMode.COLOR;
            else
                this.userImage.BackgroundMode = (int)EnumBackgroundMode.IMAGE;
        }
    }
}
