/*
 * Wraps whichever automixer variant a device runs: amType selects the variant and amData holds the
 * matching SharingMixer or GateMixer, which does the actual struct work. InitParam reads the
 * current variant from the per-IP ParamManager entry and builds the mixer. FillAudioStruct
 * delegates to the held mixer. FillParams unpacks the variant-specific bytes from the received
 * struct, swaps the held mixer if the variant changed, and passes the values on. DeviceType, DevIP
 * and DspIndex must be set before CreateAmData runs, since the new mixer is initialized from them.
 */
using DSP.Common;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using System;
using System.Runtime.InteropServices;
using tag_automixer_4aec = DSP.Protocol.DataStructs_4aec.tag_automixer;
using tag_gainsharing_mixer_4aec = DSP.Protocol.DataStructs_4aec.tag_gainsharing_mixer;
using tag_gating_mixer_4aec = DSP.Protocol.DataStructs_4aec.tag_gating_mixer;
using tag_automixer_44DA = DSP.Protocol.DataStructs_44DA.tag_automixer;


namespace DSP.Models
{
    [RelaType(typeof(tag_automixer))]
    public class AutoMixer : BaseParam
    {

        /// <summary>
        /// Starts as the gain-sharing variant until InitParam or FillParams replaces it.
        /// </summary>
        private eproc_type amType = eproc_type.PROC_AUTOMIXER;
        /// <summary>
        /// Holds a SharingMixer or a GateMixer, or null before InitParam runs; it is typed as
        /// object, so each reader checks the type with "as".
        /// </summary>
        private object amData;

        public object AmData
        {
            get { return amData; }
            set { amData = value; }
        }

        public eproc_type AMType
        {
            get { return amType; }
            set { amType = value; }
        }

        /// <summary>
        /// Nothing is reset here, so the held mixer keeps its values.
        /// </summary>
        public override void ResetParam()
        {

        }

