/*
 * Adds no members to LED, so only its type differs.
 */
namespace DSP.Theme.Controls
{
    public class SignalLED : LED
    {
    }
}
