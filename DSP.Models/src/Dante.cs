/*
 * Holds the state of one Dante network audio device for a WPF view: identity strings, two network
 * interfaces each with current and "Reboot" strings, latency, flow counts, channel lists and a
 * route table. SetChannel, SetRoute and SetFlow unpack DSP.Protocol structs into observable
 * collections and a dictionary; SetFlow looks transmit channels up by position, so SetChannel for
 * transmit channels has to run before it. Most setters skip unchanged values and raise
 * PropertyChanged, and several properties drive each other: manual/auto IP per interface,
 * switched/redundant, locked/visibility, and unicast/multicast into the total. Clone copies values
 * into a new instance but shares the collections.
 */
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;

namespace DSP.Models
{
    /// <summary>
    /// Implements INotifyPropertyChanged for bindings and IDataErrorInfo, whose indexer validates
    /// only MaxLengthIsOverProperty.
    /// </summary>
    public class Dante : INotifyPropertyChanged, IDataErrorInfo
    {
        #region constants
        /// <summary>
        /// Placeholder text for values not yet read; both link speeds and every interface string
        /// start with it.
        /// </summary>
        private const string nullStr = "N/A";
        #endregion
        #region private fields
        private string manufacturid;
        private string modeName;
        private string softwareVersion;
        private string devName;
        private string linkSpeed1 = nullStr;
        private string linkSpeed2 = nullStr;
        private bool isRedundance;

        //手动自动切换
        bool isManuIP1 = false, isAutoIP1 = true;
        /// <summary>
        /// Both interfaces start in automatic mode, and each manual/auto pair starts opposite.
        /// </summary>
        private bool isManuIP2 = false, isAutoIP2 = true;

        private string currentNetModeStr;
        private string ipAddressStr;
        private Visibility isHaveSecondIP;

        //只写更改时用到
        public bool IsReboot1 = false;
        public bool IsReboot2 = false;
        //限制广播控制权状态
        private bool isSwitched = false;
        /// <summary>
        /// LatencyStr treats this as microseconds: values below 1000 print with "us", larger ones
        /// are divided by 1000 and print with "ms".
        /// </summary>
        private int latency;
        private string latencyStr;

        #region 网卡信息
        //Interface1
        private string ipAddressStr1 = nullStr;
        /// <summary>
        /// Each interface setting has a current string and a "Reboot" string; both start as N/A and
        /// are set independently of each other.
        /// </summary>
        private string ipAddressRebootStr1 = nullStr;
        private string netmaskStr1 = nullStr;
        private string netmaskRebootStr1 = nullStr;
        private string dnsStr1 = nullStr;
        private string dnsRebootStr1 = nullStr;
        private string gatewayStr1 = nullStr;
        private string gatewayRebootStr1 = nullStr;
        //Interface2
        private string ipAddressStr2 = nullStr;
        private string ipAddressRebootStr2 = nullStr;
        private string netmaskStr2 = nullStr;
        private string netmaskRebootStr2 = nullStr;
        private string dnsStr2 = nullStr;
        private string dnsRebootStr2 = nullStr;
        private string gatewayStr2 = nullStr;
        private string gatewayRebootStr2 = nullStr;

        #endregion
        public Dictionary<int, string> DicSRates = new Dictionary<int, string>();

        #region 通道数
        public int Nports;
        #endregion

        #region 延迟
        /// <summary>
        /// One flag per supported latency value; the Latency setter turns the matching one on, and
        /// Clone copies all six.
        /// </summary>
        private bool l150us;
        private bool l250us;
        private bool l500us;
        private bool l1ms;
        private bool l2ms;
        private bool l5ms;
        #endregion

        #region private backing fields
        private int srate;
        private int pcm;
        private double gain;
        private double ath;
        private double rth;
        private bool mute;

        /// <summary>
        /// Starts Hidden to match isLocked being false; the IsLocked setter keeps the two in step.
        /// </summary>
        private Visibility lockedVisibility = Visibility.Hidden;
        private bool isLocked;
        private int unicastNum;
        private int multicastNum;
        private int totalNum;
        private int maxNum;
        private bool isNotDvs;
        private bool isPoE;
        private int temp;
        private int poeStatus;
        #endregion

