/*
 * Models one filter channel that keeps two pairs of values: the working FC and Gain, which
 * FillAudioStruct sends, and the FCSend and GainSend copies, which carry the compile metadata. A
 * change to a send value is pushed into the working value through the N_ change handlers. A change
 * to a working value is copied to the send value only while IsNotManu is false, and NType sets
 * that state only for type 1. Gain values are held as short hundredths. FillParams loads FC and
 * Gain from the device struct only for type 1 channels.
 */
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using SimpleMvvmToolkit.ModelGen;
using System;
using System.ComponentModel;
using flt_group_4aec = DSP.Protocol.DataStructs_4aec.flt_group;
using flt_group_44DA = DSP.Protocol.DataStructs_44DA.flt_group;

namespace DSP.Models
{
    [RelaType(typeof(flt_group))]
    public class ChanAFC : NotifyData, INotifyPropertyChanged
    {        
        [Compile(StructFieldIndex = 5, ObjectFileName_En = "Type", ObjectFileName = "类型", ObjectFileName_Tw = "類型")]
        public NotifyValue<short> N_Type = new NotifyValue<short>();
        /// <summary>
        /// N_FC and N_Gain hold the working values that go into the device struct; neither carries
        /// compile metadata.
        /// </summary>
        public NotifyValue<short> N_FC = new NotifyValue<short>();
        public NotifyValue<short> N_Gain = new NotifyValue<short>();
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Freqency", ObjectFileName = "频率", ObjectFileName_Tw = "頻率", DisplayDecimalOffset = 0)]
        public NotifyValue<short> N_FCSend = new NotifyValue<short>();
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Gain", ObjectFileName = "增益", ObjectFileName_Tw = "增益", DisplayDecimalOffset = 100)]
        public NotifyValue<short> N_GainSend = new NotifyValue<short>();
        private string chanName;

        public string ChanName
        {
            get { return chanName; }
            set { chanName = value; }
        }

        public double FC
        {
            get { return N_FC.Value; }
            set
            {
                // Comparing first stops the FCSend handler from looping: FCSend 500 sets FC to
                // 500, which copies 500 back to FCSend when IsNotManu is false, and the handler
                // then sees equal values and stops. Any change also clears IsGainReadOnly.
                if (N_FC.Value != value)
                {
                    // Exposed as double but stored as short, so the cast truncates: 440.7 is
                    // stored as 440.
                    N_FC.Value = (short)value;
                    IsGainReadOnly = false;
                    if (!IsNotManu)
                    {
                        FCSend = (short)value;
                    }
                    NotifyPropertyChanged("FC");
                }
            }
        }

        public short FCSend
        {
            get { return N_FCSend.Value; }
            set
            {
                N_FCSend.Value = value;
                NotifyPropertyChanged("FCSend");
            }
        }

        /// <summary>
        /// Stored as short hundredths, so Gain covers -327.68 to 327.67; for example, -3.5 is
        /// stored as -350.
        /// </summary>
        public float Gain
        {
            get { return N_Gain.Value / 100f; }
            set
            {
                // The comparison is made in float hundredths before the short cast, so a value
                // such as 1.234 (123.4) never equals the stored 123 and is written again on every
                // set.
                if (N_Gain.Value != value * 100)
                {
                    N_Gain.Value = (short)(value * 100f);
                    IsGainReadOnly = false;
                    if (!IsNotManu)
                    {
                        // Mirrors to GainSend only while IsNotManu is false; otherwise the send
                        // copy keeps its last value.
                        GainSend = value;
                    }
                    NotifyPropertyChanged("Gain");
                }
            }
        }

        public float GainSend
        {
            get { return N_GainSend.Value / 100f; }
            set
            {
                N_GainSend.Value = (short)(value * 100f);
                NotifyPropertyChanged("GainSend");
            }
        }

        public short NType
        {
            get { return N_Type.Value; }
            set
            {
                N_Type.Value = value;
                // Type 1 is the only type that makes IsNotManu false, and so the only one that
                // lets FC and Gain edits copy into the send values.
                if (value == 1)
                {
                    IsNotManu = false;
                }
                else
                {
                    IsNotManu = true;
                }
                NotifyPropertyChanged("NType");
            }
        }

        private bool isNotManu = true;
        public bool IsLocking = false;

        public bool IsNotManu
        {
            get { return isNotManu; }
            set
            {
                isNotManu = value;
                NotifyPropertyChanged("IsNotManu");
            }
        }

