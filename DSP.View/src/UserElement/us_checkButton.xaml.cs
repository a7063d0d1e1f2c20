/*
 * A check-button element built on DragBaseElement, whose constructor runs only the XAML-generated
 * setup.
 */
using DSP.Theme.Controls;

namespace DSP.View.UserElement
{
    /// <summary>
    /// 选择按钮：显示标题，属性与命令在 UserCheckButton 中（数据上下文）
    /// </summary>
    public partial class us_checkButton : DragBaseElement
    {
        public us_checkButton()
        {
            InitializeComponent();
        }
    }
}
