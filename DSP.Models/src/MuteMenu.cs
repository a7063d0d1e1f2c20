/*
 * Holds a mute menu item: the captions shown for its on and off states, a button type that
 * defaults to INPUT, and the MUTE menu type set in the constructor. Copy combines base Clone data
 * with these three fields.
 */
using System;
using System.Windows;

namespace DSP.Models
{
    [Serializable]
    public class MuteMenu : PannelMenu
    {
        /// <summary>
        /// The default captions are read from the application resources common_on and common_off at
        /// construction, so building one needs Application.Current. If a key is missing,
        /// TryFindResource returns null and the ToString call throws.
        /// </summary>
        private string onText = Application.Current.TryFindResource("common_on").ToString();
        /// <summary>
        /// on时显示的文本
        /// </summary>
        public string OnText
        {
            get { return onText; }
            set { if (onText != value) { onText = value; NotifyPropertyChanged("OnText"); } }
        }
        private string offText = Application.Current.TryFindResource("common_off").ToString();
        /// <summary>
        /// off时显示的文本
        /// </summary>
        public string OffText
        {
            get { return offText; }
            set { if (offText != value) { offText = value; NotifyPropertyChanged("OffText"); } }
        }
        /// <summary>
        /// 按钮类型
        /// </summary>
        public EnumButtonType ButtonType = EnumButtonType.INPUT;
        public MuteMenu()
            : base()
        {
            MenuType = EnumMenuType.MUTE;
        }

        public MuteMenu Copy()
        {
            PannelMenu menu = this.Clone();
            MuteMenu copy = new MuteMenu();
            copy.Name = menu.Name;
            copy.valueInfo = menu.valueInfo;
            copy.DisplayValue = menu.DisplayValue;

            // Copying the captions keeps any text changed after construction, rather than the
            // resource defaults the new instance started with.
            copy.OnText = this.OnText;
            copy.OffText = this.OffText;
            copy.ButtonType = this.ButtonType;
            return copy;
        }
    }
}
