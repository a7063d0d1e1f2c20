/*
 * Edits a panel's name, network settings and a growable menu list of up to 32 entries, and holds
 * the static helpers that wnd_NCP1Edit also calls. ShowPannel fills the boxes and binds the list
 * box to the panel's own menu collection, so add and delete change the panel immediately.
 * CreateMenu builds a gain, mute or preset menu from a chosen entry, and SetPannel validates the
 * address fields and writes them back when OK is pressed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using DSP.Models;
using DSP.Theme.Controls.Dialogs;
using DSP.View.UserControls.RCP;
using DSP.ViewModels;
using JALRENOR.Common;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// 编辑NCP-3面板：名称、网络参数与菜单（最多32项）
    /// </summary>
    public partial class wnd_RCPAdd : ChildWindow
    {
        private List<BaseEditElement> _listPannel;//画布上的面板
        private PannelMainViewModel _pannelViewModel;
        private PannelBase _pannel;//被编辑的面板（副本）

        public wnd_RCPAdd(List<BaseEditElement> listPannel, PannelMainViewModel pannelViewModel, PannelBase pannel)
        {
            InitializeComponent();
            this._listPannel = listPannel;
            this._pannelViewModel = pannelViewModel;
            this._pannel = pannel;
            ShowPannel(this.cbox_menu, this.list_menu, pannel, this.tBox_name, this.tBox_ip, this.tBox_mask, this.tBox_gateway);
        }

        /// <summary>
        /// 显示面板的名称、网络参数与菜单；可选的菜单为当前设备的增益、静音与预设
        /// </summary>
        internal static void ShowPannel(ComboBox cboxMenu, ListBox listMenu, PannelBase pannel, TextBox name, TextBox ip, TextBox mask, TextBox gateway)
        {
            NCP1EditViewModel menuViewModel = new NCP1EditViewModel();
            // The combo offers gain entries first, then mute, then preset.
            cboxMenu.ItemsSource = menuViewModel.ListGainMenu.Concat(menuViewModel.ListMuteMenu).Concat(menuViewModel.ListPresetMenu).ToList();
            // The list box shows the panel's own collection, so the buttons edit that collection
            // directly.
            listMenu.ItemsSource = pannel.ObListPannelMenu;
            name.Text = pannel.Name;
            ip.Text = pannel.IPAddr.ToString();
            mask.Text = pannel.Netmask.ToString();
            gateway.Text = pannel.Gateway.ToString();
        }

        /// <summary>
        /// 由选中的菜单项生成面板菜单
        /// </summary>
        internal static PannelMenu CreateMenu(MenuValueInfo info)
        {
            PannelMenu menu;
            // Any menu type other than GAIN and MUTE falls to the preset branch.
            switch (info.MenuType)
            {
                case EnumMenuType.GAIN:
                    menu = new GainMenu();
                    break;
                case EnumMenuType.MUTE:
                    menu = new MuteMenu();
                    break;
                default:
                    //预设菜单：tag为预设号（从1开始）
                    PresetMenu preset = new PresetMenu();
                    // For tag 3, CurrentIndex becomes 3 and ListPreset[2] is set to 1, because the
                    // preset number counts from 1 and the array from 0.
                    preset.CurrentIndex = (int)info.tag;
                    preset.ListPreset[preset.CurrentIndex - 1] = 1;
                    menu = preset;
                    break;
            }
            menu.Name = info.ST_Title;
            menu.valueInfo = info.valueInfo;
            return menu;
        }

        /// <summary>
        /// 检查并写入面板的名称与网络参数；IP不能与其他面板相同
        /// </summary>
        internal static bool SetPannel(ChildWindow owner, List<BaseEditElement> listPannel, PannelMainViewModel pannelViewModel, PannelBase pannel,
            TextBox name, TextBox ip, TextBox mask, TextBox gateway)
        {
            // Checks run in the order IP, mask, gateway; the first failure shows its message on
            // that box and returns false before any panel field is written.
            if (!ip.Text.Trim().IsValidIPAddress())
            {
                wnd_deviceIp.ShowError(owner, ip, "KeyJS_control_selectSettingIp_arning_demoIp");
                return false;
            }
            if (!mask.Text.Trim().IsValidSubnetMask())
            {
                wnd_deviceIp.ShowError(owner, mask, "KeyJS_control_selectSettingIp_arning_demoMask");
                return false;
            }
            if (!gateway.Text.Trim().IsValidGateway())
            {
                wnd_deviceIp.ShowError(owner, gateway, "KeyJS_control_selectSettingIp_arning_demoGateway");
                return false;
            }
            uint id = (uint)IPAddress.Parse(ip.Text.Trim()).Address;
            // Keeping the panel's current address skips the duplicate check; a new address must
            // match no canvas element ID and no panel in the view model.
            if (id != pannel.IPAddrID && (listPannel.Exists(c => c.ID == id) || pannelViewModel.ListPannel.Any(c => c.IPAddrID == id)))
            {
                wnd_deviceIp.ShowError(owner, ip, "sysE_ipExisted");
                return false;
            }
            // The fields are written only after every check passes, using the same trimmed text
            // that was validated.
            pannel.Name = name.Text.Trim();
            pannel.IPAddr = IPAddress.Parse(ip.Text.Trim());
            pannel.Netmask = IPAddress.Parse(mask.Text.Trim());
            pannel.Gateway = IPAddress.Parse(gateway.Text.Trim());
            return true;
        }

        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            //面板最多32个菜单（PannelBase.SetMenuInfo）
            if (this.cbox_menu.SelectedItem != null && this._pannel.ObListPannelMenu.Count < 32)
            {
                // New menus go to the end; with 32 entries or nothing chosen the click does
                // nothing.
                this._pannel.ObListPannelMenu.Add(CreateMenu((MenuValueInfo)this.cbox_menu.SelectedItem));
            }
        }

        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            if (this.list_menu.SelectedItem != null)
            {
                this._pannel.ObListPannelMenu.Remove((PannelMenu)this.list_menu.SelectedItem);
            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // A failed check leaves the dialog open with its error shown.
            if (SetPannel(this, this._listPannel, this._pannelViewModel, this._pannel, this.tBox_name, this.tBox_ip, this.tBox_mask, this.tBox_gateway))
            {
                this.DialogResult = true;
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
