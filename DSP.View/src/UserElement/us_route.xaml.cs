/*
 * A plain UserControl rather than a drag element; its constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DSP.Models;

namespace DSP.View.UserElement
{
    public partial class us_route : UserControl
    {
        public us_route()
        {
            InitializeComponent();
        }
    }
}
