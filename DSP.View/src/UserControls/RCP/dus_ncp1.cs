/*
 * Edits an NCP-1 panel: a block titled NCP-1 with its port on the right and the copy/paste menu,
 * optionally wrapping a PannelBase. setData rebuilds that panel's menu list from stored key
 * records. Each record becomes a gain, mute or preset menu, with its settings read from the
 * record's data bytes.
 */
using DSP.Common;
using DSP.Models;
using static DSP.Protocol.DataStructs;

namespace DSP.View.UserControls.RCP
{
    /// <summary>
    /// NCP-1面板编辑元素
    /// </summary>
    public class dus_ncp1 : BaseEditElement
    {
        /// <summary>
        /// 面板数据；工具栏上的样板元素为null
        /// </summary>
        public PannelBase _pannel;

        public dus_ncp1()
        {
            InitElement("NCP-1", true);
            InitPannelMenu();
        }

        public dus_ncp1(PannelBase pannel) : this()
        {
            _pannel = pannel;
        }

        /// <summary>
        /// 由存储的按键信息（PannelBase.SetNCP1MenuInfo）恢复菜单列表，空位置保留为null
        /// </summary>
        public void setData(ncp_1_menu[] menuInfo)
        {
            if (menuInfo == null)
            {
                return;
            }
            // This needs _pannel, which the PannelBase constructor sets. A null menuInfo returns
            // before the list is touched.
            ResetMenus(_pannel);
            foreach (ncp_1_menu item in menuInfo)
            {
                // A key with no name, or of an unknown type, adds a null entry, so each list
                // position keeps matching its key slot.
                PannelMenu menu = item.menu_name == null ? null : NewMenu(item.ktype, item.menu_name);
                if (menu != null)
                {
                    // Every key's data is read as pannel_key_gain. The gain, channel type or scene
                    // field is then used depending on the menu type.
                    pannel_key_gain value = DataPack.ToStruct<pannel_key_gain>(item.data);
                    if (menu is GainMenu gain)
                    {
                        // Stored values are in hundredths. For example, a max_gain of 1200 gives
                        // 12.0.
                        gain.Max = value.max_gain / 100f;
                        gain.Min = value.min_gain / 100f;
                        gain.Step = value.step / 100f;
                    }
                    else if (menu is MuteMenu mute)
                    {
                        mute.ButtonType = (EnumButtonType)value.channel_type;
                    }
                    else if (menu is PresetMenu preset)
                    {
                        //设备的场景从0开始
                        preset.CurrentIndex = value.scene + 1;
                    }
                }
                // This runs for null menus too, keeping one entry per record.
                _pannel.ObListPannelMenu.Add(menu);
            }
        }
    }
}
