/*
 * Exposes a bindable list of input parameter preview entries that starts empty, so bindings see a
 * collection before any data arrives.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using DSP.Models;
using SimpleMvvmToolkit;

namespace DSP.ViewModels
{
    /// <summary>
    /// 关于 InputParamPreviewViewModel的说明
    /// </summary>
    public class InputParamPreviewViewModel : ViewModelBase<InputParamPreviewViewModel>
    {
        #region InputParamPreviewList ObservableCollection<InputParamPreviewModel> Property

        public ObservableCollection<InputParamPreviewModel> InputParamPreviewList
        {
            get { return inputParamPreviewList; }
            set
            {
                inputParamPreviewList = value;
                // The expression names the property for PropertyChanged; edits inside the list
                // notify through the collection's own CollectionChanged instead.
                NotifyPropertyChanged(m => m.InputParamPreviewList);
            }
        }

        private ObservableCollection<InputParamPreviewModel> inputParamPreviewList
            = new ObservableCollection<InputParamPreviewModel>();
        #endregion
    }
}
