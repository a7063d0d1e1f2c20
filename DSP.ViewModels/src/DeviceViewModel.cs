/*
 * Detail view model for a Device that keeps its own DeviceInfo reference and raises
 * PropertyChanged whenever that reference is replaced.
 */
using SimpleMvvmToolkit;
using System.Linq.Expressions;
using DSP.Models;

namespace DSP.ViewModels
{
    public class DeviceViewModel : ViewModelDetailBase<DeviceViewModel, DSP.Models.Device>
    {
        private Device deviceInfo;
        public Device DeviceInfo
        {
            get { return deviceInfo; }
            set
            {
                deviceInfo = value;
                NotifyPropertyChanged(m => m.DeviceInfo);
            }
        }
    }
}
