namespace DSP.Models
{
    public enum EnumButtonState
    {
        CLICKED,
        CHECKED,
        UNCHECKED
    }

    /// <summary>
    /// 命令类型
    /// </summary>
    public enum EnumCMDType
    {
        MUTE,  //静音
        PHANT, //幻像
        PHASE  //相位
    }

    public enum Enum_CMDType
    {
        UDP,
        RS232,
        RS485
    }

    /// <summary>
    /// 字符编码类型
    /// </summary>
    public enum EnumCode
    {
        /// <summary>
        /// Numbering starts at 1, so ASCII is 2 and the default value 0 is not a named member.
        /// </summary>
        HEX = 1,
        ASCII
    }

    /// <summary>
    /// 通道输入类型
    /// </summary>
    public enum EnumInputType
    {
        /// <summary>
        /// Numbering starts at 1: INPUT is 2, OUTPUT is 3, MATRIX is 4, and 0 is unnamed.
        /// </summary>
        SYSTEM = 1,
        INPUT,
        OUTPUT,
        MATRIX
    }

    /// <summary>
    /// 通讯方式
    /// </summary>
    public enum EnumProtocolType
    {
        /// <summary>
        /// Numbering starts at 1, so RS232 is 2, RS485 is 3, and 0 is unnamed.
        /// </summary>
        UDP = 1,
        RS232,
        RS485
    }


    /// <summary>
    /// 标示设备类型的枚举
    /// </summary>
    public enum Enum_DeviceIdom
    {
        /// <summary>
        /// Each value is set explicitly, so reordering the members keeps their numbers.
        /// </summary>
        Phone = 0,
        Tablet = 1,
        Desktop = 2,
        TV = 3,
        Watch = 4,
        Unknown = 5
    }

    /// <summary>
    /// 设备框架
    /// </summary>
    public enum Enum_DevicePlatform
    {
        /// <summary>
        /// Android平台
        /// </summary>
        Android = 0,

        /// <summary>
        /// iOS
        /// </summary>
        iOS = 1,

        /// <summary>
        /// WindowsPhone
        /// </summary>
        WindowsPhone = 2,

        /// <summary>
        /// Win32
        /// </summary>
        Windows = 3,

        /// <summary>
        /// Win32 tablet
        /// </summary>
        WindowsTablet = 4,

        /// <summary>
        /// Windows 10 Team
        /// </summary>
        SurfaceHub = 5,

        /// <summary>
        /// Xbox
        /// </summary>
        Xbox,

        /// <summary>
        /// IoT
        /// </summary>
        IoT,

        /// <summary>
        /// 未知的
        /// </summary>
        Unknown,

        /// <summary>
        /// tvOS
        /// </summary>
        tvOS,

        /// <summary>
        /// watchOS
        /// </summary>
        watchOS,

        /// <summary>
        /// macOS
        /// </summary>
        macOS,

        /// <summary>
        /// Tizen
        /// </summary>
        Tizen
    }
}
