/*
 * Builds protocol messages for DSP devices and sends them. Each public method picks a message
 * type, subtype and payload and passes them to one of three private sendDataToDevice overloads.
 * Those overloads wrap the fields in a MsgData and serialize it with ToBytes. Discovery and IP
 * setup go out twice through UDPCollection.CommonUDP, once by broadcast with subtype 0 and once by
 * multicast with subtype 1. The simple overload falls back to CommonUDP when demoip has no helper.
 * The chunked overloads send nothing in that case, and go to the serial port named by a non-empty
 * tag, or to BackUpUDP on request.
 */
using System.Net;
using System.Windows;
using DSP.Common;
using DSP.Config;

namespace DSP.Protocol
{
    /// <summary>
    /// 类		名	：CmdManager
    /// 描		述	：主要提供各种消息操作的接口层
    /// </summary>
    public class CmdManager
    {
        public static string edition;
        public static bool iPadr = false;
        /// <summary>
        /// Empties the usable-address list, then sends the same device-info request twice from one
        /// MsgData: subtype 0 by broadcast to DefaultPortDes, then subtype 1 to the multicast
        /// group. ToBytes runs again after the subtype changes, so each packet carries its own
        /// subtype.
        /// </summary>
        public static void SearchNetDevices()
        {
            UDPCollection.CanUsedIPList.Clear();
            MsgData m = new MsgData();
            m.port = UDPCollection.DefaultPortDes;
            m.messageType = MsgType.MSG_GET_DEVINFO;
            m.subtype = 0;
            UDPCollection.CommonUDP.BroadcastSend(m.ToBytes(), m.port);
            m.subtype = 1;
            UDPCollection.CommonUDP.MulticastGroupSend(m.ToBytes());
        }

        /// <summary>
        /// 搜索面板：NCP搜索请求以广播发到面板端口
        /// </summary>
        public static void SearchPannel()
        {
            // Goes only by broadcast, to PannelPortDes rather than DefaultPortDes, with no
            // multicast copy, and carries the NCP search subtype.
            MsgData m = new MsgData();
            m.port = UDPCollection.PannelPortDes;
            m.messageType = MsgType.MSG_NCP_PANNEL_REQ;
            m.subtype = (byte)NCPSubMSgType.NCP_DEVICE_SEARCH_REQ;
            UDPCollection.CommonUDP.BroadcastSend(m.ToBytes(), m.port);
        }

        /// <summary>
        /// 获取硬件信息
        /// </summary>
        /// <param name="ip"></param>
        public static void GetDeviceInfo(IPAddress ip)
        {
            // With no demo address, the simple overload sends this unicast request through
            // CommonUDP. Subtype 2 sets it apart from the broadcast (0) and multicast (1) requests
            // of the same type sent by SearchNetDevices.
            sendDataToDevice(null, MsgType.MSG_GET_DEVINFO, 2, ip, null, string.Empty);
        }

        #region 播音管理

        //控制云台
        public static void CtlPTZ(IPAddress demoip, IPAddress ip, Enum_PTZCMDType subMsg, DataStructs_VoiceTrack.tag_camctrl camctrl)
        {
            byte[] data = camctrl.ToBytes();
            // The PTZ command kind travels as the message subtype, with the serialized
            // camera-control struct as payload. StopCtlPTZ and SendPresetCmd build the identical
            // message and differ only in the enum value passed.
            sendDataToDevice(demoip, MsgType.MSG_CTR_CAM_REQ, (byte)subMsg, ip, data, string.Empty);
        }

        //云台停止
        public static void StopCtlPTZ(IPAddress demoip, IPAddress ip, Enum_PTZCMDType msgType, DataStructs_VoiceTrack.tag_camctrl camctrl)
        {
            byte[] data = camctrl.ToBytes();
            sendDataToDevice(demoip, MsgType.MSG_CTR_CAM_REQ, (byte)msgType, ip, data, string.Empty);
        }

