/*
 * Represents one Dante audio channel in a list shown by a WPF view; Dante.SetChannel creates each
 * one with a name and a zero-based Index. Most setters raise PropertyChanged only on a real
 * change. IsCanAddFlow also drives AddFlowVisible, so the view can hide the add-to-flow option
 * once Dante.SetFlow marks the channel as used. Name is validated through IDataErrorInfo against a
 * 15-byte UTF-8 limit.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows;

namespace DSP.Models
{
    public class DanteChan:INotifyPropertyChanged,IDataErrorInfo
    {
        #region Fields

        private string name;
        private int index;
        private int status;
        private int signal;
        private string connectedTo;
        /// <summary>
        /// Channels start out available for a flow, with the add option visible.
        /// </summary>
        private bool isCanAddFlow = true;
        private bool isSelected = false;
        private Visibility addFlowVisible = Visibility.Visible;

        #endregion

        #region Public Properties
        /// <summary>
        /// The setter raises no event; Dante.SetChannel sets the value once, when it creates the
        /// channel.
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        public int Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    NotifyPropertyChanged("Status");
                }
            }
        }
        public int Signal
        {
            get { return signal; }
            set
            {
                if (signal != value)
                {
                    signal = value;
                    NotifyPropertyChanged("Signal");
                }
            }
        }

        /// <summary>
        /// There is no equality check, so every assignment raises ConnectedTo.
        /// </summary>
        public string ConnectedTo
        {
            get { return connectedTo; }
            set {
                connectedTo = value;
                NotifyPropertyChanged("ConnectedTo");
            }
        }
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// True shows AddFlowVisible and false hides it; Hidden keeps the element's layout space.
        /// </summary>
        public bool IsCanAddFlow
        {
            get { return isCanAddFlow; }
            set
            {
                if (isCanAddFlow != value)
                {
                    isCanAddFlow = value;
                    AddFlowVisible = value == true ? Visibility.Visible : Visibility.Hidden;
                    NotifyPropertyChanged("IsCanAddFlow");
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }
        public Visibility AddFlowVisible
        {
            get { return addFlowVisible; }
            set
            {
                if (addFlowVisible != value)
                {
                    addFlowVisible = value;
                    NotifyPropertyChanged("AddFlowVisible");
                }
            }
        }

        #endregion

        #region INotifyProperty Events

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only Name is checked, and more than 15 UTF-8 bytes is an error: "Mic01" (5 bytes)
        /// passes, while six Chinese characters (18 bytes) fail. Unlike the Dante indexer, an empty
        /// name is accepted.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                if (columnName == "Name")
                {
                    if (Encoding.UTF8.GetByteCount(Name) > 15)
                        result = "长度不能超过15个字符,每个汉字占3个字符";
                }
                return result;
            }
        }

        public void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }       
        #endregion
    }
}
