/*
 * Describes one control panel device: network settings, identity, preset names and an ordered list
 * of menu entries, all raising change notifications for binding. The menu collection renumbers its
 * entries whenever it changes. Clone makes a separate copy of the menus by type, and InitUDP picks
 * a local interface on the panel's subnet. SetMenuInfo and SetNCP1MenuInfo flatten the menu list
 * into fixed-size byte records, with names encoded as GB2312, for the two menu layouts the
 * protocol structs define.
 */
using System;
using System.Windows;
using System.Net;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml.Serialization;
using SimpleMvvmToolkit;
using System.ComponentModel;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using NAudio;
using DSP.Common;
using System.Text;

namespace DSP.Models
{
    [Serializable]
    public class PannelBase : INotifyPropertyChanged
    {
        private string name;
        public String Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        private IPAddress netmask;
        public IPAddress Netmask  //子网掩码
        {
            get { return netmask; }
            set
            {
                netmask = value;

                NotifyPropertyChanged("Netmask");

            }
        }
        private IPAddress gateway;
        public IPAddress Gateway //网关
        {
            get { return gateway; }
            set
            {
                gateway = value;

                NotifyPropertyChanged("Gateway");
            }
        }

        /// <summary>
        /// Read from the main window's resources when the instance is created, so a main window
        /// holding main_preset must exist. It prefixes the numbered preset names built in the
        /// constructor.
        /// </summary>
        private string prefix = Application.Current.MainWindow.TryFindResource("main_preset").ToString();

        public ushort tag;
        string macaddr;
        private uint cpuId;
        private uint ipaddrID;
        private IPAddress ipaddr;
        public byte State;
        public uint TargetID;
        /// <summary>
        /// Set only by CheckIsInSubNet, together with SelectedIP, when a local interface shares the
        /// panel's network.
        /// </summary>
        public bool IsInSubNet { get; private set; }
        public string[] ArrPresetName;
        public IPAddress SelectedIP { get; set; }
        public string MacAddr
        {
            get { return macaddr; }
            set
            {
                macaddr = value;

                NotifyPropertyChanged("MacAddr");
            }
        }
        private string eType;
        public string EType
        {
            get
            {
                return eType;
            }
            set
            {
                eType = value;
                NotifyPropertyChanged("EType");
            }
        }
        private bool isOnline;
        public bool IsOnline
        {
            get { return isOnline; }
            set
            {
                isOnline = value;
                NotifyPropertyChanged("IsOnline");
            }
        }

        private bool canPaste = false;
        public bool CanPaste
        {

            get { return canPaste; }
            set
            {
                canPaste = value;
                NotifyPropertyChanged("CanPaste");
            }
        }
        private Visibility canDownloadVisible = Visibility.Visible;
        public Visibility CanDownloadVisible
        {
            get
            {

                return canDownloadVisible;
            }
            set
            {
                canDownloadVisible = value;
                NotifyPropertyChanged("CanDownloadVisible");
            }
        }
        public uint CPUID
        {
            get
            {
                return cpuId;
            }
            set
            {
                if (cpuId != value)
                {
                    cpuId = value;
                    NotifyPropertyChanged("CPUID");
                }
            }
        }
        /// <summary>
        /// Raises no notification; the IPAddr setter keeps it in step with the address.
        /// </summary>
        public uint IPAddrID
        {
            get
            {
                return ipaddrID;
            }
            set
            {
                ipaddrID = value;
            }
        }
        public IPAddress IPAddr
        {
            get
            {
                return ipaddr;
            }
            // Also stores the numeric form from IPAddress.Address in IPAddrID, so the value must
            // be a non-null IPv4 address; Address is not available for IPv6.
            set
            {
                ipaddr = value;
                IPAddrID = (uint)value.Address;
                NotifyPropertyChanged("IPAddr");
            }
        }

        private EnumPannelType pannelType;
        public EnumPannelType PannelType
        {
            get { return pannelType; }
            // Only NCP_3 maps to a display type name. Any other value leaves EType as it was, and
            // PannelType itself raises no notification.
            set
            {
                pannelType = value;
                switch (value)
                {
                    case EnumPannelType.NCP_3:
                        EType = "NCP-3";
                        break;
                }
            }
        }
        private Point ptElement;
        public Point PtElement
        {
            get
            {
                return ptElement;
            }
            set
            {
                ptElement = value;
            }
        }
        /// <summary>
        /// Excluded from binary serialization, as is the PropertyChanged event further down.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PannelMenu> obListPannelMenu = new ObservableCollection<PannelMenu>();
        public ObservableCollection<PannelMenu> ObListPannelMenu
        {
            get
            {
                return obListPannelMenu;
            }
            // Replacing the collection does not move the CollectionChanged handler over. Call
            // regisetEvent afterwards, as Clone does, or indexes stop updating.
            set
            {
                obListPannelMenu = value;
                NotifyPropertyChanged("ObListPannelMenu");
            }
        }

