/*
 * Holds one command entry (command text, IP address, port, active flag and command type) as a
 * bindable object. Each property setter stores the value and then raises PropertyChanged with that
 * property's name. Clone copies the values into a new instance. SetData copies another instance's
 * values into this one, so existing listeners see each change.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DSP.Models
{
    ///命令
    [Serializable()]
    public class PannelCmd: INotifyPropertyChanged
    {
        private string cmd;
        public string CMD
        {
            set
            {
                // The setter stores and notifies even when the new value equals the old one, so
                // listeners get an event on every assignment.
                cmd = value;
                NotifyPropertyChanged("CMD");
            }
            get
            {
                return cmd;
            }
        }

        private string ipaddr;
        public  string IPAddr
        {
            set 
            {
                ipaddr = value;
                NotifyPropertyChanged("IPAddr");
            }
            get 
            {
                return ipaddr;
        }
        }

        /// <summary>
        /// Starts true, so a newly built instance counts as active until it is set otherwise.
        /// </summary>
        private bool isActive = true;
        public bool IsActive
        {
            set
            {
                isActive = value;
                NotifyPropertyChanged("IsActive");
            } 
            
        get
        {

                return isActive;
                }
        }

        private int port;
        public int Port 
        {
            set 
            {
                port = value;
                NotifyPropertyChanged("Port");
            }
            get 
            {
                return port;
            }
        }

        private Enum_CMDType cmdType;

        public Enum_CMDType CMDType
        {
            set
            {
                cmdType = value;
                NotifyPropertyChanged("CMDType");
            }
            get
            {
                return cmdType;
            }
        }

        /// <summary>
        /// The new instance begins with no PropertyChanged subscribers, so assigning its properties
        /// here notifies no one.
        /// </summary>
        public PannelCmd Clone()
        {
            PannelCmd c = new PannelCmd();
            c.CMD = this.CMD;
            c.IPAddr = this.IPAddr;
            c.IsActive = this.IsActive;
            c.Port = this.Port;
            c.CMDType = this.CMDType;
            return c;
        }

        /// <summary>
        /// Raises five PropertyChanged events on this instance, one per property, in this order. A
        /// null argument throws NullReferenceException on the first read.
        /// </summary>
        public void SetData(PannelCmd cmd)
        {
            this.CMD = cmd.CMD;
            this.IPAddr = cmd.IPAddr;
            this.IsActive = cmd.IsActive;
            this.Port = cmd.Port;
            this.CMDType = cmd.CMDType;
        }
        /// <summary>
        /// The field target marks the event's delegate field as non-serialized, so subscribers are
        /// not carried along when the object is serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }
}
