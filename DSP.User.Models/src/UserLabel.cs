/*
 * Label control model that adds horizontal and vertical content alignment to the shared UserBase
 * properties and can be cloned or overwritten from another label. Both alignment setters raise a
 * change notification only when the value really changes.
 */
using System;
using System.Windows;
using DSP.Models;

namespace DSP.User.Models
{
    //标签
    [Serializable]
    public class UserLabel : UserBase
    {
        private HorizontalAlignment contentHAlignment;
        [Compile]
        public HorizontalAlignment ContentHAlignment 
        {
            set
            {
                // Skipping equal values avoids redundant notifications to bound views; the
                // vertical alignment setter follows the same rule.
                if (contentHAlignment != value)
                {
                    contentHAlignment = value;
                    NotifyPropertyChanged("ContentHAlignment");
                }
            }
            get
            { return contentHAlignment; }
        }

        private VerticalAlignment contentVAlignment;
        [Compile]
        public VerticalAlignment ContentVAlignment
        {
            set
            {
                if (contentVAlignment != value)
                {
                    contentVAlignment = value;
                    NotifyPropertyChanged("ContentVAlignment");
                }
            }
            get
            { return contentVAlignment; }
        }

        /// <summary>
        /// 克隆，制造一个对象的副本
        /// </summary>
        public override object Clone()
        {
            // Builds a new label and copies each styling and layout property through its setter,
            // so the copy raises its own notifications; any reference-type values are shared with
            // the source.
            UserLabel uslabel = new UserLabel();
            uslabel.Title = this.Title;
            uslabel.FontSize = this.FontSize;
            uslabel.Foreground = this.Foreground;
            uslabel.MHeight = this.MHeight;
            uslabel.MWidth = this.MWidth;
            uslabel.MFontFamily = this.MFontFamily;
            uslabel.MFontstyle = this.MFontstyle;
            uslabel.MFontWeight = this.MFontWeight;
            uslabel.MCornerRadius = this.MCornerRadius;
            uslabel.MCorner = this.MCorner;
            uslabel.IsItalic = this.IsItalic;
            uslabel.IsBold = this.IsBold;
            uslabel.ContentHAlignment = this.ContentHAlignment;
            uslabel.ContentVAlignment = this.ContentVAlignment;
            uslabel.Background = this.Background;
            uslabel.BackgroundStr = this.BackgroundStr;
            uslabel.ForegroundStr = this.ForegroundStr;
            uslabel.MFontFamilyStr = this.MFontFamilyStr;
            uslabel.End_Background = this.End_Background;
            uslabel.End_Foreground = this.End_Foreground;
            uslabel.MBorderSize = this.MBorderSize;
            uslabel.MBorderBrush = this.MBorderBrush;
            uslabel.BorderBrushStr = this.BorderBrushStr;
            return uslabel;
        }

        /// <summary>
        /// Overwrites this label in place with another label's values; unlike Clone it does not
        /// assign Foreground, End_Background, End_Foreground or BorderBrushStr, so those keep their
        /// current values.
        /// </summary>
        public void SetData(UserLabel uslabel)  // 将给定的ui中的数据部分复制给本对象
        {
            Title = uslabel.Title;
            FontSize = uslabel.FontSize;
            MHeight = uslabel.MHeight;
            MWidth = uslabel.MWidth;
            MFontFamily = uslabel.MFontFamily;
            MFontstyle = uslabel.MFontstyle;
            MFontWeight = uslabel.MFontWeight;
            MCornerRadius = uslabel.MCornerRadius;
            MCorner = uslabel.MCorner;
            IsItalic = uslabel.IsItalic;
            IsBold = uslabel.IsBold;
            ContentHAlignment = uslabel.ContentHAlignment;
            ContentVAlignment = uslabel.ContentVAlignment;
            Background = uslabel.Background;
            BackgroundStr = uslabel.BackgroundStr;
            ForegroundStr = uslabel.ForegroundStr;
            MFontFamilyStr = uslabel.MFontFamilyStr;
            MBorderSize = uslabel.MBorderSize;
            MBorderBrush = uslabel.MBorderBrush;
        }
    }
}