        //播音管理记录信息
        public static void UploadVoiceTarckData(IPAddress demoip, IPAddress ip, int packIndex, byte[] data, int totalNum)
        {
            // The int-typed constant 0 matches int exactly, so this call binds to the msgId
            // overload with msgId 0, which does not set MsgData.port. It sends nothing unless
            // demoip has a helper in DicUDPHelper.
            sendDataToDevice(demoip, MsgType.MSG_SAVE_CAM_CONFIG_REQ, 0, ip, data, totalNum, packIndex, 0, string.Empty);
        }

        //摄像跟踪(ATS)配置分包上传，用上传报文，子类型UPLOAD_ATS
        public static void SetAtsCmd(IPAddress demoip, IPAddress ip, byte[] data, int totalNum, int packIndex, string tag)
        {
            // Camera-tracking data reuses the scene-upload message with UPLOAD_ATS as subtype.
            // Each call carries one chunk, placed by packIndex of totalNum. A non-empty tag sends
            // the chunk to that serial port instead of UDP.
            sendDataToDevice(demoip, MsgType.MSG_UPLOADSENCE, (byte)upload_t.UPLOAD_ATS, ip, data, totalNum, packIndex, 0, tag);
        }

        //播音管理
        public static void LoadVoiceTrack(IPAddress demoip, IPAddress ip)
        {
            // Request with no payload. When demoip is null or unregistered, the simple overload
            // sends it through CommonUDP.
            sendDataToDevice(demoip, MsgType.MSG_GET_CAM_CONFIG_REQ, 0, ip, null, string.Empty);
        }

        //播音管理
        public static void SendCameraCmd(IPAddress demoip, IPAddress ip, DataStructs_VoiceTrack.tag_cameracmd cmd)
        {
            byte[] data = cmd.ToBytes();
            // The serialized camera command struct is the whole payload, with subtype 0.
            sendDataToDevice(demoip, MsgType.MSG_SEND_CAM_CMD_REQ, 0, ip, data, string.Empty);
        }

        //预置位设置
        public static void SendPresetCmd(IPAddress demoip, IPAddress ip, Enum_PTZCMDType msgType, DataStructs_VoiceTrack.tag_camctrl camctrl)
        {
            byte[] data = camctrl.ToBytes();
            sendDataToDevice(demoip, MsgType.MSG_CTR_CAM_REQ, (byte)msgType, ip, data, string.Empty);
        }

        #endregion

        //获取参数
        public static void GetParam(IPAddress demoip, IPAddress ip, string tag)
        {
            sendDataToDevice(demoip, MsgType.MSG_GET_DEVPARAM, 0, ip, null, tag);
        }

        //设置设备下线
        public static void DeviceOffline(string tag)
        {
            // Here tag is a serial port name. ComHelper closes that port, stops its worker thread
            // and clears its receive buffer.
            ComHelper.DeviceOffline(tag);
        }

        //设置Group
        public static void MixerAll(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            // Quick mixer setup: the caller's bytes go out unchanged as payload with subtype 0.
            sendDataToDevice(demoip, MsgType.MSG_MIXER_QUICK_SET_REQ, 0, ip, data, tag);
        }

        //设置设备信息
        public static void SetDeviceInfo(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            sendDataToDevice(demoip, MsgType.MSG_SET_DEVINFO, 0, ip, data, tag);
        }

        //设置设备Config
        public static void SetDeviceConfig(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            // The caller's whole device configuration is the payload.
            sendDataToDevice(demoip, MsgType.MSG_ALL_DEV__CONFIG_REQ, 0, ip, data, tag);
        }

        //设置设备信息
        public static void SetDeviceInfoByGBK(IPAddress demoip, IPAddress ip, DEV_CONFIG_SubType e, byte[] data, string tag)
        {
            // The DEV_CONFIG_SubType value becomes the subtype of the same set-device-info message
            // that SetDeviceInfo sends with subtype 0.
            sendDataToDevice(demoip, MsgType.MSG_SET_DEVINFO, (byte)e, ip, data, tag);
        }

