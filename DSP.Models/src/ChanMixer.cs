/*
 * One cell of the mix matrix: the gain and delay from one input to one output, plus a display
 * width. Each setter raises PropertyChanged only when the value actually changes, so writing back
 * an equal value causes no notification.
 */
namespace DSP.Models
{
    /// <summary>
    /// 混音矩阵中一个输入到一个输出的增益与延时，MainMixer 监听其改变并写回 InputGain/InputDelay
    /// </summary>
    public class ChanMixer : SimpleMvvmToolkit.ModelBase<ChanMixer>
    {
        public int InputIndex;
        public int OutputIndex;

        private float gain;
        public float Gain
        {
            get { return gain; }
            set { if (gain != value) { gain = value; NotifyPropertyChanged(m => m.Gain); } }
        }

        private float delay;
        public float Delay
        {
            get { return delay; }
            set { if (delay != value) { delay = value; NotifyPropertyChanged(m => m.Delay); } }
        }

        private double width;
        public double Width
        {
            get { return width; }
            set { if (width != value) { width = value; NotifyPropertyChanged(m => m.Width); } }
        }
    }
}
