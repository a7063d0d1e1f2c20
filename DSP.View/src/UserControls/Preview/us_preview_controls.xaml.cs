/*
 * Plain user control with no code beyond loading its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls.Preview
{
    /// <summary>
    /// us_preview_controls.xaml 的交互逻辑
    /// </summary>
    public partial class us_preview_controls : UserControl
    {
        public us_preview_controls()
        {
            InitializeComponent();
        }
    }
}