        public static void SetDevLock(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            // Lock request with the caller's bytes as payload and subtype 0.
            sendDataToDevice(demoip, MsgType.MSG_DEV_LOCK_REQ, 0, ip, data, tag);
        }

        public static void MixerFast(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
        }


        //增加用户
        public static void AdminAdd(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            // The three user-config calls share one message type and differ only by subtype: 0
            // adds, 4 edits, 2 deletes. The payload layout is left to the caller.
            sendDataToDevice(demoip, MsgType.MSG_USER_CONFIG_REQ, 0, ip, data, tag);
        }

        //修改用户
        public static void AdminEdit(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            sendDataToDevice(demoip, MsgType.MSG_USER_CONFIG_REQ, 4, ip, data, tag);
        }

        //删除用户
        public static void AdminDel(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            sendDataToDevice(demoip, MsgType.MSG_USER_CONFIG_REQ, 2, ip, data, tag);
        }

        public static void SetIP(byte[] data, string tag)
        {
            // Like the device search, this goes out by broadcast (subtype 0) and multicast
            // (subtype 1) instead of to one address, so every device that receives it gets the
            // same payload. The MsgData is serialized again after the subtype changes.
            MsgData m = new MsgData();
            m.messageType = MsgType.MSG_QUICK_SET_IP_REQ;
            m.data = data;
            m.port = UDPCollection.DefaultPortDes;
            m.subtype = 0;
            UDPCollection.CommonUDP.BroadcastSend(m.ToBytes(), m.port);
            m.subtype = 1;
            UDPCollection.CommonUDP.MulticastGroupSend(m.ToBytes());
        }

        /// <summary>
        /// The first payload byte doubles as the subtype that picks the reset kind, and the whole
        /// array, that byte included, is still sent as payload. So data must hold at least one byte
        /// or the indexing throws. Example: data starting with 2 is sent with subtype 2.
        /// </summary>
        public static void ResetToDefaults(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            //复位(触发不同类型复位)
            sendDataToDevice(demoip, MsgType.MSG_DEV_DEFAULT_REQ, data[0], ip, data, tag);
        }

        public static void LoginDefaultUser(IPAddress demoip, IPAddress ip, EnumDeviceType DeviceType)
        {
            // D80 and D80_Expand log in with fixed default credentials. Every other device type
            // sends a tag_users built by its (0) constructor.
            if (DeviceType == EnumDeviceType.D80 || DeviceType == EnumDeviceType.D80_Expand)
            {
                Login(demoip, ip, "admin", "888888");
            }
            else
            {
                DataStructs.tag_users user = new DataStructs.tag_users(0);
                Login(demoip, ip, user);
            }
        }

        /// <summary>
        /// 登录账户
        /// </summary>
        /// <param name="demoip"></param>
        /// <param name="ip"></param>
        /// <param name="userName"></param>
        /// <param name="pwd"></param>
        public static void Login(IPAddress demoip, IPAddress ip, string userName, string pwd)
        {
            // Builds the login struct from the two strings; how they are laid out in bytes is up
            // to tag_users.ToBytes.
            byte[] data = new DataStructs.tag_users() { username = userName, passwd = pwd }.ToBytes();
            sendDataToDevice(demoip, MsgType.MSG_LOGIN, 0, ip, data, string.Empty);
        }
        /// <summary>
        /// 登录账户,重载
        /// </summary>
        /// <param name="demoip"></param>
        /// <param name="ip"></param>
        /// <param name="user"></param>
        public static void Login(IPAddress demoip, IPAddress ip, DataStructs.tag_users user)
        {
            byte[] data = user.ToBytes();
            sendDataToDevice(demoip, MsgType.MSG_LOGIN, 0, ip, data, string.Empty);
        }

