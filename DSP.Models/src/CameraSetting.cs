/*
 * Holds the camera control settings edited in the UI and packs them into a tag_camctrl struct for
 * the protocol layer. Each property setter stores its backing field and then raises
 * PropertyChanged under the property's own name, so bindings refresh. FillAudioStruct reads the
 * current property values, so they must be set before it is called. Reset returns every setting to
 * its starting value, reusing the same defaults the constructor applies.
 */
using System;
using System.Net;
using System.ComponentModel;
using DSP.Protocol;
using static DSP.Protocol.DataStructs_VoiceTrack;

namespace DSP.Models
{
    public class CameraSetting : INotifyPropertyChanged
    {
        private int cameraAddress;
        private Enum_COMType comType;
        private Enum_PtzProtocolType ptzProtocolType;
        private int cameraSpeed;
        private string ipaddre;
        private ushort port;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ipaddr"></param>
        public CameraSetting(IPAddress ipaddr)
        {
            // Only applies the defaults from initData; the argument is not stored anywhere.
            initData();
        }
        /// <summary>
        /// Shared by the constructor and Reset: RS232 as the port type and 50 as the speed, both
        /// set through the properties so listeners are notified.
        /// </summary>
        private void initData()
        {
            ComType = Enum_COMType.RS232;
            CameraSpeed = 50;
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
        /// 摄像机速度
        /// </summary>
        public int CameraSpeed
        {
            get { return cameraSpeed; }
            set
            {
                cameraSpeed = value;
                NotifyPropertyChanged("CameraSpeed");
            }
        }
        /// <summary>
        /// 串口IP
        /// </summary>
        public string Ipaddre
        {
            get => ipaddre;
            set
            {
                ipaddre = value;
                NotifyPropertyChanged("Ipaddre");
            }
        }
        /// <summary>
        /// 端口号
        /// </summary>
        public ushort Port
        {
            get { return port; }
            set
            {
                port = value;
                NotifyPropertyChanged("Port");
            }
        }
        /// <summary>
        /// 填充协议县城结构
        /// </summary>
        /// <param name="optType"></param>
        /// <returns></returns>
        public object FillAudioStruct(Enum_PTZCMDType optType)
        {
            try
            {
                var asp_passthru = new DataStructs_VoiceTrack.tag_camctrl(0);
                // Each value is narrowed to a byte with an unchecked cast, so an address or speed
                // above 255 wraps, e.g. 300 becomes 44.
                asp_passthru.nserial = (byte)ComType;
                asp_passthru.ptzaddr = (byte)this.CameraAddress;
                asp_passthru.speed = (byte)this.CameraSpeed;
                asp_passthru.ptztype = (byte)PtzProtocolType;
                asp_passthru.opttype = (byte)optType;
                // The port is copied from the backing field as a ushort, with no narrowing.
                asp_passthru.port = port;
                // Only the serial type codes 4 and 5 carry an IP address; for every other type
                // ipaddr keeps the contents the struct was created with.
                if (asp_passthru.nserial == 4 || asp_passthru.nserial == 5)
                {
                    // Each dotted part is parsed into the next ipaddr byte in order, so a.b.c.d
                    // fills ipaddr[0] to ipaddr[3]. A null Ipaddre, a non-numeric part or a part
                    // above 255 throws, and the catch below handles it.
                    var IPbyte = Ipaddre.Split('.');
                    var index = 0;
                    foreach (string ipbyte in IPbyte)
                    {
                        asp_passthru.ipaddr[index++] = Byte.Parse(ipbyte);
                    }
                }
                return asp_passthru;
            }
            catch (Exception)
            {
                // Any failure while packing is reported as an ERROR message, using the
                // tip_inputError resource string. The method then returns null, so callers must
                // check for null before sending.
                MessageEventArgs arg = new MessageEventArgs();
                arg.messageType = EnumMessageType.ERROR;
                arg.msg = System.Windows.Application.Current.TryFindResource("tip_inputError").ToString();
                CommonMsgManager.MsgNotify(arg);
            }
            return null;
        }
        /// <summary>
        /// 重置协议参数
        /// </summary>
        public void Reset()
        {
            // initData restores the port type and speed first, and the rest is cleared here. port
            // is assigned through its field, so unlike the others no Port change notification is
            // raised.
            initData();
            CameraAddress = 0;
            PtzProtocolType = Enum_PtzProtocolType.PELCO_P;
            port = 0;
            Ipaddre = string.Empty;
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
    }
}
