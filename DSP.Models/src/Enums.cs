/*
 * Defines enumerations for the DSP model: processing module types, feedback and noise-suppression
 * modes, serial, network and camera settings, editing operations, and playback and recording
 * options. It also defines INotifyValue, the contract for observable, clonable parameter values
 * with limits. Most enums use implicit values counted from 0, so a member's position is its
 * number. Where values are explicit, as with message codes and slope levels, the numbers
 * themselves carry meaning.
 */
namespace DSP.Models
{
    /// <summary>
    /// Processing module type
    /// </summary>
    public enum eproc_type
    {
        /// <summary>
        /// PROC_NULL is 0, which is also the default value of any uninitialized eproc_type field.
        /// </summary>
        PROC_NULL     = 0,
        PROC_INPUT    = 1,
        PROC_METER    = 2,
        PROC_EQ       = 3,
        PROC_EXPANDER = 4,
        PROC_COMPRESS = 5,
        PROC_LIMIT    = 6,
        PROC_MIXER    = 7,
        PROC_DELAY    = 8,
        PROC_CROSSOVER= 9,
        PROC_OUTPUT   = 10,
        PROC_GAIN     = 11,  
        PROC_FEEDBACK	= 12,
        PROC_AUTOMIXER = 13,
        PROC_AGC	= 14,
        PROC_AEC	= 15,
        PROC_ANS	= 16,
        //以下是补充的
        //内部资源处理类型
        PROC_SYSCTL = 17,
        PROC_SHELF	= 18,
        PROC_SELECTOR=19,
        PROC_GATING_AUTOMIXER=20,
        PROC_CONTINUNOUS_SPL =21,
        PROC_GATING = 22,
        PROC_DUCKER = 23,
        PROC_REVERB = 24,
        PROC_ECHO = 25,
        PROC_GEQ = 26,
        /// <summary>
        /// PROC_FIR is 27. After PROC_FSAFC = 28, the unnumbered PROC_COUNT takes 29, so every
        /// defined module type lies below PROC_COUNT.
        /// </summary>
        PROC_FIR = 27,
        //新添加宏模块AFC
        PROC_FSAFC = 28,
        //非以上type则错误
        PROC_COUNT


    }

    /// <summary>
    /// The explicit values 0 to 3 pair a content kind (music or voice) with a size.
    /// </summary>
    public enum AFCMode
    {
        MUSIC_BIG = 0,
        MUSIC_SMALL = 1,
        VOICE_BIG = 2,
        VOICE_SMALL = 3,
    }

    public enum AFCType
    {
        AUTO = 0,
        MANU = 1,
    }

    /// <summary>
    /// The values are implicit, from ANALOG = 0 to NETB = 5, so inserting a member would renumber
    /// every member after it.
    /// </summary>
    public enum Enum_NType
    {
        ANALOG,
        SINWAVE,
        WHITENOISE,
        PINKNOISE,
        NETA,	//Used as network input a. If it is a network output, it is the network output mode.
        NETB,	//Used as network input b
    }

    /// <summary>
    /// Codes come in pairs: each request is even and its response is the next odd value, for
    /// example 0x86 and 0x87.
    /// </summary>
    public enum Enum_Camera_CMDType
    {
        MSG_CTR_CAM_REQ = 0x86,		//控制摄像头请求
        MSG_CTR_CAM_RES = 0x87,		//控制摄像头响应

        MSG_GET_CAM_CONFIG_REQ = 0x88,	//获取摄像头配置请求
        MSG_GET_CAM_CONFIG_RES = 0x89,	//获取摄像头配置响应

        MSG_SAVE_CAM_CONFIG_REQ = 0x8A,	//保存摄像头配置请求
        MSG_SAVE_CAM_CONFIG_RES = 0x8B,	//保存摄像头配置响应
    }

    public enum Enum_OperateType
    {
        POSITION,
        NEW_REMOVE,
        BACKGROUND,
        PROPERTY
    }

    public enum Enum_NewRemoveType
    {
        NEW,
        REMOVE,
    }

    public enum Enum_BrushType
    {
        BACKGROUND,	//背景笔刷
        FOREGROUND,	//前端笔刷
        BORDERBRUSH,	//边框笔刷
        CHECKEDFOREGROUND,	//选中时的前端笔刷
    }

    /// <summary>
    /// Values are ordinals, not bit depths: PCM16 = 0, PCM24 = 1, PCM32 = 2.
    /// </summary>
    public enum Enum_PCM
    {
        PCM16,
        PCM24,
        PCM32,
    }

    /// <summary>
    /// Values are ordinals, not rates: SR441 = 0 through SR96 = 3.
    /// </summary>
    public enum Enum_DanteSRate
    {
        SR441,
        SR48,
        SR882,
        SR96,
    }

    /// <summary>
    /// PTZ_PRO_COUNT is 4, the number of protocol members declared before it.
    /// </summary>
    public enum Enum_PtzProtocolType
    {
        PELCO_D,
        PELCO_P,
        VISCA,
        CUSTOM,		// Custom protocol command
        PTZ_PRO_COUNT,
    }

