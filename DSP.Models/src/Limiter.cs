/*
 * Models a limiter block. A threshold held in hundredths, a release value and an on/off state are
 * stored in NotifyValue fields bound to struct fields. Ratio, Soft, Gain and Attack are plain
 * Int16 fields that raise no change notification. CLevel and OutLevel are display levels that
 * raise events only when the value really changes and are never written into a device struct.
 * InitParam sets device type, address and limits; FillAudioStruct and FillParams then translate to
 * and from the struct for that device type, and Copy and Paste transfer the settings.
 */
using DSP.Config;
using static DSP.Protocol.DataStructs;
using tag_limit_4aec = DSP.Protocol.DataStructs_4aec.tag_limit;
using tag_limit_44da = DSP.Protocol.DataStructs_44DA.tag_limit;
using tag_limit_64d = DSP.Protocol.DataStructs_64D.tag_limit;
using System;
namespace DSP.Models
{
    [RelaType(typeof(tag_limit))]
    public class Limiter : BaseParam
    {
        /// <summary>
        /// Sent to and read from a device struct only for DSP_64D; the other device types send a
        /// fixed ratio of 10000.
        /// </summary>
        public Int16 Ratio;
        /// <summary>
        /// Soft and Gain are carried through every struct variant but raise no change notification
        /// when assigned.
        /// </summary>
        public Int16 Soft;
        public Int16 Gain;
        /// <summary>
        /// Like Ratio, used only for DSP_64D; the other device types send 1.
        /// </summary>
        public Int16 Attack;
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关", ObjectFileName_Tw = "開關")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();
        /// <summary>
        /// Inverted view of N_Bypass, so Bypass true means the struct field labelled "Active" is
        /// false.
        /// </summary>
        public Boolean Bypass
        {
            get { return !N_Bypass.Value; }
            set
            {
                N_Bypass.Value = !value;
                this.NotifyPropertyChanged("Bypass");
            }
        }
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Threshold", ObjectFileName = "阈值", ObjectFileName_Tw = "閾值", DisplayDecimalOffset = 100)]
        public NotifyValue<Int16> N_Threshold = new NotifyValue<Int16>();
        public Double Threshold
        {
            // Divided by 100 to give the displayed value, so -1250 reads as -12.5. With the limits
            // set in InitParam, the span is -48.00 to 0.
            get { return N_Threshold.Value / 100F; }
            set
            {
                // The value is scaled by 100 and rounded to the nearest hundredth, so -12.5 is
                // stored as -1250.
                N_Threshold.Value = (Int16)Math.Round(value * 100);
                this.NotifyPropertyChanged("Threshold");
            }
        }
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Release", ObjectFileName = "释放时间", ObjectFileName_Tw = "釋放時間")]
        public NotifyValue<Int16> N_Release = new NotifyValue<Int16>();
        /// <summary>
        /// Unscaled raw value, whose limits InitParam sets to 1–10000.
        /// </summary>
        public Int16 Release
        {
            get { return N_Release.Value; }
            set
            {
                N_Release.Value = value;
                this.NotifyPropertyChanged("Release");
            }
        }
        /// <summary>
        /// Display level, reset to 0 by InitParam, ResetParam and FillParams.
        /// </summary>
        private float cLevel = 0;
        public float CLevel
        {
            get { return cLevel; }
            set
            {
                // The comparison keeps a repeated assignment of the same value from raising a
                // change event.
                if (cLevel != value)
                {
                    cLevel = value;
                    this.NotifyPropertyChanged("CLevel");
                }
            }
        }
        /// <summary>
        /// Display level, reset to -72 by InitParam, ResetParam and FillParams.
        /// </summary>
        private float outLevel = 0;
        public float OutLevel
        {
            get { return outLevel; }
            set
            {
                if (outLevel != value)
                {
                    outLevel = value;
                    this.NotifyPropertyChanged("OutLevel");
                }
            }
        }
        public Limiter()
        {
            // Forwards changes of the raw fields so that direct writes to them also update
            // bindings on Bypass, Release and Threshold.
            N_Bypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Bypass_PropertyChanged);
            N_Release.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Release_PropertyChanged);
            N_Threshold.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Threshold_PropertyChanged);
        }

        void N_Threshold_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Threshold");
        }
        void N_Release_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Release");
        }
        void N_Bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Bypass");
        }

        public override void ResetParam()
        {
            Bypass = false;
            N_Release.Min = 1;
            N_Release.Max = 10000;
            // Threshold limits are in hundredths, so -4800..0 covers -48.00 to 0.00; they are set
            // before the defaults are assigned.
            N_Threshold.Min = -4800;
            N_Threshold.Max = 0;
            Threshold = 0;
            Release = 500;
            CLevel = 0;
            OutLevel = -72;
        }
        public override void InitParam(object param, object devIp)
        {
            // The arguments are cast without checks, so arguments of an unrelated type throw
            // InvalidCastException.
            DeviceType = (EnumDeviceType)param;
            DevIP = (System.Net.IPAddress)devIp;
            Bypass = false;
            N_Release.Min = 1;
            N_Release.Max = 10000;
            N_Threshold.Min = -4800;
            N_Threshold.Max = 0;
            Threshold = 0;
            Release = 500;
            CLevel = 0;
            OutLevel = -72;
        }
        public override object FillAudioStruct()
        {
            // Builds the struct variant for DeviceType. Its bypass gets 0 when Bypass is true and
            // 1 otherwise, and threshold gets the raw hundredths value.
            switch (DeviceType)
            {
                case EnumDeviceType.DSP_44DA:
                    tag_limit_44da tempLimit_44da = new tag_limit_44da();
                    tempLimit_44da.bypass = Bypass ? (short)0 : (short)1;
                    tempLimit_44da.release = N_Release.Value;
                    tempLimit_44da.threshold = N_Threshold.Value;
                    tempLimit_44da.soft = Soft;
                    // For every device type except DSP_64D, the ratio is fixed at 10000 and attack
                    // at 1, whatever Ratio and Attack hold.
                    tempLimit_44da.ratio = 10000;
                    tempLimit_44da.gain = Gain;
                    tempLimit_44da.attack = 1;
                    return tempLimit_44da;
                case EnumDeviceType.DSP_0x7221:
                case EnumDeviceType.DSP_J300:
                case EnumDeviceType.DSP_F300:
                    tag_limit tempLimit = new tag_limit();
                    tempLimit.bypass = Bypass ? (short)0 : (short)1;
                    tempLimit.release = N_Release.Value;
                    tempLimit.threshold = N_Threshold.Value;
                    tempLimit.soft = Soft;
                    tempLimit.ratio = 10000;
                    tempLimit.gain = Gain;
                    tempLimit.attack = 1;
                    return tempLimit;
                case EnumDeviceType.DSP_4AEC:
                    tag_limit_4aec tempLimit_4aec = new tag_limit_4aec();
                    tempLimit_4aec.bypass = Bypass ? (short)0 : (short)1;
                    tempLimit_4aec.release = N_Release.Value;
                    tempLimit_4aec.threshold = N_Threshold.Value;
                    tempLimit_4aec.soft = Soft;
                    tempLimit_4aec.ratio = 10000;
                    tempLimit_4aec.gain = Gain;
                    tempLimit_4aec.attack = 1;
                    return tempLimit_4aec;
                case EnumDeviceType.DSP_64D:
                    tag_limit_64d tempLimit_64d = new tag_limit_64d();
                    tempLimit_64d.bypass = Bypass ? (short)0 : (short)1;
                    tempLimit_64d.release = N_Release.Value;
                    tempLimit_64d.threshold = N_Threshold.Value;
                    tempLimit_64d.soft = Soft;
                    // Only this variant sends the instance's own Ratio and Attack.
                    tempLimit_64d.ratio = Ratio;
                    tempLimit_64d.gain = Gain;
                    tempLimit_64d.attack = Attack;
                    return tempLimit_64d;
            }
            // Unlisted device types return null.
            return null;
        }
        public override void FillParams(object Aud_struct)
        {
            // Reverses FillAudioStruct. The unboxing casts throw InvalidCastException when
            // Aud_struct is not the struct for DeviceType, and an unlisted type changes nothing. A
            // stored bypass of 0 sets Bypass true, and both levels go back to 0 and -72.
            switch (DeviceType)
            {
                case EnumDeviceType.DSP_0x7221:
                case EnumDeviceType.DSP_J300:
                case EnumDeviceType.DSP_F300:
                    tag_limit o_tempLimit = (tag_limit)Aud_struct;
                    Bypass = (o_tempLimit.bypass == 0) ? true : false;
                    Release = o_tempLimit.release;
                    // The raw hundredths are divided by 100 here and multiplied back in the
                    // Threshold setter. Its Math.Round removes small float error, so -1250 gives
                    // -12.5 and is stored again as -1250.
                    Threshold = o_tempLimit.threshold / 100F;
                    Soft = o_tempLimit.soft;
                    Gain = o_tempLimit.gain;
                    CLevel = 0;
                    OutLevel = -72F;
                    break;
                case EnumDeviceType.DSP_4AEC:
                    tag_limit_4aec o_tempLimit_4aec = (tag_limit_4aec)Aud_struct;
                    Bypass = (o_tempLimit_4aec.bypass == 0) ? true : false;
                    Release = o_tempLimit_4aec.release;
                    Threshold = o_tempLimit_4aec.threshold / 100F;
                    Soft = o_tempLimit_4aec.soft;
                    Gain = o_tempLimit_4aec.gain;
                    CLevel = 0;
                    OutLevel = -72F;
                    break;
                case EnumDeviceType.DSP_64D:
                    tag_limit_64d o_tempLimit_1808 = (tag_limit_64d)Aud_struct;
                    Bypass = (o_tempLimit_1808.bypass == 0) ? true : false;
                    Release = o_tempLimit_1808.release;
                    Threshold = o_tempLimit_1808.threshold / 100F;
                    Soft = o_tempLimit_1808.soft;
                    // Ratio and Attack are read back only for DSP_64D; for other types they keep
                    // their previous values.
                    Ratio = o_tempLimit_1808.ratio;
                    Gain = o_tempLimit_1808.gain;
                    Attack = o_tempLimit_1808.attack;
                    CLevel = 0;
                    OutLevel = -72F;
                    break;
                case EnumDeviceType.DSP_44DA:
                    tag_limit_44da o_tempLimit_44da = (tag_limit_44da)Aud_struct;
                    Bypass = (o_tempLimit_44da.bypass == 0) ? true : false;
                    Release = o_tempLimit_44da.release;
                    Threshold = o_tempLimit_44da.threshold / 100F;
                    Soft = o_tempLimit_44da.soft;
                    Gain = o_tempLimit_44da.gain;
                    CLevel = 0;
                    OutLevel = -72F;
                    break;
            }
        }
        public override BaseParam Copy()
        {
            Limiter copyParam = new Limiter();
            // The copy is initialised for the same device type and address. Only Bypass, Release,
            // Threshold, Soft, Gain, Ratio and Attack are carried over.
            copyParam.InitParam(this.DeviceType, this.DevIP);
            copyParam.Bypass = Bypass;
            copyParam.Release = Release;
            copyParam.Threshold = Threshold;
            copyParam.Soft = Soft;
            copyParam.Gain = Gain;
            copyParam.Ratio = Ratio;
            copyParam.Attack = Attack;
            // CLevel and OutLevel of the copy stay at the 0 and -72 set by InitParam.
            return copyParam;
        }
        public override void Paste(BaseParam param)
        {
            // A null or non-Limiter argument is ignored; CLevel, OutLevel, device type and address
            // stay as they are.
            Limiter copyParam = param as Limiter;
            if (copyParam != null)
            {
                Bypass = copyParam.Bypass;
                Release = copyParam.Release;
                Threshold = copyParam.Threshold;
                Soft = copyParam.Soft;
                Gain = copyParam.Gain;
                Ratio = copyParam.Ratio;
                Attack = copyParam.Attack;
            }
        }
    }
}
