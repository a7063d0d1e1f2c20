/*
 * Holds a replaceable observable collection of POE devices for binding, announcing a change
 * whenever the whole collection is swapped.
 */
using DSP.Config;
using DSP.Models;
using SimpleMvvmToolkit;
using System.Collections.ObjectModel;
using System.Windows;

namespace DSP.ViewModels
{
    public class POEDeviceListViewModel : ViewModelBase<POEDeviceListViewModel>
    {
        private ObservableCollection<POEDevice> deviceList = new ObservableCollection<POEDevice>();
        public ObservableCollection<POEDevice> DeviceList
        {
            get
            {
                return this.deviceList;
            }
            set
            {
                this.deviceList = value;
                // Item additions and removals are reported by the collection itself; this
                // notification covers swapping in a new collection.
                NotifyPropertyChanged(m => m.DeviceList);
            }
        }

        public POEDeviceListViewModel()
        {
        }
    }
}
