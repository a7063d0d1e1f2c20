/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// us_allMeters.xaml 的交互逻辑
    /// </summary>
    public partial class us_allMeters : UserControl
    {
        public us_allMeters()
        {
            InitializeComponent();
        }
    }
}
