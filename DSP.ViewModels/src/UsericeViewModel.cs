/*
 * A view model exposing an observable list of UserClass items. Assigning the collection always
 * raises a change notification, even when the same instance is assigned again.
 */
using SimpleMvvmToolkit;
using System.Collections.ObjectModel;
using DSP.Models;

namespace DSP.ViewModels
{
    public class UsericeViewModel : ViewModelBase<UsericeViewModel>
    {
        private ObservableCollection<UserClass> usericeList = new ObservableCollection<UserClass>();

        public ObservableCollection<UserClass> UsericeList
        {
            get { return usericeList; }
            set 
            {
                usericeList = value;
                this.NotifyPropertyChanged(m => m.UsericeList);
            }
        }
    }
}
