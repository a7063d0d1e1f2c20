/*
 * Edits the colors, font, channel and custom command lists of a UserCheckButton in place while the
 * window is open. The constructor keeps a clone of the button so Cancel can restore every change.
 * It also subscribes to the shared delete-command event and fills the combo boxes and the two-row
 * color table. Choosing a color row loads its brush into the picker. Picking a color writes it
 * back to the row and to the matching foreground property. The _updatingPicker flag stops the
 * programmatic picker update from being taken as a user edit.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing.Text;
using System.Collections.ObjectModel;
using DSP.User.Models;
using DSP.ViewModels;
using DSP.Protocol;
using DSP.Models;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;

namespace DSP.View.Dialogs
{
    public partial class wnd_checkButtonProperty : ChildWindow
    {
        /// <summary>
        /// Snapshot taken before any edit; btn_cancel_Click copies it back into _userbtn.
        /// </summary>
        private UserCheckButton _backupButton = null;
        private UserCheckButton _userbtn      = null;
        private LabelPropertyViewModel _vm    = new LabelPropertyViewModel();
        /// <summary>
        /// Set only while list_SelectionChanged pushes a stored color into the picker, so
        /// colorPicker_SelectedColorChanged ignores that change.
        /// </summary>
        private bool _updatingPicker = false;
      
        public wnd_checkButtonProperty()
        {
            InitializeComponent();
        }

        public wnd_checkButtonProperty(UserCheckButton userbtn)
        {
            InitializeComponent();

            this._userbtn      = userbtn;
            this._backupButton = (UserCheckButton)userbtn.Clone();//备份信息，如果用户取消的话，则恢复备份信息
            this.MessageReceive();
            this.InitComboBox();
            this.InitColorTable();
            this.Init_cmbFont();
            this.list.DataContext = this._vm;

        }

        private void MessageReceive()
        {
            // Deletion requests arrive through this shared event rather than a button on this
            // window, and the handler works on whichever list the current tab shows.
            CommonMsgManager.DeleteButtonPropertyCmd += new EventHandler<NetEventArgs>(MsgManager_DeleteButtonPropertyCmd);
        }

        void MsgManager_DeleteButtonPropertyCmd(object sender, NetEventArgs e)
        {
            CustomCmd cmd = e.obj as CustomCmd;
            if (cmd != null)
            {
                // Tab 0 edits the commands for the checked state and tab 1 those for the unchecked
                // state, the same mapping btn_add_Click uses.
                int index = this.tab_custom.SelectedIndex;
                switch (index)
                {
                    case 0:
                        this._userbtn.ListCmdChecked.Remove(cmd);
                        break;
                    case 1:
                        this._userbtn.ListCmdUnChecked.Remove(cmd);
                        break;
                    default:
                        break;
                }
            }
        }

        private void InitComboBox()
        {
            Dictionary<EnumInputType, string> data1 = new Dictionary<EnumInputType, string>();
            data1.Add(EnumInputType.INPUT, "Input");
            data1.Add(EnumInputType.OUTPUT, "Output");
            data1.Add(EnumInputType.SYSTEM, "System");
            this.cbox_inputType.ItemsSource = data1;

            Dictionary<int, string> data2 = new Dictionary<int, string>();
            // Keys are the channel indexes 0 to 31, shown to the user as 1 to 32.
            for (int i = 0; i < 32; i++)
            {
                data2.Add(i, (i+1).ToString());
            }
            this.cbox_chan.ItemsSource = data2;

            Dictionary<EnumCMDType, string> data3 = new Dictionary<EnumCMDType, string>();
            data3.Add(EnumCMDType.MUTE, "MUTE");
            data3.Add(EnumCMDType.PHANT, "PHANT");
            data3.Add(EnumCMDType.PHASE, "PHASE");
            this.cbox_controlType.ItemsSource = data3;
        }

        private void InitColorTable()
        {
            // Row order matters: the handlers treat index 0 as the unchecked Foreground and any
            // other index as CheckedForeground.
            ColorItem item1 = new ColorItem();
            item1.Title           = "Uncheck";
            item1.SelectedColor   = this._userbtn.Foreground;
            item1.BrushType       = Enum_BrushType.FOREGROUND;
            this._vm.ColorList.Add(item1);

            ColorItem item2 = new ColorItem();
            item2.Title           = "Checked";
            item2.SelectedColor   = this._userbtn.CheckedForeground;
            item2.BrushType       = Enum_BrushType.FOREGROUND;
            this._vm.ColorList.Add(item2);

            this.list.SelectedIndex=0;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // The IP address is validated and stored only for system commands; an invalid entry
            // keeps the window open.
            if (this._userbtn.IsSystemCmd)
            {
                if (!this.CheckIPInput())
                {
                    return;
                }
                this._userbtn.IPAddr = IPAddress.Parse(this.tBox_ip.Text.Trim());
            }
            this.DialogResult = true;
            // Resets the preview state that list_SelectionChanged sets while the Checked color row
            // is selected.
            this._userbtn.IsChecked = false;
        }

        private bool CheckIPInput()
        {
            if (!Common.Lib.IsValidIP(this.tBox_ip.Text.Trim()))
            {
                // The mask is shown only while the modal error popup is open; afterwards focus
                // returns to the IP box with its text selected for retyping.
                this.IsShowMask = true;
                PopupWindow alert    = new PopupWindow();
                alert.Owner          = this;
                string func_not_open = this.TryFindResource("STR_NOTELE_IP_ERROR").ToString();
                alert.ShowMessage(func_not_open, EnumButtonStyle.OK, EnumMessageType.ERROR);
                this.IsShowMask      = false;
                this.tBox_ip.Focus();
                this.tBox_ip.SelectAll();
                return false;
            }
            
            return true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Undoes every change made through the bindings and handlers, since they wrote
            // straight into _userbtn.
            this._userbtn.SetData(this._backupButton);
            this.DialogResult = false;
        }

        private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            // A row without a color is shown as Transparent (alpha 0). The first color picked for
            // it is forced to full opacity, so the new brush is not invisible.
            if (_updatingPicker) return;
            ColorItem item = this.list.SelectedItem as ColorItem;
            if (item != null)
            {
                Brush brush = new SolidColorBrush(e.NewValue);
                if (item.SelectedColor == null)
                {
                    brush = new SolidColorBrush(Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B));
                    this.colorPicker.SelectedColor = Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B);
                }

                item.SelectedColor = brush;

                // The row index decides which button property receives the brush, matching the
                // order built in InitColorTable.
                if (this.list.SelectedIndex == 0)
                {
                    this._userbtn.Foreground = item.SelectedColor;
                }
                else
                {
                    this._userbtn.CheckedForeground = item.SelectedColor;
                }
            }
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorItem item = this.list.SelectedItem as ColorItem;
            if (item != null)
            {
                _updatingPicker = true;
                // A null brush is shown as Transparent, which is the case
                // colorPicker_SelectedColorChanged recognises by SelectedColor being null.
                if (item.SelectedColor == null)
                {
                    this.colorPicker.SelectedColor = Colors.Transparent;
                }
                else
                {
                    // Assumes every stored brush is a SolidColorBrush, which holds for brushes
                    // written by colorPicker_SelectedColorChanged.
                    this.colorPicker.SelectedColor = ((SolidColorBrush)item.SelectedColor).Color;
                }
                _updatingPicker = false;

                // Toggles the button so the user previews the state whose color is being edited,
                // for example checked while the Checked row is selected.
                if (this.list.SelectedIndex == 1)
                {
                    this._userbtn.IsChecked = true;
                }
                else
                {
                    this._userbtn.IsChecked = false;
                }  
            }
        }

        private void Init_cmbFont()
        {
            Dictionary<FontFamily, string> fontData = new Dictionary<FontFamily, string>();
            // Installed font names are read through System.Drawing and rebuilt as WPF FontFamily
            // keys, with the name as the display text.
            InstalledFontCollection fonts           = new InstalledFontCollection();

            foreach (System.Drawing.FontFamily fontFamily in fonts.Families)
            {
                string fontName = fontFamily.Name;
                fontData.Add(new FontFamily(fontName), fontName);
            }
            this.cbox_font.ItemsSource = fontData;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Binds the window to the edited button only when the caller has not already supplied
            // a DataContext.
            if (this.DataContext == null)
            {
                this.DataContext = this._userbtn;
                this.pannel_systemcmd.DataContext = this._userbtn.CMDType;//数据绑定 
            }
        }

        private void rbtn_preset_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void rbtn_custom_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            CustomCmd cmd = new CustomCmd();
            int index     = this.tab_custom.SelectedIndex;
            switch (index)
            {
                case 0:
                    // The command list is created on first use, so a button with no commands can
                    // still take new ones.
                    if (this._userbtn.ListCmdChecked == null)
                    {
                        this._userbtn.ListCmdChecked = new ObservableCollection<CustomCmd>();
                    }
                    this._userbtn.ListCmdChecked.Add(cmd);
                    // Adding stops at ten commands per list by disabling the add button once the
                    // current list reaches that count.
                    if (this._userbtn.ListCmdChecked.Count >= 10)
                    {
                        this.btn_add.IsEnabled = false;
                    }
                    break;
                case 1:
                    if (this._userbtn.ListCmdUnChecked == null)
                    {
                        this._userbtn.ListCmdUnChecked = new ObservableCollection<CustomCmd>();
                    }
                    this._userbtn.ListCmdUnChecked.Add(cmd);
                    if (this._userbtn.ListCmdUnChecked.Count >= 10)
                    {
                        this.btn_add.IsEnabled = false;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
