using System.Text;

namespace DSP.Models
{
    public enum ChannelType
    {
        Normal = 0,
        USB    = 1,
        Far    = 2,
    }

    /// <summary>
    /// Names read width x height _ refresh rate. None is 99, outside the contiguous 0–18 block.
    /// </summary>
    public enum Enum_VideoDpi
    {
        DPI_1920x1080_60 = 0,
        DPI_1920x1080_50 = 1,
        DPI_1920x1200_60 = 2,
        DPI_1360x768_60 = 3,
        DPI_1280x720_60 = 4,
        DPI_1024x768_60 = 5,
        DPI_2560x1600_60 = 6,
        DPI_2560x1600_50 = 7,
        DPI_3840x2160_60 = 8,
        DPI_3840x2160_50 = 9,
        DPI_3840x2160_30 = 10,
        DPI_3840x2160_25 = 11,
        DPI_3840x2160_24 = 12,
        DPI_4096x2160_60 = 13,
        DPI_4096x2160_30 = 14,
        DPI_720x480_60 = 15,
        DPI_720x576_50 = 16,
        DPI_2560x1080_60 = 17,
        DPI_2560x1440_60 = 18,
        None = 99,
    }

    #region video

    /// <summary>
    /// None is 0, so HDMI_1 through HDMI_4 have the values 1 through 4.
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
        /// The values skip 2. The same link names carry different numbers in MeetingControlType and
        /// Enum_CAMgate_CmdType, so casting between these enums changes the meaning.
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
        /// <summary>
        /// Here RS485 is 1, while Enum_COMType gives it 3.
        /// </summary>
        RS232      = 0,
        RS485      = 1,
        UDP        = 2,
        TCP        = 3,
    }

    public enum AreaType
    {
        /// <summary>
        /// Zero-based: AREAn has the value n-1.
        /// </summary>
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
