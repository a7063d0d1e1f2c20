using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DSP.Theme.Controls
{
    public class CornerToogleButton : ToggleButton
    {
        public bool IsActived { get; set; }

        public bool IsHighlight { get; set; }

        public bool IsPrePressed { get; set; }

        public bool IsNextPressed { get; set; }

        public Brush CheckedForeground { get; set; }
    }
}
