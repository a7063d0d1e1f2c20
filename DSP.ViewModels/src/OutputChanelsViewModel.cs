/*
 * Exposes a bindable list of output channel models that starts empty and raises a change
 * notification when it is replaced.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using DSP.Models;
using SimpleMvvmToolkit;

namespace DSP.ViewModels
{
    /// <summary>
    /// 关于 OutputChanelsViewModel的说明
    /// </summary>
    public class OutputChanelsViewModel : ViewModelBase<OutputChanelsViewModel>
    {
        #region OutputChanelsList ObservableCollection<ChanelsModel> Property

        public ObservableCollection<ChanelsModel> OutputChanelsList
        {
            get { return outputChanelsList; }
            set
            {
                outputChanelsList = value;
                // This is raised only when the whole list is replaced; items added or removed
                // inside it notify through the collection's CollectionChanged.
                NotifyPropertyChanged(m => m.OutputChanelsList);
            }
        }

        private ObservableCollection<ChanelsModel> outputChanelsList
            = new ObservableCollection<ChanelsModel>();
        #endregion
    }
}
