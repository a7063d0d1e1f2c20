/*
 * Defines the device notification kinds and a callback message carrying a device name, message
 * text and channel index. DanteSetting.DistributeMsg handles this message when Type is 0, and it
 * acts only on the RXNAME and TXNAME kinds.
 */
using System;

namespace DSP.Models
{
    public enum Device_update
    {
        DEVICE_ERROR = -1,
        DEVICE_RXSUB = 1,
        DEVICE_RXNAME = 2,
        DEVICE_TXNAME = 3,
        DEVICE_RXSTA = 4,
        DEVICE_ONLINE = 5,
        DEVICE_OFFLINE = 6,
        DEVICE_RENAME = 7,
        DEVICE_UPDATE = 8
    }

    public class CallBackArgs : DanteApiMsgBase
    {
        public CallBackArgs()
        {
        }

        /// <summary>
        /// Set MsgType before MsgData, because the MsgData setter reads MsgType to decide whether
        /// to shorten the text.
        /// </summary>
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
                // A name longer than 16 characters keeps its first 16. A null value throws when
                // Length is read.
                _deviceName = value.Length > 16 ? value.Substring(0, 16) : value;
            }
        }
        private string _msgData;

        public string MsgData
        {
            get => _msgData;
            set
            {
                /*1. 对于XX_NAME, USERDATA是DEV_NAME的长度也是15个字符*/
                if (MsgType == Device_update.DEVICE_RXNAME || MsgType == Device_update.DEVICE_TXNAME)
                {
                    _msgData = value.Length > 16 ? value.Substring(0, 15) : value;
                }
                else
                {
                    _msgData = value;
                }
            }
        }

        public int ChannelIndex;
    }
}
