/*
 * Holds one discovered DSP device for data binding: name, versions, address, switch and microphone
 * states, and connection state. Each setter raises PropertyChanged so bound views refresh. Setting
 * IsConnected also updates two derived display values, the connect button text taken from
 * application resources and the upgrade button visibility, so they always match the connection
 * state it sets. Clone copies the identity and connection fields into a new instance, and the
 * IDataErrorInfo indexer validates Name for input forms.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Net;
using DSP.Protocol;
using DSP.Common;

namespace DSP.Models
{
    public class NMCDevice : INotifyPropertyChanged, IDataErrorInfo
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged on every assignment, even an unchanged one, unlike
        /// DevUpgradeVisibility and DevConnectTxt, which notify only on a real change.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }


        private bool isSelected;

        /// <summary>
        /// Plain public field with no change notification, so bindings do not see updates to it.
        /// </summary>
        public bool IsSearchedDev = false;
        #endregion
        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }
        private string version;
        public string Version
        {
            get { return version; }
            set
            {
                version = value;
                NotifyPropertyChanged("Version");

            }
        }
        private string version1;
        public string Version1
        {
            get { return version1; }
            set
            {
                version1 = value;

                NotifyPropertyChanged("Version1");
            }
        }

        private bool _switchStatus = false;

        public bool SwitchStatus
        {
            get { return _switchStatus; }
            set
            {
                _switchStatus = value;
                NotifyPropertyChanged("SwitchStatus");
            }
        }

        private Visibility _switchVisibility;

        public Visibility SwitchVisibility
        {
            get { return _switchVisibility; }
            set
            {
                _switchVisibility = value;
                NotifyPropertyChanged("SwitchVisibility");
            }
        }

        private MicSpeakStatus _speakStatus;

        public MicSpeakStatus SpeakStatus
        {
            get { return _speakStatus; }
            set
            {
                _speakStatus = value;
                NotifyPropertyChanged("SpeakStatus");
            }
        }

        /// <summary>
        /// Starts collapsed to match a disconnected device; IsConnected switches it between Visible
        /// and Collapsed.
        /// </summary>
        private Visibility devUpgradeVisibility = Visibility.Collapsed;
        public Visibility DevUpgradeVisibility
        {
            get
            {

                return devUpgradeVisibility;
            }
            set
            {
                if (devUpgradeVisibility != value)
                {
                    devUpgradeVisibility = value;
                    NotifyPropertyChanged("DevUpgradeVisibility");

                }
            }
        }

        public DateTime LastTime { get; set; } = DateTime.Now;

        public DeviceCoreType DeviceCoreType { get; set; }

        /// <summary>
        /// Initialised from the devConnect resource so the text fits a disconnected device before
        /// IsConnected is ever set. It needs a running Application holding that key, because
        /// TryFindResource returns null for a missing key and ToString would then throw.
        /// </summary>
        private string devConnectTxt = Application.Current.TryFindResource("devConnect").ToString();

        private bool isConnected;
        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
            // Connected shows the unconnect text and the upgrade button, and disconnected shows
            // devConnect and hides it. Both derived values are set before IsConnected's own
            // notification, so its listeners already see matching text and visibility.
            set
            {
                isConnected = value;
                if (isConnected)
                {
                    DevConnectTxt = Application.Current.TryFindResource("unconnect").ToString();
                    DevUpgradeVisibility = Visibility.Visible;
                }
                else
                {
                    DevConnectTxt = Application.Current.TryFindResource("devConnect").ToString();
                    DevUpgradeVisibility = Visibility.Collapsed;
                }
                NotifyPropertyChanged("IsConnected");
            }
        }

        private IPAddress ipaddr = null;
        public IPAddress IPAddr
        {
            get { return ipaddr; }
            set
            {
                ipaddr = value;
                NotifyPropertyChanged("IPAddr");
            }
        }

        public string DevConnectTxt
        {
            get { return devConnectTxt; }
            set
            {
                if (devConnectTxt != value)
                {
                    devConnectTxt = value;
                    NotifyPropertyChanged("DevConnectTxt");
                }
            }
        }


        /// <summary>
        /// Copies address, name, both versions, connection state and core type, leaving selection,
        /// switch, speak state, IsSearchedDev and LastTime at their defaults. Assigning IsConnected
        /// recomputes the button text and upgrade visibility for the copy.
        /// </summary>
        public NMCDevice Clone()
        {
            NMCDevice d = new NMCDevice();
            d.IPAddr = this.IPAddr;
            d.Name = this.Name;
            d.Version = this.Version;
            d.version1 = this.version1;
            d.IsConnected = this.IsConnected;
            d.DeviceCoreType = this.DeviceCoreType;

            return d;
        }

        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Validates Name only; any other column returns an empty string, meaning no error. A null
        /// or empty name gets the empty-name message, and a name over 15 UTF-8 bytes gets the
        /// length message, which wins because it is checked second. For example, five CJK
        /// characters take 15 bytes and pass, six take 18 and fail, and 15 ASCII letters pass.
        /// </summary>
        public String this[string columnName]
        {
            get
            {
                String result = string.Empty;
                if (columnName == "Name")
                {
                    if (string.IsNullOrEmpty(Name))
                        result = "设备名称不能为空";
                    if (Name != null && System.Text.Encoding.UTF8.GetByteCount(Name) > 15)
                        result = "长度不能超过15个字符,每个汉字占3个字符";
                }
                return result;
            }
        }

        /// <summary>
        /// The object-level error is always empty, so only per-property errors from the indexer are
        /// reported.
        /// </summary>
        public String Error
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
