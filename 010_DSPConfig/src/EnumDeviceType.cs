namespace DSP.Config
{
    /// <summary>
    /// Values are explicit wire codes from 0x00 to 0x10; match on the number, not on member order.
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
        TYPE_AI                     = 0x10
    }
}
