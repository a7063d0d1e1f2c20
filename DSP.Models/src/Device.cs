/*
 * Model of one DSP device found on the network. The devInfo constructor unpacks the raw struct
 * into typed properties, decoding names as GB2312 and byte arrays as addresses. The parameterless
 * constructor leaves everything empty. HostDemo, UnHostDemo and DisConnectDev manage the Demo that
 * hosts the device, sharing DemoIP as their state. Clone returns a copy whose two lists can be
 * changed independently.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 搜索到的DSP设备，由设备信息 devInfo 生成；被Demo托管后可连接、下发参数
    /// </summary>
    public class Device : SimpleMvvmToolkit.ModelBase<Device>
    {
        /// <summary>
        /// 设备信息（原始结构体）
        /// </summary>
        public devInfo DevInfo;

        public IPAddress IPAddr { get; set; }
        public IPAddress Gateway { get; set; }
        public EnumDeviceType DeviceType { get; set; }
        /// <summary>
        /// 主机IP（从机时有效，否则为null）
        /// </summary>
        public IPAddress DmIpaddr { get; set; }
        /// <summary>
        /// 托管此设备的Demo IP
        /// </summary>
        public IPAddress DemoIP { get; set; }
        public uint Ssid { get; set; }
        public uint IPID { get { return (uint)IPAddr.Address; } }
        public string version { get; set; }
        public int Scene { get; set; }
        public bool dev_master { get; set; }
        public bool DevLock { get; set; }
        public byte localtx, localrx, dantetx, danterx, dspType;
        public Enum_VideoDpi VideoDpi { get; set; }
        /// <summary>
        /// 吊麦的IP及USB联动静音（pad2[0]）
        /// </summary>
        public IPAddress mc10_ip;
        public bool USBLinkMute;
        public List<string> ListPresetName { get; set; } = new List<string>();
        public UserClass LoginedUser { get; set; }
        public List<UserClass> ListUsers { get; set; } = new List<UserClass>();
        public string conTag;
        public bool IsRuning;
        public bool HBSync;
        public bool Cuds;
        public bool IsConnectOver;

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged(m => m.Name); }
        }

        private Visibility isOnline = Visibility.Collapsed;
        /// <summary>
        /// 是否在线（已被Demo托管并连接）
        /// </summary>
        public Visibility IsOnline
        {
            get { return isOnline; }
            set { isOnline = value; NotifyPropertyChanged(m => m.IsOnline); }
        }

        private bool isSelected;
        /// <summary>
        /// 列表中是否勾选
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; NotifyPropertyChanged(m => m.IsSelected); }
        }

        /// <summary>
        /// 离线设备（未搜索到，只有名称和IP）
        /// </summary>
        public Device()
        {
        }

        public Device(devInfo info)
        {
            DevInfo = info;
            Name = DataConvert.BytesToGB2312(info.name);
            IPAddr = new IPAddress(info.ipaddr);
            Gateway = new IPAddress(info.gateway);
            DeviceType = (EnumDeviceType)info.device_type;
            // An all-zero master address means the device has no master, so DmIpaddr stays null.
            DmIpaddr = info.dm_ipaddr.Any(b => b != 0) ? new IPAddress(info.dm_ipaddr) : null;
            Ssid = info.ssid;
            version = info.version;
            Scene = info.scene;
            // Only the value 1 sets these flags; any other byte reads as false.
            dev_master = info.dm_master == 1;
            DevLock = info.dev_lock == 1;
            localtx = info.localtx;
            localrx = info.localrx;
            dantetx = info.dantetx;
            danterx = info.danterx;
            dspType = info.dspType;
            mc10_ip = new IPAddress(info.mc10_ip);
            // pad2 must hold at least one byte, and only the value 1 turns link mute on.
            USBLinkMute = info.pad2[0] == 1;
            VideoDpi = (Enum_VideoDpi)info.video_dpi;
            // One name per scene entry, in struct order.
            ListPresetName = info.senceInfo.Select(s => DataConvert.BytesToGB2312(s.name)).ToList();
        }

        public Device Clone()
        {
            // The shallow copy shares DevInfo's arrays, the address objects and the user objects.
            // Only the two lists are new, so adding or removing entries on the copy leaves the
            // original's lists unchanged.
            Device device = (Device)MemberwiseClone();
            device.ListPresetName = new List<string>(ListPresetName);
            device.ListUsers = new List<UserClass>(ListUsers);
            return device;
        }

        /// <summary>
        /// 由Demo托管
        /// </summary>
        public void HostDemo(IPAddress demoip)
        {
            // Only records the host; IsOnline is not changed here.
            DemoIP = demoip;
        }

        /// <summary>
        /// 解除Demo托管
        /// </summary>
        public void UnHostDemo()
        {
            IsOnline = Visibility.Collapsed;
            DemoIP = null;
        }

        /// <summary>
        /// 断开与设备的连接
        /// </summary>
        public void DisConnectDev()
        {
            // DemoIP is read here, so calling this after UnHostDemo passes null as the Demo
            // address.
            CmdManager.DisConnect(DemoIP, IPAddr, string.Empty);
            DevManager.OfflineDevice(IPAddr);
        }
    }
}
