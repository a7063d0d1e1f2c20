/*
 * Preset menu entry holding 17 preset bytes and a current index, with a copy method that keeps
 * them separate.
 */
using System;
using System.Windows;

namespace DSP.Models
{
    [Serializable]
    public class PresetMenu : PannelMenu
    {
        public int CurrentIndex=0;
        public byte[] ListPreset=new byte[17];

        public PresetMenu()
            : base()
        {

            Name = Application.Current.TryFindResource("main_preset").ToString();
            MenuType = EnumMenuType.PRESET;
            ListPreset[ListPreset.Length-1] = 1;//返回默认为1
        }

        /// <summary>
        /// Takes the name, display text and a cloned bound value from the base Clone. These
        /// overwrite the defaults the PresetMenu constructor set.
        /// </summary>
        public PresetMenu Copy()
        {
            PannelMenu clone = this.Clone();
            PresetMenu p = new PresetMenu();
            p.Name = clone.Name;
            p.valueInfo = clone.valueInfo;
            p.DisplayValue = clone.DisplayValue;
            // The array is copied, so changes to ListPreset in one do not show in the other.
            p.ListPreset = (byte[])this.ListPreset.Clone();
            p.CurrentIndex = this.CurrentIndex;
            return p;
        }

    }
}
