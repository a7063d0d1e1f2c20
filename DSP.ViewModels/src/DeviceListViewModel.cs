/*
 * Keeps an observable list of discovered devices for binding. The constructor subscribes to static
 * search-reply and offline events. Each reply is filtered by device type against the version info,
 * then by brand against the decrypted package device ID, and merged into
 * DevManager.SearchedDevices and DeviceList. Offline events hide a device, while each accepted
 * reply re-marks devices with a connected demo as Visible.
 */
using System;
using System.Linq;
using SimpleMvvmToolkit;
using DSP.Models;
using System.Collections.ObjectModel;
using DSP.Common;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Config;
using System.Windows;
using System.Net;

namespace DSP.ViewModels
{
    public class DeviceListViewModel : ViewModelBase<DeviceListViewModel>
    {
        public ObservableCollection<Device> DeviceList
        {
            get { return deviceList; }
            set
            {
                deviceList = value;
                NotifyPropertyChanged(m => m.DeviceList);
            }
        }

        /// <summary>
        /// Initialized here so the handlers can Add to it before any assignment through the setter.
        /// </summary>
        private ObservableCollection<Device> deviceList = new ObservableCollection<Device>();

        public DeviceListViewModel()
        {
            // Each new instance adds its own handlers to the static events, so every instance
            // processes each reply.
            registEvent();
        }

        /// <summary>
        /// 调整设备顺序，暂时按将在线排在前面，其次将IP从小到大排
        /// </summary>
        public void SortDevices()
        {
            DeviceList = new ObservableCollection<Device>(
                deviceList
                .OrderBy(d => d.IsOnline)           //在线的排在前面
                .ThenBy(d => d.IPAddr.GetAddressBytes()[0])
                .ThenBy(d => d.IPAddr.GetAddressBytes()[1])
                .ThenBy(d => d.IPAddr.GetAddressBytes()[2])
                .ThenBy(d => d.IPAddr.GetAddressBytes()[3])
                );
        }
        //注册CommonMsgManager的事件
        private void registEvent()
        {
            CommonMsgManager.DevicesGetted += MsgManager_DevicesGetted;
            DevManager.DeviceOfflined += DevManager_CurrentDeviceOfflined;
        }
        /// <summary>
        /// 当当前设备掉线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_CurrentDeviceOfflined(object sender, NetEventArgs e)
        {
            // Only devices tracked in DevManager.Demos are hidden, and only the first list entry
            // with that IP.
            if (DevManager.Demos.ContainsKey(e.IP))
            {
                foreach (Device d in DeviceList)
                {
                    if (d.IPAddr.Equals(e.IP))
                    {
                        d.IsOnline = System.Windows.Visibility.Hidden;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 收到新设备的搜索回复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MsgManager_DevicesGetted(object sender, NetEventArgs e)
        {
            // Replies with no payload are ignored.
            if (e.obj == null)
                return;

            devInfo devInfo = (devInfo)e.obj;

            //过滤非本公司的设备
            if (CommData.VerInfo.FirstOrDefault(a => a.Sc_DeviceType == devInfo.device_type) == null)
            {

                // An unknown device type is dropped, unless it is XD_NET or A_Net and XN100
                // appears in the version info.
                if((devInfo.device_type == (uint)EnumDeviceType.XD_NET||devInfo.device_type == (uint)EnumDeviceType.A_Net) && 
                    CommData.VerInfo.Exists(a=>a.Sc_DeviceType == (uint)EnumDeviceType.XN100))
                {
                    
                }
                else return ;
            }
            var d = new Device(devInfo);
            //过滤其它公司的设备
            try
            {
                // Without package info, no device gets past the brand filter.
                if (ConfigHelper.PackageInfoData == null)
                    return ;
                int intBrandID = 0;
                string strDevID = DESEncrypt.Decrypt(ConfigHelper.PackageInfoData.DevID);

                // A package device ID that does not parse as an integer drops the device. When it
                // does parse, the value compared with the reply's oem_brand is the constant
                // assigned on the next line.
                if (int.TryParse(strDevID, out intBrandID))
                {
                    intBrandID = 1730;                
                    if (intBrandID != devInfo.oem_brand)//非同一品牌的设备，需支持相近ID的兼容性
                    {
                        // A device with a different brand still passes if any one of three checks
                        // holds: the wildcard device ID, the root ID for the company name, or the
                        // same first three digits.
                        if (!isAllDeviceID(strDevID, devInfo.oem_brand.ToString()) && !isRootID(strDevID, ConfigHelper.PackageInfoData.companyInfo.name_cn) &&
                            !isRootAll(strDevID, devInfo.oem_brand.ToString()))
                            return;
                    }
                }
                else
                    return;
                
            }
            catch (Exception)
            {
                // Any exception drops the reply after logging, such as Substring on an ID shorter
                // than three characters.
                LogHelper.WriteLog("brand is error");
                return ;
            }

            if (sender != null)
                d.conTag = sender.ToString();
            d.IsRuning = true;
            //增加服务器搜索列表
            if (DevManager.SearchedDevices.ContainsKey(new IPAddress(devInfo.ipaddr)))
            {
                if (sender != null)
                    DevManager.SearchedDevices[new IPAddress(devInfo.ipaddr)].conTag = sender.ToString();
                DevManager.SearchedDevices[d.IPAddr].Name = d.Name;
            }
            else
            {
                DevManager.SearchedDevices.Add(d.IPAddr, d);
                //增加服务器搜索列表
                DeviceList.Add(d);
            }

            //将已连接上的设备正常显示
            foreach (Device dev in DeviceList)
            {
                // Only sets Visible, so devices without a matching demo keep their current state.
                if (DevManager.Demos.Values.Any(c => c.Device != null && c.Device.IPAddr.Equals(dev.IPAddr)))
                {
                    dev.IsOnline = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 设备ID的前三位是否相同
        /// </summary>
        /// <param name="strDevID"></param>
        /// <param name="oemBrand"></param>
        /// <returns></returns>
        bool isRootAll(string strDevID, string oemBrand)
        {
            // For example, "12345" and "12399" share "123" and return true. Either string shorter
            // than three characters throws.
            string strRoot = strDevID.Substring(0, 3); ;
            if (strRoot == oemBrand.Substring(0, 3))
                return true;


            return false;
        }

        /// <summary>
        /// 是否在设备ID处改为99
        /// </summary>
        /// <param name="devID"></param>
        /// <param name="searchedDevID"></param>
        /// <returns></returns>
        bool isAllDeviceID(string devID, string searchedDevID)
        {
            // For example, devID "12399" with searched ID "12345" matches on "123" and ends in
            // "99", so the result is true. A devID whose length is not five returns false.
            if (devID.Length == 5 && searchedDevID.Length > 3)
            {
                return ((devID.Substring(0, 3) == searchedDevID.Substring(0, 3)) && (devID.Substring(3, 2) == "99"));
            }
            return false;
        }

        /// <summary>
        /// 是否为根ID
        /// </summary>
        /// <param name="devID"></param>
        /// <param name="brandName"></param>
        /// <returns></returns>
        bool isRootID(string devID, string brandName)
        {
            // Both the ID and the company name must match exactly.
            if (devID == "65537" && brandName == "F-ALL")
                return true;
            return false;
        }
    }
}
