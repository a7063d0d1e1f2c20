/*
 * Device update message carrying a name plus transmit and receive channel counts, dispatched when
 * Type is 2. Names longer than 16 characters keep their first 16, and a null name throws when
 * Length is read.
 */
using System;

namespace DSP.Models
{
    public class DevUpdateArgs : DanteApiMsgBase
    {
        public DevUpdateArgs()
        {
        }

        public Device_update MsgType;
        private string _deviceName;

        /// <summary>
        /// Length有效限制
        /// </summary>
        public String DeviceName
        {
            get => _deviceName;
            set
            {
                _deviceName = value.Length > 16 ? value.Substring(0, 16) : value;
            }
        }

        /// <summary>
        /// 发送通道个数
        /// </summary>
        public int TxNum;
        /// <summary>
        /// 接收通道个数
        /// </summary>
        public int RxNum;
    }
}