        /// <summary>
        /// Filled by SetMenuInfo and SetNCP1MenuInfo respectively; each call replaces the whole
        /// array.
        /// </summary>
        public pannel_menu[] MenuInfo;
        public ncp_1_menu[] NCP1MenuInfo;

        public bool IsDataLoaded = false;
        public bool IsCopyed = false;
        public PannelBase()
        {
            // The handler is registered first so later menu additions get numbered. Of the 17
            // preset names, slots 0 to 15 get the prefix plus 1 to 16, and the last slot holds a
            // fixed return label. The address setters then give link-local defaults, and the
            // IPAddr setter fills IPAddrID as well.
            regisetEvent();

            ArrPresetName = new string[17];
            for (int i = 0; i < ArrPresetName.Length - 1; i++)
                ArrPresetName[i] = prefix + (i + 1).ToString();

            ArrPresetName[ArrPresetName.Length - 1] = "返回";
            IPAddr = IPAddress.Parse("169.254.10.10");
            Netmask = IPAddress.Parse("255.255.0.0");
            Gateway = IPAddress.Parse("169.254.10.1");
        }

        public virtual void Init() { }

        /// <summary>
        /// Each call adds another handler, so calling it twice on the same collection renumbers
        /// twice per change.
        /// </summary>
        public void regisetEvent()
        {
            ObListPannelMenu.CollectionChanged += new NotifyCollectionChangedEventHandler(ObListPannelMenu_CollectionChanged);

        }

        void ObListPannelMenu_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            updateIndex();
        }

        /// <summary>
        /// Indexes are 1-based list positions. Null slots are counted but left alone: for [A, null,
        /// B], A gets 1 and B gets 3.
        /// </summary>
        private void updateIndex()
        {
            for (int i = 0; i < ObListPannelMenu.Count; i++)
            {
                if (ObListPannelMenu[i] != null)
                {
                    ObListPannelMenu[i].Index = i + 1;
                }
            }
        }