        public Dictionary<int, string> DicPCMS = new Dictionary<int, string>();
        #endregion
        #region public fields
       
        public DanteNetworkMode CurrentNetworkMode;

        public int ModeAll;
        public string Manufacturid
        {
            get { return manufacturid; }
            set
            {
                if (manufacturid != value)
                {
                    manufacturid = value;
                    NotifyPropertyChanged("Manufacturid");
                }
            }
        }

        public string ModeName
        {
            get { return modeName; }
            set
            {
                if (modeName != value)
                {
                    modeName = value;
                    NotifyPropertyChanged("ModeName");
                }
            }
        }

        public string LinkSpeed1
        {
            get { return linkSpeed1; }
            set
            {
                if (linkSpeed1 != value)
                {
                    linkSpeed1 = value;
                    NotifyPropertyChanged("LinkSpeed1");
                }
            }
        }

        public string LinkSpeed2
        {
            get { return linkSpeed2; }
            set
            {
                if (linkSpeed2 != value)
                {
                    linkSpeed2 = value;
                    NotifyPropertyChanged("LinkSpeed2");
                }
            }
        }

        public string SoftwareVersion
        {
            get { return softwareVersion; }
            set
            {
                if (softwareVersion != value)
                {
                    softwareVersion = value;
                    NotifyPropertyChanged("SoftwareVersion");
                }
            }
        }

        public string DevName
        {
            get { return devName; }
            set
            {
                if (devName != value)
                {
                    devName = value;
                    NotifyPropertyChanged("DevName");
                }
            }
        }

        /// <summary>
        /// Writes both backing fields directly so the pair stays opposite, and raises events for
        /// both names because the IsAutoIP1 setter is not called.
        /// </summary>
        public bool IsManuIP1
        {
            get { return isManuIP1; }
            set
            {
                if (isManuIP1 != value)
                {
                    isManuIP1 = value;
                    isAutoIP1 = !value; 
                    NotifyPropertyChanged("IsManuIP1");
                    NotifyPropertyChanged("IsAutoIP1");
                }
            }
        }

        public bool IsAutoIP1
        {
            get { return isAutoIP1; }
            set
            {
                if (isAutoIP1 != value)
                {
                    isAutoIP1 = value;
                    isManuIP1 = !value;
                    NotifyPropertyChanged("IsAutoIP1");
                    NotifyPropertyChanged("IsManuIP1");
                }
            }
        }

        /// <summary>
        /// Goes through the IsAutoIP2 setter, and the inequality checks end the mutual calls after
        /// one round. Setting true: isManuIP2 becomes true, IsAutoIP2 = false stores false and
        /// calls IsManuIP2 = true, which now changes nothing, then each setter raises its own
        /// event.
        /// </summary>
        public bool IsManuIP2
        {
            get { return isManuIP2; }
            set
            {
                if (isManuIP2 != value)
                {
                    isManuIP2 = value;
                    IsAutoIP2 = !value;
                    NotifyPropertyChanged("IsManuIP2");
                }
            }
        }

        public bool IsAutoIP2
        {
            get { return isAutoIP2; }
            set
            {
                if (isAutoIP2 != value)
                {
                    isAutoIP2 = value;
                    IsManuIP2 = !value;
                    NotifyPropertyChanged("IsAutoIP2");
                }
            }
        }
        /// <summary>
        /// Same mutual scheme as IsManuIP2. Both fields start false, so the pair agrees until a
        /// setter makes a real change; after that the two hold opposite values. Setting IsSwitched
        /// to false from the start changes nothing.
        /// </summary>
        public bool IsSwitched {
            get { return isSwitched; }
            set
            {
                if (isSwitched != value)
                {
                    isSwitched = value;
                    IsRedunance = !value;
                    NotifyPropertyChanged("IsSwitched");
                }
            }
        }

