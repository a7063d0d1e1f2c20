/*
 * Declares the enumerations shared by the models: channel kinds, video sources and window layouts,
 * transport kinds for meeting control and camera gateway commands, areas, speaker levels, message
 * direction and coding type. Members without explicit values number from zero in declaration
 * order.
 */
using System.Text;

namespace DSP.Models
{
    public enum ChannelType
    {
        Normal = 0,
        USB    = 1,
        Far    = 2,
    }

    #region video

    /// <summary>
    /// With implicit numbering, None is 0 and HDMI_1 through HDMI_4 are 1 to 4, so a source number
    /// can be cast straight to this enum.
    /// </summary>
    public enum VedioSources
    {
        None,
        HDMI_1,
        HDMI_2,
        HDMI_3,
        HDMI_4,
        HDMI_GET
    }

    public enum fixed_windo_t
    {
        Fixed_Window1,
        Fixed_Window2,
        Fixed_Window3,
        Fixed_Window4,
    };

    public enum Video_out_t
    {
        Single_Frame,
        Multi_Frame,
    };

    public enum window_num_t
    {
        One_Window,
        Two_Window,
        Three_Window,
        Four_Window,
    };

    public enum window_mode_t
    {
        WIN_Mode1 = 0,
        WIN_Mode2 = 1,
        WIN_Mode3 = 2,
        WIN_Mode4 = 3,
        WIN_Mode5 = 4,
        WIN_Mode6 = 5,
    }

    #endregion video

    /// <summary>
    /// 会议控制channel 类型
    /// </summary>
    public enum Enum_COMType
    {
        /// <summary>
        /// The same transport names carry different numbers here than in MeetingControlType and
        /// Enum_CAMgate_CmdType (for example, TCP is 5 here but 3 there), so convert between these
        /// enums by name, not by casting.
        /// </summary>
        RS232 = 1,
        RS485 = 3,
        UDP   = 4,
        TCP   = 5
    }

    /// <summary>
    /// 摄像机类型
    /// </summary>
    public enum MeetingControlType
    {
        RS232 = 0,
        ViscaIP = 1,
        UDP = 2,
        TCP = 3
    }

    public enum Enum_CAMgate_CmdType
    {
        RS232      = 0,
        RS485      = 1,
        UDP        = 2,
        TCP        = 3,
    }

    public enum AreaType
    {
        AREA1 = 0,
        AREA2 = 1,
        AREA3 = 2,
        AREA4 = 3,
        AREA5 = 4,
        AREA6 = 5,
        AREA7 = 6,
        AREA8 = 7,
    }

    /// <summary>
    /// 扬声器音量
    /// </summary>
    public enum SpeakerLevel
    {
        High,
        Mid,
        Low,
        None
    }
    
    /// <summary>
    /// 通信类型
    /// </summary>
    public enum TransType
    {
        Request,
        Response
    }

    public enum CodingType
    {
        Hex,
        Ascii,
        AiSpeech
    }
}
