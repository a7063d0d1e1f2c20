/*
 * Level element model tied to a channel and a device, with background and text colours and a mark
 * alignment; the constructor creates every reference field, so none starts null.
 */
using DSP.Protocol;
using DSP.Models.json;
using MDevice = DSP.Models.json.Device;

namespace DSP.Models
{
    public class MLevel : ElmentBase
    {
        public ChanInfo chanInfo;
        public MDevice device;
        public Enum_MarkAlign markalign;
        public BackgroundColor backgroundColor;
        public TextColor textColor;

        public MLevel()
        {
            // Marks default to right alignment until a caller changes them.
            markalign = Enum_MarkAlign.Right;
            this.chanInfo     = new ChanInfo();
            this.device       = new MDevice();
            this.backgroundColor = new BackgroundColor();
            this.textColor       = new TextColor();
        }
    }
}
