/*
 * WPF user control code-behind whose only work is loading its XAML layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// testTextbox.xaml 的交互逻辑
    /// </summary>
    public partial class testTextbox : UserControl
    {
        public testTextbox()
        {
            InitializeComponent();
        }
    }
}
