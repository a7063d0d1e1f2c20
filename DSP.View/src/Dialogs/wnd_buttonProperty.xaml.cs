/*
 * Dialog that edits a UserButton in place. Colour, font and command changes are written straight
 * to the button while the window is open. A clone taken at construction is copied back with
 * SetData when the user cancels. A one-entry colour list in a LabelPropertyViewModel drives the
 * colour picker, and the button becomes the window's data context on load. OK checks and stores
 * the IP address only for preset-command buttons, and custom commands are added here and removed
 * through a shared CommonMsgManager event.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Drawing.Text;
using System.Collections.Generic;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.User.Models;
using DSP.ViewModels;
using System.Net;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// 按钮属性设置窗体
    /// </summary>
    public partial class wnd_buttonProperty : ChildWindow
    {
        /// <summary>
        /// Button being edited; changes are applied to it directly, not only on OK.
        /// </summary>
        private UserButton _userButton;
        /// <summary>
        /// Snapshot cloned before any edit, used by Cancel to restore the button.
        /// </summary>
        private UserButton _bakButton;
        LabelPropertyViewModel _viewModel;
        public wnd_buttonProperty()
        {
            this._viewModel = new LabelPropertyViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: InitializeComponent creates the named controls, the backup must be cloned
        /// before anything changes the button, and InitializePresetCmd reads
        /// _userButton.Foreground, so the button must be assigned first.
        /// </summary>
        public wnd_buttonProperty(UserButton userbtn)
        {
            this._viewModel = new LabelPropertyViewModel();
            // 窗口的初始化组件
            InitializeComponent();

            this._userButton = userbtn;
            this._bakButton = (UserButton)userbtn.Clone();


            RegisterEvents();

            InitializePresetCmd();

            InitializeFontFamilies();

            list.DataContext = this._viewModel;

        }


        /// <summary>
        /// Handles the shared delete-command event; only a CustomCmd payload is removed from the
        /// button's command list, and any other payload is ignored.
        /// </summary>
        private void OnDeleteButtonPropertyCmd(object sender, NetEventArgs e)
        {
            CustomCmd d = e.obj as CustomCmd;
            if (d != null)
            {
                _userButton.ListCmd.Remove(d);
            }
        }



        #region 初始化
        /// <summary>
        /// 注册删除命令事件
        /// </summary>
        private void RegisterEvents()
        {

            DSP.Protocol.CommonMsgManager.DeleteButtonPropertyCmd += new System.EventHandler<DSP.Protocol.NetEventArgs>(OnDeleteButtonPropertyCmd);

        }



        /// <summary>
        /// 初始化预置命令和颜色列表
        /// </summary>
        private void InitializePresetCmd()
        {
            // Preset choices are keyed 0 to 15 but shown as 1 to 16, e.g. key 0 displays "1".
            Dictionary<int, string> dic = new Dictionary<int, string>();
            for (int i = 0; i < 16; i++)
            {
                dic.Add(i, (i + 1).ToString());
            }
            this.cbox_preset.ItemsSource = dic;


            // The colour list holds one "All" entry tied to the foreground; selecting index 0
            // loads its current colour into the picker through List_SelectionChanged.
            ColorItem item = new ColorItem();
            item.Title = "All";
            item.SelectedColor = this._userButton.Foreground;
            item.BrushType = Enum_BrushType.FOREGROUND;
            this._viewModel.ColorList.Add(item);
            this.list.SelectedIndex = 0;
        }

        #endregion
        /// <summary>
        /// 按下确定应用按钮
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {

            // The IP address is only checked and stored for buttons that use preset commands;
            // other buttons close with their IP unchanged.
            if (this._userButton.IsPresetCmd)
            {
                if (CheckIp() == false)
                {
                    return;
                }
                this._userButton.IPAddr = IPAddress.Parse(this.tBox_ip.Text.Trim());
            }




            this.DialogResult = true;
        }



        /// <summary>
        /// 检查ip
        /// </summary>
        /// <returns></returns>
        private bool CheckIp()
        {
            // On bad input, masks the window while the error message is shown, then puts focus
            // back in the IP box with its text selected so it can be retyped; the same trimmed
            // text is what OkButton_Click parses.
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
        /// <summary>
        /// 按下取消按钮
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Copies the snapshot back, undoing every change made live while the dialog was open.
            this._userButton.SetData(this._bakButton);
            this.DialogResult = false;
        }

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
                    // With no brush yet, the colour is forced opaque while keeping its RGB, e.g.
                    // Transparent (alpha 0) becomes alpha 255, and the picker is set to the same
                    // opaque colour.
                    brush = new SolidColorBrush(Color.FromArgb(255, e.NewValue.R, e.NewValue.G,e.NewValue.B));
                    this.colorPicker.SelectedColor = Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B);
                }


                item.SelectedColor = brush;

                // The edited colour is written straight to the button, so it shows before OK is
                // pressed.
                this._userButton.Foreground = item.SelectedColor;
            }
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            ColorItem item = this.list.SelectedItem as ColorItem;
            if (item != null)
            {
                // A missing brush shows as Transparent in the picker; otherwise the picker takes
                // the colour of the item's SolidColorBrush.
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

        private void InitializeFontFamilies()
        {

            // Keys are WPF font families built from each installed font name; values are the names
            // shown in the font box.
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
            // Only fills an empty data context, so bindings in the window target the edited
            // button; the colour list keeps the view model set in the constructor.
            if (this.DataContext == null)
            {
                this.DataContext = this._userButton;
            }
        }

        private void PresetRadio_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void CustomRadio_Checked(object sender, RoutedEventArgs e)
        {
        }

        #region 添加自定义命令

        /// <summary>
        /// 添加自定义命令
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {

            CustomCmd cmd = new CustomCmd();
            // The command list is created on the first add.
            if (this._userButton.ListCmd == null)
            {
                this._userButton.ListCmd = new System.Collections.ObjectModel.ObservableCollection<CustomCmd>();
            }

            this._userButton.ListCmd.Add(cmd);

            // Adding stops at ten commands: e.g. with nine present, this add makes ten and
            // disables the add button.
            if (this._userButton.ListCmd.Count >= 10)
            {
                this.btn_add.IsEnabled = false;
            }
        }

        #endregion
    }
}
