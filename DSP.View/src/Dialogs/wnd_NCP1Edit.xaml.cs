/*
 * Edits a panel's name, network settings and a fixed row of eight key slots, where an empty slot
 * holds null. The constructor pads the menu list and hands display to wnd_RCPAdd.ShowPannel. Set
 * and clear overwrite one slot at the selected index. OK passes the fields to wnd_RCPAdd.SetPannel
 * and closes with true only when it succeeds.
 */
using System.Collections.Generic;
using System.Windows;
using DSP.Models;
using DSP.Theme.Controls.Dialogs;
using DSP.View.UserControls.RCP;
using DSP.ViewModels;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// 编辑NCP-1面板：名称、网络参数与8个按键（空按键为null）
    /// </summary>
    public partial class wnd_NCP1Edit : ChildWindow
    {
        private List<BaseEditElement> _listPannel;//画布上的面板
        private PannelMainViewModel _pannelViewModel;
        private PannelBase _pannel;//被编辑的面板（副本）

        public wnd_NCP1Edit(List<BaseEditElement> listPannel, PannelMainViewModel pannelViewModel, PannelBase pannel)
        {
            InitializeComponent();
            this._listPannel = listPannel;
            this._pannelViewModel = pannelViewModel;
            this._pannel = pannel;
            //NCP-1固定8个按键（PannelBase.SetNCP1MenuInfo）
            while (pannel.ObListPannelMenu.Count < 8)
            {
                // Padding runs before ShowPannel binds the list, so a panel with 5 menus shows 5
                // keys plus 3 empty ones; a list already at 8 or more is left as it is.
                pannel.ObListPannelMenu.Add(null);
            }
            wnd_RCPAdd.ShowPannel(this.cbox_menu, this.list_menu, pannel, this.tBox_name, this.tBox_ip, this.tBox_mask, this.tBox_gateway);
        }

        /// <summary>
        /// 把选中的菜单项放到选中的按键上
        /// </summary>
        private void btn_set_Click(object sender, RoutedEventArgs e)
        {
            if (this.cbox_menu.SelectedItem != null && this.list_menu.SelectedIndex > -1)
            {
                // Assigning by index replaces that key's menu and keeps the list at its padded
                // length.
                this._pannel.ObListPannelMenu[this.list_menu.SelectedIndex] = wnd_RCPAdd.CreateMenu((MenuValueInfo)this.cbox_menu.SelectedItem);
            }
        }

        private void btn_clear_Click(object sender, RoutedEventArgs e)
        {
            if (this.list_menu.SelectedIndex > -1)
            {
                // Null is written instead of removing, so the keys after it keep their positions.
                this._pannel.ObListPannelMenu[this.list_menu.SelectedIndex] = null;
            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // On a failed check SetPannel shows the error and returns false, so the dialog stays
            // open.
            if (wnd_RCPAdd.SetPannel(this, this._listPannel, this._pannelViewModel, this._pannel, this.tBox_name, this.tBox_ip, this.tBox_mask, this.tBox_gateway))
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
