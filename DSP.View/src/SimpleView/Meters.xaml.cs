/*
 * Code-behind for a user control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// Meters.xaml 的交互逻辑
    /// </summary>
    public partial class Meters : UserControl
    {
        public Meters()
        {
            InitializeComponent();
        }
    }
}
