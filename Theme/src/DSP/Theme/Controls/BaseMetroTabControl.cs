/*
 * Provides a tab control whose tabs can be closed: CloseItem removes a tab and then reports it to
 * listeners through TabItemClosingEvent.
 */
using System;
using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 可关闭页签的 TabControl：TabItemExt 的关闭按钮把页签移出后触发 TabItemClosingEvent。
    /// </summary>
    public class BaseMetroTabControl : TabControl
    {
        public event EventHandler<TabItemClosingEventArgs> TabItemClosingEvent;

        internal void CloseItem(TabItem item)
        {
            Items.Remove(item);
            // The event is raised after removal, so a handler finds the tab already gone from
            // Items.
            TabItemClosingEvent?.Invoke(this, new TabItemClosingEventArgs(item));
        }

        public class TabItemClosingEventArgs : EventArgs
        {
            public TabItemClosingEventArgs(TabItem closingTabItem)
            {
                ClosingTabItem = closingTabItem;
            }

            public TabItem ClosingTabItem { get; }
        }
    }
}
