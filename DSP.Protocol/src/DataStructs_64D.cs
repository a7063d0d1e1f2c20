/*
 * Declares the fixed binary records exchanged with the DSP and Dante devices: channel audio
 * settings, processing blocks, a whole setup image, meter snapshots, panel menus and keys, GPIO,
 * user roles and per-device Dante control records. Nearly every struct is sequential and sized by
 * MarshalAs SizeConst attributes, so field order, pad fields and array lengths together define the
 * byte layout. Most structs take an int constructor argument that is ignored and only serves to
 * allocate the fixed arrays; default(T) or new T() leaves those arrays null. Larger records nest
 * smaller ones: tag_setup gathers inputs, processing arrays, mixer, outputs and groups, and
 * union_pannelMenuValue overlays four menu value layouts on one 440-byte area. The constants in
 * the middle of the file size most of these arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace DSP.Protocol
{
	/// <summary>
	/// 主要用来定义和NCP协议相关的数据结构
	/// 定义与Dante相关的数据结构
	/// </summary>
	public class DataStructs_64D
	{

        #region 数据结构


        /// <summary>
        /// Marshals to 16 bytes: the 32-bit cpuid followed by three 4-byte arrays holding one octet
        /// per byte for the address, mask and gateway.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_ip
        {
			
            public uint cpuid;			/// uint

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipaddr;		/// Array unsigned char[4]

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmask;		/// Array unsigned char[4]
			
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;		/// Array unsigned char[4]

            /// <summary>
            /// The int argument is ignored; the constructor zeroes cpuid and allocates the three
            /// arrays at their marshalled length of 4, which default(tag_ip) would leave null.
            /// </summary>
            public tag_ip(int falg)
            {
                this.cpuid = 0;
                this.ipaddr = new byte[4];
                this.netmask = new byte[4];
                this.gateway = new byte[4];
            }


        };


		/// <summary>
		/// 输入通道数量以及音频参数访问
		/// input[0],input[1],input[2],input[3],input[4],input[5],input[6],input[7],
		/// input[8],input[9],input[10],input[11],input[12],input[13],input[14],input[15],
		/// input[16],input[17],input[18],input[19],input[20],input[21],input[22],input[23],
		/// input[24],input[25],input[26],input[27],input[28],input[29],input[30],input[31]
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_input
        {
			/// <summary>
			/// 输入通道的数量输入命令时是无效的，
			/// 命令字初始化不保存
			/// </summary>
            public short input_num;
			/// <summary>
			/// 通道的音频属性
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public input_attr[] inputAttr;

            /// <summary>
            /// Sets input_num to MAX_INPUT_NUM (64) and allocates 64 slots, matching SizeConst. The
            /// slots are default input_attr values, not built through input_attr(int), so their
            /// name arrays are null and maxgain/mingain are 0 rather than 1200/-7200; code that
            /// needs those defaults has to construct each element itself.
            /// </summary>
            public tag_input(int flag)
            {
                this.input_num = MAX_INPUT_NUM;
                this.inputAttr = new input_attr[MAX_INPUT_NUM];
            }


        }

		/// <summary>
		/// 输入通道的音频属性
		/// input[?]
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct input_attr
        {
			/// <summary>
			/// 输入模块的ID标识
			/// 命令字初始化不保存
			/// </summary>
            public short channelID;
			/// <summary>
			/// 输入模块通道的是否静音控制
			/// bit定义
			/// 1：表示通道在静音状态
			/// 0：表示通道在表示非静音状态
			/// </summary>
            public short mute;
			/// <summary>
			/// 输入通道的增益的设置控制
			/// db为最低单位定义格式
			/// 整型  +/-12dB==>+/-1200 , 小数点后2位，扩大100倍
			/// </summary>
            public short gain;

			/// <summary>
			/// 输入通道最大增益
			/// 输入命令是忽略
			/// </summary>
            public short maxgain;
			
			/// <summary>
			/// 输入通道的最小
			/// 输入命令是忽略
			/// </summary>
            public short mingain;
			
			/// <summary>
			/// 输入通道的相位
			/// 0 正相， 1反相
			/// </summary>
            public short phase;
			/// <summary>
			/// 输入通道的虚拟48V电源
			/// bit定义
			/// 1 ：启动48V， 0: 默认
			/// </summary>
            public short phant;
			/// <summary>
			/// 通道的灵敏度控制
			/// 从0～10 ， 10最高
			/// </summary>
            public short sensitivity;
			/// <summary>
			/// 输入模拟或者AES通道名称， -，[a-z,A-Z,0-9]
			/// 命令字忽略
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)MAX_DANTE_NAME)]
            public byte[] name;
			
			/// <summary>
			/// 输入  @see INPUT_CHANNEL_TYPE
			/// </summary>
            public short type;
			/// <summary>
			/// 输入的采样率，!< 是有意义HZ
			/// 命令字忽略
			/// </summary>
            public short freq;
			/// <summary>
			/// 输入模拟通道的电平
			/// 命令字初始化不保存
			/// </summary>
            public short level;
			/// <summary>
			/// 与左右声道有关系，命令字忽略
			/// </summary>
            public short link;



            /// <summary>
            /// Builds one channel unmuted, in phase, with zero gain and level, but sets the limits
            /// on the ×100 scale: maxgain 1200 is +12.00 dB and mingain -7200 is -72.00 dB, so a
            /// gain of -350 (-3.50 dB) falls inside the range.
            /// </summary>
            public input_attr(int flag)
            {
                this.channelID = 0;
                this.mute = 0;
                this.gain = 0;
                this.phant = 0;
                this.sensitivity = 0;

                // Sized to MAX_DANTE_NAME (16) bytes, the same count as the field's SizeConst, so
                // the managed array and the marshalled field agree.
                this.name = new byte[MAX_DANTE_NAME];
                this.type = 0;
                this.freq = 0;
                this.level = 0;
                this.link = 0;
                this.phase = 0;
                this.maxgain = 1200;
                this.mingain = -7200;

            }
        };


		/// <summary>
		/// 输出通道数量以及音频参数访问
		/// output[0],output[1],output[2],output[3],output[4],output[5],output[6],output[7],
		/// output[8],output[9],output[10],output[11],output[12],output[13],output[14],output[15],
		/// output[16],output[17],output[18],output[19],output[20],output[21],output[22],output[23],
		/// output[24],output[25],output[26],output[27],output[28],output[29],output[30],output[31].
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_output
        {
			/// <summary>
			/// 输出通道的数量输入命令时是无效的，
			/// 命令字初始化不保存
			/// </summary>
            public short output_num;
			/// <summary>
			/// 通道的音频属性
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public output_attr[] outputAttr;

            /// <summary>
            /// Mirrors tag_input(int): output_num becomes 64 and the 64 output_attr slots are
            /// default values with null name arrays, not values built by output_attr(int).
            /// </summary>
            public tag_output(int flag)
            {
                this.output_num = MAX_OUTPUT_NUM;
                this.outputAttr = new output_attr[MAX_OUTPUT_NUM];
            }


        };

		/// <summary>
		/// 输出通道的音频属性
		/// output[?]
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct output_attr
        {
			/// <summary>
			/// 输出模块的ID标识
			/// 命令字初始化不保存
			/// </summary>
            public short channelID;
			/// <summary>
			/// 输出模块通道的是否静音控制
			/// bit定义
			/// 1：表示通道在静音状态
			/// 0：表示通道在表示非静音状态
			/// </summary>
            public short mute;
			/// <summary>
			/// db为最低单位定义格式
			/// 整型  +/-12dB==>+/-1200 , + 2dB==>200
			/// 整型  +/-12dB==>+/-1200 , 小数点后2位，扩大100倍
			/// </summary>
            public short gain;

			/// <summary>
			/// 输出通道最大增益
			/// 输入命令是忽略
			/// </summary>
            public short maxgain;
			
			/// <summary>
			/// 输出通道的最小
			/// 输入命令是忽略
			/// </summary>
            public short mingain;
			
			/// <summary>
			/// 输出通道的相位
			/// 0 正相， 1反相
			/// </summary>
            public short phase;

			/// <summary>
			/// 灵敏度
			/// </summary>
            public short sensitivity;
			/// <summary>
			/// @ref  OUT_NETWORK_CHANNEL_TYPE
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)MAX_DANTE_NAME)]
            public byte[] name;
			
			/// <summary>
			///  左右声道关联设置
			/// </summary>
            public short link;



            /// <summary>
            /// Unlike input_attr(int), this leaves maxgain and mingain at 0, so a freshly built
            /// output channel reads a range of 0..0 until its limits are filled in.
            /// </summary>
            public output_attr(int flag)
            {
                this.channelID = 0;
                this.mute = 0;
                this.gain = 0;
                this.sensitivity = 0;
                this.name = new byte[MAX_DANTE_NAME];
                this.link = 0;
                this.maxgain = 0;
                this.mingain = 0;
                this.phase = 0;
            }
        };

		
		#region 数据处理结构


        /// <summary>
        /// deepIn 参数定义
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_eq
        {
            /// <summary>
            /// 全局旁路 0 激活 1 关闭
            /// </summary>
            public short bypassall;
            /// <summary>
            /// 滤波的级数
            /// </summary>
            public short nsection;
            /// <summary>
            /// 滤波系数设置
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_EQ_SECTION)]
            public eq_attr[] eqAttr;

            /// <summary>
            /// Marks all MAX_EQ_SECTION (8) sections as in use and allocates 8 eq_attr entries,
            /// each all-zero (bypass, qtype, freq, gain and q at 0); bypassall 0 means the whole EQ
            /// is active by the field's own rule.
            /// </summary>
            public tag_eq(int flag)
            {
                this.bypassall = 0;
                this.nsection = MAX_EQ_SECTION;
                this.eqAttr = new eq_attr[MAX_EQ_SECTION];
            }
        };


        /// <summary>
        /// 压缩
        /// </summary>
        public struct tag_compress
        {
            //压缩处理的旁路：控制是不是压缩处理的处理
            public short bypass;

            //压缩处理的软硬压缩控制
            //0表示为硬压缩
            //1为软压缩
            public short soft;

            /// never use
            public short gain;

            //压缩处理的阀值
            //范围是[-12, 0],放大100倍
            public short threshold;

            //压缩处理的压缩比
            //范围为3~10，整数
            public short ratio;

            //压缩处理的打开时间
            //范围为[0.1,110],放大100倍
            public short attack;

            //压缩处理的释放时间
            //范围为[10,2000],放大10倍
            public short release;

            /// <summary>
            /// Zeroes every field. The ranges in the field notes are stored scaled: threshold
            /// -12..0 becomes -1200..0 (×100), attack 0.1..110 becomes 10..11000 (×100) and release
            /// 10..2000 becomes 100..20000 (×10), all within a short's limit of 32767. With seven
            /// shorts and C#'s default sequential layout the struct marshals to 14 bytes, the same
            /// as tag_limit.
            /// </summary>
            public tag_compress(int flag)
            {
                this.bypass = 0;
                this.soft = 0;
                this.gain = 0;
                this.threshold = 0;
                this.ratio = 0;
                this.attack = 0;
                this.release = 0;
            }
        };

        /// <summary>
        /// 限制
        /// </summary>
        public struct tag_limit
        {
            //压缩处理的旁路
            //0激活
            //1旁路
            public short bypass;

            //压缩处理的软硬压缩控制
            //0表示为硬压缩
            //1为软压缩
            public short soft;

            /// never use
            public short gain;

            //压缩处理的阀值
            //范围是[-12, 0],放大100倍
            public short threshold;

            //压缩处理的压缩比
            //范围为3~10，整数
            public short ratio;

            //压缩处理的打开时间
            //范围为[0.1,110],放大100倍
            public short attack;

            //压缩处理的释放时间
            //范围为[10,2000],放大10倍
            public short release;

            /// <summary>
            /// bypass 0 means active by this struct's 0/1 rule, so a default limiter is switched on
            /// with threshold 0, ratio 0 and zero times. Field order and scaling match
            /// tag_compress, so the same conversions apply.
            /// </summary>
            public tag_limit(int flag)
            {
                this.bypass = 0;
                this.soft = 0;
                this.gain = 0;
                this.threshold = 0;
                this.ratio = 0;
                this.attack = 0;
                this.release = 0;
            }
        };


        /// <summary>
        /// 无用参数
        /// </summary>
        public struct tag_expander
        {
            //压缩处理的旁路：控制是不是压缩处理的处理
            public short bypass;

            //压缩处理的阀值
            //范围是[-12, 0],放大100倍
            public short threshold;

            //压缩处理的压缩比
            //范围为3~10，整数
            public short ratio;

            //压缩处理的打开时间
            //范围为[0.1,110],放大100倍
            public short attack;

            //压缩处理的释放时间
            //范围为[10,2000],放大10倍
            public short release;

            /// <summary>
            /// Carries the bypass, threshold, ratio and timing fields of tag_compress without soft
            /// and gain, so it marshals to 10 bytes; the constructor zeroes all five.
            /// </summary>
            public tag_expander(int flag)
            {
                this.bypass = 0;
                this.threshold = 0;
                this.ratio = 0;
                this.attack = 0;
                this.release = 0;
            }
        };


        /// <summary>
        /// Pairs a high-pass and a low-pass tapspass, each five Int16 values, so one crossover is
        /// 20 bytes and tag_setup's array of 64 takes 1280 bytes.
        /// </summary>
        public struct tag_crossover
        {
            public tapspass highpass;
            public tapspass lowpass;

            /// <summary>
            /// new tapspass() yields an all-zero filter: bypass, type, taps, freq and gain all 0.
            /// </summary>
            public tag_crossover(int flag)
            {
                this.highpass = new tapspass();
                this.lowpass = new tapspass();
            }

        };


        /// <summary>
        /// Two shelf_attr values of four shorts each (bypass, gain, q, freq), 16 bytes in all.
        /// </summary>
        public struct tag_highlowshelf
        {
            public shelf_attr highshelf;
            public shelf_attr lowshelf;

            public tag_highlowshelf(int flag)
            {
                this.highshelf = new shelf_attr();
                this.lowshelf = new shelf_attr();
            }
        };

        /// <summary>
        /// Two unsigned 16-bit fields, 4 bytes marshalled, both zeroed by the constructor.
        /// </summary>
        public struct tag_aec
        {
            public UInt16 bypass;
            public UInt16 mode;

            public tag_aec(int flag)
            {
                this.bypass = 0;
                this.mode = 0;
            }
        };

        /// <summary>
        /// input_num and output_num as unsigned 16-bit values, then one selector_mask for each of
        /// MAX_INPUT_NUM (64) inputs; each mask is four 16-bit words, 64 bits in all, and by the
        /// note on input_mask the value 0x80 in the low byte selects the eighth channel.
        /// </summary>
        public struct tag_aec_selector
        {
            public UInt16 input_num;
            public UInt16 output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public selector_mask[] input_mask;  //input_mask[7:0] =0x80 开启第8个通道

            /// <summary>
            /// Unlike tag_input(int), the loop builds every one of the 64 entries through
            /// selector_mask(int), so each mask array exists and starts with no channel selected.
            /// </summary>
            public tag_aec_selector(int flag)
            {
                this.input_num = 0;
                this.output_num = 0;
                this.input_mask = new selector_mask[MAX_INPUT_NUM];
                for (int i = 0; i < this.input_mask.Length; ++i)
                {
                    this.input_mask[i] = new selector_mask(0);
                }

            }
        };

        /// <summary>
        /// Four UInt16 words marshalled inline, 8 bytes per entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct selector_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public UInt16[] mask;
            /// <summary>
            /// All four words start at zero.
            /// </summary>
            public selector_mask(int flag)
            {
                this.mask = new UInt16[4] { 0, 0, 0, 0 };
            }
        };

        /// <summary>
        /// Mixer matrix: 64 mask entries and 64 gain rows of 64 Int16 values, 4096 gains.
        /// Marshalled, that is 4 bytes for input_num and output_num, 64×8 = 512 bytes of masks,
        /// 4096×2 = 8192 bytes of gains and the trailing 2-byte pad.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_mixer
        {

            /// <summary>
            /// 输入混音声道数
            /// </summary>
            public short input_num;
            /// <summary>
            /// 输出混音声道数
            /// </summary>
            public short output_num;

            /// <summary>
            /// // 第1个输入通道的开关
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_INPUT)]
            public mixer_intput_mask[] input_mask;      //input_mask[7:0] =0x80 开启第8个通道

            /// <summary>
            /// 增益设置
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_INPUT)]
            public mixer_input_gain[] input_gain;       //input_gain[7] = 0x800 控制通道8属性

            //对齐
            public short pad;

            /// <summary>
            /// Both nested arrays are filled element by element through their constructors, so
            /// every mask and every gain row is allocated and zero; default(tag_mixer) would have
            /// null outer arrays instead.
            /// </summary>
            public tag_mixer(int flag)
            {
                this.input_num = 0;
                this.output_num = 0;
                // pad stays 0 but is part of the marshalled layout, so removing it would shift
                // every field that follows a tag_mixer, such as crossover inside tag_setup.
                this.pad = 0;
                this.input_mask = new mixer_intput_mask[MAX_MIXER_INPUT];
                this.input_gain = new mixer_input_gain[MAX_MIXER_INPUT];
                for (int i = 0; i < this.input_mask.Length; ++i)
                {
                    this.input_mask[i] = new mixer_intput_mask(0);
                }
                for (int i = 0; i < this.input_gain.Length; ++i)
                {
                    this.input_gain[i] = new mixer_input_gain(0);
                }
            }
        };

        /// <summary>
        /// Same shape as selector_mask: four UInt16 words, 64 bits, 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct mixer_intput_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public UInt16[] input_mask;

            public mixer_intput_mask(int flag)
            {
                this.input_mask = new UInt16[4] { 0, 0, 0, 0 };
            }
        };

        /// <summary>
        /// One row of MAX_MIXER_INPUT (64) Int16 gains, 128 bytes marshalled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct mixer_input_gain
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_INPUT)]
            public Int16[] input_gain;

            public mixer_input_gain(int flag)
            {
                // Allocates all 64 gains at 0.
                this.input_gain = new Int16[MAX_MIXER_INPUT] ;
            }
        };

        /// <summary>
        /// Six 16-bit settings followed by FEEDBACK_FILTERS_NUM (8) flt_group filters of three
        /// Int16 each, 12 + 48 = 60 bytes marshalled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_feedback
        {
            public UInt16 bypass;
            public Int16 panic_threshold;
            public Int16 fb_threshold;
            public Int16 bw;
            public UInt16 flt_depth;
            public Int16 mode;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = FEEDBACK_FILTERS_NUM)]
            public flt_group[] fltGroup;

            /// <summary>
            /// The eight filters are default flt_group values, all zero, and every scalar setting
            /// is zeroed as well.
            /// </summary>
            public tag_feedback(int flag)
            {
                this.bypass = 0;
                this.panic_threshold = 0;
                this.flt_depth = 0;
                this.mode = 0;
                this.bw = 0;
                this.fb_threshold = 0;
                this.fltGroup = new flt_group[FEEDBACK_FILTERS_NUM];

            }
        };

        /// <summary>
        /// Five Int16 master settings then 32 chanels entries of four Int16 each (automatic, mute,
        /// gain, priority), 10 + 256 = 266 bytes; the literal 32 equals AUTOMIXER_CHANNEL_NUM.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_automixer
        {
            public Int16 bypass;
            public Int16 master_mute;
            public Int16 master_gain;
            public Int16 response;
            public Int16 slope;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public chanels[] chanels;

            /// <summary>
            /// The chanels entries are default values, so every channel starts with automatic,
            /// mute, gain and priority at 0.
            /// </summary>
            public tag_automixer(int flag)
            {
                this.bypass = 0;
                this.master_mute = 0;
                this.master_gain = 0;
                this.response = 0;
                this.slope = 0;
                this.chanels = new chanels[32];
            }
        };

        /// <summary>
        /// Same three shorts as tag_sysctl, 6 bytes marshalled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_systemSetting
        {

            public Int16 gain;      // 输出通道的增益
            public Int16 mute;      // 输出通道的负载
            public Int16 time;      //软件计时器

            /// <summary>
            /// Starts with mute = 1, whereas tag_sysctl(int) starts with mute = 0, so the two
            /// constructors give different defaults for the same layout.
            /// </summary>
            public tag_systemSetting(int flag)
            {
                this.gain = 0;
                this.mute = 1;
                this.time = 0;
            }
        };



        /// <summary>
        /// 32 group masks for inputs and 32 for outputs, each two UInt32 words (64 bits); the whole
        /// struct is 2×32×8 = 512 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_group
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public group_mask[] input_group;                // 每一路的设置
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public group_mask[] output_group;                // 每一路的设置

            //掩码用通道分组的设置

            public tag_group(int flag)
            {
                // Each of the 64 entries across both arrays is built through group_mask(int), so
                // both of its words exist and are zero.
                this.input_group = new group_mask[32];
                for (int i = 0; i < this.input_group.Length; ++i)
                {
                    this.input_group[i] = new group_mask(0);
                }
                this.output_group = new group_mask[32];
                for (int i = 0; i < this.output_group.Length; ++i)
                {
                    this.output_group[i] = new group_mask(0);
                }
            }
        };
        /// <summary>
        /// Two UInt32 words form one 64-bit mask, 8 bytes marshalled, one bit for each of 64
        /// channels if bits map one to one.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct group_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public UInt32[] mask;
            public group_mask(int flag)
            {
                this.mask = new UInt32[2] { 0, 0 };
            }

        }

        /// <summary>
        /// These lengths feed the SizeConst attributes and constructors above and below; changing
        /// one changes the marshalled size of each struct that uses it.
        /// </summary>
        public const int MAX_EQ_SECTION = 8;
        public const int MAX_RELAY = 8;
        public const int FEEDBACK_FILTERS_NUM = 8;
        public const int AUTOMIXER_CHANNEL_NUM = 32;

        public const int MAX_MIXER_OUTPUT = 64;
        public const int MAX_MIXER_INPUT = 64;

        /// <summary>
        /// tag_input and tag_output use the literal 64 in SizeConst but these constants in their
        /// constructors, so the literal and the constant have to change together for the arrays to
        /// keep matching.
        /// </summary>
        public const int MAX_INPUT_NUM = 64;
        public const int MAX_OUTPUT_NUM = 64;
        public const int MAX_GPIO_DATA_LEN = 32;

        public const int MAX_GPIO_NUM = 8;

        public const int MAX_USERS_NUM = 8;
        public const int MAX_ROLES_NUM = 4;
        /// <summary>
        /// MAX_DANTE_NAME (16) is the byte length of most fixed name fields here, and
        /// pannel_menu_scene.SetValues also uses it as both the minimum input length and the
        /// highest accepted scene value.
        /// </summary>
        public const int MAX_DANTE_NAME = 16;

        public const int MAX_FLOW_NUM = 32;
        public const int MAX_SLOT_NUM = 8;

        public const int MAX_DANTE_CHANNEL_NUM = 32;

        public const int MAX_MEDIA_DEVICES = 32;

        public const int MAX_SUPPORT_MENU = 32;

        /// <summary>
        /// NCP_1_KEYS_NUM (8) is the minimum length pannel_menu_button_name.SetValues accepts;
        /// CMD_CODE_NUM (32) sizes cmd_codes.code; PANNEL_CMD_NUM (10) is the number of entries in
        /// pannel_menu_code and also serves as index 10 in pannel_menu_scene.SetValues.
        /// </summary>
        public const int NCP_1_KEYS_NUM = 8;
        public const int CMD_CODE_NUM = 32;
        public const int PANNEL_CMD_NUM = 10;

        #endregion

        #region Dante定义数据结构


        /// <summary>
        /// 描述一个dante module可映射的情况，
        /// 刷机时的映射信息
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct _flow
        {
            /// <summary>
            /// flow_id and slot_num lead a 12-byte record: two bytes, a 2-byte pad, then eight slot
            /// bytes. There is no constructor, so pad and slots are null until assigned.
            /// </summary>
            public byte flow_id;					/// DanteFlowID
            public byte slot_num;					/// UINT8
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;						/// Array unsigned char[2]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] slots;					/// DanteSlotID[8]
        };

        /// <summary>
        /// 每个按键的具体映射
        /// </summary>
        public struct tag_gpio
        {
            /// <summary>
            /// 标记是否改变
            /// </summary>
            public ushort tag;
            /// <summary>
            /// Fills the two bytes after the 16-bit tag so the gpio array starts at offset 4.
            /// </summary>
            public ushort pad;

            /// <summary>
            /// 每个微控的具体配置
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_GPIO_NUM)]
            public tag_gpio_module[] gpio;

            /// <summary>
            /// Allocates MAX_GPIO_NUM (8) modules as default values; their data arrays stay null
            /// because tag_gpio_module(int) is not called for them.
            /// </summary>
            public tag_gpio(int flag)
            {
                this.tag = 0;
                this.pad = 0;
                this.gpio = new tag_gpio_module[MAX_GPIO_NUM];
            }
        };

        /// <summary>
        /// 每个GPIO的具体配置
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_gpio_module
        {

            /// <summary>
            /// GPIO 方向
            /// 0：输入，1：输出
            /// </summary>
            public byte dir;
            /// <summary>
            /// GPIO 电平控制
            /// 0：高电平， 1：低电平
            /// </summary>
            public byte onoff;
            /// <summary>
            /// GPIO 控制的方式 1 播放预设场景 2 推送前面板命令 3 缩放输出道增益 4 组播功能 5 省电功能等
            /// 0 or 3 使用data buffer ,1 占用一个scene,2 占用一个cmd
            /// </summary>
            public byte ctrl_type;
            /// <summary>
            /// GPIO 的触发方式 0 边沿 其余为电平 
            /// </summary>
            public byte triger_type;
            /// <summary>
            /// 留出来作为扩展
            /// data[32]
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_GPIO_DATA_LEN)]
            public byte[] data;

            /// <summary>
            /// Four control bytes plus the MAX_GPIO_DATA_LEN (32) byte data area, 36 bytes
            /// marshalled. All control bytes start at 0, which by the field notes means input
            /// direction, edge triggering and the data-buffer control mode.
            /// </summary>
            public tag_gpio_module(int flag)
            {
                dir = 0;
                onoff = 0;
                ctrl_type = 0;
                triger_type = 0;
                data = new byte[MAX_GPIO_DATA_LEN];
            }
        };

        /// <summary>
        /// 映射， flowid ，对该flow 进行点对点映射slots
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_flow
        {
            /// <summary>
            /// ByValTStr with SizeConst 16 reserves 16 bytes including the terminating null, so at
            /// most 15 characters of the device name are marshalled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;    //设备名称	
            public byte flow_id;	//映射的FLOW ID
            public byte slot_num;	//映射数量
            public byte opt;	//bit[0] 1表示 设置映射， 0 表示查询映射关系
            public byte pad;	
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SLOT_NUM)]
            public byte[] slots;		//映射的具体信息


            /// <summary>
            /// opt starts at 1, so bit 0 is set and a default record asks to set the mapping rather
            /// than query it; slots gets MAX_SLOT_NUM (8) bytes.
            /// </summary>
            public dante_flow(int flag)
            {
                device_name = string.Empty;
                flow_id = 0;
                slot_num = 0;
                opt = 1;
                pad = 0;
                slots = new byte[MAX_SLOT_NUM];
            }
        };


        /// <summary>
        /// 设备名称和设备安装名称
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_name
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;		//设备名称
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_named;		//设备安装名称


            /// <summary>
            /// Both names start empty; each is marshalled into its own 16-byte field, 32 bytes in
            /// all.
            /// </summary>
            public dante_device_name(int flag)
            {
                device_name = string.Empty;
                device_named = string.Empty;
            }
        };

		/// <summary>
		/// IP和连接速率设置
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_ip
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public byte mode;
            /// <summary>
            /// After the 16-byte name, mode sits at offset 16 and pad fills offsets 17-19, so flags
            /// starts at offset 20.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            public byte flags;
            public byte nports;
			/// <summary>
			/// 0 上 1下
			/// </summary>

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] flag;
			/// <summary>
			/// 0上 1下
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public UInt16[] link_speed;	/// unsigned short[2]
			/// <summary>
			/// bus0 bus1
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public interface_attr[] dns_server;

            /// <summary>
            /// The reboot_* fields repeat the shape of flag, ipaddr, netmask, gateway and
            /// dns_server, two entries each, matching the bus0/bus1 pairing noted on ipaddr.
            /// </summary>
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
            /// Allocates every array at its SizeConst length, but the interface_attr elements are
            /// default values whose values arrays remain null, so each address needs its own 4-byte
            /// array before its octets can be set.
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
		/// 通道名称信息
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_channel_name
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public ushort pad;
            public byte channel;
            public byte tx;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
            public byte[] channel_name;

            /// <summary>
            /// channel_name is a raw 16-byte buffer rather than a string, so text placed in it has
            /// to be encoded to bytes first, while device_name is a ByValTStr string marshalled
            /// automatically.
            /// </summary>
            public dante_channel_name(int flag)
            {
                device_name = string.Empty;
                pad = 0;
                channel = 0;
                tx = 0;
                channel_name = new byte[MAX_DANTE_NAME];
            }
        };


		/// <summary>
		/// 锁定状态信息
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_lock
        {
			/// <summary>
			/// 设备名称
			/// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;

			/// <summary>
			/// 1表示锁州棚上报，.
			/// </summary>
            public byte locked;

            /// <summary>
            /// With the 16-byte name at offset 0 and locked at 16, these three bytes fill offsets
            /// 17-19 so pin starts at offset 20.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
			/// <summary>
			/// 锁定密码
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] pin;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] confirm_pin;

            /// <summary>
            /// pin and confirm_pin each get four characters, their marshalled length.
            /// </summary>
            public dante_lock(int flag)
            {
                device_name = string.Empty;
                locked = 0;
                pad = new byte[3];
                pin = new char[4];
                confirm_pin = new char[4];
            }
        };

		/// <summary>
		/// 网线走poe功能的信息包
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct poe_device
        {
			/// <summary>
			/// 设备名
			/// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            //长度
            public int length;
            
			/// <summary>
			/// 状态信息
			/// data[128]
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] data;

            /// <summary>
            /// data gets its full 128 bytes; length is an int at offset 16, right after the name,
            /// and starts at 0.
            /// </summary>
            public poe_device(int flag)
            {
                length = 0;
                device_name = string.Empty;
                data = new byte[128];
            }
        };

		/// <summary>
		/// 面板菜单属性
		/// </summary>
		[System.Serializable]
		public struct pannel_menu
		{
			/// <summary>
			/// 菜单名
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
			public byte[] menu_name;
			/// <summary>
			/// 菜单类型MENU_TYPE
			/// </summary>
			public byte menutype;
			/// <summary>
			/// 对齐
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] pad;
			/// <summary>
			/// 菜单值
			/// 数据
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)440)]
			public byte[] menuValue;

			/// <summary>
			/// Marshalled, the record is 16 name bytes, the menutype byte, 3 pad bytes and 440
			/// value bytes, 460 in all. The 440-byte value area has the size of
			/// union_pannelMenuValue, whose four views carry the MENU_TYPE names that menutype
			/// refers to.
			/// </summary>
			public pannel_menu(int flag)
			{
				this.menu_name = new byte[MAX_DANTE_NAME];
				this.menutype = 0;
				this.pad = new byte[3];
				this.menuValue = new byte[440];

			}
		};
		/// <summary>
		/// NCP1.0模式下的面板菜单属性
		/// </summary>
		[System.Serializable]
		public struct ncp_1_menu
		{
			/// <summary>
			/// 按键类型
			/// </summary>
			public byte ktype;
			/// <summary>
			/// 对齐
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] pad;
			/// <summary>
			/// 菜单名
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
			public byte[] menu_name;
			/// <summary>
			/// 菜单值，
			/// 后面再添加菜单
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)440)]
			public byte[] data;

			/// <summary>
			/// Same 460-byte total as pannel_menu, but with the type byte and pad first and the
			/// name after them, so the two layouts are not interchangeable.
			/// </summary>
			public ncp_1_menu(int flag)
			{
				this.menu_name = new byte[MAX_DANTE_NAME];
				this.ktype = 0;
				this.pad = new byte[3];
				this.data = new byte[440];
			}
		};

		#endregion
		/// <summary>
		/// 面板按键属性
		/// </summary>
		[System.Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct pannel_key
		{
			/// <summary>
			/// 菜单按键类型PANNEL_KEY_TYPE
			/// </summary>
			public byte ktype;
			/// <summary>
			/// 对齐
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] pad;
			/// <summary>
			/// 菜单值
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)440)]
			public byte[] data;

			/// <summary>
			/// ktype, 3 pad bytes and the 440-byte data area make 444 bytes.
			/// </summary>
			public pannel_key(int flag)
			{
				this.ktype = 0;
				this.pad = new byte[3];
				this.data = new byte[440];
			}
		};
		/// <summary>
		/// 按键调整增益的属性
		/// </summary>
		[System.Serializable]
		public struct pannel_menu_gain
		{
			/// <summary>
			/// 待调整的通道数
			/// </summary>
            public byte channel;
			/// <summary>
			/// 通道的类型
			/// </summary>
            public byte channel_type;
			/// <summary>
			/// 调整的级数
			/// </summary>
            public short step;
			/// <summary>
			/// 最大的增益 0.01的级数
			/// </summary>
            public short max_gain;
			/// <summary>
			/// 最小的增益 0.01的级数
			/// </summary>
            public short min_gain;
		};

		/// <summary>
		/// 场景选择
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct pannel_key_gain
		{
			/// <summary>
			/// 场景
			/// </summary>
			public byte scene;
			/// <summary>
			/// 对齐
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] pad;
			/// <summary>
			/// 调整的通道类型
			/// </summary>
			public byte channel_type;
			/// <summary>
			/// 调整通道的数量
			/// </summary>
			public byte channel;
			/// <summary>
			/// 调整的级数
			/// </summary>
			public short step;
			/// <summary>
			/// 最大的增益 0.01的级数
			/// </summary>
			public short max_gain;
			/// <summary>
			/// 最小的增益 0.01的级数
			/// </summary>
			public short min_gain;

			/// <summary>
			/// scene takes the first byte and pad the next three, so channel_type sits at offset 4,
			/// channel at 5, step at 6, max_gain at 8 and min_gain at 10, 12 bytes in total. Gains
			/// count 0.01 steps, so max_gain 600 means 6.00.
			/// </summary>
			public pannel_key_gain(int flag)
			{
				this.scene = 0;
				this.pad = new byte[3];
				this.channel_type = 0;
				this.channel = 0;
				this.step = 0;
				this.max_gain = 0;
				this.min_gain = 0;

			}
		};

		/// <summary>
        /// 按键的属性
        /// </summary>
		[System.Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct pannel_menu_button
		{
			//按键的通道
			public byte channel;
			//每个按键的类型 @see BUTTON_TYPE
			public byte button_type;
			//对齐
			public short pad;
			//按键弹起时的菜单名称
			public pannel_menu_button_name key_up_name;
			//按键按下时的菜单名称
			public pannel_menu_button_name key_down_name;
		};
		/// <summary>
		/// 场景属性
		/// </summary>
		[System.Serializable]
		public struct pannel_menu_scene
		{
			//场景配置 最大支持16个场景
			public byte s1;
			public byte s2;
			public byte s3;
			public byte s4;
			public byte s5;
			public byte s6;
			public byte s7;
			public byte s8;
			public byte s9;
			public byte s10;
			public byte s11;
			public byte s12;
			public byte s13;
			public byte s14;
			public byte s15;
			public byte s16;

			/// <summary>
			/// Copies the first 16 bytes of values into s1..s16. Input that is null or shorter than
			/// MAX_DANTE_NAME (16) is ignored and every field keeps its old value; longer input
			/// contributes only its first 16 bytes. Each byte above 16 is stored as 0, so the
			/// accepted range is 0..16: values[3] = 16 keeps 16 in s4, while values[3] = 17 stores
			/// 0.
			/// </summary>
			public void SetValues(byte[] values)
			{
				if (values == null || values.Length < MAX_DANTE_NAME)
				{
					return;
				}
                s1 = values[0] >MAX_DANTE_NAME? (byte)0:values[0];
                s2 = values[1]> MAX_DANTE_NAME ? (byte)0 : values[1];
                s3 = values[2]> MAX_DANTE_NAME ? (byte)0 : values[2];
                s4 = values[3]> MAX_DANTE_NAME ? (byte)0 : values[3];
                s5 = values[4]> MAX_DANTE_NAME ? (byte)0 : values[4];
                s6 = values[5]> MAX_DANTE_NAME ? (byte)0 : values[5];
                s7 = values[6]> MAX_DANTE_NAME ? (byte)0 : values[6];
                s8 = values[7]> MAX_DANTE_NAME ? (byte)0 : values[7];
                s9 = values[8]> MAX_DANTE_NAME ? (byte)0 : values[8];
                s10 = values[9]> MAX_DANTE_NAME ? (byte)0 : values[9];
                // PANNEL_CMD_NUM is 10, so this line reads values[10], in sequence with its
                // neighbours' literal indexes.
                s11 = values[PANNEL_CMD_NUM] > MAX_DANTE_NAME ? (byte)0 : values[PANNEL_CMD_NUM];
                s12 = values[11]> MAX_DANTE_NAME ? (byte)0 : values[11];
                s13 = values[12]> MAX_DANTE_NAME ? (byte)0 : values[12];
                s14 = values[13]> MAX_DANTE_NAME ? (byte)0 : values[13];
                s15 = values[14]> MAX_DANTE_NAME ? (byte)0 : values[14];
                s16 = values[15]> MAX_DANTE_NAME ? (byte)0 : values[15];
			}
			/// <summary>
			/// Returns a new 16-byte array in s1..s16 order, so calling it after SetValues gives
			/// back the input's first 16 bytes with each value above 16 replaced by 0.
			/// </summary>
			public byte[] GetValues()
			{
				byte[] datas = new byte[]
                    {
                        s1,s2,s3,s4,s5,s6,s7,s8,s9,s10,s11,s12,s13,s14,s15,s16
                    };
				return datas;

			}
		};
		/// <summary>
		/// 按键名称的属性
		/// </summary>
		[System.Serializable]
		public struct pannel_menu_button_name
		{
			//最大支持8个字符
			public byte s1;
			public byte s2;
			public byte s3;
			public byte s4;
			public byte s5;
			public byte s6;
			public byte s7;
			public byte s8;

			/// <summary>
			/// Copies the first NCP_1_KEYS_NUM (8) bytes into s1..s8 with no range check; null or
			/// shorter input is ignored and the old name kept, so a name shorter than 8 characters
			/// must be padded to 8 bytes before this call.
			/// </summary>
			public void SetValues(byte[] values)
			{
				if (values == null || values.Length < NCP_1_KEYS_NUM)
				{
					return;
				}
				s1 = values[0];
				s2 = values[1];
				s3 = values[2];
				s4 = values[3];
				s5 = values[4];
				s6 = values[5];
				s7 = values[6];
				s8 = values[7];
			}
			/// <summary>
			/// Returns a new 8-byte array holding the bytes SetValues stored.
			/// </summary>
			public byte[] GetValues()
			{
				byte[] datas = new byte[]
                    {
                        s1,s2,s3,s4,s5,s6,s7,s8
                    };
				return datas;

			}
		};
		/// <summary>
		/// 按键在按下时推送的控制命令
		/// 32个字节
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct cmd_codes
		{
			//控制码的有效性
			public byte active;
			//控制码的长度
			public byte clen;
			//控制码的类型
			public byte ctype;
			//对齐
			public byte pad1;
			//本平台设备的IP
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] ipaddr;
			//控制设备的端口
			public ushort port;
			//对齐
			public ushort pad2;
			//控制码
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] code;


			/// <summary>
			/// Marshalled layout: active, clen, ctype and pad1 at offsets 0-3, ipaddr at 4, port at
			/// 8, pad2 at 10 and the CMD_CODE_NUM (32) byte code at 12, so one entry is 44 bytes
			/// and the ten in pannel_menu_code take exactly 440.
			/// </summary>
			public cmd_codes(int flag)
			{
				this.active = 0;
				this.clen = 0;
				this.ctype = 0;
				this.pad1 = 0;
				this.ipaddr = new byte[4];
				this.port = 0;
				this.pad2 = 0;
				this.code = new byte[CMD_CODE_NUM];

			}
		};
		/// <summary>
		/// 按键的属性
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct pannel_menu_code
		{
			/// @ref  PANNEL_CMD_NUM , 10个按键
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = PANNEL_CMD_NUM)]
			public cmd_codes[] codes;

			/// <summary>
			/// Allocates PANNEL_CMD_NUM (10) default cmd_codes values; their ipaddr and code arrays
			/// stay null until each entry is built with cmd_codes(int).
			/// </summary>
			public pannel_menu_code(int flag)
			{
				this.codes = new cmd_codes[PANNEL_CMD_NUM];
			}
		};

		/// <summary>
		/// inch, 3 pad bytes, a 64-bit output mask in two UInt32 words, then the two 8-byte key
		/// names, 28 bytes in all.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct pannel_menu_mix
		{
			public byte inch;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] pad;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public UInt32[] outch_mask;
			public pannel_menu_button_name key_up_name;
			public pannel_menu_button_name key_down_name;

			/// <summary>
			/// Both key names are all-zero pannel_menu_button_name values and the output mask
			/// starts empty.
			/// </summary>
			public pannel_menu_mix(int flag)
			{
				this.inch = 0;
				this.pad = new byte[3];
				this.outch_mask = new UInt32[2];
				this.key_up_name = new pannel_menu_button_name();
				this.key_down_name = new pannel_menu_button_name();
			}
		};

		/// <summary>
		/// 面板按键菜单属性
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_module
		{
			//处理的类型 0x00~0x0f边缘处理模块 eDSP0
			//0x10~0x1f核心处理模块 eDSP1
			public byte proc_type;
			/// <summary>
			/// proc_type, these 3 pad bytes and the 84-byte common area make 88 bytes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] pad;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 84)]
			public byte[] common;

			public tag_module(int flag)
			{
				this.proc_type = 0;
				this.pad = new byte[3];
				this.common = new byte[84];
			}
		};

		/// <summary>
		/// 系统的控制
		/// </summary>
		public struct tag_sysctl
		{
			public short gain;      //输出通道的增益
			public short mute;      // 输出通道的负载
			public short time;      //软件计时器

			/// <summary>
			/// Same layout as tag_systemSetting, but starts with mute 0.
			/// </summary>
			public tag_sysctl(int flag)
			{
				this.gain = 0;
				this.mute = 0;
				this.time = 0;
			}
		};

		/// <summary>
		/// 复制到目标输入源输出源设置
		/// </summary>
		public struct tag_channel_copy
		{
			public short inputType;    // 哪种输入源  ， 0，1， 2  其中2是对于USB 输入有意义 
			public short source_channel_index;  // 源通道
			public short dest_channel_index;    // 目标输出通道数量

			public tag_channel_copy(int flag)
			{
				this.inputType = 0;
				this.source_channel_index = 0;
				this.dest_channel_index = 0;
			}
		};



		/// <summary>
		/// 从编辑器导出的音频参数整合设置文件
		/// </summary>
		public struct tag_setup
		{
			/// <summary>
			/// The header is magic (2 bytes), the two one-byte counts, two 16-bit pads and the
			/// 32-bit crc at offset 8, so input starts at offset 12.
			/// </summary>
			public UInt16 magic;            // 设置检测magic 
			public byte ninmds;             // 输入源的数量
			public byte noutmds;            // 输出通道数量
			public UInt16 pad1;
			public UInt16 pad2;

			public UInt32 crc;              // crc 校验
			public tag_input input;         //输入

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public tag_expander[] expander;     //每个输入通道的一个扩展

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public tag_compress[] compress;     //每个输入通道的一个压缩

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public tag_eq[] ineq;   //8个参量均衡器EQ

			public tag_mixer mainmixer;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public tag_crossover[] crossover;   //交叉器

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public tag_eq[] outeq;  //输出EQ

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public tag_delay[] delay;   //延迟设置

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public tag_limit[] limit;

			public tag_output output;   //DANTE AUDIO OUT

			public tag_systemSetting systemSetting; //系统设置参数

			public tag_group group;     //MASK MACRO

			/// <summary>
			/// Stamps magic with 0xbcbb and leaves crc at 0. input, mainmixer, output,
			/// systemSetting and group are built through their int constructors, but the seven
			/// per-channel arrays hold 64 default elements each: ineq and outeq entries have
			/// nsection 0 and null eqAttr, and the expander, compress, crossover, delay and limit
			/// entries are all zero.
			/// </summary>
			public tag_setup(int flag)
			{
				this.magic = 0xbcbb;
				this.crc = 0;
				this.ninmds = 0;
				this.noutmds = 0;
				this.pad1 = 0;
				this.pad2 = 0;
				this.input = new tag_input(0);
				this.expander = new tag_expander[64];
                this.compress = new tag_compress[64];
                this.ineq = new tag_eq[64];
				this.mainmixer = new tag_mixer(0);
				this.crossover = new tag_crossover[64];
                this.outeq = new tag_eq[64];
                this.delay = new tag_delay[64];
                this.limit = new tag_limit[64];
				this.output = new tag_output(0);
				this.systemSetting = new tag_systemSetting(0);
				this.group = new tag_group(0);
			}
		};

		/// <summary>
		/// 主混音器--DEPEIN
		/// automixer--DEPEOUT
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_meter
		{
			/// <summary>
			/// The seven meter arrays total 1600 Int16 values, 3200 bytes. The first four match
			/// tag_meter_input and the last three match tag_meter_output in order and length, so a
			/// tag_meter image is a 2560-byte tag_meter_input image followed by a 640-byte
			/// tag_meter_output image.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public Int16[] input_meter; //DEEPIN 输入电平表
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public Int16[] expander_meter;   /// DEEPIN 扩展器电平表;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public Int16[] incompress_meter;   /// DEEPIN 压缩器电平表;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
			public Int16[] feedback_meter;   /// DEEPIN FB电平表;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public Int16[] automixer_meter; /// AUTO 电平表

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public Int16[] limit_meter; /// DEEPEOUT limit电平表
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public Int16[] output_meter; /// DEEPEOUT 输出电平表
		};
		/// <summary>
		/// Input half of tag_meter: 64 + 64 + 128 + 1024 = 1280 Int16 values.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_meter_input
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public Int16[] input_meter; //DEEPIN 输入电平表
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public Int16[] expander_meter;   /// DEEPIN 扩展器电平表;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public Int16[] incompress_meter;   /// DEEPIN 压缩器电平表;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
			public Int16[] feedback_meter;   /// DEEPIN FB电平表;
		};
		/// <summary>
		/// Output half of tag_meter: 128 + 128 + 64 = 320 Int16 values.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_meter_output
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public Int16[] automixer_meter; /// AUTO 电平表
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public Int16[] limit_meter; /// DEEPEOUT  limit电平表
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public Int16[] output_meter; /// DEEPEOUT 输出电平表
		};
		/// <summary>
		/// NCP1.0的设备的属性
		/// </summary>
		[System.Serializable]
		public struct tag_ncp_1_info
		{
            /// <summary>
            /// The header up to pad2 is 360 bytes: tag and the two type bytes fill 4, name ends at
            /// 20, the three 4-byte addresses end at 32, mac plus pad at 40, ver at 56, cpu_id at
            /// 60, pad1 at 72, target at 76, state at 77, and 283 pad bytes reach 360. tag_pannel
            /// and tag_pannel_info share these offsets.
            /// </summary>
            public ushort tag;		/// Tag							//设备版本号

            public byte ptype;				/// uint8_t						//设备类型
            public byte iptype;				/// uint8_t						//IP类型（static or DHCP）


            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string name;		/// char[DANTE_NAME]			//设备名			
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipadddr;	/// uint8_t[4]					//IP地址
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmsk;	/// uint8_t[4]					//子网掩码
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;	/// uint8_t[4]					//网关地址
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] mac;		/// uint8_t[6]					//MAC地址
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;		// uint16_t[12/16]				//对齐

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] ver;		/// uint8_t[16]					//设备版本号

            public UInt32 cpu_id;		/// uint16_t					//CPU类型

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] pad1;
            public UInt32 target;		/// 标识DSP或DANTE 处理类型
            public byte state;		/// 在线 声道 线控信息等

			/// <summary>
			/// pad2 closes the 360-byte header; the eight ncp_1_menu entries of 460 bytes each
			/// follow it, 3680 bytes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)283)]
			public byte[] pad2;		// uint16_t[12/16]				//对齐
			
			/// <summary>
			/// 8x36
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]  
			public ncp_1_menu[] menu; /// tag_module[8]
		};

		/// <summary>
		/// 面板属性
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		[System.Serializable]
		public struct tag_pannel
		{
			/// <summary>
			/// Header-only form of the panel record: the same 360-byte layout as tag_ncp_1_info up
			/// to pad2, with no menu array after it.
			/// </summary>
			public UInt16 tag;		/// Tag							//设备版本号

			public byte ptype;				/// uint8_t						//设备类型
			public byte iptype;				/// uint8_t						//IP类型（static or DHCP）


			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string name;		/// char[DANTE_NAME]			//设备名			
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] ipadddr;	/// uint8_t[4]					//IP地址
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] netmsk;	/// uint8_t[4]					//子网掩码
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] gateway;	/// uint8_t[4]					//网关地址
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public byte[] mac;		/// uint8_t[6]					//MAC地址
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] pad;		// uint16_t[12/16]				//对齐

			/// <summary>
			/// ver is a ByValTStr here, so at most 15 characters come through, whereas
			/// tag_ncp_1_info keeps the same 16 bytes as a raw byte array.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string ver;		/// uint8_t[16]					//设备版本号

			public UInt32 cpu_id;		/// uint16_t					//CPU类型
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			public byte[] pad1;		// uint8_t[12]					//对齐
			public UInt32 target;		/// 标识DSP或DANTE 处理类型
			public byte state;		/// 在线 声道 线控信息等
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)283)]
			public byte[] pad2;		// uint16_t[12/16]				//对齐
		};

		/// <summary>
		/// 面板属性
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		[System.Serializable]
		public struct tag_pannel_info
		{
			public UInt16 tag;		/// Tag							//设备版本号

			public byte ptype;				/// uint8_t						//设备类型
			public byte iptype;				/// uint8_t						//IP类型（static or DHCP）


			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string name;		/// char[DANTE_NAME]			//设备名			
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] ipadddr;	/// uint8_t[4]					//IP地址
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] netmsk;	/// uint8_t[4]					//子网掩码
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] gateway;	/// uint8_t[4]					//网关地址
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public byte[] mac;		/// uint8_t[6]					//MAC地址
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] pad;		// uint16_t[12/16]				//对齐

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string ver;		/// uint8_t[16]					//设备版本号

			public UInt32 cpu_id;		/// uint16_t					//CPU类型
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			public byte[] pad1;		// uint8_t[12]					//对齐
			public UInt32 target;		/// 标识DSP或DANTE 处理类型
			public byte state;		/// 在线 声道 线控信息等
			/// <summary>
			/// After pad2 come 32 pannel_menu entries of 460 bytes each, 14720 bytes of menus
			/// following the 360-byte header.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)283)]
			public byte[] pad2;		// uint16_t[12/16]				//对齐
			/// <summary>
			/// 8x36
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public pannel_menu[] menu; /// tag_module[8]
		};

		/// <summary>
		/// 角色信息
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_role
		{
			/// <summary>
			/// Marshalled as the 16-byte name, pad, visibility, proc_num and 300 UInt16 ids, 16 + 1
			/// + 1 + 2 + 600 = 620 bytes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string role_name;	/// char[DANTE_NAME]
			public byte pad;
			public byte visibility;
			public UInt16 proc_num;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
			public UInt16[] proc_id;	/// uint16_t[300]
		};

		/// <summary>
		/// 角色分组
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_role_group
		{
            /// <summary>
            /// tag, active and onlines take 4 bytes, then MAX_USERS_NUM (8) tag_users records and
            /// MAX_ROLES_NUM (4) tag_role records.
            /// </summary>
            public ushort tag;
			public byte active;
			public byte onlines;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_USERS_NUM)]
			public tag_users[] users;	/// tag_users[8]
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_ROLES_NUM)]
            public tag_role[] roles;	/// tag_role[4]

		};

		/// <summary>
		/// UART设备
		/// </summary>
		public struct tag_uart
		{
			/// <summary>
			/// Four one-byte codes, 4 bytes; devInfo.uart holds two of them.
			/// </summary>
			public byte baudRate;    /// DEV_BARDRATE
			public byte dataBit;    /// DEV_DATA_BIT
			public byte stopBit;    /// DEV_STOP_BIT
			public byte checkBit;	/// DEV_CHECK_BIT
		};

		/// <summary>
		/// 用户密码
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_users
		{
			/// <summary>
			/// username and passwd each take 16 bytes with a terminating null, so 15 characters
			/// each; role_id follows at offset 32.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string username;	/// char[kUserLen]
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string passwd;	/// char[kUserLen]
			public UInt16 role_id;
		};
		/// <summary>
		/// 设备列表，读取到的所有设备
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_network_devices_t
		{
			/// <summary>
			/// device_num is a 32-bit int ahead of MAX_MEDIA_DEVICES (32) fixed 16-byte names, 4 +
			/// 512 = 516 bytes.
			/// </summary>
			public int device_num;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MEDIA_DEVICES)]
            public dante_name_t[] device_name;
		}

		/// <summary>
		/// dante编码
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_encoding	//M_DEVICE_ENCODING_CONTROL sub_id: 0x03
		{
			/// <summary>
			/// After the 16-byte device name come mode, value_curr, value_next and avail_count as
			/// ints and four enc ints, 48 bytes in all.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=MAX_DANTE_NAME)]
			public string device_name;
			public int mode;
			public int value_curr;
			public int value_next;
			public int avail_count;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public int[] enc;
		}

		/// <summary>
		/// dante时延
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_latency
		{
			/// <summary>
			/// 20 bytes: the 16-byte name, then latency as a 32-bit int.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;
			public int latency;
		}

		/// <summary>
		/// dante 上拉表
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_pull_up		//M_DEVICE_PULL_UP sub_id:0x02
		{
			/// <summary>
			/// pad, flags and flags_known fill offsets 16-19 so the ints start at 20; the record is
			/// 16 + 4 + 16 + 32 = 68 bytes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;
			public ushort pad;
			public byte flags;
			public byte flags_known;
			public int mode;
			public int value_curr;
			public int value_next;
			public int avail_count;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public int[] pullup;
		}
		/// <summary>
		/// dante 重启设备
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_reboot		//M_DEVICE_REBOOT sub_id: 0x06
		{
			/// <summary>
			/// Only the 16-byte device name.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;
		}

		/// <summary>
		/// 设备冗余
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_redunancy
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;
			/// <summary>
			/// redunancy and its 3 pad bytes bring the record to 20 bytes.
			/// </summary>
			public byte redunancy;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] pad;
		}

		/// <summary>
		/// 设备多播
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_device_mul_flow_t
		{
			/// <summary>
			/// The 16-byte name and the latency int come first, then the multicast_flow inline.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;
			public int latency;
			public multicast_flow danteflow;
		};
		/// <summary>
		/// 多播
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct multicast_flow
		{
			/// <summary>
			/// Four one-byte fields followed by MAX_FLOW_NUM (32) _flow records of 12 bytes, 4 +
			/// 384 = 388 bytes.
			/// </summary>
			public byte max_flow_num;
			public byte unicast;
			public byte muticast;
			public byte flow_num;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FLOW_NUM)]
			public _flow[] flows;
		}

		/// <summary>
		/// 设备版本号
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_device_version
		{
			/// <summary>
			/// Four 16-byte strings, 64 bytes; each holds at most 15 characters after marshalling.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)MAX_DANTE_NAME)]
			public string device_name;	//设备名称
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)MAX_DANTE_NAME)]
			public string manufacturer_name;	//生产商名称
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)MAX_DANTE_NAME)]
			public string model_name;	//型号
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)MAX_DANTE_NAME)]
			public string mode_version;	//模块版本号
		};

		/// <summary>
        /// 输入通道名称信息
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct channel_name_attr
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
            public byte[] name;
        };

		/// <summary>
		/// 通道名称信息
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_channel_name_t
		{
			/// <summary>
			/// Same 16-byte raw name buffer as channel_name_attr; the two structs have identical
			/// layouts.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
			public byte[] name;
		}

		/// <summary>Audio level monitoring
		/// 发送信道电平
		/// 1, TX module channel level
		/// 2, RX module channel level
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_level
		{
			/// <summary>
			/// tx_level and rx_level are unsigned 32-bit values after the name, 24 bytes in all.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)MAX_DANTE_NAME)]
			public string device_name;	// 设备名称
			public UInt32 tx_level;	// 发送电平
			public UInt32 rx_level;	// 接收电平
		};


		/// <summary>
		/// 接受Dante设备通道变动
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_name_t
		{
			/// <summary>
			/// A single 16-byte name; dante_network_devices_t holds 32 of them.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string name;
		}

		/// <summary>
		/// flow 映射
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_route
		{
			/// <summary>
			/// sub_channel and pad come before the name here, so the name starts at offset 4, 20
			/// bytes in all.
			/// </summary>
			public UInt16 sub_channel;	//订阅的通道
			public UInt16 pad;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string sub_device_name;	//订阅的设备名称
		}

		/// <summary>
		/// 不知道干嘛用的
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_device_rxsub_attr
		{
			/// <summary>
			/// Same order as dante_route with status in place of pad, 20 bytes per entry.
			/// </summary>
			public UInt16 sub_channel;  //订阅的通道
			public UInt16 status;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string sub_device;
		}

		/// <summary>
		/// 不知道干嘛用的
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_device_rxsub_t
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;

			/// <summary>
			/// 32 entries of 20 bytes follow the device name, 16 + 640 = 656 bytes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public dante_device_rxsub_attr[] sub;
		}

		/// <summary>
		/// 发送通道名称以及通道数量
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_device_txchannel_name_t
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;    //设备或通道
			/// <summary>
			/// rtType, pad, ntx and pad1 fill offsets 16-19; the MAX_DANTE_CHANNEL_NUM (32) names
			/// of 16 bytes that follow take 512 bytes.
			/// </summary>
			public byte rtType;     //命令类型
			public byte pad;
			public byte ntx;     //发送的通道数量
			public byte pad1;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_CHANNEL_NUM)]
			public dante_channel_name_t[] channel_name; //通道名称
		}

		/// <summary>
		/// 设备下线发送的事件
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_offline
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;	// 设备名称
		}

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_rxchannel_change_t
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string rxchannel_name;
			/// <summary>
			/// These four bytes sit between rxchannel_name and txchannel_name at offsets 32-35;
			/// with the four 16-byte strings the record is 68 bytes.
			/// </summary>
			public byte channel;       // 接收的通道
			public byte status;        // 接收的状态
			public byte is_sub;        // 点对点通讯还是组播
			public byte pad;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string txchannel_name;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string sub_device;
		}


		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_srate
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)MAX_DANTE_NAME)]
			public string device_name;  // 设备名称	
			/// <summary>
			/// Same shape as dante_encoding but with eight rate entries: 16 + 16 + 32 = 64 bytes.
			/// </summary>
			public int mode;			/// int32_t
			public int value_curr;		/// int32_t
			public int value_next;		/// int32_t
			public int avail_count;		/// int32_t
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public int[] rate;				/// int32_t[8]
		}

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_config
		{
			/// <summary>
			/// device_id and a 2-byte pad, then four one-byte settings, 8 bytes in all; here
			/// sample_rate, pull_up, encoding and latency are single bytes, unlike the int fields
			/// of the per-device records.
			/// </summary>
			public ushort device_id;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] pad;
			public byte sample_rate;
			public byte pull_up;
			public byte encoding;
			public byte latency; // latency enum 
		}

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_clear_config
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)MAX_DANTE_NAME)]
			public string device_name;  // 设备名称	
			/// <summary>
			/// keep_ip and reboot are single bytes followed by a 16-bit pad, 20 bytes with the
			/// name.
			/// </summary>
			public byte keep_ip;
			public byte reboot;
			public ushort pad;      // 对齐
		}

		/// <summary>
		/// UART设备插拔事件
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct devInfo
		{
            /// <summary>
            /// The first 72 bytes line up with the tag_pannel header: tag, two type bytes, 16-byte
            /// name, address, mask, gateway, MAC, 2-byte pad, 16-byte version, the 32-bit ssid
            /// where tag_pannel has cpu_id, and 12 pad bytes. The rest adds control bytes, two
            /// tag_uart records and 256 scene bytes, so the record is also 360 bytes.
            /// </summary>
            public ushort tag;
            public byte device_type;	// 设备类型 see deviceType
            public byte iptype;			// IP类型 0ffline online
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string name;		// 设备名称
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] ipaddr;	// 设备IP地址
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] netmask;	// 设备子网掩码
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] gateway;	// 设备网关地址
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public byte[] macaddr;	// 设备MAC地址
			public short pad4; // 补足16位;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string version;	// 版本号，最多16Byte
            public UInt32 ssid;		// 处理器芯片ID:0X3381XXXX or 0X6481XXXX
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			public byte[] pad3; // 4个字节补齐

			/// <summary>
			/// USB遥控器ID
			/// </summary>
			public byte no; //USB control no
			/// <summary>
			/// 群组选择
			/// </summary>
			public byte scene; //USB control scene
			/// <summary>
			/// pad2 occupies offsets 74-79, so localtx, localrx, dantetx and danterx start at
			/// offset 80.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public byte[] pad2; // 补足32位;
			public byte localtx;
			public byte localrx;
			public byte dantetx;
			public byte danterx;
			public byte certified;
			public byte control_reply_on;
            /// <summary>
            /// After six single bytes at 80-85, control_port lands on the 2-byte boundary at offset
            /// 86.
            /// </summary>
            public ushort control_port;
			public byte dspType;   // dsp type fpga 4 dsp9_tplt  

			public byte privilege_active;
			public byte dhcp; // 0-static 1-dhcp
			public byte pad0;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] pad1; // 补足32位;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public tag_uart[] uart;	// 任意设备ｕartの信息（属于end每次配置使用的)

			/// <summary>
			/// senceInfo fills the last 256 bytes, offsets 104-359; its note gives them as 32
			/// entries of 8 bytes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			public byte[] senceInfo;		// 群组 @see scene_param_t  32*8=256
		};

		/// <summary>
		/// sub 或 flow状态发生改变
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct dante_subscript
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string device_name;//设备名称	
			/// <summary>
			/// channel, is_sub and pad fill offsets 16-19, then two 16-byte strings follow, 52
			/// bytes in all.
			/// </summary>
			public byte channel;//Dante设备通道
			public byte is_sub;//Dante设备类型
			public short pad;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string sub_channel;//订阅Dante设备的某路通道
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
			public string sub_device_name;//订阅Dante设备的设备名
		};

		/// <summary>
		/// poe状态
		/// </summary>
		public struct poe_device_status
		{
			/// <summary>
			/// Six one-byte fields and a 16-bit pad, 8 bytes; poe_device_report places it after its
			/// 16-byte name for 24 bytes in total.
			/// </summary>
			public byte cmd;
			public byte status;
			public byte temprature;
			public byte level_L;
			public byte level_H;
			public byte checksum;
			public ushort pad;
		}

		/// <summary>
		/// 设备温度和电源信息上报
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct poe_device_report
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string device_name;


			public poe_device_status poe_status;

		};


		/// <summary>
		/// Four shorts, 8 bytes; without a StructLayout attribute C#'s default sequential layout
		/// applies.
		/// </summary>
		public struct shelf_attr
		{
			public short bypass;
			public short gain;
			public short q;
			public short freq;
		}

		/// <summary>
		/// Six 16-bit fields, 12 bytes; threshold and tar_threshold are signed while the ratio and
		/// time fields are unsigned.
		/// </summary>
		public struct tag_agc
		{
			public UInt16 bypass;
			public Int16 threshold;
			public Int16 tar_threshold;
			public UInt16 ratio;
			public UInt16 attacktime;
			public UInt16 releasetime;
		}

		/// <summary>
		/// Three shorts, 6 bytes; tag_setup holds 64 of them in delay.
		/// </summary>
		public struct tag_delay
		{
			public short bypass;
			public short ms;
			public short us;
		}

		/// <summary>
		/// 多播IP属性
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct interface_attr
		{
			/// <summary>
			/// One 4-byte address; the array is null in a default value, which is how dante_ip(int)
			/// leaves its entries.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] values;
		}

		public struct tapspass
		{
			/// <summary>
			/// Five Int16 fields, 10 bytes; tag_crossover holds two.
			/// </summary>
			public Int16 bypass;
			public Int16 type;
			public Int16 taps;
			public Int16 freq;
			public Int16 gain;
		}


		public struct eq_attr
		{
			/// <summary>
			/// Five Int16 fields, 10 bytes per section; tag_eq holds MAX_EQ_SECTION (8) of them, 80
			/// bytes after its two header shorts.
			/// </summary>
			public Int16 bypass;
			public Int16 qtype;
			public Int16 freq;
			public Int16 gain;
			public Int16 q;
		}

		public struct flt_group
		{
			/// <summary>
			/// Three Int16 fields, 6 bytes per filter; tag_feedback holds eight.
			/// </summary>
			public Int16 type;
			public Int16 fc;
			public Int16 gain;
		}


		/// <summary>
		/// Four Int16 fields, 8 bytes per channel; tag_automixer holds 32.
		/// </summary>
		public struct chanels
		{
			public Int16 automatic;
			public Int16 mute;
			public Int16 gain;
			public Int16 priority;
		}

        /// <summary>
        /// All four views start at offset 0 of one 440-byte area, the same size as
        /// pannel_menu.menuValue, so the menu type decides which view is meaningful. The views need
        /// 8 bytes (gain), 20 (button), 16 (scene) and 440 (code, ten 44-byte cmd_codes entries).
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 440)]
        public struct union_pannelMenuValue
        {
            [FieldOffset(0)]
			//MENU_TYPE_GAIN
            public 	pannel_menu_gain gain;

            [FieldOffset(0)]
			//MENU_TYPE_BUTTON
            public pannel_menu_button button;

            [FieldOffset(0)]
			//MENU_TYPE_SCENE
            public 	pannel_menu_scene scene;

            [FieldOffset(0)]
			//MENU_TYPE_CODE
            public pannel_menu_code code;

        };
        #endregion
	}
}
