/*
 * Keeps the observable list of upgradeable devices that answered a network search, fed by static
 * events from CommonMsgManager. The constructor subscribes three handlers. Two handlers add a
 * device or panel when its type is accepted and its IP address is not already listed, recording
 * the port the reply came in on. The third narrows the list to the addresses carried by a filter
 * event. Sorting and filtering assign a whole new collection, so bound views rely on the
 * DeviceList setter's change notification rather than on collection events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using DSP.Config;
using DSP.Protocol;
using SimpleMvvmToolkit;


namespace DSP.Upgrade
{
    /// <summary>
    /// 设备列表数据类型
    /// </summary>
    public class DeviceListViewModel : ViewModelBase<DeviceListViewModel>
    {
        /// <summary>
        /// 升级设备列表
        /// </summary>
        ObservableCollection<UpgrageDevice> _deviceList;
        /// <summary>
        /// 升级设备对象类型
        /// </summary>
        public ObservableCollection<UpgrageDevice> DeviceList
        {
            get { return _deviceList; }
            set
            {
                this._deviceList = value;
                // Sorting and filtering replace the collection instead of editing it, so without
                // this notification a bound grid would keep showing the old collection.
                this.NotifyPropertyChanged(vm => vm.DeviceList);

            }
        }
        /// <summary>
        /// 网口端口列表
        /// </summary>
        List<int> NetworkPorts;

        /// <summary>
        /// 设备列表数据模型的实例初始化
        /// </summary>
        public DeviceListViewModel()
        {
            DeviceList = new ObservableCollection<UpgrageDevice>();
            NetworkPorts = new List<int>();
            Initialize();
        }



        /// <summary>
        /// 对设备列表进行排序
        /// </summary>
        public void SortDevices()
        {
            DeviceList = new ObservableCollection<UpgrageDevice>(DeviceList.OrderBy(d => d.IPAddr.GetAddressBytes()[0]).ThenBy(d => d.IPAddr.GetAddressBytes()[1]).ThenBy(d => d.IPAddr.GetAddressBytes()[2]).ThenBy(d => d.IPAddr.GetAddressBytes()[3]));
        }

        /// <summary>
        /// 初始化设备列表
        /// </summary>
        private void Initialize()
        {
            // Each constructed instance adds its own handlers to these static events.
            CommonMsgManager.DevicesGetted += new EventHandler<NetEventArgs>(CommonMsgManager_DevicesGetted);
            CommonMsgManager.PannelGetted += CommonMsgManager_PannelGetted;
            CommonMsgManager.DeviceIpFilter += new EventHandler<NetEventArgs>(CommonMsgManager_DeviceIpFilter);
        }

        /// <summary>
        /// 设备IP地址过滤网口处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CommonMsgManager_DeviceIpFilter(object sender, NetEventArgs e)
        {
            
            // A null payload or an empty list leaves the list unchanged.
            if (e.obj == null || (DeviceList.Count < 1))
            {
                return;
            }

            // The payload is read as an array of IPAddress values.
            List<IPAddress> p = (e.obj as IPAddress[]).ToList<IPAddress>();


            // The loop reads this snapshot, because DeviceList is cleared and replaced afterwards.
            var tempList = new ObservableCollection<UpgrageDevice>(DeviceList);

            ObservableCollection<UpgrageDevice> tempInsertList=new ObservableCollection<UpgrageDevice>();

            foreach (var d in tempList)
            {
                if (p.Exists(x => x.Equals(d.IPAddr)))
                {
                    tempInsertList.Add(d);
                }
            }
            DeviceList.Clear();

            // Assigning through the setter raises the property change, so the view switches to the
            // filtered list.
            DeviceList = new ObservableCollection<UpgrageDevice>(tempInsertList);

            tempList.Clear();
            tempInsertList.Clear();
                
         }

        /// <summary>
        /// 获得微机模块消息处理
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">数据</param>
        void CommonMsgManager_PannelGetted(object sender, NetEventArgs e)
        {
            try
            {
                // If the payload is not a tag_pannel, the cast throws and the empty catch below
                // drops the message.
                DataStructs.tag_pannel device = (DataStructs.tag_pannel)e.obj;

               
                {
                    System.Diagnostics.Debug.WriteLine(device.ptype.ToString()??"");
                }
                // Accepts panels of the selected upgrade type, plus the two NCP types whatever
                // type is selected.
                if (device.ptype != CommonData.UpgradeDeviceType && device.ptype != (int)EnumDeviceType.TYPE_NCP_OLED && device.ptype !=(int)EnumDeviceType.TYPE_NCP_8K)
                {
                    return;
                }

                // Both handlers look up the same list by address, so a repeated reply, or a panel
                // and a device sharing one IP, adds only one entry.
                UpgrageDevice item = DeviceList.FirstOrDefault(c => c.IPAddr.Equals(new IPAddress(device.ipadddr)));
                if (item == null)
                {
                    var udeive = new UpgrageDevice(device);
                    udeive.MsgPort = e.port;
                    DeviceList.Add(udeive);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 升级设备消息处理
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">数据</param>
        void CommonMsgManager_DevicesGetted(object sender, NetEventArgs e)
        {
            // No try block surrounds this cast, so a payload that is not a devInfo throws out of
            // the handler.
            DataStructs.devInfo device = (DataStructs.devInfo)e.obj;

            // Accepts the selected type and a fixed set of other types whatever is selected;
            // TYPE_32D is accepted only when the selected type is TYPE_NORMAL.
            if (device.device_type != CommonData.UpgradeDeviceType && device.device_type != (int)EnumDeviceType.TYPE_NCP_OLED && device.device_type != (int)EnumDeviceType.TYPE_TIANGONG && device.device_type != (int)EnumDeviceType.TYPE_nmc && device.device_type != (int)EnumDeviceType.TYPE_axe_8000III && device.device_type != (int)EnumDeviceType.TYPE_axe_8000I && device.device_type != (int)EnumDeviceType.TYPE_swd_16 && device.device_type != (int)EnumDeviceType.TYPE_axe_128N && device.device_type != (int)EnumDeviceType.TYPE_rnn && device.device_type != (int)EnumDeviceType.TYPE_NCP_8K && !((device.device_type == (int)EnumDeviceType.TYPE_32D) && (CommonData.UpgradeDeviceType == (int)EnumDeviceType.TYPE_NORMAL)))
            {
                return;
            }


            // A device whose address is already listed, whether it came from this handler or from
            // the panel handler, is not added again.
            UpgrageDevice item = DeviceList.FirstOrDefault(c => c.IPAddr.Equals(new IPAddress(device.ipaddr)));
            if (item == null)
            {
                var udeive = new UpgrageDevice(device);
                udeive.MsgPort = e.port;
                DeviceList.Add(udeive);
            }
        }


        

    }
}
