/*
 * Groups panel controls, devices and lines into one serializable object. ShortDevice records a
 * device's IP address and its left and top position.
 */
using System;
using System.Collections.Generic;
using System.Net;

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
            // Each list starts empty rather than null, so a new object can be added to without
            // null checks.
            ListPannel = new List<PannelBase>();
            ListDevice = new List<ShortDevice>();
            ListLine = new List<Line>();
        }
    }

    /// <summary>
    /// 面板文件中的设备元素：设备地址及其在画布上的位置
    /// </summary>
    [Serializable]
    public class ShortDevice
    {
        public IPAddress IPAddr { get; set; }
        public double PLeft { get; set; }
        public double PTop { get; set; }
    }
}
