/*
 * Volume slider model on a channel with no fields of its own. Clone builds a new slider and copies
 * text styling, size, corners, the background and foreground settings with their string forms, and
 * the channel fields IPAddr, InputType, ChanIndex and ChanName through their setters.
 */
using System;
using DSP.Models;
using System.Windows;

namespace DSP.User.Models
{
    //音量控制滑动条。
    [Serializable]
    public class UserSlider : UserChan
    {
        public override object Clone()
        {
            UserSlider us = new UserSlider();
            us.Title = this.Title;
            us.FontSize = this.FontSize;

            us.Foreground = this.Foreground;
            us.MHeight = this.MHeight;
            us.MWidth = this.MWidth;

            us.MFontFamily = this.MFontFamily;
            us.MFontstyle = this.MFontstyle;
            us.MFontWeight = this.MFontWeight;
            us.MCornerRadius = this.MCornerRadius;
            us.MCorner = this.MCorner;
            us.IsItalic = this.IsItalic;
            us.IsBold = this.IsBold;

            us.Background = this.Background;
            us.BackgroundStr = this.BackgroundStr;
            us.ForegroundStr = this.ForegroundStr;
            us.MFontFamilyStr = this.MFontFamilyStr;
            us.End_Background = this.End_Background;
            us.End_Foreground = this.End_Foreground;

            us.IPAddr = this.IPAddr;
            us.InputType = this.InputType;
            us.ChanIndex = this.ChanIndex;
            us.ChanName = this.ChanName;
            return us;
        }
    }
}
