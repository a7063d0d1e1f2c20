// Stands in for SimpleMvvmToolkit's ModelBase<TModel>, ViewModelBase<TViewModel> and
// ViewModelDetailBase<TViewModel, TModel> (the library is not served here). Written from the callers:
// models and view models raise NotifyPropertyChanged(m => m.Prop) and bind through INotifyPropertyChanged.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using SimpleMvvmToolkit.ModelExtensions;

namespace SimpleMvvmToolkit
{
    public abstract class ModelBase<TModel> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged<TResult>(Expression<Func<TModel, TResult>> property)
        {
            NotifyPropertyChanged(property.PropertyName());
        }
    }

    public abstract class ViewModelBase<TViewModel> : ModelBase<TViewModel>
    {
    }

    public abstract class ViewModelDetailBase<TViewModel, TModel> : ViewModelBase<TViewModel>
    {
    }
}
