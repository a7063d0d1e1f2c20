/*
 * A button element built on DragBaseElement, whose constructor runs only the XAML-generated setup.
 */
using DSP.Theme.Controls;

namespace DSP.View.UserElement
{
    /// <summary>
    /// 按钮：显示标题，属性与命令在 UserButton/UserRoute 中（数据上下文）
    /// </summary>
    public partial class us_button : DragBaseElement
    {
        public us_button()
        {
            InitializeComponent();
        }
    }
}
