/*
 * Holds the bindable list of Dante devices. A DeviceIpFilter event from CommonMsgManager cuts the
 * list down to the devices whose address is in the event's IP array. SortDevices reorders the list
 * by address.
 */
using SimpleMvvmToolkit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using DSP.Models;
using DSP.Protocol;

namespace DSP.ViewModels
{
    public class DanteDeviceListViewModel : ViewModelBase<DanteDeviceListViewModel>
    {
        private ObservableCollection<DanteDevice> deviceList = new ObservableCollection<DanteDevice>();
        public ObservableCollection<DanteDevice> DeviceList
        {
            get { return deviceList; }
            set
            {
                deviceList = value;
                NotifyPropertyChanged(m => m.DeviceList);
            }
        }
        public ObservableCollection<DanteDevice> DanteDevicesCache = new ObservableCollection<DanteDevice>();
        public DanteDeviceListViewModel()
        {
            registerEvent();
        }

        private void registerEvent()
        {
            CommonMsgManager.DeviceIpFilter += CommonMsgManager_DeviceIpFilter;
        }

        private void CommonMsgManager_DeviceIpFilter(object sender, NetEventArgs e)
        {
            // Nothing is filtered when the event carries no object or there are no devices yet.
            if (e.obj == null || (DeviceList.Count < 1))
                return;
            List<IPAddress> IpAddrList = (e.obj as IPAddress[]).ToList();
            ObservableCollection<DanteDevice> cache = new ObservableCollection<DanteDevice>(DeviceList);
            ObservableCollection<DanteDevice> cache1 = new ObservableCollection<DanteDevice>();
            foreach (DanteDevice item in cache)
            {
                // Matching compares address values, so each device is kept at most once, even if
                // its IP repeats in the array.
                if (IpAddrList.Exists(x => x.Equals(item.IPAddr)))
                    cache1.Add(item);
            }
            //cache 1中的设备已经在要过滤的IP地址中了
            DeviceList.Clear();
            // Assigning through the property raises the change notification, so bindings pick up
            // the new collection.
            DeviceList = new ObservableCollection<DanteDevice>(cache1);
            cache.Clear();
            cache1.Clear();
        }
        public void SortDevices()
        {
            DeviceList = new ObservableCollection<DanteDevice>(
                deviceList.OrderBy(d => d.IPAddr.GetAddressBytes()[0])
                .ThenBy(d => d.IPAddr.GetAddressBytes()[1])
                .ThenBy(d => d.IPAddr.GetAddressBytes()[2])
                .ThenBy(d => d.IPAddr.GetAddressBytes()[3])
                );
        }

    }
}
