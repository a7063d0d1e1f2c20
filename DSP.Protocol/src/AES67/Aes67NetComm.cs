/*
 * Decodes byte packets received from an IPEndPoint and builds outgoing command frames.
 * DataUnPacket picks a path by the first bytes. 0x6F detect replies are checked with
 * DevsDetectCheckSum and reported as new devices. 0xF4 frames are checked with VerifyInterMsg and
 * dispatched by their two-byte property word to MsgManager notifications. 0xCC 0xDD and 0xEE 0xFF
 * buffers are passed on whole as upgrade replies. DataPacket builds the same 0xF4 layout that
 * VerifyInterMsg accepts, while MicParamToBytes and BytesToMicParam map one microphone setup to
 * and from a shared 230-byte layout; all methods are static and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DSP.Common;

namespace DSP.Protocol.AES67
{
    public class Aes67NetComm
    {
        private const int DANTE_CONMON_PACK_DESC_SIZE = 5;
        private const int DANTE_CONMON_PACK_SIZE = 256;
        /// <summary>
        /// Works out to 256 - 5 = 251 bytes, the packet size less the five descriptor bytes.
        /// </summary>
        private const int DANTE_CONMON_MAX_MSG_SIZE = (DANTE_CONMON_PACK_SIZE - DANTE_CONMON_PACK_DESC_SIZE);
        private const int TYPE_MSG_CMSG_LENGTH = 512;

        /// <summary>
        /// Lead byte of a framed message: property word at 1-2, length at 3, checksum at 4, payload
        /// from 5, as laid out in HeaderPos.
        /// </summary>
        private const byte HEADER = 0xF4;
        /// <summary>
        /// Lead byte of a device-detect reply, which DataUnPacket checks with DevsDetectCheckSum
        /// instead of VerifyInterMsg.
        /// </summary>
        private const byte INTER_HEADER = 0x6F;

        /// <summary>
        /// A decoded frame: m_cType holds the two property bytes as one word (index 1 high, index 2
        /// low) and m_CMsg the payload. The default value, returned for rejected input, has m_cType
        /// 0 and m_CMsg null.
        /// </summary>
        public struct TypeMsg
        { 
            public uint m_cType;
            public byte[] m_CMsg;
        }

        /// <summary>
        /// Adds up the first len bytes, stopping early at the array's end, and leaves out index 3
        /// because the detect reply carries its own checksum there. The sum wraps modulo 256.
        /// </summary>
        private static byte DevsDetectCheckSum(byte[] data, int len) 
        {
		    byte check_sum = 0;

		    for (int n = 0; n < len && n < data.Length; ++n)
			    if (n != 3)//跳过CHECKSUM_POS
				    check_sum += data[n];

		    return check_sum;
	    }

	    /// <summary>
	    /// Accepts a frame only if the modulo-256 sum of bytes 0-3 and of the payload length given
	    /// in byte 3 equals byte 4. Bytes past that length are allowed and not summed. Example: F4
	    /// 90 0C 02 with payload AA BB sums to 759, which wraps to 0xF7, so byte 4 must be 0xF7.
	    /// </summary>
	    private static bool VerifyInterMsg(byte[] CMsg) 
        {
		    // The Length < 5 test runs first, so CMsg[3] is never read from a shorter array; then
		    // the array must also hold all payload bytes that byte 3 announces.
		    if (CMsg == null || CMsg.Length < (int)HeaderPos.MSG_START_POS || CMsg.Length < (int)HeaderPos.MSG_START_POS + CMsg[3])
			    return false;

		    byte verify = 0;
		    verify += CMsg[0];
		    verify += CMsg[1];
		    verify += CMsg[2];
		    verify += CMsg[3];
		    for (int i = 0; i < CMsg[3]; i++)
		    {
		        verify += CMsg[5 + i];
		    }

		    return CMsg[4] == verify;
	    }

	    /// <summary>
	    /// Takes the high byte of the property word and drops its top bit, so 0x900C gives 0x10.
	    /// </summary>
	    public static byte GetMsgCategoryTypeMsg(TypeMsg cTypeMsg) 
        {
		    return (byte)((cTypeMsg.m_cType >> 8) & 0x7F); 
	    }

	    /// <summary>
	    /// Takes the low byte, so 0x900C gives 0x0C.
	    /// </summary>
	    public static byte GetMsgCmd(TypeMsg cTypeMsg) 
        {
		    return (byte)(cTypeMsg.m_cType & 0xFF);
	    }
	
	    /// <summary>
	    /// Shifting binds tighter than |, so category goes to the high byte and type to the low
	    /// byte: 0x90 and 0x0C give 0x900C.
	    /// </summary>
	    private static uint MakeMsgReq(byte cCategory, byte cType) 
        {
		    return (uint)(((uint)0 ) | cCategory << 8 | (cType));
	    }

	    /// <summary>
	    /// Same packing as MakeMsgReq, used with indices 1 and 2 of a received frame.
	    /// </summary>
	    private static uint MakeMsgProperty(byte cPropertyH, byte cPropertyL) 
        {
		    return ((uint)(cPropertyH << 8) | (cPropertyL));
	    }

	    /// <summary>
	    /// Decodes one 0xF4 frame without dispatching it. The input is copied first, so the
	    /// returned payload does not share the caller's array. Null, empty, a different lead byte
	    /// or a failed checksum all give default(TypeMsg).
	    /// </summary>
	    public static TypeMsg CheckTypeMsg(byte[] data) 
        {
            if(data == null || data.Length < 1)
                return default(TypeMsg);

		    var tmpBuf = new byte[data.Length];
            for (int i = 0; i < tmpBuf.Length; i++)
            {
                tmpBuf[i] = data[i];
            }
		
		    if (tmpBuf[0] == HEADER) 
            {
			    if (!VerifyInterMsg(tmpBuf)) {
				    return default(TypeMsg);
			    }

			    // The payload is every byte from index 5 to the end, not cut to the length in byte
			    // 3.
			    var cTypeMsg = new TypeMsg
				                   {
				                       m_cType = MakeMsgProperty(tmpBuf[1], tmpBuf[2]),
                                       m_CMsg = tmpBuf.Skip(5).Take(tmpBuf.Length).ToArray()
				                   };

                return cTypeMsg;
		    }

		    return default(TypeMsg);
	    }

	    /// <summary>
	    /// Packets under two bytes or with an unknown lead byte are dropped silently. len bounds
	    /// the detect checksum and the payload taken from a 0xF4 frame, while the other length
	    /// checks use data.Length.
	    /// </summary>
	    public static void DataUnPacket(IPEndPoint endpoint, byte[] data, int len)
	    {
            if (data == null || data.Length < 2)
                return;

            if (data[0] == INTER_HEADER)
		    {
                // A detect reply must hold at least 20 bytes: 5 before the name plus the 15-byte
                // name field.
                if (data.Length < (int)HeaderPos.MSG_START_POS + 15)
                    return;

                // DevsDetectCheckSum sums the first len bytes, skipping index 3, and the result
                // must match the byte stored at index 3.
                if (data[3] == DevsDetectCheckSum(data, len))
			    {
                    // The name is bytes 5 to 19 decoded as GB2312, with NUL padding removed and
                    // surrounding whitespace trimmed.
                    string name = System.Text.Encoding.GetEncoding("GB2312").GetString(data, (int)HeaderPos.MSG_START_POS, 15).Replace("\0", "").Trim();
                    string serialNum = string.Empty;
                    // The serial number starts at index 21 and runs up to the first zero byte;
                    // with no zero byte it stays empty. Index 20 is not read.
                    for (int i = 21; i < data.Length; i++)
                    {
                        if (data[i] == 0)
                        {
                            serialNum = System.Text.Encoding.GetEncoding("GB2312").GetString(data, 21, i - 21);
                            break;
                        }
                    }

					// The flag is true when byte 4 is zero, since DEVS_DETECT_REQ (0) plus
					// INTER_MSG_START_POS (4) selects index 4.
					MsgManager.NotifyAes67DeviceSearch(endpoint.Address, name, serialNum, data[(int)RequestType.DEVS_DETECT_REQ + (int)InterMsgPos.INTER_MSG_START_POS] == 0, CommonOperate.New);
			    }
			    return;
		    }
		    else if (data[0] == HEADER) 
            {
			    if (!VerifyInterMsg(data)) return;
                // Take(len) caps the payload at len bytes counted from index 5; a shorter buffer
                // just yields the bytes that remain.
                var tmpCmsg = new TypeMsg {m_cType = MakeMsgProperty(data[1], data[2]), m_CMsg = data.Skip((int) HeaderPos.MSG_START_POS).Take(len).ToArray()};
                // In hex the NMCDataType cases are 0x8901 for LEVEL and 0x9001-0x9003 and
                // 0x9006-0x9008 for the rest, so they sit among the literal 0x900x cases.
                switch (tmpCmsg.m_cType)
                {
                    case (int)NMCDataType.LEVEL:
                        MsgManager.NotifyNMCLevelSetted(tmpCmsg.m_CMsg, endpoint.Address, DeviceCoreType.Digisyn);
                        break;
                    case (int)NMCDataType.PRESET:
                        // 230 bytes is the smallest payload that BytesToMicParam can read; its
                        // last index is 229.
                        if (tmpCmsg.m_CMsg.Length >= 230)
                        {
                            var param = BytesToMicParam(tmpCmsg.m_CMsg);
                            MsgManager.NotifyNMCDeviceSetted("", endpoint.Address, param, DeviceCoreType.Digisyn);
                        }
                        break;
                    case (int)NMCDataType.Power:
                        MsgManager.NotifyNMCPowerSetted(tmpCmsg.m_CMsg, endpoint.Address, DeviceCoreType.Digisyn);
                        break;
                    case (int)NMCDataType.PRESET_SAVE_OK:
                        MsgManager.RaiseNMCSaveSetted(endpoint.Address);
                        break;
				    // This and every other case with an empty body consume the frame with no
				    // notification, the same as default.
				    case 0x9004:
					    break;
				    case 0x900B:
					    break;
                    case 0x900C: 
                        {
                            // Shorter payloads are ignored. Otherwise the first 16 bytes, decoded
                            // as GB2312 and stripped of NULs, are passed where the detect branch
                            // passes the name, with an empty serial number and Update.
                            if (tmpCmsg.m_CMsg.Length >= 16)
                            {
                                string devSN = System.Text.Encoding.GetEncoding("GB2312").GetString(tmpCmsg.m_CMsg, 0, 16).Replace("\0", "").Trim();
                                MsgManager.NotifyAes67DeviceSearch(endpoint.Address, devSN, "", false, CommonOperate.Update);
                            }
					    }
					    break;
                    case (int) NMCDataType.MSG_SYNC:
                        MsgManager.NotifyDanteParaCallback(tmpCmsg.m_CMsg, endpoint.Address, DeviceCoreType.Digisyn);
                        break;
                    case (int)NMCDataType.UPDATE_PRESET_NAME:
                        {
                            // DataPack.ToStruct turns the raw payload into a presetNames struct
                            // before it is forwarded.
                            var presetNames = DataPack.ToStruct<DataStructs.presetNames>(tmpCmsg.m_CMsg);
                            MsgManager.NotifyPresetNameCallback(presetNames, endpoint.Address, DeviceCoreType.Digisyn);
                        }
                        break;
                    case (int)NMCDataType.PRESET_RELOAD:
                        MsgManager.RaiseNMCDevicePresetReloadCallback(string.Empty, IPAddress.None, DeviceCoreType.Dante);
                        break;
                    case 0x9005:
                        break;
                    case 0x9009:
                        break;
                    case 0x900A:
                        break;
				    default:
					    break;
			    }
                return;
            }
            else if(data[0] == 0xCC && data[1] == 0xDD)//设备升级
            {
                MsgManager.NotifyAes67UpgradeDeviceSetted(data,endpoint.Address);
                return;
            }
            else if (data[0] == 0xEE && data[1] == 0xFF) 
            {
                // Same handling as the 0xCC 0xDD branch: the whole received buffer, lead bytes
                // included, goes to the upgrade notification.
                MsgManager.NotifyAes67UpgradeDeviceSetted(data, endpoint.Address);
            }
	    }

        /// <summary>
        /// 数据组包,将data组包成发送指令的格式
        /// </summary>
        /// <param name="data">源数据</param>
        /// <param name="len">数据的长度</param>
        /// <param name="cCategory">MAC模式/第一类指令/第二类指令（选择MAC模式时只能选择第一类指令或第二类指令）/第三类指令（选择MAC模式时只能选择第一类指令或第二类指令）</param>
        /// <param name="cType">type对应指令</param>
        /// <returns>穿透组包后的数据</returns>
        public static byte[] DataPacket(byte[] data,int len,byte cCategory,byte cType) 
        {
            // Builds the layout that VerifyInterMsg checks, so a frame made here passes it on
            // receipt. Example: data {0x01}, len 1, category 0x90, type 0x0C give F4 90 0C 01 92
            // 01, since 0xF4+0x90+0x0C+0x01+0x01 = 402, which wraps to 0x92. A null data, a
            // negative len or a len beyond data's length throws inside the try, is written to the
            // console, and the method returns null.
            try
            {
                TypeMsg cTypeMsg = new TypeMsg { m_cType = MakeMsgReq(cCategory, cType), m_CMsg = new byte[len] };
                Array.Copy(data, 0, cTypeMsg.m_CMsg, 0, len);
                var tmpBuf = new byte[len + (int)HeaderPos.MSG_START_POS];

                tmpBuf[(int)HeaderPos.HEADER_POS] = HEADER;
                tmpBuf[(int)HeaderPos.MSGPROPERTY_POS] = (byte)((cTypeMsg.m_cType >> 8) & 0xFF);
                tmpBuf[(int)HeaderPos.MSGPROPERTY_POS + 1] = (byte)(cTypeMsg.m_cType & 0xFF);
                // Only len's low 8 bits are kept, so a 300-byte payload is announced as 44 while
                // the buffer still holds all 300 bytes.
                tmpBuf[(int)HeaderPos.MSGLEN_POS] = (byte)len;

                byte check_sum = 0;

                check_sum += tmpBuf[(int)HeaderPos.HEADER_POS];
                check_sum += tmpBuf[(int)HeaderPos.MSGPROPERTY_POS];
                check_sum += tmpBuf[(int)HeaderPos.MSGPROPERTY_POS + 1];
                check_sum += tmpBuf[(int)HeaderPos.MSGLEN_POS];

                for (int i = 0; i < len; i++)
                {
                    tmpBuf[(int)HeaderPos.MSG_START_POS + i] = cTypeMsg.m_CMsg[i];
                    check_sum += tmpBuf[(int)HeaderPos.MSG_START_POS + i];
                }

                // Written last because the sum covers bytes 0 to 3 and the payload, which must all
                // be in place first.
                tmpBuf[(int)HeaderPos.CHECKSUM_POS] = check_sum;

                return tmpBuf;
            }catch(Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
	    }

        /// <summary>
        /// Serializes one setup in the order BytesToMicParam reads it. Byte 0 is always 0 and bytes
        /// 1 to 32 are zero padding, so the first field lands at index 33. With two bytes per
        /// ShortToBytes call the list ends at 230 bytes. Byte fields keep only their low 8 bits.
        /// </summary>
        public static List<byte> MicParamToBytes(DataStructs_NMC.tag_setup micParam)
        {
            var data = new List<byte> { 0 };
            data.AddRange(new byte[32]);
            data.AddRange(DataConvert.ShortToBytes(micParam.input.inputAttr[0].mingain));
            data.AddRange(DataConvert.ShortToBytes(micParam.input.inputAttr[0].maxgain));
            data.AddRange(DataConvert.ShortToBytes(micParam.input.inputAttr[0].gain));
            data.Add((byte)micParam.input.inputAttr[0].phant);
            data.Add((byte)micParam.input.inputAttr[0].sensitivity);
            data.Add((byte)micParam.input.inputAttr[0].phase);
            data.Add((byte)micParam.input.inputAttr[0].mute);

            data.Add((byte)micParam.xOver.highpass.bypass);
            data.Add((byte)micParam.xOver.highpass.type);
            data.AddRange(DataConvert.ShortToBytes(micParam.xOver.highpass.gain));
            data.AddRange(DataConvert.ShortToBytes(micParam.xOver.highpass.freq));
            data.Add((byte)micParam.xOver.highpass.taps);

            data.Add((byte)micParam.xOver.lowpass.bypass);
            data.Add((byte)micParam.xOver.lowpass.type);
            data.AddRange(DataConvert.ShortToBytes(micParam.xOver.lowpass.gain));
            data.AddRange(DataConvert.ShortToBytes(micParam.xOver.lowpass.freq));
            data.Add((byte)micParam.xOver.lowpass.taps);

            data.Add((byte)micParam.eq.bypassall);
            // Each of the 12 EQ bands takes 8 bytes (bypass, type, gain, freq, q), filling indexes
            // 58 to 153.
            for (int i = 0; i < 12; i++)
            {
                var eqAttr = micParam.eq.eqAttr[i];
                data.Add((byte)eqAttr.bypass);
                data.Add((byte)eqAttr.qtype);
                data.AddRange(DataConvert.ShortToBytes(eqAttr.gain));
                data.AddRange(DataConvert.ShortToBytes(eqAttr.freq));
                data.AddRange(DataConvert.ShortToBytes(eqAttr.q));
            }

            data.Add((byte)micParam.comp.bypass);
            data.AddRange(DataConvert.ShortToBytes(micParam.comp.splitFreq));

            var highComp = micParam.comp.highComp;
            data.AddRange(DataConvert.ShortToBytes(highComp.gain));
            data.Add((byte)highComp.soft);
            data.AddRange(DataConvert.ShortToBytes(highComp.threshold));
            data.AddRange(DataConvert.ShortToBytes(highComp.ratio));
            data.AddRange(DataConvert.ShortToBytes(highComp.attack));
            data.AddRange(DataConvert.ShortToBytes(highComp.release));

            var lowComp = micParam.comp.lowComp;
            data.AddRange(DataConvert.ShortToBytes(lowComp.gain));
            data.Add((byte)lowComp.soft);
            data.AddRange(DataConvert.ShortToBytes(lowComp.threshold));
            data.AddRange(DataConvert.ShortToBytes(lowComp.ratio));
            data.AddRange(DataConvert.ShortToBytes(lowComp.attack));
            data.AddRange(DataConvert.ShortToBytes(lowComp.release));

            data.Add((byte)micParam.feedback.bypass);
            data.AddRange(DataConvert.ShortToBytes(micParam.feedback.panic_threshold));
            data.AddRange(DataConvert.ShortToBytes(micParam.feedback.flt_depth));
            data.AddRange(DataConvert.ShortToBytes(micParam.feedback.fb_threshold));
            data.AddRange(DataConvert.ShortToBytes(micParam.feedback.bw));
            data.AddRange(DataConvert.ShortToBytes(micParam.feedback.step));
            // Each of the 8 feedback filter groups takes 5 bytes, filling indexes 190 to 229.
            for (int i = 0; i < 8; i++)
            {
                var fgroup = micParam.feedback.fltGroup[i];
                data.Add((byte)fgroup.type);
                data.AddRange(DataConvert.ShortToBytes(fgroup.gain));
                data.AddRange(DataConvert.ShortToBytes(fgroup.fc));
            }

            return data;
        }

        /// <summary>
        /// Expects at least 230 bytes; a shorter array throws IndexOutOfRangeException. Bytes 1 to
        /// 32 are skipped. Shorts are read big-endian, so 0x01 0x2C gives 300.
        /// </summary>
        public static DataStructs_NMC.tag_setup BytesToMicParam(byte[] msgVec)
        {
            // Offsets are fixed and must match MicParamToBytes; a field added or moved on one side
            // shifts every later field on the other. Byte 0 is read back as PresetId.
            var micParam = new DataStructs_NMC.tag_setup(0);
            micParam.PresetId = msgVec[0];
            // The short cast makes each pair signed, so 0xFF 0x38 gives -200.
            micParam.input.inputAttr[0].mingain = (short)((msgVec[33] << 8) | msgVec[34]);
            micParam.input.inputAttr[0].maxgain = (short)((msgVec[35] << 8) | msgVec[36]);
            micParam.input.inputAttr[0].gain = (short)((msgVec[37] << 8) | msgVec[38]);
            micParam.input.inputAttr[0].phant = msgVec[39];
            micParam.input.inputAttr[0].sensitivity = msgVec[40];
            micParam.input.inputAttr[0].phase = msgVec[41];
            micParam.input.inputAttr[0].mute = msgVec[42];

            micParam.xOver.highpass.bypass = msgVec[43];
            micParam.xOver.highpass.type = msgVec[44];
            micParam.xOver.highpass.gain = (short)((msgVec[45] << 8) | msgVec[46]);
            micParam.xOver.highpass.freq = (short)((msgVec[47] << 8) | msgVec[48]);
            micParam.xOver.highpass.taps = msgVec[49];

            micParam.xOver.lowpass.bypass = msgVec[50];
            micParam.xOver.lowpass.type = msgVec[51];
            micParam.xOver.lowpass.gain = (short)((msgVec[52] << 8) | msgVec[53]);
            micParam.xOver.lowpass.freq = (short)((msgVec[54] << 8) | msgVec[55]);
            micParam.xOver.lowpass.taps = msgVec[56];

            micParam.eq.bypassall = msgVec[57];
            for (int i = 0; i < 12; i++)
            {
                // Band i starts at 58 + 8*i, so band 11 occupies 146 to 153 and the compressor
                // begins at 154.
                micParam.eq.eqAttr[i] = new DataStructs.poeEq_attr
                {
                    bypass = msgVec[58 + 8 * i],
                    qtype = msgVec[59 + 8 * i],
                    gain = (short)((msgVec[60 + 8 * i] << 8) | msgVec[61 + 8 * i]),
                    freq = (short)((msgVec[62 + 8 * i] << 8) | msgVec[63 + 8 * i]),
                    q = (short)((msgVec[64 + 8 * i] << 8) | msgVec[65 + 8 * i]),
                };
            }

            micParam.comp.bypass = msgVec[154];
            micParam.comp.splitFreq = (short)((msgVec[155] << 8) | msgVec[156]);
            micParam.comp.highComp.gain = (short)((msgVec[157] << 8) | msgVec[158]);
            micParam.comp.highComp.soft = msgVec[159];
            micParam.comp.highComp.threshold = (short)((msgVec[160] << 8) | msgVec[161]);
            micParam.comp.highComp.ratio = (short)((msgVec[162] << 8) | msgVec[163]);
            micParam.comp.highComp.attack = (short)((msgVec[164] << 8) | msgVec[165]);
            micParam.comp.highComp.release = (short)((msgVec[166] << 8) | msgVec[167]);
            micParam.comp.lowComp.gain = (short)((msgVec[168] << 8) | msgVec[169]);
            micParam.comp.lowComp.soft = msgVec[170];
            micParam.comp.lowComp.threshold = (short)((msgVec[171] << 8) | msgVec[172]);
            micParam.comp.lowComp.ratio = (short)((msgVec[173] << 8) | msgVec[174]);
            micParam.comp.lowComp.attack = (short)((msgVec[175] << 8) | msgVec[176]);
            micParam.comp.lowComp.release = (short)((msgVec[177] << 8) | msgVec[178]);

            micParam.feedback.bypass = msgVec[179];
            micParam.feedback.panic_threshold = (short)((msgVec[180] << 8) | msgVec[181]);
            // Cast to ushort, so unlike the other pairs it is never negative: 0xFF 0x38 gives
            // 65336.
            micParam.feedback.flt_depth = (ushort)((msgVec[182] << 8) | msgVec[183]);
            micParam.feedback.fb_threshold = (short)((msgVec[184] << 8) | msgVec[185]);
            micParam.feedback.bw = (short)((msgVec[186] << 8) | msgVec[187]);
            micParam.feedback.step = (short)((msgVec[188] << 8) | msgVec[189]);
            for (int i = 0; i < 8; i++)
            {
                // Group i starts at 190 + 5*i, so group 7 reads 225 to 229.
                micParam.feedback.fltGroup[i] = new DataStructs.flt_group()
                {
                    type = msgVec[190 + i * 5],
                    gain = (short)((msgVec[191 + i * 5] << 8) | msgVec[192 + i * 5]),
                    fc = (short)((msgVec[193 + i * 5] << 8) | msgVec[194 + i * 5]),
                };
            }

            return micParam;
        }
    }
}
