/*
 * Preset control model that holds a map from integer keys to strings alongside the base size and
 * address, and can clone it or overwrite it from another preset.
 */
using System;
using System.Collections.Generic;

namespace DSP.User.Models
{
    [Serializable]
    public class UserPreset : UserBase
    {
        public Dictionary<int, string> DicPreset = new Dictionary<int, string>();

        public override object Clone()
        {
            UserPreset userpreset = new UserPreset();
            userpreset.MWidth = MWidth;
            userpreset.MHeight = MHeight;
            userpreset.IPAddr = IPAddr;

            // A fresh dictionary is filled entry by entry, so adding or removing presets on the
            // clone leaves the source unchanged; a null source map yields an empty one.
            userpreset.DicPreset = new Dictionary<int, string>();
            if (DicPreset != null)
            {
                foreach (int key in DicPreset.Keys)
                {
                    userpreset.DicPreset.Add(key, DicPreset[key]);
                }
            }

            return userpreset;
        }

        public void SetData(UserPreset userpreset)  // 将给定的userpreset中的数据部分复制给本对象
        {
            MWidth = userpreset.MWidth;
            MHeight = userpreset.MHeight;
            IPAddr = userpreset.IPAddr;

            // Clears the existing entries first so the result matches the source's keys exactly
            // instead of merging with them.
            DicPreset.Clear();
            if (userpreset.DicPreset != null)
            {
                foreach (int key in userpreset.DicPreset.Keys)
                {
                    DicPreset.Add(key, userpreset.DicPreset[key]);
                }
            }
        }
    }
}
