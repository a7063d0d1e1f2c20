/*
 * Edits a UserLabel's font, alignment and two colours in place, bound to the live label, with a
 * Clone() snapshot taken first for rollback. A LabelPropertyViewModel holds a Foreground and a
 * Background ColorItem. Choosing an item pushes its brush into the colour picker. Picker changes
 * are written back to that item and to the label. The mUpdatingPicker flag keeps the programmatic
 * push from echoing back. Cancel, and any close without DialogResult true, hand the snapshot to
 * SetData.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DSP.User.Models;
using DSP.ViewModels;
using DSP.Models;
using ColorPicker;
using DSP.Protocol;

namespace DSP.View.Dialogs
{
    // ============================================================
    // wnd_labelProperty
    //
    // Label 속성 대화상자
    //
    // - 외부(LabelPropertyViewModel) - Label 속성 대화상자 
    // - Label의 Font, 정렬, 색상 등 관리
    //
    // ============================================================
    public partial class wnd_labelProperty : DSP.Theme.Controls.Dialogs.ChildWindow
    {
        /// <summary>
        /// Owns the colour list shown in the list control and a reference to the edited label.
        /// </summary>
        private LabelPropertyViewModel mViewModel = new LabelPropertyViewModel();
        /// <summary>
        /// True while list_SelectionChanged pushes the item's colour into the picker.
        /// </summary>
        private bool mUpdatingPicker = false;
        /// <summary>
        /// Live label being edited; handler parameters named sender shadow it, hence this.sender
        /// throughout.
        /// </summary>
        private UserLabel sender = null;
        private UserLabel origin = null;

        /// <summary>
        /// origin must be cloned before anything edits the label. initColorList reads sender's
        /// brushes, so it must run after sender is assigned.
        /// </summary>
        public wnd_labelProperty(UserLabel uslabel)
        {
            InitializeComponent();

            sender = uslabel;
            origin = (UserLabel)uslabel.Clone();

            loadFontList();
            initColorList();
            setDataContext(sender);
        }

        #region Function
        // 대화상자에 바인딩 적용
        private void setDataContext(UserLabel c)
        {
            this.DataContext = c;
            this.list.DataContext = this.mViewModel;
            // The window binds to the label itself while the list binds to the view model, which
            // also receives the label.
            this.mViewModel.MUserLabel = c;
        }

        // 창이 열릴때 ui에 라벨의 정렬 상태 표시
        private void wnd_labelProperty_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.sender == null) return;

            // Only Left, Center and Right have buttons; any other value, such as Stretch, leaves
            // all three unchecked.
            switch (this.sender.ContentHAlignment)
            {
                case HorizontalAlignment.Left:
                    this.btn_hleft.IsChecked = true;
                    break;
                case HorizontalAlignment.Center:
                    this.btn_hcenter.IsChecked = true;
                    break;
                case HorizontalAlignment.Right:
                    this.btn_hright.IsChecked = true;
                    break;
            }

            // The vertical buttons are named left/center/right but map to Top/Center/Bottom.
            switch (this.sender.ContentVAlignment)
            {
                case VerticalAlignment.Top:
                    this.btn_vleft.IsChecked = true;
                    break;
                case VerticalAlignment.Center:
                    this.btn_vcenter.IsChecked = true;
                    break;
                case VerticalAlignment.Bottom:
                    this.btn_vright.IsChecked = true;
                    break;
            }

        }

        /// <summary>
        /// Builds two entries in a fixed order, Foreground at index 0 and Background at index 1. It
        /// then selects index 0 so the picker opens on the foreground colour.
        /// </summary>
        private void initColorList()
        {
            ColorItem item = new ColorItem();
            item.Title = "Foreground";
            item.SelectedColor = sender.Foreground;
            item.BrushType = Enum_BrushType.FOREGROUND;

            this.mViewModel.ColorList.Add(item);

            item = new ColorItem();
            item.Title = "Background";
            item.SelectedColor = sender.Background;
            item.BrushType = Enum_BrushType.BACKGROUND;

            this.mViewModel.ColorList.Add(item);

            this.list.SelectedIndex = 0;
        }

        private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            // Skips changes caused by list_SelectionChanged setting the picker; otherwise merely
            // switching items would rewrite a brush.
            if (mUpdatingPicker) return;
            ColorItem item = this.list.SelectedItem as ColorItem;
            if(item != null)
            {
                System.Windows.Media.Brush b = new SolidColorBrush(e.NewValue);
                // A null brush was shown as Transparent (alpha 0), so a picked colour could keep
                // alpha 0. It is forced opaque: (A0,R255,G0,B0) becomes (A255,R255,G0,B0), and the
                // picker is updated to match.
                if(item.SelectedColor == null)
                {
                    b = new SolidColorBrush(Color.FromArgb(255, e.NewValue.R, e.NewValue.G,e.NewValue.B));
                    this.colorPicker.SelectedColor = Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B);
                }
                item.SelectedColor = b;
                

                // Writes the new brush to whichever label property the selected item stands for.
                switch (item.BrushType)
                {
                    case Enum_BrushType.BACKGROUND:
                        this.sender.Background = item.SelectedColor;
                        break;
                    case Enum_BrushType.FOREGROUND:
                        this.sender.Foreground = item.SelectedColor;
                        break;
                }
            }
        }

        // 속성 선택이 바뀔때마다 컬러픽커에 해당 색상 표시
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorItem item = this.list.SelectedItem as ColorItem;
            if(item != null)
            {
                mUpdatingPicker = true;
                try
                {
                    // A label with no brush is shown as Transparent; otherwise the brush is read
                    // as a SolidColorBrush.
                    if(item.SelectedColor == null)
                        this.colorPicker.SelectedColor = Colors.Transparent;
                    else
                        this.colorPicker.SelectedColor = ((SolidColorBrush)item.SelectedColor).Color;
                }
                finally
                {
                    // Cleared in finally so an exception while setting the picker cannot leave
                    // later user edits ignored.
                    mUpdatingPicker = false;
                }
            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Rolls back before DialogResult is set; OnClosed will pass the snapshot to SetData
            // again, since the result is not true.
            this.sender.SetData(origin);
            this.DialogResult = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Covers closes that bypass the buttons. Only a close with DialogResult true keeps the
            // edits.
            if(this.DialogResult != true)
            {
                this.sender.SetData(origin);
            }
        }

        /// <summary>
        /// Lists the installed System.Drawing font families as WPF FontFamily keys with their names
        /// as values. The combo box therefore receives key/value pairs.
        /// </summary>
        private void loadFontList()
        {
            Dictionary<System.Windows.Media.FontFamily, string> fontList =
                new Dictionary<System.Windows.Media.FontFamily, string>();

            System.Drawing.Text.InstalledFontCollection fc =
            new System.Drawing.Text.InstalledFontCollection();

            System.Drawing.FontFamily[] fonts = fc.Families;

            foreach (System.Drawing.FontFamily fm in fonts)
            {
                string tempstr = fm.Name;
                fontList.Add(new System.Windows.Media.FontFamily(tempstr),tempstr);
            }
            
            cbox_font.ItemsSource = fontList;
        }
        #endregion

        #region Button Action

        /// <summary>
        /// Each Checked handler writes exactly one alignment value to the live label; there are no
        /// Unchecked handlers.
        /// </summary>
        private void btn_Hleft_Checked(object sender, RoutedEventArgs e)
        {
            this.sender.ContentHAlignment = HorizontalAlignment.Left;
        }

        private void btn_Hcenter_Checked(object sender, RoutedEventArgs e)
        {
            this.sender.ContentHAlignment = HorizontalAlignment.Center;
        }

        private void btn_Hright_Checked(object sender, RoutedEventArgs e)
        {
            this.sender.ContentHAlignment = HorizontalAlignment.Right;
        }

        private void btn_Vleft_Checked(object sender, RoutedEventArgs e)
        {
            this.sender.ContentVAlignment = VerticalAlignment.Top;
        }

        private void btn_Vcenter_Checked(object sender, RoutedEventArgs e)
        {
            this.sender.ContentVAlignment = VerticalAlignment.Center;
        }

        private void btn_Vright_Checked(object sender, RoutedEventArgs e)
        {
            this.sender.ContentVAlignment = VerticalAlignment.Bottom;
        }
        #endregion
    }
}