    //没有实际的UI对应
    //串口
    public enum Enum_BaudRate
    {
        /// <summary>
        /// Members are indices, not rates. For example, BAUDRATE_9600 has value 5, not 9600.
        /// </summary>
        BAUDRATE_300,
        BAUDRATE_600,
        BAUDRATE_1200,
        BAUDRATE_2400,
        BAUDRATE_4800,
        BAUDRATE_9600,
        BAUDRATE_11400,
        BAUDRATE_19200,
        BAUDRATE_38400,
        BAUDRATE_56000,
        BAUDRATE_57600,
        BAUDRATE_115200,
        BAUDRATE_128000,
        BAUDRATE_256000,
    }

    //串口
    public enum Enum_DataBit
    {
        DATABIT_8,
        DATABIT_9,
    }

    //串口
    public enum Enum_StopBit
    {
        /// <summary>
        /// Stop-bit choices are ordinals from 0 to 3.
        /// </summary>
        STOPBIT_ZORO_HALF,
        STOPBIT_ONE,
        STOPBIT_ONE_HALF,
        STOPBIT_TWO,
    }

    //串口
    public enum Enum_CheckBit
    {
        CHECKBIT_NONE,
        CHECKBIT_EVEN,
        CHECKBIT_ODD,
    }

    public enum Enum_CanConnectType
    {
        UDP,
        SERIALPORT,
        UDPANDSERAILPORT,
    }

    public enum EnumPlayMode
    {
        DEFAULT,	// 无播放
        SINGAL,		// 单曲播放
        LOOP,		// 循环
    }

    /// <summary>
    /// Each value equals the number in its name, in multiples of 6 from 6 to 48, so casting to int
    /// yields that number directly.
    /// </summary>
    public enum LevelType
    {
        SIX = 6,
        TWELVE = 12,
        EIGHTEEN = 18,
        TWENTY_FOUR = 24,
        THIRTY = 30,
        THIRTY_SIX = 36,
        FORTY_TWO = 42,
        FORTY_EIGHT = 48,
    }

    /// <summary>
    /// Keeps only the multiples of 12 from LevelType, with the same numeric values.
    /// </summary>
    public enum LevelTypeLinkWitz
    {
        TWELVE = 12,
        TWENTY_FOUR = 24,
        THIRTY_SIX = 36,
        FORTY_EIGHT = 48,
    }
    /// <summary>
    /// Combines changed and changing notifications with cloning. Max and Min are typed as object,
    /// so any value type can serve as a limit. OldValue is read-only.
    /// </summary>
    public interface INotifyValue : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging, System.ICloneable
    {
        object Value { get; set; }
        object NewValue { get; set; }
        object OldValue { get; }
        object Max { get; set; }
        object Min { get; set; }

        bool IsSetp { get; set; }
    }

    public enum CompileFiledType
    {
        Simple, Collection
    }

    /// <summary>
    /// None is the last member (4), not the default. An uninitialized SyncType is SimpleObj (0).
    /// </summary>
    public enum SyncType
    {
        SimpleObj,
        ComplexObj,
        SimpleCollection,
        ComplexCollection,
        None
    }

    /// <summary>
    /// 降噪模式
    /// </summary>
    public enum ANSMode
    {
        /// <summary>
        /// 轻柔型
        /// </summary>
        Mild = 0,
        /// <summary>
        /// 中等
        /// </summary>
        Medium = 1,
        /// <summary>
        /// 专注
        /// </summary>
        Aggressive = 2,
        /// <summary>
        /// 极大型
        /// </summary>
        Max = 3,
        /// <summary>
        /// 关闭
        /// </summary>
        Off = 4
    }

    /// <summary>
    /// AIANS模式对应的噪声等级
    /// </summary>
    public enum AIANSMode
    {
        /// <summary>
        /// Each value is one less than the level number in its name, for example Level_1 = 0.
        /// </summary>
        Level_1 = 0,
        Level_2 = 1,
        Level_3 = 2,
        Level_4 = 3,
        Level_5 = 4,
        Level_6 = 5,
        Level_7 = 6,
        Level_8 = 7,
        Level_9 = 8
    }

    /// <summary>
    /// Deep NLP模式对应的噪声等级
    /// </summary>
    public enum NLPLevel
    {
        NlpConservative = 0,
        NlpModerate = 1,
        NlpAggressive = 2
    }

    public enum EnumGEQType
    {		
        /// <summary>
        /// Starts at NARROW = 1, so NORMAL = 2 and WIDE = 3, and the default 0 is not a named
        /// member.
        /// </summary>
        NARROW = 1,
        NORMAL,
        WIDE,
    }

    /// <summary>
    /// Fir 滤波器类型
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// 贝塞尔滤波器
        /// </summary>
        BESSEL,
        /// <summary>
        /// 巴特沃斯滤波器
        /// </summary>
        BUTTERWORTH,
        /// <summary>
        /// 林奇威兹滤波器
        /// </summary>
        LINKWITZ_RILEY
    }

    /// <summary>
    /// 播放/录音的音轨类型
    /// </summary>
    public enum Enum_TrackType
    {
        /// <summary>
        /// Ordinals 0 to 2 select left mono, right mono or normal stereo.
        /// </summary>
        MONOLFET,
        MONORIGHT,
        STEREO_NORMAL
    }
}
