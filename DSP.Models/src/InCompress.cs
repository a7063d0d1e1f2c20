/*
 * Holds a two-band compressor setting (high and low) with a bypass flag and a split frequency.
 * Each band has threshold, ratio, attack, release, gain and a mode index of 0, 1 or 2. Most device
 * values live in NotifyValue fields: threshold, ratio and gain are kept in hundredths and exposed
 * as doubles divided by 100, while attack and release pass through unscaled. The constructor hooks
 * every NotifyValue to a handler that re-raises the matching wrapper name, so a write straight to
 * a field still reaches bindings. FillAudioStruct and FillParams convert to and from tag_compress,
 * and Copy and Paste move the same device fields between instances, leaving the four level floats
 * out.
 */
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using SimpleMvvmToolkit;
using System;

namespace DSP.Models
{
    /// <summary>
    /// The attribute ties this model to tag_compress, which is the struct FillAudioStruct builds
    /// and FillParams casts its argument to.
    /// </summary>
    [RelaType(typeof(tag_compress))]
    public class InCompress : BaseParam
    {
       
        /// <summary>
        /// Inverted against N_Bypass: setting Bypass true stores false in N_Bypass, and
        /// FillAudioStruct then sends bypass 0. The Bypass flag and the stored value named Active
        /// therefore always hold opposite states.
        /// </summary>
        public bool Bypass
        {
            get { return !this.N_Bypass.Value; }
            set
            {
                this.N_Bypass.Value = !value;
                NotifyPropertyChanged("Bypass");
            }
        }
        /// <summary>
        /// High-band mode index read by IsHighSoft (0), IsHighMiddle (1) and IsHighHard (2),
        /// starting at 2. It is a plain field with no NotifyValue or Compile attribute, so it
        /// reaches the device only through FillAudioStruct.
        /// </summary>
        private short highSoft = (short)2;
        public short HighSoft
        {
            get { return this.highSoft; }
            set
            {
                this.highSoft = value;
                NotifyPropertyChanged("HighSoft");
                // All three flag names are raised because one index change flips two flags at
                // once. For example, moving from 2 to 0 turns IsHighHard off and IsHighSoft on.
                NotifyPropertyChanged("IsHighSoft");
                NotifyPropertyChanged("IsHighMiddle");
                NotifyPropertyChanged("IsHighHard");
            }
        }

        /// <summary>
        /// Low-band counterpart of highSoft, with the same 0, 1 and 2 meaning and the same starting
        /// value of 2.
        /// </summary>
        private short lowSoft = (short)2;
        public short LowSoft
        {
            get
            {
                return this.lowSoft;
            }
            set
            {
                this.lowSoft = value;
                NotifyPropertyChanged("LowSoft");
                NotifyPropertyChanged("IsLowSoft");
                NotifyPropertyChanged("IsLowMiddle");
                NotifyPropertyChanged("IsLowHard");
            }
        }
        /// <summary>
        /// Works like a radio button: setting true writes index 0, while setting false leaves
        /// LowSoft unchanged and only re-raises this flag. The index moves away from 0 only when
        /// another flag is set true.
        /// </summary>
        public bool IsLowSoft
        {
            get
            {
                return this.LowSoft == 0;
            }
            set
            {
                if (value)
                    this.LowSoft = 0;
                NotifyPropertyChanged("IsLowSoft");
            }
        }
        /// <summary>
        /// High-band version of IsLowSoft: setting true writes HighSoft 0, and setting false only
        /// re-raises the name.
        /// </summary>
        public bool IsHighSoft
        {
            get
            {
                return this.HighSoft == 0;
            }
            set
            {
                if (value)
                    this.HighSoft = 0;
                NotifyPropertyChanged("IsHighSoft");
            }
        }
        /// <summary>
        /// Same pattern for index 1; a false write leaves LowSoft as it was.
        /// </summary>
        public bool IsLowMiddle
        {
            get
            {
                return this.LowSoft == 1;
            }
            set
            {
                if (value)
                    this.LowSoft = 1;
                NotifyPropertyChanged("IsLowMiddle");
            }
        }
        public bool IsHighMiddle
        {
            get
            {
                return this.HighSoft == 1;
            }
            set
            {
                if (value)
                    this.HighSoft = 1;
                NotifyPropertyChanged("IsHighMiddle");
            }
        }
        /// <summary>
        /// Index 2 is the starting value of both lowSoft and highSoft, and InitParam and ResetParam
        /// set it again. IsLowHard and IsHighHard are therefore the flags that read true at start.
        /// </summary>
        public bool IsLowHard
        {
            get
            {
                return this.LowSoft == 2;
            }
            set
            {
                if (value)
                    this.LowSoft = 2;
                NotifyPropertyChanged("IsLowHard");
            }
        }
        public bool IsHighHard
        {
            get
            {
                return this.HighSoft == 2;
            }
            set
            {
                if (value)
                    this.HighSoft = 2;
                NotifyPropertyChanged("IsHighHard");
            }
        }

