/*
 * Code-behind for the meter control; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// us_meter.xaml 的交互逻辑
    /// </summary>
    public partial class us_meter
    {
        public us_meter()
        {
            InitializeComponent();
        }
    }
}
