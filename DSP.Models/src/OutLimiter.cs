/*
 * Models an output limiter whose thresholds are stored as signed hundredths in NotifyValue<short>
 * fields and exposed as double properties in display units, alongside plain time and ratio values.
 * The constructor forwards every raw field change under its display property name, so bindings
 * update whichever side is written. InitParam sets the attack and release threshold ranges.
 * FillAudioStruct and FillParams exchange just those two thresholds with a tag_limit struct. Copy
 * and Paste also carry the flag, release, threshold and the four plain short fields. CLevel and
 * OutLevel are separate float readings that notify only when they change.
 */
namespace DSP.Models
{
    using DSP.Protocol;
    using static DSP.Protocol.DataStructs;
    using SimpleMvvmToolkit;
    using System.ComponentModel;

    [RelaType(typeof(tag_limit))]
    public class OutLimiter : BaseParam
    {
        /// <summary>
        /// Plain fields with no change notification and no struct mapping; only Copy and Paste read
        /// or write them.
        /// </summary>
        public short Ratio;
        public short Soft;
        public short Gain;
        public short Attack;

        /// <summary>
        /// Raw hundredths, ranging from -6000 to 0 after InitParam, which reads as -60.00 to 0.00
        /// through Release_threshold.
        /// </summary>
        [Compile(StructFieldIndex=10, ObjectFileName="释放阈值", ObjectFileName_En="Release_threshold", DisplayDecimalOffset=100)]
        public NotifyValue<short> N_Release_threshold = new NotifyValue<short>();

        [Compile(StructFieldIndex=5, ObjectFileName="释放时间", ObjectFileName_En="Release")]
        public NotifyValue<short> N_Release = new NotifyValue<short>();

        [Compile(StructFieldIndex=9, ObjectFileName="启动阈值", ObjectFileName_En="Attack_threshold", DisplayDecimalOffset=100)]
        public NotifyValue<short> N_Attack_threshold = new NotifyValue<short>();

        /// <summary>
        /// Stored inverted from the Bypass property.
        /// </summary>
        [Compile(StructFieldIndex=1, ObjectFileName="开关", ObjectFileName_En="Active")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();

        [Compile(StructFieldIndex=11, ObjectFileName="启动时间", ObjectFileName_En="Attack_ratio")]
        public NotifyValue<short> N_Attack_ratio = new NotifyValue<short>();

        [Compile(StructFieldIndex=12, ObjectFileName="释放时间", ObjectFileName_En="Release_ratio")]
        public NotifyValue<short> N_Release_ratio = new NotifyValue<short>();

        /// <summary>
        /// Raw hundredths behind the Threshold property.
        /// </summary>
        [Compile(StructFieldIndex=2, ObjectFileName="阈值", ObjectFileName_En="Threshold", DisplayDecimalOffset=100)]
        public NotifyValue<short> N_Threshold = new NotifyValue<short>();

        private float cLevel;
        private float outLevel;

        public bool Bypass
        {
            get
            {
                return !this.N_Bypass.Value;
            }
            set
            {
                this.N_Bypass.Value = !value;
                base.NotifyPropertyChanged("Bypass");
            }
        }

        public double Threshold
        {
            get
            {
                // Divides raw hundredths by 100, so raw -1234 reads as -12.34.
                return (this.N_Threshold.Value / 100f);
            }
            set
            {
                // Multiplies by 100 and truncates toward zero, so -12.345 is stored as -1234;
                // display values outside about -327.68..327.67 do not fit the short.
                this.N_Threshold.Value = (short)(value * 100.0);
                base.NotifyPropertyChanged("Threshold");
            }
        }

        public short Release
        {
            get
            {
                return this.N_Release.Value;
            }
            set
            {
                this.N_Release.Value = value;
                base.NotifyPropertyChanged("Release");
            }
        }

        public double Attack_threshold
        {
            get
            {
                // Uses the same hundredths scaling as Threshold.
                return (this.N_Attack_threshold.Value / 100f);
            }
            set
            {
                this.N_Attack_threshold.Value = (short)(value * 100.0);
                base.NotifyPropertyChanged("Attack_threshold");
            }
        }

        public short Attack_ratio
        {
            get
            {
                return this.N_Attack_ratio.Value;
            }
            set
            {
                this.N_Attack_ratio.Value = value;
                base.NotifyPropertyChanged("Attack_ratio");
            }
        }

        public double Release_threshold
        {
            get
            {
                return (this.N_Release_threshold.Value / 100f);
            }
            set
            {
                this.N_Release_threshold.Value = (short)(value * 100.0);
                base.NotifyPropertyChanged("Release_threshold");
            }
        }

        public short Release_ratio
        {
            get
            {
                return this.N_Release_ratio.Value;
            }
            set
            {
                this.N_Release_ratio.Value = value;
                base.NotifyPropertyChanged("Release_ratio");
            }
        }

        public float CLevel
        {
            get
            {
                return this.cLevel;
            }
            set
            {
                // The comparison before assignment means repeated equal readings raise no
                // notification.
                if (this.cLevel != value)
                {
                    this.cLevel = value;
                    base.NotifyPropertyChanged("CLevel");
                }
            }
        }

        public float OutLevel
        {
            get
            {
                return this.outLevel;
            }
            set
            {
                if (this.outLevel != value)
                {
                    this.outLevel = value;
                    base.NotifyPropertyChanged("OutLevel");
                }
            }
        }

        public OutLimiter()
        {
            // Each handler republishes a raw field change under the matching display property
            // name. A raw write, such as a binding to N_Threshold, therefore also refreshes
            // Threshold.
            this.N_Bypass.PropertyChanged += new PropertyChangedEventHandler(this.N_Bypass_PropertyChanged);
            this.N_Release.PropertyChanged += new PropertyChangedEventHandler(this.N_Release_PropertyChanged);
            this.N_Threshold.PropertyChanged += new PropertyChangedEventHandler(this.N_Threshold_PropertyChanged);
            this.N_Attack_threshold.PropertyChanged += new PropertyChangedEventHandler(this.N_Attack_threshold_PropertyChanged);
            this.N_Attack_ratio.PropertyChanged += new PropertyChangedEventHandler(this.N_Attack_ratio_PropertyChanged);
            this.N_Release_threshold.PropertyChanged += new PropertyChangedEventHandler(this.N_Release_threshold_PropertyChanged);
            this.N_Release_ratio.PropertyChanged += new PropertyChangedEventHandler(this.N_Release_ratio_PropertyChanged);
        }

        private void N_Attack_threshold_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("Attack_threshold");
        }

