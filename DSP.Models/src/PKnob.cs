/*
 * Panel knob control deriving from PannelControl, adding nothing beyond Name.
 */
namespace DSP.Models
{
    public class PKnob : PannelControl
    {
        public PKnob() : base() { }
        
    }
}
