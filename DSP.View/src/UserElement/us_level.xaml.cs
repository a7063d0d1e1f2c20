/*
 * Code-behind for a draggable element; its constructor only loads the XAML.
 */
using DSP.Theme.Controls;

namespace DSP.View.UserElement
{
    public partial class us_level : DragBaseElement
    {
        public us_level()
        {
            InitializeComponent();
        }
    }
}
