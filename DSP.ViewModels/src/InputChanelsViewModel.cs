/*
 * Exposes a bindable list of input channel models whose replacement raises a change notification
 * through the toolkit base class.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using DSP.Models;
using SimpleMvvmToolkit;

namespace DSP.ViewModels
{
    /// <summary>
    /// 关于 InputChanelsViewModel的说明
    /// </summary>
    public class InputChanelsViewModel : ViewModelBase<InputChanelsViewModel>
    {
        #region InputChanelsList ObservableCollection<ChanelsModel> Property

        public ObservableCollection<ChanelsModel> InputChanelsList
        {
            get { return inputChanelsList; }
            set
            {
                inputChanelsList = value;
                // Only swapping the whole list notifies here; adds and removes inside it raise
                // CollectionChanged from the ObservableCollection itself.
                NotifyPropertyChanged(m => m.InputChanelsList);
            }
        }

        private ObservableCollection<ChanelsModel> inputChanelsList
            = new ObservableCollection<ChanelsModel>();
        #endregion
    }
}
