/*
 * Two models for camera tracking items. AutoMixerMultSpeakItem_data holds one output entry: a
 * video source plus a command sent to a camera. It converts that entry both ways with
 * tag_AtsCmdDetalInfo, where FillParams reads a struct into the bound properties and
 * FillAudioStruct builds a new struct from them. AutoMixerCamItem_data extends it with one input
 * channel's identity and layout. Its ChanName and Threshold setters also push the new value into
 * other models: the input channel list of the device's follow model, and the parent's USB or far
 * threshold. Every setter stores the value first and then raises PropertyChanged with its own
 * name.
 */
using System;
using System.Linq;
using System.Net;
using DSP.Common;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 摄像跟踪的一项：切换到的视频源及发给摄像机的命令，对应设备结构体 tag_AtsCmdDetalInfo
    /// </summary>
    public class AutoMixerMultSpeakItem_data : SimpleMvvmToolkit.ModelBase<AutoMixerMultSpeakItem_data>
    {
        private string itemContent;
        public string ItemContent
        {
            get { return itemContent; }
            set { itemContent = value; NotifyPropertyChanged("ItemContent"); }
        }

        private bool outputActive;
        public bool OutputActive
        {
            get { return outputActive; }
            set { outputActive = value; NotifyPropertyChanged("OutputActive"); }
        }

        private VedioSources vedioSource;
        public VedioSources VedioSource
        {
            get { return vedioSource; }
            set { vedioSource = value; NotifyPropertyChanged("VedioSource"); }
        }

        private Enum_CAMgate_CmdType cmdType;
        public Enum_CAMgate_CmdType CmdType
        {
            get { return cmdType; }
            set { cmdType = value; NotifyPropertyChanged("CmdType"); }
        }

        /// <summary>
        /// 命令内容（十六进制文本）
        /// </summary>
        private string cmd = string.Empty;
        public string Cmd
        {
            get { return cmd; }
            set { cmd = value; NotifyPropertyChanged("Cmd"); }
        }

        private ushort port;
        public ushort Port
        {
            get { return port; }
            set { port = value; NotifyPropertyChanged("Port"); }
        }

        private string ipaddr = IPAddress.Any.ToString();
        public string Ipaddr
        {
            get { return ipaddr; }
            set { ipaddr = value; NotifyPropertyChanged("Ipaddr"); }
        }

        public virtual void FillParams(object Aud_struct)
        {
            // The cast throws unless the argument is a boxed tag_AtsCmdDetalInfo.
            tag_AtsCmdDetalInfo info = (tag_AtsCmdDetalInfo)Aud_struct;
            // Only the value 1 counts as active; any other byte reads as inactive.
            OutputActive = info.active == 1;
            VedioSource = (VedioSources)info.source;
            CmdType = (Enum_CAMgate_CmdType)info.cmdType;
            Port = info.port;
            // IPAddress takes 4 bytes as IPv4 or 16 as IPv6; any other array length throws
            // ArgumentException.
            Ipaddr = new IPAddress(info.ipAdress).ToString();
            // Only the first cmd_length bytes are used, and Take stops at the array end if the
            // length is larger. For example, cmd_length 3 keeps bytes 0 to 2 and ignores the rest
            // of the buffer.
            Cmd = DataConvert.BytesToHex(info.cmd.Take(info.cmd_length).ToArray());
        }

        /// <summary>
        /// 命令超过32字节时抛出异常
        /// </summary>
        public virtual object FillAudioStruct()
        {
            tag_AtsCmdDetalInfo info = new tag_AtsCmdDetalInfo();
            info.active = (byte)(OutputActive ? 1 : 0);
            info.source = (byte)VedioSource;
            info.cmdType = (byte)CmdType;
            info.port = Port;
            // IPAddress.Parse throws FormatException when Ipaddr is not address text, so the
            // struct is never built.
            info.ipAdress = IPAddress.Parse(Ipaddr).GetAddressBytes();
            byte[] cmdBytes = DataConvert.OddStrToHexByte(Cmd);
            // The device buffer is fixed at 32 bytes, and ConstrainedCopy throws ArgumentException
            // when cmdBytes is longer. A shorter command leaves the tail zero: 5 bytes fill
            // indexes 0 to 4, and cmd_length becomes 5.
            info.cmd = new byte[32];
            Array.ConstrainedCopy(cmdBytes, 0, info.cmd, 0, cmdBytes.Length);
            info.cmd_length = (ushort)cmdBytes.Length;
            return info;
        }
    }

    /// <summary>
    /// 摄像跟踪中的一个输入通道（普通通道、USB、远端）
    /// </summary>
    public class AutoMixerCamItem_data : AutoMixerMultSpeakItem_data
    {
        /// <summary>
        /// ChanIndex and DevIP must be set before ChanName while NeedChangeInputChannelName is
        /// true, because the setter uses them to find the matching input channel.
        /// </summary>
        public int ChanIndex;
        public IPAddress DevIP;
        public ChannelType ChannelType;
        /// <summary>
        /// 所属模型，只有USB和远端通道设置，其阈值写回模型
        /// </summary>
        public AutoMixerCamFollowModel Parent;
        /// <summary>
        /// 修改通道名时是否同步修改输入通道的名称
        /// </summary>
        public bool NeedChangeInputChannelName = true;

        private string chanName;
        public string ChanName
        {
            get { return chanName; }
            set
            {
                chanName = value;
                // The mirror step is skipped when the input model is null or ChanIndex lies past
                // the end of its channel list. The local name is still stored and notified.
                if (NeedChangeInputChannelName)
                {
                    InputSource input = ParamManagerCollection.DicParamManager[DevIP].automixerFollowModel.Input;
                    if (input != null && ChanIndex < input.ChanInputList.Count)
                    {
                        input.ChanInputList[ChanIndex].ChanName = value;
                    }
                }
                NotifyPropertyChanged("ChanName");
            }
        }

        private short threshold;
        public short Threshold
        {
            get { return threshold; }
            set
            {
                threshold = value;
                // Only USB and far channels forward the value, and only when Parent is set; other
                // channel types keep the threshold locally.
                if (ChannelType == ChannelType.USB && Parent != null)
                {
                    Parent.Usb_threshold = value;
                }
                else if (ChannelType == ChannelType.Far && Parent != null)
                {
                    Parent.Far_threshold = value;
                }
                NotifyPropertyChanged("Threshold");
            }
        }

        private double height;
        public double Height
        {
            get { return height; }
            set { height = value; NotifyPropertyChanged("Height"); }
        }

        private double width;
        public double Width
        {
            get { return width; }
            set { width = value; NotifyPropertyChanged("Width"); }
        }
    }
}
