/*
 * Holds the first and last channel index shown on one page.
 */
namespace DSP.Models
{
    /// <summary>
    /// 一页显示的通道范围（起止通道号，从0开始）
    /// </summary>
    public class PageData
    {
        public int StartIndex;
        public int EndIndex;
    }
}
