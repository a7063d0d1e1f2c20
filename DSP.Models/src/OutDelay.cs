/*
 * Models an output delay as two stored counts: whole milliseconds in N_DelayTime and microseconds
 * in N_DelayTime_us. Every other view is derived from them: a combined millisecond value, a
 * distance in meters at 340 m/s, and feet. Setters of the derived views split the value back into
 * the two counts. The constructor hooks the stored values' change events so views bound to any
 * derived property refresh together. FillAudioStruct and FillParams convert to and from tag_delay,
 * and Copy and Paste move settings between instances.
 */
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using System;
namespace DSP.Models
{
    [RelaType(typeof(tag_delay))]
    public class OutDelay:BaseParam
    {
        [Compile(StructFieldIndex=2,ObjectFileName="时间"
            ,ObjectFileName_En="Time"
            )]
        public NotifyValue<short> N_DelayTime = new NotifyValue<short>();
        /// <summary>
        /// 整数部分
        /// </summary>
        public double DelayTime
        {
            get { return N_DelayTime.Value; }
            // The cast truncates toward zero, so 12.9 stores 12. That is why DelayTime_dis and
            // DelayMeters pass the fraction to DelayTime_us separately.
            set { N_DelayTime.Value = (short)value;
                    NotifyPropertyChanged("DelayTime");
                    NotifyPropertyChanged("DelayMeters");
                    NotifyPropertyChanged("Feet");
                    NotifyPropertyChanged("DelayTime_dis");
            }
        }

        [Compile(StructFieldIndex =1,ObjectFileName="开关",
            ObjectFileName_En="Active"
            )]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();

        /// <summary>
        /// 微秒
        /// </summary>
        [Compile(StructFieldIndex=3,ObjectFileName="微秒",
            ObjectFileName_En="us"
            ,DisplayDecimalOffset=1000)]
        public NotifyValue<short> N_DelayTime_us = new NotifyValue<short>();

        /// <summary>
        /// 微秒
        /// </summary>
        public double DelayTime_us
        {
            // Returns milliseconds, not a count: a stored 250 reads as 0.25.
            get { return N_DelayTime_us.Value/1000.0f; }
            set
            {
                // Takes a millisecond fraction, not a count: 0.5 is stored as 500. The value is
                // rounded to the nearest microsecond.
                N_DelayTime_us.Value = (short)Math.Round(value*1000);
                NotifyPropertyChanged("DelayTime_us");
                NotifyPropertyChanged("DelayMeters");
                NotifyPropertyChanged("Feet");
                NotifyPropertyChanged("DelayTime_dis");
            }
        }

        /// <summary>
        /// decimal类型的时间
        /// </summary>
        public double DelayTime_dis
        {
            // With 12 ms and a stored 250 us this reads 12.25.
            get { return DelayTime + DelayTime_us; }
            set {
                // Clamps to 0–1200 before splitting. For example, 12.3456 gives DelayTime 12 and
                // DelayTime_us 0.3456, which is stored as 346 after rounding.
                if (value > 1200) value = 1200;
                else if (value < 0) value = 0;
                DelayTime = Math.Floor(value);
                DelayTime_us = value - DelayTime; 
            }
        }
        /// <summary>
        /// 米
        /// </summary>
        public double DelayMeters
        {
            get
            {
                // At 340 m/s, 10 ms of delay reads as 3.4 m.
                return (N_DelayTime.Value +N_DelayTime_us.Value/1000.0f )* 340f / 1000f;
            }
            set
            {
                // Converts back at the same speed. 3.4 m gives 10 ms with a zero fraction; 1 m
                // gives about 2.941 ms, split into 2 ms and 0.941, stored as 941.
                double delay_ms = value / 340f * 1000;
                double us = delay_ms % 1;
                DelayTime = delay_ms - us;
                DelayTime_us = us;
                NotifyPropertyChanged("Feet");
            }
        }

        /// <summary>
        /// 英尺
        /// </summary>
        public double Feet
        {
            get
            {
                // Uses 3.28 feet per meter, so 3.4 m reads as about 11.15 ft. The setter divides
                // by the same factor and goes through DelayMeters, so it gets the same millisecond
                // split.
                return DelayMeters * 3.28;
            }
            set
            {
                DelayMeters = value / 3.28;
                NotifyPropertyChanged("DelayMeters");
            }
        }

