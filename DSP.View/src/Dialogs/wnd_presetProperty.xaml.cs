/*
 * Edits a UserPreset in place through a dialog: which of sixteen check boxes are ticked, and an IP
 * address. The constructor keeps a clone of the preset before any change. OK validates the IP,
 * rebuilds DicPreset from the check boxes and parses the address. Cancel, or any close without
 * DialogResult true, copies the clone back through SetData, undoing edits already made live
 * through data binding.
 */
using DSP.Common;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.User.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_presetProperty.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_presetProperty : ChildWindow
    {
        /// <summary>
        /// 快捷方案对象
        /// </summary>
        private UserPreset mUserPreset;

        /// <summary>
        /// 快捷方案对象-备份
        /// </summary>
        private UserPreset mUserPersetClone;


        /// <summary>
        /// Sixteen check boxes in order; a box's position in this list is the DicPreset key it
        /// stands for.
        /// </summary>
        private List<CheckBox> mCheckBoxs;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly", Justification = "<暂缺>")]
        public wnd_presetProperty(UserPreset userpreset)
        {
            InitializeComponent();

            mUserPreset = userpreset;
            mUserPersetClone = (UserPreset)userpreset.Clone();

            //初始化所有CheckBox
            initAllCheckBoxs();
            //初始化UI
            initUI();
        }

        /// <summary>
        /// Builds only the visual tree; no preset, clone or check box list is set up.
        /// </summary>
        public wnd_presetProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化所有CheckBox
        /// </summary>
        private void initAllCheckBoxs()
        {
            mCheckBoxs = new List<CheckBox>() { cbox_1, cbox_2, cbox_3, cbox_4, cbox_5, cbox_6, cbox_7, cbox_8, cbox_9, cbox_10, cbox_11, cbox_12, cbox_13, cbox_14, cbox_15, cbox_16 };
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        private void initUI()
        {
            this.DataContext = mUserPreset;
            foreach (int i in mUserPreset.DicPreset.Keys)
            {
                // Each key indexes the check box list directly, so keys must lie in 0 to 15 or
                // this throws.
                mCheckBoxs[i].IsChecked = true;
            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs before DicPreset is cleared, so a bad IP leaves the existing
            // selection untouched.
            if (!validateIPAddress()) return;

            int j = 0;
            mUserPreset.DicPreset.Clear();
            foreach (var item in mCheckBoxs)
            {
                if (item.IsChecked.Value)
                {
                    // The key is the zero-based box position and the value its one-based number as
                    // text: ticking cbox_1 and cbox_3 yields {0:"1", 2:"3"}.
                    mUserPreset.DicPreset.Add(j, (j + 1).ToString());
                }
                j++;
            }
            mUserPreset.IPAddr = System.Net.IPAddress.Parse(tBox_ip.Text.Trim());
            this.DialogResult = true;
        }

        /// <summary>
        /// IP地址检测
        /// </summary>
        private bool validateIPAddress()
        {
            if (!Lib.IsValidIP(tBox_ip.Text.Trim()))
            {
                // The mask is shown only while the modal error popup is open and is cleared once
                // it returns.
                IsShowMask = true;
                PopupWindow popUp = new PopupWindow();
                popUp.Owner = this;
                string errorMsg = TryFindResource("strPopupDlg4_Error").ToString();
                popUp.ShowMessage(errorMsg, EnumButtonStyle.OK, EnumMessageType.ERROR);
                IsShowMask = false;
                tBox_ip.Focus();
                tBox_ip.SelectAll();
                return false;
            }
            return true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Restores the snapshot; OnClosed then restores it again, since DialogResult is not
            // true.
            mUserPreset.SetData(mUserPersetClone);
            this.DialogResult = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            //实时预览解决方式
            //提示：如果预览可以修改设置，那么窗口关闭时如果是取消则直接将预览时修改的参数通过克隆的对象复制给当前预览对象
            if (this.DialogResult != true)
            {
                // Any close without OK, including the window's own close button, reaches here and
                // reverts the preset to the snapshot.
                UserPreset preset = mUserPreset as UserPreset;
                preset.SetData(mUserPersetClone);
            }
        }
    }
}
