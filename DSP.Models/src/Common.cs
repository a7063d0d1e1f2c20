/*
 * Keeps static, process-wide state for demo units that host another device: searched devices by
 * IP, the demo table keyed by demo IP, and the selected demo. OnlineDevice attaches a hosted
 * device to a registered demo and marks it online. OfflineDevice finds the demo hosting a given
 * device IP, raises DeviceOfflined, marks the device offline, and tears down the hosting, the
 * level notification and the channel mapping. GetDevIP reports which device a demo hosts, and
 * CurrentDante holds the Dante view in use.
 */
using DSP.Config;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;

namespace DSP.Models
{
    public class DevManager
    {
        #region Dmeo Manager
        
        #region Demo Event
        /// <summary>
        /// 设备下线事件
        /// </summary>
        public static event EventHandler<NetEventArgs> DeviceOfflined;
        #endregion

        public static Dictionary<IPAddress, Device> SearchedDevices = new Dictionary<IPAddress, Device>();
        public static List<UserClass> CurrentUserList = new List<UserClass>();
        public static DemoDevice CurrentDemo;
        /// <summary>
        /// Keyed by demo IP. No method in this class adds entries, and OnlineDevice and GetDevIP
        /// act only on IPs already present.
        /// </summary>
        public static Dictionary<IPAddress, DemoDevice> Demos = new Dictionary<IPAddress, DemoDevice>();
        /// <summary>
        /// 设置当前demo设备
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="deviceType"></param>
        public static void SetCurrentDemo(IPAddress ip, EnumDeviceType deviceType)
        {
            // A known demo is reused with its hosted Device, and deviceType is ignored. An unknown
            // IP gets a new DemoDevice held only in CurrentDemo, not in Demos.
            if (Demos.ContainsKey(ip))
                CurrentDemo = Demos[ip];
            else
            {
                CurrentDemo = new DemoDevice();
                CurrentDemo.DemoIP = ip;
                CurrentDemo.DeviceType = deviceType;
            }
        }
        /// <summary>
        /// Demo托管设备上线
        /// </summary>
        /// <param name="demoip">demoip</param>
        /// <param name="dev">被托管设备</param>
        public static void OnlineDevice(IPAddress demoip, Device dev)
        {

            // Unregistered demo IPs are ignored, so nothing is marked online.
            if (Demos.ContainsKey(demoip))
            {
                // The searched entry may be a different object from dev, so both are marked
                // visible.
                if (SearchedDevices.ContainsKey(dev.IPAddr))
                {
                    SearchedDevices[dev.IPAddr].IsOnline = Visibility.Visible;
                }
                dev.IsOnline = Visibility.Visible;
                Demos[demoip].Device = dev;
            }
        }
        /// <summary>
        /// Demo托管设备下线
        /// </summary>
        /// <param name="devip">被托管设备</param>
        public static void OfflineDevice(IPAddress devip)
        {
            // With no match, FirstOrDefault yields a default pair whose Key and Value are null,
            // which the next check filters out.
            var result = Demos.FirstOrDefault(kv => kv.Value.Device != null && kv.Value.Device.IPAddr.Equals(devip));
            if (result.Key != null && result.Value != null)
            {
                NetEventArgs net = new NetEventArgs();
                net.IP = result.Key;
                // Raised before any teardown, with a null sender and the demo IP rather than the
                // device IP.
                EventHelper.RaiseNetEvent(DeviceOfflined, null, net);
                if (SearchedDevices.ContainsKey(devip))
                {
                    SearchedDevices[devip].IsOnline = Visibility.Collapsed;
                }
                // A failure while unhosting is swallowed so the steps in the finally block still
                // run.
                try
                {
                    Demos[result.Key].Device.UnHostDemo();
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Reads the hosted device's IP, so it must run before Device is set to null
                    // below.
                    CmdManager.CloseLevelNotify(result.Key, result.Value.Device.IPAddr, string.Empty);//通知Demo关闭电平通知
                    if (UDPCollection.DicUDPHelper.ContainsKey(result.Key))//清空设备通道映射
                        UDPCollection.DicUDPHelper[result.Key].Clear();
                    Demos[result.Key].Device = null;
                }
            }
        }
        /// <summary>
        /// 获取指定Demo托管的设备IP
        /// </summary>
        /// <param name="demoIp"></param>
        /// <returns></returns>
        public static IPAddress GetDevIP(IPAddress demoIp)
        {
            // Returns null both for an unknown demo IP and for a demo that hosts no device.
            if (Demos.ContainsKey(demoIp) && Demos[demoIp].Device != null)
            {
                return Demos[demoIp].Device.IPAddr;
            }
            else
                return null;
        }

        #endregion

        #region Dante界面
        /// <summary>当前Dante界面</summary>
        private static Dante currentDante;
        /// <summary>当前Dante界面</summary>
        public static Dante CurrentDante { get => currentDante; set => currentDante = value; }
        #endregion

    }
    /// <summary>
    /// Demo托管对象
    /// </summary>
    public class DemoDevice
    {
        /// <summary>
        /// Demo IP
        /// </summary>
        public IPAddress DemoIP;
        /// <summary>
        /// Demo设备型号
        /// </summary>
        public EnumDeviceType DeviceType;
        /// <summary>
        /// 被托管设备
        /// </summary>
        public Device Device;
        /// <summary>
        /// Demo用户
        /// </summary>
        public Userice Userice;
    }


}
