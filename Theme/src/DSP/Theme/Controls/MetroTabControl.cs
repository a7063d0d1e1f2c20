namespace DSP.Theme.Controls
{
    public class MetroTabControl : BaseMetroTabControl
    {
    }
}
