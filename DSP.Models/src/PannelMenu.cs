/*
 * Base menu entry for a control panel: a position index, a name, a type and an optional bound
 * protocol value whose changes become a display string. Assigning valueInfo moves the change
 * subscription to the new value and refreshes DisplayValue at once, so MenuType must already be
 * set by then. Clone copies the fields and a cloned value.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace DSP.Models
{
    [Serializable]
    public class PannelMenu:INotifyPropertyChanged
    {
        private Int32 index;
        private string name;
        private string displayValue;
        private NotifyValueInfo pValueInfo;

        public Int32 Index
        {
            get { return index; }
            set
            {
                index = value;
                NotifyPropertyChanged("Index");
            }
        }
        public String Name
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
        public string DisplayValue
        {
            get
            {
                return displayValue;
            }
            set
            {
                displayValue = value;
                NotifyPropertyChanged("DisplayValue");
            }
        }

        public EnumMenuType MenuType;
        public NotifyValueInfo valueInfo
        {
            get { return pValueInfo; }
            // The old value is unsubscribed so it no longer drives this menu. Removing before
            // adding keeps a single subscription when the same value object is assigned again.
            set
            {
                if (pValueInfo != null)
                {
                   pValueInfo.Value.PropertyChanged-=new PropertyChangedEventHandler(Value_PropertyChanged);
                }
                pValueInfo = value;
                if (pValueInfo != null)
                {
                   updateDisplayValue();
                   pValueInfo.Value.PropertyChanged-=new PropertyChangedEventHandler(Value_PropertyChanged);
                   pValueInfo.Value.PropertyChanged+=new PropertyChangedEventHandler(Value_PropertyChanged);
                }

            }
        }

        void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            updateDisplayValue();
        }

        /// <summary>
        /// GAIN shows off when the raw value is below −7200; otherwise it shows the raw value
        /// divided by DisplayDecimalOffset to one decimal, so −350 with an offset of 100 gives −3.5
        /// dB. MUTE shows OnText or OffText by its boolean value. Other types leave DisplayValue
        /// unchanged.
        /// </summary>
        private void updateDisplayValue()
        {
            switch (MenuType)
            {
                case EnumMenuType.GAIN:
                    if ((float)valueInfo.Value.Value < -7200)
                        DisplayValue = "off";
                    else
                        DisplayValue = ((float)valueInfo.Value.Value / valueInfo.FieldInfo.DisplayDecimalOffset).ToString("F1") + " dB";
                    break;
                case EnumMenuType.MUTE:
                    MuteMenu m=this as MuteMenu;
                    if (m != null)
                    {
                        DisplayValue = (bool)valueInfo.Value.Value ? m.OnText : m.OffText;
                    }
                    break;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public PannelMenu()
        { }

        /// <summary>
        /// MenuType is set before valueInfo, so the display update during that assignment uses the
        /// right type.
        /// </summary>
        public virtual PannelMenu Clone()
        {
            PannelMenu p = new PannelMenu();
            p.Name = this.Name;
            p.MenuType = this.MenuType;
            p.DisplayValue = this.DisplayValue;
            if (this.valueInfo != null)
            {
                p.valueInfo = (NotifyValueInfo)this.valueInfo.Clone();
            }
            return p;
        }
    }
}
