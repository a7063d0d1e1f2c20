/*
 * Code-behind for the limiter preview view; the constructor only loads the XAML-defined layout.
 */
namespace DSP.View.UserControls.Preview
{
    /// <summary>
    /// us_preview_limiter.xaml 的交互逻辑
    /// </summary>
    public partial class us_preview_limiter : Theme.Controls.BaseView
    {
        public us_preview_limiter()
        {
            InitializeComponent();
        }
    }
}
