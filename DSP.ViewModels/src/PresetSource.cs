/*
 * Keeps one shared list of preset IDs 1 to 999, built by the static constructor and replaced with
 * a fresh list each time init runs.
 */
using System.Collections.Generic;
using SimpleMvvmToolkit;
using DSP.Protocol;
using DSP.Common;
using System.Windows.Forms;
using DSP.User;

namespace DSP.ViewModels
{
    public class PresetSource
    {
        static PresetSource()
        {
            init();
        }

        public static void init()
        {
            PresetIDs = new List<int>();
            for (int i = 0; i < 999; i++)
            {
                // Makes the IDs one-based: i runs from 0 to 998, giving IDs 1 to 999.
                PresetIDs.Add(i + 1);
            }
        }



        public static List<int> PresetIDs
        {
            get;
            private set;
        }
    }
}
