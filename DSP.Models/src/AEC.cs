/*
 * Holds one processing block's settings (an on/off flag, a mode level and a gain) and converts
 * them to and from the device's packed protocol structs. FillAudioStruct and FillParams choose the
 * struct layout from DeviceType and, for the tag_3a-based device groups, from CurrentType. The ANS
 * and FSAFC kinds serialize an inner struct into the proc_ins bytes of a tag_3a wrapper, while
 * other kinds use a bare tag_aec. FillParams also records the detected kind in the shared
 * ParamManager entry for the device's IP. The public Bypass and Gain properties are transformed
 * views over the N_ fields, which carry the compile metadata.
 */
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using SimpleMvvmToolkit.ModelGen;
using System;
using System.Runtime.InteropServices;
using tag_3a_4aec = DSP.Protocol.DataStructs_4aec.tag_3a;
using tag_aec_4aec = DSP.Protocol.DataStructs_4aec.tag_aec;
using tag_fsfeedback_4aec = DSP.Protocol.DataStructs_4aec.tag_fsfeedback;
using tag_aec_44DA = DSP.Protocol.DataStructs_44DA.tag_aec;

namespace DSP.Models
{
    /// <summary>
    /// ResetParam, Copy and Paste cover only Bypass and Mode; Gain and CurrentType keep their
    /// values through all three.
    /// </summary>
    [RelaType(typeof(tag_aec))]
    public class AEC : BaseParam
    {
        /// <summary>
        /// Stored inverted relative to Bypass: N_Bypass true means Bypass false, so N_Bypass holds
        /// the same value that FillAudioStruct writes to the struct's bypass field.
        /// </summary>
        [Compile(StructFieldIndex = 1, ObjectFileName_En = "Active", ObjectFileName = "开关", ObjectFileName_Tw = "開關")]
        public NotifyValue<bool> N_Bypass = new NotifyValue<bool>();
        [Compile(StructFieldIndex = 2, ObjectFileName_En = "Level", ObjectFileName = "等级", ObjectFileName_Tw = "等級")]
        public NotifyValue<short> N_Mode = new NotifyValue<short>();
        /// <summary>
        /// Holds the gain in hundredths (Gain 1.5 is stored as 150); this raw value is what goes
        /// into the feedback struct's gain field.
        /// </summary>
        [Compile(StructFieldIndex = 3, ObjectFileName_En = "Gain", ObjectFileName = "增益", ObjectFileName_Tw = "增益")]
        public NotifyValue<float> N_Gain = new NotifyValue<float>();

        public bool Bypass
        {
            get
            {
                return !N_Bypass.Value;
            }
            set
            {
                // Inverting here keeps N_Bypass equal to the wire flag: Bypass = true stores
                // false, which FillAudioStruct sends as bypass 0.
                N_Bypass.Value = !value;
                NotifyPropertyChanged("Bypass");
            }
        }
        public short Mode
        {
            get { return N_Mode.Value; }
            set
            {
                N_Mode.Value = value;
                NotifyPropertyChanged("Mode");
            }
        }
        public float Gain
        {
            // Divides the stored hundredths back into units, so a stored -250 reads as -2.5.
            get { return N_Gain.Value / 100; }
            set
            {
                N_Gain.Value = value * 100;
                NotifyPropertyChanged("Gain");
            }
        }

        /// <summary>
        /// Selects the struct layout in FillAudioStruct and is set by FillParams from the received
        /// struct; unlike the other properties it raises no change notification.
        /// </summary>
        private eproc_type currentType;

        public eproc_type CurrentType
        {
            get { return currentType; }
            set { currentType = value; }
        }

        public AEC()
        {
            // Relays changes made directly on N_Bypass and N_Mode as Bypass and Mode
            // notifications; N_Gain has no such relay.
            N_Bypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Bypass_PropertyChanged);
            N_Mode.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(N_Mode_PropertyChanged);
            
            InitParam(this.DeviceType, DevIP);
        }

        public override void InitParam(object param, object devIp)
        {
            this.DeviceType = (Config.EnumDeviceType)param;
            this.DevIP = (System.Net.IPAddress)devIp;
            Bypass = false;
            Mode = 0;
            // The bounds are in the stored hundredths, so Gain spans -72.00 to 12.00.
            N_Gain.Max = 1200;
            N_Gain.Min = -7200;
        }

        public override void ResetParam()
        {
            Bypass = false;
            Mode = (short)0;
        }

