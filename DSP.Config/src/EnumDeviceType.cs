namespace DSP.Config
{
    /// <summary>
    /// Values are explicit wire codes from 0x00 to 0x36 (the names from 0x100 on have no known code);
    /// match on the number, not on member order.
    /// </summary>
    public enum EnumDeviceType
    {
        /// <summary>
        /// 无反映
        /// </summary>
        TYPE_NONE                   = 0x00,

        /// <summary>
        /// 普通
        /// </summary>
        TYPE_NORMAL                 = 0x01,

        /// <summary>
        /// OLED音频安防
        /// </summary>
        TYPE_NCP_OLED               = 0x02,

        /// <summary>
        /// 音频安防
        /// </summary>
        TYPE_NCP_8K                 = 0x03,

        /// <summary>
        /// 44DA
        /// </summary>
        TYPE_44DA                   = 0x04,

        /// <summary>
        /// 64D
        /// </summary>
        TYPE_64D                    = 0x05,

        /// <summary>
        /// 32D
        /// </summary>
        TYPE_32D                    = 0x06,

        /// <summary>
        /// 音频后备功放
        /// </summary>
        TYPE_LP                     = 0x07,

        /// <summary>
        /// 音频备播
        /// </summary>
        TYPE_BEN                    = 0x08,


        /// <summary>
        /// 数字编码/解码
        /// </summary>
        TYPE_PCM16                  = 0x09,

        /// <summary>
        /// POE 功放
        /// </summary>
        TYPE_POE                    = 0x0A,

        /// <summary>
        /// 多区广播解码器
        /// </summary>
        TYPE_AD102                  = 0x0B,

        /// <summary>
        /// 32 _in 32 _out
        /// </summary>
        TYPE_AP3232                 = 0x0C,

        /// <summary>
        /// 6 _in 6 _out
        /// </summary>
        TYPE_AP0606                 = 0x0D,

        /// <summary>
        /// 无线产品
        /// </summary>
        TYPE_Infinite               = 0x0E,

        /// <summary>
        /// 4AEC
        /// </summary>
        TYPE_4AEC                   = 0x0F,

        /// <summary>
        /// AI
        /// </summary>
        TYPE_AI                     = 0x10,

        // 升级程序识别的设备类型（与 JALRENOR.Upgrade 相同的设备码）
        TYPE_beidou88               = 17,
        TYPE_bd44d                  = 18,
        TYPE_axe_8000_io            = 19,
        TYPE_axe_16io               = 20,
        TYPE_axe_1208               = 21,
        TYPE_axe_8000III            = 22,
        TYPE_axe_8000I              = 23,
        TYPE_axe_128N               = 24,
        TYPE_NCP_3II                = 32,
        TYPE_TIANGONG               = 41,
        TYPE_swd_16                 = 50,
        TYPE_rnn                    = 53,
        TYPE_nmc                    = 54,

        // Models named by the screens and models of other versions. Their device codes are not in
        // this source, so they count on from 0x100, where no device code above lies.
        ADMT101 = 0x100, ADMT101_2AEC, ADMT101_4, ADMT101_4AEC, ADMT101_ASP, ADMT101_V2, AEC, AEC_48I_64o, AI5,
        ALL88_45DA, ALL88_8416, ALL88_AUX, ALL88_DT, ATS22, AVI440, AVI640, AVI880, AVIAEC, AVIC16,
        AVIO1050, AVIO1660, AVIO2222, Ai, AiMixer, AllPro1, AmpTwo_2ch, AmpTwo_4ch, AmpTwo_8ch,
        Amp_2out_4In, Amp_4out_4In, AudioMatrix, AudioMatrixDante, AudioProcessor, C2000, CM_2N_ATTHAE,
        CM_2N_ATTHAE_F, CM_2N_ATTHAE_S, CM_4N_ATTHAE, CM_NT_1N_REC, COUGAR, CommAux,
        ConferenceController, D80, D80_Expand, DAP, DCP, DCP64AT, DCP_A, DCS, DCS_N, DDA,
        DDM1616_FAMILY, DESKTOP, DEVICE_44DA, DEVICE_4AEC, DEVICE_64D, DEVICE_STANDARD,
        DEVICE_STANDARD_EX, DEVICE_STANDARD_NET, DEV_BLACKSHARK, DEV_BLUEPUMA, DEV_DECODER_DSP,
        DEV_DECODER_DSP_LoRa4AEC, DEV_ENCODER, DEV_MATRIX, DEV_PANNEL, DEV_PRODONTEDGE, DEV_REDPANDA,
        DEV_STONEPATH, DGP160, DSA108A4, DSP1, DSP100, DSP1042, DSP1060, DSP1124PLUS, DSP1124Z, DSP15,
        DSP150, DSP16, DSP1616, DSP17, DSP3416, DSP3636, DSP4, DSP440, DSP44DA, DSP44_ALL, DSP44_DA,
        DSP450Tw, DSP4AEC, DSP5, DSP6, DSP6060, DSP64, DSP6416_60, DSP6416_64, DSP6416_8M, DSP64D,
        DSP64_D, DSP6x6, DSP7416, DSP8000, DSP8132, DSP8132_4FDM8116, DSP840, DSP8x8, DSP9600,
        DSPFMIO8Expander, DSPK, DSP_0x7221, DSP_44, DSP_44DA, DSP_4AEC, DSP_4MIC, DSP_4REF, DSP_64,
        DSP_64D, DSP_66U, DSP_6MIC, DSP_86U, DSP_AEC_44I_16o, DSP_F300, DSP_J300, DTP400, DanteMixer,
        Dev_1010, Dev_1212, Dev_64_EQ, Dev_66_LITE, Dev_808_AEC, Dev_808_LITE, Dev_888,
        Dev_BRIMEBEX__6060, EC, ESD6224, ESSENTIAL, EnumDevice_CAN300IOD_Dante, EnumDevice_CAN600D,
        EnumDevice_CAN620D, EnumDevice_CAN660, EnumDevice_DDA, EnumDevice_ESD6224_Dante, FIR_AEC,
        HDPRO, JAGUAR, MIC, MIXECVB, MIXEREC, MS1, MinE, Mini3, Mini4, Mix, Mixer4aec_4CH, NADIA,
        NEXUS, NLS, NOSPEC, NetAmp, NetAmpPower, NetMaxL, NetMaxM, PBM1616_FAMILY, Pro4, Pro400,
        Processor4Aec, QDSP_4AEC, QUANENOR_225_AEC, QUANENOR_232_AEC, QUANENOR_44DA_AEC,
        QUANENOR_64D_AEC, QUANENOR_AEC, QUANENOR_DANTE_225_AEC, RA408, SDSP8, SKYPRO, SMART, SPK,
        SYNTHESIS_MIC_Z300, Sky44DA, SkyHC64, SkyHC64_AEC, SkyHC64_H, SkyHC64_O, SkyPlus,
        StreamingProcessorDante, TDV2100M, TDV2100M_4AEC, TDV2200M, TDV2208M_ASFC, TELENFONE, U84, U88,
        UMA8, UMP8, VERTEX_110_64D, VERTEX_200, VERTEX_200_V2, VERTEX_44DA, VERTEX_4AEC, VIOAMP,
        VIRTUAL, VoiceLiftController, WIN, WeiXinMain, _44DA, _4AEC, _6078_PLUS, _6078_PLUS_AEC, _64D,
        dev_44Da_Amix, dev_44Pro, dev_44Pro_4aec, dev_64Pro, dev_86, dev_86Pro, network, ptz0616mini,
        XD_NET, A_Net, XN100
    }
}
