/*
 * Edits an NCP-3 panel: a block titled NCP-3 with a right-side port and the copy/paste menu,
 * optionally wrapping a PannelBase. setData rebuilds the panel's menus from stored menu records,
 * decoding each record's value bytes with the struct that matches its menu type. PasteMenuData
 * replaces the menus with copies from another list. Clone duplicates the element together with a
 * clone of its panel data.
 */
using System;
using System.Collections.ObjectModel;
using DSP.Common;
using DSP.Models;
using static DSP.Protocol.DataStructs;

namespace DSP.View.UserControls.RCP
{
    /// <summary>
    /// NCP-3面板编辑元素
    /// </summary>
    public class dus_pannel : BaseEditElement
    {
        /// <summary>
        /// 面板数据；工具栏上的样板元素为null
        /// </summary>
        public PannelBase _pannel;

        public dus_pannel()
        {
            InitElement("NCP-3", true);
            InitPannelMenu();
        }

        public dus_pannel(PannelBase pannel) : this()
        {
            _pannel = pannel;
        }

        /// <summary>
        /// 由存储的菜单信息（PannelBase.SetMenuInfo）恢复菜单列表
        /// </summary>
        public void setData(pannel_menu[] menuInfo)
        {
            if (menuInfo == null)
            {
                return;
            }
            // This needs _pannel set by the PannelBase constructor. A null menuInfo leaves the
            // existing menus untouched.
            ResetMenus(_pannel);
            foreach (pannel_menu item in menuInfo)
            {
                //未使用的菜单位置没有名称
                if (item.menu_name == null)
                {
                    // Unnamed positions are skipped rather than stored as null, so list indices
                    // need not match stored positions.
                    continue;
                }
                PannelMenu menu = NewMenu(item.menutype, item.menu_name);
                if (menu is GainMenu gain)
                {
                    // Values are stored in hundredths. For example, a step of 50 gives 0.5.
                    pannel_menu_gain value = DataPack.ToStruct<pannel_menu_gain>(item.menuValue);
                    gain.Max = value.max_gain / 100f;
                    gain.Min = value.min_gain / 100f;
                    gain.Step = value.step / 100f;
                }
                else if (menu is MuteMenu mute)
                {
                    pannel_menu_button value = DataPack.ToStruct<pannel_menu_button>(item.menuValue);
                    mute.ButtonType = (EnumButtonType)value.button_type;
                    // The key-up name becomes OnText and the key-down name becomes OffText. Both
                    // fixed-size byte fields are decoded without their zero padding.
                    mute.OnText = GetText(value.key_up_name.GetValues());
                    mute.OffText = GetText(value.key_down_name.GetValues());
                }
                else if (menu is PresetMenu preset)
                {
                    byte[] scenes = DataPack.ToStruct<pannel_menu_scene>(item.menuValue).GetValues();
                    // The stored scene bytes are copied into the existing ListPreset array, and
                    // later slots keep their values. Array.Copy throws if ListPreset is shorter
                    // than the stored array.
                    Array.Copy(scenes, preset.ListPreset, scenes.Length);
                }
                _pannel.ObListPannelMenu.Add(menu);
            }
        }

        /// <summary>
        /// 粘贴复制的菜单：逐个复制后替换本面板的菜单
        /// </summary>
        public void PasteMenuData(ObservableCollection<PannelMenu> menuData)
        {
            // A null source, or a toolbar sample block with no panel data, leaves everything
            // unchanged.
            if (menuData == null || _pannel == null)
            {
                return;
            }
            // The list is cleared in place, not replaced. Entries of any other type are dropped,
            // and each kept menu is added through its Copy method rather than by reference.
            _pannel.ObListPannelMenu.Clear();
            foreach (PannelMenu menu in menuData)
            {
                if (menu is GainMenu gain)
                {
                    _pannel.ObListPannelMenu.Add(gain.Copy());
                }
                else if (menu is MuteMenu mute)
                {
                    _pannel.ObListPannelMenu.Add(mute.Copy());
                }
                else if (menu is PresetMenu preset)
                {
                    _pannel.ObListPannelMenu.Add(preset.Copy());
                }
            }
        }

        /// <summary>
        /// 复制面板元素（面板数据也复制一份）
        /// </summary>
        public dus_pannel Clone()
        {
            // This needs _pannel to be non-null. ID, Header and SubHeader are carried over so the
            // clone shows the same name and address.
            dus_pannel clone = new dus_pannel(_pannel.Clone());
            clone.ID = ID;
            clone.Header = Header;
            clone.SubHeader = SubHeader;
            return clone;
        }
    }
}
