/*
 * Recorder element model with a background colour, a title and a device; the constructor creates
 * all three, so callers can set their members without null checks.
 */
using DSP.Protocol;
using DSP.Models.json;
using MDevice = DSP.Models.json.Device;


namespace DSP.Models
{
    public class MRecorder : ElmentBase
    {
        public BackgroundColor backgroundColor;
        public TitleElementBase title;
        public MDevice device;

        public MRecorder()
        {
            this.backgroundColor = new BackgroundColor();
            this.title           = new TitleElementBase();
            this.device          = new MDevice(); 
        }
    }
}
