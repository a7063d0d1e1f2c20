/*
 * Holds the settings of a gain control menu item: the current bounds Max and Min, the outer limits
 * Max_Max and Min_Min, and a step size. The constructor fixes the menu type to GAIN. Each setter
 * raises a change notification only when the new value differs. Copy builds a fresh instance from
 * the base Clone result plus these fields.
 */
using System;
using System.Windows;

namespace DSP.Models
{
    [Serializable]
    public class GainMenu : PannelMenu
    {
        private float max;
        /// <summary>
        /// 最大值
        /// </summary>
        public float Max
        {
            get { return max; }
            // Assigning the value already held raises no notification, because the comparison is
            // an exact float inequality.
            set { if (max != value) { max = value; NotifyPropertyChanged("Max"); } }
        }
        private float max_Max;
        /// <summary>
        /// 最大值的最大值
        /// </summary>
        public float Max_Max
        {
            get { return max_Max; }
            set { if (max_Max != value) { max_Max = value; NotifyPropertyChanged("Max_Max"); } }
        }
        private float min;
        /// <summary>
        /// 最小值
        /// </summary>
        public float Min
        {
            get { return min; }
            set { if (min != value) { min = value; NotifyPropertyChanged("Min"); } }
        }
        private float min_Min;
        /// <summary>
        /// 最小值的最小值
        /// </summary>
        public float Min_Min
        {
            get { return min_Min; }
            set { if (min_Min != value) { min_Min = value; NotifyPropertyChanged("Min_Min"); } }
        }
        /// <summary>
        /// Starts at 1, so a new menu has a nonzero step until one is set.
        /// </summary>
        private float step = 1;
        /// <summary>
        /// 步进
        /// </summary>
        public float Step
        {
            get { return step; }
            set { if (step != value) { step = value; NotifyPropertyChanged("Step"); } }
        }

        public GainMenu()
            : base()
        {
            this.MenuType = EnumMenuType.GAIN;
        }

        public GainMenu Copy()
        {
            // Name, valueInfo and DisplayValue come from the base Clone result, which is typed as
            // PannelMenu. The gain fields are read from this instance instead.
            PannelMenu menu = this.Clone();
            GainMenu copy = new GainMenu();
            copy.Name = menu.Name;
            copy.valueInfo = menu.valueInfo;
            copy.DisplayValue = menu.DisplayValue;

            copy.Max = this.Max;
            copy.Min = this.Min;
            copy.Max_Max = this.Max_Max;
            copy.Min_Min = this.Min_Min;
            copy.Step = this.Step;

            return copy;
        }
    }
}