        /// <summary>
        /// Binds the UDP helper to a local address only when CheckIsInSubNet found an interface on
        /// the panel's subnet; otherwise nothing changes.
        /// </summary>
        public void InitUDP()
        {
            CheckIsInSubNet();
            if (IsInSubNet)
                UDPHelper.UdpSetLocalIP(SelectedIP);
        }
        /// <summary>
        /// Scalar settings are copied, but ArrPresetName is assigned by reference, so the clone and
        /// the original share one preset name array. The menu list is rebuilt. Nulls are kept to
        /// preserve positions, GAIN, MUTE and PRESET entries are copied through their own Copy
        /// methods, and entries of any other type are dropped, which shifts later entries up.
        /// </summary>
        public virtual PannelBase Clone()
        {
            PannelBase clone = new PannelBase();
            clone.Name = this.Name;
            clone.CPUID = this.CPUID;
            clone.IPAddr = this.IPAddr;
            clone.Netmask = this.Netmask;
            clone.Gateway = this.Gateway;
            clone.PannelType = this.PannelType;
            clone.ArrPresetName = this.ArrPresetName;
            clone.tag = this.tag;
            clone.State = this.State;
            clone.TargetID = this.TargetID;

            clone.ObListPannelMenu = new ObservableCollection<PannelMenu>();
            // The new collection gets its handler before items are added, so each copied menu
            // receives its index.
            clone.regisetEvent();
            if (this.ObListPannelMenu != null)
            {
                foreach (PannelMenu m in this.ObListPannelMenu)
                {
                    if (m == null)
                    {
                        clone.ObListPannelMenu.Add((PannelMenu)null);
                    }
                    else
                    {
                        switch (m.MenuType)
                        {
                            case EnumMenuType.GAIN:
                                clone.ObListPannelMenu.Add((m as GainMenu).Copy());
                                break;
                            case EnumMenuType.MUTE:
                                clone.ObListPannelMenu.Add((m as MuteMenu).Copy());
                                break;
                            case EnumMenuType.PRESET:
                                clone.ObListPannelMenu.Add((m as PresetMenu).Copy());
                                break;
                        }
                    }
                }
            }

            clone.IPAddr = this.IPAddr;
            clone.IsCopyed = this.IsCopyed;
            clone.IsOnline = this.IsOnline;
            return clone;
        }
        private void CheckIsInSubNet()
        {
            // UDPCollection.IPList is read as a flat list of triples, local address then mask then
            // interface name, so the loop steps by 3. The first interface for which CompIPSameNat
            // returns 0 against the panel's address and mask is chosen. IsInSubNet is only ever
            // set to true here.
            for (int i = 0; i < UDPCollection.IPList.Count; i += 3)
            {
                string ip = ((IPAddress)UDPCollection.IPList[i]).ToString();
                string locakMask = ((IPAddress)UDPCollection.IPList[i + 1]).ToString();
                string ifaceName = UDPCollection.IPList[i + 2].ToString();

                if (Netmask != null && Lib.CompIPSameNat(IPAddr.ToString(), Netmask.ToString(), ip, locakMask) == 0)
                {
                    SelectedIP = IPAddress.Parse(ip);
                    IsInSubNet = true;
                    break;
                }
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Produces up to 32 records, one per list entry in order. Each record gets its menu type
        /// byte and a 16-byte GB2312 name, cut when longer and zero-padded when shorter. The
        /// type-specific part is built as a struct, serialized with DataPack.ToBytes, and copied to
        /// the start of menuValue.
        /// </summary>
        public void SetMenuInfo()
        {
            MenuInfo = new pannel_menu[32];

            for (int i = 0; i < ObListPannelMenu.Count; i++)
            {
                MenuInfo[i] = new pannel_menu(0);
                MenuInfo[i].menutype = (byte)ObListPannelMenu[i].MenuType;

                byte[] temp = Encoding.GetEncoding("GB2312").GetBytes(ObListPannelMenu[i].Name);
                MenuInfo[i].menu_name = new byte[16];
                Array.ConstrainedCopy(temp, 0, MenuInfo[i].menu_name, 0, temp.Length > 16 ? 16 : temp.Length);

                switch (ObListPannelMenu[i].MenuType)
                {
                    case EnumMenuType.GAIN:
                        GainMenu gMenu = ObListPannelMenu[i] as GainMenu;
                        if (gMenu != null)
                        {
                            pannel_menu_gain gMenuValue = new pannel_menu_gain();
                            // The channel comes from the first item index of the bound value, and
                            // channel_type is 2 for input values and 3 otherwise. Without a bound
                            // value, the channel defaults to 1.
                            if (gMenu.valueInfo != null && gMenu.valueInfo.FieldInfo.ItemIndexs.Length > 0)
                            {
                                gMenuValue.channel = (byte)gMenu.valueInfo.FieldInfo.ItemIndexs[0];
                                gMenuValue.channel_type = (byte)(gMenu.valueInfo.Param.InputTypeEn == "Input" ? 2 : 3);
                            }
                            else
                                gMenuValue.channel = 1;

                            // Gain limits are scaled by 100 and rounded, so Max 12 becomes 1200
                            // and Min −72.5 becomes −7250. Step is truncated after scaling, so 0.5
                            // becomes 50.
                            gMenuValue.max_gain = (short)Math.Round(gMenu.Max * 100, 0);
                            gMenuValue.min_gain = (short)Math.Round(gMenu.Min * 100, 0);
                            gMenuValue.step = (short)(gMenu.Step * 100);
                            byte[] menuValue = DataPack.ToBytes(gMenuValue);
                            Array.ConstrainedCopy(menuValue, 0, MenuInfo[i].menuValue, 0, menuValue.Length);
                        }
                        break;
                    case EnumMenuType.MUTE:
                        MuteMenu mMenu = ObListPannelMenu[i] as MuteMenu;
                        if (mMenu != null)
                        {
                            pannel_menu_button mMenuValue = new pannel_menu_button();

                            if (mMenu.valueInfo != null && mMenu.valueInfo.FieldInfo.ItemIndexs.Length > 0)
                            {
                                mMenuValue.channel = (byte)mMenu.valueInfo.FieldInfo.ItemIndexs[0];
                                mMenuValue.button_type = (byte)(mMenu.valueInfo.Param.InputTypeEn == "Input" ? 2 : 3);
                            }
                            else
                                mMenuValue.channel = 1;

                            mMenuValue.button_type = (byte)mMenu.ButtonType;

                            // The on and off captions are fixed 8-byte GB2312 fields filled by
                            // getNameBytes.
                            byte[] name1 = getNameBytes(mMenu.OnText, 8);
                            byte[] name2 = getNameBytes(mMenu.OffText, 8);
                            mMenuValue.key_up_name.SetValues(name1);
                            mMenuValue.key_down_name.SetValues(name2);

                            byte[] menuValue = DataPack.ToBytes(mMenuValue);
                            Array.ConstrainedCopy(menuValue, 0, MenuInfo[i].menuValue, 0, menuValue.Length);
                        }
                        break;
                    case EnumMenuType.PRESET:
                        PresetMenu pMenu = ObListPannelMenu[i] as PresetMenu;
                        if (pMenu != null)
                        {
                            pannel_menu_scene pMenuValue = new pannel_menu_scene();
                            byte[] sceneValue = new byte[16];
                            // Copies the first 16 of ListPreset's 17 entries, so the final return
                            // entry is not part of the record.
                            for (int j = 0; j < pMenu.ListPreset.Length - 1; j++)
                            {
                                sceneValue[j] = pMenu.ListPreset[j];
                            }
                            pMenuValue.SetValues(sceneValue);

                            byte[] menuValue = DataPack.ToBytes(pMenuValue);
                            Array.ConstrainedCopy(menuValue, 0, MenuInfo[i].menuValue, 0, menuValue.Length);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Flattens the list into at most 8 records of the second layout. Null menu entries are
        /// skipped and their slot stays null. Every menu type is encoded with the pannel_key_gain
        /// struct, using only the fields that type needs.
        /// </summary>
        public void SetNCP1MenuInfo()
        {
            NCP1MenuInfo = new ncp_1_menu[8];

            for (int i = 0; i < ObListPannelMenu.Count; i++)
            {
                if (ObListPannelMenu[i] == null)
                    continue;
                NCP1MenuInfo[i] = new ncp_1_menu(0);
                NCP1MenuInfo[i].ktype = (byte)ObListPannelMenu[i].MenuType;

                byte[] temp = Encoding.GetEncoding("GB2312").GetBytes(ObListPannelMenu[i].Name);
                NCP1MenuInfo[i].menu_name = new byte[16];
                Array.ConstrainedCopy(temp, 0, NCP1MenuInfo[i].menu_name, 0, temp.Length > 16 ? 16 : temp.Length);
                switch (ObListPannelMenu[i].MenuType)
                {
                    case EnumMenuType.GAIN:
                        GainMenu gMenu = ObListPannelMenu[i] as GainMenu;
                        if (gMenu != null)
                        {
                            pannel_key_gain gMenuValue = new pannel_key_gain(0);
                            if (gMenu.valueInfo != null && gMenu.valueInfo.FieldInfo.ItemIndexs.Length > 0)
                            {
                                gMenuValue.channel = (byte)gMenu.valueInfo.FieldInfo.ItemIndexs[0];
                                gMenuValue.channel_type = (byte)(gMenu.valueInfo.Param.InputTypeEn == "Input" ? 2 : 3);
                            }
                            else
                                gMenuValue.channel = 1;

                            gMenuValue.max_gain = (short)Math.Round(gMenu.Max * 100, 0);
                            gMenuValue.min_gain = (short)Math.Round(gMenu.Min * 100, 0);
                            gMenuValue.step = (short)(gMenu.Step * 100);
                            byte[] menuValue = DataPack.ToBytes(gMenuValue);
                            Array.ConstrainedCopy(menuValue, 0, NCP1MenuInfo[i].data, 0, menuValue.Length);
                        }
                        break;
                    case EnumMenuType.MUTE:
                        MuteMenu mMenu = ObListPannelMenu[i] as MuteMenu;
                        if (mMenu != null)
                        {
                            pannel_key_gain mMenuValue = new pannel_key_gain(0);

                            if (mMenu.valueInfo != null && mMenu.valueInfo.FieldInfo.ItemIndexs.Length > 0)
                            {
                                mMenuValue.channel = (byte)mMenu.valueInfo.FieldInfo.ItemIndexs[0];
                                mMenuValue.channel_type = (byte)(mMenu.valueInfo.Param.InputTypeEn == "Input" ? 2 : 3);
                            }
                            else
                                mMenuValue.channel = 1;

                            mMenuValue.channel_type = (byte)mMenu.ButtonType;

                            byte[] menuValue = DataPack.ToBytes(mMenuValue);
                            Array.ConstrainedCopy(menuValue, 0, NCP1MenuInfo[i].data, 0, menuValue.Length);
                        }
                        break;
                    case EnumMenuType.PRESET:
                        PresetMenu pMenu = ObListPannelMenu[i] as PresetMenu;
                        if (pMenu != null)
                        {
                            pannel_key_gain pMenuValue = new pannel_key_gain(0);

                            // Converts the 1-based CurrentIndex to a 0-based scene number, so 3
                            // becomes 2.
                            pMenuValue.scene = (byte)(pMenu.CurrentIndex - 1);

                            byte[] menuValue = DataPack.ToBytes(pMenuValue);
                            Array.ConstrainedCopy(menuValue, 0, NCP1MenuInfo[i].data, 0, menuValue.Length);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns exactly length bytes: shorter encodings are zero-padded and longer ones cut. For
        /// example, "ON" with length 8 gives two bytes followed by six zeros.
        /// </summary>
        private byte[] getNameBytes(string name, int length)
        {
            byte[] temp = new byte[length];
            byte[] tt = System.Text.Encoding.GetEncoding("GB2312").GetBytes(name);
            Array.ConstrainedCopy(tt, 0, temp, 0, tt.Length > length ? temp.Length : tt.Length);
            return temp;
        }
    }
}
