/*
 * Declares sequential, Pack = 1 struct layouts for camera tracking and PTZ camera control, so they
 * marshal to and from raw byte buffers with no hidden padding. tag_camtrack is a 16-byte header
 * followed by MAX_MIC_NUM mic_set entries of 40 bytes each: 16 + 64 × 40 = 2576 bytes. Each struct
 * with array fields has an int-argument constructor. It sets every field and allocates each array
 * at exactly its SizeConst length, since a default-constructed struct leaves those arrays null.
 */
using System;
using System.Runtime.InteropServices;

namespace DSP.Protocol
{
    public class DataStructs_VoiceTrack
    {
        public DataStructs_VoiceTrack()
        {
        }
        /// <summary>
        /// Both limits feed the SizeConst of the arrays below, so changing one changes every struct
        /// that embeds them. Each extra command byte adds one byte to mic_set, and each extra mic
        /// adds 40 bytes to tag_camtrack.
        /// </summary>
        public const int MAX_MIC_NUM = 64;
        public const int MAX_CMD_LENGTH = 32;
        /* bcba : camera tracking */
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct tag_camtrack
        {
            /// <summary>
            /// The constructor sets it to 0xBCBA; it occupies the first four bytes of the
            /// marshalled block.
            /// </summary>
            public UInt32 magic; // bcba
            public Int16 threshold;
            public UInt16 retry_time;
            public Byte retry_num;
            public Byte def_mic;
            public Byte back_time;
            public Byte response_time;
            public Byte track_enable;  // enable for speak tracking.
            /// <summary>
            /// The three pad bytes bring the header to 16 bytes: 4 + 2 + 2 + five single bytes + 3.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public Byte[] pad;   
            // 1-n camera's or audio selector's control info
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIC_NUM)]
            public mic_set[] mic_setting;
            /// <summary>
            /// flag is never read. The constructor allocates pad and builds all 64 mic_set entries
            /// through their own constructor, so every nested cmd array is allocated as well.
            /// </summary>
            public tag_camtrack(int flag)
            {
                this.magic = 0xBCBA;
                track_enable = 0;
                pad = new Byte[3];
                threshold = 0;
                retry_time=0;
                retry_num = 0;
                def_mic = 0;
                back_time = 0;
                response_time = 0;
                this.mic_setting = new mic_set[MAX_MIC_NUM];
                for (int i = 0; i < MAX_MIC_NUM; i++)
                {
                    mic_setting[i] = new mic_set(0);
                }

            }
        }
        /// <summary>
        /// Eight single-byte fields plus the MAX_CMD_LENGTH command buffer make each entry 40
        /// bytes, which is the stride of tag_camtrack's mic_setting array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct mic_set
        {
            public Byte cmdLen;  
            public Byte priority; 
            public Byte nserial;
            public  Byte cmd_enable;
            public  Byte mic_enable; 
            public Byte ptzaddr;
	        public Byte ptztype;
	        public Byte preset;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_CMD_LENGTH)]
            public Byte[] cmd;
            public mic_set(int flag)
            {
                cmdLen = 0;
                priority = 0;
                nserial = 0;
                cmd_enable = 0;
                mic_enable = 0;
                ptzaddr = 0;
                ptztype = 0;
                preset = 0;
                cmd = new Byte[MAX_CMD_LENGTH];
            }
        }

        /* camera control structure */
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct tag_camctrl
        {
            /// <summary>
            /// Six bytes plus 2 pad, then the 4-byte address and the port: 14 bytes.
            /// </summary>
            public Byte nserial;
            public Byte ptzaddr;
            public Byte ptztype;   // protocol type.0-pelco-p, 1-pelco-d 
            public Byte speed;
            public Byte preset;
            public Byte opttype;// 0 goto preset,1 set preset 
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public Byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public Byte[] ipaddr;  // 网络摄像机地址(nserial 4、5)
            /// <summary>
            /// Marshalled in host byte order; nothing here converts it to network order.
            /// </summary>
            public UInt16 port;
            /// <summary>
            /// flag is ignored; pad and ipaddr are allocated at their exact SizeConst lengths of 2
            /// and 4.
            /// </summary>
            public tag_camctrl(int flag)
            {
                nserial = 0;
                ptzaddr = 0;
                ptztype = 0;
                speed = 0;
                preset = 0;
                opttype = 0;
                pad = new Byte[2];
                ipaddr = new Byte[4];
                port = 0;
            }
        }
        /* camera control structure */
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct tag_cameracmd
        {
            /// <summary>
            /// This struct marshals to 36 bytes: nserial, cmdLength, 2 pad bytes and the 32-byte
            /// cmd buffer.
            /// </summary>
            public Byte nserial;
            public Byte cmdLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public Byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_CMD_LENGTH)]
            public Byte[] cmd;
            public tag_cameracmd(int flag)
            {
                nserial = 0;
                pad = new Byte[2];
                cmdLength = 0;
                cmd = new Byte[MAX_CMD_LENGTH];
            }
        }
        /// <summary>
        /// Holds no arrays, so it needs no constructor. Four single bytes followed by a UInt32 give
        /// an 8-byte layout, with CtrlType at offset 4.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct PtzCmd_t
        {
            public Byte SerialNum;
            public Byte PtzAddr;
            public Byte PtzProtocol;
            public Byte Param;
            public UInt32 CtrlType;
        };
    }
}
