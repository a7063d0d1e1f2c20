/*
 * Voice input element model tied to a channel and a device, with background and text colours; the
 * constructor creates all four fields, so a new instance has none null.
 */
using DSP.Protocol;
using DSP.Models.json;
using MDevice = DSP.Models.json.Device;


namespace DSP.Models
{
    public class VoiceInput : ElmentBase
    {
        public BackgroundColor backgroundColor;
        public TextColor textColor;
        public ChanInfo chanInfo;
        public MDevice device;

        public VoiceInput()
        {
            this.backgroundColor = new BackgroundColor();
            this.chanInfo        = new ChanInfo();
            this.device          = new MDevice();
            this.textColor       = new TextColor();
        }
    }
}
