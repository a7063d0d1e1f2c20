/*
 * Models an image control that shows either a solid fill colour or a picture. Serializable forms
 * (a colour string and raw image bytes) sit next to WPF brushes that are not serialized.
 * BackgroundMode decides which source is live: BackgroundStr builds MBackground only in mode 0,
 * and ImageData builds MImageBrush and resizes the control only in mode 1, so the mode must be set
 * before the data. MStretch is pushed into any existing image brush, and Clone and SetData copy
 * values in an order that keeps these rules working.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DSP.Common;
using System.Windows;

namespace DSP.User.Models
{
    /// <summary>
    /// 图片控件
    /// </summary>
    [Serializable]
    public class UserImage : UserBase
    {
        /// <summary>
        /// Default stretch for the image brush; ImageData reads this field when it creates a new
        /// brush.
        /// </summary>
        private Stretch mstretch = Stretch.Fill;
        public Stretch MStretch
        {
            get { return mstretch; }
            set
            {
                mstretch = value;
                if (MImageBrush != null)
                {
                    MImageBrush.Stretch = value;
                }
                NotifyPropertyChanged("MStretch");
            }
        }

        /// <summary>
        /// Not notified and not re-applied when changed: switching modes later does not rebuild
        /// either brush, so set it before ImageData or BackgroundStr.
        /// </summary>
        private int backgroundMode = 0;   //0:填充背景 1:图片背景         
        public int BackgroundMode
        {
            get { return backgroundMode; }
            set { backgroundMode = value;}
        }

        private byte[] imageData;
        public byte[] ImageData
        {
            get { return imageData; }
            set
            {
                imageData = value;
                // Null or empty data, or any mode other than 1, only stores the bytes and leaves
                // the size and brush as they were.
                if (value != null && value.Length > 0 && BackgroundMode == 1)
                {
                    BitmapImage bimg = Lib.ByteArrayToBitmapImage(value);

                    // The current IsScale value is saved and switched off while the bitmap's pixel
                    // size is written to MWidth and MHeight, then restored; a 640×480 picture
                    // makes the control 640 by 480.
                    bool b = IsScale;
                    IsScale = false;
                    MWidth = (int)bimg.PixelWidth;
                    MHeight = (int)bimg.PixelHeight;
                    IsScale = b;
                    MImageBrush = new System.Windows.Media.ImageBrush(bimg) { Stretch = mstretch };
                }
            }
        }

        /// <summary>
        /// Brushes are not serialized; only the byte and string forms are written out.
        /// </summary>
        [NonSerialized]
        private System.Windows.Media.ImageBrush mimageBrush = null;
        public System.Windows.Media.ImageBrush MImageBrush
        {
            get { return mimageBrush; }
            set
            {
                mimageBrush = value;
                NotifyPropertyChanged("MImageBrush");
            }
        }

        [NonSerialized]
        private string imageUrl = null;
        public string ImageURL
        {
            get { return imageUrl; }
            set { imageUrl = value; NotifyPropertyChanged("ImageURL"); }
        }

        private Visibility defaultImageVisible = Visibility.Visible;
        public Visibility DefaultImageVisible 
        { 
            get => defaultImageVisible;
            set
            {
                defaultImageVisible = value;
                NotifyPropertyChanged("DefaultImageVisible");
            }
        }

        private bool usingGlobalBackground = false;
        public bool UsingGlobalBackground
        {
            set
            {
                usingGlobalBackground = value;
                NotifyPropertyChanged("UsingGlobalBackground");
            }
            get
            {
                return usingGlobalBackground;
            }
        }

        private string backgroundStr = null;
        public override string BackgroundStr
        {
            get { return backgroundStr; }
            set
            {
                if (backgroundStr != value)
                {
                    backgroundStr = value;
                    // A string that ColorConverter cannot parse throws here; in mode 1 the string
                    // is stored and notified but no brush is built.
                    if (!string.IsNullOrEmpty(value) && BackgroundMode == 0)
                    {
                        MBackground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(value));
                    }
                    NotifyPropertyChanged("BackgroundStr");
                }
            }
        }

        [NonSerialized]
        private System.Windows.Media.Brush mbackground = null;
        public System.Windows.Media.Brush MBackground
        {
            get { return mbackground; }
            set
            {
                mbackground = value;

                if (value != null)
                {
                    // Writes the field rather than BackgroundStr so the two setters do not call
                    // each other; a SolidColorBrush made from "Red" gives back "#FFFF0000".
                    backgroundStr = MBackground.ToString();
                }
                NotifyPropertyChanged("MBackground");
            }
        }

        /// <summary>
        /// 克隆，制造一个对象的副本
        /// </summary>
        public override object Clone()
        {
            UserImage ui = new UserImage();
            ui.MStretch = MStretch;
            // The brush and the byte array are reference types, so the clone holds the same
            // objects as the source.
            ui.MImageBrush = MImageBrush;
            // BackgroundMode and MStretch are set before ImageData so that in mode 1 its setter
            // rebuilds a brush with the right stretch, replacing the shared one.
            ui.BackgroundMode = BackgroundMode;
            ui.ImageData = ImageData;
            ui.ImageURL = ImageURL;
            ui.UsingGlobalBackground = UsingGlobalBackground;

            ui.IsScale = IsScale;
            ui.BackgroundStr = BackgroundStr;

            ui.DefaultImageVisible = DefaultImageVisible;
            // Width and height are copied last so they override the bitmap size ImageData may have
            // applied.
            ui.MWidth = MWidth;
            ui.MHeight = MHeight;
            ui.UsingGlobalBackground = UsingGlobalBackground;
            return ui;
        }

        /// <summary>
        /// Copies into an existing instance; here MStretch comes after ImageData, and its setter
        /// updates the stretch of the freshly built brush.
        /// </summary>
        public void SetData(UserImage userimage)  // 将给定的ui中的数据部分复制给本对象
        {
            this.IsScale = userimage.IsScale;
            this.MImageBrush = userimage.MImageBrush;
            this.BackgroundMode = userimage.BackgroundMode;
            this.ImageData = userimage.ImageData;
            this.ImageURL = userimage.ImageURL;
            this.UsingGlobalBackground = userimage.UsingGlobalBackground;
            this.MStretch = userimage.MStretch;

            this.DefaultImageVisible = userimage.DefaultImageVisible;
            this.BackgroundStr = userimage.BackgroundStr;
            this.MWidth = userimage.MWidth;
            this.MHeight = userimage.MHeight;
            this.UsingGlobalBackground = userimage.UsingGlobalBackground;
        }
    }
}
