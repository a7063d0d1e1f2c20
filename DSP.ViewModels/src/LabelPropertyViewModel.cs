/*
 * Binds label editing to a UserLabel created along with the view model and a color list that
 * starts empty.
 */
using DSP.Common;
using DSP.Models;
using DSP.User.Models;
using SimpleMvvmToolkit;
using System.Collections.ObjectModel;
using System.Windows;



namespace DSP.ViewModels
{
    public class LabelPropertyViewModel:ViewModelBase<LabelPropertyViewModel>
    {
        public UserLabel MUserLabel;
        private ObservableCollection<ColorItem> colorList = new ObservableCollection<ColorItem>();
        public ObservableCollection<ColorItem> ColorList
        {
            set
            {
               // Replaces the whole collection and always notifies, even when the same instance is
               // set again.
               colorList = value;
               this.NotifyPropertyChanged(m => m.ColorList);
            }
            get
            {
                return colorList;
            }

        }

        public LabelPropertyViewModel()
        {
            MUserLabel = new UserLabel();
        }

    }
}
