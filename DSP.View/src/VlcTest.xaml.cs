/*
 * Page code-behind that only loads its XAML and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DSP.View
{
    /// <summary>
    /// VlcTest.xaml 的交互逻辑
    /// </summary>
    public partial class VlcTest : Page
    {
        public VlcTest()
        {
            InitializeComponent();
        }
    }
}
