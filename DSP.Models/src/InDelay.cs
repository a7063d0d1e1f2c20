/*
 * Holds one input delay as a whole-millisecond part and a sub-millisecond part, and exposes the
 * same delay as total milliseconds, meters and feet for display. Every derived property reads and
 * writes the two raw NotifyValue fields. A change through any view, or to a raw field directly, is
 * announced under all the dependent property names. InitParam or ResetParam set the allowed ranges
 * and the starting values. FillAudioStruct and FillParams move the values to and from a tag_delay
 * struct, and Copy and Paste transfer them between instances.
 */
namespace DSP.Models
{
    using DSP.Protocol;
    using static DSP.Protocol.DataStructs;
    using SimpleMvvmToolkit;
    using System;
    using System.ComponentModel;

    [RelaType(typeof(tag_delay))]
    public class InDelay : BaseParam
    {
        /// <summary>
        /// Sub-millisecond remainder of the delay, stored in thousandths of a millisecond; its
        /// range is 0 to 999 after InitParam or ResetParam, and DelayTime_us divides it by 1000.
        /// </summary>
        [Compile(StructFieldIndex=3, ObjectFileName="微秒", ObjectFileName_En="us", DisplayDecimalOffset=1000)]
        public NotifyValue<short> N_DelayTime_us = new NotifyValue<short>();

        /// <summary>
        /// Raw active flag, stored inverted from the Bypass property: N_Bypass true means Bypass
        /// reads false.
        /// </summary>
        [Compile(StructFieldIndex=1, ObjectFileName="开关", ObjectFileName_En="Active")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();

        /// <summary>
        /// Whole milliseconds of the delay; InitParam allows 1 to 1200, while ResetParam allows 0
        /// to 1200.
        /// </summary>
        [Compile(StructFieldIndex=2, ObjectFileName="时间", ObjectFileName_En="Time")]
        public NotifyValue<short> N_DelayTime = new NotifyValue<short>();

        public double DelayTime
        {
            get
            {
                return (double)this.N_DelayTime.Value;
            }
            set
            {
                // The cast truncates toward zero, so 2.7 is stored as 2; DelayTime_dis takes the
                // whole part before calling this setter so the fraction is not lost.
                this.N_DelayTime.Value = (short)value;
                base.NotifyPropertyChanged("DelayTime");
                base.NotifyPropertyChanged("DelayMeters");
                base.NotifyPropertyChanged("Feet");
                base.NotifyPropertyChanged("DelayTime_dis");
            }
        }

        public double DelayTime_us
        {
            get
            {
                return this.N_DelayTime_us.Value / 1000f;
            }
            set
            {
                // Scales the fractional millisecond to thousandths and truncates, so 0.4567 is
                // stored as 456.
                this.N_DelayTime_us.Value = (short)(value * 1000.0);
                base.NotifyPropertyChanged("DelayTime_us");
                base.NotifyPropertyChanged("DelayMeters");
                base.NotifyPropertyChanged("Feet");
                base.NotifyPropertyChanged("DelayTime_dis");
            }
        }

        /// <summary>
        /// Total delay in milliseconds, the whole part plus the sub-millisecond part.
        /// </summary>
        public double DelayTime_dis
        {
            get
            {
                return (this.DelayTime + this.DelayTime_us);
            }
            set
            {
                // Clamps to 0..1200 first, then splits the value. For 2.5, DelayTime becomes 2 and
                // DelayTime_us 0.5, so N_DelayTime_us holds 500. For 1500, DelayTime becomes 1200
                // and DelayTime_us 0.
                if (value > 1200.0)
                {
                    value = 1200.0;
                }
                else if (value < 0.0)
                {
                    value = 0.0;
                }
                this.DelayTime = Math.Floor(value);
                // Reads DelayTime back after setting it, so the fraction is measured against the
                // stored whole milliseconds.
                this.DelayTime_us = value - this.DelayTime;
            }
        }

        public double DelayMeters
        {
            get
            {
                // Converts total milliseconds to meters at 340 meters per second: 2 ms plus 941
                // thousandths gives 2.941 * 340 / 1000, about 1.0 m.
                return (((this.N_DelayTime.Value + (this.N_DelayTime_us.Value / 1000f)) * 340f) / 1000f);
            }
            set
            {
                // Inverse of the getter: 1.0 m gives about 2.941 ms. The modulo splits this into
                // DelayTime 2 and DelayTime_us 0.941, which stores 941 after truncation. Nothing
                // is clamped on this path.
                double num = (value / 340.0) * 1000.0;
                double num2 = num % 1.0;
                this.DelayTime = num - num2;
                this.DelayTime_us = num2;
                base.NotifyPropertyChanged("Feet");
            }
        }

        public double Feet
        {
            get
            {
                // Uses 3.28 feet per meter. The setter divides by the same factor and goes through
                // DelayMeters, so it inherits that setter's split and truncation.
                return (this.DelayMeters * 3.28);
            }
            set
            {
                this.DelayMeters = value / 3.28;
                base.NotifyPropertyChanged("DelayMeters");
            }
        }

        public bool Bypass
        {
            get
            {
                // Inverted view of N_Bypass; FillAudioStruct writes 1 to the struct's bypass field
                // when this reads false.
                return !this.N_Bypass.Value;
            }
            set
            {
                this.N_Bypass.Value = !value;
                base.NotifyPropertyChanged("Bypass");
            }
        }

        /// <summary>
        /// Forwards raw field changes as notifications for every property derived from them. This
        /// keeps bindings current even when a raw field is written directly, as FillParams does
        /// with N_DelayTime_us.
        /// </summary>
        public InDelay()
        {
            this.N_Bypass.PropertyChanged += new PropertyChangedEventHandler(this.N_Bypass_PropertyChanged);
            this.N_DelayTime.PropertyChanged += new PropertyChangedEventHandler(this.N_DelayTime_PropertyChanged);
            this.N_DelayTime_us.PropertyChanged += new PropertyChangedEventHandler(this.N_DelayTime_us_PropertyChanged);
        }

        private void N_DelayTime_us_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("DelayTime_us");
            base.NotifyPropertyChanged("DelayMeters");
            base.NotifyPropertyChanged("Feet");
            base.NotifyPropertyChanged("DelayTime_dis");
        }

