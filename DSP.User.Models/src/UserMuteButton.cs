/*
 * Mute button model on a channel that keeps a checked state plus two checked-state foreground
 * brushes. Each brush is paired with a colour string, so the colour survives serialization while
 * the brush does not. Setting a brush records its string form, and setting a non-empty string
 * parses it into a new SolidColorBrush, so either side can restore the other. Clone builds a new
 * button and copies styling, border, channel fields, the checked brushes and the checked state.
 */
using System;
using DSP.Models;

namespace DSP.User.Models
{
    /// <summary>
    ///  静音按钮
    /// </summary>
    [Serializable]
    public class UserMuteButton : UserChan
    {
        private bool isChecked = false;

        /// <summary>
        /// Brushes are excluded from serialization; the string fields below keep their colours.
        /// </summary>
        [NonSerialized]
        private System.Windows.Media.Brush checkedForeground;
        [NonSerialized]
        private System.Windows.Media.Brush end_checkedForeground;

        private string checkedForgroundStr;
        private string end_checkedForgroundStr;

        public System.Windows.Media.Brush CheckedForeground
        {
            set
            {
                checkedForeground = value;
                // A null brush clears the brush but keeps the previous string, so the string can
                // still rebuild a colour later.
                if (value != null)
                {
                    checkedForgroundStr = value.ToString();
                }
                NotifyPropertyChanged("CheckedForeground");
            }
            get
            {
                return checkedForeground;
            }
        }

        [Compile]
        public System.Windows.Media.Brush End_CheckedForeground
        {
            set
            {
                end_checkedForeground = value;
                if (value != null)
                {
                    end_checkedForgroundStr = value.ToString();
                }
                NotifyPropertyChanged("End_CheckedForeground");
            }
            get
            {
                return end_checkedForeground;
            }
        }

        public string CheckedForgroundStr
        {
            set
            {
                // A null or empty string is stored without touching the brush; an unparsable
                // colour throws from ColorConverter before the string is stored.
                if (!string.IsNullOrEmpty(value))
                {
                    // Writes the field instead of the property, so only the brush notification is
                    // raised; none is raised for the string itself.
                    checkedForeground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(value));
                    NotifyPropertyChanged("CheckedForeground");
                }
                checkedForgroundStr = value;
            }
            get
            {
                return checkedForgroundStr;
            }
        }

        public string End_CheckedForgroundStr
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    end_checkedForeground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(value));
                    NotifyPropertyChanged("End_CheckedForeground");
                }
                end_checkedForgroundStr = value;
            }
            get
            {
                return end_checkedForgroundStr;
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            // Always notifies, even when the value is unchanged.
            get { return isChecked; }
            set
            {
                isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 克隆，制造一个对象的副本
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            UserMuteButton uct = new UserMuteButton();
            // Writes the title field directly, so this copy goes past the Title property setter.
            uct.title = this.Title;
            uct.FontSize = this.FontSize;


            uct.Foreground = this.Foreground;
            uct.MHeight = this.MHeight;
            uct.MWidth = this.MWidth;

            uct.MFontFamily = this.MFontFamily;
            uct.MFontstyle = this.MFontstyle;
            uct.MFontWeight = this.MFontWeight;
            uct.MCornerRadius = this.MCornerRadius;
            uct.MCorner = this.MCorner;
            uct.IsItalic = this.IsItalic;
            uct.IsBold = this.IsBold;

            uct.Background = this.Background;
            uct.BackgroundStr = this.BackgroundStr;
            uct.ForegroundStr = this.ForegroundStr;
            uct.MFontFamilyStr = this.MFontFamilyStr;
            uct.End_Background = this.End_Background;
            uct.End_Foreground = this.End_Foreground;

            uct.MCorner = this.MCorner;
            uct.BorderBrushStr = this.BorderBrushStr;
            uct.MBorderSize = this.MBorderSize;

            uct.IPAddr = this.IPAddr;
            uct.InputType = this.InputType;
            uct.ChanIndex = this.ChanIndex;
            uct.ChanName = this.ChanName;

            // The checked brushes are copied through their setters, which also fill the string forms.
            uct.CheckedForeground = this.CheckedForeground;
            uct.End_CheckedForeground = this.End_CheckedForeground;
            uct.IsChecked = this.IsChecked;
            return uct;
        }
    }
}
