/*
 * Registers an attached string property that any DependencyObject can carry, read and written
 * through the static getter and setter pair below.
 */
using System.Windows;

namespace DSP.View.UserControls
{
    /// <summary>
    /// 附加在控件上的字符串（如 ChanAutoMixer 的推子所属通道号，"TBD" 表示按设备类型决定）
    /// </summary>
    public class CustomAttchedProperty
    {
        /// <summary>
        /// No metadata is given, so the default value is null and a change runs no callback.
        /// </summary>
        public static readonly DependencyProperty AttachStringProperty = DependencyProperty.RegisterAttached("AttachString", typeof(string), typeof(CustomAttchedProperty));

        public static string GetAttachString(DependencyObject obj)
        {
            return (string)obj.GetValue(AttachStringProperty);
        }

        public static void SetAttachString(DependencyObject obj, string value)
        {
            obj.SetValue(AttachStringProperty, value);
        }
    }
}
