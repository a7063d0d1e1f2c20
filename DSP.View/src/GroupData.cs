/*
 * Plain data holders: GroupData pairs an ID and a type tag with untyped content, and
 * CopyDragBaseElementInfo keeps a drag element together with its Z index and a point.
 */
using DSP.Theme.Controls;
using System;
using System.Windows;

namespace DSP.View
{
    public class GroupData
    {
        public Guid ID;
        public Enum_GroupDataType GroupDataType;
        /// <summary>
        /// Typed as object, so readers must cast it to whatever type was stored.
        /// </summary>
        public object Content;
    }

    /// <summary>
    /// 组数据的类型（没有调用方读取或设置其成员）
    /// </summary>
    public enum Enum_GroupDataType
    {
    }

    public class CopyDragBaseElementInfo
    {
        private Int32 _ZIndex;
        private Point _PT;
        private DragBaseElement _el;

        public int ZIndex { get => _ZIndex; set => _ZIndex = value; }
        public Point PT { get => _PT; set => _PT = value; }
        public DragBaseElement el { get => _el; set => _el = value; }
    }
}
