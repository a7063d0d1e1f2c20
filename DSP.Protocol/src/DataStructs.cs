/*
 * Defines managed mirrors of the fixed-size binary records exchanged with a DSP audio processor:
 * device and network identity, per-channel input and output settings, processing blocks, mixers,
 * Dante network audio, control panels, users and roles, camera tracking and level meters. Each
 * type's layout attributes (Sequential or Explicit layout, Pack, and MarshalAs
 * ByValArray/ByValTStr SizeConst) set exactly how many bytes it occupies and in what order, so the
 * interop marshaler can copy it to or from a raw buffer. Larger records nest smaller ones;
 * tag_setup, for example, embeds the input, module, mixer, output and group records in sequence.
 * Many structs have an int-parameter constructor that allocates every fixed-size array; a default
 * instance leaves those arrays null. Several records carry opaque byte buffers that callers
 * reinterpret through typed views such as union_pannelMenuValue.
 */
using System;
using System.Runtime.InteropServices;

namespace DSP.Protocol
{
    /// <summary>
    /// Holds only compile-time constants and nested types, with no instance state. The constants
    /// feed MarshalAs SizeConst values, so changing one resizes every record that uses it and
    /// shifts the byte offset of every field after it.
    /// </summary>
    public class DataStructs
    {

        /// <summary>
        /// Sizes the section arrays of both tag_eq and tag_poeeq: 12 sections of five Int16 fields,
        /// 120 bytes.
        /// </summary>
        public const int MAX_EQ_SECTION = 12;              //eq段数
        /// <summary>
        /// Sizes tag_geq.eqAttr: 31 single-Int16 entries, 62 bytes after that record's 6-byte
        /// header.
        /// </summary>
        public const int MAX_GEQ_SECTION = 31;             //geq段数
        public const int MAX_RELAY = 8;                    //继电器路数
        /// <summary>
        /// Sizes tag_feedback.fltGroup; that record's constructor allocates a literal 16, which
        /// equals this value.
        /// </summary>
        public const int FEEDBACK_FILTERS_NUM = 16;          //陷波滤波器数量
        public const int AUTOMIXER_CHANNEL_NUM = 34;       //自动混音通道数
        public const int MAX_MIXER_OUTPUT = 34;            //Mixer 最大输出
        /// <summary>
        /// Three more than MAX_INPUT_NUM; it sets the length of every per-row gain and delay array
        /// in tag_mixer, 37 Int16 values or 74 bytes per row.
        /// </summary>
        public const int MAX_MIXER_INPUT = 37;             //Mixer最大输入
        /// <summary>
        /// Sizes tag_input, the tag_aec_selector masks and tag_setup's in1..in5. tag_output and
        /// tag_setup's out1..out4 are also allocated with this constant, so it has to stay equal to
        /// MAX_OUTPUT_NUM for those arrays to match their declared sizes.
        /// </summary>
        public const int MAX_INPUT_NUM = 34;               //最大输入数
        public const int MAX_OUTPUT_NUM = 34;              //最大输出数
        public const int MAX_GPIO_DATA_LEN = 32;           //GPIO最大数据长度
        public const int MAX_GPIO_NUM = 8;                 //GPIO个数
        public const int MAX_USERS_NUM = 8;                //最大用户数
        public const int MAX_ROLES_NUM = 4;                //最大角色数
        /// <summary>
        /// Length of nearly every 16-byte name or text buffer in these records, not only Dante
        /// ones: channel, preset, user, password and version fields. As a ByValTStr it allows 15
        /// characters plus the terminating null.
        /// </summary>
        public const int MAX_DANTE_NAME = 16;              //设备名字的最大长度
        public const int MAX_FLOW_NUM = 32;                //最大的flow数
        /// <summary>
        /// Sizes dante_flow.slots; _flow.slots uses a literal 8, the same value.
        /// </summary>
        public const int MAX_SLOT_NUM = 8;                 //最大的槽数
        /// <summary>
        /// Sizes the subscription array of dante_device_rxsub_t and the channel-name array of
        /// dante_device_txchannel_name_t.
        /// </summary>
        public const int MAX_DANTE_CHANNEL_NUM = 32;       //最大的语音通道数
        /// <summary>
        /// Sizes nmc_devInfo: 32 entries of 56 bytes, 1792 bytes.
        /// </summary>
        public const int MAX_MEDIA_DEVICES = 32;
        /// <summary>
        /// Sizes tag_pannel_info.menu (32 entries of 460 bytes) and also the name list of
        /// dante_network_devices_t.
        /// </summary>
        public const int MAX_SUPPORT_MENU = 32;              //面板最大支持 操作菜单
        /// <summary>
        /// Number of ncp_1_menu entries in tag_ncp_1_info: 8 × 460 = 3680 bytes.
        /// </summary>
        public const int NCP_1_KEYS_NUM = 8;                 //ncp面板按键个数
        /// <summary>
        /// cmd_codes.code always has this many bytes, whatever clen says.
        /// </summary>
        public const int CMD_CODE_NUM = 32;                  //红外码数组大小
        /// <summary>
        /// 10 cmd_codes of 44 bytes each make 440 bytes, exactly the declared Size of
        /// union_pannelMenuValue.
        /// </summary>
        public const int PANNEL_CMD_NUM = 10;                //面板支持的动作命令个数
        /// <summary>
        /// Sizes tag_logfileinfo.filelist and is also the count its constructor writes into files.
        /// </summary>
        public const int MAX_LOG_FILES_NUMS = 4;
        /// <summary>
        /// Sizes each tag_logfile.name buffer and is also the constructor's initial size value.
        /// </summary>
        public const int MAX_LOG_FILENAME_LEN = 24;

        #region System

