/*
 * Property panel for a mute button. It edits four brushes (border, foreground, background, checked
 * foreground), an input/output type, a channel index and an IP address. The constructor stores the
 * button, then fills the color list and the two combo boxes; the first Loaded event then binds the
 * button and the view model. When an entry is picked in the list, its brush is loaded into the
 * color picker. Picker changes are written back to the matching brush on the button. Changes from
 * the picker's last-selected-color event go to the End_ properties instead of the live ones.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Net;
using System.ComponentModel;

using DSP.ViewModels;
using DSP.Models;
using DSP.User.Models;
using DSP.Common;
using DSP.Protocol;
using ColorPicker;
using JALRENOR.View.Dialogs.User;

namespace DSP.View.Dialogs.User
{
    /// <summary>
    /// us_muteButtonProperty.xaml 的交互逻辑
    /// </summary>
    public partial class us_muteButtonProperty : us_baseProperty
    {
        #region 私有变量
        /// <summary>
        /// Holds the four ColorItems in a fixed order: 0 border, 1 foreground, 2 background, 3
        /// checked foreground. BindData indexes them by that order.
        /// </summary>
        private LabelPropertyViewModel vm = new LabelPropertyViewModel();
        
        /// <summary>
        /// The button being edited; BindData replaces it when given another UserMuteButton.
        /// </summary>
        private UserMuteButton mData;
        /// <summary>
        /// Keeps the Loaded handler from rebinding, because Loaded can fire again when the control
        /// re-enters the visual tree.
        /// </summary>
        bool bLoaded = false;
        /// <summary>
        /// True while list_SelectionChanged pushes an item's color into the picker, so
        /// SelectedColorChangeAction ignores those picker events and does not write the value back
        /// to the button.
        /// </summary>
        bool bUpdatingPicker = false;
        #endregion

        #region 私有方法
        /// <summary>
        /// Validates the trimmed text. On failure it shows a localized error popup, then focuses
        /// and selects the box so the user can retype, and returns false.
        /// </summary>
        private bool CheckIP()
        {
            if (!Lib.IsValidIP(tBox_ip.Text.Trim()))
            {
                DSP.Theme.Controls.Dialogs.PopupWindow pw = new DSP.Theme.Controls.Dialogs.PopupWindow();
                string msg = this.TryFindResource("PLEASEENTERA").ToString();
                pw.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.ERROR);

                tBox_ip.Focus();
                tBox_ip.SelectAll();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Relays the button's property changes through the base class notification.
        /// </summary>
        private void p_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(sender, e);
        }
        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="us">数据</param>
        public us_muteButtonProperty(UserMuteButton us)
        {
            InitializeComponent();
            // Must be set before CreateListBoxItemSource, which reads the button's brushes, so a
            // null argument would fail there.
            mData = us;
            CreateListBoxItemSource();
        }

        #region 基类方法
        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="data">数据</param>
        public override void BindData(object data)
        {
            UserMuteButton mdata = data as UserMuteButton;
            if (mdata != null)
            {
                mData = mdata;

                this.DataContext = mdata;
                list.DataContext = vm;

                // Refreshes the items built in the constructor with the newly bound button's
                // brushes, using the fixed index order.
                vm.ColorList[0].SelectedColor = mdata.MBorderBrush;
                vm.ColorList[1].SelectedColor = mdata.Foreground;
                vm.ColorList[2].SelectedColor = mdata.Background;
                vm.ColorList[3].SelectedColor = mdata.CheckedForeground;

                // Removing before adding keeps repeated BindData calls on the same object from
                // attaching the handler twice.
                mdata.PropertyChanged -= new PropertyChangedEventHandler(p_PropertyChanged);
                mdata.PropertyChanged += new PropertyChangedEventHandler(p_PropertyChanged);
            }

            base.BindData(data);
        }
        #endregion


        private void us_baseProperty_Loaded(object sender, RoutedEventArgs e)
        {
            if (!bLoaded)
            {
                BindData(mData);
            }
            bLoaded = true;
        }

        #region 创建数据源

        private void CreateListBoxItemSource()
        {
            ColorItem color = new ColorItem();
            color.Title = this.TryFindResource("BORDERBRUSH").ToString();
            color.SelectedColor = mData.MBorderBrush;
            color.BrushType = Enum_BrushType.BORDERBRUSH;
            vm.ColorList.Add(color);

            color = new ColorItem();
            color.Title = this.TryFindResource("FOREGROUND").ToString();
            color.SelectedColor = mData.Foreground;
            color.BrushType = Enum_BrushType.FOREGROUND;
            vm.ColorList.Add(color);

            color = new ColorItem();
            color.Title = this.TryFindResource("BACKGROUND").ToString();
            color.SelectedColor = mData.Background;
            color.BrushType = Enum_BrushType.BACKGROUND;
            vm.ColorList.Add(color);

            color = new ColorItem();
            color.Title = this.TryFindResource("CHECKEDFONTFOREGROUD").ToString();
            color.SelectedColor = mData.CheckedForeground;
            color.BrushType = Enum_BrushType.CHECKEDFOREGROUND;
            vm.ColorList.Add(color);

            // Starts the list on the border brush entry.
            list.SelectedIndex = 0;


            // Keys are the enum values; the displayed text comes from localized resources.
            Dictionary<EnumInputType, string> intputType = new Dictionary<EnumInputType, string>();
            intputType.Add(EnumInputType.INPUT, this.TryFindResource("INPUT").ToString());
            intputType.Add(EnumInputType.OUTPUT, this.TryFindResource("OUTPUT").ToString());
            cBox_inputType.ItemsSource = intputType;

            Dictionary<int, string> chanIndex = new Dictionary<int, string>();
            // Keys 0 to 63 are shown one-based, e.g. key 0 displays as "1" and key 63 as "64".
            for (int i = 0; i < 64; i++)
            {
                chanIndex.Add(i, (i + 1).ToString());
            }
            cBox_chanindex.ItemsSource = chanIndex;
        }

        #endregion


        private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            SelectedColorChangeAction(e, false);
        }

        private void colorPicker_LastSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            SelectedColorChangeAction(e, true);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorItem item = list.SelectedItem as ColorItem;
            if (item != null)
            {
                bUpdatingPicker = true;
                // An item with no brush is shown in the picker as Transparent.
                if (item.SelectedColor == null)
                {
                    colorPicker.SelectedColor = Colors.Transparent;
                }
                else
                {
                    colorPicker.SelectedColor = (item.SelectedColor as SolidColorBrush).Color;
                }
                bUpdatingPicker = false;

                // Selecting the checked-foreground entry sets the button to checked so its checked
                // colors can be edited; any other entry clears it.
                switch (item.BrushType)
                {
                    case Enum_BrushType.CHECKEDFOREGROUND:
                        mData.IsChecked = true;
                        break;
                    default:
                        mData.IsChecked = false;
                        break;
                }
            }
        }

        /// <summary>
        /// The isLastSelectedColorChanged flag picks the target: true writes to the End_ property,
        /// false writes to the live brush of the selected item's type.
        /// </summary>
        private void SelectedColorChangeAction(RoutedPropertyChangedEventArgs<Color> e, bool isLastSelectedColorChanged)
        {
            if (bUpdatingPicker) return;
            ColorItem item = list.SelectedItem as ColorItem;
            if (item != null)
            {
                SolidColorBrush brush = new SolidColorBrush(e.NewValue);
                // When the item has no brush yet, the picker showed Transparent, so a pick would
                // usually keep alpha 0. Alpha is forced to 255 and the picker is corrected to
                // match. For example, picking R=200,G=0,B=0 with A=0 stores opaque red.
                if (item.SelectedColor == null)
                {
                    brush = new SolidColorBrush(Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B));
                    colorPicker.SelectedColor = Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B);
                }
                item.SelectedColor = brush;

                switch (item.BrushType)
                {
                    case Enum_BrushType.FOREGROUND:
                        if (isLastSelectedColorChanged)
                        {
                            mData.End_Foreground = item.SelectedColor;
                        }
                        else
                        {
                            mData.Foreground = item.SelectedColor;
                        }
                        break;
                    case Enum_BrushType.CHECKEDFOREGROUND:
                        if (isLastSelectedColorChanged)
                        {
                            mData.End_CheckedForeground = item.SelectedColor;
                        }
                        else
                        {
                            mData.CheckedForeground = item.SelectedColor;
                        }
                        break;
                    case Enum_BrushType.BORDERBRUSH:
                        if (isLastSelectedColorChanged)
                        {
                            mData.End_BorderBrush = item.SelectedColor;
                        }
                        else
                        {
                            mData.MBorderBrush = item.SelectedColor;
                        }
                        break;
                    case Enum_BrushType.BACKGROUND:
                        if (isLastSelectedColorChanged)
                        {
                            mData.End_Background = item.SelectedColor;
                        }
                        else
                        {
                            mData.Background = item.SelectedColor;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Enter commits the IP text without leaving the box.
        /// </summary>
        private void tBox_ip_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                OnChangeIP();
            }
        }

        private void OnChangeIP()
        {
            if (CheckIP())
            {
                mData.IPAddr = IPAddress.Parse(tBox_ip.Text.Trim());
            }
            else
            {
                tBox_ip.Text = "0.0.0.0";
            }
        }

        /// <summary>
        /// Leaving the box also commits the IP, so pressing Enter and then moving focus validates
        /// the text twice.
        /// </summary>
        private void tBox_ip_LostFocus(object sender, RoutedEventArgs e)
        {
            OnChangeIP();
        }
    }
}