        /// <summary>
        /// Split frequency between the bands, copied to tag_compress.splitFreq as is. It is 0 until
        /// InitParam or ResetParam sets it to 1000.
        /// </summary>
        private short splitFreq;
        public short SplitFreq
        {
            get
            {
                return this.splitFreq;
            }
            set
            {
                this.splitFreq = value;
                NotifyPropertyChanged("SplitFreq");
            }
        }

        /// <summary>
        /// Scaled by 100: setting -48 stores -4800, and the getter returns -4800/100f = -48. The
        /// setter truncates toward zero, so -12.345 stores -1234 and reads back as -12.34. Values
        /// whose hundredths fall outside the short range, beyond about ±327.67, do not fit.
        /// </summary>
        public double HighThreshold
        {
            get
            {
                // Dividing by a float gives a float result that is widened to double, so the value
                // carries float precision; -4850 reads as -48.5.
                return this.N_HighThreshold.Value / (float)100;
            }
            set
            {
                this.N_HighThreshold.Value = (short)(value * 100);
                NotifyPropertyChanged("HighThreshold");
            }
        }

        /// <summary>
        /// Same ×100 scaling as HighThreshold. InitParam sets Min 100 and Max 2000 on the stored
        /// value, which is 1 to 20 here.
        /// </summary>
        public double HighRatio
        {
            get
            {
                return this.N_HighRatio.Value / (float)100;
            }
            set
            {
                this.N_HighRatio.Value = (short)(value*100);
                NotifyPropertyChanged("HighRatio");
            }
        }

        /// <summary>
        /// Unscaled: the short goes straight into N_HighAttack, whose InitParam range is 1 to 500.
        /// </summary>
        public short HighAttack
        {
            get
            {
                return this.N_HighAttack.Value;
            }
            set
            {
                this.N_HighAttack.Value = value;
                NotifyPropertyChanged("HighAttack");
            }
        }

        /// <summary>
        /// Unscaled like HighAttack; InitParam gives the range 1 to 10000.
        /// </summary>
        public short HighRelease
        {
            get
            {
                return this.N_HighRelease.Value;
            }
            set
            {
                this.N_HighRelease.Value =  value;
                NotifyPropertyChanged("HighRelease");
            }
        }

        /// <summary>
        /// Scaled by 100. InitParam's stored range of -7200 to 600 is -72 to 6 here, so a gain of 6
        /// is stored as 600.
        /// </summary>
        public double HighGain
        {
            get
            {
                return this.N_HighGain.Value / (float)100;
            }
            set
            {
                this.N_HighGain.Value = (short)(value * 100);
                NotifyPropertyChanged("HighGain");
            }
        }

        /// <summary>
        /// The low-band properties below mirror the high-band ones field for field, with the same
        /// scaling and the same InitParam ranges.
        /// </summary>
        public double LowThreshold
        {
            get
            {
                return this.N_LowThreshold.Value / (float)100;
            }
            set
            {
                this.N_LowThreshold.Value = (short)(value * 100);
                NotifyPropertyChanged("LowThreshold");
            }
        }

