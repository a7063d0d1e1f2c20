/*
 * Keeps a shared registry of discovered POE devices keyed by name and tracks the selected one.
 * Selecting by name stores a clone from the registry, and clearing a set selection raises the
 * offline and temperature events.
 */
using System;
using System.Collections.Generic;
using DSP.Protocol;
using DSP.Config;
using System.Web;
namespace DSP.Models
{
    public class POEDevManager
    {
        //存储当前所有在线的POE设备
        public static Dictionary<string, POEDevice> SearchedDevices = new Dictionary<string, POEDevice>();

        //当前选择的设备
        static POEDevice currentDevice = null;

        //当前选择的设备下线
        public static event EventHandler<NetEventArgs> CurrentDeviceOfflined;

        public static event EventHandler<NetEventArgs> OffTemperatureSetted;

        public static POEDevice CurrentDevice {
            set {
                // Only a change from a set device to null raises events. Handlers run before the
                // field is cleared, so the getter still returns the old device.
                if (value == null && currentDevice != null)
                {
                    NetEventArgs e = new NetEventArgs();
                    e.obj = currentDevice.Name;
                    EventHelper.RaiseNetEvent(CurrentDeviceOfflined, null, e);
                    EventHelper.RaiseNetEvent(OffTemperatureSetted, null, null);
                }
                currentDevice = value;
            }
            get {
                return currentDevice;
            }
        }

        public static void SetCurrentDevice(string name)
        {
            // An unknown name leaves the current selection unchanged.
            if (SearchedDevices.ContainsKey(name))
            {
                //把当前设备克隆到CurrentDevice
                CurrentDevice = SearchedDevices[name].Clone();
            }            
        }
    }
}
