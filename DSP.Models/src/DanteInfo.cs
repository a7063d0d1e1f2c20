using System;
using System.Collections.Generic;

namespace DSP.Models
{
    /// <summary>
    /// 某一时刻驱动返回的设备Dante信息
    /// </summary>
    public class DanteInfo
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        public String DeviceName { get; set; }

        /// <summary>
        /// 接收通道个数
        /// </summary>
        public Int32 RxChannelNum { get; set; }

        /// <summary>
        /// 发送通道个数
        /// </summary>
        public Int32 TxChannelNum { get; set; }

        /// <summary>
        /// 接收通道名列表
        /// </summary>
        public List<String> RxChannelNames { get; set; } = new List<string>();

        /// <summary>
        /// 发送通道名列表
        /// </summary>
        public List<String> TxChannelNames { get; set; } = new List<string>();

        /// <summary>
        /// 接收和发送通道状态
        /// </summary>
        public Device_update DeviceStatus { get; set; }

        /// <summary>
        /// 监听Rx名称
        /// </summary>
        public bool NotChannelByRX { get; set; } = true;

        /// <summary>
        /// 监听Tx名称
        /// </summary>
        public bool NotChannelByTX { get; set; } = true;
    }
}