        public double LowRatio
        {
            get
            {
                return this.N_LowRatio.Value / (float)100;
            }
            set
            {
                this.N_LowRatio.Value = (short)(value * 100);
                NotifyPropertyChanged("LowRatio");
            }
        }

        public short LowAttack
        {
            get
            {
                return this.N_LowAttack.Value;
            }
            set
            {
                this.N_LowAttack.Value = value;
                NotifyPropertyChanged("LowAttack");
            }
        }

        public short LowRelease
        {
            get
            {
                return this.N_LowRelease.Value;
            }
            set
            {
                this.N_LowRelease.Value = value;
                NotifyPropertyChanged("LowRelease");
            }
        }

        public double LowGain
        {
            get
            {
                return this.N_LowGain.Value / (float)100;
            }
            set
            {
                this.N_LowGain.Value = (short)(value * 100);
                NotifyPropertyChanged("LowGain");
            }
        }
        /// <summary>
        /// The four level floats are plain fields with no NotifyValue, no Compile attribute and no
        /// place in tag_compress. ResetParam, InitParam and FillParams set the out levels to -72
        /// and the C levels to 0, and Copy and Paste leave them out.
        /// </summary>
        private float highCLevel = 0F;
        public float HighCLevel
        {
            get
            {
                return this.highCLevel;
            }
            set
            {
                // This is an exact float comparison, so writing the same value again raises
                // nothing.
                if (this.highCLevel != value)
                {
                    this.highCLevel = value;
                    NotifyPropertyChanged("HighCLevel");
                }
            }
        }

        private float highOutLevel = 0F;
        public float HighOutLevel
        {
            get
            {
                return this.highOutLevel;
            }
            set
            {
                if (this.highOutLevel != value)
                {
                    this.highOutLevel = value;
                    NotifyPropertyChanged("HighOutLevel");
                }
            }
        }

        private float lowCLevel = 0F;
        public float LowCLevel
        {
            get
            {
                return this.lowCLevel;
            }
            set
            {
                if (this.lowCLevel != value)
                {
                    this.lowCLevel = value;
                    NotifyPropertyChanged("LowCLevel");
                }
            }
        }

        private float lowOutLevel = 0F;
        public float LowOutLevel
        {
            get
            {
                return this.lowOutLevel;
            }
            set
            {
                if (this.lowOutLevel != value)
                {
                    this.lowOutLevel = value;
                    NotifyPropertyChanged("LowOutLevel");
                }
            }
        }

