/*
 * Holds the global voice-tracking settings and a table of per-microphone MicTrack entries, and
 * converts them to and from a tag_camtrack struct. FillAudioStruct packs the global fields, then
 * each entry's mic_set in key order 0 to 63. FillParam does the reverse, handing each mic_setting
 * element to the MicTrack with the same key. Every setter raises PropertyChanged under its own
 * property name.
 */
using System.ComponentModel;
using SimpleMvvmToolkit;
using DSP.Protocol;
using static DSP.Protocol.DataStructs_VoiceTrack;

namespace DSP.Models
{
    public class VoiceTrack : INotifyPropertyChanged
    {
        private float threshold;
        private bool isEnabled;
        private int defaultMic;
        private int reacTime;
        private int rebackTime;
        private int interval;
        private int sendCount;

        /// <summary>
        /// Keys are the slot numbers 0 to 63, created once in the constructor and also passed as
        /// each MicTrack's MicNo. FillAudioStruct needs all 64 keys to be present.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, MicTrack> DicMicTrack = new System.Collections.Generic.Dictionary<int, MicTrack>();
        public VoiceTrack()
        {
            //摄像机最多能设置64个mic
            for (int i = 0; i < 64; i++)
            {
                MicTrack mic = new MicTrack(i);
                DicMicTrack.Add(i, mic);
            }
        }
        private void initData()
        {
            Threshold = -72;
            Interval = 200;
        }
        /// <summary>
        /// 语音跟踪阀值
        /// </summary>
        public float Threshold
        {
            get { return threshold; }
            set
            {
                threshold = value;
                NotifyPropertyChanged("Threshold");
            }
        }
        /// <summary>
        /// 总打开摄像机位置
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                NotifyPropertyChanged("IsEnabled");
            }
        }
        /// <summary>
        /// 默认MIC编号
        /// </summary>
        public int DefaultMic
        {
            get { return defaultMic; }
            set
            {
                defaultMic = value;
                NotifyPropertyChanged("DefaultMic");
            }
        }
        /// <summary>
        /// 响应时间（秒）
        /// </summary>
        public int ReacTime
        {
            get { return reacTime; }
            set
            {
                reacTime = value;
                NotifyPropertyChanged("ReacTime");
            }
        }
        /// <summary>
        /// 延迟回默认MIC时间
        /// </summary>
        public int RebackTime
        {
            get { return rebackTime; }
            set
            {
                rebackTime = value;
                NotifyPropertyChanged("RebackTime");
            }
        }
        /// <summary>
        /// 发送时间间隔(ms)
        /// </summary>
        public int Interval
        {
            get { return interval; }
            set
            {
                interval = value;
                NotifyPropertyChanged("Interval");
            }
        }
        /// <summary>
        /// 发送次数
        /// </summary>
        public int SendCount
        {
            get { return sendCount; }
            set
            {
                sendCount = value;
                NotifyPropertyChanged("SendCount");
            }
        }
        /// <summary>
        /// 属性变更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性变更通知
        /// </summary>
        /// <param name="propertyName"></param>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 填充主结构体参数
        /// </summary>
        /// <returns></returns>
        public object FillAudioStruct()
        {
            var camct = new tag_camtrack(0);
            // RebackTime, DefaultMic, ReacTime and SendCount are narrowed to bytes and Interval to
            // a ushort with unchecked casts, so larger values wrap.
            camct.back_time = (byte)RebackTime;
            camct.def_mic = (byte)DefaultMic;
            camct.response_time = (byte)ReacTime;
            camct.retry_num = (byte)SendCount;
            camct.retry_time = (ushort)Interval;
            camct.track_enable = (byte)(IsEnabled?1:0);
            // Threshold is sent as a short in hundredths, so -72 becomes -7200. The float-to-short
            // cast drops any fraction finer than a hundredth.
            camct.threshold = (short)(Threshold*100);
            // Reads keys 0 to 63 directly, so a missing key throws KeyNotFoundException. The
            // returned object is then unboxed to mic_set.
            for (int i = 0; i < 64; i++)
            {
                camct.mic_setting[i] = (mic_set)this.DicMicTrack[i].FillAudioStruct();
            }
            return camct;
        }
        public void FillParam(object aud)
        {
            // aud must be a boxed tag_camtrack, otherwise the cast throws InvalidCastException.
            var camct = (DataStructs_VoiceTrack.tag_camtrack)aud;
            RebackTime = camct.back_time;
            DefaultMic = camct.def_mic;
            ReacTime = camct.response_time;
            SendCount = camct.retry_num;
            // Only the value 1 enables tracking.
            IsEnabled = camct.track_enable == 1 ? true : false;
            Interval = camct.retry_time;
            // Dividing by 100f undoes the packing, so -7200 reads back as -72.
            Threshold = camct.threshold/100f;
            for (int i = 0; i < 64; i++)
            {
                // Keys that are missing are skipped here instead of throwing.
                if (DicMicTrack.ContainsKey(i))
                {
                    DicMicTrack[i].FillParam(camct.mic_setting[i]);
                }
            }
        }
    }
}