        public bool IsRedunance
        {
            get
            { 
                return isRedundance; 
            }
            set
            {
                if (isRedundance != value)
                {
                    isRedundance = value;
                    IsSwitched = !value;
                    NotifyPropertyChanged("IsRedunance");
                }
            }
        }

        public string CurrentNetModeStr
        {
            get { return currentNetModeStr; }
            set
            {
                if (currentNetModeStr != value)
                {
                    currentNetModeStr = value;
                    NotifyPropertyChanged("CurrentNetModeStr");
                }
            }
        }

        /// <summary>
        /// Joins both interface addresses with ';', so with the defaults it reads "N/A;N/A".
        /// Changes to IPAddressStr1 or IPAddressStr2 raise events only under their own names, and
        /// the setter stores nothing.
        /// </summary>
        public string IPAddressStr
        {
            get
            {
                return ipAddressStr1 + ";" + ipAddressStr2;
            }
            set
            {
              
            }
        }

        #region 网卡1信息
        public string IPAddressStr1
        {
            get { return ipAddressStr1; }
            set
            {
                if (ipAddressStr1 != value)
                {
                    ipAddressStr1 = value;
                    NotifyPropertyChanged("IPAddressStr1");
                }
            }
        }
        public string IpAddressRebootStr1
        {
            get { return ipAddressRebootStr1; }
            set
            {
                if (ipAddressRebootStr1 != value)
                {
                    ipAddressRebootStr1 = value;
                    NotifyPropertyChanged("IpAddressRebootStr1");
                }
            }
        }
        public string NetmaskStr1
        {
            get { return netmaskStr1; }
            set
            {
                if (netmaskStr1 != value)
                {
                    netmaskStr1 = value;
                    NotifyPropertyChanged("NetmaskStr1");
                }
            }
        }
        public string NetmaskRebootStr1
        {
            get { return netmaskRebootStr1; }
            set
            {
                if (netmaskRebootStr1 != value)
                {
                    netmaskRebootStr1 = value;
                    NotifyPropertyChanged("NetmaskRebootStr1");
                }
            }
        }
        public string DNSStr1
        {
            get { return dnsStr1; }
            set
            {
                if (dnsStr1 != value)
                {
                    dnsStr1 = value;
                    NotifyPropertyChanged("DNSStr1");
                }
            }
        }
        public string DnsRebootStr1
        {
            get { return dnsRebootStr1; }
            set
            {
                if (dnsRebootStr1 != value)
                {
                    dnsRebootStr1 = value;
                    NotifyPropertyChanged("DnsRebootStr1");
                }
            }
        }
        public string GatewayStr1
        {
            get { return gatewayStr1; }
            set
            {
                if (gatewayStr1 != value)
                {
                    gatewayStr1 = value;
                    NotifyPropertyChanged("GatewayStr1");
                }
            }
        }
        public string GatewayRebootStr1
        {
            get { return gatewayRebootStr1; }
            set
            {
                if (gatewayRebootStr1 != value)
                {
                    gatewayRebootStr1 = value;
                    NotifyPropertyChanged("GatewayRebootStr1");
                }
            }
        }
        #endregion

