/*
 * Holds a UI element's appearance and address data in serializable form, and builds WPF types from
 * that data on every read. Colors are stored as strings: the Brush getters parse them through
 * ToBrush, and the Brush setters write back the brush's string, so a brush assigned from the view
 * ends up in the saved data. Each setter raises a change notice for its raw property and for the
 * derived property that depends on it. Clone and SetBaseData copy this data between instances:
 * Clone drops the view's subscribers, and SetBaseData raises a notice for each item.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Media;

namespace DSP.User.Models
{
    /// <summary>
    /// 用户界面元素数据的基类（标签、按钮、通道……）。
    /// 颜色只存成 #AARRGGBB 字符串（画刷不能序列化），画刷属性每次由字符串生成；
    /// 字体样式、粗细、圆角、边框粗细也由 IsItalic、IsBold、MCorner、MBorderSize 得出。
    /// 这样保存文件只有可序列化的字段，界面绑定的 WPF 类型都从它们算出来。
    /// </summary>
    [Serializable]
    public class UserBase : INotifyPropertyChanged
    {
        protected string title;
        private int fontSize = 12;
        private string foregroundStr = "#FFFFFFFF";
        /// <summary>
        /// The alpha byte 00 makes the default background fully transparent, while the foreground
        /// default on the line above is opaque white.
        /// </summary>
        private string backgroundStr = "#00FFFFFF";
        /// <summary>
        /// These fields start as null, so MBorderBrush and the three end brushes return null until
        /// they are set.
        /// </summary>
        private string borderBrushStr;
        private string end_foregroundStr;
        private string end_backgroundStr;
        private string end_borderBrushStr;
        private string mFontFamilyStr;
        private bool isBold;
        private bool isItalic;
        private bool isScale;
        private int mWidth;
        private int mHeight;
        private int mCorner;
        private int mBorderSize;
        private IPAddress ipAddr = IPAddress.Parse("0.0.0.0");

        public string Title
        {
            get { return title; }
            set { title = value; NotifyPropertyChanged("Title"); }
        }

        public int FontSize
        {
            get { return fontSize; }
            set { fontSize = value; NotifyPropertyChanged("FontSize"); }
        }

        #region 颜色
        public string ForegroundStr
        {
            get { return foregroundStr; }
            // Foreground is notified as well, because its getter rebuilds the brush from this
            // string.
            set { foregroundStr = value; NotifyPropertyChanged("ForegroundStr"); NotifyPropertyChanged("Foreground"); }
        }

        /// <summary>
        /// This property is virtual, and the Background getter reads through it instead of the
        /// field, so an override in a derived class also changes the brush.
        /// </summary>
        public virtual string BackgroundStr
        {
            get { return backgroundStr; }
            set { backgroundStr = value; NotifyPropertyChanged("BackgroundStr"); NotifyPropertyChanged("Background"); }
        }

        public string BorderBrushStr
        {
            get { return borderBrushStr; }
            set { borderBrushStr = value; NotifyPropertyChanged("BorderBrushStr"); NotifyPropertyChanged("MBorderBrush"); }
        }

        /// <summary>
        /// 画刷赋值时记下它的 #AARRGGBB 字符串；赋 null 时保留原来的字符串
        /// </summary>
        public Brush Foreground
        {
            get { return ToBrush(foregroundStr); }
            set { if (value != null) ForegroundStr = value.ToString(); }
        }

        public Brush Background
        {
            get { return ToBrush(BackgroundStr); }
            set { if (value != null) BackgroundStr = value.ToString(); }
        }

        public Brush MBorderBrush
        {
            get { return ToBrush(borderBrushStr); }
            set { if (value != null) BorderBrushStr = value.ToString(); }
        }

        /// <summary>
        /// 渐变的终止颜色
        /// </summary>
        public Brush End_Foreground
        {
            get { return ToBrush(end_foregroundStr); }
            // The end colors have no string property of their own, so the setter writes the field
            // and raises the notice itself.
            set { if (value != null) { end_foregroundStr = value.ToString(); NotifyPropertyChanged("End_Foreground"); } }
        }

        public Brush End_Background
        {
            get { return ToBrush(end_backgroundStr); }
            set { if (value != null) { end_backgroundStr = value.ToString(); NotifyPropertyChanged("End_Background"); } }
        }

        public Brush End_BorderBrush
        {
            get { return ToBrush(end_borderBrushStr); }
            set { if (value != null) { end_borderBrushStr = value.ToString(); NotifyPropertyChanged("End_BorderBrush"); } }
        }

        private static Brush ToBrush(string color)
        {
            // A null or empty string gives no brush. Otherwise each read builds a new
            // SolidColorBrush, so "#FF0000FF" gives opaque blue and two reads return different
            // instances.
            return string.IsNullOrEmpty(color) ? null : new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
        }
        #endregion

        #region 字体
        public string MFontFamilyStr
        {
            get { return mFontFamilyStr; }
            set { mFontFamilyStr = value; NotifyPropertyChanged("MFontFamilyStr"); NotifyPropertyChanged("MFontFamily"); }
        }

        public FontFamily MFontFamily
        {
            get { return string.IsNullOrEmpty(mFontFamilyStr) ? null : new FontFamily(mFontFamilyStr); }
            // Source holds the family name as it was given, such as "Arial". A null value keeps
            // the current name.
            set { if (value != null) MFontFamilyStr = value.Source; }
        }

        public bool IsBold
        {
            get { return isBold; }
            set { isBold = value; NotifyPropertyChanged("IsBold"); NotifyPropertyChanged("MFontWeight"); }
        }

        public bool IsItalic
        {
            get { return isItalic; }
            set { isItalic = value; NotifyPropertyChanged("IsItalic"); NotifyPropertyChanged("MFontstyle"); }
        }

        public FontWeight MFontWeight
        {
            get { return isBold ? FontWeights.Bold : FontWeights.Normal; }
            // Only exactly Bold counts, so SemiBold or Black sets IsBold to false and reads back
            // as Normal.
            set { IsBold = value == FontWeights.Bold; }
        }

        public FontStyle MFontstyle
        {
            get { return isItalic ? FontStyles.Italic : FontStyles.Normal; }
            // Oblique is stored as not italic and reads back as Normal.
            set { IsItalic = value == FontStyles.Italic; }
        }
        #endregion

        #region 尺寸、圆角、边框
        public int MWidth
        {
            get { return mWidth; }
            set { mWidth = value; NotifyPropertyChanged("MWidth"); }
        }

        public int MHeight
        {
            get { return mHeight; }
            set { mHeight = value; NotifyPropertyChanged("MHeight"); }
        }

        /// <summary>
        /// 是否等比缩放
        /// </summary>
        public bool IsScale
        {
            get { return isScale; }
            set { isScale = value; NotifyPropertyChanged("IsScale"); }
        }

        public int MCorner
        {
            get { return mCorner; }
            set { mCorner = value; NotifyPropertyChanged("MCorner"); NotifyPropertyChanged("MCornerRadius"); }
        }

        public CornerRadius MCornerRadius
        {
            get { return new CornerRadius(mCorner); }
            // Only the top-left radius is kept: assigning CornerRadius(4,8,8,4) stores 4, and the
            // getter then returns 4 on every corner.
            set { MCorner = (int)value.TopLeft; }
        }

        public int MBorderSize
        {
            get { return mBorderSize; }
            set { mBorderSize = value; NotifyPropertyChanged("MBorderSize"); NotifyPropertyChanged("MBorderThickness"); }
        }

        public Thickness MBorderThickness
        {
            // The thickness is uniform on all four sides, and there is no setter, so changes go
            // through MBorderSize.
            get { return new Thickness(mBorderSize); }
        }
        #endregion

        /// <summary>
        /// 元素控制的设备地址，未设置时为 0.0.0.0（不是任何设备）
        /// </summary>
        public IPAddress IPAddr
        {
            get { return ipAddr; }
            set { ipAddr = value; NotifyPropertyChanged("IPAddr"); }
        }

        /// <summary>
        /// 克隆，制造一个对象的副本：复制全部数据，界面的订阅不带过去
        /// </summary>
        public virtual object Clone()
        {
            // MemberwiseClone copies every field, including the event's delegate and the IPAddress
            // reference, which both objects then share until one of them is reassigned.
            UserBase ub = (UserBase)MemberwiseClone();
            // Without this line, the copy would report its changes to the original's subscribers.
            ub.PropertyChanged = null;
            return ub;
        }

        /// <summary>
        /// 将给定元素中基类的数据部分复制给本对象，逐项通知界面
        /// </summary>
        protected void SetBaseData(UserBase ub)
        {
            // Each assignment goes through the public setter, so every property raises its own
            // notice on this object.
            Title = ub.Title;
            FontSize = ub.FontSize;
            ForegroundStr = ub.ForegroundStr;
            BackgroundStr = ub.BackgroundStr;
            BorderBrushStr = ub.BorderBrushStr;
            // These fields are copied directly because the End_ setters take a Brush and ignore
            // null, which would lose a null end color. The notices that follow are raised by hand.
            end_foregroundStr = ub.end_foregroundStr;
            end_backgroundStr = ub.end_backgroundStr;
            end_borderBrushStr = ub.end_borderBrushStr;
            NotifyPropertyChanged("End_Foreground");
            NotifyPropertyChanged("End_Background");
            NotifyPropertyChanged("End_BorderBrush");
            MFontFamilyStr = ub.MFontFamilyStr;
            IsBold = ub.IsBold;
            IsItalic = ub.IsItalic;
            IsScale = ub.IsScale;
            MWidth = ub.MWidth;
            MHeight = ub.MHeight;
            MCorner = ub.MCorner;
            MBorderSize = ub.MBorderSize;
            // The address object is shared with ub, not copied.
            IPAddr = ub.IPAddr;
        }

        /// <summary>
        /// 界面的订阅者不进入序列化数据
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // When there are no subscribers, as after deserialization or Clone, the notice is
            // skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
