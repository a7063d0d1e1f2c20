/*
 * Serializable text box channel model that clones itself by copying inherited settings, plus an
 * alignment enumeration.
 */
using System;
using System.Windows;

namespace DSP.User.Models
{
	[Serializable()]
	public class UserTextBox : UserChan
	{
		public override object Clone()
		{
			// Copies each listed inherited value into a new instance; title is set through the
			// field, and members not named here keep their defaults.
			return new UserTextBox
			{
				title = base.Title,
				FontSize = base.FontSize,
				Foreground = base.Foreground,
				MHeight = base.MHeight,
				MWidth = base.MWidth,
				MFontFamily = base.MFontFamily,
				MFontstyle = base.MFontstyle,
				MFontWeight = base.MFontWeight,
				MCornerRadius = base.MCornerRadius,
				MCorner = base.MCorner,
				IsItalic = base.IsItalic,
				IsBold = base.IsBold,
				Background = base.Background,
				BackgroundStr = base.BackgroundStr,
				ForegroundStr = base.ForegroundStr,
				MFontFamilyStr = base.MFontFamilyStr,
				End_Background = base.End_Background,
				End_Foreground = base.End_Foreground,
				IPAddr = base.IPAddr,
				InputType = base.InputType,
				ChanIndex = base.ChanIndex,
				ChanName = base.ChanName,
				MBorderSize = base.MBorderSize
			};
		}
	}

	public enum AlignType
	{
		LEFT,
		TOP,
		/// <summary>
		/// Explicit 2 equals the implicit value, so BOTTOM is 3 and VINTERVAL 7.
		/// </summary>
		RIGHT = 2,
		BOTTOM,
		HAVERAGE,
		VAVERAGE,
		HINTERVAL,
		VINTERVAL
	}
}
