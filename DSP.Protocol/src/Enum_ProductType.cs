/*
 * Shared enums naming product, device core, data-message and list-operation kinds.
 */
namespace DSP.Protocol
{
    public enum MicSpeakStatus
    {
        None = 0,
        Small = 1,
        Medium = 2,
        Big = 3,
    }

    public enum PoEDataType
    {
        TEMP = 0x01,
        LEVEL,
        PRESET,
        PRESET_SAVE_OK
    }

    /// <summary>
    /// Decimal forms of property words compared with a frame's bytes 1 and 2; 36865 is 0x9001, high
    /// byte 0x90, low byte 0x01.
    /// </summary>
    public enum NMCDataType
    {
        LEVEL = 35073,
        PRESET = 36865,
        Power = 36866,
        PRESET_SAVE_OK = 36867,
        MSG_SYNC = 36870,
        UPDATE_PRESET_NAME = 36871,
        PRESET_RELOAD = 36872,
    }

    public enum Enum_ProductType
    {
        pro_none = 0,
        pro_uma = 1,			//UMA
        pro_ncp_oled = 2,		//NCP_OLED
        pro_ncp_8k = 3,		//NCP_8K
        pro_uma44d = 4,		//UMA44D
        pro_uma64d = 5,		//UMA64D
        pro_uma32d = 6,		//UMA32D
        pro_lp = 7,			//LP
        pro_ben = 8,			//BEN
        pro_pcm16 = 9,
        pro_poe = 10
    }

    /// <summary>
    /// DataUnPacket sends New for a detect reply and Update for a 0x900C frame.
    /// </summary>
    public enum CommonOperate
    {
        New,
        Delete,
        Update,
    }

    /// <summary>
    /// 设备类型
    /// </summary>
    public enum DeviceCoreType
    {
        Dante,
        Digisyn,
        Virtual
    }
}
