/*
 * Lock message for a named device, dispatched when Type is 3. Names longer than 16 characters keep
 * their first 16, and a null name throws in the setter.
 */
using System;

namespace DSP.Models
{
    public class DevLockStatus : DanteApiMsgBase
    {
        public DevLockStatus()
        {
        }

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

        public int LockState { get; set; }
    }
}