        #region 网卡2信息
        public string IPAddressStr2
        {
            get
            {
                return ipAddressStr2;
            }
            set
            {
                if (ipAddressStr2 != value)
                {
                    ipAddressStr2 = value;
                    NotifyPropertyChanged("IPAddressStr2");
                }
            }
        }
        public string IpAddressRebootStr2
        {
            get { return ipAddressRebootStr2; }
            set
            {
                if (ipAddressRebootStr2 != value)
                {
                    ipAddressRebootStr2 = value;
                    NotifyPropertyChanged("IpAddressRebootStr2");
                }
            }
        }
        public string NetmaskStr2
        {
            get { return netmaskStr2; }
            set
            {
                if (netmaskStr2 != value)
                {
                    netmaskStr2 = value;
                    NotifyPropertyChanged("NetmaskStr2");
                }
            }
        }
        public string NetmaskRebootStr2
        {
            get { return netmaskRebootStr2; }
            set
            {
                if (netmaskRebootStr2 != value)
                {
                    netmaskRebootStr2 = value;
                    NotifyPropertyChanged("NetmaskRebootStr2");
                }
            }
        }
        public string DNSStr2
        {
            get { return dnsStr2; }
            set
            {
                if (dnsStr2 != value)
                {
                    dnsStr2 = value;
                    NotifyPropertyChanged("DNSStr2");
                }
            }
        }
        public string DnsRebootStr2
        {
            get { return dnsRebootStr2; }
            set
            {
                if (dnsRebootStr2 != value)
                {
                    dnsRebootStr2 = value;
                    NotifyPropertyChanged("DnsRebootStr2");
                }
            }
        }
        public string GatewayStr2
        {
            get { return gatewayStr2; }
            set
            {
                if (gatewayStr2 != value)
                {
                    gatewayStr2 = value;
                    NotifyPropertyChanged("GatewayStr2");
                }
            }
        }
        public string GatewayRebootStr2
        {
            get { return gatewayRebootStr2; }
            set
            {
                if (gatewayRebootStr2 != value)
                {
                    gatewayRebootStr2 = value;
                    NotifyPropertyChanged("GatewayRebootStr2");
                }
            }
        }
        #endregion

        /// <summary>
        /// The backing field starts at the enum default, Visible.
        /// </summary>
        public Visibility IsHaveSecondIP
        {
            get
            {
                return isHaveSecondIP;
            }
            set
            {
                if (isHaveSecondIP != value)
                {
                    isHaveSecondIP = value;
                    NotifyPropertyChanged("IsHaveSecondIP");
                }
            }
        }

        /// <summary>
        /// Stores the value and turns on the L* flag matching 150, 250, 500, 1000, 2000 or 5000;
        /// any other value, e.g. 300, turns on no flag. No flag is turned off here, so flags set by
        /// earlier values stay true.
        /// </summary>
        public int Latency
        {
            get { return latency; }
            set
            {
                if (latency != value)
                {
                    latency = value;
                    switch (value)
                    {
                        case 150:
                            L150us = true;
                            break;
                        case 250:
                            L250us = true;
                            break;
                        case 500:
                            L500us = true;
                            break;
                        case 1000:
                            L1ms = true;
                            break;
                        case 2000:
                            L2ms = true;
                            break;
                        case 5000:
                            L5ms = true;
                            break;
                        default:
                            break;
                    }
                    NotifyPropertyChanged("Latency");
                }
            }
        }

        /// <summary>
        /// Rebuilt from latency on every read, using integer division: 250 gives "250 us", 2000
        /// gives "2 ms" and 1500 gives "1 ms". It has no event of its own; a Latency change raises
        /// only "Latency".
        /// </summary>
        public string LatencyStr
        {
            get
            {
                if (latency >= 1000)
                {
                    latencyStr = ((Int32)(latency / 1000)).ToString() + " ms";
                }
                else
                {
                    latencyStr = latency.ToString() + " us";
                }
                return latencyStr;
            }
        }

        public bool L150us
        {
            get { return l150us; }
            set
            {
                if (l150us != value)
                {
                    l150us = value;
                    NotifyPropertyChanged("L150us");
                }
            }
        }

        public bool L250us
        {
            get { return l250us; }
            set
            {
                if (l250us != value)
                {
                    l250us = value;
                    NotifyPropertyChanged("L250us");
                }
            }
        }

        public bool L500us
        {
            get { return l500us; }
            set
            {
                if (l500us != value)
                {
                    l500us = value;
                    NotifyPropertyChanged("L500us");
                }
            }
        }

        public bool L1ms
        {
            get { return l1ms; }
            set
            {
                if (l1ms != value)
                {
                    l1ms = value;
                    NotifyPropertyChanged("L1ms");
                }
            }
        }

        public bool L2ms
        {
            get { return l2ms; }
            set
            {
                if (l2ms != value)
                {
                    l2ms = value;
                    NotifyPropertyChanged("L2ms");
                }
            }
        }

