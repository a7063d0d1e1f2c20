/*
 * Numeric codes for this protocol: message categories and commands, DSP parameter selectors for
 * input, crossover, EQ, compressor and feedback, signal and device types, and byte offsets for the
 * two packet headers. Most enums set the first member and let later members count up by one, so
 * inserting or reordering a member changes the value of every member after it.
 */
namespace DSP.Protocol.AES67
{
    public enum RequestType
    {
        /// <summary>
        /// DataUnPacket adds this value to INTER_MSG_START_POS as an index, so it selects byte 4 of
        /// a detect reply.
        /// </summary>
        DEVS_DETECT_REQ = 0x00,
        UNKNOWN_REQ
    }

    public enum AppMsgCategory
    {
        APP_NETLINK_STATUS = 0x01,
        APP_IP = 0x02,
        CLOCK_UP = 0x03
    }

    public enum ResponseType
    {
        DEVS_DETECT_RES = 0x00,
        UNKNOWN_RES
    }

    public enum PublishType
    {
        PUBLISH_CONFIG = 0x01,
        UPDATE_POWER_STATUS,
        SAVE_MICPARAM_RES,
        UPGRADE_ACK
    }

    public enum SignalEnum
    {
        SINE_WAVE = 0x01,
        WHITE_NOISE,
        PINK_NOISE,
        PITCH_VOICE
    }

    public enum ConfigEnum
    {
        RECORD_CONFIG_INIT = 0x00,
        RECORD_CONFIG_GAIN,
        RECORD_CONFIG_ADC_MAPPING,
        RECORD_CONFIG_MIC_MODE,
        INPUT_CONFIG,
        CROSSOVER_CONFIG,
        EQ_CONFIG,
        SPLIT_COMPRESSOR_CONFIG,
        FEEDBACK_CONFIG,
        DSP_STATUS
    }

    public enum FeedbackLevelEnum
    {
        LEVELS = 0x01
    }

    public enum InputEnum
    {
        INPUT_GAIN = 0x01,
        INPUT_MUTE,
        INPUT_SENS,
        INPUT_PHANT,
        INPUT_TYPE,
        INPUT_FREQ,
        INPUT_LEVEL,
        INPUT_NAME,
        INPUT_POL,
        INPUT_STEP,
        INPUT_LINK,
        INPUT_CHANNEL_LEVEL,
        INPUT_MIN,
        INPUT_MAX
    }

    public enum CrossoverEnum
    {
        XOVER_HIGHPASS_BYPASS = 0x01,
        XOVER_HIGHPASS_TYPE,
        XOVER_HIGHPASS_ORDER,
        XOVER_HIGHPASS_FREQ,
        XOVER_HIGHPASS_GAIN,
        /// <summary>
        /// Low-pass codes restart at 0x11, so high-pass selectors run 0x01 to 0x05 and low-pass
        /// 0x11 to 0x15.
        /// </summary>
        XOVER_LOWPASS_BYPASS = 0x11,
        XOVER_LOWPASS_TYPE,
        XOVER_LOWPASS_ORDER,
        XOVER_LOWPASS_FREQ,
        XOVER_LOWPASS_GAIN
    }

    public enum EqEnum
    {
        EQ_BYPASS_ALL = 0x01,
        EQ_BYPASS,
        EQ_FREQ,
        EQ_GAIN,
        EQ_QVALUE,
        EQ_TYPE
    }

    public enum EqCOMPAREEnum
    {
        CMPR_BYPASS = 0x01,
        CMPR_SPLIT_FREQ,
        CMPR_KNEE_TYPE,
        CMPR_THRESHOLD,
        CMPR_RATIO,
        CMPR_ATTACKTIME,
        CMPR_RELEASETIME,
        CMPR_GAIN
    }

    public enum FeedbackEnum
    {
        FB_BYPASS = 0x01,
        FB_FLT_FREQ,
        FB_FLT_GAIN,
        FB_FLT_Q,
        FB_FLT_TYPE,
        FB_STEP,
        FB_CLEAR,
        FB_PANIC,
        FB_FLT_DEPTH,
        FB_THRS
    }

    public enum CrossoverTypeEnum
    {
        BESSEL = 0x01,
        BUTTERWORTH = 0x02,
        LINKWITZ_RILEY = 0x03
    }

    public enum HighLowEnum
    {
        LOW_PASS = 0x00,
        HIGH_PASS
    }

    public enum CommandType
    {
        SET_CONFIG = 0x01,
        SET_DEV_NAME,
        SET_CHANNEL_NAME,
        PING,
        CONNECT,
        DISCONNECT,
        HEART_BEAT,
        UPGRADE,
        SAVE_CONFIG,
        SET_GROUP,
        IP_ADDR,
        FW_VERSION_UPDATE,
        GET_CONFIG,
        GET_PRESET_NAME,
        SET_PRESET_NAME,
        PRESET_RESET,
        SET_PRESET_MOUDLE,
    }

    public enum Category
    {
        /// <summary>
        /// Later members count on from 0x10, giving DEBUG_CATEGORY 0x11 and UNKNOWN_CATEGORY 0x12.
        /// </summary>
        GENERAL_CATEGORY = 0x10,
        DEBUG_CATEGORY,
        UNKNOWN_CATEGORY
    }

    public enum MessageDirection
    {
        REQ_DIR = 0x00,
        RES_DIR
    }

    /// <summary>
    /// Offsets within a 0xF4 frame. MSGPROPERTY_POS is 1 and the property word takes two bytes,
    /// which is why MSGLEN_POS is set to 3 explicitly.
    /// </summary>
    public enum HeaderPos
    {
        HEADER_POS = 0x00,
        MSGPROPERTY_POS,
        MSGLEN_POS = 0x03,
        CHECKSUM_POS = 0x04,
        MSG_START_POS = 5,
    }

    /// <summary>
    /// Offsets within a 0x6F detect reply: the checksum at 3 is the byte DevsDetectCheckSum skips,
    /// and data starts at 4.
    /// </summary>
    public enum InterMsgPos
    {
        INTER_HEADER_POS = 0x00,
        INTER_MSGPROPERTY_POS,
        INTER_MSGLEN_POS = 0x02,
        INTER_CHECKSUM_POS = 0x03,
        INTER_MSG_START_POS = 4
    }

    public enum InterDirection
    {
        INTER_REQ_DIR = 0x00,
        INTER_RES_DIR
    }

    public enum ConmonDevType
    {
        UNKNOWN = 0x00,
        POE60 = 0x01,
        POE120 = 0x02,
        NMC101D = 0x03
    }
}
