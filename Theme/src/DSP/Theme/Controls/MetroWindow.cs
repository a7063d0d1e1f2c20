/*
 * Serves as a window base that carries two direct routed events for horizontal scrolling of the
 * channel strips. A strip calls OnInputChanelsMoved or OnOutputChanelsMoved with its scroll
 * distance and itself. The window raises the matching event with a ChanelsMovedRoutedEventArgs
 * that carries both values, and each handler reads xDistance and senderObj from it.
 */
using System.Windows;

namespace DSP.Theme.Controls
{
    /// <summary>
    /// 主窗口基类：输入、输出通道条横向滚动时，通过它把滚动距离转发给其它通道条。
    /// </summary>
    public class MetroWindow : Window
    {
        /// <summary>
        /// Direct routing means only handlers added on the window that raises the event are called;
        /// the event does not travel up or down the element tree.
        /// </summary>
        public static readonly RoutedEvent InputChanelsMovedEvent = EventManager.RegisterRoutedEvent("InputChanelsMoved", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MetroWindow));
        public static readonly RoutedEvent OutputChanelsMovedEvent = EventManager.RegisterRoutedEvent("OutputChanelsMoved", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MetroWindow));

        /// <summary>
        /// The add and remove accessors store handlers in the window's routed-event handler store
        /// rather than in a delegate field, which lets XAML and AddHandler attach them.
        /// </summary>
        public event RoutedEventHandler InputChanelsMoved
        {
            add { AddHandler(InputChanelsMovedEvent, value); }
            remove { RemoveHandler(InputChanelsMovedEvent, value); }
        }

        public event RoutedEventHandler OutputChanelsMoved
        {
            add { AddHandler(OutputChanelsMovedEvent, value); }
            remove { RemoveHandler(OutputChanelsMovedEvent, value); }
        }

        public void OnInputChanelsMoved(double xDistance, object sender)
        {
            // The event is raised on this window itself, and the distance and sender are passed
            // through unchanged for the handlers to use.
            RaiseEvent(new ChanelsMovedRoutedEventArgs(InputChanelsMovedEvent, xDistance, sender));
        }

        public void OnOutputChanelsMoved(double xDistance, object sender)
        {
            RaiseEvent(new ChanelsMovedRoutedEventArgs(OutputChanelsMovedEvent, xDistance, sender));
        }

        /// <summary>
        /// senderObj 是发起滚动的通道条，接收方据此跳过自己。
        /// </summary>
        public class ChanelsMovedRoutedEventArgs : RoutedEventArgs
        {
            public double xDistance;
            public object senderObj;

            /// <summary>
            /// Passing the routed event to the base sets RoutedEvent, which tells RaiseEvent which
            /// of the two events to route.
            /// </summary>
            public ChanelsMovedRoutedEventArgs(RoutedEvent routedEvent, double xDistance, object senderObj) : base(routedEvent)
            {
                this.xDistance = xDistance;
                this.senderObj = senderObj;
            }
        }
    }
}
