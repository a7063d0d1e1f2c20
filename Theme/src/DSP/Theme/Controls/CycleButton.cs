using System.Windows.Controls;

namespace DSP.Theme.Controls
{
    public class CycleButton : Button
    {
    }
}
