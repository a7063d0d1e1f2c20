/*
 * Helpers for walking the element tree: upward to the nearest ancestor of a type, taking the
 * logical parent first, and downward through the visual tree to a descendant found by type and
 * name.
 */
using System.Windows;
using System.Windows.Media;

namespace DSP.Theme.Controls
{
    public static class TreeHelper
    {
        /// <summary>
        /// 先取逻辑父元素，没有时取可视父元素。
        /// </summary>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
                return null;
            DependencyObject parent = LogicalTreeHelper.GetParent(child);
            // Template parts have no logical parent, so the visual parent is the fallback; an
            // object that is not a Visual gets null instead.
            return parent ?? (child is Visual ? VisualTreeHelper.GetParent(child) : null);
        }

        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParentObject(child);
            // The search starts at the parent, so the child itself is never returned even if it is
            // a T; reaching the root gives null.
            while (parent != null && !(parent is T))
                parent = GetParentObject(parent);
            return parent as T;
        }

        /// <summary>
        /// 在可视树里深度优先找类型为 T、名字为 name 的子元素；name 为空时返回第一个 T。
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            // Each child is tested before its own subtree, and its subtree is searched before the
            // next sibling, so the first match in preorder wins.
            for (int i = 0; parent != null && i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && (string.IsNullOrEmpty(name) || (child as FrameworkElement)?.Name == name))
                    return found;
                T result = FindChild<T>(child, name);
                if (result != null)
                    return result;
            }
            return null;
        }
    }
}
