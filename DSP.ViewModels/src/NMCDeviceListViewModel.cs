/*
 * Holds a bindable device list. Replacing the whole collection raises a property-changed
 * notification, while adding or removing single items is reported by the ObservableCollection
 * itself.
 */
using System.Collections.ObjectModel;
using DSP.Models;
using DSP.Config;
using DSP.Protocol;


namespace DSP.ViewModels
{
    using SimpleMvvmToolkit;

    public class NMCDeviceListViewModel : ViewModelBase<NMCDeviceListViewModel>
    {
        public ObservableCollection<NMCDevice> DeviceList
        {
            get { return deviceList; }
            set
            {
                deviceList = value;
                this.NotifyPropertyChanged(m => m.DeviceList);
            }
        }
        public NMCDeviceListViewModel()
        {

        }

        private ObservableCollection<NMCDevice> deviceList = new ObservableCollection<NMCDevice>();
    }
}
