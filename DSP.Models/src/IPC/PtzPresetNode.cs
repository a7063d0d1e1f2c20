/*
 * A bindable PTZ preset entry. Setting Name or Index raises PropertyChanged, even when the value
 * is unchanged, while setting Token raises nothing. IPCManager matches camera presets against
 * Token when merging them into a camera's list.
 */
using System;
using System.ComponentModel;

namespace DSP.Models.IPC
{
    public class PtzPresetNode: INotifyPropertyChanged
    {
        private string mName;
        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string mToken;

        public string Token
        {
            get { return mToken; }
            set
            {
                mToken = value;
            }
        }

        private int mIndex;

        public int Index
        {
            get { return mIndex; }
            set
            {
                mIndex = value;
                NotifyPropertyChanged("Index");
            }
        }

        public void Reset()
        {
            // Restores the placeholder name from Index, for example Index 5 gives "preset5", and
            // raises a Name change notification.
            Name = "preset" + Index.ToString();
        }

        /// <summary>
        /// 属性变化事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// 通知属性变化
        /// </summary>
        public void NotifyPropertyChanged(String propertyName)
        {
            // Copying the handler to a local first is not done here, so a subscriber removed on
            // another thread between the check and the call can still be invoked.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
