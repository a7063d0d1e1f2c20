/*
 * Border element model whose constructor creates a BackgroundColor, so backgroundColor starts
 * non-null.
 */
using DSP.Protocol;
using DSP.Models.json;


namespace DSP.Models
{
    public class MBorder : ElmentBase
    {
        public BackgroundColor backgroundColor;

        public MBorder()
        {
            this.backgroundColor = new BackgroundColor();
        }
    }
}
