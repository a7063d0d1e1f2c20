/*
 * A page is its size, a background image and the elements placed on it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DSP.Config;

namespace DSP.User.Models
{
    /// <summary>
    /// 设计器的一页：页面大小、背景和页上的元素，随工程文件一起保存
    /// </summary>
    [Serializable]
    public class UserPage
    {
        public string PageName { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public UserImage UserImageData { get; set; }
        /// <summary>
        /// Initialised so that a new page starts with an empty list rather than null.
        /// </summary>
        public List<ElementInfo> ListElement { get; set; } = new List<ElementInfo>();
    }

    /// <summary>
    /// 页上的一个元素：它的数据（UserLabel、UserChan……）、类型、位置和层次
    /// </summary>
    [Serializable]
    public class ElementInfo
    {
        /// <summary>
        /// This is typed as object. Readers use elementType to decide which class to cast it to.
        /// </summary>
        public object elementData;
        public Enum_ElementType elementType;
        /// <summary>
        /// A WPF Point, so the position is held as double coordinates.
        /// </summary>
        public Point pt;
        public int zIndex;
    }
}
