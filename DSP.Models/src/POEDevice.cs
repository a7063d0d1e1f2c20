/*
 * A bindable model of one POE device for a WPF view. Each property setter raises PropertyChanged
 * so bound controls refresh. The IsConnected setter also sets the connect-button caption and the
 * upgrade-button visibility from application resources. Clone copies the identity fields into a
 * new instance that is marked connected. The string indexer supplies validation messages for Name
 * through IDataErrorInfo.
 */
using System;
using System.ComponentModel;
using System.Media;
using System.Net;
using System.Text;
using System.Windows;
using DSP.Config;
using DSP.Protocol;

namespace DSP.Models
{
    /// <summary>
    /// POE设备实体
    /// </summary>
    public class POEDevice : INotifyPropertyChanged, IDataErrorInfo
    {

        #region 属性

        private bool isSelected;   //是否选中

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; NotifyPropertyChanged("IsSelected"); }
        }

        private string name;           //设备名称

        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged("Name"); }
        }

        private short channelCount = 2;//通道总数

        /// <summary>
        /// 通道总数
        /// </summary>
        public short ChannelCount
        {
            get { return channelCount; }
            set { channelCount = value; NotifyPropertyChanged("ChannelCount"); }
        }

        private string version;    //固件版本

        /// <summary>
        /// 固件版本
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; NotifyPropertyChanged("Version"); }
        }

        private Visibility devUpgradeVisibility = Visibility.Collapsed;

        /// <summary>
        /// 升级按钮是否可见
        /// </summary>
        public Visibility DevUpgradeVisibility
        {
            get { return devUpgradeVisibility; }
            // Notifies only on an actual change, so setting the same value again does not refresh
            // bindings.
            set { if (devUpgradeVisibility != value) { devUpgradeVisibility = value; NotifyPropertyChanged("DevUpgradeVisibility"); } }
        }

        private POEDeviceType deviceType = POEDeviceType.Unknown;//设备类型

        /// <summary>
        /// 设备类型
        /// </summary>
        public POEDeviceType DeviceType
        {
            get { return deviceType; }
            // Unlike the other setters, this one raises no PropertyChanged.
            set { deviceType = value; }
        }

        private bool isConnected;  //是否连接


        /// <summary>
        /// 是否连接
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
            set {
                isConnected = value;
                // When connected, the caption comes from the "unconnect" resource, so the button
                // offers disconnection, and the upgrade button becomes visible. When disconnected,
                // the caption comes from "devConnect" and the upgrade button collapses.
                if (isConnected)
                {
                    DevConnectTxt = Application.Current.TryFindResource("unconnect").ToString();
                    DevUpgradeVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    DevConnectTxt = Application.Current.TryFindResource("devConnect").ToString();
                    DevUpgradeVisibility = System.Windows.Visibility.Collapsed;
                }
                // Raised after the caption and visibility have been updated, so handlers see a
                // consistent state.
                NotifyPropertyChanged("IsConnected"); }
        }

        private IPAddress ipaddr; //IP

        /// <summary>
        /// IP
        /// </summary>
        public IPAddress IPAddr
        {
            get { return ipaddr; }
            set { ipaddr = value; NotifyPropertyChanged("IPAddr"); }
        }

        /// <summary>
        /// Starts with the disconnected caption, matching isConnected's default of false. This
        /// initializer runs on every construction, so it needs Application.Current and a
        /// "devConnect" resource to exist.
        /// </summary>
        private string devConnectTxt = Application.Current.TryFindResource("devConnect").ToString();

        /// <summary>
        /// 连接按钮文字
        /// </summary>
        public string DevConnectTxt
        {
            get { return devConnectTxt; }
            set { if (devConnectTxt != value) { devConnectTxt = value; NotifyPropertyChanged("DevConnectTxt"); } }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public POEDevice Clone()
        {
            POEDevice dev = new POEDevice();
            // IPAddress is a reference type, so the clone shares the same address object rather
            // than a copy.
            dev.IPAddr = this.IPAddr;
            dev.Name = this.Name;
            dev.Version = this.Version;
            dev.ChannelCount = this.ChannelCount;
            // Going through the IsConnected setter also gives the clone the "unconnect" caption
            // and a visible upgrade button. DeviceType is not copied and stays Unknown.
            dev.IsConnected = true;
            return dev;
        }
        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region IDataErrorInfo 成员

        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                // Only Name is validated. Every other column returns an empty string, which
                // binding treats as valid.
                if (columnName == "Name")
                {
                    if (string.IsNullOrEmpty(this.Name))
                    {
                        result = "设备名称不能为空";
                    }
                    else if (Encoding.UTF8.GetByteCount(this.Name) > 15)
                    {
                        // The limit counts UTF-8 bytes, not characters. For example, five Chinese
                        // characters take 15 bytes and pass, while six take 18 bytes and fail.
                        result = "长度不能超过15个字符,每个汉字占3个字符";
                    }
                }

                return result;
            }
        }

        public string Error
        {
            // Always empty, so errors are reported only per property through the indexer.
            get { return string.Empty; }
        }

        #endregion
    }
}
