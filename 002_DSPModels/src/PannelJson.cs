using System;
using System.Collections.Generic;

namespace DSP.Models
{
    [Serializable]
    public class PannelJson
    {
        /// <summary>
        /// 面板控件
        /// </summary>
        public List<PannelBase> ListPannel;
        /// <summary>
        /// 设备
        /// </summary>
        public List<ShortDevice> ListDevice;
        /// <summary>
        /// 线条
        /// </summary>
        public List<Line> ListLine;

        public PannelJson()
        {
            // A new layout starts with three empty lists, not null, so items can be added
            // directly.
            ListPannel = new List<PannelBase>();
            ListDevice = new List<ShortDevice>();
            ListLine = new List<Line>();
        }
    }
}
