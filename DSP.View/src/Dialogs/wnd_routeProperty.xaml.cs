/*
 * Dialog that edits a UserRoute in place, in the same way as the button property dialog.
 * Foreground colour changes go straight to the route, a clone made at construction is restored
 * with SetData on cancel, and the route becomes the window's data context on load. The routing
 * matrix is edited in a separate wnd_routeConfig window opened from here on the route's
 * MRouteData. OK always needs a valid IP address, which it parses into IPAddr.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls.Dialogs;
using DSP.User.Models;
using DSP.ViewModels;
using System.Net;
using System.Windows.Media;
using System.Drawing.Text;
using DSP.Theme.Controls;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_routeProperty.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_routeProperty : ChildWindow
    {
        private UserRoute _userRoute;

        /// <summary>
        /// Clone taken before editing, used by Cancel to undo live changes.
        /// </summary>
        private UserRoute _bakUserRoute;

        private LabelPropertyViewModel _viewmodel;

        public wnd_routeProperty(UserRoute userroute)
        {
            this._viewmodel = new LabelPropertyViewModel();

            InitializeComponent();

            if (userroute != null)
            {
                this._userRoute = userroute;
                this._bakUserRoute = (UserRoute)userroute.Clone();
            }



            // Runs after the route is assigned, because it reads _userRoute.Foreground.
            InitializePresetCmd();

            InitializeFontFamilies();


            this.list.DataContext = this._viewmodel;
        }




        #region 初始化

        /// <summary>
        /// 初始化颜色列表
        /// </summary>
        private void InitializePresetCmd()
        {

            // Builds the single "All" colour entry from the route's foreground; selecting index 0
            // pushes its colour into the picker.
            ColorItem item = new ColorItem();
            item.Title = "All";
            item.SelectedColor = this._userRoute.Foreground;
            item.BrushType = Enum_BrushType.FOREGROUND;
            this._viewmodel.ColorList.Add(item);
            this.list.SelectedIndex = 0;





        }

        #endregion

        #region 路由器的设置
        /// <summary>
        /// 路由的设置
        /// </summary>
        private void RouteButton_Click(object sender, RoutedEventArgs e)
        {
            // Opened with Show and owned by this window; it edits the route's RouteData object
            // directly.
            wnd_routeConfig m_wnd = new wnd_routeConfig(this._userRoute.MRouteData);
            m_wnd.Owner = this;
            m_wnd.Show();
        }
        #endregion

        #region"按下确定应用按钮"
        /// <summary>
        /// 按下确定应用按钮
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The IP is checked on every OK; an invalid entry keeps the dialog open.
            if (CheckIp() == false)
            {
                return;
            }

            this._userRoute.IPAddr = IPAddress.Parse(this.tBox_ip.Text.Trim());
            this.DialogResult = true;
        }

        #endregion

        #region"检查ip"
        /// <summary>
        /// 检查ip
        /// </summary>
        /// <returns></returns>
        private bool CheckIp()
        {
            // On bad input, masks the window during the error message and returns focus to the IP
            // box with its text selected.
            if (!Lib.IsValidIP(this.tBox_ip.Text.Trim()))
            {
                this.IsShowMask = true;
                PopupWindow wnd = new PopupWindow();
                wnd.Owner = this;
                string message = TryFindResource("mess_ip").ToString();
                wnd.ShowMessage(message, EnumButtonStyle.OK, EnumMessageType.ERROR);
                this.IsShowMask = false;
                this.tBox_ip.Focus();
                this.tBox_ip.SelectAll();
                return false;
            }
            return true;
        }
        #endregion

        #region"按下取消按钮"
        /// <summary>
        /// 按下取消按钮
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Restores the snapshot, undoing colour and other edits already applied to the route.
            this._userRoute.SetData(this._bakUserRoute);
            this.DialogResult = false;
        }
        #endregion

        #region"改变选中项的颜色"
        /// <summary>
        /// 改变选中项的颜色，并应用到前景色
        /// </summary>
        private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            ColorItem item = this.list.SelectedItem as ColorItem;
            if (item != null)
            {
                Brush brush = new SolidColorBrush(e.NewValue);

                //当文体加载时，如果SelectedColor等于null的话，colorPicker.SelectedColor也等于null,则调色板会显示黑色的框，不好看

                //这是防止加载后，colorPicker.SelectedColor被设置为null

                if (item.SelectedColor == null)
                {
                    // When the item has no brush yet, the colour is made fully opaque with the
                    // same RGB, e.g. a Transparent pick becomes opaque, and the picker is updated
                    // to match.
                    brush = new SolidColorBrush(Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B));
                    this.colorPicker.SelectedColor = Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B);
                }


                item.SelectedColor = brush;

                // Applied to the route at once, before OK.
                this._userRoute.Foreground = item.SelectedColor;
            }
        }
        #endregion

        #region"改变当前item的颜色，显示在调色板"
        /// <summary>
        /// 改变当前item的颜色，显示在调色板
        /// </summary>
        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            ColorItem item = this.list.SelectedItem as ColorItem;
            if (item != null)
            {
                // No brush shows as Transparent; otherwise the picker shows the SolidColorBrush
                // colour.
                if (item.SelectedColor == null)
                {
                    this.colorPicker.SelectedColor = Colors.Transparent;


                }
                else
                {
                    this.colorPicker.SelectedColor = (item.SelectedColor as SolidColorBrush).Color;


                }
            }
        }
        #endregion

        #region"初始化字体列表"
        private void InitializeFontFamilies()
        {

            // Maps a WPF FontFamily built from each installed font name to that name for display
            // in the font box.
            Dictionary<FontFamily, string> dic = new Dictionary<FontFamily, string>();

            InstalledFontCollection col = new InstalledFontCollection();
            foreach (System.Drawing.FontFamily f in col.Families)
            {
                var m_v = f.Name;
                dic.Add(new FontFamily(m_v), m_v);
            }
            this.cbox_font.ItemsSource = dic;




        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the route as data context only if none is set; the colour list keeps its own
            // view model.
            if (this.DataContext == null)
            {
                this.DataContext = this._userRoute;
            }
        }
        #endregion
    }
}