        public bool L5ms
        {
            get { return l5ms; }
            set
            {
                if (l5ms != value)
                {
                    l5ms = value;
                    NotifyPropertyChanged("L5ms");
                }
            }
        }

        /// <summary>
        /// This setter and those for PCM through POEStatus, and Level, have no equality check and
        /// raise PropertyChanged on every assignment, even when the value is the same.
        /// </summary>
        public int SRate
        {
            get { return srate; }
            set
            {
                srate = value;
                NotifyPropertyChanged("SRate");
            }
        }

        public int PCM
        {
            get { return pcm; }
            set
            {
                pcm = value;
                NotifyPropertyChanged("PCM");
            }
        }

        public double Gain
        {
            get { return gain; }
            set
            {
                gain = value;
                NotifyPropertyChanged("Gain");
            }
        }

        public double ATH
        {
            get { return ath; }
            set
            {
                ath = value;
                NotifyPropertyChanged("ATH");
            }
        }

        public double RTH
        {
            get { return rth; }
            set
            {
                rth = value;
                NotifyPropertyChanged("RTH");
            }
        }

        public bool Mute
        {
            get { return mute; }
            set
            {
                mute = value;
                NotifyPropertyChanged("Mute");
            }
        }

        /// <summary>
        /// Also updates LockedVisibility: true shows it, false hides it, and Hidden still keeps the
        /// element's layout space.
        /// </summary>
        public bool IsLocked
        {
            get { return isLocked; }
            set
            {
                if (isLocked != value)
                {
                    isLocked = value;
                    LockedVisibility = value ? Visibility.Visible : Visibility.Hidden;
                    NotifyPropertyChanged("IsLocked");
                }
            }
        }

        public Visibility LockedVisibility
        {
            get { return lockedVisibility; }
            set
            {
                if (lockedVisibility != value)
                {
                    lockedVisibility = value;
                    NotifyPropertyChanged("LockedVisibility");
                }
            }
        }

        /// <summary>
        /// Each change recomputes TotalNum as unicast plus multicast, e.g. 2 and 3 give 5;
        /// TotalNum's event fires before UnicastNum's.
        /// </summary>
        public int UnicastNum
        {
            get { return unicastNum; }
            set
            {
                if (unicastNum != value)
                {
                    unicastNum = value;
                    TotalNum = value + MulticastNum;
                    NotifyPropertyChanged("UnicastNum");
                }
            }
        }

        /// <summary>
        /// Mirrors UnicastNum: TotalNum becomes the new multicast count plus the current unicast
        /// count.
        /// </summary>
        public int MulticastNum
        {
            get { return multicastNum; }
            set
            {
                if (multicastNum != value)
                {
                    multicastNum = value;
                    TotalNum = value + UnicastNum;
                    NotifyPropertyChanged("MulticastNum");
                }
            }
        }

        /// <summary>
        /// Can also be set directly, but the next change to either count overwrites it with their
        /// sum.
        /// </summary>
        public int TotalNum
        {
            get { return totalNum; }
            set
            {
                if (totalNum != value)
                {
                    totalNum = value;
                    NotifyPropertyChanged("TotalNum");
                }
            }
        }

        public int MaxNum
        {
            get { return maxNum; }
            set
            {
                if (maxNum != value)
                {
                    maxNum = value;
                    NotifyPropertyChanged("MaxNum");
                }
            }
        }

        public bool IsNotDvs
        {
            get { return isNotDvs; }
            set
            {
                isNotDvs = value;
                NotifyPropertyChanged("IsNotDvs");
            }
        }

        public bool IsPoE
        {
            get { return isPoE; }
            set
            {
                isPoE = value;
                NotifyPropertyChanged("IsPoE");
            }
        }

        public int TEMP
        {
            get { return temp; }
            set
            {
                temp = value;
                NotifyPropertyChanged("TEMP");
            }
        }

