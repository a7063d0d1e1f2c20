/*
 * Defines a brand record whose settable properties mostly raise PropertyChanged so bound views
 * refresh. Besides plain fields, it derives two read-only values: a display label that joins the
 * name and remark, and a numeric device ID built from the device ID and sub-device ID as text.
 * Clone copies the identifying and descriptive fields into a fresh instance and leaves the logo
 * and UI flags at their defaults. No method needs to be called before another.
 */
using System;
using System.ComponentModel;
using System.Web;

namespace DSP.Models
{
    /// <summary>
    /// 品牌企业对象
    /// </summary>
    [Serializable]
    public class Brand : INotifyPropertyChanged
    {
        public Brand() { }

        private Guid _br_id;
        private string _br_name;
        private byte[] _br_logo;
        private string _br_pwd;
        private string _br_website;
        private int? _br_deviceid;
        private string _br_remark;
        /// <summary>
        /// Backing field for Box_brName, but the getter rebuilds and stores it on every read, so a
        /// value written through the setter lasts only until the next read.
        /// </summary>
        private string box_brName;
        private bool editBrand;
        private bool delBrand;
        private bool packageInfo;
        private bool canEditDeviceID;
        private bool _isSelected = false;
        private int _br_subdeviceid = 0;

        public string Box_brName
        {
            // The label is recomputed from the current name and remark on each read, so a name
            // "Acme" with remark "East" gives "Acme-East"; a null name or remark adds nothing, so
            // a null remark gives "Acme-".
            get
            {
                   return box_brName =  _br_name + "-"+ _br_remark;
            }

            set
            {
                box_brName = value;
                NotifyPropertyChanged("Box_brName");
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Br_ID, Br_Logo, Br_Remark, Br_SubDeviceID and the EditBrand, DelBrand and PackageInfo
        /// flags store their value without raising PropertyChanged, so a bound view does not
        /// refresh when only these change.
        /// </summary>
        public Guid Br_ID
        {
            get
            {
                return _br_id;
            }

            set
            {
                _br_id = value;
            }
        }
        public string Br_Name
        {
            get
            {
                return _br_name;
            }

            set
            {
                _br_name = value;
                NotifyPropertyChanged("Br_Name");
            }
        }
        public byte[] Br_Logo
        {
            get
            {
                return _br_logo;
            }

            set
            {
                _br_logo = value;
            }
        }
        public string Br_Pwd
        {
            get
            {
                return _br_pwd;
            }

            set
            {
                _br_pwd = value;
                NotifyPropertyChanged("Br_Pwd");
            }
        }
        public string Br_Website
        {
            get
            {
                return _br_website;
            }

            set
            {
                _br_website = value;
                NotifyPropertyChanged("Br_Website");
            }
        }
        public int? Br_DeviceID
        {
            get
            {
                return _br_deviceid;
            }

            set
            {
                _br_deviceid = value;
                NotifyPropertyChanged("Br_DeviceID");
            }
        }

        /// <summary>
        /// The device ID and sub-device ID are joined as decimal text and parsed back. Br_DeviceID
        /// 12 with sub-ID 3 gives "123", so 123. A null Br_DeviceID turns into an empty string, so
        /// only the sub-ID remains. int.Parse throws if the joined text is not a valid int, for
        /// example when it is longer than int can hold.
        /// </summary>
        public int DeviceID
        {
            get
            {
                return int.Parse(Br_DeviceID.ToString()+Br_SubDeviceID.ToString());
            }
        }
        public string Br_Remark
        {
            get
            {
                return _br_remark;
            }

            set
            {
                _br_remark = value;

            }
        }

        public bool EditBrand
        {
            get
            {
                return editBrand;
            }

            set
            {
                editBrand = value;
            }
        }
        public bool DelBrand
        {
            get
            {
                return delBrand;
            }

            set
            {
                delBrand = value;
            }
        }
        public bool PackageInfo
        {
            get
            {
                return packageInfo;
            }

            set
            {
                packageInfo = value;
            }
        }

        /// <summary>
        /// Starts at 0, so DeviceID adds a trailing zero when this is never set: device 12 gives
        /// 120.
        /// </summary>
        public int Br_SubDeviceID
        {
            get
            {
                return _br_subdeviceid;
            }

            set
            {
                _br_subdeviceid = value;
            }
        }

        public bool CanEditDeviceID
        {
            get
            {
                return canEditDeviceID;
            }

            set
            {
                canEditDeviceID = value;
                NotifyPropertyChanged("CanEditDeviceID");
            }
        }

        /// <summary>
        /// Copies the ID, device IDs, name, password, remark and website. Br_Logo, IsSelected,
        /// CanEditDeviceID and the edit, delete and package flags keep their defaults in the copy.
        /// Its setters notify on the new object, which has no subscribers yet.
        /// </summary>
        public Brand Clone()
        {
            Brand clone = new Brand();
            clone.Br_ID = this.Br_ID;
            clone.Br_DeviceID = this.Br_DeviceID;
            clone.Br_SubDeviceID = this.Br_SubDeviceID;
            clone.Br_Name = this.Br_Name;
            clone.Br_Pwd = this.Br_Pwd;
            clone.Br_Remark = this.Br_Remark;
            clone.Br_Website = this.Br_Website;
            return clone;
        }


        #region 事件

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check skips raising the event when no handler is attached.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
