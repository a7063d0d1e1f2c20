/*
 * Models a DSP expander block, both for binding and for exchange with the device. The raw protocol
 * values live in NotifyValue fields tagged with their struct field index. Wrapper properties
 * expose them, showing the Active flag inverted as Bypass and dividing threshold and ratio by 100,
 * and each raw field's change handler re-raises the matching wrapper name. InitParam runs from the
 * constructor and sets ranges and defaults. DeviceType then picks one of four struct layouts,
 * which FillAudioStruct fills from the raw fields and FillParams reads back through the wrappers,
 * while Level is a display value outside the structure.
 */
using DSP.Config;
using static DSP.Protocol.DataStructs;
using tag_expander_44da = DSP.Protocol.DataStructs_44DA.tag_expander;
using tag_expander_4aec = DSP.Protocol.DataStructs_4aec.tag_expander;
using tag_expander_64d = DSP.Protocol.DataStructs_64D.tag_expander;
using System;
namespace DSP.Models
{
    [RelaType(typeof(tag_expander))]
    public class Expander : BaseParam
    {
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关", ObjectFileName_Tw = "開關")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();
        /// <summary>
        /// The setter raises Bypass itself, and N_Bypass_PropertyChanged raises the same name again
        /// for any change that N_Bypass reports.
        /// </summary>
        public Boolean Bypass
        {
            // Bypass is the inverse of N_Bypass, the field the compiler labels Active.
            get { return !N_Bypass.Value; }
            set
            {
                N_Bypass.Value = !value;
                NotifyPropertyChanged("Bypass");
            }
        }
        /// <summary>
        /// The DisplayDecimalOffset of 100 matches the division by 100 in this field's wrapper
        /// property.
        /// </summary>
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Threshold", ObjectFileName = "阈值", ObjectFileName_Tw = "閾值", DisplayDecimalOffset = 100)]
        public NotifyValue<Int16> N_Threshold = new NotifyValue<Int16>();
        public Double Threshold
        {
            // Stored in hundredths, so the default -6000 reads as -60, within -72.00 to 0.
            get { return (N_Threshold.Value / 100F); }
            set
            {
                // Rounding before the cast matters because values read back as floats. A stored
                // -1253 reads as -12.53F, about -12.5299997, and times 100 gives about
                // -1252.99997. Math.Round restores -1253, where a bare cast would truncate toward
                // zero to -1252.
                N_Threshold.Value = (Int16)Math.Round(value * 100);
                NotifyPropertyChanged("Threshold");
            }
        }
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Ratio", ObjectFileName = "斜率", ObjectFileName_Tw = "斜率", DisplayDecimalOffset = 100)]
        public NotifyValue<Int16> N_Ratio = new NotifyValue<Int16>();
        public Double Ratio
        {
            // Stored in hundredths, so 150 reads as 1.5. The reset range 100–2000 is 1.00 to
            // 20.00.
            get { return N_Ratio.Value / 100F; }
            // This uses the same round-then-cast as Threshold, so 1.53F, which is slightly below
            // 1.53, is still stored as 153.
            set
            {
                // The value is scaled by 100 and rounded to the nearest whole hundredth.
                N_Ratio.Value = (Int16)Math.Round(value * 100);
                NotifyPropertyChanged("Ratio");
            }
        }
        [Compile(StructFieldIndex = 4, ObjectFileName_En = "Attack", ObjectFileName = "启动时间", ObjectFileName_Tw = "啟動時間")]
        public NotifyValue<Int16> N_Attack = new NotifyValue<Int16>();
        /// <summary>
        /// Attack and Release carry no scaling. The wrapper reads and writes the raw Int16, and the
        /// protocol structure gets the same number.
        /// </summary>
        public Int16 Attack
        {
            get { return N_Attack.Value; }
            set
            {
                N_Attack.Value = value;
                NotifyPropertyChanged("Attack");
            }
        }
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Release", ObjectFileName = "释放时间", ObjectFileName_Tw = "釋放時間")]
        public NotifyValue<Int16> N_Release = new NotifyValue<Int16>();
        /// <summary>
        /// Like Attack, the setter raises Release itself, and the N_Release handler raises it
        /// again.
        /// </summary>
        public Int16 Release
        {
            get { return N_Release.Value; }
            set
            {
                N_Release.Value = value;
                NotifyPropertyChanged("Release");
            }
        }
        /// <summary>
        /// This is a plain field with no Compile attribute, so it is never written to or read from
        /// any protocol structure.
        /// </summary>
        private float level = 0;
        public float Level
        {
            get { return level; }
            set
            {
                // Writes are kept only while Bypass is true; otherwise the value is dropped
                // without notice. InitParam and ResetParam set Bypass to false first, so their
                // Level = 0 has no effect.
                if (Bypass)
                {
                    level = value;
                    NotifyPropertyChanged("Level");
                }
            }
        }
        /// <summary>
        /// The handlers are attached before InitParam runs, so the defaults it writes already raise
        /// the wrapper notifications.
        /// </summary>
        public Expander()
        {
            N_Attack.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Attack_PropertyChanged);
            N_Bypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Bypass_PropertyChanged);
            N_Ratio.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Ratio_PropertyChanged);
            N_Release.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Release_PropertyChanged);
            N_Threshold.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Threshold_PropertyChanged);
            // Applies the ranges and defaults at construction, using whatever DeviceType and DevIP
            // hold at this point.
            this.InitParam(DeviceType, DevIP);
        }

        /// <summary>
        /// Each handler turns a raw field's own PropertyChanged into a change of the wrapper name
        /// that bindings on this model watch.
        /// </summary>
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
        /// This restores the same ranges and defaults as InitParam but leaves DeviceType and DevIP
        /// alone, so later struct exchange keeps the same layout.
        /// </summary>
        public override void ResetParam()
        {
            Bypass = false;
            // The ranges are attack 1–500 and release 1–10000. They are set before the values they
            // bound.
            N_Attack.Min = 1;
            N_Attack.Max = 500;
            N_Release.Min = 1;
            N_Release.Max = 10000;
            N_Ratio.Min = 100;
            N_Ratio.Max = 2000;
            N_Ratio.Value = 100;
            N_Threshold.Min = -7200;
            N_Threshold.Max = 0;
            N_Threshold.Value = -6000;
            // After a reset the block sends attack 1, release 500, ratio 100 and threshold -6000
            // until something changes them.
            N_Attack.Value = 1;
            N_Release.Value = 500;
            N_Ratio.Value = 100;
            Level = 0;
        }
        /// <summary>
        /// The arguments are cast directly, so param must be a boxed EnumDeviceType, and a null
        /// param throws on unboxing. A null devIp casts without error and leaves DevIP null.
        /// </summary>
        public override void InitParam(object param, object devIp)
        {
            DeviceType = (EnumDeviceType)param;
            DevIP = (System.Net.IPAddress)devIp;
            Bypass = false;
            N_Attack.Min = 1;
            N_Attack.Max = 500;
            N_Release.Min = 1;
            N_Release.Max = 10000;
            N_Ratio.Min = 100;
            N_Ratio.Max = 2000;
            N_Ratio.Value = 100;
            N_Threshold.Min = -7200;
            N_Threshold.Max = 0;
            N_Threshold.Value = -6000;
            N_Attack.Value = 1;
            N_Release.Value = 500;
            N_Ratio.Value = 100;
            Level = 0;
        }
        public override object FillAudioStruct()
        {
            // DSP_0x7221, DSP_J300 and DSP_F300 share the base tag_expander layout. The other
            // three types each have their own struct, filled with the same five values.
            switch (DeviceType)
            {
                case EnumDeviceType.DSP_0x7221:
                case EnumDeviceType.DSP_J300:
                case EnumDeviceType.DSP_F300:
                    tag_expander tempExpander = new tag_expander();
                    tempExpander.attack = N_Attack.Value;
                    // The protocol field carries N_Bypass as 0 or 1, so Bypass true sends 0.
                    // Attack and release go out unscaled.
                    tempExpander.bypass = (short)(Bypass ? 0 : 1);
                    // Ratio and threshold go out as the stored hundredths, so ratio 1.5 sends 150
                    // and threshold -60 sends -6000.
                    tempExpander.ratio = N_Ratio.Value;
                    tempExpander.release = N_Release.Value;
                    tempExpander.threshold = N_Threshold.Value;
                    return tempExpander;
                case EnumDeviceType.DSP_4AEC:
                    tag_expander_4aec tempExpander_4aec = new tag_expander_4aec();
                    tempExpander_4aec.attack = N_Attack.Value;
                    tempExpander_4aec.bypass = (short)(Bypass ? 0 : 1);
                    tempExpander_4aec.ratio = N_Ratio.Value;
                    tempExpander_4aec.release = N_Release.Value;
                    tempExpander_4aec.threshold = N_Threshold.Value;
                    return tempExpander_4aec;
                case EnumDeviceType.DSP_64D:
                    tag_expander_64d tempExpander_64d = new tag_expander_64d();
                    tempExpander_64d.attack = N_Attack.Value;
                    tempExpander_64d.bypass = (short)(Bypass ? 0 : 1);
                    tempExpander_64d.ratio = N_Ratio.Value;
                    tempExpander_64d.release = N_Release.Value;
                    tempExpander_64d.threshold = N_Threshold.Value;
                    return tempExpander_64d;
                case EnumDeviceType.DSP_44DA:
                    tag_expander_44da tempExpander_44da = new tag_expander_44da();
                    tempExpander_44da.attack = N_Attack.Value;
                    tempExpander_44da.bypass = (short)(Bypass ? 0 : 1);
                    tempExpander_44da.ratio = N_Ratio.Value;
                    tempExpander_44da.release = N_Release.Value;
                    tempExpander_44da.threshold = N_Threshold.Value;
                    return tempExpander_44da;
            }
            // Device types without a layout here yield null.
            return null;
        }
        public override void FillParams(object Aud_struct)
        {
            // Values are written through the wrapper setters rather than the raw fields, so each
            // one raises its wrapper notification as it is read in.
            switch (DeviceType)
            {
                case EnumDeviceType.DSP_0x7221:
                case EnumDeviceType.DSP_J300:
                case EnumDeviceType.DSP_F300:
                    // The structure must match the layout for this DeviceType, or the cast throws.
                    // Unlisted types leave the values untouched.
                    tag_expander o_tempExpander = (tag_expander)Aud_struct;
                    // A 0 in the protocol field reads back as Bypass true, the reverse of
                    // FillAudioStruct.
                    Bypass = (o_tempExpander.bypass == 0) ? true : false;
                    // Attack and release are taken as they arrive, which matches the way
                    // FillAudioStruct sends them.
                    Attack = o_tempExpander.attack;
                    Release = o_tempExpander.release;
                    // Ratio and threshold arrive in hundredths and are divided by 100F. The
                    // setters scale them back, so 150 round-trips to 150.
                    Ratio = o_tempExpander.ratio / 100F;
                    Threshold = o_tempExpander.threshold / 100F;
                    // Level is set after Bypass, so the state just read back decides whether the
                    // reset to 0 is kept.
                    Level = 0;
                    break;
                case EnumDeviceType.DSP_4AEC:
                    tag_expander_4aec o_tempExpander_4aec = (tag_expander_4aec)Aud_struct;
                    Bypass = (o_tempExpander_4aec.bypass == 0) ? true : false;
                    Attack = o_tempExpander_4aec.attack;
                    Release = o_tempExpander_4aec.release;
                    Ratio = o_tempExpander_4aec.ratio / 100F;
                    Threshold = o_tempExpander_4aec.threshold / 100F;
                    Level = 0;
                    break;
                case EnumDeviceType.DSP_64D:
                    tag_expander_64d o_tempExpander_64d = (tag_expander_64d)Aud_struct;
                    Bypass = (o_tempExpander_64d.bypass == 0) ? true : false;
                    Attack = o_tempExpander_64d.attack;
                    Release = o_tempExpander_64d.release;
                    Ratio = o_tempExpander_64d.ratio / 100F;
                    Threshold = o_tempExpander_64d.threshold / 100F;
                    Level = 0;
                    break;
                case EnumDeviceType.DSP_44DA:
                    tag_expander_44da o_tempExpander_44da = (tag_expander_44da)Aud_struct;
                    Bypass = (o_tempExpander_44da.bypass == 0) ? true : false;
                    Attack = o_tempExpander_44da.attack;
                    Release = o_tempExpander_44da.release;
                    Ratio = o_tempExpander_44da.ratio / 100F;
                    Threshold = o_tempExpander_44da.threshold / 100F;
                    Level = 0;
                    break;
            }
        }
        public override BaseParam Copy()
        {
            // The constructor runs InitParam with whatever DeviceType and DevIP a new instance
            // holds. This source's DeviceType and DevIP are not passed on, so they do not decide
            // the copy's layout.
            Expander copyParam = new Expander();
            // Only Attack, Bypass, Ratio, Release and Threshold are carried over.
            copyParam.Attack = this.Attack;
            copyParam.Bypass = this.Bypass;
            // Ratio and Threshold pass through their scaled float form and are rounded back by the
            // setters, so a stored 153 stays 153 in the copy.
            copyParam.Ratio = this.Ratio;
            copyParam.Release = this.Release;
            copyParam.Threshold = this.Threshold;
            return copyParam;
        }
        /// <summary>
        /// Values go through the wrapper setters, so bindings on this instance are notified. Level
        /// keeps whatever this instance already held.
        /// </summary>
        public override void Paste(BaseParam param)
        {
            // Anything that is not an Expander is ignored, and DeviceType and DevIP are kept.
            Expander copyParam = param as Expander;
            if (copyParam != null)
            {
                Attack = copyParam.Attack;
                Bypass = copyParam.Bypass;
                Ratio = copyParam.Ratio;
                Release = copyParam.Release;
                Threshold = copyParam.Threshold;
            }
        }
    }
}
