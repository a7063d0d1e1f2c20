/*
 * Holds the camera-tracking settings for a meeting system tied to one device address. The
 * constructor stores the address and then builds one camera entry per input channel, counted from
 * that device's configuration. CheckVideoSource frees a video source from the panorama setting and
 * from every channel that uses it.
 */
using System.Net;
using DSP.Config;
using DSP.Protocol;

namespace DSP.Models
{
    /// <summary>
    /// 会议系统摄像跟踪的设置
    /// </summary>
    public class MeetingSystemModel : BaseFollowModel
    {
        public IPAddress DemoIp;

        /// <summary>
        /// 参与跟踪的输入通道（32路及Line In）
        /// </summary>
        public bool[] ChannelChooseMatrix = new bool[33];

        /// <summary>
        /// 发给会议系统的命令传输方式
        /// </summary>
        public AutoMixerMultSpeakItem_data TransportSetting = new AutoMixerMultSpeakItem_data();

        /// <summary>
        /// 无人发言时的全景画面
        /// </summary>
        public AutoMixerMultSpeakItem_data PanoramaSetting = new AutoMixerMultSpeakItem_data();

        private double notAntiShanke;
        public double NotAntiShanke
        {
            get { return notAntiShanke; }
            set { notAntiShanke = value; NotifyPropertyChanged("NotAntiShanke"); }
        }

        public MeetingSystemModel(IPAddress demoIP)
        {
            // DemoIp must be set first because InitCamsList looks up the channel count by this
            // address.
            DemoIp = demoIP;
            InitCamsList();
        }

        public override void InitCamsList()
        {
            channalCamList.Clear();
            // The configuration must already hold an entry for DemoIp, and its TOTALINPUTNUM sets
            // how many channel entries exist.
            for (int i = 0; i < DSPParamConfigCollection.DicDSPParamConfig[DemoIp].TOTALINPUTNUM; i++)
            {
                channalCamList.Add(new AutoMixerCamItem_data { ChanIndex = i, DevIP = DemoIp });
            }
        }

        /// <summary>
        /// 同一视频源只能用于一处
        /// </summary>
        public override void CheckVideoSource(VedioSources sources)
        {
            // Clearing every earlier user to None lets the caller assign the source to a single
            // place afterward.
            if (PanoramaSetting.VedioSource == sources)
            {
                PanoramaSetting.VedioSource = VedioSources.None;
            }
            foreach (AutoMixerCamItem_data item in ChannelCamList)
            {
                if (item.VedioSource == sources)
                {
                    item.VedioSource = VedioSources.None;
                }
            }
        }
    }
}
