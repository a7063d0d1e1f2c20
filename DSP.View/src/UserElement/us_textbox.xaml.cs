using DSP.Theme.Controls;

namespace DSP.View.UserElement
{
    public partial class us_textbox : DragBaseElement
    {
        /// <summary>
        /// Text widget; dragging comes from the base element.
        /// </summary>
        public us_textbox()
        {
            InitializeComponent();
        }
    }
}