        /// <summary>
        /// Routing here depends only on demoIP. The helper registered for it in DicUDPHelper sends
        /// when present; otherwise CommonUDP sends to ip. A null demoIP is tested first and goes to
        /// CommonUDP. The tag and msgId arguments are not read, so every caller of this overload
        /// uses UDP and DefaultPortDes. A null data leaves MsgData.data at its initial value.
        /// </summary>
        static void sendDataToDevice(IPAddress demoIP, MsgType msgType, byte subMsgType, IPAddress ip, byte[] data, string tag, int msgId = 0)
        {
            MsgData m = new MsgData();
            m.messageType = msgType;
            m.subtype = subMsgType;
            m.port = UDPCollection.DefaultPortDes;
            if (data != null)
                m.data = data;
            byte[] _sendbyte = m.ToBytes();
            if (demoIP != null && UDPCollection.DicUDPHelper.ContainsKey(demoIP))
                UDPCollection.DicUDPHelper[demoIP].UdpSend(ip, ref _sendbyte, _sendbyte.Length, m.port);
            else
                UDPCollection.CommonUDP.UdpSend(ip, ref _sendbyte, _sendbyte.Length, m.port);
        }

        //分包

        static void sendDataToDevice(IPAddress demoIP, MsgType msgType, byte subMsgType, IPAddress ip, byte[] data, int totalNum, int packIndex, byte reverse, string tag, int msgId = 0, bool isTargetBackUp = false, int port = 0)
        {
            // Chunked send with a reverse byte and a caller-chosen port; nothing is sent unless
            // demoIP has a helper in DicUDPHelper. The header gets packIndex of totalNum, the
            // reverse byte and msgId, and m.port gets the port argument as given. A non-empty tag
            // sends the bytes to that serial port. Otherwise BackUpUDP sends when isTargetBackUp
            // is set and it exists, else the demoIP helper.
            if (UDPCollection.DicUDPHelper.ContainsKey(demoIP))
            {
                MsgData m = new MsgData();
                m.messageType = msgType;
                m.packIndex = packIndex;
                m.totalNum = totalNum;
                m.reverse = reverse;
                m.msgId = msgId;
                m.subtype = subMsgType;
                m.port = port;

                if (data != null)
                {
                    m.data = data;
                }
                byte[] _sendByte = m.ToBytes();
                if (!string.IsNullOrEmpty(tag))
                {
                    ComHelper.SendData(_sendByte, tag);
                }
                else
                {
                    // The UDP send goes to the caller's port; 0, the default, means DefaultPortDes.
                    if (isTargetBackUp && UDPCollection.BackUpUDP != null)
                        UDPCollection.BackUpUDP.UdpSend(ip, ref _sendByte, _sendByte.Length, m.port);
                    else
                        UDPCollection.DicUDPHelper[demoIP].UdpSend(ip, ref _sendByte, _sendByte.Length, m.port);
                }
            }
        }

        /// <summary>
        /// Same routing as the overload above, but with msgId in place of the reverse byte and no
        /// port parameter, so MsgData.port keeps its initial value. Calls that pass an int in that
        /// slot bind here, among them UploadVoiceTarckData, SetAtsCmd and GetLogData, because int
        /// matches int exactly.
        /// </summary>
        static void sendDataToDevice(IPAddress demoIP, MsgType msgType, byte subMsgType, IPAddress ip, byte[] data, int totalNum, int packIndex, int msgId, string tag, bool isTargetBackUp = false)
        {
            if (UDPCollection.DicUDPHelper.ContainsKey(demoIP))
            {
                MsgData m = new MsgData();
                m.messageType = msgType;
                m.packIndex = packIndex;
                m.totalNum = totalNum;
                m.msgId = msgId;
                m.subtype = subMsgType;

                if (data != null)
                {
                    m.data = data;
                }
                byte[] _sendByte = m.ToBytes();
                if (!string.IsNullOrEmpty(tag))
                {
                    ComHelper.SendData(_sendByte, tag);
                }
                else
                {
                    if (isTargetBackUp && UDPCollection.BackUpUDP != null)
                        UDPCollection.BackUpUDP.UdpSend(ip, ref _sendByte, _sendByte.Length, m.port);
                    else
                        UDPCollection.DicUDPHelper[demoIP].UdpSend(ip, ref _sendByte, _sendByte.Length, m.port);
                }
            }
        }