        private string status;
        /// <summary>
        /// Starts read-only; FC and Gain changes clear the flag, and ResetParam sets it again.
        /// </summary>
        private bool isGainReadOnly = true;

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                NotifyPropertyChanged("Status");
            }
        }

        public bool IsGainReadOnly
        {
            get { return isGainReadOnly; }
            set { isGainReadOnly = value; NotifyPropertyChanged("IsGainReadOnly"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies the property changed.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override void ResetParam()
        {
            // NType is set after FC and Gain, so a channel that was type 1 also copies these reset
            // values to the send values before IsNotManu becomes true. IsGainReadOnly comes last
            // because the FC and Gain setters can clear it.
            Gain = 0;
            FC = 20;
            NType = 0;
            IsGainReadOnly = true;
        }

        public ChanAFC()
        {
            // The working-value handlers only re-raise notifications, while the send-value
            // handlers push the send value into the working value.
            N_FC.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_FC_PropertyChanged);
            N_Gain.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Gain_PropertyChanged);
            N_Type.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Type_PropertyChanged);
            N_FCSend.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_FCSend_PropertyChanged);
            N_GainSend.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_GainSend_PropertyChanged);
        }

        private void N_GainSend_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Compares raw hundredths and acts only when they differ; for example, GainSend 250
            // with Gain 200 sets Gain to 2.5.
            if (N_Gain.Value != N_GainSend.Value)
            {
                this.Gain = N_GainSend.Value / 100f;
            }
        }

        private void N_FCSend_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (N_FC.Value != N_FCSend.Value)
            {
                this.FC = N_FCSend.Value;
            }
        }

        private void N_Type_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("NType");
        }

        private void N_Gain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Gain");
        }

        private void N_FC_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("FC");
        }

        public ChanAFC clone()
        {
            // FC and Gain are set before IsGainReadOnly because their setters can clear it; the
            // new instance still has IsNotManu true at that point, so these values are not
            // mirrored to its send copies.
            ChanAFC chan = new ChanAFC();
            chan.FC = FC;
            chan.Gain = Gain;
            chan.IsGainReadOnly = IsGainReadOnly;
            chan.Status = Status;
            chan.NType = NType;
            chan.ChanName = ChanName;
            chan.FCSend = FCSend;
            chan.GainSend = GainSend;
            chan.IsNotManu = IsNotManu;
            return chan;
        }

        public override object FillAudioStruct()
        {
            // Sends the working values, not the send copies; device types outside these cases
            // return null.
            switch (DeviceType)
            {
                case EnumDeviceType.ADMT101:
                case EnumDeviceType.ADMT101_V2:
                case EnumDeviceType.ADMT101_2AEC:
                case EnumDeviceType.ADMT101_ASP:
                // TYPE_nmc shares the base flt_group layout.
                case EnumDeviceType.TYPE_nmc:
                    flt_group group = new flt_group();
                    group.gain = N_Gain.Value;
                    group.fc = N_FC.Value;
                    group.type = NType;
                    return group;
                case EnumDeviceType.ADMT101_4AEC:
                    return new flt_group_4aec() { gain = N_Gain.Value, fc = N_FC.Value, type = NType };
                case EnumDeviceType.ADMT101_4:
                    flt_group_44DA oGroup = new flt_group_44DA();
                    oGroup.gain = N_Gain.Value;
                    oGroup.fc = N_FC.Value;
                    oGroup.type = NType;
                    return oGroup;
                default:
                    break;
            }
            return null;
        }

        public override void FillParams(object Aud_struct)
        {
            switch (DeviceType)
            {
                case Config.EnumDeviceType.ADMT101:
                case Config.EnumDeviceType.ADMT101_ASP:
                case Config.EnumDeviceType.ADMT101_2AEC:
                case Config.EnumDeviceType.ADMT101_V2:
                case Config.EnumDeviceType.TYPE_nmc:
                    {
                        flt_group fltGroup = (flt_group)Aud_struct;
                        // Channels of any type other than 1 keep their current FC and Gain, and
                        // only NType is taken from the device. Gain arrives in hundredths, so -600
                        // becomes -6.0.
                        if (fltGroup.type == 1)
                        {
                            Gain = fltGroup.gain / 100f;
                            FC = fltGroup.fc;
                        }
                        // NType is applied after FC and Gain, so the copying to the send values
                        // follows the IsNotManu state from before this load.
                        NType = fltGroup.type;
                    }
                    break;
                case Config.EnumDeviceType.ADMT101_4AEC:
                    {
                        flt_group_4aec fltGroup = (flt_group_4aec)Aud_struct;
                        if (fltGroup.type == 1)
                        {
                            Gain = fltGroup.gain / 100f;
                            FC = fltGroup.fc;
                        }
                        NType = fltGroup.type;
                    }
                    break;
                case Config.EnumDeviceType.ADMT101_4:
                    {
                        flt_group_44DA fltGroup = (flt_group_44DA)Aud_struct;
                        if (fltGroup.type == 1)
                        {
                            Gain = fltGroup.gain / 100f;
                            FC = fltGroup.fc;
                        }
                        NType = fltGroup.type;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