        public int POEStatus
        {
            get { return poeStatus; }
            set
            {
                poeStatus = value;
                NotifyPropertyChanged("POEStatus");
            }
        }

        /// <summary>
        /// Starts at -60 rather than 0.
        /// </summary>
        private double level = -60;

        public double Level
        {
            get { return level; }
            set
            {
                level = value;
                NotifyPropertyChanged("Level");
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns -1 for any index greater than 1.
        /// </summary>
        private int GetbitValue(byte input, int index)
        {
            if (index > 1)
            {
                return -1;
            }              
            int temp = input << (0 - index);
            return temp;
        }
        #endregion

        #region ctor
        public Dante()
        {
        }

        public Dante(string devName)
        {
            // Field initializers have already run, so ListRoute exists and is empty when it is
            // cleared here.
            ListRoute.Clear();
            DevName = devName;
        }
        #endregion

        #region public methods
        /// <summary>
        /// 设置通道名称
        /// </summary>
        /// <param name="info"></param>
        public void SetChannel(DataStructs.dante_device_txchannel_name_t info)
        {
            // rtType picks the target list: 0 refills ListChanRx and 1 refills ListChanTx. Any
            // other value clears neither list and adds nothing, although the loop still runs.
            if (info.rtType == 0)
            {
                ListChanRx.Clear();
            }
            else if (info.rtType == 1)
            {
                ListChanTx.Clear();
            }
            // Only the first ntx entries are read, and i doubles as each channel's zero-based
            // Index.
            int i = 0;
            foreach (var channel in info.channel_name)
            {
                if (i >= info.ntx)
                {
                    break;
                }
                // Names arrive as fixed-size UTF-8 byte arrays. Everything from the first NUL
                // onward is padding and is cut off, so "Mic1" followed by zeros becomes "Mic1".
                // Without a NUL the whole array is kept.
                string tempStr = UTF8Encoding.UTF8.GetString(channel.name);
                int tempIndex = tempStr.IndexOf('\0');
                if (tempIndex >= 0)
                {
                    tempStr = tempStr.Remove(tempIndex);
                }
                if (info.rtType == 0)
                {
                    ListChanRx.Add(new DanteChan() { Name = tempStr, Index = i });
                }
                else if (info.rtType == 1)
                {
                    ListChanTx.Add(new DanteChan() { Name = tempStr, Index = i });
                }
                i++;
            }
        }

        /// <summary>
        /// 设置通道的路由关系
        /// </summary>
        /// <param name="rxsub"></param>
        public void SetRoute(DataStructs.dante_device_rxsub_t rxsub)
        {
            // Rebuilds ListRoute from scratch. The key is the entry's position in rxsub.sub, and
            // it is counted even for entries with no sub_device, so skipped entries leave gaps: if
            // only entries 0 and 2 are filled, the keys are 0 and 2.
            int i = 0;
            ListRoute.Clear();
            foreach (var route in rxsub.sub)
            {
                Dictionary<string, List<int>> dicRoute = new Dictionary<string, List<int>>();
                if (!string.IsNullOrEmpty(route.sub_device))
                {
                    // Each key maps to a one-entry dictionary from the source device name to a
                    // two-item list: index 0 holds sub_channel and index 1 holds status.
                    dicRoute.Add(route.sub_device, new List<int> { route.sub_channel, route.status });
                    ListRoute.Add(i, dicRoute);
                }
                i++;
            }
        }

        /// <summary>
        /// 设置发送流关系
        /// </summary>
        /// <param name="flow"></param>
        public void SetFlow(DataStructs.dante_device_mul_flow_t flow)
        {
            // The counts go through their setters, so TotalNum ends as unicast plus multicast.
            // Latency also turns on its matching flag.
            MaxNum = flow.danteflow.max_flow_num;
            UnicastNum = flow.danteflow.unicast;
            MulticastNum = flow.danteflow.muticast;
            Latency = flow.latency;

            // Slots name transmit channels by one-based number, n meaning ListChanTx[n-1].
            // SetChannel for transmit channels must therefore have filled that list first, and
            // slots above its count are skipped. Only ListMulticastFlow is rebuilt;
            // ListUnicastFlow is not touched.
            int i = 0;
            ListMulticastFlow.Clear();
            foreach (var f in flow.danteflow.flows)
            {
                // Only the first flow_num flows are read.
                if (i >= flow.danteflow.flow_num)
                {
                    break;
                }
                var tempS = new StringBuilder();
                var tempL = new List<int>();
                for (int j = 0; j < f.slot_num; j++)
                {
                    if (f.slots[j] <= ListChanTx.Count)
                    {
                        // Example: with Tx names A, B, C and slots 1 and 3, FlowChans becomes
                        // "A,C" and ListChans holds 0 and 2.
                        tempS.Append(ListChanTx[f.slots[j] - 1].Name);
                        // Setting this false also hides the channel's add-flow option through
                        // AddFlowVisible; nothing in this method sets it back to true.
                        ListChanTx[f.slots[j] - 1].IsCanAddFlow = false;
                        tempS.Append(",");
                        tempL.Add(f.slots[j] - 1);
                    }
                }
                // A flow whose slots matched no channel is not listed. The trailing comma is
                // removed before the text is stored.
                if (tempS.Length > 0)
                {
                    // FlowName is a fixed prefix followed by flow_id, and ID keeps the same
                    // number.
                    ListMulticastFlow.Add(new Flow() { FlowName = "多播流" + f.flow_id, FlowChans = tempS.Remove(tempS.Length - 1, 1).ToString(), ListChans = tempL, ID = f.flow_id });
                }
                i++;
            }          
        }

        /// <summary>
        /// Copies values through the public setters into a new instance. The channel lists, flow
        /// lists, route table, status list and both dictionaries are assigned by reference, so
        /// edits to them show in both objects. Members not listed here, such as the Reboot strings,
        /// CurrentNetModeStr, Gain, Mute and Level, keep their defaults in the copy.
        /// </summary>
        public Dante Clone()
        {
            Dante temp = new Dante();
            temp.DevName = DevName;
            temp.IPAddressStr1 = IPAddressStr1;
            temp.NetmaskStr1 = NetmaskStr1;
            temp.GatewayStr1 = GatewayStr1;
            temp.DNSStr1 = DNSStr1;

            temp.IPAddressStr2 = IPAddressStr2;
            temp.NetmaskStr2 = NetmaskStr2;
            temp.GatewayStr2 = GatewayStr2;
            temp.DNSStr2 = DNSStr2;

            // The paired setters keep each manual/auto pair opposite, whatever order the values
            // are copied in.
            temp.IsAutoIP1 = IsAutoIP1;
            temp.IsAutoIP2 = IsAutoIP2;
            temp.IsHaveSecondIP = IsHaveSecondIP;
            temp.IsManuIP1 = IsManuIP1;
            temp.IsManuIP2 = IsManuIP2;
            // If the source still has both flags false (their initial state), neither setter
            // changes anything and the copy also has both false.
            temp.IsRedunance = IsRedunance;
            temp.IsSwitched = IsSwitched;
            temp.L150us = L150us;
            temp.L1ms = L1ms;
            temp.L250us = L250us;
            temp.L2ms = L2ms;
            temp.L500us = L500us;
            temp.L5ms = L5ms;
            temp.Latency = Latency;
            temp.LinkSpeed1 = LinkSpeed1;
            temp.LinkSpeed2 = LinkSpeed2;
            temp.ListChanRx = ListChanRx;
            temp.ListChanStatus = ListChanStatus;
            temp.ListChanTx = ListChanTx;
            temp.ListMulticastFlow = ListMulticastFlow;
            temp.ListRoute = ListRoute;
            temp.ListUnicastFlow = ListUnicastFlow;
            temp.Manufacturid = Manufacturid;
            temp.MaxNum = MaxNum;
            temp.ModeName = ModeName;
            temp.MulticastNum = MulticastNum;
            temp.SoftwareVersion = SoftwareVersion;
            // When UnicastNum is not 0, the next line's setter recomputes TotalNum as the sum,
            // e.g. 2 unicast and 3 multicast give 5. When it is 0, the copied TotalNum stays.
            temp.TotalNum = TotalNum;
            temp.UnicastNum = UnicastNum;
            // Latency was already copied above, so the setter's equality check makes this line
            // change nothing.
            temp.Latency = Latency;
            temp.DicPCMS = DicPCMS;
            temp.DicSRates = DicSRates;
            temp.SRate = SRate;
            temp.PCM = PCM;
            temp.IsPoE = IsPoE;
            temp.IsNotDvs = IsNotDvs;
            temp.ModeAll = ModeAll;
            return temp;
        }
        #endregion

        #region lambda 放后面
        private string maxLengthIsOverProperty;
        /// <summary>
        /// Holds a name being edited; it is the only property the indexer below checks.
        /// </summary>
        public string MaxLengthIsOverProperty
        {
            get { return maxLengthIsOverProperty; }
            set
            {
                // Equals(object, object) handles null on either side, so assigning null when the
                // value is already null changes nothing.
                if (Equals(value, maxLengthIsOverProperty)) return;
                maxLengthIsOverProperty = value;
                NotifyPropertyChanged("MaxLengthIsOverProperty");
            }
        }
        /// <summary>
        /// IDataErrorInfo check used by bindings, where an empty string means valid. A null or
        /// empty value is rejected, and so is anything over 15 UTF-8 bytes: five Chinese characters
        /// (15 bytes) pass, while six (18 bytes) or 16 ASCII letters fail.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                if (columnName == "MaxLengthIsOverProperty")
                {
                    if (string.IsNullOrEmpty(MaxLengthIsOverProperty))
                        result = "名称不能为空";
                    else if (Encoding.UTF8.GetByteCount(MaxLengthIsOverProperty) > 15)
                        result = "长度不能超过15个字符,每个汉字占3个字符";
                }
                return result;
            }
        }
        #endregion

