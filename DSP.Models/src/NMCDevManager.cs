/*
 * Keeps process-wide static state for the device being worked with: the devices found so far,
 * keyed by name, the selected device and a native handle for it. Selecting a device by name stores
 * a clone of the found entry. Clearing the selection raises CurrentDeviceOfflined with the name of
 * the device being dropped.
 */
namespace DSP.Models
{
    using DSP.Protocol;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// NMC设备管理
    /// </summary>
    public class NMCDevManager
    {
        private static NMCDevice currentDevice;
        private static IntPtr currentIntPtr;

        public static bool CurrentDeviceIsActive = false;
        public static bool IsDeviceParamLoading = false;

        public static event EventHandler<NetEventArgs> CurrentDeviceOfflined;

        /// <summary>
        /// 当前设备
        /// </summary>
        public static NMCDevice CurrentDevice
        {
            get
            {
                return currentDevice;
            }
            set
            {
                //如果当前无设备，断开当前设备，发送事件
                if(value == null && currentDevice != null)
                {
                    NetEventArgs arg = new NetEventArgs();
                    arg.obj = currentDevice.Name;
                    EventHelper.RaiseNetEvent(CurrentDeviceOfflined, null, arg);
                }

                currentDevice = value;
            }
        }

        /// <summary>
        /// 当前设备的IntPtr
        /// </summary>
        public static IntPtr CurrentIntPtr
        {
            get
            {
                return currentIntPtr;
            }
            set
            {
                currentIntPtr = value;
            }
        }

        /// <summary>
        /// 已搜索到的所有设备
        /// </summary>
        public static Dictionary<string, NMCDevice> SearchedDevices = new Dictionary<string, NMCDevice>();

        /// <summary>
        /// 设置当前设备
        /// </summary>
        /// <param name="name"></param>
        public static void SetCurrentDevice(string name)
        {
            if (SearchedDevices.ContainsKey(name))
            {
                // Stores the result of Clone rather than the dictionary entry itself. An unknown
                // name leaves the selection unchanged, and a null name makes ContainsKey throw
                // ArgumentNullException.
                CurrentDevice = SearchedDevices[name].Clone();
            }
        }
    }
}
