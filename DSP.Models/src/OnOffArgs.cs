/*
 * Online or offline notice for a named device, dispatched when Type is 1 and handled by
 * Deal_OnOffArgs. Names longer than 16 characters keep their first 16.
 */
using System;

namespace DSP.Models
{
    public class OnOffArgs : DanteApiMsgBase
    {
        public OnOffArgs()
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
    }
}