        /// <summary>
        /// StructFieldIndex runs 1 to 6 for the high band and 17 to 21 for the low band.
        /// DisplayDecimalOffset=100 appears on exactly the six fields that the wrapper properties
        /// divide by 100.
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关")]
        public NotifyValue<Boolean> N_Bypass = new NotifyValue<bool>();
        /// <summary>
        /// 高频阈值
        /// </summary>    
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "HighThreshold", ObjectFileName = "阈值",DisplayDecimalOffset=100)]
        public NotifyValue<Int16> N_HighThreshold = new NotifyValue<Int16>();

        /// <summary>
        /// 高频Ratio
        /// </summary>
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "HighRatio", ObjectFileName = "斜率",DisplayDecimalOffset=100)]
        public NotifyValue<Int16> N_HighRatio = new NotifyValue<Int16>();

        /// <summary>
        /// 高频启动时间
        /// </summary>
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "HighAttack", ObjectFileName = "启动时间")]
        public NotifyValue<short> N_HighAttack = new NotifyValue<Int16>();

        /// <summary>
        /// 高频释放时间
        /// </summary>
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "HighRelease", ObjectFileName = "释放时间")]
        public NotifyValue<short> N_HighRelease = new NotifyValue<Int16>();

        /// <summary>
        /// 高频增益
        /// </summary>
        [Compile(StructFieldIndex = 6, ObjectFileName_En = "HighGain", ObjectFileName = "增益",DisplayDecimalOffset=100)]
        public NotifyValue<Int16> N_HighGain = new NotifyValue<Int16>();

        /// <summary>
        /// 低频阈值
        /// </summary>    
        [Compile(StructFieldIndex = 17, ObjectFileName_En = "LowThreshold", ObjectFileName = "阈值",DisplayDecimalOffset=100)]
        public NotifyValue<Int16> N_LowThreshold = new NotifyValue<Int16>();

        /// <summary>
        /// 低频Ratio
        /// </summary>
        [Compile(StructFieldIndex = 18, ObjectFileName_En = "LowRatio", ObjectFileName = "斜率",DisplayDecimalOffset=100)]
        public NotifyValue<Int16> N_LowRatio = new NotifyValue<Int16>();

        /// <summary>
        /// 低频启动时间
        /// </summary>
        [Compile(StructFieldIndex = 19, ObjectFileName_En = "LowAttack", ObjectFileName = "启动时间")]
        public NotifyValue<short> N_LowAttack = new NotifyValue<Int16>();

        /// <summary>
        /// 低频释放时间
        /// </summary>
        [Compile(StructFieldIndex = 20, ObjectFileName_En = "LowRelease", ObjectFileName = "释放时间")]
        public NotifyValue<short> N_LowRelease = new NotifyValue<Int16>();

        /// <summary>
        /// 低频增益
        /// </summary>
        [Compile(StructFieldIndex = 21, ObjectFileName_En = "LowGain", ObjectFileName = "增益",DisplayDecimalOffset=100)]
        public NotifyValue<Int16> N_LowGain = new NotifyValue<Int16>();

        /// <summary>
        /// Subscribes each of the eleven NotifyValue fields to its own handler. A direct write, as
        /// FillParams, Copy and Paste make for gain, ratio and threshold, still raises the wrapper
        /// name. A write through a wrapper can raise the same name twice: once from the setter, and
        /// once from the handler if the NotifyValue raises its own event.
        /// </summary>
        public InCompress()
        {
            this.N_Bypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Bypass_PropertyChanged);
            this.N_HighAttack.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_HighAttack_PropertyChanged);
            this.N_HighGain.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_HighGain_PropertyChanged);
            this.N_HighRatio.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_HighRatio_PropertyChanged);
            this.N_HighRelease.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_HighRelease_PropertyChanged);
            this.N_HighThreshold.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_HighThreshold_PropertyChanged);
            this.N_LowAttack.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_LowAttack_PropertyChanged);
            this.N_LowGain.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_LowGain_PropertyChanged);
            this.N_LowRatio.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_LowRatio_PropertyChanged);
            this.N_LowRelease.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_LowRelease_PropertyChanged);
            this.N_LowThreshold.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_LowThreshold_PropertyChanged);
        }

        /// <summary>
        /// Each handler ignores sender and e and raises one fixed wrapper name. The pairing of
        /// field and name is set only by the constructor's subscriptions, so the two must stay in
        /// step.
        /// </summary>
        void N_Bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Bypass");
        }

        void N_HighThreshold_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighThreshold");
        }

        void N_HighRelease_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighRelease");
        }

        void N_HighRatio_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighRatio");
        }

        void N_HighGain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighGain");
        }

        void N_HighAttack_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HighAttack");
        }

        void N_LowThreshold_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowThreshold");
        }

        void N_LowRelease_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowRelease");
        }

        void N_LowRatio_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowRatio");
        }

        void N_LowGain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowGain");
        }

        void N_LowAttack_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LowAttack");
        }

        private void sendMsg()
        {
            if (NMCDevManager.CurrentDevice != null && ParamManager.IsSendToNMCDevice)
            {
            }
        }
        /// <summary>
        /// Puts the model into a neutral state: Bypass false (N_Bypass true), thresholds and gains
        /// 0, ratios 1 (stored 100), attack and release 1, split 1000 and both modes 2. Out levels
        /// become -72 and C levels 0. Min and Max limits are left untouched.
        /// </summary>
        public override void ResetParam()
        {
            this.Bypass = false;
            this.HighThreshold = 0;
            this.HighRatio = 1;
            this.HighAttack = 1;
            this.HighRelease = 1;
            this.HighGain = 0;
            this.HighOutLevel = -72F;
            this.HighCLevel = 0F;
            this.SplitFreq = 1000;
            this.LowSoft = 2;
            this.HighSoft = 2;
            this.LowThreshold = 0;
            this.LowRatio = 1;
            this.LowAttack = 1;
            this.LowRelease = 1;
            this.LowGain = 0;
            this.LowOutLevel = -72F;
            this.LowCLevel = 0F;
            
        }
        /// <summary>
        /// Sets Min and Max on each field before assigning its value. Unlike ResetParam, it starts
        /// with Bypass true, thresholds at -48 (stored -4800, the lower limit) and releases at 500,
        /// with ratios at 1 and gains at 0.
        /// </summary>
        public override void InitParam()
        {
            this.Bypass = true;
            this.SplitFreq = 1000;

            this.N_HighAttack.Min = 1;
            this.N_HighAttack.Max = 500;
            this.N_HighRelease.Min =1;
            this.N_HighRelease.Max = 10000;
            this.N_HighRatio.Min = 100;
            this.N_HighRatio.Max = 2000;
            this.N_HighRatio.Value = 100;
            this.N_HighThreshold.Min = -4800;
            this.N_HighThreshold.Max = 0;
            this.N_HighGain.Min = -7200;
            this.N_HighGain.Max = 600;
            this.HighThreshold = -48;
            this.HighRatio = 1;
            this.HighAttack = 1;
            this.HighRelease = 500;
            this.HighGain = 0;
            this.HighOutLevel = -72F;
            this.HighCLevel = 0F;
            this.HighSoft = 2;

            this.N_LowAttack.Min = 1;
            this.N_LowAttack.Max = 500;
            this.N_LowRelease.Min = 1;
            this.N_LowRelease.Max = 10000;
            this.N_LowRatio.Min = 100;
            this.N_LowRatio.Max = 2000;
            this.N_LowRatio.Value = 100;
            this.N_LowThreshold.Min = -4800;
            this.N_LowThreshold.Max = 0;
            this.N_LowGain.Min = -7200;
            this.N_LowGain.Max = 600;
            this.LowThreshold = -48;
            this.LowRatio = 1;
            this.LowAttack = 1;
            this.LowRelease = 500;
            this.LowGain = 0;
            this.LowOutLevel = -72F;
            this.LowCLevel = 0F;
            this.LowSoft = 2;
        }

        /// <summary>
        /// Builds a fresh tag_compress from the stored values, which stay in hundredths: a HighGain
        /// of 6 goes out as gain 600. bypass is inverted here, becoming 0 when Bypass is true.
        /// </summary>
        public override object FillAudioStruct()
        {
            tag_compress c=new tag_compress();
            c.bypass = (short)(this.Bypass?0:1);
            c.splitFreq=this.SplitFreq;
            c.highComp.attack = this.N_HighAttack.Value;
            c.highComp.gain = this.N_HighGain.Value;
            c.highComp.ratio = this.N_HighRatio.Value;
            c.highComp.release = this.N_HighRelease.Value;
            c.highComp.threshold = this.N_HighThreshold.Value;
            c.highComp.soft = this.HighSoft;
            c.lowComp.attack = this.N_LowAttack.Value;
            c.lowComp.gain = this.N_LowGain.Value;
            c.lowComp.ratio = this.N_LowRatio.Value;
            c.lowComp.release = this.N_LowRelease.Value;
            c.lowComp.threshold= this.N_LowThreshold.Value;
            c.lowComp.soft = this.LowSoft;
            return c;
        }
        public override void FillParams(object Aud_struct)
        {
            // Aud_struct must be a tag_compress or the cast throws. Scaled fields are copied as
            // raw values, so a gain of 600 reads as 6 and is stored as 600 again.
            tag_compress c = (tag_compress)Aud_struct;
            // A bypass of 0 reads back as Bypass true, the inverse of FillAudioStruct, so a round
            // trip keeps the flag.
            this.Bypass = c.bypass==0;
            this.SplitFreq = c.splitFreq;
            this.HighAttack = c.highComp.attack;
            this.HighRelease = c.highComp.release;
            this.N_HighGain.Value = c.highComp.gain;
            this.N_HighRatio.Value = c.highComp.ratio;
            this.N_HighThreshold.Value = c.highComp.threshold;
            this.HighSoft=c.highComp.soft;
            // Levels are not part of the struct, so loading one resets them to -72 and 0 instead
            // of keeping earlier readings.
            this.HighOutLevel = -72F;
            this.HighCLevel = 0F;

            this.LowAttack = c.lowComp.attack;
            this.LowRelease = c.lowComp.release;
            this.N_LowGain.Value = c.lowComp.gain;
            this.N_LowRatio.Value = c.lowComp.ratio;
            this.N_LowThreshold.Value = c.lowComp.threshold;
            this.LowSoft = c.lowComp.soft;
            this.LowOutLevel = -72F;
            this.LowCLevel = 0F;
        }

        /// <summary>
        /// Builds the copy with the constructor alone, so its handlers are wired but InitParam's
        /// Min and Max are not applied. Scaled fields move as raw NotifyValue values, so no ×100
        /// truncation occurs. The four level floats keep their 0 initializers.
        /// </summary>
        public override BaseParam Copy()
        {
            InCompress newOBj = new InCompress();
            newOBj.Bypass = this.Bypass;
            newOBj.SplitFreq = this.SplitFreq;
            newOBj.HighAttack = this.HighAttack;
            newOBj.N_HighGain.Value = this.N_HighGain.Value;
            newOBj.N_HighRatio.Value = this.N_HighRatio.Value;
            newOBj.HighRelease = this.HighRelease;
            newOBj.N_HighThreshold.Value = this.N_HighThreshold.Value;
            newOBj.HighSoft = this.HighSoft;

            newOBj.LowAttack = this.LowAttack;
            newOBj.N_LowGain.Value = this.N_LowGain.Value;
            newOBj.N_LowRatio.Value = this.N_LowRatio.Value;
            newOBj.LowRelease = this.LowRelease;
            newOBj.N_LowThreshold.Value = this.N_LowThreshold.Value;
            newOBj.LowSoft = this.LowSoft;
            return newOBj;
        }

        /// <summary>
        /// A param that is null or not an InCompress is ignored without error. Otherwise it copies
        /// the same fields as Copy, leaving this instance's levels and Min/Max limits as they were.
        /// </summary>
        public override void Paste(BaseParam param)
        {
            InCompress oldObj = param as InCompress;
            if (oldObj != null)
            {
                this.Bypass = oldObj.Bypass;
                this.SplitFreq = oldObj.SplitFreq;
                this.HighAttack = oldObj.HighAttack;
                this.N_HighGain.Value = oldObj.N_HighGain.Value;
                this.N_HighRatio.Value = oldObj.N_HighRatio.Value;
                this.HighRelease = oldObj.HighRelease;
                this.N_HighThreshold.Value = oldObj.N_HighThreshold.Value;
                this.HighSoft = oldObj.HighSoft;

                this.LowAttack = oldObj.LowAttack;
                this.N_LowGain.Value = oldObj.N_LowGain.Value;
                this.N_LowRatio.Value = oldObj.N_LowRatio.Value;
                this.LowRelease = oldObj.LowRelease;
                this.N_LowThreshold.Value = oldObj.N_LowThreshold.Value;
                this.LowSoft = oldObj.LowSoft;
            }
        }
    }
}
