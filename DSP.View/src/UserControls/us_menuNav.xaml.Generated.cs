/*
 * Code-behind for the navigation menu control; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using DSP.Config;

namespace DSP.View.UserControls
{
    /// <summary>
    /// us_menuNav.xaml 的交互逻辑
    /// </summary>
    public partial class us_menuNav
    {
        public us_menuNav()
        {
            InitializeComponent();
        }
    }
}
