/*
 * Level meter model on a channel that adds a mark toggle, a mark side, and low and high alarm
 * flags with their thresholds. Mark settings notify only on change, while the alarm flags and
 * thresholds notify on every assignment. Clone builds a new meter and copies styling, size,
 * channel fields and these settings through their setters.
 */
using System;
using DSP.Models;
using System.Windows;

namespace DSP.User.Models
{
    //电平控件
    [Serializable]
    public class UserLevel : UserChan
    {
        private bool isShowMark;
        [Compile]
        public bool IsShowMark
        {
            get => isShowMark;
            set
            {
                if (isShowMark != value)
                {
                    isShowMark = value;
                    NotifyPropertyChanged("IsShowMark");
                }
            }
        }
        /// <summary>
        /// Default thresholds are -95 for the low alarm and 0 for the high alarm; no ordering
        /// between the two is enforced here.
        /// </summary>
        private double alarmLowValue = -95;
        private bool alarmLow;
        /// <summary>
        /// Stores the flag and always notifies, even when the value is unchanged.
        /// </summary>
        public bool AlarmLow
        {
            get { return alarmLow; }
            set
            {
                alarmLow = value;
                NotifyPropertyChanged("AlarmLow");
            }
        }

        private double alarmHighValue = 0;
        private bool alarmHigh;
        public bool AlarmHigh
        {
            get { return alarmHigh; }
            set
            {
                alarmHigh = value;
                NotifyPropertyChanged("AlarmHigh");
            }
        }

        public double AlarmLowValue
        {
            get { return alarmLowValue; }
            set { alarmLowValue = value; NotifyPropertyChanged("AlarmLowValue"); }
        }
        public double AlarmHighValue
        {
            get { return alarmHighValue; }
            set { alarmHighValue = value; NotifyPropertyChanged("AlarmHighValue"); }
        }

        private HorizontalAlignment markAlignment;
        /// <summary>
        /// 电平控件标记的位置：左侧还是右侧
        /// </summary>
        [Compile]
        public HorizontalAlignment MarkAlignment
        {
            set
            {
                if (markAlignment != value)
                {
                    markAlignment = value;
                    NotifyPropertyChanged("MarkAlignment");
                }
            }
            get
            { return markAlignment; }
        }

        /// <summary>
        /// Channel fields (IPAddr, InputType, ChanIndex, ChanName) are copied so the clone carries
        /// the same channel identity as the source.
        /// </summary>
        public override object Clone()
        {
            UserLevel ul = new UserLevel();
            ul.Title = this.Title;
            ul.FontSize = this.FontSize;

            ul.Foreground = this.Foreground;
            ul.MFontFamily = this.MFontFamily;

            ul.MFontstyle = this.MFontstyle;
            ul.MFontWeight = this.MFontWeight;
            ul.MCornerRadius = this.MCornerRadius;
            // Alarm flags and thresholds can be copied in any order because none of these setters
            // reads another.
            ul.AlarmLow = this.AlarmLow;
            ul.AlarmHigh = this.AlarmHigh;
            ul.AlarmHighValue = this.AlarmHighValue;
            ul.AlarmLowValue = this.AlarmLowValue;
            ul.MCorner = this.MCorner;
            ul.IsItalic = this.IsItalic;

            ul.Background = this.Background;
            ul.BackgroundStr = this.BackgroundStr;
            ul.ForegroundStr = this.ForegroundStr;
            ul.MFontFamilyStr = this.MFontFamilyStr;
            ul.End_Background = this.End_Background;
            ul.End_Foreground = this.End_Foreground;
            ul.MWidth = this.MWidth;
            ul.MHeight = this.MHeight;

            ul.IPAddr = this.IPAddr;
            ul.InputType = this.InputType;
            ul.ChanIndex = this.ChanIndex;
            ul.ChanName = this.ChanName;
            ul.IsShowMark = this.IsShowMark;
            ul.MarkAlignment = this.MarkAlignment;
            return ul;
        }
    }
}
