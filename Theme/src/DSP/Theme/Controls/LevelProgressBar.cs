/*
 * A MeterBar subtype that adds nothing and draws exactly as MeterBar.
 */
namespace DSP.Theme.Controls
{
    public class LevelProgressBar : MeterBar
    {
    }
}
