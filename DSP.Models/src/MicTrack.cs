/*
 * Holds one microphone's camera-tracking entry: its priority, whether its camera position and
 * custom command are enabled, the port type, camera address, PTZ protocol and preset, and a
 * command kept as hex text. FillAudioStruct packs these into a mic_set struct, and FillParam
 * unpacks one back, raising PropertyChanged for each property it sets. MicNo is fixed by the
 * constructor and is not part of the struct.
 */
using System;
using System.ComponentModel;
using DSP.Config;
using DSP.Protocol;
using static DSP.Protocol.DataStructs_VoiceTrack;
using DSP.Common;

namespace DSP.Models
{
    /// <summary>
    /// MIC 协议类
    /// </summary>
    public class MicTrack : INotifyPropertyChanged
    {
        private int micNo;
        private int priority;

        /// <summary>
        /// New entries start with the camera position enabled.
        /// </summary>
        private bool isMicSetting = true;

        private bool isCmd;
        /// <summary>
        /// Starts empty rather than null because FillAudioStruct calls Trim on it.
        /// </summary>
        private string cmdContent = string.Empty;
       
        private Enum_COMType comType;
        private int cameraAddress;
        private Enum_PtzProtocolType ptzProtocolType;
        private int preset;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="no"></param>
        public MicTrack(int no)
        {
            MicNo = no;
            initData();
        }
        private void initData()
        {
            ComType = Enum_COMType.RS232;
        }
        /// <summary>
        /// 通道编号
        /// </summary>
        public int MicNo
        {
            get { return micNo; }
            set
            {
                micNo = value;
                NotifyPropertyChanged("MicNo");
            }
        }
        /// <summary>
        /// 优先级编号
        /// </summary>
        public int Priority
        {
            get { return priority; }
            set
            {
                priority = value;
                NotifyPropertyChanged("Priority");
            }
        }
        /// <summary>
        /// 打开摄像机位置
        /// </summary>
        public bool IsMicSetting
        {
            get { return isMicSetting; }
            set
            {
                isMicSetting = value;
                NotifyPropertyChanged("IsMicSetting");
            }
        }
        /// <summary>
        /// 执行自定义命令
        /// </summary>
        public bool IsCmd
        {
            get { return isCmd; }
            set
            {
                isCmd = value;
                NotifyPropertyChanged("IsCmd");
            }
        }
        /// <summary>
        /// 通讯端口
        /// </summary>
        public Enum_COMType ComType
        {
            get { return comType; }
            set
            {
                comType = value;
                NotifyPropertyChanged("ComType");
            }
        }
        /// <summary>
        /// 摄像机地址
        /// </summary>
        public int CameraAddress
        {
            get { return cameraAddress; }
            set
            {
                cameraAddress = value;
                NotifyPropertyChanged("CameraAddress");
            }
        }
        /// <summary>
        /// PTZ协议类型
        /// </summary>
        public Enum_PtzProtocolType PtzProtocolType
        {
            get { return ptzProtocolType; }
            set
            {
                ptzProtocolType = value;
                NotifyPropertyChanged("PtzProtocolType");
            }
        }
        /// <summary>
        /// 摄像机预置位（1-255，0关闭映射）
        /// </summary>
        public int Preset
        {
            get { return preset; }
            set
            {
                preset = value;
                NotifyPropertyChanged("Preset");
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
        /// 控制命令十六进制字符串
        /// </summary>
        public string CMDContent
        {
            get
            {
                return cmdContent;
            }
            set
            {
                cmdContent = value;
                NotifyPropertyChanged("CMDContent");
            }
        }
        /// <summary>
        /// 填充协议体参数
        /// </summary>
        /// <returns></returns>
        public object FillAudioStruct()
        {

            var mic = new DataStructs_VoiceTrack.mic_set(0);
            // The hex text is converted by DataConvert.StrToHexByte. The copy below throws
            // ArgumentException if the result is longer than mic.cmd.
            var cmd = DataConvert.StrToHexByte(CMDContent.Trim());

            Array.ConstrainedCopy(cmd, 0, mic.cmd, 0, cmd.Length);
            // cmdLen converts the text a second time and stores the byte count, narrowed to a
            // byte.
            mic.cmdLen = (byte)DataConvert.StrToHexByte(CMDContent.Trim()).Length;
            // Flags become 1 or 0. The numeric fields are narrowed with unchecked byte casts, so
            // values above 255 wrap, e.g. a preset of 256 becomes 0.
            mic.cmd_enable = (byte)(IsCmd ? 1 : 0);
            mic.mic_enable = (byte)(IsMicSetting ? 1 : 0);
            mic.nserial = (byte)ComType;
            mic.preset = (byte)Preset;
            mic.priority = (byte)Priority;
            mic.ptzaddr = (byte)CameraAddress;
            mic.ptztype = (byte)PtzProtocolType;
            return mic;
        }
        public void FillParam(object aud)
        {
            // aud must be a boxed mic_set, otherwise the cast throws InvalidCastException.
            var mic = (DataStructs_VoiceTrack.mic_set)aud;
            // Only the value 1 counts as enabled; 0 or any other byte reads as false.
            IsCmd = mic.cmd_enable == 1 ? true : false;
            IsMicSetting = mic.mic_enable == 1 ? true : false;
            ComType = (Enum_COMType)mic.nserial;
            Preset = mic.preset;
            Priority = mic.priority;
            CameraAddress = mic.ptzaddr;
            PtzProtocolType = (Enum_PtzProtocolType)mic.ptztype;
            // Exactly cmdLen bytes are taken from mic.cmd, and a cmdLen larger than mic.cmd makes
            // ConstrainedCopy throw. The bytes are turned back into text with
            // DataConvert.BytesToHex.
            var cmd1 = new byte[mic.cmdLen];
            Array.ConstrainedCopy(mic.cmd, 0, cmd1, 0, mic.cmdLen);
            CMDContent = DataConvert.BytesToHex(cmd1);


        }
    }
}
