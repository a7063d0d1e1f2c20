/*
 * Code-behind for the device list item control, whose constructor only loads its XAML layout.
 */
namespace DSP.Upgrade
{
    using DSP.Protocol;
    using SimpleMvvmToolkit;
    using System.Windows.Threading;
    using System.Windows;
    using System.Windows.Controls;
    public partial class us_deviceItem : UserControl
    {
        public us_deviceItem()
        {
            this.InitializeComponent();
        }
    }
}
