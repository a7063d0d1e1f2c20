/*
 * Describes one multicast flow built by Dante.SetFlow: a display name, the comma-joined names of
 * its transmit channels, the flow ID, and the zero-based positions of those channels in
 * Dante.ListChanTx. Name, channel text and ID raise PropertyChanged on change, while ListChans is
 * a plain public list with no notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace DSP.Models
{
    public class Flow : INotifyPropertyChanged
    {
        #region Fields

        private string flowName;
        private string flowChans;
        private int id;
        /// <summary>
        /// Zero-based indexes into Dante.ListChanTx; the constructor starts it as an empty list.
        /// </summary>
        public List<int> ListChans;

        #endregion

        #region Construtors

        public Flow()
        {
            ListChans = new List<int>();
        }

        #endregion

        #region Public Properties

        public string FlowName
        {
            get { return flowName; }
            set
            {
                if (flowName != value)
                {
                    flowName = value;
                    NotifyPropertyChanged("FlowName");
                }
            }
        }
        /// <summary>
        /// Comma-joined channel names, e.g. "A,C", in the same order as ListChans.
        /// </summary>
        public string FlowChans
        {
            get { return flowChans; }
            set
            {
                if (flowChans != value)
                {
                    flowChans = value;
                    NotifyPropertyChanged("FlowChans");
                }
            }
        }

        public int ID
        {
            get { return id; }
            set
            {
                if (id != value)
                {
                    id = value;
                    NotifyPropertyChanged("ID");
                }
            }
        }

        #endregion

        #region INotifyProperty Events

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
