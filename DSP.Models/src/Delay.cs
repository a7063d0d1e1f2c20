/*
 * Models one delay block of a DSP channel as a whole-millisecond part and a microsecond part, each
 * held in an Int16 NotifyValue. It presents that pair through derived views in milliseconds,
 * metres and feet for binding. Setters of the derived views write back into the two stored fields.
 * The constructor forwards change events from those fields so the dependent views are
 * re-announced. InitParam sets the device type and value ranges; FillAudioStruct and FillParams
 * then convert to and from the delay struct for that device type, and Copy and Paste move the same
 * state between instances.
 */
using System;
using static DSP.Protocol.DataStructs;
using tag_delay_4aec = DSP.Protocol.DataStructs_4aec.tag_delay;
using tag_delay_44da = DSP.Protocol.DataStructs_44DA.tag_delay;
using tag_delay_64d = DSP.Protocol.DataStructs_64D.tag_delay;
using DSP.Config;
using System.Net;

namespace DSP.Models
{
    /// <summary>
    /// Struct fields 1, 2 and 3 are bound through the Compile attributes below: N_Bypass, the
    /// milliseconds and the microseconds.
    /// </summary>
    [RelaType(typeof(tag_delay))]
    public class Delay : BaseParam
    {
        /// <summary>
        /// 延迟时间 毫秒
        /// </summary>
        [Compile(ObjectFileName_En = "ms", ObjectFileName = "毫秒", ObjectFileName_Tw = "毫秒", StructFieldIndex = 2)]
        public NotifyValue<Int16> N_DelayTime = new NotifyValue<short>();
        /// <summary>
        /// 延迟时间 微秒
        /// </summary>
        [Compile(ObjectFileName_En = "us", ObjectFileName = "微秒", ObjectFileName_Tw = "微秒", StructFieldIndex = 3, DisplayDecimalOffset = 1000)]
        public NotifyValue<Int16> N_DelayTime_us = new NotifyValue<short>();
        /// <summary>
        /// 延迟时间 毫秒
        /// </summary>
        public double DelayTime_ms
        {
            // Returns whole milliseconds only; the sub-millisecond part is read through
            // DelayTime_us.
            get { return N_DelayTime.Value; }
            set
            {
                // The cast truncates toward zero, so 12.9 stores 12; a fraction has to go through
                // DelayTime_us.
                N_DelayTime.Value = (Int16)value;
                NotifyPropertyChanged("DelayTime");
                NotifyPropertyChanged("DelayMeters");
                NotifyPropertyChanged("Feet");
                NotifyPropertyChanged("DelayTime_dis");
            }
        }
        /// <summary>
        /// 延迟时间 微秒
        /// </summary>
        public double DelayTime_us
        {
            // The raw field counts microseconds, with limits set to 0–999 by InitParam and
            // ResetParam, and is returned as a fraction of a millisecond, so 250 reads as 0.25.
            get { return N_DelayTime_us.Value / 1000F; }
            set
            {
                // Takes a fraction of a millisecond and stores it as microseconds, truncating: 0.5
                // stores 500.
                N_DelayTime_us.Value = (Int16)(value * 1000);
                NotifyPropertyChanged("DelayTime_us");
                NotifyPropertyChanged("DelayMeters");
                NotifyPropertyChanged("Feet");
                NotifyPropertyChanged("DelayTime_dis");
            }
        }
        /// <summary>
        /// 综合毫秒+微秒值 范围0-1200毫秒
        /// </summary>
        public double DelayTime_dis
        {
            // Total delay in milliseconds; for example, 12 ms plus 500 µs reads as 12.5.
            get { return DelayTime_ms + DelayTime_us; }
            set
            {
                // Clamped to 0–1200 before splitting, so 1500 becomes 1200 and -3 becomes 0.
                if (value > 1200)
                {
                    value = 1200;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                // Splits into whole and fractional milliseconds: 12.5 gives DelayTime_ms 12 and
                // DelayTime_us 0.5, stored as 500. The millisecond part must be set first because
                // the next line reads it back to get the remainder.
                DelayTime_ms = Math.Floor(value);
                DelayTime_us = value - DelayTime_ms;
            }
        }
        /// <summary>
        /// 延迟米距离
        /// </summary>
        public double DelayMeters
        {
            // Converts the total delay to the distance sound travels at 340 m/s: 10 ms and 0 µs
            // gives (10 + 0) * 340 / 1000 = 3.4 m.
            get { return (N_DelayTime.Value + N_DelayTime_us.Value / 1000F) * 340 / 1000; }
            set
            {
                // Inverse of the getter: metres divided by 340 and multiplied by 1000 give
                // milliseconds. The % 1 remainder becomes the microsecond part and the rest
                // becomes whole milliseconds. Unlike DelayTime_dis, no clamping is applied here.
                double TempValue = value / 340 * 1000;
                double fol = TempValue % 1;
                DelayTime_ms = TempValue - fol;
                DelayTime_us = fol;
                NotifyPropertyChanged("Feet");
            }
        }        
        /// <summary>
        /// 延迟英尺距离
        /// </summary>
        public double Feet
        {
            // Derives feet from metres with the factor 3.28, so 3.4 m reads as about 11.15 ft.
            get { return DelayMeters * 3.28; }
            set 
            { 
                // Goes through the DelayMeters setter, so the value ends up in the two stored
                // fields.
                DelayMeters = value / 3.28;
                NotifyPropertyChanged("DelayMeters");
            }
        }
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关", ObjectFileName_Tw = "開關")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();
        /// <summary>
        /// Inverted view of N_Bypass: the struct field labelled "Active" holds the opposite of
        /// Bypass.
        /// </summary>
        public Boolean Bypass
        {
            get { return !N_Bypass.Value; }
            set 
            { 
                N_Bypass.Value = !value; 
            }
        }

        public Delay()
        {
            // These subscriptions make direct writes to the N_ fields, as FillParams and Paste do
            // for microseconds, re-announce the derived properties that depend on them.
            N_Bypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Bypass_PropertyChanged);
            N_DelayTime.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_DelayTime_PropertyChanged);
            N_DelayTime_us.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_DelayTime_us_PropertyChanged);
        }

        void N_DelayTime_us_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A microsecond change affects every view computed from the total, so all of them are
            // re-announced.
            NotifyPropertyChanged("DelayTime_us");
            NotifyPropertyChanged("DelayMeters");
            NotifyPropertyChanged("Feet");
            NotifyPropertyChanged("DelayTime_dis");
        }
        void N_DelayTime_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("DelayTime_ms");
            NotifyPropertyChanged("DelayMeters");
            NotifyPropertyChanged("Feet");
            NotifyPropertyChanged("DelayTime_dis");
        }
        void N_Bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Bypass");
        }

        public override void ResetParam()
        {
            Bypass = false;
            // Limits are set before the defaults are assigned; the defaults are a 1 ms delay with
            // the microsecond part at 0.
            N_DelayTime.Min = 0;
            N_DelayTime.Max = 1200;
            N_DelayTime_us.Min = 0;
            N_DelayTime_us.Max = 999;
            DelayTime_us = 0;
            DelayTime_ms = 1;
        }
        public override void InitParam(object param, object devIp)
        {
            // The arguments are cast without checks, so arguments of an unrelated type throw
            // InvalidCastException.
            DeviceType = (EnumDeviceType)param;
            DevIP = (System.Net.IPAddress)devIp;
            Bypass = false;
            N_DelayTime.Min = 0;
            N_DelayTime.Max = 1200;
            N_DelayTime_us.Min = 0;
            N_DelayTime_us.Max = 999;
            DelayTime_us = 0;
            DelayTime_ms = 1;
        }
        public override object FillAudioStruct()
        {
            // Builds the struct variant for DeviceType. Its bypass gets 0 when Bypass is true and
            // 1 otherwise, ms gets the truncated whole milliseconds, and us gets the raw
            // microsecond count. Three device types share the common tag_delay layout.
            switch (DeviceType)
            {
                case EnumDeviceType.DSP_0x7221:
                case EnumDeviceType.DSP_J300:
                case EnumDeviceType.DSP_F300:
                    tag_delay tempDelay = new tag_delay();
                    tempDelay.bypass = (short)(Bypass ? 0 : 1);
                    tempDelay.ms = (short)DelayTime_ms;
                    tempDelay.us = N_DelayTime_us.Value;
                    return tempDelay;
                case EnumDeviceType.DSP_4AEC:
                    tag_delay_4aec tempDelay_4aec = new tag_delay_4aec();
                    tempDelay_4aec.bypass = (short)(Bypass ? 0 : 1);
                    tempDelay_4aec.ms = (short)DelayTime_ms;
                    tempDelay_4aec.us = N_DelayTime_us.Value;
                    return tempDelay_4aec;
                case EnumDeviceType.DSP_44DA:
                    tag_delay_44da tempDelay_44da = new tag_delay_44da();
                    tempDelay_44da.bypass = (short)(Bypass ? 0 : 1);
                    tempDelay_44da.ms = (short)DelayTime_ms;
                    tempDelay_44da.us = N_DelayTime_us.Value;
                    return tempDelay_44da;
                case EnumDeviceType.DSP_64D:
                    tag_delay_64d tempDelay_64d = new tag_delay_64d();
                    tempDelay_64d.bypass = (short)(Bypass ? 0 : 1);
                    tempDelay_64d.ms = (short)DelayTime_ms;
                    tempDelay_64d.us = N_DelayTime_us.Value;
                    return tempDelay_64d;
            }
            // Any other device type yields null.
            return null;
        }
        public override void FillParams(object Aud_struct)
        {
            // Reverses FillAudioStruct, where a bypass of 0 sets Bypass true. The unboxing casts
            // throw InvalidCastException if Aud_struct is not the struct for DeviceType. An
            // unlisted device type leaves the state unchanged.
            switch (DeviceType)
            {
                case EnumDeviceType.DSP_0x7221:
                case EnumDeviceType.DSP_J300:
                case EnumDeviceType.DSP_F300:
                    tag_delay o_tempDelay = (tag_delay)Aud_struct;
                    Bypass = o_tempDelay.bypass == 0 ? true : false;
                    DelayTime_ms = o_tempDelay.ms;
                    // Microseconds are written straight to the raw field, skipping the
                    // floating-point conversion in the DelayTime_us setter.
                    N_DelayTime_us.Value = o_tempDelay.us;
                    break;
                case EnumDeviceType.DSP_4AEC:
                    tag_delay_4aec o_tempDelay_4aec = (tag_delay_4aec)Aud_struct;
                    Bypass = o_tempDelay_4aec.bypass == 0 ? true : false;
                    DelayTime_ms = o_tempDelay_4aec.ms;
                    N_DelayTime_us.Value = o_tempDelay_4aec.us;
                    break;
                case EnumDeviceType.DSP_64D:
                    tag_delay_64d o_tempDelay_64d = (tag_delay_64d)Aud_struct;
                    Bypass = o_tempDelay_64d.bypass == 0 ? true : false;
                    DelayTime_ms = o_tempDelay_64d.ms;
                    N_DelayTime_us.Value = o_tempDelay_64d.us;
                    break;
                case EnumDeviceType.DSP_44DA:
                    tag_delay_44da o_tempDelay_44da = (tag_delay_44da)Aud_struct;
                    Bypass = o_tempDelay_44da.bypass == 0 ? true : false;
                    DelayTime_ms = o_tempDelay_44da.ms;
                    N_DelayTime_us.Value = o_tempDelay_44da.us;
                    break;
            }
        }
        public override BaseParam Copy()
        {
            Delay copyParam = new Delay();
            // InitParam runs first so the copy gets the same device type, address and limits
            // before the values are assigned.
            copyParam.InitParam(this.DeviceType, this.DevIP);
            copyParam.Bypass = Bypass;
            copyParam.DelayTime_ms = DelayTime_ms;
            copyParam.N_DelayTime_us.Value = N_DelayTime_us.Value;
            return copyParam;
        }
        public override void Paste(BaseParam param)
        {
            // Anything that is not a Delay, including null, is ignored; this instance keeps its
            // own device type and address.
            Delay copyParam = param as Delay;
            if (copyParam != null)
            {
                Bypass = copyParam.Bypass;
                DelayTime_ms = copyParam.DelayTime_ms;
                N_DelayTime_us.Value = copyParam.N_DelayTime_us.Value;
            }
        }
    }
}