        public override object FillAudioStruct()
        {
            // Device types not listed here fall through to the final return null.
            switch (DeviceType)
            {
                case EnumDeviceType.ADMT101:
                case EnumDeviceType.ADMT101_V2:
                case EnumDeviceType.ADMT101_2AEC:
                case Config.EnumDeviceType.ADMT101_ASP:
                    // Any CurrentType other than ANS and FSAFC, including PROC_AEC, goes to the
                    // default case and sends a bare tag_aec rather than a wrapper.
                    switch (CurrentType)
                    {
                        case eproc_type.PROC_ANS:
                            // The ANS settings are serialized and copied into the front of the
                            // wrapper's proc_ins buffer; Array.ConstrainedCopy throws rather than
                            // copying partially if proc_ins is shorter than the serialized bytes.
                            tag_3a _ansStruct = new tag_3a(0);
                            _ansStruct.proc_type = (ushort)CurrentType;
                            byte[] _ins = DataPack.ToBytes(new tag_aec(0) { bypass = (ushort)(Bypass ? 0 : 1), mode = (ushort)Mode });
                            Array.ConstrainedCopy(_ins, 0, _ansStruct.proc_ins, 0, _ins.Length);
                            return _ansStruct;
                        case eproc_type.PROC_FSAFC:
                            tag_3a _FSAFCStruct = new tag_3a(0);
                            _FSAFCStruct.proc_type = (ushort)CurrentType;
                            // The gain is sent as the two's-complement bit pattern of the stored
                            // hundredths: N_Gain -600 becomes short -600 and then ushort 64936.
                            byte[] _FSansIns = DataPack.ToBytes(new tag_fsfeedback(0) { bypass = (ushort)(Bypass ? 0 : 1), mode = (ushort)Mode, gain = unchecked((ushort)(short)N_Gain.Value) });
                            Array.ConstrainedCopy(_FSansIns, 0, _FSAFCStruct.proc_ins, 0, _FSansIns.Length);
                            return _FSAFCStruct;
                        default:
                            return new tag_aec(0) { bypass = (ushort)(Bypass ? 0 : 1), mode = (ushort)Mode };
                    }
                // Makes the same layout choices as the branch above, using the 4aec struct
                // definitions.
                case EnumDeviceType.ADMT101_4AEC:
                    switch (CurrentType)
                    {
                        case eproc_type.PROC_ANS:
                            tag_3a_4aec _ansStruct = new tag_3a_4aec(0);
                            _ansStruct.proc_type = (ushort)CurrentType;
                            byte[] _ins = DataPack.ToBytes(new tag_aec_4aec(0) { bypass = (ushort)(Bypass ? 0 : 1), mode = (ushort)Mode });
                            Array.ConstrainedCopy(_ins, 0, _ansStruct.proc_ins, 0, _ins.Length);
                            return _ansStruct;
                        case eproc_type.PROC_FSAFC:
                            tag_3a_4aec _FSAFCStruct = new tag_3a_4aec(0);
                            _FSAFCStruct.proc_type = (ushort)CurrentType;
                            byte[] _FSansIns = DataPack.ToBytes(new tag_fsfeedback_4aec(0) { bypass = (ushort)(Bypass ? 0 : 1), mode = (ushort)Mode, gain = unchecked((ushort)(short)N_Gain.Value) });
                            Array.ConstrainedCopy(_FSansIns, 0, _FSAFCStruct.proc_ins, 0, _FSansIns.Length);
                            return _FSAFCStruct;
                        default:
                            return new tag_aec_4aec(0) { bypass = (ushort)(Bypass ? 0 : 1), mode = (ushort)Mode };
                    }
                // This device type ignores CurrentType and always sends tag_aec_44DA.
                case EnumDeviceType.ADMT101_4:
                    return new tag_aec_44DA(0) { bypass = (ushort)(Bypass ? 0 : 1), mode = (ushort)Mode };
            }
            return null;
        }

