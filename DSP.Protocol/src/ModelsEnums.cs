// 这两个枚举属于DSP.Models，但主题库(DSP.Theme/JALRENOR.Theme，位于Models之下)也用到，故放在此程序集中
namespace DSP.Models
{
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

    public enum Enum_MarkAlign
    {
        /// <summary>
        /// None is 0, so a field that is never set has the value None.
        /// </summary>
        None = 0,
        Left,
        Right
    }
}
