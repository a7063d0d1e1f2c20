/*
 * Defines the wire frame exchanged with devices and the bookkeeping for transfers split over
 * several frames. MsgData's ToBytes turns its fields into a frame: a header beginning with the
 * marker written as "A55A", followed by length, packet count, packet index, type, checksum and
 * subtype, then a payload padded to a multiple of 4. FromBytes parses a received frame back into
 * the fields, and ToCmdBytes builds short B3 command packets. MultiPackProcess reassembles a
 * multi-frame download: it stores each frame by index and requests the next index through
 * CmdManager.GetNextPack. A background thread re-requests the pending index after every 2 s of
 * silence and gives up after four such waits. When the last frame completes the set, the pieces
 * are joined, converted to a string or a struct, and returned in a ProcessResult. The remaining
 * types are field holders passed between these steps and event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using DSP.Config;
using DSP.Common;
using System.Net;

namespace DSP.Protocol
{
    /// <summary>
    /// Pack = 4 governs only how the runtime lays out this struct in memory. The wire bytes are
    /// produced by ToBytes and FromBytes, not by this layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MsgData : IStruct
    {
      
        public strCode result;          //返回命令码
        public MsgType messageType;     //消息类型
        public byte subtype;            //消息子型
        public IPAddress IP;            //命令得发送地址，要是组播就是组播地址
        public int port;                //发送命令得端口，
        public int dataLen;             //数据得字节数
        public int totalNum;            //多包传输得数据总个数，其他情况为1
        public int packIndex;           //当前传输得包序号，0值
        public int msgId;                   //请求向量id
        /// <summary>
        /// Holds the checksum last computed by ToBytes or read by FromBytes; only those two methods
        /// touch it.
        /// </summary>
        private byte crc;                   //校验和

        /// <summary>
        /// Before sending, ToBytes replaces a null array with 16 zero bytes and pads other lengths
        /// to a multiple of 4. The field keeps the new array afterwards.
        /// </summary>
        public byte[] data;             //数据包，包括有效数据部分、校验部分。
        public bool isFeedbackToSelf;   //标示是否是发送给自己的回复
        public byte reverse;            //为场景文件预留
        public byte cpu1;          //CPU 高低字节，
        public byte cpu2;
        public byte memory1;       //高低字节
        public byte memory2;
        #region IStruct 成员

        public byte[] ToBytes()
        {

            string s = "A55A";
            if (data == null)
            {
                // Because this writes the struct's own field, a call on a variable leaves data
                // filled in, while a call on a copy changes only the copy.
                data = new byte[16];
            }
            if (data.Length % 4 > 0)
            {
                // Rounds the length up to the next multiple of 4 with zero fill; for example, 10
                // bytes become (10 + 3) / 4 * 4 = 12.
                byte[] dataBak = new byte[(data.Length + 3) / 4 * 4];
                Array.ConstrainedCopy(data, 0, dataBak, 0, data.Length);
                data = dataBak;
            }
            // The length written into the header is the padded length, not the original one.
            byte[] lenBytes = DataConvert.IntToBytes(data.Length);
            string lenStr = DataConvert.BytesToHex(lenBytes);
            s += lenStr;
            byte[] totalNumBytes = DataConvert.IntToBytes(totalNum);
            s += DataConvert.BytesToHex(totalNumBytes);
            byte[] packIndexBytes = DataConvert.IntToBytes(packIndex);
            s += DataConvert.BytesToHex(packIndexBytes);
            s += DataConvert.ByteToHex((byte)messageType);
            // The checksum covers the length, packet count, packet index, type, subtype and
            // payload, so it must be computed after padding. The marker and reserved bytes are not
            // part of it.
            crc = DataPack.GetCheckSum(lenBytes, totalNumBytes, packIndexBytes, (byte)messageType, subtype, data);
            s += DataConvert.ByteToHex(crc);
            switch (messageType)
            {
                case MsgType.MSG_UPLOADSENCE:
                case MsgType.MSG_ALL_SCENE_LOAD_REQ:
                    // For the two scene message types the first reserved byte carries reverse;
                    // every other type sends six zero bytes.
                    byte[] temp = new byte[6];
                    temp[0] = reverse;
                    s += DataConvert.BytesToHex(temp);
                    break;
                default:
                    s += DataConvert.BytesToHex(new byte[6]);         //剩下的字节为预留字节
                    break;
            }
            byte[] strHeader = DataConvert.StrToHexByte(s);
            // The subtype is written directly into header byte 11 after the hex text is converted,
            // which is where FromBytes reads it.
            strHeader[11] = subtype;
            if (messageType == MsgType.MSG_LOG_REQ && subtype == 2)//低16位LogId 
            {
                // Only the first two bytes returned by DataConvert.IntToBytes are copied, into
                // header bytes 12 and 13, the same place FromBytes reads msgId.
                byte[] bytLogId = DataConvert.IntToBytes(msgId);
                Array.Copy(bytLogId, 0, strHeader, 12, 2);
            }
            return DataPack.CombineByte(strHeader, data);
        }

        /// <summary>
        /// 将包转化为命令包
        /// </summary>
        /// <returns></returns>
        public byte[] ToCmdBytes()
        {
            // Returns null when there is no payload. Otherwise the packet is B3, the type byte,
            // the checksum, a zero byte, and then the payload from offset 4.
            if (data != null)
            {
                byte[] cmdPack = new byte[4 + data.Length];
                cmdPack[0] = DataConvert.HexToByte("B3");
                cmdPack[1] = (byte)messageType;
                int index = 4;
                if (data != null)
                {
                    Array.ConstrainedCopy(data, 0, cmdPack, index, data.Length);
                }
                // The sum is taken while byte 2 is still zero, so it covers the marker, the type
                // and the payload.
                byte crc = getCmdCheckSum(cmdPack);
                cmdPack[2] = crc;
                return cmdPack;
            }
            else
            {
                return null;
            }
        }
        private byte getCmdCheckSum(byte[] data)
        {
            // Byte addition wraps modulo 256. B3 with type 0x10 and payload 01 02 sums to 0xC6,
            // while 0xB3 + 0x60 = 0x113 keeps only 0x13.
            byte sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                sum += data[i];
            }
            return sum;
        }
        public void FromBytes(byte[] msgData)
        {
            // Frames shorter than the 16-byte header are ignored and leave every field as it was.
            // IP and port are never set by this method.
            if (msgData == null)
                return;
            if (msgData.Length < 16)
                return;
            isFeedbackToSelf = true;
            messageType = (MsgType)(msgData[8]);
            dataLen = DataConvert.BytesToInt(msgData, 2, 2);
            totalNum = DataConvert.BytesToInt(msgData, 4, 2);
            packIndex = DataConvert.BytesToInt(msgData, 6, 2);
            // Bytes 12 and 13 are read twice: as the 16-bit msgId, and as the cpu1 and memory1
            // bytes. Bytes 14 and 15 give cpu2 and memory2.
            msgId = DataConvert.BytesToInt(msgData, 12, 2); //收包  
            cpu1 = msgData[12]; //增加高低字节，之前忘记了
            cpu2 = msgData[14];
            memory1 = msgData[13];
            memory2 = msgData[15];

            crc = msgData[9];
            //处理包数据，（可以要判断包是否有问题丢弃，已经增加取出长度保护处理）
            data = new byte[dataLen];
            // The payload array always gets dataLen bytes, but they are copied only if the frame
            // holds that many after the header. For example, with dataLen 20 and a 30-byte frame
            // only 14 bytes follow, so data stays as 20 zero bytes.
            if (data.Length != 0)
            {
                if (dataLen <= msgData.Length - 16)
                {
                    Array.ConstrainedCopy(msgData, 16, data, 0, dataLen);
                }
            }
            result = (strCode)msgData[10];
            subtype = msgData[11];

            return;
        }

        #endregion


        public void FromBytes(byte[] msgData, ref int position)
        {

        }
    }


    /// <summary>
    /// 网络数据类，传输回调记录此类
    /// </summary>
    public struct NetData
    {
        public IPEndPoint IP;
        public int SourceIndex;
        public byte[] Data;
        public string Tag;
        /// <summary>
        /// The array is stored by reference, so later writes to it by the caller show through Data.
        /// </summary>
        public NetData(IPEndPoint ip, ref byte[] da, int sourceIndex, string tag)
        {
            IP = ip;
            SourceIndex = sourceIndex;
            Data = da;
            Tag = tag;
        }
    }

    /// <summary>
    /// 数据收发记录类
    /// </summary>
    public class SendReceiveRecord
    {
        public MsgType DataType;
        public IPAddress TargetIP;
        public uint DataLen;
        public uint PacketLen;
        public ushort TotalNum;
        public ushort CurrNum;
        public uint DataTag;
        public uint OtherInfo;
        public EvmenixTimer Timer;
        public byte[] Data;
    }

    public class NetEventArgs : EventArgs
    {
        public IPAddress IP { get; set; }
        public object tag { get; set; }
        public object tag2 { get; set; }
        public object obj { get; set; }
        public strCode result { get; set; }
        public int port { get; set; }   //回复来自的端口
        /// <summary>
        /// Only the address and result code are copied from the frame; the payload is not.
        /// </summary>
        public NetEventArgs(MsgData packData)
        {
            IP = packData.IP;
            result = packData.result;
        }
        public NetEventArgs()
        {
        }
    }

    public class MessageEventArgs : EventArgs
    {
        public string msg;
        public bool isShowMask = false;
        public EnumButtonStyle buttonStyle;
        public EnumMessageType messageType;
        public bool isAutoClose;
        public int autoCloseTime;
    }

    public class CorePackData
    {
        public MsgType messageType;
        public IPAddress IP = null;
        public uint port;
        public object objData;
    }
    /// <summary>
    /// 多包数据处理流程
    /// </summary>
    public class MultiPackProcess
    {
        #region 多包处理
        /// <summary>
        /// Address of the device sending the current transfer. Stop clears it, and resend requests
        /// are sent to it.
        /// </summary>
        public IPAddress _currentIP;
        /// <summary>
        /// The message type and subtype are set by the caller, not taken from incoming frames. They
        /// decide how intermediate frames are handled and go with every next-packet request.
        /// </summary>
        public MsgType msgType;
        public int subMsgType;
        private Thread _timeoutCheckThread;

        /// <summary>
        /// Received payloads keyed by packet index; a frame with packet index 0 starts a new
        /// transfer and clears it.
        /// </summary>
        public Dictionary<int, byte[]> _listParamData = new Dictionary<int, byte[]>();
        /// <summary>
        /// Index most recently requested; the checker thread asks for it again after each silent 2
        /// s wait.
        /// </summary>
        public int _resendPackIndex = 0;
        public int _totalPackNum = 0;
        public int _msgId = 0;
        public byte _senceIndex = 0;
        public IPAddress _demoIP;

        /// <summary>
        /// Boxed int counting how many more silent waits are allowed before giving up. Any arriving
        /// frame, or Stop, resets it to 4.
        /// </summary>
        public object _timeoutCount = 4; //超时次数为4

        private object timeoutLocker = new object();   //超时锁，目前用于判断是否检测超时通知包

        /// <summary>
        /// Boxed bool that is true when no checker thread is running; setting it also ends the
        /// checker loop.
        /// </summary>
        private object _threadEnd = true;


        //用来处理大于1包得数据通用模块<>
        /// <summary>
        /// 停止数据包处理，通常是出错或者捕获到异常的时候调用
        /// </summary>
        public void Stop()
        {
            // Called after a final frame, whether the set is complete or not, and by the checker
            // thread on timeout. It resets the buffers and counters and marks the checker to end.
            _listParamData.Clear();
            _resendPackIndex = 0;
            _currentIP = null;
            _totalPackNum = 0;
            lock (_timeoutCount)
            {
                _timeoutCount = 4;
            }
            lock (_threadEnd)
            {
                _threadEnd = true;
            }
            lock (timeoutLocker)
            {
                Console.WriteLine("stop unlock:" + DateTime.Now.ToString());
                // Wakes a checker thread blocked in Monitor.Wait, so it sees _threadEnd set and
                // leaves its loop instead of waiting out the 2 s.
                Monitor.Pulse(timeoutLocker);//在停止此包处理是解锁
            }
        }

        public void StartTimeOutCheckThread()
        {
            // A new thread starts only when none is running, so repeated calls during a transfer
            // keep a single checker.
            if ((bool)_threadEnd)
            {
                lock (_threadEnd)
                {
                    _threadEnd = false;
                }
                _timeoutCheckThread = new Thread(this.checkPackMsg);
                _timeoutCheckThread.Name = "timeoutCheckResendThread";
                // As a background thread it does not keep the process alive.
                _timeoutCheckThread.IsBackground = true;
                _timeoutCheckThread.Start();
            }
        }

        /// <summary>
        /// 多包参数下载处理
        /// </summary>
        /// <param name="demoIp"></param>
        /// <param name="msg"></param>
        /// <param name="tag"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ProcessResult ProcParamDownProc(IPAddress demoIp,MsgData msg, string tag, Type type)
        {
            // Stores one frame and returns PROCESSING while more frames are expected, or FINISHED
            // with converted data once all are present, or otherwise FAILD.
            ProcessResult result = new ProcessResult();
            result.pType = ProcessType.FAILD;
            _totalPackNum = msg.totalNum;
            _msgId = msg.msgId;
            _currentIP = msg.IP;
            _senceIndex = 0;
            _demoIP = demoIp;
            lock (timeoutLocker)
            {
                // Tells the checker thread that a frame arrived, so its wait returns early and the
                // silent-wait count goes back to 4. With no checker waiting, the pulse has no
                // effect.
                Monitor.Pulse(timeoutLocker);//在操作的时候
            }
            lock (_listParamData)
            {
                #region 数据处理，根据请求向量MSGID判断是否拆包
                if (msg.packIndex == 0)
                {
                    _listParamData.Clear();
                }
                else if (msg.packIndex > _listParamData.Count)
                {
                    // A frame beyond the next expected index is ignored as still in progress. For
                    // example, with packets 0 and 1 stored, packet 3 is dropped and the pending
                    // request for packet 2 stands.
                    result.pType = ProcessType.PROCESSING;
                    return result;
                }

                if (!_listParamData.ContainsKey(msg.packIndex))
                {
                    _listParamData.Add(msg.packIndex, msg.data);
                }
                else
                {
                    // A repeated index overwrites the earlier payload, so a resent packet never
                    // adds a second entry.
                    _listParamData[msg.packIndex] = msg.data;
                }
                #endregion

                if (msg.packIndex == msg.totalNum - 1)  //所有包接受完成
                {
                    int tatalLen = 0;
                    // Reached on the last index. If every index is present the pieces are joined;
                    // otherwise the result stays FAILD and Stop discards what was collected.
                    if (_listParamData.Count == msg.totalNum)  //包列数和总数相等的时候，否则继续请求下一包
                    {
                        _totalPackNum = 0;
                        foreach (byte[] dataItem in _listParamData.Values)
                        {
                            tatalLen += dataItem.Length;
                        }
                        byte[] cusTomPack = new byte[tatalLen];
                        int currIndex = 0;
                        // Pieces are copied in index order 0, 1, 2 and so on, whatever order they
                        // arrived in.
                        for (int i = 0; i < _listParamData.Values.Count; i++)
                        {
                            if (_listParamData.ContainsKey(i))
                            {
                                Array.ConstrainedCopy(_listParamData[i], 0, cusTomPack, currIndex, _listParamData[i].Length);
                                currIndex += _listParamData[i].Length;
                            }
                            else
                            {

                            }
                        }
                        //客户端向底层下发组合参数收到回复时不做转换响应会传回自定义包 
                        switch (msgType)
                        {
                            case MsgType.MSG_GET_DEVPARAM:
                                break;
                        }
                        NetEventArgs eRecive = new NetEventArgs();
                        // Passing typeof(string) decodes the joined bytes with
                        // DataConvert.BytesToGB2312; any other type goes through
                        // DataPack.ToStruct.
                        if (type == typeof(string))
                        {
                            eRecive.obj = DataConvert.BytesToGB2312(cusTomPack);
                            
                        }
                        else
                        {
                            eRecive.obj = DataPack.ToStruct(cusTomPack, type);
                        }
                        // A null conversion result is reported as a version mismatch through the
                        // manager registered for _demoIP. The FINISHED result is still returned,
                        // with obj null.
                        if (eRecive.obj == null)
                        {
                            //结构体转换失败，向外抛出，提醒，用于版本号不匹配       
                            if (HelperCollection.DicMsgManager.ContainsKey(_demoIP))
                            {
                                HelperCollection.DicMsgManager[demoIp].NotifyVerDismatch(msg.IP);
                            }
                        }
                        eRecive.IP = msg.IP;
                        eRecive.tag = tag;
                        eRecive.tag2 = msg.result;
                        _resendPackIndex = 0;
                        _listParamData.Clear();
                        result.pType = ProcessType.FINISHED;
                        result.resultObj = eRecive;
                    }
                    Stop();
                }
                else if (msg.packIndex < msg.totalNum - 1)
                {
                    NetEventArgs e = new NetEventArgs();
                    // Progress percentage rounded to an integer; for example, packet 2 of 8 gives
                    // 2 / 8 × 100 = 25.
                    e.obj = (int)Math.Round((float)msg.packIndex / msg.totalNum * 100f, 0);
                    switch (msgType)                       
                    {
                        // For MSG_DANTE_RES with subtype 0x31, no next packet is requested here
                        // and the result carries the bare packet index. Other MSG_DANTE_RES
                        // subtypes return FAILD.
                        case MsgType.MSG_DANTE_RES:
                            switch (subMsgType)
                            {
                                case 0x31:
                                    result.pType = ProcessType.PROCESSING;
                                    result.resultObj = msg.packIndex;
                                    break;
                            }
                            break;
                        default:
                            // Every other type asks the device for the following index and records
                            // it, so the checker thread can repeat the request after a silence.
                            CmdManager.GetNextPack(_demoIP, msg.IP, msg.totalNum, msg.packIndex + 1, tag, msgType, (byte)subMsgType, msg.msgId);
                            _resendPackIndex = msg.packIndex + 1;
                            result.pType = ProcessType.PROCESSING;
                            result.resultObj = e;
                            break;
                    }
                    
                }
            }
            // A frame whose index is at or past totalNum, if not dropped as a gap, is stored but
            // returns FAILD.
            return result;
        }
        //多包场景文件下载处理
        public ProcessResult ProcParamAllDownProc(IPAddress demoIp,MsgData msg, string tag, Type type)
        {
            // Follows the same steps as ProcParamDownProc with four differences: the scene index
            // comes from the frame's reverse byte, msgId is fixed at 0, the result is always
            // converted with DataPack.ToStruct, and next-packet requests carry the scene index.
            ProcessResult result = new ProcessResult();
            result.pType = ProcessType.FAILD;
            _totalPackNum = msg.totalNum;
            _currentIP = msg.IP;
            _demoIP = demoIp;
            // Kept so the checker thread's resend asks for the same scene.
            _senceIndex = msg.reverse;
            _msgId = 0;
            lock (timeoutLocker)
            {
                Monitor.Pulse(timeoutLocker);//在操作的时候
            }
            lock (_listParamData)
            {
                #region 数据处理，根据请求向量MSGID判断是否拆包
                if (msg.packIndex == 0)
                {
                    _listParamData.Clear();
                }
                else if (msg.packIndex > _listParamData.Count)
                {
                    result.pType = ProcessType.PROCESSING;
                    return result;
                }

                if (!_listParamData.ContainsKey(msg.packIndex))
                {
                    _listParamData.Add(msg.packIndex, msg.data);
                }
                else
                {
                    _listParamData[msg.packIndex] = msg.data;
                }
                #endregion

                if (msg.packIndex == msg.totalNum - 1)  //所有包接受完成
                {
                    int tatalLen = 0;
                    if (_listParamData.Count == msg.totalNum)  //包列数和总数相等的时候，否则继续请求下一包
                    {
                        _totalPackNum = 0;
                        foreach (byte[] dataItem in _listParamData.Values)
                        {
                            tatalLen += dataItem.Length;
                        }
                        byte[] cusTomPack = new byte[tatalLen];
                        int currIndex = 0;
                        for (int i = 0; i < _listParamData.Values.Count; i++)
                        {
                            if (_listParamData.ContainsKey(i))
                            {
                                Array.ConstrainedCopy(_listParamData[i], 0, cusTomPack, currIndex, _listParamData[i].Length);
                                currIndex += _listParamData[i].Length;
                            }
                            else
                            {

                            }
                        }
                        //客户端向底层下发组合参数收到回复时不做转换响应会传回自定义包 
                        switch (msgType)
                        {
                            case MsgType.MSG_GET_DEVPARAM:
                                break;
                        }
                        NetEventArgs eRecive = new NetEventArgs();
                        eRecive.obj = DataPack.ToStruct(cusTomPack, type);
                        if (eRecive.obj == null)
                        {
                            //结构体转换失败，向外抛出，提醒，用于版本号不匹配       
                            if (HelperCollection.DicMsgManager.ContainsKey(_demoIP))
                            {
                                 HelperCollection.DicMsgManager[demoIp].NotifyVerDismatch(msg.IP);
                            }
                        }
                        eRecive.IP = msg.IP;
                        eRecive.tag = tag;
                        eRecive.tag2 = msg.result;
                        _resendPackIndex = 0;
                        _listParamData.Clear();
                        result.pType = ProcessType.FINISHED;
                        result.resultObj = eRecive;
                    }
                    Stop();
                }
                else if (msg.packIndex < msg.totalNum - 1)
                {
                    NetEventArgs e = new NetEventArgs();
                    e.obj = (int)Math.Round((float)msg.packIndex / msg.totalNum * 100f, 0);
                    switch (msgType)
                    {
                        case MsgType.MSG_DANTE_RES:
                            switch (subMsgType)
                            {
                                case 0x31:
                                    result.pType = ProcessType.PROCESSING;
                                    result.resultObj = msg.packIndex;
                                    break;
                            }
                            break;
                        default:
                            // Requests the next index with the frame's scene index and msgId 0.
                            CmdManager.GetNextPack(_demoIP, msg.IP, msg.totalNum, msg.packIndex + 1, msg.reverse, tag, msgType, (byte)subMsgType, 0);
                            _resendPackIndex = msg.packIndex + 1;
                            result.pType = ProcessType.PROCESSING;
                            result.resultObj = e;
                            break;
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// 多包数据传输超时连续发包处理线程
        /// </summary>
        private void checkPackMsg()
        {
            Console.WriteLine("start checkPack:" + DateTime.Now.ToString());
            // Runs until Stop or this thread's own timeout sets _threadEnd.
            while (!(bool)_threadEnd)
            {
                //连续发送数据处理
                lock (timeoutLocker)
                {
                    if ((int)_timeoutCount > 0)
                    {
                        //等待2秒如果没有被解锁那么 就解锁，然后把未成功接受的数据重新发送一次
                        if (!Monitor.Wait(timeoutLocker, 2000))
                        {
                            lock (_timeoutCount)
                            {
                                _timeoutCount = (int)_timeoutCount - 1;
                            }
                            Console.WriteLine("_resendPackIndex:" + _resendPackIndex.ToString());
                            // The repeat request uses the stored scene index and msgId, so one
                            // call serves both download kinds; for ProcParamDownProc the scene
                            // index is 0.
                            CmdManager.GetNextPack(_demoIP, _currentIP, _totalPackNum,
                                _resendPackIndex, _senceIndex, string.Empty, msgType, (byte)subMsgType, _msgId);
                        }
                        else
                        {
                            Console.WriteLine("start ===4:" + DateTime.Now.ToString());
                            lock (_timeoutCount)
                            {
                                _timeoutCount = 4;
                            }
                        }
                    }
                    else
                    {
                        // Four silent waits in a row, about 8 s, end the transfer.
                        lock (_threadEnd)
                        {
                            _threadEnd = true;
                        }
                        lock (timeoutLocker)
                        {
                            Monitor.Pulse(timeoutLocker);
                        }
                        Stop();
                        // Stop leaves _demoIP untouched, so the timeout is still reported to the
                        // manager registered for it.
                        if (HelperCollection.DicMsgManager.ContainsKey(_demoIP))
                        {
                            HelperCollection.DicMsgManager[_demoIP].RaiseGetSenceTimeOut();
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 多包参数得下发
        /// </summary>
        public ProcessResult ProcParamDownContinueProc(MsgData msg, string tag, Type tpye)
        {
            ProcessResult result = new ProcessResult();
            result.pType = ProcessType.FAILD;

            return result;
        }

    }
    /// <summary>
    /// 处理返回结果
    /// </summary>
    public class ProcessResult
    {
        public ProcessType pType;
        /// <summary>
        /// Holds a NetEventArgs carrying either the progress percentage or the finished data, or
        /// the bare packet index for MSG_DANTE_RES subtype 0x31. It is null for FAILD results and
        /// for an ignored out-of-order frame.
        /// </summary>
        public object resultObj;
    }

    public class PreviewParam
    {
        public EnumDspType dspType;
        public int chanIndex;
        public ChanType chanType;
        public int dspIndex;        //dsp设备类型    
    }
}
