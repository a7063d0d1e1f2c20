/*
 * Bindable channel models for preview and channel-selection views. Each property setter stores the
 * value and raises a change event only when it differs, while DevIP and DeviceType are plain
 * fields that raise none. The input model adds nothing to the output model, and the selector model
 * adds a name and a selection state.
 */
using DSP.Config;

namespace DSP.Models
{
    /// <summary>
    /// 输出通道
    /// </summary>
    public class OutputParamPreviewModel : SimpleMvvmToolkit.ModelBase<OutputParamPreviewModel>
    {
        public System.Net.IPAddress DevIP;
        public EnumDeviceType DeviceType;
        private int chanIndex;
        public int ChanIndex
        {
            get { return chanIndex; }
            set { if (chanIndex != value) { chanIndex = value; NotifyPropertyChanged(m => m.ChanIndex); } }
        }
        private int width;
        public int Width
        {
            get { return width; }
            set { if (width != value) { width = value; NotifyPropertyChanged(m => m.Width); } }
        }
        /// <summary>
        /// Starts as Visible, so a new channel is shown until something hides it.
        /// </summary>
        private System.Windows.Visibility visible = System.Windows.Visibility.Visible;
        public System.Windows.Visibility Visible
        {
            get { return visible; }
            set { if (visible != value) { visible = value; NotifyPropertyChanged(m => m.Visible); } }
        }
    }

    /// <summary>
    /// 输入通道
    /// </summary>
    public class InputParamPreviewModel : OutputParamPreviewModel
    {
    }

    /// <summary>
    /// 通道选择条中的一个通道
    /// </summary>
    public class ChanelsModel : OutputParamPreviewModel
    {
        private string chanName;
        public string ChanName
        {
            get { return chanName; }
            // Notifies by string name rather than by the expression form used in the base class.
            set { if (chanName != value) { chanName = value; NotifyPropertyChanged("ChanName"); } }
        }
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { if (isSelected != value) { isSelected = value; NotifyPropertyChanged("IsSelected"); } }
        }
    }
}
