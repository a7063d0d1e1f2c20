/*
 * Slider element model tied to a channel and a device, with background and text colours and a
 * slider content object; the constructor creates all five fields, so none starts null.
 */
using DSP.Protocol;
using DSP.Models.json;
using MDevice = DSP.Models.json.Device;

namespace DSP.Models
{ 
    public class MSlider : ElmentBase
    {
        public SliderContent slider;
        public BackgroundColor backgroundColor;
        public TextColor textColor;
        public ChanInfo chanInfo;
        public MDevice device;

        public MSlider()
        {
            // SliderContent declares no members, so this object carries no data of its own.
            this.slider  = new SliderContent();
            this.backgroundColor = new BackgroundColor();
            this.chanInfo        = new ChanInfo();
            this.device          = new MDevice();
            this.textColor       = new TextColor();
        }
    }

    /// <summary>
    /// 滑块元素的内容（布局文件中的 slider 节点）
    /// </summary>
    public class SliderContent
    {
    }
}
