/*
 * WPF user control code-behind that loads its XAML layout and defines a button click handler.
 */
using System.Windows;
using System.Windows.Controls;


namespace DSP.View.UserControls
{
    /// <summary>
    /// TestBtn.xaml 的交互逻辑
    /// </summary>
    public partial class TestBtn : UserControl
    {
        public TestBtn()
        {
            // Builds the markup's elements, so it must run before any of them are used.
            InitializeComponent();
        }
       
        private void CertifiedTrustServerButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
