/*
 * Code-behind for a user element whose constructor just loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserElement
{
    /// <summary>
    /// us_image.xaml 的交互逻辑
    /// </summary>
    public partial class us_image
    {
        public us_image()
        {
            InitializeComponent();
        }
    }
}
