/*
 * Holds the Dante views' state: an observable view model with receive, transmit and POE lists, a
 * cache that hands out one DanteSetting per device IP, and the localized list of Dante setting
 * modes. Cache entries are created on first request for an address and are not removed here, so
 * GetAllIpaddress reports every address requested so far.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using SimpleMvvmToolkit;
using System.Linq.Expressions;
using DSP.Models;

namespace DSP.ViewModels
{
    public class DanteMainViewModel : ViewModelBase<DanteMainViewModel>
    {

        private ObservableCollection<Dante> listDanteRx = new ObservableCollection<Dante>();
        public ObservableCollection<Dante> ListDanteRx
        {
            get { return listDanteRx; }
            set
            {
                listDanteRx = value;
                // Assigning a new collection raises PropertyChanged so bindings switch to it.
                // Adding or removing items in the current collection is reported by
                // ObservableCollection itself, and the other two lists follow the same pattern.
                NotifyPropertyChanged(m => m.ListDanteRx);
            }
        }
        private ObservableCollection<Dante> listDanteTx = new ObservableCollection<Dante>();
        public ObservableCollection<Dante> ListDanteTx
        {
            get { return listDanteTx; }
            set
            {
                listDanteTx = value;
                NotifyPropertyChanged(m => m.ListDanteTx);
            }
        }

        private ObservableCollection<Dante> listPOE = new ObservableCollection<Dante>();
        public ObservableCollection<Dante> ListPOE
        {
            get { return listPOE; }
            set
            {
                listPOE = value;
                NotifyPropertyChanged(m => m.ListPOE);
            }
        }
    }

    public class DanteSettingViewModel
    {
        /// <summary>
        /// Static cache keyed by device IP, shared by every caller in the process.
        /// </summary>
        private static readonly Dictionary<System.Net.IPAddress, DanteSetting> mDicDanteSettingViewModels = new Dictionary<System.Net.IPAddress, DanteSetting>();

        public static DanteSetting GetInstance(System.Net.IPAddress ipaddr)
        {
            DanteSetting viewmodel;
            if (mDicDanteSettingViewModels.TryGetValue(ipaddr, out viewmodel))
            {
                return viewmodel;
            }
            else
            {
                // The first request for an address creates a DanteSetting for that address, and
                // later calls with an equal IPAddress return the same instance.
                mDicDanteSettingViewModels.Add(ipaddr, new DanteSetting(ipaddr));
                return mDicDanteSettingViewModels[ipaddr];
            }
        }

        //return all ip address
        public static System.Net.IPAddress[] GetAllIpaddress()
        {
            // Returns null, not an empty array, when no instance has been created yet, so callers
            // must check for null.
            if (mDicDanteSettingViewModels.Count == 0) return null;
            System.Net.IPAddress[] ips = new System.Net.IPAddress[mDicDanteSettingViewModels.Count];
            int i = 0;
            foreach (KeyValuePair<System.Net.IPAddress, DanteSetting> item in mDicDanteSettingViewModels)
            {
                ips[i] = item.Key;
                i++;
            }
            return ips;
        }
    }
    public class EnumDanteSettingModeClass
    {
        public static Dictionary<short, string> DanteSettingModeList { get; private set; }

        static EnumDanteSettingModeClass()
        {
            init();
        }

        public static void init()
        {
            // Mode 0 shows the dante_redundant text and mode 1 the dante_Switched text; both
            // resource keys must exist for ToString to succeed.
            DanteSettingModeList = new Dictionary<short, string> { 
                { (short)0, Application.Current.TryFindResource("dante_redundant").ToString()}, 
                { (short)1, Application.Current.TryFindResource("dante_Switched").ToString()}}; 
        }
    }
}
