/*
 * Code-behind for the online template item control; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// us_onlineTemplateItem.xaml 的交互逻辑
    /// </summary>
    public partial class us_onlineTemplateItem : UserControl
    {
        public us_onlineTemplateItem()
        {
            InitializeComponent();
        }
    }
}