        /// <summary>
        /// Reverses FillAudioStruct. It casts the boxed struct by DeviceType, unpacks the inner
        /// struct when the data is wrapped, and sets Bypass, Mode, Gain and CurrentType through the
        /// property setters, so each setter raises its own notification.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            switch (DeviceType)
            {
                case EnumDeviceType.ADMT101:
                case EnumDeviceType.ADMT101_V2:
                case Config.EnumDeviceType.ADMT101_2AEC:
                case Config.EnumDeviceType.ADMT101_ASP:
                    try
                    {
                        // Unboxing throws InvalidCastException when the device sent a bare
                        // tag_aec, which sends control to the catch block below.
                        tag_3a struct_ans = (tag_3a)Aud_struct;
                        // A proc_type of 16 reads the leading bytes of proc_ins as tag_aec and
                        // marks the kind ANS; any other proc_type reads them as tag_fsfeedback and
                        // marks the kind FSAFC.
                        if (struct_ans.proc_type == 16)
                        {
                            int _sizeEc = Marshal.SizeOf(typeof(tag_aec));
                            byte[] _ec = new byte[_sizeEc];
                            Array.ConstrainedCopy(struct_ans.proc_ins, 0, _ec, 0, _sizeEc);
                            tag_aec _ANSstruct = (tag_aec)DataPack.ToStruct(_ec, typeof(tag_aec));
                            // Wire bypass 0 means Bypass true, matching the encoding in
                            // FillAudioStruct.
                            Bypass = _ANSstruct.bypass == 0 ? true : false;
                            Mode = (short)_ANSstruct.mode;
                            CurrentType = eproc_type.PROC_ANS;
                        }
                        else
                        {
                            int sizeFb = Marshal.SizeOf(typeof(tag_fsfeedback));
                            byte[] _fsSys = new byte[sizeFb];
                            Array.ConstrainedCopy(struct_ans.proc_ins, 0, _fsSys, 0, sizeFb);
                            tag_fsfeedback _FSstruct = (tag_fsfeedback)DataPack.ToStruct(_fsSys, typeof(tag_fsfeedback));
                            Bypass = _FSstruct.bypass == 0 ? true : false;
                            Mode = (short)_FSstruct.mode;
                            // Reinterprets the ushort as signed hundredths before dividing: 65336
                            // becomes -200, then Gain -2.0, and the Gain setter stores -200 again.
                            Gain = (float)unchecked((short)_FSstruct.gain) / 100;
                            CurrentType = eproc_type.PROC_FSAFC;
                        }
                        // Shares the detected kind with the device's ParamManager entry, but only
                        // when one exists for DevIP; the catch path below never updates it.
                        if (ParamManagerCollection.DicParamManager.ContainsKey(DevIP))
                        {                            
                            ParamManagerCollection.DicParamManager[DevIP].CurrentANSType = CurrentType;
                        }
                    }
                    catch (Exception ee)
                    {
                        // Any exception in the try block ends up here, and the struct is then read
                        // as a bare tag_aec with kind PROC_AEC; this cast itself throws if the
                        // struct is neither type.
                        tag_aec _stuct = (tag_aec)Aud_struct;
                        Bypass = _stuct.bypass == 0 ? true : false;
                        Mode = (short)_stuct.mode;
                        CurrentType = eproc_type.PROC_AEC;
                    }
                    break;
                // Same steps as the branch above, using the 4aec struct definitions.
                case Config.EnumDeviceType.ADMT101_4AEC:
                    try
                    {
                        tag_3a_4aec struct_ans = (tag_3a_4aec)Aud_struct;
                        if (struct_ans.proc_type == 16)
                        {
                            int _sizeEc = Marshal.SizeOf(typeof(tag_aec_4aec));
                            byte[] _ec = new byte[_sizeEc];
                            Array.ConstrainedCopy(struct_ans.proc_ins, 0, _ec, 0, _sizeEc);
                            tag_aec_4aec _ANSstruct = (tag_aec_4aec)DataPack.ToStruct(_ec, typeof(tag_aec_4aec));
                            Bypass = _ANSstruct.bypass == 0 ? true : false;
                            Mode = (short)_ANSstruct.mode;
                            CurrentType = eproc_type.PROC_ANS;
                        }
                        else
                        {
                            int sizeFb = Marshal.SizeOf(typeof(tag_fsfeedback_4aec));
                            byte[] _fsSys = new byte[sizeFb];
                            Array.ConstrainedCopy(struct_ans.proc_ins, 0, _fsSys, 0, sizeFb);
                            tag_fsfeedback_4aec _FSstruct = (tag_fsfeedback_4aec)DataPack.ToStruct(_fsSys, typeof(tag_fsfeedback_4aec));
                            Bypass = _FSstruct.bypass == 0 ? true : false;
                            Mode = (short)_FSstruct.mode;
                            Gain = (float)unchecked((short)_FSstruct.gain) / 100;
                            CurrentType = eproc_type.PROC_FSAFC;
                        }
                        if (ParamManagerCollection.DicParamManager.ContainsKey(DevIP))
                        {
                            ParamManagerCollection.DicParamManager[DevIP].CurrentANSType = CurrentType;
                        }
                    }
                    catch (Exception ee)
                    {
                        tag_aec_4aec _stuct = (tag_aec_4aec)Aud_struct;
                        Bypass = _stuct.bypass == 0 ? true : false;
                        Mode = (short)_stuct.mode;
                        CurrentType = eproc_type.PROC_AEC;
                    }
                    break;
                // Only Bypass and Mode are read here; CurrentType and Gain keep their previous
                // values.
                case EnumDeviceType.ADMT101_4:
                    tag_aec_44DA _breakfaststruct = (tag_aec_44DA)Aud_struct;
                    Bypass = _breakfaststruct.bypass == 0 ? true : false;
                    Mode = (short)_breakfaststruct.mode;
                    break;
                default:
                    break;
            }
        }
        private void N_Mode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Mode");
        }

        private void N_Bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Bypass");
        }

        public override BaseParam Copy()
        {
            // The copy is built through the constructor, so it starts with the default gain
            // bounds, and only Bypass and Mode are carried over.
            AEC newAEC = new AEC();
            newAEC.Bypass = Bypass;
            newAEC.Mode = Mode;
            return newAEC;
        }

        public override void Paste(BaseParam param)
        {
            // Any argument that is not an AEC is ignored.
            AEC _aec = param as AEC;
            if (_aec != null)
            {
                Bypass = _aec.Bypass;
                Mode = _aec.Mode;
            }
        }
    }
}
