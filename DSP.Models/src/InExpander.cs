/*
 * Holds a single-band expander setting: bypass, threshold, ratio, attack and release in
 * NotifyValue fields, plus a Level float that is not part of the device data. Threshold and ratio
 * are kept in hundredths and exposed as doubles divided by 100, while attack and release pass
 * through as shorts. Constructor handlers re-raise the wrapper names when a field changes.
 * FillAudioStruct and FillParams convert to and from tag_expander, and Copy and Paste carry the
 * five device fields but not Level.
 */
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using SimpleMvvmToolkit;
using System;

namespace DSP.Models
{
    [RelaType(typeof(tag_expander))]
    public class InExpander : BaseParam
    {
        /// <summary>
        /// Inverted against N_Bypass as in InCompress: setting Bypass true stores false and goes
        /// out as bypass 0.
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
        /// Scaled by 100 and truncated toward zero: setting -48.5 stores -4850. InitParam's stored
        /// limits of -7200 to 0 are -72 to 0 here.
        /// </summary>
        public double Threshold
        {
            get
            {
                return this.N_Threshold.Value/(float)100;
            }
            set
            {
                this.N_Threshold.Value = (short)(value * 100);
                NotifyPropertyChanged("Threshold");
            }
        }

        /// <summary>
        /// Same ×100 scaling; the stored limits of 100 to 2000 are 1 to 20 here.
        /// </summary>
        public double Ratio
        {
            get
            {
                return this.N_Ratio.Value / (float)100;
            }
            set
            {
                this.N_Ratio.Value = (short)(value * 100);
                NotifyPropertyChanged("Ratio");
            }
        }

        public short Attack
        {
            get
            {
                return this.N_Attack.Value;
            }
            set
            {
                this.N_Attack.Value = value;
                NotifyPropertyChanged("Attack");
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
                NotifyPropertyChanged("Release");
            }
        }

        /// <summary>
        /// Raised only on an actual change and kept outside tag_expander. ResetParam, InitParam and
        /// FillParams all set it to 0.
        /// </summary>
        private float level = 0F;
        public float Level
        {
            get
            {
                return this.level;
            }
            set
            {
                if (this.level != value)
                {
                    this.level = value;
                    NotifyPropertyChanged("Level");
                }
            }
        }
        /// <summary>
        /// DisplayDecimalOffset=100 marks exactly the two fields that the Threshold and Ratio
        /// properties scale by 100.
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();

        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Threshold", ObjectFileName = "阈值",DisplayDecimalOffset=100)]
        public NotifyValue<Int16> N_Threshold = new NotifyValue<Int16>();

        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Ratio", ObjectFileName = "斜率",DisplayDecimalOffset=100)]
        public NotifyValue<Int16> N_Ratio = new NotifyValue<Int16>();

        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Attack", ObjectFileName = "启动时间")]
        public NotifyValue<short> N_Attack = new NotifyValue<Int16>();

        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Release", ObjectFileName = "释放时间")]
        public NotifyValue<short> N_Release = new NotifyValue<Int16>();

        /// <summary>
        /// Each of the five fields gets one handler, so the direct writes to N_Ratio and
        /// N_Threshold in FillParams, Copy and Paste still raise the wrapper names.
        /// </summary>
        public InExpander()
        {
            this.N_Attack.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Attack_PropertyChanged);
            this.N_Bypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Bypass_PropertyChanged);
            this.N_Ratio.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Ratio_PropertyChanged);
            this.N_Release.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Release_PropertyChanged);
            this.N_Threshold.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Threshold_PropertyChanged);
        }

        void N_Threshold_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Threshold");
        }

        void N_Release_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Release");
        }

        void N_Ratio_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Ratio");
        }

        void N_Bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Bypass");
        }

        void N_Attack_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Attack");
        }

        /// <summary>
        /// Sets neutral values: Bypass false, attack and release 1, ratio 1 (stored 100), threshold
        /// 0 and Level 0. Min and Max limits are not touched.
        /// </summary>
        public override void ResetParam()
        {
            this.Bypass = false;
            this.Attack = 1;
            this.Release = 1;
            this.Ratio = 1;
            this.Threshold = 0;
            this.Level = 0F;
        }
        /// <summary>
        /// Unlike ResetParam, this starts the expander bypassed and sets only the limits, the ratio
        /// of 100 and Level. Threshold, attack and release keep whatever values they already held.
        /// </summary>
        public override void InitParam()
        {
            this.Bypass = true;
            this.N_Attack.Min = 1;
            this.N_Attack.Max = 500;
            this.N_Release.Min = 1;
            this.N_Release.Max = 10000;
            this.N_Ratio.Min = 100;
            this.N_Ratio.Max = 2000;
            this.N_Ratio.Value = 100;
            this.N_Threshold.Min = -7200;
            this.N_Threshold.Max = 0;
            this.Level = 0F;
        }

        /// <summary>
        /// Values go out raw, with threshold and ratio in hundredths, and bypass is 0 when Bypass
        /// is true.
        /// </summary>
        public override object FillAudioStruct()
        {
            return new tag_expander()
            {
                attack = this.N_Attack.Value,
                bypass = (short)(this.Bypass ? 0 : 1),
                ratio = this.N_Ratio.Value,
                release = this.N_Release.Value,
                threshold = this.N_Threshold.Value
            };
        }
        /// <summary>
        /// Aud_struct must be a tag_expander or the cast throws. Scaled fields are stored raw, as
        /// received in hundredths: -4850 is stored as -4850 and reads back as -48.5.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            // A bypass of 0 reads back as Bypass true, the inverse of FillAudioStruct.
            tag_expander expander = (tag_expander)Aud_struct;
            this.Bypass = expander.bypass==0;
            this.Attack = expander.attack;
            this.Release = expander.release;
            this.N_Ratio.Value = expander.ratio;
            this.N_Threshold.Value = expander.threshold;
            this.Level = 0F;
        }

        /// <summary>
        /// The new instance never runs InitParam here, so no Min or Max is set on it, and its Level
        /// stays at the 0 initializer.
        /// </summary>
        public override BaseParam Copy()
        {
            InExpander newOBj = new InExpander();
            newOBj.Attack = this.Attack;
            newOBj.Bypass = this.Bypass;
            newOBj.N_Ratio.Value = this.N_Ratio.Value;
            newOBj.Release = this.Release;
            newOBj.N_Threshold.Value = this.N_Threshold.Value;
            return newOBj;
        }

        /// <summary>
        /// A null param, or one that is not an InExpander, leaves this instance unchanged.
        /// </summary>
        public override void Paste(BaseParam param)
        {
            InExpander oldObj = param as InExpander;
            if (oldObj != null)
            {
                this.Attack = oldObj.Attack;
                this.Bypass = oldObj.Bypass;
                this.N_Ratio.Value = oldObj.N_Ratio.Value;
                this.Release = oldObj.Release;
                this.N_Threshold.Value = oldObj.N_Threshold.Value;
            }
        }
    }
}
