/*
 * Holds global background settings; the constructor creates globalImage, so a new instance never
 * starts with a null image.
 */
using DSP.Protocol;
using DSP.Models.json;

namespace DSP.Models
{
    public class GlobalConfig
    {
        public bool enableGlobalInfo;
        public int backgroundMode;
        public MImage globalImage;
        public string globalBackground;

        public GlobalConfig()
        {
            this.globalImage = new MImage();
        }
    }
}
