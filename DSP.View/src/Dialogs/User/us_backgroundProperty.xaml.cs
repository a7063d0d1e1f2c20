/*
 * Edits a UserImage's background, either a solid colour (BackgroundMode 0) or an image
 * (BackgroundMode 1) with a stretch mode, and writes each change straight onto the parent edit
 * panel's Background. The constructor binds the UserImage as DataContext, keeps a clone, shows
 * either the global or the panel's own background, then hooks the event handlers. The radio
 * buttons, colour picker and file browser write into the shared UserImage. Changes to MBackground
 * or MImageBrush are passed on as ImageChanged. A shared flag stops the radio handlers from firing
 * while the picker is resynced, and the global-background actions read from or write to
 * CommonData.GlobalConfigData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Animation;
using System.Windows.Media;
using DSP.Theme;
using DSP.Theme.Controls;
using System.Windows.Forms;
using DSP.User.Models;
using JALRENOR.View.Dialogs.User;

namespace DSP.View.Dialogs.User
{
    /// <summary>
    /// Interaction logic for us_backgroundProperty.xaml
    /// </summary>
    public partial class us_backgroundProperty : us_baseProperty
    {
        /// <summary>
        ///  颜色发生改变
        /// </summary>
        public event EventHandler<Protocol.NetEventArgs> ColorChanged;


        /// <summary>
        ///  图像改变
        /// </summary>
        public event EventHandler<Protocol.NetEventArgs> ImageChanged;


        /// <summary>
        /// The object being edited; every handler reads and writes this instance rather than the
        /// clone.
        /// </summary>
        UserImage mUserimage = null;

        /// <summary>
        /// 克隆副本，用于撤回操作
        /// </summary>
        UserImage mUserCloneImage = null;


        // 上级界面
        UserElement.us_editPannel mPannel;

        /// <summary>
        /// Holds a boxed bool. While it is false, the radio Checked handlers do nothing, so setting
        /// IsChecked from code does not rewrite BackgroundMode or the panel background.
        /// </summary>
        private object isInitFinished = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="userimage"></param>
        /// <param name="pannel"></param>
        public us_backgroundProperty(UserImage userimage, UserElement.us_editPannel pannel)
        {
            // initAdditional fills cbox_mode, so it must run after InitializeComponent has created
            // the controls.
            InitializeComponent();

            this.initAdditional();

            // mPannel must be assigned before init, because SetUsingGlobal writes
            // mPannel.Background.
            mPannel = pannel;
            mUserimage = userimage;
            mUserCloneImage = userimage.Clone() as UserImage;
     
            this.DataContext = userimage;

            init();

            bindEvents();
        }

        private void init() {
            SetUsingGlobal(mUserimage.UsingGlobalBackground);
        }

        public us_backgroundProperty()
        {
            // Builds only the XAML. mUserimage and mPannel stay null and no handlers are hooked,
            // while the other members assume both fields are set.
            InitializeComponent();
        }


        private void initAdditional()
        {
            // Maps each Stretch value to a label looked up by resource key. TryFindResource
            // returns null for a missing key, so ToString would then throw.
            Dictionary<Stretch, string> dict = new Dictionary<Stretch, string>();
            dict.Add(Stretch.None, this.TryFindResource("background_paintstyle_nostretch").ToString());
            dict.Add(Stretch.Fill, this.TryFindResource("background_paintstyle_stretchfill").ToString());
            dict.Add(Stretch.Uniform, this.TryFindResource("background_paintstyle_stretchuniform").ToString());
            dict.Add(Stretch.UniformToFill, this.TryFindResource("background_paintstyle_stretchtouniform").ToString());

            // With a dictionary as the source, each combo item is a KeyValuePair<Stretch, string>.
            cbox_mode.ItemsSource = dict;
        }


        private void bindEvents()
        {
            this.mUserimage.PropertyChanged += mUserimage_PropertyChanged;

            this.ColorPicker.ThemeApplied += ColorPicker_ThemeApplied;

            this.radio_background.Checked += radio_background_Checked;
            this.radio_pic.Checked += radio_pic_Checked;
        }


        /// <summary>
        /// Resyncs the radios and the picker from the model once the picker's theme is applied. The
        /// flag is cleared first, so the Checked events raised by setting IsChecked are ignored.
        /// </summary>
        void ColorPicker_ThemeApplied(object sender, EventArgs e)
        {
            lock (isInitFinished)
            {
                isInitFinished = false;

                if (this.mUserimage.BackgroundMode == 1) { this.radio_pic.IsChecked = true; }
                else { this.radio_background.IsChecked = true; }

                if (mUserimage.MBackground != null)
                {
                    // The cast throws InvalidCastException if MBackground holds any brush other
                    // than a SolidColorBrush.
                    this.ColorPicker.SelectedColor = ((SolidColorBrush)mUserimage.MBackground).Color;
                }

                isInitFinished = true;
            }
        }

        void radio_pic_Checked(object sender, RoutedEventArgs e)
        {
            if ((bool)isInitFinished)
            {
                mUserimage.BackgroundMode = 1;
                // Switches to image mode and shows the image brush at once. UsingGlobalBackground
                // is not checked here, unlike in the colour handler.
                mPannel.Background = this.mUserimage.MImageBrush;
            }
        }

        void radio_background_Checked(object sender, RoutedEventArgs e)
        {
            if ((bool)isInitFinished)
            {
                mUserimage.BackgroundMode = 0;
                mPannel.Background = mUserimage.MBackground;
            }
        }


        void mUserimage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two property names are forwarded. The sender is null and the edited model
            // travels in eObj.obj.
            if (e.PropertyName == "MBackground" || e.PropertyName == "MImageBrush")
            {
                if (ImageChanged != null)
                {
                    Protocol.NetEventArgs eObj = new Protocol.NetEventArgs();
                    eObj.obj = this.mUserimage;
                    ImageChanged(null, eObj);
                }
            }
        }

        private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            // The colour is always stored, but the panel shows it only in own-background colour
            // mode. For example, picking red while BackgroundMode is 1 saves red and leaves the
            // image on screen.
            this.mUserimage.MBackground = new SolidColorBrush(e.NewValue);

            if (!this.mUserimage.UsingGlobalBackground)
            {
                if (this.mUserimage.BackgroundMode == 0)
                {
                    mPannel.Background = this.mUserimage.MBackground;
                }
            }
        }


        /// <summary>
        /// 选择图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_browser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                // Only one file of these raster extensions can be picked.
                dialog.Filter = "支持的图像文件|*.png;*.jpg;*.jpeg;*.tif;*.bmp;";
                dialog.Multiselect = false;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.tbox_path.Text = dialog.FileName;


                    #region 加载图片

                    // 保存图片，并应用到当前界面上
                    mUserimage.ImageURL = dialog.FileName;
                    // Reads the whole file into a byte array. ImageURL is already set, so if
                    // opening or reading fails, the path changes while ImageData keeps the old
                    // bytes.
                    using (var fs = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        byte[] image = new byte[fs.Length];
                        fs.Read(image, 0, image.Length);
                        mUserimage.ImageData = image;

                        if (this.mUserimage.BackgroundMode == 1)
                        {
                            mPannel.Background = this.mUserimage.MImageBrush;
                        }
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or the file read is shown as an error message with
                // an OK button.
                Protocol.MessageEventArgs arg = new Protocol.MessageEventArgs();
                arg.msg = ex.Message;
                arg.buttonStyle = Protocol.EnumButtonStyle.OK;
                arg.messageType = Protocol.EnumMessageType.ERROR;

                Protocol.CommonMsgManager.MsgNotify(arg);
            }
        }


        private void tbox_path_TextChanged(object sender, TextChangedEventArgs e)
        {

        }


        private void us_baseProperty_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #region 使用全局属性设置

        private void cbox_applytoall_Checked(object sender, RoutedEventArgs e)
        {
            SetUsingGlobal(true);
        }

        /// <summary>
        /// true shows the global background according to its mode. false falls back to the
        /// UserImage in the panel's DataContext, not mUserimage, and leaves the background
        /// unchanged if the DataContext is not a UserImage.
        /// </summary>
        private void SetUsingGlobal(bool isUsing)
        {
            if (isUsing)
            {
                if (CommonData.GlobalConfigData.GlobalBackground.BackgroundMode == 1)
                {
                    mPannel.Background = CommonData.GlobalConfigData.GlobalBackground.MImageBrush;
                }
                else { mPannel.Background = CommonData.GlobalConfigData.GlobalBackground.MBackground; }
            }
            else
            {
                // Mode 1 uses the image brush; any other mode value uses the colour brush.
                UserImage imageTmp = mPannel.DataContext as UserImage;
                if (imageTmp != null)
                {
                    if (imageTmp.BackgroundMode == 1)
                    {
                        mPannel.Background = imageTmp.MImageBrush;
                    }
                    else { mPannel.Background = imageTmp.MBackground; }
                }
            }
        }

        private void cbox_applytoall_Unchecked(object sender, RoutedEventArgs e)
        {
            SetUsingGlobal(false);
        }



        private void btn_applyglobal_Click(object sender, RoutedEventArgs e)
        {
            // Copies colour, mode, image bytes and stretch into the global background. ImageURL is
            // not copied, so the global image comes only from ImageData.
            CommonData.GlobalConfigData.GlobalBackground.MBackground = this.mUserimage.MBackground;
            CommonData.GlobalConfigData.GlobalBackground.BackgroundMode = this.mUserimage.BackgroundMode;
            CommonData.GlobalConfigData.GlobalBackground.ImageData = this.mUserimage.ImageData;
            CommonData.GlobalConfigData.GlobalBackground.MStretch = this.mUserimage.MStretch;
            CommonData.GlobalConfigData.IsEnable = true;
            this.cbox_applytoall.IsChecked = true;

            // Notifies listeners after all fields and IsEnable are set, so they see a complete
            // global configuration.
            CommonData.NotifyGlobalConfigDataChanged();
        }

        #endregion
    }
}