        /// <summary>
        /// 直通开关
        /// </summary>
        public bool Bypass
        {
            // Inverted: N_Bypass is the Active switch, so Bypass true means N_Bypass false.
            get { return !N_Bypass.Value; }
            set { N_Bypass.Value = !value; }
        }

        public OutDelay()
            :base()
        {
            // These handlers re-raise the wrapper property names. Views bound to DelayMeters, Feet
            // or DelayTime_dis then refresh even when a stored value is changed directly rather
            // than through a setter here.
            N_Bypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Bypass_PropertyChanged);
            N_DelayTime.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_DelayTime_PropertyChanged);
            N_DelayTime_us.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_DelayTime_us_PropertyChanged);
        }

        /// <summary>
        /// Each property derived from the microsecond count is notified, so changing
        /// N_DelayTime_us.Value alone updates meters, feet and the combined time.
        /// </summary>
        void N_DelayTime_us_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("DelayTime_us");
            NotifyPropertyChanged("DelayMeters");
            NotifyPropertyChanged("Feet");
            NotifyPropertyChanged("DelayTime_dis");
        }

        void N_DelayTime_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("DelayTime");
            NotifyPropertyChanged("DelayMeters");
            NotifyPropertyChanged("Feet");
            NotifyPropertyChanged("DelayTime_dis");
        }

        /// <summary>
        /// Maps the stored Active flag's change onto the inverted Bypass property.
        /// </summary>
        void N_Bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Bypass");
        }
        /// <summary>
        /// 重置参数
        /// </summary>
        public override void ResetParam()
        {
            // Unlike InitParam, this turns Bypass off and uses a 0 ms lower bound. DelayTime is
            // assigned here before its range is set.
            DelayTime = 1;
            Bypass = false;

            //设置milisecond范围
            N_DelayTime.Min = 0;
            N_DelayTime.Max = 1200;

            //设置微秒范围
            N_DelayTime_us.Min = 0;
            N_DelayTime_us.Max = 999;
            //reset微秒
            DelayTime_us = 0;
        }
        /// <summary>
        /// 初始化参数
        /// </summary>
        public override void InitParam()
        {
            // Starts bypassed with a 1 ms floor, leaving the delay at 1 ms and 0 us.
            Bypass = true;

            //设置milisecond范围
            N_DelayTime.Min = 1;
            N_DelayTime.Max = 1200;
            DelayTime = 1;

            //设置微秒范围
            N_DelayTime_us.Min = 0;
            N_DelayTime_us.Max = 999;
            //reset微秒
            DelayTime_us = 0;
        }

        public override object FillAudioStruct()
        {
            // bypass carries the N_Bypass state as 0 or 1, so Bypass true writes 0. us takes the
            // raw microsecond count, not the millisecond fraction that DelayTime_us returns.
            tag_delay param = new tag_delay()
            {
                bypass = (short)(Bypass ? 0 : 1),
                ms = (short)DelayTime,
                us = N_DelayTime_us.Value
            };

            return param;
        }

        public override void FillParams(object Aud_struct)
        {
            tag_delay param = (tag_delay)Aud_struct;
            // Mirrors FillAudioStruct: bypass 0 means bypassed. us is written as a raw count, so
            // 250 restores DelayTime_us 0.25.
            Bypass = param.bypass == 0 ? true : false;
            DelayTime = param.ms;
            N_DelayTime_us.Value = param.us;
        }

        public override BaseParam Copy()
        {
            OutDelay param = new OutDelay();
            param.Bypass = this.Bypass;
            param.DelayTime = this.DelayTime;
            // Passing through DelayTime_us divides by 1000 and then multiplies back with rounding,
            // so the stored count survives: 250 becomes 0.25 and then 250 again.
            param.DelayTime_us = this.DelayTime_us;
            return param;
        }

        public override void Paste(BaseParam param)
        {
            // Any other BaseParam type, or null, leaves this instance unchanged.
            OutDelay delay = param as OutDelay;
            if (delay != null)
            {
                Bypass = delay.Bypass;
                DelayTime = delay.DelayTime;
                DelayTime_us = delay.DelayTime_us;
            }
        }
    }
}
