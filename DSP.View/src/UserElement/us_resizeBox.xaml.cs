/*
 * Code-behind for a draggable element; its constructor only loads the XAML layout.
 */
using DSP.Theme.Controls;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DSP.View.UserElement
{
    public partial class us_resizeBox : DragBaseElement
    {
        public us_resizeBox()
        {
            InitializeComponent();
        }
    }
}
