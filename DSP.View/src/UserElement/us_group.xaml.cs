/*
 * Draggable element that carries a public list of other drag elements; the constructor only loads
 * the XAML and leaves the list empty.
 */
using DSP.Models;
using DSP.Theme.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DSP.View.UserElement
{
    public partial class us_group : DragBaseElement
    {
        public List<DragBaseElement> _listEl = new List<DragBaseElement>();

        public us_group()
        {
            InitializeComponent();
        }
    }
}
