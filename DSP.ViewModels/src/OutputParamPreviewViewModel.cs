/*
 * Exposes a bindable list of output parameter preview entries that starts empty, so bindings see a
 * collection before any data arrives.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using DSP.Models;
using SimpleMvvmToolkit;

namespace DSP.ViewModels
{
    /// <summary>
    /// 关于 OutputParamPreviewViewModel的说明
    /// </summary>
    public class OutputParamPreviewViewModel : ViewModelBase<OutputParamPreviewViewModel>
    {
        #region OutputParamPreviewList ObservableCollection<OutputParamPreviewModel> Property

        public ObservableCollection<OutputParamPreviewModel> OutputParamPreviewList
        {
            get { return outputParamPreviewList; }
            set
            {
                outputParamPreviewList = value;
                // The lambda lets the toolkit name the property without a string; changes inside
                // the list notify through CollectionChanged, not here.
                NotifyPropertyChanged(m => m.OutputParamPreviewList);
            }
        }

        private ObservableCollection<OutputParamPreviewModel> outputParamPreviewList
            = new ObservableCollection<OutputParamPreviewModel>();
        #endregion
    }
}
