/*
 * Carries drag-and-drop data; the designer's toolbar handlers set only editElementType.
 */
using DSP.Config;

namespace DSP.View
{
    /// <summary>
    /// 设计器拖放到画布上的数据：元素类型及随带的对象（如面板、设备）
    /// </summary>
    public class DropData
    {
        public Enum_ElementType editElementType;
        public object data;
    }
}