        private void N_DelayTime_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("DelayTime");
            base.NotifyPropertyChanged("DelayMeters");
            base.NotifyPropertyChanged("Feet");
            base.NotifyPropertyChanged("DelayTime_dis");
        }

        private void N_Bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("Bypass");
        }

        public override void ResetParam()
        {
            // Starts at 1 ms and 0 thousandths with Bypass false, so N_Bypass is true; the
            // millisecond range set here includes 0, unlike InitParam.
            this.DelayTime = 1.0;
            this.Bypass = false;
            this.N_DelayTime.Min = 0;
            this.N_DelayTime.Max = 0x4b0;
            this.N_DelayTime_us.Min = 0;
            this.N_DelayTime_us.Max = 0x3e7;
            this.DelayTime_us = 0.0;
        }

        public override void InitParam()
        {
            // Bypass true leaves N_Bypass false, the opposite of ResetParam; here the limits are
            // assigned before the values they bound.
            this.Bypass = true;
            this.N_DelayTime.Min = 1;
            this.N_DelayTime.Max = 0x4b0;
            this.DelayTime = 1.0;
            this.N_DelayTime_us.Min = 0;
            this.N_DelayTime_us.Max = 0x3e7;
            this.DelayTime_us = 0.0;
        }

        public override object FillAudioStruct()
        {
            tag_delay delay = new tag_delay();
            // The bypass field is 0 when Bypass is true; ms takes the truncated whole milliseconds
            // and us takes the raw thousandths unchanged.
            delay.bypass = (short)(this.Bypass ? 0 : 1);
            delay.ms = (short)this.DelayTime;
            delay.us = this.N_DelayTime_us.Value;
            return delay;
        }

        public override void FillParams(object Aud_struct)
        {
            tag_delay delay = (tag_delay)Aud_struct;
            // Inverse of FillAudioStruct: a bypass field of 0 maps back to Bypass true. The
            // sub-millisecond part is written straight to the raw field, and its change handler
            // raises the dependent notifications.
            this.Bypass = delay.bypass == 0;
            this.DelayTime = (double)delay.ms;
            this.N_DelayTime_us.Value = delay.us;
        }

        public override BaseParam Copy()
        {
            // Copies the flag and both delay parts into a fresh instance; DelayTime passes through
            // the double property, which round-trips a whole short.
            InDelay copy = new InDelay();
            copy.Bypass = this.Bypass;
            copy.DelayTime = this.DelayTime;
            copy.N_DelayTime_us.Value = this.N_DelayTime_us.Value;
            return copy;
        }

        public override void Paste(BaseParam param)
        {
            // Any param that is not an InDelay, including null, is ignored.
            InDelay source = param as InDelay;
            if (source != null)
            {
                this.Bypass = source.Bypass;
                this.DelayTime = source.DelayTime;
                this.N_DelayTime_us.Value = source.N_DelayTime_us.Value;
            }
        }
    }
}