        public override object FillAudioStruct()
        {
            // Returns null when amData does not hold the mixer that matches amType, or when amType
            // is any other kind.
            switch (amType)
            {
                case eproc_type.PROC_AUTOMIXER:
                    SharingMixer sm = amData as SharingMixer;
                    if (sm != null)
                    {
                        return sm.FillAudioStruct();
                    }
                    break;
                case eproc_type.PROC_GATING_AUTOMIXER:
                    GateMixer gm = amData as GateMixer;
                    if (gm != null)
                    {
                        return gm.FillAudioStruct();
                    }
                    break;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// The struct type to cast to depends on DeviceType. amType is overwritten from the
        /// received struct, and AmData is rebuilt only when it holds the other mixer kind, so
        /// otherwise the existing mixer object receives the values.
        /// </summary>
        public override void FillParams(object Aud_struct)
        {
            switch (DeviceType)
            {
                case Config.EnumDeviceType.ADMT101_4AEC:
                    {
                        tag_automixer_4aec struct_4aec = (tag_automixer_4aec)Aud_struct;
                        // The kind reported by the device overwrites amType before the mixer is
                        // chosen.
                        amType = (eproc_type)struct_4aec.type;
                        switch (amType)
                        {
                            case eproc_type.PROC_AUTOMIXER:
                                // Copies only as many leading bytes of the struct's am buffer as
                                // the gain-sharing layout needs, then converts them with
                                // DataPack.ToStruct.
                                int sizeM1 = Marshal.SizeOf(typeof(tag_gainsharing_mixer_4aec));
                                byte[] am = new byte[sizeM1];
                                Array.ConstrainedCopy(struct_4aec.am, 0, am, 0, am.Length);
                                tag_gainsharing_mixer_4aec gainsharing_mixer = (tag_gainsharing_mixer_4aec)DataPack.ToStruct(am, typeof(tag_gainsharing_mixer_4aec));
                                // When AmData is still null nothing is filled, even though amType
                                // has already been updated.
                                if (AmData != null)
                                {
                                    if (!(AmData is SharingMixer))
                                    {
                                        CreateAmData(amType);
                                    }
                                    SharingMixer sd = AmData as SharingMixer;
                                    // DspIndex is pushed to the mixer on every fill, so the mixer
                                    // follows this wrapper's index even if the index changed after
                                    // the mixer was created.
                                    sd.DspIndex = DspIndex;
                                    sd.FillParams(gainsharing_mixer);
                                }
                                break;
                            case eproc_type.PROC_GATING_AUTOMIXER:
                                int sizeM2 = Marshal.SizeOf(typeof(tag_gating_mixer_4aec));
                                byte[] am2 = new byte[sizeM2];
                                Array.ConstrainedCopy(struct_4aec.am, 0, am2, 0, am2.Length);
                                tag_gating_mixer_4aec gating_mixer = (tag_gating_mixer_4aec)DataPack.ToStruct(am2, typeof(tag_gating_mixer_4aec));
                                if (AmData != null)
                                {
                                    if (!(AmData is GateMixer))
                                    {
                                        CreateAmData(amType);
                                    }
                                    GateMixer gm = AmData as GateMixer;
                                    gm.DspIndex = DspIndex;
                                    // A channel priority of 0 is raised to 5 before the gating
                                    // mixer sees it; nonzero priorities pass through unchanged.
                                    for (int i = 0; i < gating_mixer.chanels.Length; i++)
                                    {
                                        if (gating_mixer.chanels[i].priority == 0)
                                        {
                                            gating_mixer.chanels[i].priority = 5;
                                        }
                                    }
                                    gm.FillParams(gating_mixer);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // Same steps as the 4aec branch, using the base struct definitions.
                case Config.EnumDeviceType.ADMT101_2AEC:
                case Config.EnumDeviceType.ADMT101_V2:
                case Config.EnumDeviceType.ADMT101_ASP:
                    {
                        tag_automixer struct_101 = (tag_automixer)Aud_struct;
                        amType = (eproc_type)struct_101.type;
                        switch (amType)
                        {
                            case eproc_type.PROC_AUTOMIXER:
                                int sizeM1 = Marshal.SizeOf(typeof(tag_gainsharing_mixer));
                                byte[] am = new byte[sizeM1];
                                Array.ConstrainedCopy(struct_101.am, 0, am, 0, am.Length);
                                tag_gainsharing_mixer gainsharing_mixer = (tag_gainsharing_mixer)DataPack.ToStruct(am, typeof(tag_gainsharing_mixer));
                                if (AmData != null)
                                {
                                    if (!(AmData is SharingMixer))
                                    {
                                        CreateAmData(amType);
                                    }
                                    SharingMixer sd = AmData as SharingMixer;
                                    sd.DspIndex = DspIndex;
                                    sd.FillParams(gainsharing_mixer);
                                }
                                break;
                            case eproc_type.PROC_GATING_AUTOMIXER:
                                int sizeM2 = Marshal.SizeOf(typeof(tag_gating_mixer));
                                byte[] am2 = new byte[sizeM2];
                                Array.ConstrainedCopy(struct_101.am, 0, am2, 0, am2.Length);
                                tag_gating_mixer gating_mixer = (tag_gating_mixer)DataPack.ToStruct(am2, typeof(tag_gating_mixer));
                                if (AmData != null)
                                {
                                    if (!(AmData is GateMixer))
                                    {
                                        CreateAmData(amType);
                                    }
                                    GateMixer gm = AmData as GateMixer;
                                    gm.DspIndex = DspIndex;
                                    for (int i = 0; i < gating_mixer.chanels.Length; i++)
                                    {
                                        if (gating_mixer.chanels[i].priority == 0)
                                        {
                                            gating_mixer.chanels[i].priority = 5;
                                        }
                                    }
                                    gm.FillParams(gating_mixer);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case Config.EnumDeviceType.ADMT101_4:
                    {
                        // This layout has no kind field, so the struct goes straight to a
                        // GateMixer; AmData must already hold one, otherwise gm is null and the
                        // next line throws NullReferenceException.
                        tag_automixer_44DA struct_44DA = (tag_automixer_44DA)Aud_struct;
                        GateMixer gm = AmData as GateMixer;
                        gm.DspIndex = DspIndex;
                        gm.FillParams(struct_44DA);
                    }
                    break;
                default:
                    break;
            }
        }

        public override void InitParam(object param, object devIp)
        {
            this.DeviceType = (Config.EnumDeviceType)param;
            this.DevIP = (System.Net.IPAddress)devIp;
            // Expects DicParamManager to already hold an entry for devIp; DeviceType and DevIP are
            // assigned first because CreateAmData passes them to the new mixer.
            AMType = ParamManagerCollection.DicParamManager[(System.Net.IPAddress)devIp].CurrentAutoMixerType;
            CreateAmData(AMType);
        }

        /// <summary>
        /// Builds AmData as the mixer of the given kind. Any other kind leaves it as it is.
        /// </summary>
        private void CreateAmData(eproc_type type)
        {
            // Replacing amData discards the previous mixer and its values; the new mixer starts
            // from whatever its own InitParam sets.
            switch (type)
            {
                case eproc_type.PROC_AUTOMIXER:
                    SharingMixer sm = new SharingMixer();
                    sm.DspType = Config.EnumDspType.DSP_CONF_AM;
                    sm.DevIP = DevIP;
                    sm.DspIndex = DspIndex;
                    sm.InitParam(DeviceType, DevIP);
                    amData = sm;
                    break;
                case eproc_type.PROC_GATING_AUTOMIXER:
                    GateMixer gm = new GateMixer();
                    gm.DspType = Config.EnumDspType.DSP_GATING_AUTOMIXER;
                    gm.DevIP = DevIP;
                    gm.DspIndex = DspIndex;
                    gm.InitParam(DeviceType, DevIP);
                    amData = gm;
                    break;
                default:
                    break;
            }
        }

        public override BaseParam Copy()
        {
            // Only the kind is copied; the copy's AmData stays null until InitParam runs on it,
            // and until then FillParams on the copy fills nothing.
            AutoMixer newOne = new AutoMixer();
            newOne.AMType = AMType;
            return newOne;
        }

        /// <summary>
        /// Pasting leaves this instance unchanged.
        /// </summary>
        public override void Paste(BaseParam param)
        {

        }
    }
}