        private void N_Attack_ratio_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("Attack_ratio");
        }

        private void N_Release_threshold_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("Release_threshold");
        }

        private void N_Release_ratio_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("Release_ratio");
        }

        private void N_Threshold_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("Threshold");
        }

        private void N_Release_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("Release");
        }

        private void N_Bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("Bypass");
        }

        public override void ResetParam()
        {
            // Resets only the two threshold values to 0; the ranges and all other values keep what
            // they had.
            this.Attack_threshold = 0.0;
            this.Release_threshold = 0.0;
        }

        public override void InitParam()
        {
            // Attack_threshold is set to 0 before its range is assigned. Both thresholds get the
            // raw range -6000 to 0, that is -60 to 0 in display units.
            this.Attack_threshold = 0.0;
            this.N_Attack_threshold.Min = -6000;
            this.N_Attack_threshold.Max = 0;
            this.N_Release_threshold.Min = -6000;
            this.N_Release_threshold.Max = 0;
            this.Release_threshold = 0.0;
        }

        public override object FillAudioStruct()
        {
            // Only the attack and release thresholds are written, as raw hundredths; the other
            // tag_limit fields keep what new tag_limit() gives them.
            tag_limit limit = new tag_limit();
            limit.attack_threshold = this.N_Attack_threshold.Value;
            limit.release_threshold = this.N_Release_threshold.Value;
            return limit;
        }

        public override void FillParams(object Aud_struct)
        {
            tag_limit limit = (tag_limit)Aud_struct;
            // Converts raw hundredths to display units so the setters can scale them back by 100;
            // raw -2500 becomes -25.0 and is stored again as -2500.
            this.Release_threshold = ((float)limit.release_threshold) / 100f;
            this.Attack_threshold = ((float)limit.attack_threshold) / 100f;
        }

        public override BaseParam Copy()
        {
            // Thresholds pass through the double properties, dividing by 100 and multiplying back.
            // Attack_ratio, Release_ratio, CLevel and OutLevel are not copied.
            OutLimiter copy = new OutLimiter();
            copy.Bypass = this.Bypass;
            copy.Release = this.Release;
            copy.Threshold = this.Threshold;
            copy.Attack = this.Attack;
            copy.Ratio = this.Ratio;
            copy.Soft = this.Soft;
            copy.Gain = this.Gain;
            copy.Attack_threshold = this.Attack_threshold;
            copy.Release_threshold = this.Release_threshold;
            return copy;
        }

        public override void Paste(BaseParam param)
        {
            // A param that is not an OutLimiter, including null, is ignored; otherwise the same
            // members as in Copy are transferred.
            OutLimiter source = param as OutLimiter;
            if (source != null)
            {
                this.Bypass = source.Bypass;
                this.Release = source.Release;
                this.Threshold = source.Threshold;
                this.Attack = source.Attack;
                this.Ratio = source.Ratio;
                this.Soft = source.Soft;
                this.Gain = source.Gain;
                this.Attack_threshold = source.Attack_threshold;
                this.Release_threshold = source.Release_threshold;
            }
        }
    }
}
