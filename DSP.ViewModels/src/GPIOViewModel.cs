/*
 * Sets up the per-device GPIO list: the constructor stores the IP and creates eight items, each
 * marked as input and paired with a new GPIOInputViewModels.
 */
using System;
using System.Collections.Generic;
using DSP.Models;
using System.Net;

namespace DSP.ViewModels
{
    public class GPIOViewModel
    {
        public List<GPIOItem> ListViewModels;
        public IPAddress DevIP;

        public UInt16 Tag;

        public GPIOViewModel(IPAddress devIp)
        {
            DevIP = devIp;
            ListViewModels = new List<GPIOItem>();
            for (int i = 0; i < 8; i++)
            {
                GPIOItem item = new GPIOItem();
                item.dirType = EnumInputOutputDirType.IN;
                item.ViewModel = new GPIOInputViewModels();
                ListViewModels.Add(item);
            }
        }
    }


    public class GPIOItem
    {
        public EnumInputOutputDirType dirType;
        /// <summary>
        /// Typed as object, so readers must cast it; the GPIOViewModel constructor fills it with
        /// GPIOInputViewModels.
        /// </summary>
        public Object ViewModel;
    }
}
