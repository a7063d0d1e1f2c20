/*
 * Code-behind for the device item control; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// us_deviceItem.xaml 的交互逻辑
    /// </summary>
    public partial class us_deviceItem : UserControl
    {
        public us_deviceItem()
        {
            InitializeComponent();
        }

    }
}