        //设置DSP数据
        public static void SetDspParam(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {

            // The caller's serialized DSP parameters go out through the simple overload.
            sendDataToDevice(demoip, MsgType.MSG_SET_DEVPARAM, 0, ip, data, tag);
        }


        //开启电平上报
        public static void StartLevelNotify(IPAddress demoip, IPAddress ip, string tag)
        {

            // Level reporting is switched with one message: payload 1 starts it, and payload 0
            // (CloseLevelNotify) stops it, each encoded by DataConvert.IntToBytes.
            sendDataToDevice(demoip, MsgType.MSG_START_LEVEL, 0, ip, DataConvert.IntToBytes((int)1), tag);
        }
        //关闭电平上报
        public static void CloseLevelNotify(IPAddress demoip, IPAddress ip, string tag)
        {

            sendDataToDevice(demoip, MsgType.MSG_START_LEVEL, 0, ip, DataConvert.IntToBytes((int)0), tag);
        }

        //DSP上传矩阵等数据
        public static void StartDspSourceNotify(IPAddress demoip, IPAddress ip, string tag)
        {
            // Request with no payload and subtype 0.
            sendDataToDevice(demoip, MsgType.MSG_DSP_USAGE_REQ, 0, ip, null, tag);
        }


        //调用情景
        public static void LoadSence(IPAddress demoip, IPAddress ip, int index, string tag)
        {
            // The scene index encoded by DataConvert.IntToBytes is the whole payload. SaveSence
            // sends the same encoding under MSG_SAVESENCE.
            sendDataToDevice(demoip, MsgType.MSG_LOADSENCE, 0, ip, DataConvert.IntToBytes(index), tag);
        }

        //重启设备
        public static void RebootDevice(IPAddress demoip, IPAddress ip, string tag)
        {
            sendDataToDevice(demoip, MsgType.MSG_DEV_REBOOT_REQ, 0, ip, null, tag);
        }

        //保存情景
        public static void SaveSence(IPAddress demoip, IPAddress ip, int index, string tag)
        {
            sendDataToDevice(demoip, MsgType.MSG_SAVESENCE, 0, ip, DataConvert.IntToBytes(index), tag);
        }

        //上传情景
        public static void UploadSence(IPAddress demoip, IPAddress ip, byte[] datas, int totalNum, int packIndex, byte senceIndex, string tag)
        {
            // senceIndex is a byte, so this binds to the overload with the reverse byte and
            // carries the scene number in that header field, one chunk per call.
            sendDataToDevice(demoip, MsgType.MSG_UPLOADSENCE, 0, ip, datas, totalNum, packIndex, senceIndex, tag);
        }
        public static void UploadSenceToBackUpDevice(IPAddress demoip, IPAddress ip, byte[] datas, int totalNum, int packIndex, byte senceIndex, string tag)
        {
            // Same chunk as UploadSence, but with isTargetBackUp set. With an empty tag and an
            // existing BackUpUDP it goes through BackUpUDP; otherwise it falls back to the demoip
            // helper.
            sendDataToDevice(demoip, MsgType.MSG_UPLOADSENCE, 0, ip, datas, totalNum, packIndex, senceIndex, tag, isTargetBackUp: true);
        }

        /// <summary>
        /// 所有情景上传
        /// </summary>
        public static void UploadAllSence(IPAddress demoip, IPAddress ip, byte[] datas, int totalNum, int packIndex, byte senceIndex, string tag)
        {
            // Same chunked layout as UploadSence under the all-scenes message, again with
            // senceIndex in the reverse field.
            sendDataToDevice(demoip, MsgType.MSG_ALL_SCENE_LOAD_REQ, 0, ip, datas, totalNum, packIndex, senceIndex, tag);
        }

        //设备升级
        public static void UploadDevUpgradeFile(IPAddress demoip, IPAddress ip, byte[] datas, int totalNum, int packIndex, string tag, int port = 0)
        {
            // Naming the port argument forces the overload that takes a port, and its value is
            // copied unchanged into MsgData.port. The reverse byte is fixed at 0.
            sendDataToDevice(demoip, MsgType.MSG_DEV_UPGRATE_REQ, 0, ip, datas, totalNum, packIndex, 0, tag, port: port);
        }

        /// <summary>
        /// 获取下一包
        /// </summary>
        /// <param name="totalNum"></param>
        /// <param name="packIndex"></param>
        /// <param name="tag"></param>
        public static void GetNextPack(IPAddress demoip, IPAddress ip, int totalNum, int packIndex, string tag, MsgType msgType, byte subMsgType, int msgId = 0)
        {
            // Asks for the next chunk with no payload, echoing the caller's message type, subtype,
            // totalNum and packIndex. Because msgId is an int, this uses the msgId overload.
            sendDataToDevice(demoip, msgType, subMsgType, ip, null, totalNum, packIndex, msgId, tag);
        }

        public static void GetNextPack(IPAddress demoip, IPAddress ip, int totalNum, int packIndex, byte senceIndex, string tag, MsgType msgType, byte subMsgType, int msgId = 0)
        {
            // This overload puts senceIndex in the reverse byte and passes msgId through, so the
            // scene number travels with each chunk request.
            sendDataToDevice(demoip, msgType, subMsgType, ip, null, totalNum, packIndex, senceIndex, tag, msgId);
        }


        public static void OpenPort(string tag)
        {
            // OpenPort only reopens a port that ComHelper already created and does nothing for an
            // unknown name.
            ComHelper.OpenPort(tag);
        }

        public static void ClosePort(string tag)
        {
            ComHelper.ClosePort(tag);
        }

        //关闭所有的串口
        public static void CloseAllPort()
        {
            ComHelper.CloseAllPort();
        }

        public static void MuteAll(IPAddress demoip, IPAddress ip, bool flag, string tag)
        {
            byte[] data = null;
            if (flag)
                data = DataConvert.StrToHexByte("55");
            else
                data = DataConvert.StrToHexByte("AA");    //通道静音
        }
        public static void SetSystemGain(IPAddress ip, ushort gain, string tag)
        {
            byte[] data = DataConvert.IntToBytes((int)gain);
        }


        //获取GPIO
        public static void GetGpio(IPAddress demoip, IPAddress ip, string tag)
        {
            byte[] data = null;
            // GPIO read with no payload. SetGpio sends the caller's bytes under MSG_SET_GPIO.
            sendDataToDevice(demoip, MsgType.MSG_GET_GPIO, 0, ip, data, tag);
        }

        //设置GPIO
        public static void SetGpio(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            sendDataToDevice(demoip, MsgType.MSG_SET_GPIO, 0, ip, data, tag);
        }

        /// <summary>
        /// 贴通道
        /// </summary>
        /// <param name="demoip"></param>
        /// <param name="ip"></param>
        /// <param name="sourceIndex"></param>
        /// <param name="desIndex"></param>
        /// <param name="tag"></param>
        public static void PasteChannelData(IPAddress demoip, IPAddress ip, int inputType, int sourceIndex, int desIndex, string tag)
        {
            // The three ints are cast to short, so in the default unchecked context any value
            // outside the 16-bit range wraps.
            byte[] data = new DataStructs.tag_channel_copy(0)
            {
                inputType = (short)inputType,
                source_channel_index = (short)sourceIndex,
                dest_channel_index = (short)desIndex
            }.ToBytes();
            sendDataToDevice(demoip, MsgType.MSG_CHANNEL_COPY_REQ, 0, ip, data, tag);
        }

        public static void SetGroup(IPAddress demoip, IPAddress ip, object group, string tag)
        {
            byte[] data = group.ToBytes();
            sendDataToDevice(demoip, MsgType.MSG_DEV_SET_GROUP_REQ, 0, ip, data, tag);
        }

        public static void SetDanteSetting(IPAddress demoip, IPAddress ip, DataStructs.danteSetting dts, CommonSetOrGet cg)
        {
            byte[] data = dts.ToBytes();
            // CommonSetOrGet becomes the subtype, so one call shape both writes and reads the
            // setting. The redundancy overload and SetDepLogLevel follow the same pattern under
            // their own message types.
            sendDataToDevice(demoip, MsgType.MSG_DANTESETTING_REQ, (byte)cg, ip, data, string.Empty);
        }
        public static void SetDanteSetting(IPAddress demoip, IPAddress ip, DataStructs.danteSetRedundancy ds, CommonSetOrGet cg)
        {
            byte[] data = ds.ToBytes();
            sendDataToDevice(demoip, MsgType.MSG_DANTESETREDUNDANCY_REQ, (byte)cg, ip, data, string.Empty);
        }
        /// <summary>
        /// 设置DSP运行记录级别
        /// </summary>
        /// <param name="demoip"></param>
        /// <param name="ip"></param>
        /// <param name="ds"></param>
        /// <param name="cg"></param>
        public static void SetDepLogLevel(IPAddress demoip, IPAddress ip, DataStructs.dep_log_msg_data ds, CommonSetOrGet cg)
        {
            byte[] data = ds.ToBytes();
            sendDataToDevice(demoip, MsgType.MSG_DEP_LOG_LEVEL_REQ, (byte)cg, ip, data, string.Empty);
        }

        //获取用户
        public static void ObtainUserDev(IPAddress demoip, IPAddress ip, byte[] data, string tag)
        {
            sendDataToDevice(demoip, MsgType.MSG_DEV_GET_USER_REQ, 0, ip, null, string.Empty);
        }
        /// <summary>
        /// 获取运行记录
        /// </summary>
        /// <param name="demoip"></param>
        /// <param name="ip"></param>
        public static void GetLogInformation(IPAddress demoip, IPAddress ip)
        {
            sendDataToDevice(demoip, MsgType.MSG_LOG_REQ, 0, ip, null, string.Empty);
        }
        /// <summary>
        /// 获取运行记录
        /// </summary>
        /// <param name="demoip"></param>
        /// <param name="ip"></param>
        public static void GetLogData(IPAddress demoip, IPAddress ip, int msgId)
        {
            // Subtype 2 carries msgId in the header through the msgId overload, with totalNum and
            // packIndex at 0. GetLogInformation sends subtype 0 with no id.
            sendDataToDevice(demoip, MsgType.MSG_LOG_REQ, 2, ip, null, 0, 0, msgId, string.Empty);
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <param name="demoip"></param>
        /// <param name="ip"></param>
        public static void DisConnect(IPAddress demoip, IPAddress ip, string tag)
        {
            sendDataToDevice(demoip, MsgType.MSG_DISCONNECT, 0, ip, null, tag);
        }

        /// <summary>
        /// 发送心跳
        /// </summary>
        /// <param name="demoip"></param>
        /// <param name="ip"></param>
        public static void Puls(IPAddress demoip, IPAddress ip, string tag)
        {
            // Heartbeat with no payload, sent through the simple overload.
            sendDataToDevice(demoip, MsgType.MSG_PULS, 0, ip, null, tag);
        }

    }
}
