/*
 * Runs pending dispatcher work on the calling UI thread. A Background-priority callback, queued
 * behind higher-priority items, ends the nested frame so that PushFrame returns.
 */
using System.Windows.Threading;

namespace DSP.Common
{
    public class DispatcherHelper
    {
        /// <summary>
        /// 处理当前消息队列中的界面消息（类似 WinForms 的 Application.DoEvents）
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f => { ((DispatcherFrame)f).Continue = false; return null; }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
