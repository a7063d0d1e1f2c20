/*
 * One entry in a color list: a title, the brush type it sets, and the chosen brush, whose setter
 * notifies on every assignment.
 */
using System.Windows.Media;

namespace DSP.Models
{
    /// <summary>
    /// 属性窗口颜色列表中的一项：要设置的画刷及其当前颜色
    /// </summary>
    public class ColorItem : SimpleMvvmToolkit.ModelBase<ColorItem>
    {
        public string Title { get; set; }
        public Enum_BrushType BrushType { get; set; }

        private Brush selectedColor;
        public Brush SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; NotifyPropertyChanged(m => m.SelectedColor); }
        }
    }
}
