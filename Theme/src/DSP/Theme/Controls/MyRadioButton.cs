/*
 * Radio button that registers an IsSwitchOn dependency property without a CLR wrapper and adds
 * three plain properties, which, not being dependency properties, cannot be binding targets.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    public class MyRadioButton : RadioButton
    {
        /// <summary>
        /// 菜单项所对应模块的开关状态（绑定到模块的 IsOn）。
        /// </summary>
        public static readonly DependencyProperty IsSwitchOnProperty = DependencyProperty.Register("IsSwitchOn", typeof(bool), typeof(MyRadioButton));

        public bool IsPrePressed { get; set; }

        public bool IsNextPressed { get; set; }

        public Visibility IsSwitchOnVisibility { get; set; }
    }
}
