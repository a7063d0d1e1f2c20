/*
 * Describes one block of meter data by its module, processor type, offset and byte length.
 */
namespace DSP.Models
{
    /// <summary>
    /// 电平数据中的一块：所属DSP模块、类型及在电平数据中的偏移和长度（字节）
    /// </summary>
    public class MeterTypeData
    {
        public int dspIndex;
        public eproc_type ptype;
        public int offset;
        public int length;
    }
}
