/*
 * Holds one preset's index, name and selection flag, and raises PropertyChanged with the matching
 * property name whenever any of them is set.
 */
using System;
using SimpleMvvmToolkit;
using System.ComponentModel;

namespace DSP.Models
{
    public class PresetModel : INotifyPropertyChanged
    {
        private int mPresetIndex;
        private string mPresetName;
        private bool mIsSelected;

        public int PresetIndex
        {
            get { return mPresetIndex; }
            // Each setter raises the notification even when the new value equals the current one.
            set { mPresetIndex = value; NotifyPropertyChanged("PresetIndex"); }
        }
        public string PresetName
        {
            get { return mPresetName; }
            set { mPresetName = value; NotifyPropertyChanged("PresetName"); }
        }
        public bool IsSelected
        {
            get { return mIsSelected; }
            set { mIsSelected = value; NotifyPropertyChanged("IsSelected"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            // The event is null until something subscribes, so this check prevents a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
