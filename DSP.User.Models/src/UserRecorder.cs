/*
 * Recorder control model with no fields of its own; Clone creates a new instance and copies size,
 * corner, title, the foreground and background colour strings and the border settings.
 */
using System;

namespace DSP.User.Models
{
    /// <summary>
    /// 录音控件
    /// </summary>
    [Serializable]
    public class UserRecorder : UserBase
    {
        public override object Clone()
        {
            UserRecorder userPaly = new UserRecorder();
            userPaly.MWidth = this.MWidth;
            userPaly.MHeight = this.MHeight;
            userPaly.MCorner = this.MCorner;
            userPaly.Title = this.Title;

            userPaly.ForegroundStr = this.ForegroundStr;
            userPaly.BackgroundStr = this.BackgroundStr;

            userPaly.BorderBrushStr = this.BorderBrushStr;
            userPaly.MBorderSize = this.MBorderSize;
            return userPaly;
        }
    }
}
