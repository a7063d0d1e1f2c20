/*
 * Holds the state of one network camera found through ONVIF discovery, for binding in a UI; each
 * settable property raises PropertyChanged under its own name. The constructor takes the first
 * discovery address as Url and derives IP and Name from it and from the first scope.
 * FillDeviceInfo then copies identity fields from a device information response. SetNetworkConfig
 * overwrites IP and sets NetMask from the IPv4 interface settings. Url, Username, Password and
 * Services are plain fields and raise no notification.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DSP.Common;
using SharpOnvifClient;
using SharpOnvifClient.DeviceMgmt;

namespace DSP.Models.IPC
{
    public class IpCamera : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name and does nothing when there are no
        /// subscribers. Every caller passes the property name as a string literal, so renaming a
        /// property means updating its literal too.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; NotifyPropertyChanged("Name"); }
        }

        private string mGateway;
        public string Gateway
        {
            get { return mGateway; }
            set { mGateway = value; NotifyPropertyChanged("Gateway"); }
        }

        private bool mIsDhcp;
        public bool IsDhcp
        {
            get { return mIsDhcp; }
            set
            {
                mIsDhcp = value;
                NotifyPropertyChanged("IsDhcp");
            }
        }

        private string mIP;
        public string IP
        {
            get { return mIP; }
            set { mIP = value; NotifyPropertyChanged("IP"); }
        }

        private string mNetMask;
        public string NetMask
        {
            get { return mNetMask; }
            set { mNetMask = value; NotifyPropertyChanged("NetMask"); }
        }

        private string mFirmwareVersion;
        public string FirmwareVersion
        {
            get { return mFirmwareVersion; }
            set { mFirmwareVersion = value; NotifyPropertyChanged("FirmwareVersion"); }
        }

        private string mHardwareId;
        public string HardwareId
        {
            get { return mHardwareId; }
            set { mHardwareId = value; NotifyPropertyChanged("HardwareId"); }
        }


        private string mManufacturer;
        public string Manufacturer
        {
            get { return mManufacturer; }
            set { mManufacturer = value; NotifyPropertyChanged("Manufacturer"); }
        }

        /// <summary>
        /// Pan and tilt speeds start at 10 and are stored as given; nothing in this class bounds
        /// them.
        /// </summary>
        private UInt16 mHorizontalSpeed = 10;
        public UInt16 HorizontalSpeed
        {
            get { return mHorizontalSpeed; }
            set { mHorizontalSpeed = value; NotifyPropertyChanged("HorizontalSpeed"); }
        }

        private UInt16 mVerticalSpeed = 10;
        public UInt16 VerticalSpeed
        {
            get { return mVerticalSpeed; }
            set { mVerticalSpeed = value; NotifyPropertyChanged("VerticalSpeed"); }
        }

        private string mPanTiltPositionSpace;


        private string mModel;
        public string Model
        {
            get { return mModel; }
            set { mModel = value; NotifyPropertyChanged("Model"); }
        }

        private string mSerialNumber;

        public string SerialNumber
        {
            get { return mSerialNumber; }
            set { mSerialNumber = value; NotifyPropertyChanged("SerialNumber"); }
        }



        public string Url;

        private bool mIsOnline;
        public bool IsOnline
        {
            get { return mIsOnline; }
            set { mIsOnline = value; NotifyPropertyChanged("IsOnline"); }
        }

        public string Username;
        public string Password;

        /// <summary>
        /// The constructor creates this list. Assigning a new collection raises PtzPresets, but
        /// adding to the existing one notifies only through ObservableCollection's own events.
        /// </summary>
        private ObservableCollection<PtzPresetNode> mPtzPresets;
        public ObservableCollection<PtzPresetNode> PtzPresets
        {
            get { return mPtzPresets; }
            set { mPtzPresets = value; NotifyPropertyChanged("PtzPresets"); }
        }


        public string[] Services;

        public IpCamera(OnvifDiscoveryResult discoveryResult)
        {
            Url = discoveryResult.Addresses[0];
            this.IP = discoveryResult.Addresses[0].Split('/')[2].Split(':').First();
            // Name is the text after the last '/' of the first scope, so a scope ending in
            // "/name/Cam1" gives "Cam1".
            this.Name = discoveryResult.Scopes[0].Split('/').Last();
            PtzPresets = new ObservableCollection<PtzPresetNode>();
        }

        public void FillDeviceInfo(GetDeviceInformationResponse deviceInfo)
        {
            this.FirmwareVersion = deviceInfo.FirmwareVersion;
            this.HardwareId = deviceInfo.HardwareId;
            this.Manufacturer = deviceInfo.Manufacturer;
            this.Model = deviceInfo.Model;
            this.SerialNumber = deviceInfo.SerialNumber;
        }

        public void SetNetworkConfig(IPv4NetworkInterface Ipv4)
        {

            // IsDhcp is assigned first because the branch below reads the property back to choose
            // the source. With DHCP, the address and prefix come from FromDHCP; otherwise they
            // come from the first Manual entry, which must exist or indexing throws. In both cases
            // the prefix length is turned into the NetMask text by
            // MyConvert.PrefixLengthToSubnetMask.
            this.IsDhcp = Ipv4.Config.DHCP;
            if (IsDhcp)
            {
                IP = Ipv4.Config.FromDHCP.Address.ToString();
                NetMask = MyConvert.PrefixLengthToSubnetMask(Ipv4.Config.FromDHCP.PrefixLength);
            }
            else
            {
                IP = Ipv4.Config.Manual[0].Address;
                NetMask = MyConvert.PrefixLengthToSubnetMask(Ipv4.Config.Manual[0].PrefixLength);
            }
        }
    }
}
