/*
 * Code-behind for a DragBaseElement-derived element; its constructor just loads the XAML layout.
 */
using DSP.Theme.Controls;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserElement
{
    /// <summary>
    /// us_editLabel.xaml 的交互逻辑
    /// </summary>
    public partial class us_editLabel : DragBaseElement
    {
        public us_editLabel()
        {
            InitializeComponent();
        }
    }
}