        #region System System Parameter Struct
        /// <summary>
        /// Marshals as a 4-byte count followed by 4 entries of 28 bytes each, 116 bytes in total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_logfileinfo
        {
            public UInt32 files;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_LOG_FILES_NUMS)]
            public tag_logfile[] filelist;
            /// <summary>
            /// Use this constructor rather than default: a default instance has a null filelist,
            /// and each entry must be built with tag_logfile(0) to get its 24-byte name buffer.
            /// </summary>
            public tag_logfileinfo(int flag)
            {
                // files starts at the full capacity, 4, not 0.
                files = DataStructs.MAX_LOG_FILES_NUMS;
                filelist = new tag_logfile[DataStructs.MAX_LOG_FILES_NUMS];
                for (int i = 0; i < DataStructs.MAX_LOG_FILES_NUMS; i++)
                {
                    filelist[i] = new tag_logfile(0);
                }
            }
        };

        /// <summary>
        /// Has no StructLayout attribute, but C# structs default to sequential layout: a UInt32
        /// followed by 24 bytes, 28 in all.
        /// </summary>
        public struct tag_logfile
        {
            public UInt32 size;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_LOG_FILENAME_LEN)]
            public byte[] name;
            public tag_logfile(int flag)
            {
                // size starts at 24, the name buffer's length, rather than at zero.
                size = DataStructs.MAX_LOG_FILENAME_LEN;
                name = new byte[DataStructs.MAX_LOG_FILENAME_LEN];
            }
        }

        /// <summary>
        /// 16 bytes: cpuid, then three 4-byte arrays. The addresses are raw byte arrays, not
        /// integers, so no byte-order conversion applies to them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_ip
        {
            public UInt32 cpuid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;
            /// <summary>
            /// A default tag_ip has null address arrays; this constructor allocates all three at
            /// their 4-byte marshal size.
            /// </summary>
            public tag_ip(int falg)
            {
                cpuid = 0;
                ipaddr = new byte[4];
                netmask = new byte[4];
                gateway = new byte[4];
            }
        }

        /// <summary>
        /// A class, not a struct, so copies share one instance. Explicit layout with Size 3 places
        /// each flag in its own byte at offsets 0, 1 and 2. devInfo holds dev_lock and dev_dsp_rb
        /// as separate bytes at offsets 64 and 65.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 3)]
        public class dev_switch
        {
            [FieldOffset(0)]
            public byte dev_lock;

            [FieldOffset(1)]
            public byte dev_dsp_rb;

            [FieldOffset(2)]
            public byte dev_dm_enable;
        }

        /// <summary>
        /// Under Pack 4 the fields fall at: name 4, ipaddr 20, netmask 24, gateway 28, macaddr
        /// 32–37, pad4 38–39, version 40, ssid 56, dm_ipaddr 68, uart 96 and senceInfo 104. The
        /// record is 360 bytes, the last 256 being 16 presetName entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct devInfo
        {
            public System.UInt16 tag;
            public byte device_type;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public byte[] name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] macaddr;
            /// <summary>
            /// Fills bytes 38–39 after the 6-byte MAC, so version starts at offset 40 and ssid
            /// lands on the 4-byte boundary at 56.
            /// </summary>
            public Int16 pad4;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string version;
            public System.UInt32 ssid;
            public byte devcie_sub_type;
            public byte modulelist;
            public System.UInt16 oem_brand;
            public byte dev_lock;
            public byte dev_dsp_rb;
            public byte scenesave;
            public byte dm_master;
            /// <summary>
            /// Occupies offsets 68–71, right after the four single-byte flags at 64–67.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] dm_ipaddr;
            public byte no;
            public byte scene;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] pad2;
            public byte localtx;
            public byte localrx;
            public byte dantetx;
            public byte danterx;
            public byte certified;
            public byte control_reply_on;
            /// <summary>
            /// Sits at 86–87; the two bytes before it keep it 2-byte aligned with no implicit
            /// padding.
            /// </summary>
            public System.UInt16 control_port;
            public byte dspType;
            public byte privilege_active;
            public byte dhcp;
            public byte video_dpi;            //视频输出分辨率(Enum_VideoDpi)，原为1字节预留
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] mc10_ip;              //吸顶麦克风(MC10)的IP，原为4字节预留
            /// <summary>
            /// Two 4-byte tag_uart entries at offsets 96–103.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public tag_uart[] uart;
            /// <summary>
            /// Holds 16 names, one more than presetNames, which holds 15.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public presetName[] senceInfo;
        }

        /// <summary>
        /// Four single-byte settings, 4 bytes. A byte cannot hold a raw rate such as 115200, so
        /// baudRate can only be a code.
        /// </summary>
        public struct tag_uart
        {
            public byte baudRate;
            public byte dataBit;
            public byte stopBit;
            public byte checkBit;
        }
        #endregion

        #region Input Output Struct
        //input cmd
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_input
        {
            /// <summary>
            /// The record is 2 + 34 × 40 = 1362 bytes. The array's alignment is 2, so inputAttr
            /// follows this count directly with no padding.
            /// </summary>
            public Int16 input_num;       //通道数量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_INPUT_NUM)]
            public input_attr[] inputAttr;    //通道属性
            public tag_input(int flag)
            {
                // The count defaults to the full capacity, 34.
                input_num = DataStructs.MAX_INPUT_NUM;       //通道数量
                inputAttr = new input_attr[DataStructs.MAX_INPUT_NUM];    //通道属性
                for (int i = 0; i < DataStructs.MAX_INPUT_NUM; i++)
                {
                    // Each element is built with its own constructor so that its 16-byte name
                    // buffer exists; a default element's name is null.
                    inputAttr[i] = new input_attr(0);
                }
            }
        };


        /// <summary>
        /// 40 bytes per channel: eight Int16 fields (16 bytes), a 16-byte name, then four Int16
        /// fields (8 bytes).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct input_attr
        {
            public Int16 channelID;        //通道号
            public Int16 mute;            //mute状态
            public Int16 gain;            //增益
            public Int16 maxgain;            //最大增益
            public Int16 mingain;            //最小增益
            public Int16 phase;           //相位 Deprecated
            public Int16 phant;           //幻像电源
            public Int16 sensitivity;     //灵敏度
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] name;			//name len maxmum 17
            public Int16 type;            //模拟/数字/usb..
            public Int16 freq;            //采样率
            public Int16 level;           //级别
            public Int16 link;             //是否link
            /// <summary>
            /// Zeroes everything except the gain limits, which default to maxgain 1200 and mingain
            /// -7200; output_attr defaults both limits to 0.
            /// </summary>
            public input_attr(int flag)
            {
                channelID = 0;       //通道号
                mute = 0;      //主mute状态       
                gain = 0;           //增益
                phant = 0;          //幻像电源
                sensitivity = 0;    //灵敏度   
                // MAX_DANTE_NAME is 16, matching this field's literal SizeConst of 16.
                name = new byte[DataStructs.MAX_DANTE_NAME];
                type = 0;       //模拟/数字/usb..
                freq = 0;      //采样率
                level = 0;      //级别
                link = 0;       //是否link
                phase = 0;
                maxgain = 1200;
                mingain = -7200;
            }
        };

        /// <summary>
        /// Same shape as tag_input, but both the array's SizeConst and its allocated length come
        /// from MAX_INPUT_NUM. Size is 2 + 34 × 34 = 1158 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_output
        {
            public Int16 output_num;        //通道数量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_INPUT_NUM)]
            public output_attr[] outputAttr;    //通道属性
            public tag_output(int flag)
            {
                output_num = DataStructs.MAX_INPUT_NUM;        //通道数量
                outputAttr = new output_attr[DataStructs.MAX_INPUT_NUM];    //通道属性
                for (int i = 0; i < DataStructs.MAX_INPUT_NUM; i++)
                {
                    outputAttr[i] = new output_attr(0);
                }
            }
        };


        /// <summary>
        /// 34 bytes per channel: seven Int16 fields, a 16-byte name, then link and type. There is
        /// no phantom-power field, and link comes before type, the reverse of input_attr's order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct output_attr
        {
            public Int16 channelID;        //通道号
            public Int16 mute;            //mute     
            public Int16 gain;            //增益
            public Int16 maxgain;         //最大gain
            public Int16 mingain;         //最小gain
            public Int16 phase;           //相位
            public Int16 sensitivity;     //灵敏度
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] name;
            public Int16 link;              //是否link
            public Int16 type;              //输出类型

            /// <summary>
            /// Leaves maxgain and mingain at 0, unlike input_attr's constructor.
            /// </summary>
            public output_attr(int flag)
            {
                channelID = 0;       //通道号
                mute = 0;     //主mute           
                gain = 0;           //增益
                sensitivity = 0;    //灵敏度
                name = new byte[DataStructs.MAX_DANTE_NAME];
                link = 0;       //是否link
                maxgain = 0;
                mingain = 0;
                phase = 0;
                type = 0;
            }
        };
        /// <summary>
        /// 2 + 2 + 12 × 10 = 124 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_eq
        {
            public Int16 bypassall;          //整体bypass
            public Int16 nsection;           //段数                  
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_EQ_SECTION)]
            public eq_attr[] eqAttr;//eq段属性
            /// <summary>
            /// eq_attr holds no arrays, so the zeroed default elements can be marshalled as they
            /// are; only the outer array needs allocating.
            /// </summary>
            public tag_eq(int flag)
            {
                bypassall = 0;          //整体bypass
                nsection = DataStructs.MAX_EQ_SECTION;           //段数                  
                eqAttr = new eq_attr[DataStructs.MAX_EQ_SECTION];   //eq段属性
            }
        };

        /// <summary>
        /// Three Int16 header fields and 31 gains: 6 + 62 = 68 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_geq
        {
            public Int16 bypassall;          //整体bypass            
            public Int16 q;                   //支持Q值调节
            public Int16 nsection;           //段数             
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_GEQ_SECTION)]
            public geq_attr[] eqAttr;//eq段属性
            /// <summary>
            /// Defaults to q = 20 and a section count equal to the 31-entry capacity.
            /// </summary>
            public tag_geq(int flag)
            {
                bypassall = 0;          //整体bypass            
                q = 20;                   //支持Q值调节
                nsection = DataStructs.MAX_GEQ_SECTION;           //段数             
                eqAttr = new geq_attr[DataStructs.MAX_GEQ_SECTION];   //eq段属性
            }
        };

        /// <summary>
        /// 10 bytes in the order bypass, qtype, freq, gain, q. poeEq_attr swaps gain and freq, so
        /// the two cannot be copied byte-for-byte into each other.
        /// </summary>
        public struct eq_attr
        {
            public Int16 bypass;
            public Int16 qtype;
            public Int16 freq;
            public Int16 gain;
            public Int16 q;
        }

        /// <summary>
        /// One Int16, so a GEQ section array is nothing but its gain values.
        /// </summary>
        public struct geq_attr
        {
            public Int16 gain;
        }

        /// <summary>
        /// 6 bytes; tag_feedback holds 16 of them, 96 bytes.
        /// </summary>
        public struct flt_group
        {
            public Int16 type;
            public Int16 fc;
            public Int16 gain;
        }

        /// <summary>
        /// 10 bytes. tag_crossover uses two of these, high-pass first.
        /// </summary>
        public struct tapspass
        {
            public Int16 bypass;
            public Int16 type;
            public Int16 taps;
            public Int16 freq;
            public Int16 gain;
        }

        /// <summary>
        /// 8 bytes in the order bypass, gain, q, freq, which differs from eq_attr's order.
        /// </summary>
        public struct shelf_attr
        {
            public Int16 bypass;
            public Int16 gain;
            public Int16 q;
            public Int16 freq;
        }

        /// <summary>
        /// 12 bytes. Only the two thresholds are signed, so they alone may be negative; bypass,
        /// ratio and the times are unsigned.
        /// </summary>
        public struct tag_agc
        {
            public System.UInt16 bypass;
            public System.Int16 threshold;
            public System.Int16 tar_threshold;
            public System.UInt16 ratio;
            public System.UInt16 attacktime;
            public System.UInt16 releasetime;
        }

        /// <summary>
        /// Eight Int16 fields, then two 12-byte bands: 16 + 24 = 40 bytes. The fields follow one
        /// another with no padding.
        /// </summary>
        public struct tag_compress
        {
            public Int16 bypass;
            public Int16 soft;
            public Int16 gain;
            public Int16 threshold;
            public Int16 ratio;
            public Int16 attack;
            public Int16 release;
            public Int16 splitFreq;         //分频点
            public comp_attr highComp;      //高频段
            public comp_attr lowComp;       //低频段
        }

        /// <summary>
        /// 分频压缩器的一个频段
        /// </summary>
        public struct comp_attr
        {
            /// <summary>
            /// comp_attr lists gain before soft, whereas tag_compress lists soft before gain, so
            /// the band fields cannot be read at the same relative offsets.
            /// </summary>
            public Int16 gain;
            public Int16 soft;
            public Int16 threshold;
            public Int16 ratio;
            public Int16 attack;
            public Int16 release;
        }

        /// <summary>
        /// Three Int16 fields, 6 bytes, with the delay held in two separate parts.
        /// </summary>
        public struct tag_delay
        {
            public Int16 bypass;
            public Int16 ms;
            public Int16 us;
        }

        /// <summary>
        /// 6 bytes; unlike most processing blocks here, it has no bypass field.
        /// </summary>
        public struct tag_echo
        {
            public Int16 pre_delay;
            public Int16 delay;
            public Int16 gain;
        }

        /// <summary>
        /// Five Int16 fields, 10 bytes.
        /// </summary>
        public struct tag_expander
        {
            public Int16 bypass;
            public Int16 threshold;
            public Int16 ratio;
            public Int16 attack;
            public Int16 release;
        }

        /// <summary>
        /// 12 bytes. threshold and depth are signed, while bypass and the three times are unsigned.
        /// </summary>
        public struct tag_gate
        {
            public System.UInt16 bypass;
            public System.Int16 threshold;
            public System.Int16 depth;
            public System.UInt16 holdtime;
            public System.UInt16 attacktime;
            public System.UInt16 releasetime;
        }

        /// <summary>
        /// 18 bytes. Its first seven fields follow the same order as tag_compress's first seven;
        /// two extra thresholds then replace the split-band data.
        /// </summary>
        public struct tag_limit
        {
            public Int16 bypass;
            public Int16 soft;
            public Int16 gain;
            public Int16 threshold;
            public Int16 ratio;
            public Int16 attack;
            public Int16 release;
            public Int16 attack_threshold;  //启动门限
            public Int16 release_threshold; //释放门限
        }


        /// <summary>
        /// 20 bytes: highpass at offset 0, lowpass at offset 10.
        /// </summary>
        public struct tag_crossover
        {
            public tapspass highpass;
            public tapspass lowpass;
            /// <summary>
            /// Produces the same zeroed values as default; tapspass has no arrays to allocate.
            /// </summary>
            public tag_crossover(int flag)
            {
                highpass = new tapspass();
                lowpass = new tapspass();
            }
        };


        /// <summary>
        /// 16 bytes with highshelf first; the constructor gives the same zeroed values as default.
        /// </summary>
        public struct tag_highlowshelf
        {
            public shelf_attr highshelf;
            public shelf_attr lowshelf;
            public tag_highlowshelf(int flag)
            {
                highshelf = new shelf_attr();
                lowshelf = new shelf_attr();
            }
        };


        /// <summary>
        /// Two UInt16 fields, 4 bytes.
        /// </summary>
        public struct tag_aec
        {
            public System.UInt16 bypass;			//是否bypass
            public System.UInt16 mode;				//模式
            public tag_aec(int flag)
            {
                bypass = 0;			//是否bypass
                mode = 0;				//模式                
            }
        };

        /// <summary>
        /// Three UInt16 fields, 6 bytes; gain is unsigned here.
        /// </summary>
        public struct tag_fsfeedback
        {
            public System.UInt16 bypass;			//是否bypass
            public System.UInt16 mode;			//模式
            public System.UInt16 gain;			//threshold
            public tag_fsfeedback(int flag)
            {
                bypass = 0;
                mode = 0;			//模式       
                gain = 0;			//threshold  
            }
        };

        /// <summary>
        /// 4 + 34 × 6 = 208 bytes. tag_setup embeds this type twice, as aec_selector and as
        /// ans_selector.
        /// </summary>
        public struct tag_aec_selector
        {
            public System.UInt16 input_num;
            public System.UInt16 output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_INPUT_NUM)]
            public selector_mask[] input_mask;
            /// <summary>
            /// Both counts start at 0. Each mask is built with selector_mask(0) so that all 34
            /// entries carry their 3-word array.
            /// </summary>
            public tag_aec_selector(int flag)
            {
                input_num = 0;
                output_num = 0;
                input_mask = new selector_mask[DataStructs.MAX_INPUT_NUM];
                for (int i = 0; i < input_mask.Length; i++)
                {
                    input_mask[i] = new selector_mask(0);
                }
            }
        };
        /// <summary>
        /// Three UInt16 words, 48 bits in 6 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct selector_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public System.UInt16[] mask;
            public selector_mask(int flag)
            {
                mask = new UInt16[3];
            }
        }

        /// <summary>
        /// Two counts, then three parallel arrays of 34 rows each (masks of 6 bytes, gain and delay
        /// rows of 74 bytes), then a trailing pad: 4 + 204 + 2516 + 2516 + 2 = 5242 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_mixer
        {
            public System.Int16 input_num;			//输入  
            public System.Int16 output_num;			//输出
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_MIXER_OUTPUT)]
            public mixer_intput_mask[] input_mask; //MAX_INPUT_NUM
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_MIXER_OUTPUT)]
            public mixer_input_gain[] input_gain;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_MIXER_OUTPUT)]
            public mixer_input_delay[] input_delay;
            /// <summary>
            /// The pad comes after all three arrays, not between the counts and the arrays.
            /// </summary>
            public Int16 pad;
            /// <summary>
            /// A default row in any of the three arrays has a null inner array, so all three loops
            /// are needed before every row can be written.
            /// </summary>
            public tag_mixer(int flag)
            {
                input_num = 0;			//输入  
                output_num = 0;			//输出
                pad = 0;
                input_mask = new mixer_intput_mask[DataStructs.MAX_MIXER_OUTPUT]; //MAX_INPUT_NUM
                input_gain = new mixer_input_gain[DataStructs.MAX_MIXER_OUTPUT];
                input_delay = new mixer_input_delay[DataStructs.MAX_MIXER_OUTPUT];
                for (int i = 0; i < input_mask.Length; i++)
                {
                    input_mask[i] = new mixer_intput_mask(0);
                }
                for (int i = 0; i < input_gain.Length; i++)
                {
                    input_gain[i] = new mixer_input_gain(0);
                }
                for (int i = 0; i < input_delay.Length; i++)
                {
                    input_delay[i] = new mixer_input_delay(0);
                }
            }
        };
        /// <summary>
        /// Three UInt16 words, 48 bits, per mixer row.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct mixer_intput_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public System.UInt16[] input_mask;
            public mixer_intput_mask(int flag)
            {
                input_mask = new UInt16[3];
            }
        };

        /// <summary>
        /// 37 Int16 entries per row, 74 bytes, indexed 0..36.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct mixer_input_gain
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_MIXER_INPUT)]
            public System.Int16[] input_gain;
            public mixer_input_gain(int flag)
            {
                input_gain = new Int16[DataStructs.MAX_MIXER_INPUT];
            }
        };
        /// <summary>
        /// Has no StructLayout attribute but lays out sequentially by default: 37 Int16 entries, 74
        /// bytes, the same shape as mixer_input_gain.
        /// </summary>
        public struct mixer_input_delay
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_MIXER_INPUT)]
            public System.Int16[] input_delay;
            public mixer_input_delay(int flag)
            {
                input_delay = new Int16[DataStructs.MAX_MIXER_INPUT];
            }
        };
        /// <summary>
        /// Seven 2-byte fields, then 16 flt_group entries: 14 + 96 = 110 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_feedback
        {
            public System.UInt16 bypass;			//是否bypass
            public System.Int16 panic_threshold;	//门限
            public System.Int16 fb_threshold;		//等级变化门限
            public System.Int16 bw;				//带宽
            public System.UInt16 flt_depth;		//陷波深度
            public System.Int16 step;				//调整步长
            public System.Int16 nsection;		//段数
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.FEEDBACK_FILTERS_NUM)]
            public flt_group[] fltGroup;
            public tag_feedback(int flag)
            {
                bypass = 0;			//是否bypass
                panic_threshold = 0;	//门限
                flt_depth = 0;		//陷波深度
                bw = 0;				//带宽
                // The section count defaults to 8, while fltGroup below always holds 16 entries.
                nsection = 8;		//段数
                fb_threshold = 0;		//等级变化门限
                step = 0;				//调整步长
                fltGroup = new flt_group[16];
            }
        };

        /// <summary>
        /// Five Int16 fields, then 34 chanels of 8 bytes: 10 + 272 = 282 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_gainsharing_mixer
        {
            public System.Int16 bypass;
            public System.Int16 master_mute;
            public System.Int16 master_gain;
            public System.Int16 response;
            public System.Int16 slope;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
            public chanels[] chanels;
            public tag_gainsharing_mixer(int flag)
            {
                bypass = 0;
                master_mute = 0;
                master_gain = 0;
                response = 0;
                slope = 0;
                // chanels contains no arrays, so its zeroed default elements need no per-element
                // constructor.
                chanels = new DataStructs.chanels[34];
            }
        };

        /// <summary>
        /// Eleven 2-byte header fields, then 34 chanels_gate of 10 bytes: 22 + 340 = 362 bytes, the
        /// same length as tag_automixer.am.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_gating_mixer
        {
            public System.UInt16 bypass;
            public System.UInt16 master_mute;
            public System.Int16 master_gain;

            public System.UInt16 last_on;
            public System.UInt16 holdtime;
            public System.Int16 offgain;
            public System.UInt16 sensitivity;
            public System.UInt16 nom_atten;

            public System.UInt16 nom_num;
            public System.Int16 noise_thr;
            /// <summary>
            /// The pad brings the header to 22 bytes before the channel array.
            /// </summary>
            public System.Int16 pad;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
            public chanels_gate[] chanels;
            public tag_gating_mixer(int flag)
            {
                bypass = 0;
                master_mute = 0;
                master_gain = 0;
                last_on = 0;
                holdtime = 0;
                offgain = 0;
                sensitivity = 0;
                nom_atten = 0;
                nom_num = 0;
                noise_thr = 0;
                pad = 0;
                chanels = new DataStructs.chanels_gate[34];
            }
        };


        /// <summary>
        /// A type word, a pad word, then a 362-byte opaque buffer: 366 bytes. tag_gating_mixer
        /// marshals to exactly 362 bytes and tag_gainsharing_mixer to 282.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_automixer
        {
            public System.UInt16 type;
            public System.Int16 pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 362)]
            public Byte[] am;
            public tag_automixer(int flag)
            {
                // type defaults to 1, not 0.
                type = 1;
                pad = 0;
                am = new byte[362];
            }
        };



        /// <summary>
        /// Three Int16 fields, 6 bytes. mute defaults to 1 here, while tag_sysctl, which has the
        /// same fields, defaults mute to 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_systemSetting
        {
            public System.Int16 gain;
            public System.Int16 mute;
            public System.Int16 time;
            public tag_systemSetting(int flag)
            {
                gain = 0;
                mute = 1;
                time = 0;
            }
        };

        /// <summary>
        /// 17 masks per side of 8 bytes each: 136 bytes per side, 272 in total, with the input
        /// groups first.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_group
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public group_mask[] input_group;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public group_mask[] output_group;
            /// <summary>
            /// Every element is built so that each mask has its 2-word array; a default group_mask
            /// has a null mask.
            /// </summary>
            public tag_group(int flag)
            {
                input_group = new group_mask[17];
                for (int i = 0; i < input_group.Length; i++)
                {
                    input_group[i] = new group_mask(0);
                }
                output_group = new group_mask[17];
                for (int i = 0; i < output_group.Length; i++)
                {
                    output_group[i] = new group_mask(0);
                }
            }
        };
        /// <summary>
        /// Two UInt32 words, 64 bits in 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct group_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public System.UInt32[] mask;
            public group_mask(int flag)
            {
                mask = new UInt32[2];
            }
        };

        /// <summary>
        /// Eight 2-byte fields, then a 3-word mask: 16 + 6 = 22 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_ducker
        {
            public System.UInt16 bypass;           //在MASK里
            public System.Int16 threshold;   /* 门限 */
            public System.Int16 depth;       /* 深度 */
            public System.UInt16 attacktime;      /* 启动时间 */
            public System.UInt16 holdtime;				/* 保持时间 */
            public System.UInt16 releasetime;     /* 释放时间 */
            public System.Int16 side_gain;			/* 侧链gain */
            public System.UInt16 mute;					/* mute */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public System.UInt16[] mask;
            /// <summary>
            /// Allocates the 3-word mask; every other field starts at 0.
            /// </summary>
            public tag_ducker(int flag)
            {
                bypass = 0;           //在MASK里
                threshold = 0;   /* 门限 */
                depth = 0;       /* 深度 */
                attacktime = 0;      /* 启动时间 */
                holdtime = 0;				/* 保持时间 */
                releasetime = 0;     /* 释放时间 */
                side_gain = 0;			/* 侧链gain */
                mute = 0;					/* mute */
                mask = new ushort[3];
            }
        };

        /// <summary>
        /// Eight 2-byte fields, then a 3-word mask: 22 bytes. Only bypass, sense_ratio and speed
        /// are unsigned.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_spl
        {
            public System.UInt16 bypass;
            public System.Int16 maggain;  /* 最大跟随增益 */
            public System.Int16 mingain;  /* 最小跟随增益 */
            public System.UInt16 sense_ratio;		/* 灵敏度比率 */
            public System.UInt16 speed;					/* 跟随速度 */
            public System.Int16 trim;				/* 补偿范围 */
            public System.Int16 noise_thr;	   /* 噪声门限 */
            public System.Int16 distance;  /* 调整距离 */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public System.UInt16[] mask;
            public tag_spl(int flag)
            {
                bypass = 0;
                maggain = 0;  /* 最大跟随增益 */
                mingain = 0;  /* 最小跟随增益 */
                sense_ratio = 0;		/* 灵敏度比率 */
                speed = 0;					/* 跟随速度 */
                noise_thr = 0;	   /* 噪声门限 */
                distance = 0;  /* 调整距离 */
                trim = 0;				/* 补偿范围 */
                mask = new ushort[3];
            }
        };

        /// <summary>
        /// Four control bytes, then a 32-byte data buffer: 36 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_gpio_module
        {
            public Byte dir;                               //方向
            public Byte onoff;  /* on off mode */        //开关量使能
            public Byte ctrl_type;            //输出给哪些设备
            public Byte triger_type;                          /* 电平/边沿 */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_GPIO_DATA_LEN)]
            public System.Byte[] data;
            public tag_gpio_module(int flag)
            {
                dir = 0;                               //方向
                onoff = 0;  /* on off mode */        //开关量使能
                ctrl_type = 0;            //输出给哪些设备
                triger_type = 0;                          /* 电平/边沿 */
                data = new Byte[MAX_GPIO_DATA_LEN];
            }
        };


        /// <summary>
        /// 4 + 8 × 36 = 292 bytes. There is no StructLayout attribute, so it uses default
        /// sequential layout.
        /// </summary>
        public struct tag_gpio
        {
            public System.UInt16 tag;				/* 触发标志 */
            public System.UInt16 pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_GPIO_NUM)]
            public tag_gpio_module[] gpio;
            public tag_gpio(int flag)
            {
                tag = 0;				/* 触发标志 */
                pad = 0;
                // The 8 elements are left as defaults whose data arrays are null; each one needs
                // tag_gpio_module(0), or its own 32-byte array, before it is filled or marshalled
                // out.
                gpio = new tag_gpio_module[MAX_GPIO_NUM];
            }
        };

        #endregion

        #region DANTE Struct
        /// <summary>
        /// 16-byte name, four single bytes, then 8 slot bytes: 28 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_flow
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public byte flow_id;
            public byte slot_num;
            public byte opt;
            public byte pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_SLOT_NUM)]
            public byte[] slots;
            public dante_flow(int flag)
            {
                device_name = String.Empty;
                flow_id = 0;
                slot_num = 0;
                // opt defaults to 1; every other scalar defaults to 0.
                opt = 1;
                pad = 0;
                slots = new byte[DataStructs.MAX_SLOT_NUM];
            }

        };

        /// <summary>
        /// Two 16-byte ANSI strings, 32 bytes, each limited to 15 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_name
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_named;
            public dante_device_name(int flag)
            {
                device_name = String.Empty;
                device_named = string.Empty;
            }
        };

        /// <summary>
        /// 96 bytes. name 0–15, mode 16, pad 17–19, flags 20, nports 21, flag 22–23, link_speed
        /// 24–27, then four 8-byte address pairs (28–59), reboot_config 60–61, reboot_flag 62–63,
        /// and four reboot address pairs (64–95). Each reboot_* field repeats the shape of a live
        /// field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_ip
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public byte mode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            public byte flags;
            public byte nports;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] flag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public ushort[] link_speed;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] dns_server;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] reboot_config;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] reboot_flag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] reboot_ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] reboot_netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] reboot_gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] reboot_dns_server;
            /// <summary>
            /// The interface_attr arrays get the right lengths, but each element is a default whose
            /// 4-byte values array is null, so every element needs its own array before it is
            /// written.
            /// </summary>
            public dante_ip(int dflag)
            {
                device_name = string.Empty;
                mode = 0;
                pad = new byte[3];
                flags = 0;
                nports = 0;
                flag = new byte[2];
                link_speed = new ushort[2];
                ipaddr = new interface_attr[2];
                netmask = new interface_attr[2];
                gateway = new interface_attr[2];
                dns_server = new interface_attr[2];

                reboot_config = new byte[2];
                reboot_flag = new byte[2];
                reboot_ipaddr = new interface_attr[2];
                reboot_netmask = new interface_attr[2];
                reboot_gateway = new interface_attr[2];
                reboot_dns_server = new interface_attr[2];
            }
        };


        /// <summary>
        /// A single 4-byte array, so a two-entry interface_attr array takes 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct interface_attr
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] values;
        }


        /// <summary>
        /// 16 + 2 + 1 + 1 + 16 = 36 bytes. device_name is marshalled from a string, but
        /// channel_name is raw bytes that the caller must encode and terminate.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_channel_name
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public ushort pad;
            public byte channel;
            public byte tx;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public byte[] channel_name;

            public dante_channel_name(int flag)
            {
                device_name = String.Empty;
                pad = 0;
                channel = 0;
                tx = 0;
                channel_name = new byte[DataStructs.MAX_DANTE_NAME];
            }
        };

        /// <summary>
        /// Lock request. pin and confirm_pin are 4-byte ANSI buffers holding the four PIN
        /// characters with no terminator.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_lock
        {
            /// <summary>
            /// Marshalled as 16 ANSI bytes, followed by locked and 3 pad bytes, so pin starts at
            /// offset 20 and confirm_pin at 24; 28 bytes in all.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public byte locked;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] pin;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] confirm_pin;

            public dante_lock(int flag)
            {
                device_name = String.Empty;
                locked = 0;
                pad = new byte[3];
                pin = new char[4];
                confirm_pin = new char[4];
            }
        };

        /// <summary>
        /// 16-byte name, an Int32 at offset 16, then a 128-byte data buffer: 148 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct poe_device
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public int length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] data;
            public poe_device(int flag)
            {
                length = 0;
                device_name = String.Empty;
                data = new byte[128];
            }
        };

        /// <summary>
        /// 16-byte name, then the 8-byte status record: 24 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct poe_device_report
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public poe_device_status poe_status;
        }

        /// <summary>
        /// Six single bytes and a trailing UInt16 pad: 8 bytes.
        /// </summary>
        public struct poe_device_status
        {
            public byte cmd;
            public byte status;
            public byte temprature;
            public byte level_L;
            public byte level_H;
            public byte checksum;
            public ushort pad;
        }

        #endregion

        #region Pannel Menu
        /// <summary>
        /// 16-byte name, type byte, 3 pad bytes, then a 440-byte value buffer: 460 bytes. menuValue
        /// has the same length as union_pannelMenuValue, so one can be reinterpreted as the other.
        /// </summary>
        [Serializable]
        public struct pannel_menu
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public byte[] menu_name;
            public byte menutype;						//  0 全局命令菜单 1 增益菜单 2开关菜单 3场景菜单tag_pannel_key 4 列表菜单
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
            public byte[] menuValue;			//union
            public pannel_menu(int flag)
            {
                menu_name = new byte[DataStructs.MAX_DANTE_NAME];
                menutype = 0;
                pad = new byte[3];
                menuValue = new byte[440];
            }

        };

        /// <summary>
        /// Also 460 bytes, but ktype and its pad come before the name, so its bytes do not line up
        /// with pannel_menu's.
        /// </summary>
        [Serializable]
        public struct ncp_1_menu
        {
            public byte ktype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public byte[] menu_name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
            public byte[] data;
            public ncp_1_menu(int flag)
            {
                menu_name = new byte[DataStructs.MAX_DANTE_NAME];
                ktype = 0;
                pad = new byte[3];
                data = new byte[440];
            }

        }
        /// <summary>
        /// Type byte, 3 pad bytes and a 440-byte buffer: 444 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        [Serializable]
        public struct pannel_key
        {
            public byte ktype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
            public byte[] data;			//union
            public pannel_key(int flag)
            {
                ktype = 0;
                pad = new byte[3];
                data = new byte[440];
            }

        };

        /// <summary>
        /// 12 bytes. The 3 pad bytes follow scene, so channel_type is at offset 4 and step at 6.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct pannel_key_gain
        {
            public byte scene;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            public byte channel_type; //input output
            public byte channel;
            public Int16 step; //音量增益
            public Int16 max_gain;
            public Int16 min_gain;
            public pannel_key_gain(int flag)
            {
                scene = 0;
                pad = new byte[3];
                channel_type = 0;
                channel = 0;
                step = 0;
                max_gain = 0;
                min_gain = 0;
            }
        };

        /// <summary>
        /// Sixteen bytes laid out in s1..s16 order, which fits easily inside the 440-byte union.
        /// </summary>
        [Serializable]
        public struct pannel_menu_scene
        {
            public byte s1;		//按键绑定场景 1
            public byte s2;		//按键绑定场景 2
            public byte s3;		//按键绑定场景 3
            public byte s4;		//按键绑定场景 4
            public byte s5;		//按键绑定场景 5
            public byte s6;		//按键绑定场景 6
            public byte s7;		//按键绑定场景 7
            public byte s8;		//按键绑定场景 8
            public byte s9;		//按键绑定场景 9
            public byte s10;		//按键绑定场景 10
            public byte s11;		//按键绑定场景 11
            public byte s12;		//按键绑定场景 12
            public byte s13;		//按键绑定场景 13
            public byte s14;		//按键绑定场景 14
            public byte s15;		//按键绑定场景 15
            public byte s16;		//按键绑定场景 16
            /// <summary>
            /// Copies values[0..15] into s1..s16, one to one; any bytes past index 15 are ignored.
            /// </summary>
            public void SetValues(byte[] values)
            {
                // A null array or one with fewer than 16 bytes leaves every field unchanged; there
                // is no partial copy.
                if ((values == null) || (values.Length < 16))
                    return;
                // Any value above 16 is stored as 0, so each field ends up in 0..16. For example,
                // 3 stays 3, 16 stays 16, and 17 or 255 becomes 0.
                this.s1 = (values[0] > 16) ? (byte)0 : values[0];
                this.s2 = (values[1] > 16) ? (byte)0 : values[1];
                this.s3 = (values[2] > 16) ? (byte)0 : values[2];
                this.s4 = (values[3] > 16) ? (byte)0 : values[3];

                this.s5 = (values[4] > 16) ? (byte)0 : values[4];
                this.s6 = (values[5] > 16) ? (byte)0 : values[5];
                this.s7 = (values[6] > 16) ? (byte)0 : values[6];
                this.s8 = (values[7] > 16) ? (byte)0 : values[7];

                this.s9 = (values[8] > 16) ? (byte)0 : values[8];
                this.s10 = (values[9] > 16) ? (byte)0 : values[9];
                this.s11 = (values[10] > 16) ? (byte)0 : values[10];
                this.s12 = (values[11] > 16) ? (byte)0 : values[11];

                this.s13 = (values[12] > 16) ? (byte)0 : values[12];
                this.s14 = (values[13] > 16) ? (byte)0 : values[13];
                this.s15 = (values[14] > 16) ? (byte)0 : values[14];
                this.s16 = (values[15] > 16) ? (byte)0 : values[15];
            }
            /// <summary>
            /// Returns a new 16-byte array in s1..s16 order. Feeding it back to SetValues
            /// reproduces the same fields, because stored values are already in 0..16.
            /// </summary>
            public byte[] GetValues()
            {
                byte[] values = new byte[] { this.s1, this.s2, this.s3, this.s4, this.s5, this.s6, this.s7, this.s8, this.s9, this.s10, this.s11, this.s12, this.s13, this.s14, this.s15, this.s16 };
                return values;
            }
        };

        /// <summary>
        /// Eight raw bytes, 8 bytes, used for the key_up_name and key_down_name fields.
        /// </summary>
        [Serializable]
        public struct pannel_menu_button_name
        {
            public byte s1;		//按键按下的昵称
            public byte s2;		//按键抬起名称
            public byte s3;
            public byte s4;
            public byte s5;
            public byte s6;
            public byte s7;
            public byte s8;
            /// <summary>
            /// Unlike pannel_menu_scene.SetValues, this copies bytes without range checks. A null
            /// array or one shorter than 8 leaves the fields unchanged.
            /// </summary>
            public void SetValues(byte[] values)
            {
                if ((values == null) || (values.Length < 8))
                    return;
                this.s1 = values[0];
                this.s2 = values[1];
                this.s3 = values[2];
                this.s4 = values[3];

                this.s5 = values[4];
                this.s6 = values[5];
                this.s7 = values[6];
                this.s8 = values[7];
            }
            /// <summary>
            /// Returns a new 8-byte array in s1..s8 order.
            /// </summary>
            public byte[] GetValues()
            {
                byte[] values = new byte[] { this.s1, this.s2, this.s3, this.s4, this.s5, this.s6, this.s7, this.s8 };
                return values;
            }
        }


        /// <summary>
        /// Four views overlaid at offset 0 within 440 bytes. The gain view uses 8 bytes, scene 16,
        /// button 20, and code all 440.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 440)]
        public struct union_pannelMenuValue
        {
            [FieldOffset(0)]
            public pannel_menu_gain gain;
            [FieldOffset(0)]
            public pannel_menu_button button;
            [FieldOffset(0)]
            public pannel_menu_scene scene;
            [FieldOffset(0)]
            public pannel_menu_code code;
        };


        /// <summary>
        /// Four bytes, a 4-byte address, port and pad words, then 32 code bytes: 44 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct cmd_codes
        {
            public byte active;  //是否使用
            public byte clen; //code 实际长度
            public byte ctype;
            public byte pad1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipaddr; //目标地址
            public ushort port;
            public ushort pad2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CMD_CODE_NUM)]
            public byte[] code;

            /// <summary>
            /// Allocates ipaddr and code at their marshal sizes; every scalar starts at 0.
            /// </summary>
            public cmd_codes(int flag)
            {
                active = 0;  //是否使用
                clen = 0; //code 实际长度
                ctype = 0;
                pad1 = 0;
                ipaddr = new byte[4]; //目标地址
                port = 0;
                pad2 = 0;
                code = new byte[CMD_CODE_NUM];
            }
        };

        /// <summary>
        /// 10 × 44 = 440 bytes, filling the union completely.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct pannel_menu_code
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = PANNEL_CMD_NUM)]
            public cmd_codes[] codes;
            /// <summary>
            /// Allocates only the outer array; each cmd_codes element stays a default with null
            /// ipaddr and code until it is built with cmd_codes(0).
            /// </summary>
            public pannel_menu_code(int flag)
            {
                codes = new cmd_codes[PANNEL_CMD_NUM];
            }
        };

        /// <summary>
        /// Channel and type bytes, a 2-byte pad, then two 8-byte names: 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        [Serializable]
        public struct pannel_menu_button
        {
            public byte channel;			//通道号
            public byte button_type;		//按钮类型   0 mute mute路数 1 mixer  增减 2 preset 增减
            public Int16 pad;
            public pannel_menu_button_name key_up_name;
            public pannel_menu_button_name key_down_name;

        };

        /// <summary>
        /// Two bytes and three Int16 fields: 8 bytes. It has no StructLayout attribute, but its
        /// fields are naturally aligned, so sequential default layout gives the same offsets.
        /// </summary>
        [Serializable]
        public struct pannel_menu_gain
        {
            public byte channel;			//通道号
            public byte channel_type; //通道类型
            public Int16 step;			//增益
            public Int16 max_gain;		//最大值
            public Int16 min_gain;		//最小值
        };


        /// <summary>
        /// Input byte, 3 pad bytes, an 8-byte output mask, and two 8-byte names: 28 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct pannel_menu_mix
        {
            public byte inch;			//输入通道
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;

            /// <summary>
            /// Integer division gives 34 / 32 + 1 = 2 UInt32 words, 64 bits; the constructor uses
            /// the same expression, so the allocated length matches.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (MAX_OUTPUT_NUM / 32 + 1))]
            public System.UInt32[] outch_mask;	//输出mask
            public pannel_menu_button_name key_up_name;	//按键抬起名称
            public pannel_menu_button_name key_down_name;

            public pannel_menu_mix(int flag)
            {
                inch = 0;			//输入通道
                pad = new byte[3];
                outch_mask = new System.UInt32[(MAX_OUTPUT_NUM / 32 + 1)];	//输出mask
                key_up_name = new pannel_menu_button_name();	//按键抬起名称
                key_down_name = new pannel_menu_button_name();
            }
        };

        #endregion

        #region User Struct
        /***********************用户管理*****************/
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_users
        {
            /// <summary>
            /// role_id, user_id and a pad word, then two 16-byte ANSI strings: 36 bytes. Each
            /// string holds at most 15 characters.
            /// </summary>
            public byte role_id;
            public byte user_id;
            public System.UInt16 pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string username;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string passwd;
            public tag_users(int flag)
            {
                role_id = 0;
                user_id = 0;
                pad = 0;
                username = String.Empty;
                passwd = String.Empty;
            }
        };
        #endregion
        #region User Autho
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_module
        {
            /// <summary>
            /// One type byte, 3 pad bytes and a 124-byte opaque buffer make 128 bytes per module.
            /// tag_setup holds nine arrays of 34 modules, 4352 bytes per array.
            /// </summary>
            public byte proc_type;				//checkbox       
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 124)]
            public byte[] common;							//union
            public tag_module(int flag)
            {
                proc_type = 0;
                pad = new byte[3];
                common = new byte[124];
            }
        };


        //system control
        public struct tag_sysctl
        {
            /// <summary>
            /// Same three Int16 fields as tag_systemSetting, but mute defaults to 0 here rather
            /// than 1.
            /// </summary>
            public System.Int16 gain;
            public System.Int16 mute;
            public System.Int16 time;
            public tag_sysctl(int flag)
            {
                gain = 0;
                mute = 0;
                time = 0;
            }
        };

        public struct tag_3a
        {
            /// <summary>
            /// Two UInt16 fields and a 32-byte buffer: 36 bytes. proc_type defaults to 0x10 rather
            /// than 0.
            /// </summary>
            public System.UInt16 proc_type;							//checkbox 
            public System.UInt16 pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] proc_ins;					    //processor instance
            public tag_3a(int flag)
            {
                proc_type = 0x10;							//checkbox 
                pad = 0;
                proc_ins = new byte[32];					    //processor instance
            }
        };


        //输入输出复制
        public struct tag_channel_copy
        {
            /// <summary>
            /// Three Int16 fields, 6 bytes, all defaulting to 0.
            /// </summary>
            public Int16 inputType;
            public Int16 source_channel_index; //拷贝的源samplerate
            public Int16 dest_channel_index;  //拷贝的目的
            public tag_channel_copy(int flag)
            {
                inputType = 0;
                source_channel_index = 0;
                dest_channel_index = 0;
            }
        };

        /// <summary>
        /// 单个参数的下发命令：模块号、参数号，后面是集合参数的通道号和值，各2字节
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public struct cmd_data
        {
            /// <summary>
            /// With Pack 2 the record is 12 bytes: dspIndex 0–1, compileIndex 2–3 and values 4–11.
            /// </summary>
            public Int16 dspIndex;             //模块号
            public Int16 compileIndex;         //参数号
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public Int16[] values;             //通道号...值
            /// <summary>
            /// Copies at most 4 entries from data. Missing entries stay 0 and extra entries are
            /// dropped. A null data array throws when Length is read.
            /// </summary>
            public cmd_data(int dspIndex, int compileIndex, int flag, int[] data)
            {
                this.dspIndex = (Int16)dspIndex;
                this.compileIndex = (Int16)compileIndex;
                values = new Int16[4];
                // For example, cmd_data(3, 7, 0, new[] { 1, -600 }) gives values {1, -600, 0, 0}.
                for (int i = 0; i < data.Length && i < values.Length; i++)
                {
                    // In the default unchecked context the cast keeps only the low 16 bits: 40000
                    // becomes -25536. The same applies to dspIndex and compileIndex.
                    values[i] = (Int16)data[i];
                }
            }
        };

        #region 摄像跟踪(ATS)
        /// <summary>
        /// 摄像跟踪的状态
        /// </summary>
        public struct follow_state_t
        {
        };

        /// <summary>
        /// 视频输出设置
        /// </summary>
        public struct tag_video_setting
        {
            /// <summary>
            /// Five single bytes, 5 bytes; tag_AtsModel embeds it at offset 31.
            /// </summary>
            public Byte mode;              //输出模式
            public Byte window_num;        //窗口数
            public Byte window_mode;       //窗口模式
            public Byte fixed_window;      //固定窗口
            public Byte fixed_source;      //固定窗口的视频源
        };

        /// <summary>
        /// 一个通道(或多人发言)切换时发给摄像机的命令
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tag_AtsCmdDetalInfo
        {
            /// <summary>
            /// With Pack 1 there is no padding: port sits at offsets 3–4, ipAdress at 5–8, cmd at
            /// 9–40 and cmd_length at 41–42, 43 bytes in all.
            /// </summary>
            public Byte active;            //是否启用
            public Byte source;            //视频源
            public Byte cmdType;           //命令方式 RS232/RS485/网络
            public UInt16 port;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public Byte[] ipAdress;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public Byte[] cmd;             //命令内容
            public UInt16 cmd_length;      //命令的有效字节数
        };

        /// <summary>
        /// 摄像跟踪全部设置，crc为crc字段置0时整个结构的crc32
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tag_AtsModel
        {
            /// <summary>
            /// With Pack 1 the fields run back to back: enable is at 6, far_ch_mask at 27, video at
            /// 31, cmdInfo at 36 (34 × 43 = 1462 bytes) and multSpeakInfo at 1498 (4 × 43 = 172),
            /// for 1670 bytes in total.
            /// </summary>
            public UInt16 magic;
            /// <summary>
            /// Occupies bytes 2–5 directly after magic, because Pack 1 leaves no gap.
            /// </summary>
            public UInt32 crc;
            public Byte enable;
            public UInt16 holding;             //保持时间
            public UInt16 anti_shake;          //防抖
            public UInt16 ch_toggle;           //通道切换时间
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public UInt16[] mult_toggle;       //多人发言 高/中/低 切换时间
            public UInt16 mult_anti_shake;
            public UInt16 none_anti_shake;
            public Int16 usb_threshold;
            public Int16 far_threshold;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public UInt16[] far_ch_mask;       //远端音源通道，每通道一位
            public tag_video_setting video;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * 16 + 2)]
            public tag_AtsCmdDetalInfo[] cmdInfo;       //16*2个通道及USB、远端
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public tag_AtsCmdDetalInfo[] multSpeakInfo; //多人发言
        };

        /// <summary>
        /// 带会议(摄像跟踪)部分的参数
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tag_setup_includMeeting
        {
            /// <summary>
            /// The only field, so this record's bytes are exactly a tag_AtsModel's 1670 bytes.
            /// </summary>
            public tag_AtsModel meetingPart;
        };
        #endregion

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tag_setup
        {
            /// <summary>
            /// Pack 1 keeps the header to 12 bytes: magic 0–1, ninmds 2, noutmds 3, pad 4–5, pad1
            /// 6–7 and crc 8–11.
            /// </summary>
            public System.UInt16 magic;
            public System.Byte ninmds;					//insert 数量
            public System.Byte noutmds;				//insert 数量                       
            public System.UInt16 pad;              //加载时间
            public System.UInt16 pad1;
            public System.UInt32 crc;					// crc校验
            /// <summary>
            /// Starts at offset 12. Nested records keep their own internal Pack 4 layouts, but
            /// under the outer Pack 1 they are placed without padding between them.
            /// </summary>
            public tag_input input;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_INPUT_NUM)]
            public tag_module[] in1;						//输入处理设置             
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_INPUT_NUM)]
            public tag_module[] in2;						//输入处理设置             
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_INPUT_NUM)]
            public tag_module[] in3;						//输入处理设置             
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_INPUT_NUM)]
            public tag_module[] in4;						//输入处理设置             
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_INPUT_NUM)]
            public tag_module[] in5;						//输入处理设置  
            public tag_automixer automixer;
            public tag_aec_selector aec_selector;
            public tag_aec aec;
            public tag_aec_selector ans_selector;
            public tag_3a pro3a;

            public tag_mixer mainmixer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_OUTPUT_NUM)]
            public tag_module[] out1;					//输出处理设置
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_OUTPUT_NUM)]
            public tag_module[] out2;					//输出处理设置
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_OUTPUT_NUM)]
            public tag_module[] out3;					//输出处理设置
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_OUTPUT_NUM)]
            public tag_module[] out4;					//输出处理设置
            public tag_output output;
            public tag_systemSetting systemSetting; //系统处理设置
            public tag_group group;//分组静音

            /// <summary>
            /// Sets the fixed magic, zeroes the crc, and builds every nested record and module with
            /// its (0) constructor, so all arrays exist at their marshal sizes.
            /// </summary>
            public tag_setup(int flag)
            {
                magic = 0xBCBA;
                crc = 0;					// crc校验
                ninmds = 0;					//insert 数量
                noutmds = 0;				//insert 数量                       
                pad = 0;              //加载时间
                pad1 = 0;
                input = new tag_input(0);
                in1 = new tag_module[MAX_INPUT_NUM];						//输入处理设置             
                in2 = new tag_module[MAX_INPUT_NUM];						//输入处理设置             
                in3 = new tag_module[MAX_INPUT_NUM];						//输入处理设置             
                in4 = new tag_module[MAX_INPUT_NUM];						//输入处理设置             
                in5 = new tag_module[MAX_INPUT_NUM];						//输入处理设置  
                for (int i = 0; i < MAX_INPUT_NUM; i++)
                {
                    in1[i] = new tag_module(0);
                    in2[i] = new tag_module(0);
                    in3[i] = new tag_module(0);
                    in4[i] = new tag_module(0);
                    in5[i] = new tag_module(0);
                }

                automixer = new tag_automixer(0);
                aec_selector = new tag_aec_selector(0);
                aec = new tag_aec(0);
                ans_selector = new tag_aec_selector(0);
                pro3a = new tag_3a(0);

                mainmixer = new tag_mixer(0);
                // These lengths must equal out1..out4's SizeConst of MAX_OUTPUT_NUM; MAX_INPUT_NUM
                // has the same value, 34.
                out1 = new tag_module[MAX_INPUT_NUM];					//输出处理设置
                out2 = new tag_module[MAX_INPUT_NUM];					//输出处理设置
                out3 = new tag_module[MAX_INPUT_NUM];					//输出处理设置
                out4 = new tag_module[MAX_INPUT_NUM];					//输出处理设置
                for (int i = 0; i < MAX_INPUT_NUM; i++)
                {
                    out1[i] = new tag_module(0);
                    out2[i] = new tag_module(0);
                    out3[i] = new tag_module(0);
                    out4[i] = new tag_module(0);
                }

                output = new tag_output(0);
                systemSetting = new tag_systemSetting(0);

                group = new tag_group(0);
            }
        };

        #endregion
        #region Meter Info


        //metting
        public struct chanels
        {
            /// <summary>
            /// Four Int16 fields, 8 bytes per channel in tag_gainsharing_mixer.
            /// </summary>
            public Int16 automatic;	//是否参与自动混音
            public Int16 mute;			//mute
            public Int16 gain;			//执行gain
            public Int16 priority;		//每路优先级
        };
        /// <summary>
        /// Five Int16 fields, 10 bytes per channel; tag_gating_mixer's constructor leaves ndefault
        /// at 0.
        /// </summary>
        public struct chanels_gate
        {
            public Int16 automatic;	//是否参与自动混音
            public Int16 mute;			//mute
            public Int16 gain;			//执行gain
            public Int16 priority;		//*预留*
            public Int16 ndefault;	//预留默认值2000
        };
        #endregion

        /// <summary>
        /// Two bytes, 2 pad bytes and 8 slot bytes: 12 bytes. multicast_flow holds 32 of them, 384
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct _flow
        {
            public byte flow_id;
            public byte slot_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] slots;
        };




        #region Dante Struct
        /// <summary>
        /// One 16-byte raw name buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct channel_name_attr
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public byte[] name;
        };

        /// <summary>
        /// Four 4-byte address arrays, 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct danteNetworkInfo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] dnsServer;
        };

        /// <summary>
        /// One byte and 3 pad bytes, 4 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct danteSetRedundancy
        {
            public byte danteRedundancy;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
        };


        /// <summary>
        /// Two 16-byte interface records, then two bytes and a 2-byte pad: 36 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct danteSetting
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public danteNetworkInfo[] ifs;
            public byte danteAddressType;
            public byte active_iface;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;
        };

        /// <summary>
        /// 16 raw bytes; dante_device_txchannel_name_t holds 32 of them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_channel_name_t
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public byte[] name;
        }

        /// <summary>
        /// 16-byte name, two flag bytes and a pad word: 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_clear_config
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public byte keep_ip;
            public byte reboot;
            public ushort pad;
        }

        /// <summary>
        /// UInt16, 2 pad bytes and four single bytes: 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_config
        {
            public ushort device_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;
            public byte sample_rate;
            public byte pull_up;
            public byte encoding;
            public byte latency;
        }

        /// <summary>
        /// 16-byte name, Int32 latency at offset 16, then multicast_flow at 20, which is 388 bytes:
        /// 408 bytes in total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_mul_flow_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public Int32 latency;
            public multicast_flow danteflow;
        }

        /// <summary>
        /// Two UInt16 fields, then a 16-byte name: 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_rxsub_attr
        {
            public ushort sub_channel;
            public ushort status;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string sub_device;
        }

        /// <summary>
        /// 16-byte name, then 32 entries of 20 bytes: 656 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_rxsub_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_CHANNEL_NUM)]
            public dante_device_rxsub_attr[] sub;
        }


        /// <summary>
        /// 16-byte name, four bytes, then 32 raw 16-byte names: 532 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_txchannel_name_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public byte rtType;
            public byte pad;
            public byte ntx;
            public byte pad1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_CHANNEL_NUM)]
            public dante_channel_name_t[] channel_name;
        }

        /// <summary>
        /// Four 16-byte ANSI strings, 64 bytes, each limited to 15 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_version
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string manufacturer_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string model_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string mode_version;
        }

        /// <summary>
        /// 16-byte name, four Int32 fields, then a 4-entry Int32 array: 48 bytes. avail_count is
        /// stored separately and does not change the array's fixed length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_encoding
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public Int32 mode;
            public Int32 value_curr;
            public Int32 value_next;
            public Int32 avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public Int32[] enc;
        }

        /// <summary>
        /// 16-byte name and an Int32: 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_latency
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public Int32 latency;
        }

        /// <summary>
        /// 16-byte name and two UInt32 fields: 24 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_level
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public UInt32 tx_level;
            public UInt32 rx_level;
        }

        /// <summary>
        /// One 16-byte ANSI string, wrapped so it can be used as an array element.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_name_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string name;
        }


        /// <summary>
        /// Int32 count, then 32 names: 4 + 512 = 516 bytes. The capacity comes from
        /// MAX_SUPPORT_MENU, which has the same value as MAX_MEDIA_DEVICES.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_network_devices_t
        {
            public Int32 device_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_SUPPORT_MENU)]
            public dante_name_t[] device_name;
        }

        /// <summary>
        /// Only a 16-byte device name; dante_reboot has the same shape.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_offline
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
        }

        /// <summary>
        /// 16-byte name, pad word, two flag bytes, four Int32 fields, and an 8-entry array: 68
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_pull_up
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public ushort pad;
            public byte flags;
            public byte flags_known;
            public Int32 mode;
            public Int32 value_curr;
            public Int32 value_next;
            public Int32 avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Int32[] pullup;
        }

        /// <summary>
        /// Only a 16-byte device name, the same bytes as dante_offline.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_reboot
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
        }

        /// <summary>
        /// 16-byte name, one byte and 3 pad bytes: 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_redunancy
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public byte redunancy;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
        }


        /// <summary>
        /// Channel and pad words come before the name here, unlike most Dante records, which start
        /// with the name: 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_route
        {
            public ushort sub_channel;
            public ushort pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string sub_device_name;
        }


        /// <summary>
        /// Two 16-byte strings, four single bytes, then two more strings: 68 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_rxchannel_change_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name; // sub device
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string rxchannel_name; // sub channel
            public byte channel; // sub channel number
            public byte status;		// subscription status
            public byte is_sub; // 订阅标志
            public byte pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string txchannel_name;	// sub tx channel
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string sub_device; // source device
        }


        /// <summary>
        /// Same layout as dante_encoding, except the trailing array holds 8 Int32 entries: 64
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_srate
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public Int32 mode;
            public Int32 value_curr;
            public Int32 value_next;
            public Int32 avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Int32[] rate;
        }

        /// <summary>
        /// 16-byte name, two bytes, an Int16 pad, then two 16-byte strings: 52 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_subscript
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string device_name;
            public byte channel;
            public byte is_sub;
            public Int16 pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string sub_channel;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string sub_device_name;
        }


        #endregion

        #region RS232/etc Struct

        //NCP-1面板菜单
        [Serializable]
        public struct tag_ncp_1_info
        {
            /// <summary>
            /// Shares the 360-byte header of tag_pannel (name at 4, addresses at 20/24/28, MAC
            /// 32–37, ver 40, cpu_id 56, target 72, state 76, pad2 77–359). Eight 460-byte
            /// ncp_1_menu entries follow, 4040 bytes in total; ver here is a raw byte array rather
            /// than a string.
            /// </summary>
            public System.UInt16 tag;
            public byte ptype;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipadddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmsk;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] mac;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public byte[] ver;
            public System.UInt32 cpu_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] pad1;
            public System.UInt32 target;			//分组及设备管理
            public byte state;						//0 离线 1 黑名单 2 加入网络
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 283)]
            public byte[] pad2;						//用于POE 管理
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.NCP_1_KEYS_NUM)]
            public ncp_1_menu[] menu;
        };


        //pannel info
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        [Serializable]
        public struct tag_pannel
        {
            /// <summary>
            /// 360 bytes: the 283-byte pad2 after state at 76 runs to offset 359. cpu_id and target
            /// fall on 4-byte boundaries at 56 and 72 with no implicit padding.
            /// </summary>
            public System.UInt16 tag;				/* 触发标志 */
            public byte ptype;						//DSP 盒   
            public byte iptype;						//地址类型
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string name;					//设备名称
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipadddr;					//IP地址
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmsk;						//掩码
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;						//网关
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] mac;						//MAC地址
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;
            /// <summary>
            /// Marshalled as 16 ANSI bytes, the same length as the raw ver buffer in
            /// tag_ncp_1_info.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string ver; //固件版本
            public System.UInt32 cpu_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] pad1;
            public System.UInt32 target;			//分组及设备管理
            public byte state;						//0 离线 1 黑名单 2 加入网络
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 283)]
            public byte[] pad2;						//用于POE 管理
        };


        //读取面板菜单

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        [Serializable]
        public struct tag_pannel_info
        {
            /// <summary>
            /// The same 360-byte header as tag_pannel, followed by 32 pannel_menu entries: 360 + 32
            /// × 460 = 15080 bytes.
            /// </summary>
            public System.UInt16 tag;
            public byte ptype;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipadddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmsk;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] mac;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string ver;
            public System.UInt32 cpu_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] pad1;
            public System.UInt32 target;			//分组及设备管理
            public byte state;						//0 离线 1 黑名单 2 加入网络
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 283)]
            public byte[] pad2;						//用于POE 管理
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_SUPPORT_MENU)]
            public pannel_menu[] menu;
        };


        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dep_log_msg_data
        {
            /// <summary>
            /// One UInt32, 4 bytes.
            /// </summary>
            public uint level;
        }


        #region OEM
        public struct tag_cpuAndMemoryInfo
        {
            /// <summary>
            /// Four UInt16 fields and two bytes, 10 bytes; there is no StructLayout attribute, so
            /// it uses default sequential layout.
            /// </summary>
            public UInt16 dsp1_cpu;	//dsp1 cpu 1024/100
            public UInt16 dsp1_mem;//dsp1 内存占有率
            public UInt16 dsp2_cpu;	//dsp2 cpu
            public UInt16 dsp2_mem;//dsp2 内存占有率
            public Byte dsp1_status;	//dsp1 cpu 是否超限
            public Byte dsp2_status; //dsp2 内存是否超限
        }



        //角色管理
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_role
        {
            /// <summary>
            /// 16-byte name, two bytes, a UInt16, then 300 UInt16 ids: 20 + 600 = 620 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string role_name;
            public Byte pad;
            public Byte visibility;
            public UInt16 proc_num;			//角色对应的量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
            public UInt16[] proc_id;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_role_group
        {
            /// <summary>
            /// Four header bytes, then 8 tag_users of 36 bytes: 292 bytes.
            /// </summary>
            public System.UInt16 tag;				/* 触发标志 */
            public byte active;						//角色序号
            public byte onlines;					//在线用户数量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public tag_users[] users;
        };
        #endregion

        #region RS232/RS485-BACNET
        /* 写 */
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_meter_input
        {

            /// <summary>
            /// 34 + 34 + 68 + 544 = 680 Int16 values, 1360 bytes. The sizes are written as
            /// literals, so changing MAX_INPUT_NUM or FEEDBACK_FILTERS_NUM does not resize them.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
            public System.Int16[] input_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
            public System.Int16[] expander_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34 * 2)]
            public System.Int16[] incompress_meter;						/* incompress */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16 * 34)]
            public System.Int16[] feedback_meter;

        };
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_meter_output
        {
            /// <summary>
            /// 68 + 68 + 34 = 170 Int16 values, 340 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34 * 2)]
            public System.Int16[] automixer_meter;						/* automixer */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34 * 2)]
            public System.Int16[] limit_meter;	   /* 是否触发limit */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
            public System.Int16[] output_meter;
        };
        /* 读 */
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_meter
        {

            /// <summary>
            /// Its fields are tag_meter_input's followed by tag_meter_output's, in the same order
            /// and sizes: 1360 + 340 = 1700 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
            public System.Int16[] input_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
            public System.Int16[] expander_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34 * 2)]
            public System.Int16[] incompress_meter;						/* incompress */
            /// <summary>
            /// 16 × 34 = 544 values, the product of FEEDBACK_FILTERS_NUM and MAX_INPUT_NUM, though
            /// written as literals.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16 * 34)]
            public System.Int16[] feedback_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34 * 2)]
            public System.Int16[] automixer_meter;						/* automixer */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34 * 2)]
            public System.Int16[] limit_meter;	   /* 是否触发limit */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
            public System.Int16[] output_meter;
        };
        #endregion
        #endregion
        #endregion

        #region Struct
        /// <summary>
        /// 接口属性
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct multicast_flow
        {
            /// <summary>
            /// Four bytes, then 32 flows of 12 bytes: 388 bytes.
            /// </summary>
            public byte max_flow_num;
            public byte unicast;
            public byte muticast;
            public byte flow_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public _flow[] flows;
        }
        #endregion

        #region Tag
        /// <summary>
        /// One 16-byte raw name; devInfo holds 16 of these and presetNames holds 15.
        /// </summary>
        public struct presetName
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public byte[] name;
        }

        /// <summary>
        /// 麦克风的15个预设名称
        /// </summary>
        public struct presetNames
        {
            /// <summary>
            /// 15 × 16 = 240 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
            public presetName[] names;
        }

        /// <summary>
        /// 麦克风EQ的一段
        /// </summary>
        public struct poeEq_attr
        {
            /// <summary>
            /// Same five Int16 fields as eq_attr, 10 bytes, but gain comes before freq here.
            /// </summary>
            public Int16 bypass;
            public Int16 qtype;
            public Int16 gain;
            public Int16 freq;
            public Int16 q;
        }

        /// <summary>
        /// 麦克风EQ，12段
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_poeeq
        {
            /// <summary>
            /// 2 + 12 × 10 = 122 bytes; the constructor allocates the 12 sections with all fields
            /// zero.
            /// </summary>
            public Int16 bypassall;          //整体bypass
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_EQ_SECTION)]
            public poeEq_attr[] eqAttr;     //eq段属性
            public tag_poeeq(int flag)
            {
                bypassall = 0;
                eqAttr = new poeEq_attr[DataStructs.MAX_EQ_SECTION];
            }
        }

        /// <summary>
        /// 麦克风幻象电源
        /// </summary>
        public struct nmcPower
        {
            /// <summary>
            /// A single byte.
            /// </summary>
            public byte phant;
        }

        /// <summary>
        /// Dante麦克风列表中的一台设备
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct nmc_devAttr
        {
            /// <summary>
            /// name 0–15, ipaddr 16–19, version 20–35, version1 36–51 and type 52–55: 56 bytes.
            /// ipaddr is a UInt32 copied in host byte order, unlike the 4-byte address arrays used
            /// elsewhere.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string name;
            public UInt32 ipaddr;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string version;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DataStructs.MAX_DANTE_NAME)]
            public string version1;
            public Int32 type;
        }

        /// <summary>
        /// Dante麦克风列表，设备数量另行给出
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct nmc_devInfo
        {
            /// <summary>
            /// 32 entries of 56 bytes, 1792 bytes; the array length stays fixed whatever the device
            /// count.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DataStructs.MAX_MEDIA_DEVICES)]
            public nmc_devAttr[] eqAttr;
        }

        #endregion
    }
}
