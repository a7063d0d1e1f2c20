using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DSP.Theme.Controls
{
    public class CornerButton : Button
    {
        public bool IsPrePressed { get; set; }

        public CornerRadius MCornerRadius { get; set; }

        /// <summary>
        /// 让按钮随录音指示灯一起闪烁。
        /// </summary>
        public void LeftLightAnimation(DependencyProperty property, DoubleAnimation animation)
        {
            BeginAnimation(property, animation);
        }
    }
}