        #region ctor 通道列表
        private ObservableCollection<DanteChan> listChanRx = new ObservableCollection<DanteChan>();
        /// <summary>
        /// This setter, like those of the other list properties, raises no PropertyChanged, so a
        /// replaced collection is picked up only when the property is read again. Edits inside a
        /// collection are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<DanteChan> ListChanRx
        {
            get
            {
                return listChanRx;
            }
            set
            {
                listChanRx = value;
            }
        }
        #endregion

        #region 通道列表
        private ObservableCollection<DanteChan> listChanTx = new ObservableCollection<DanteChan>();
        public ObservableCollection<DanteChan> ListChanTx
        {
            get
            {
                return listChanTx;
            }
            set
            {
                listChanTx = value;
            }
        }
        #endregion

        #region 通道状态
        public List<DanteChannelStatus> ListChanStatus = new List<DanteChannelStatus>();
        #endregion

        #region 设备路由表
        //int Key为TxIndex，从0开始
        public Dictionary<int, Dictionary<string, List<int>>> ListRoute = new Dictionary<int, Dictionary<string, List<int>>>();

        #endregion

        #region 多播流
        ObservableCollection<Flow> listMulticastFlow = new ObservableCollection<Flow>();
        public ObservableCollection<Flow> ListMulticastFlow
        {
            get
            {
                return listMulticastFlow;
            }

            set
            {
                listMulticastFlow = value;
            }
        }
        #endregion

        #region 单播流
        ObservableCollection<Flow> listunicastFlow = new ObservableCollection<Flow>();
        public ObservableCollection<Flow> ListUnicastFlow
        {
            get
            {
                return listunicastFlow;
            }

            set
            {
                listunicastFlow = value;
            }
        }
        #endregion

        #region InotifyPropertyChanged

        // INotifyPropertyChanged 成员，用于通知视图和viewmodel的绑定属性变化
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. It is virtual so a derived class
        /// can change how notifications are sent.
        /// </summary>
        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The object-level error is always empty; validation happens only per property, through
        /// the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion

    }
}
