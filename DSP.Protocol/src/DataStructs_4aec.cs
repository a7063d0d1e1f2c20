/*
 * Declares shared size constants and a set of structs whose StructLayout and MarshalAs attributes
 * fix every field's offset and every array's length, so the interop marshaler can turn each struct
 * into a flat byte block of known size and back. Small records such as input_attr, tag_module,
 * cmd_codes and pannel_menu are nested into large images like tag_setup, tag_pannel_info and
 * tag_ncp_1_info. The constants at the top feed both the SizeConst attributes and the
 * constructors, so changing one constant changes the layout and the allocation together. Most
 * structs have a constructor that takes an int it never reads. That constructor sets the defaults
 * and allocates each embedded array to exactly its SizeConst length, which the marshaler expects.
 * Calling new T() instead leaves every array null. Only pannel_menu_scene and
 * pannel_menu_button_name carry logic: they copy between a byte array and their numbered byte
 * fields.
 */
using DSP.Protocol;
using System;
using System.Linq;
using System.Runtime.InteropServices;



namespace DSP.Protocol
{
    /// <summary>
    /// Serves only as a container. It holds no instance state, and each member is either a constant
    /// or a nested type that other code reaches as DataStructs_4aec.name.
    /// </summary>
    public class DataStructs_4aec
    { 
        /// <summary>
        /// Sets the 12 parametric bands in tag_eq. It is used both as the SizeConst and as the
        /// length the constructor allocates, so the two cannot drift apart.
        /// </summary>
        public const int MAX_EQ_SECTION = 12;
        /// <summary>
        /// Sets the 31 graphic bands in tag_geq, each a single Int16 gain.
        /// </summary>
        public const int MAX_GEQ_SECTION = 31;
        public const int MAX_RELAY = 8;
        /// <summary>
        /// Sets the 16 flt_group slots in tag_feedback, although that constructor starts nsection
        /// at 8.
        /// </summary>
        public const int FEEDBACK_FILTERS_NUM = 16;
        /// <summary>
        /// Sets the channel array length of 32 in both automixer layouts. Half of it, 16, is the
        /// length of the incompress, automixer and limit meter arrays in tag_meter.
        /// </summary>
        public const int AUTOMIXER_CHANNEL_NUM = 32;
        /// <summary>
        /// Sets the nine rows of tag_mixer; each row has one mask, one gain row and one delay row.
        /// </summary>
        public const int MAX_MIXER_OUTPUT = 9;
        /// <summary>
        /// Sets the 15 gain and delay entries per mixer row. The mask word count follows from it as
        /// 15 / 16 + 1 = 1 UInt16.
        /// </summary>
        public const int MAX_MIXER_INPUT = 15;
        /// <summary>
        /// Drives the input channel arrays, the five per-input module banks in tag_setup, the
        /// selector length 8 + 1 = 9, and the 8 / 2 = 4 words of tag_group.input_group.
        /// </summary>
        public const int MAX_INPUT_NUM = 8;
        /// <summary>
        /// Plays the same role on the output side: the output_attr count, the four output module
        /// banks, the output meter length and the 4 output_group words.
        /// </summary>
        public const int MAX_OUTPUT_NUM = 8;
        /// <summary>
        /// Equals the literal 32 used for tag_gpio_module.data; the constant is not referenced
        /// there, so the two values only stay equal by hand.
        /// </summary>
        public const int MAX_GPIO_DATA_LEN = 32;
        /// <summary>
        /// Sets the eight tag_gpio_module entries allocated in tag_gpio.
        /// </summary>
        public const int MAX_GPIO_NUM = 8;
        /// <summary>
        /// Sets the eight tag_users entries in tag_role_group.
        /// </summary>
        public const int MAX_USERS_NUM = 8;
        public const int MAX_ROLES_NUM = 4;
        /// <summary>
        /// Sets the 16-byte length of channel name buffers and of the name string in the panel
        /// records.
        /// </summary>
        public const int MAX_DANTE_NAME = 16;
        /// <summary>
        /// Sets the 32 _flow entries in multicast_flow.
        /// </summary>
        public const int MAX_FLOW_NUM = 32;
        /// <summary>
        /// Sets the 8 slot bytes per flow in both dante_flow and _flow.
        /// </summary>
        public const int MAX_SLOT_NUM = 8;
        /// <summary>
        /// Sets the 32 entries in the rx subscription array and in the tx channel name array.
        /// </summary>
        public const int MAX_DANTE_CHANNEL_NUM = 32;
        /// <summary>
        /// Sets the 32 dante_name_t entries in dante_network_devices_t.
        /// </summary>
        public const int MAX_MEDIA_DEVICES = 32;
        /// <summary>
        /// Sets the 32 pannel_menu entries in tag_pannel_info.
        /// </summary>
        public const int MAX_SUPPORT_MENU = 32;

        /// <summary>
        /// Sets the eight ncp_1_menu entries in tag_ncp_1_info.
        /// </summary>
        public const int NCP_1_KEYS_NUM = 8;

        /// <summary>
        /// Sets the byte length of cmd_codes.code.
        /// </summary>
        public const int CMD_CODE_NUM = 32;
        /// <summary>
        /// Sets the ten cmd_codes in pannel_menu_code. At 44 bytes each, ten of them fill exactly
        /// the 440 bytes of union_pannelMenuValue.
        /// </summary>
        public const int PANNEL_CMD_NUM = 10;

        /// <summary>
        /// Sets the four tag_aec entries in tag_setup.aec.
        /// </summary>
        public const int MAX_AEC_SECTION = 4;
        #region struct define
        /// <summary>
        /// Pack = 4 caps field alignment at 4 bytes. A uint followed by three 4-byte arrays
        /// therefore gives a 16-byte record with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_ip
        {
            public uint cpuid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;
            /// <summary>
            /// A struct can only run setup code through a constructor with parameters, and falg is
            /// never read. Writing new tag_ip() instead leaves ipaddr, netmask and gateway null
            /// rather than 4 bytes long.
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
        /// This type is a class, not a struct. Explicit offsets pack its three one-byte flags into
        /// exactly 3 bytes, and because it is a reference type, assigning it shares one instance
        /// rather than copying the flags.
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
        /// A 2-byte count followed by MAX_INPUT_NUM input_attr records of 40 bytes each. Every
        /// field aligns on 2 bytes, so the total is 2 + 320 = 322 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_input
        {
            public Int16 input_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public input_attr[] inputAttr;
            /// <summary>
            /// Fills the array element by element because each input_attr owns a name array, which
            /// a bare new input_attr[...] would leave null.
            /// </summary>
            public tag_input(int flag)
            {
                // input_num starts equal to the array length, 8, rather than 0.
                input_num = MAX_INPUT_NUM;
                inputAttr = new input_attr[MAX_INPUT_NUM];
                for (int i = 0; i<MAX_INPUT_NUM; i++)
                {
                    inputAttr[i] = new input_attr(0);
                }
            }
        }

        /// <summary>
        /// Eight Int16 fields (16 bytes), a 16-byte name, then four more Int16 fields, for 40 bytes
        /// in all. Pack = 4 inserts no padding here because nothing is wider than 2 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct input_attr
        {
            public Int16 channelID;
            public Int16 mute;
            public Int16 gain;
            public Int16 maxgain;
            public Int16 mingain;
            public Int16 phase;
            public Int16 phant;
            public Int16 sensitivity;
            /// <summary>
            /// name is a raw 16-byte buffer rather than a ByValTStr string, so encoding and
            /// termination are left to whoever fills it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] name;
            public Int16 type;
            public Int16 freq;
            public Int16 level;
            public Int16 link;
            public input_attr(int flag)
            {
                channelID = 0;
                mute = 0;
                gain = 0;
                phant = 0;
                sensitivity = 0;
                name = new byte[16];
                type = 0;
                freq = 0;
                level = 0;
                link = 0;
                phase = 0;
                // Only input_attr starts with a nonzero gain range, maxgain 1200 and mingain
                // -7200; output_attr leaves both limits at 0.
                maxgain = 1200;
                mingain = -7200;
            }
        }

        /// <summary>
        /// Mirrors tag_input, holding MAX_OUTPUT_NUM output_attr records of 34 bytes each after the
        /// 2-byte count.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_output
        {
            public Int16 output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM)]
            public output_attr[] outputAttr;
            /// <summary>
            /// The loop is needed for the same reason as in tag_input: each output_attr needs its
            /// own 16-byte name array.
            /// </summary>
            public tag_output(int flag)
            {
                output_num = MAX_OUTPUT_NUM;
                outputAttr = new output_attr[MAX_OUTPUT_NUM];
                for (int i = 0; i < MAX_OUTPUT_NUM; i++)
                {
                    outputAttr[i] = new output_attr(0);
                }
            }
        }

        /// <summary>
        /// Has no phant, freq or level, and orders its fields differently from input_attr (name,
        /// then link, then type). The two records are therefore not byte-compatible even where
        /// their fields share names.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct output_attr
        {
            public Int16 channelID;
            public Int16 mute;
            public Int16 gain;
            public Int16 maxgain;
            public Int16 mingain;
            public Int16 phase;
            public Int16 sensitivity;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] name;
            public Int16 link;
            public Int16 type;
            /// <summary>
            /// Unlike input_attr, both gain limits start at 0.
            /// </summary>
            public output_attr(int flag)
            {
                channelID = 0;
                mute = 0;
                gain = 0;
                sensitivity = 0;
                name = new byte[16];
                link = 0;
                maxgain = 0;
                mingain = 0;
                phase = 0;
                type = 0;
            }
        }

        /// <summary>
        /// Two Int16 header fields followed by 12 eq_attr records of five Int16 each, 2 + 2 + 120 =
        /// 124 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_eq
        {
            public Int16 bypassall;
            public Int16 nsection;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_EQ_SECTION)]
            public eq_attr[] eqAttr;
            public tag_eq(int flag)
            {
                bypassall = 0;
                nsection = MAX_EQ_SECTION;
                // eq_attr holds only value fields, so new eq_attr[...] already yields zeroed,
                // usable elements and needs no per-element loop.
                eqAttr = new eq_attr[MAX_EQ_SECTION];
            }
        }

        /// <summary>
        /// Three Int16 header fields followed by 31 single-field geq_attr gains, 6 + 62 = 68 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_geq
        {
            public Int16 bypassall;
            public Int16 q;
            public Int16 nsection;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_GEQ_SECTION)]
            public geq_attr[] eqAttr;
            public tag_geq(int flag)
            {
                bypassall = 0;
                // q is the only field this constructor sets to a nonzero value, 20.
                q = 20;
                nsection = MAX_GEQ_SECTION;
                eqAttr = new geq_attr[MAX_GEQ_SECTION];
            }
        }
        /// <summary>
        /// Has no StructLayout attribute. A C# struct is still laid out sequentially by default,
        /// with the marshaler's default packing; all fields here are Int16, so the result is the
        /// same.
        /// </summary>
        public struct tag_crossover
        {
            public tapspass highpass;
            public tapspass lowpass;
            public tag_crossover(int flag)
            {
                // new tapspass() zeroes all five Int16 fields of each filter.
                highpass = new tapspass();
                lowpass = new tapspass();
            }
        }
        /// <summary>
        /// The high shelf comes first and the low shelf second, each four Int16, for 16 bytes in
        /// all.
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
        }
        /// <summary>
        /// Two UInt16 fields, 4 bytes; tag_setup holds MAX_AEC_SECTION of them back to back.
        /// </summary>
        public struct tag_aec
        {
            public UInt16 bypass;
            public UInt16 mode;
            public tag_aec(int flag)
            {
                bypass = 0;
                mode = 0;
            }
        }
        /// <summary>
        /// Three UInt16 fields, 6 bytes, all zero after construction.
        /// </summary>
        public struct tag_fsfeedback
        {
            public UInt16 bypass;
            public UInt16 mode;
            public UInt16 gain;
            public tag_fsfeedback(int flag)
            {
                bypass = 0;
                mode = 0;
                gain = 0;
            }
        }

        /// <summary>
        /// Two UInt16 counts followed by MAX_INPUT_NUM + 1 = 9 selector_mask entries of one UInt16
        /// each, 4 + 18 = 22 bytes.
        /// </summary>
        public struct tag_aec_selector
        {
            public UInt16 input_num;
            public UInt16 output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM + 1)]
            public selector_mask[] input_mask;
            public tag_aec_selector(int flag)
            {
                // Both counts start at 0 even though the array always holds 9 entries.
                input_num = 0;
                output_num = 0;
                input_mask = new selector_mask[MAX_INPUT_NUM + 1];
                // Each selector_mask needs its own mask array, so the elements are built here
                // instead of being left at their default.
                for (int i = 0; i < input_mask.Length; i++)
                {
                    input_mask[i] = new selector_mask(0);
                }
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct selector_mask
        {
            /// <summary>
            /// The word count is (channels / 16) + 1 with integer division. For 9 channels, 9 / 16
            /// = 0, plus 1 gives a single UInt16. The constructor must use the same expression or
            /// the array length will not match SizeConst.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (MAX_INPUT_NUM + 1) / 16 + 1)]
            public UInt16[] mask;
            public selector_mask(int flag)
            {
                // Repeats the SizeConst expression so the allocated length matches it: 1 for the
                // current constants.
                mask = new UInt16[((MAX_INPUT_NUM+1) / 16) + 1];
            }
        }

        /// <summary>
        /// Two Int16 counts, three arrays of MAX_MIXER_OUTPUT rows (one mask row, one gain row and
        /// one delay row per output), then a trailing pad.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_mixer
        {
            public Int16 input_num;
            public Int16 output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_OUTPUT)]
            public mixer_intput_mask[] input_mask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_OUTPUT)]
            public mixer_input_gain[] input_gain;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_OUTPUT)]
            public mixer_input_delay[] input_delay;
            /// <summary>
            /// pad sits after the delay rows and ends the record. With every field 2-byte aligned,
            /// the total is 4 + 18 + 270 + 270 + 2 = 564 bytes.
            /// </summary>
            public Int16 pad;
            public tag_mixer(int flag)
            {
                input_num = 0;
                output_num = 0;
                pad = 0;
                input_mask = new mixer_intput_mask[MAX_MIXER_OUTPUT];
                input_gain = new mixer_input_gain[MAX_MIXER_OUTPUT];
                input_delay = new mixer_input_delay[MAX_MIXER_OUTPUT];
                // Three loops, one per element type. Each array has MAX_MIXER_OUTPUT entries, and
                // every element must have its inner array allocated to match its SizeConst.
                for (int i = 0; i < input_mask.Length; i++)
                {
                    input_mask[i] = new mixer_intput_mask(0);
                }
                for (int j = 0; j < input_gain.Length; j++)
                {
                    input_gain[j] = new mixer_input_gain(0);
                }
                for (int k = 0; k < input_delay.Length; k++)
                {
                    input_delay[k] = new mixer_input_delay(0);
                }
            }
        }

        /// <summary>
        /// One mask row per mixer output, sized MAX_MIXER_INPUT / 16 + 1 = 1 UInt16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct mixer_intput_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (MAX_MIXER_INPUT / 16) + 1)]
            public UInt16[] input_mask;
            public mixer_intput_mask(int flag)
            {
                input_mask = new UInt16[(MAX_MIXER_INPUT / 16) + 1];
            }
        }

        /// <summary>
        /// One Int16 per mixer input, 15 entries (30 bytes) per output row.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct mixer_input_gain
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_INPUT)]
            public Int16[] input_gain;
            public mixer_input_gain(int flag)
            {
                input_gain = new Int16[MAX_MIXER_INPUT];
            }
        }


        /// <summary>
        /// Has the same 30-byte shape as mixer_input_gain and no StructLayout attribute, so the
        /// default sequential layout applies.
        /// </summary>
        public struct mixer_input_delay
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_INPUT)]
            public Int16[] input_delay;
            public mixer_input_delay(int flag)
            {
                input_delay = new Int16[MAX_MIXER_INPUT];
            }
        }

        /// <summary>
        /// Seven 2-byte header fields followed by 16 flt_group records of three Int16 each, 14 + 96
        /// = 110 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_feedback
        {
            public UInt16 bypass;
            public Int16 panic_threshold;
            public Int16 fb_threshold;
            public Int16 bw;
            public UInt16 flt_depth;
            public Int16 step;
            public Int16 nsection;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = FEEDBACK_FILTERS_NUM)]
            public flt_group[] fltGroup;
            public tag_feedback(int flag)
            {
                bypass = 0;
                panic_threshold = 0;
                flt_depth = 0;
                bw = 0;
                // nsection starts at 8, half of the 16 fltGroup slots allocated below. flt_group
                // has no arrays, so its default elements need no loop.
                nsection = 8;
                fb_threshold = 0;
                step = 0;
                fltGroup = new flt_group[FEEDBACK_FILTERS_NUM];
            }
        }

        /// <summary>
        /// Five Int16 fields followed by 32 chanels records of 8 bytes, 10 + 256 = 266 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_gainsharing_mixer
        {
            public Int16 bypass;
            public Int16 master_mute;
            public Int16 master_gain;
            public Int16 response;
            public Int16 slope;
            /// <summary>
            /// The literal 32 equals AUTOMIXER_CHANNEL_NUM, which the constructor uses for the
            /// allocation.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public chanels[] chanels;
            public tag_gainsharing_mixer(int flag)
            {
                bypass = 0;
                master_mute = 0;
                master_gain = 0;
                response = 0;
                slope = 0;
                this.chanels = new DSP.Protocol.DataStructs_4aec.chanels[AUTOMIXER_CHANNEL_NUM];
            }
        }

        /// <summary>
        /// Eleven 2-byte fields (22 bytes) followed by 32 chanels_gate records of 10 bytes each
        /// (320 bytes), 342 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_gating_mixer
        {
            public UInt16 bypass;
            public UInt16 master_mute;
            public Int16 master_gain;
            public UInt16 last_on;
            public UInt16 holdtime;
            public Int16 offgain;
            public UInt16 sensitivity;
            public UInt16 nom_atten;
            public UInt16 nom_num;
            public Int16 noise_thr;
            public Int16 pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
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
                this.chanels = new DSP.Protocol.DataStructs_4aec.chanels_gate[AUTOMIXER_CHANNEL_NUM];
            }
        }

        /// <summary>
        /// A 2-byte type and 2-byte pad, then the raw am buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_automixer
        {
            public UInt16 type;
            public Int16 pad;
            /// <summary>
            /// 342 is exactly the marshaled size of tag_gating_mixer. The 266-byte
            /// tag_gainsharing_mixer also fits, so either layout can be copied into am.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 342)]
            public byte[] am;
            public tag_automixer(int flag)
            {
                // type is the only field that starts nonzero, at 1.
                type = 1;
                pad = 0;
                am = new byte[342];
            }
        }

        /// <summary>
        /// Three Int16 fields, 6 bytes, the same shape as tag_sysctl.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_systemSetting
        {
            public Int16 gain;
            public Int16 mute;
            public Int16 time;
            public tag_systemSetting(int flag)
            {
                gain = 0;
                // mute starts at 1 here, while tag_sysctl starts it at 0.
                mute = 1;
                time = 0;
            }
        }


       /// <summary>
       /// Eight 2-byte fields (16 bytes) followed by the mask array.
       /// </summary>
       [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_ducker
        {
            public UInt16 bypass;
            public Int16 threshold;
            public Int16 depth;
            public UInt16 attacktime;
            public UInt16 holdtime;
            public UInt16 releasetime;
            public Int16 side_gain;
            public UInt16 mute;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0)]
            public UInt16[] mask;            
            public tag_ducker(int flag)
            {
                bypass = 0;
                threshold = 0;
                depth = 0;
                attacktime = 0;
                holdtime = 0;
                releasetime = 0;
                side_gain = 0;
                mute = 0;
                // mask is allocated with zero length, matching its SizeConst of 0.
                mask = new UInt16[0];
            }
        }

        /// <summary>
        /// Eight 2-byte fields followed by a mask array, the same pattern as tag_ducker.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_spl
        {
            public UInt16 bypass;
            public Int16 maggain;
            public Int16 mingain;
            public UInt16 sense_ratio;
            public UInt16 speed;
            public Int16 trim;
            public Int16 noise_thr;
            public Int16 distance;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0)]
            public UInt16[] mask;
            public tag_spl(int flag)
            {
                bypass = 0;
                maggain = 0;
                mingain = 0;
                sense_ratio = 0;
                speed = 0;
                noise_thr = 0;
                distance = 0;
                trim = 0;
                // mask is allocated with zero length, matching its SizeConst of 0.
                mask = new UInt16[0];
            }
        }

        /// <summary>
        /// Four one-byte settings followed by a 32-byte data buffer, 36 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_gpio_module
        {
            public byte dir;
            public byte onoff;
            public byte ctrl_type;
            public byte triger_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] data;

            public tag_gpio_module(int flag)
            {
                dir = 0;
                onoff = 0;
                ctrl_type = 0;
                triger_type = 0;
                data = new byte[32];
            }
        }

        /// <summary>
        /// A UInt16 tag and a UInt16 pad followed by the modules, 4 + 8 × 36 = 292 bytes. There is
        /// no StructLayout attribute, so the default sequential layout applies.
        /// </summary>
        public struct tag_gpio
        {
            public UInt16 tag;
            public UInt16 pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public tag_gpio_module[] gpio;
            public tag_gpio(int flag)
            {
                tag = 0;
                pad = 0;
                // Allocates MAX_GPIO_NUM entries, matching the literal SizeConst of 8.
                gpio = new tag_gpio_module[MAX_GPIO_NUM];
            }
        }
        /// <summary>
        /// A 16-byte name, four single bytes, then 8 slot bytes, 28 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_flow
        {
            /// <summary>
            /// A ByValTStr with the default ANSI character set writes at most 15 characters plus a
            /// terminating null into these 16 bytes, so a longer name is truncated.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public byte flow_id;
            public byte slot_num;
            public byte opt;
            public byte pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SLOT_NUM)]
            public byte[] slots;
            public dante_flow(int flag)
            {
                device_name = string.Empty;
                flow_id = 0;
                slot_num = 0;
                // opt starts at 1, while every other field starts at 0.
                opt = 1;
                pad = 0;
                slots = new byte[MAX_SLOT_NUM];
            }
        }

        /// <summary>
        /// Two 16-byte ByValTStr strings, 32 bytes; each keeps at most 15 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_device_name
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_named;
            public dante_device_name(int flag)
            {
                device_name = string.Empty;
                device_named = string.Empty;
            }
        }

        //dante device info command
        //SETUP CMD
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_ip
        {
            /// <summary>
            /// After the name and the mode byte, three pad bytes bring flags to offset 20. nports
            /// sits at 21, flag at 22–23 and link_speed at 24–27.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public byte mode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            public byte flags;
            public byte nports;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] flag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public UInt16[] link_speed;
            /// <summary>
            /// Each interface_attr is a 4-byte values array. Every address field holds two of them,
            /// so ipaddr spans offsets 28–35.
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
            /// The reboot_ fields repeat the same shape as the current settings: two bytes, two
            /// bytes, then four pairs of 4-byte entries, ending the record at 96 bytes.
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
            /// dflag is never read. Each outer array gets the two entries its SizeConst declares.
            /// </summary>
            public dante_ip(int dflag)
            {
                device_name = string.Empty;
                mode = 0;
                pad = new byte[3];
                flags = 0;
                nports = 0;
                flag = new byte[2];
                link_speed = new UInt16[2];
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
        }

        /// <summary>
        /// A 16-byte name string, a 2-byte pad, channel and tx bytes, then a raw 16-byte channel
        /// name, 36 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_channel_name
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public UInt16 pad;
            public byte channel;
            public byte tx;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
            public byte[] channel_name;
            public dante_channel_name(int flag)
            {
                device_name = string.Empty;
                pad = 0;
                channel = 0;
                tx = 0;
                channel_name = new byte[MAX_DANTE_NAME];
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_lock
        {
            /// <summary>
            /// A 16-byte name, the locked byte, and three pad bytes that place pin at offset 20.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public byte locked;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            /// <summary>
            /// pin and confirm_pin are four characters each, marshaled without a terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] pin;
            /// <summary>
            /// confirm_pin has the same four-element layout as pin and directly follows it, ending
            /// the record at 28 bytes under the default ANSI character set.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] confirm_pin;
            public dante_lock(int flag)
            {
                device_name = string.Empty;
                locked = 0;
                pad = new byte[3];
                pin = new char[4];
                confirm_pin = new char[4];
            }
        }

       
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct poe_device
        {
            /// <summary>
            /// A 16-byte name, then a 4-byte int that is already aligned at offset 16, then a
            /// 128-byte data buffer, 148 bytes in all.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public int length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] data;
            public poe_device(int flag)
            {
                this.length = 0;
                this.device_name = string.Empty;
                data = new byte[128];
            }
        }
        //INFO device receive the command from APP
        [Serializable]
        public struct pannel_menu
        {
            /// <summary>
            /// Marked [Serializable] but without a StructLayout attribute, so the default
            /// sequential layout applies. A 16-byte name, a type byte, 3 pad bytes and a 440-byte
            /// value make 460 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] menu_name;
            public byte menutype; //see AEC_PANNEL_BUTTON_TYPE
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            /// <summary>
            /// The 440-byte length matches Size = 440 of union_pannelMenuValue, so one union image
            /// fits exactly.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
            public byte[] menuValue; //pannel_menu_button_name,pannel_menu_gain,copy_mask
            public pannel_menu(int flag)
            {
                menu_name = new byte[16];
                menutype = 0; //see AEC_PANNEL_BUTTON_TYPE
                pad = new byte[3];
                menuValue = new byte[440]; //pannel_menu_button_name,pannel_menu_gain,copy_mask
            }
        }

        [Serializable]
        public struct ncp_1_menu
        {
            /// <summary>
            /// Holds the same parts as pannel_menu in a different order: type byte and pad first,
            /// then the name, then the 440-byte data. It is also 460 bytes, but the two records are
            /// not byte-compatible.
            /// </summary>
            public byte ktype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] menu_name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
            public byte[] data; //pannel_menu_button_name,pannel_menu_gain,copy_mask
            public ncp_1_menu(int flag)
            {
                menu_name = new byte[16];
                ktype = 0; //see AEC_PANNEL_BUTTON_TYPE
                pad = new byte[3];
                data = new byte[440]; //pannel_menu_button_name,pannel_menu_gain,copy_mask
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct pannel_key
        {
            /// <summary>
            /// The type byte, 3 pad bytes and 440 data bytes, 444 bytes: the menu record without
            /// its name.
            /// </summary>
            public byte ktype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
            public byte[] data;
            public pannel_key(int flag)
            {
                ktype = 0; //see AEC_PANNEL_BUTTON_TYPE
                pad = new byte[3];
                data = new byte[440];
            }
        }
		
		[StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct pannel_key_gain
        {
			/// <summary>
			/// Twelve bytes: scene, 3 pad bytes, channel_type, channel, then three 2-byte values
			/// starting at the aligned offset 6.
			/// </summary>
			public byte scene;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] pad;
			public byte channel_type;  //0: input chl; 1: output chl
			public byte channel;
			public short step;
			public short max_gain;
			public short min_gain;
			public pannel_key_gain(int flag)
			{
				scene = 0;
				pad = new byte[3];
				channel_type = 0;  //0: input chl; 1: output chl
				channel = 0;
				step = 0;
				max_gain = 0;
				min_gain = 0;
			}
		}

        /// <summary>
        /// Sixteen one-byte fields, 16 bytes; it is one of the overlaid members of
        /// union_pannelMenuValue.
        /// </summary>
        [Serializable]
        public struct pannel_menu_scene
        {
            //mask1
            public byte s1, s2, s3, s4, s5, s6, s7, s8, s9, s10, s11, s12, s13, s14, s15, s16;

            /// <summary>
            /// Copies the first 16 bytes into s1 through s16 in order. Any byte above 16 is
            /// replaced with 0.
            /// </summary>
            public void SetValues(byte[] values)
            {
                // A null or short array returns before any field is written, so the struct is
                // never left partly updated. Bytes past index 15 are ignored.
                if (values == null || values.Length < 16) return;

                // Each stored value lies in 0..16. For example, values[0] = 16 stores 16, while
                // values[0] = 17 or 255 stores 0.
                s1 = (values[0] > 16 ? (byte)0 : values[0]);
                s2 = (values[1] > 16 ? (byte)0 : values[1]);
                s3 = (values[2] > 16 ? (byte)0 : values[2]);
                s4 = (values[3] > 16 ? (byte)0 : values[3]);
                s5 = (values[4] > 16 ? (byte)0 : values[4]);
                s6 = (values[5] > 16 ? (byte)0 : values[5]);
                s7 = (values[6] > 16 ? (byte)0 : values[6]);
                s8 = (values[7] > 16 ? (byte)0 : values[7]);
                s9 = (values[8] > 16 ? (byte)0 : values[8]);
                s10 = (values[9] > 16 ? (byte)0 : values[9]);
                s11 = (values[10] > 16 ? (byte)0 : values[10]);
                s12 = (values[11] > 16 ? (byte)0 : values[11]);
                s13 = (values[12] > 16 ? (byte)0 : values[12]);
                s14 = (values[13] > 16 ? (byte)0 : values[13]);
                s15 = (values[14] > 16 ? (byte)0 : values[14]);
                s16 = (values[15] > 16 ? (byte)0 : values[15]);
            }

            /// <summary>
            /// Builds a new 16-byte array in s1..s16 order on each call, so editing the result does
            /// not change the struct.
            /// </summary>
            public byte[] GetValues()
            {
                byte[] items ={s1, s2, s3, s4, s5, s6, s7, s8, s9, s10, s11, s12, s13, s14, s15, s16};
                return items;
            }
        }

        /// <summary>
        /// Eight raw bytes, 8 bytes in total. Both pannel_menu_button and pannel_menu_mix embed two
        /// of them, one for key up and one for key down.
        /// </summary>
        [Serializable]
        public struct pannel_menu_button_name
        {
            //mask1
            public byte s1, s2, s3, s4, s5, s6, s7, s8;

            /// <summary>
            /// Unlike pannel_menu_scene, copies the bytes unchanged, with no range check.
            /// </summary>
            public void SetValues(byte[] values)
            {
                // A null array or one shorter than 8 leaves all fields untouched; bytes past index
                // 7 are ignored.
                if (values == null || values.Length < 8) return;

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
            /// Returns a new 8-byte array on each call, in s1..s8 order.
            /// </summary>
            public byte[] GetValues()
            {
                byte[] items ={s1, s2, s3, s4, s5, s6, s7, s8};
                return items;
            }
        }

        /// <summary>
        /// Ten cmd_codes of 44 bytes each, 440 bytes, which fills the whole union.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct pannel_menu_code
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = PANNEL_CMD_NUM)]
            public cmd_codes[] codes;
            public pannel_menu_code(int flag)
            {
                codes = new cmd_codes[PANNEL_CMD_NUM];
            }
        }

		/// <summary>
		/// An input channel byte, 3 pad bytes, two UInt32 output masks, then two 8-byte names, 4 +
		/// 8 + 16 = 28 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct pannel_menu_mix
        {
            public byte inch;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] pad;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public UInt32[] outch_mask;
			public pannel_menu_button_name key_up_name;
            public pannel_menu_button_name key_down_name;
			public pannel_menu_mix(int flag)
			{
				inch = 0;
				pad = new byte[3];
				// Two 32-bit words give 64 mask bits for the output side.
				outch_mask = new UInt32[2];
				key_up_name = new pannel_menu_button_name();
				key_down_name = new pannel_menu_button_name();
			}
        }

        /// <summary>
        /// Four single bytes, a 4-byte ipaddr, port, pad2, then the 32-byte code, 44 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct cmd_codes
        {
            public byte active;
            public byte clen;
            public byte ctype;
            public byte pad1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipaddr;//key code edit mask,0 udp,1 rs232
            /// <summary>
            /// port lands at offset 8, and pad2 moves code to offset 12.
            /// </summary>
            public UInt16 port;
            public UInt16 pad2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CMD_CODE_NUM)]
            public byte[] code; //32
            public cmd_codes(int flag)
            {
                active = 0; //udp or rs232 active
                clen = 0;
                ctype = 0;
                pad1 = 0;
                ipaddr = new byte[4];
                port = 0;
                pad2 = 0;
                code = new byte[CMD_CODE_NUM];
            }
        }

        /// <summary>
        /// Two id bytes and a 2-byte pad, then two 16-byte ByValTStr strings, 36 bytes. Each string
        /// keeps at most 15 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_users
        {
            public byte role_id;
            public byte user_id;
            public UInt16 pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string username;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string passwd;
            public tag_users(int flag)
            {
                role_id = 0;
                user_id = 0;
                pad = 0;
                username = string.Empty;
                passwd = string.Empty;
            }
        }

        /// <summary>
        /// proc_type, 3 pad bytes and 124 common bytes make 128 bytes per module. tag_setup holds
        /// 72 of them: 40 input and 32 output.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_module
        {
            public byte proc_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 124)]
            public byte[] common;
            public tag_module(int flag)
            {
                proc_type = 0;
                pad = new byte[3];
                common = new byte[124];
            }
        }

        /// <summary>
        /// Three Int16 fields with no StructLayout attribute. It has the same 6-byte shape as
        /// tag_systemSetting, but all of its defaults are zero.
        /// </summary>
        public struct tag_sysctl
        {
            public Int16 gain;
            public Int16 mute;
            public Int16 time;
            public tag_sysctl(int flag)
            {
                gain = 0;
                mute = 0;
                time = 0;
            }
        }

        /// <summary>
        /// Two UInt16 fields and a 32-byte proc_ins buffer, 36 bytes, with no StructLayout
        /// attribute.
        /// </summary>
        public struct tag_3a
        {
            public UInt16 proc_type;
            public UInt16 pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] proc_ins;
            public tag_3a(int flag)
            {
                // proc_type starts at 0x10 rather than 0.
                proc_type = 0x10;
                pad = 0;
                proc_ins = new byte[32];
            }
        }

        //NEXT_COPY_CHANNEL_INPUT_CHANNEL_PARAM: 
        //1. device_num=channel_type+source_channel_index+dest_channel_index copy_param.eq
        public struct tag_channel_copy
        {
            /// <summary>
            /// Three Int16 fields, 6 bytes, all zero after construction.
            /// </summary>
            public Int16 inputType;  //0: input chl; 1: output chl
            public Int16 source_channel_index;
            public Int16 dest_channel_index;
            public tag_channel_copy(int flag)
            {
                inputType = 0;  //0: input chl; 1: output chl
                source_channel_index = 0;
                dest_channel_index = 0;
            }
        }

        /// <summary>
        /// Field order is byte order for the whole image. It runs: header, input block, five input
        /// module banks, automixer, ans selector, 3a block, aec selector, aec array, main mixer,
        /// four output module banks, output block, system setting, groups. There is no StructLayout
        /// attribute, so the default sequential layout applies.
        /// </summary>
        public struct tag_setup
        {
            /// <summary>
            /// The header is a UInt16 magic, two count bytes and two UInt16 pads, which puts the
            /// UInt32 crc at offset 8.
            /// </summary>
            public UInt16 magic;
            public byte ninmds;
            public byte noutmds;
            public UInt16 pad;
            public UInt16 pad1;
            public UInt32 crc;
            public tag_input input;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public tag_module[] in1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public tag_module[] in2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public tag_module[] in3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public tag_module[] in4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public tag_module[] in5;
            public tag_automixer automixer;
            /// <summary>
            /// ans_selector and aec_selector share the tag_aec_selector layout but sit on opposite
            /// sides of pro3a.
            /// </summary>
            public tag_aec_selector ans_selector;
            public tag_3a pro3a;
            public tag_aec_selector aec_selector;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_AEC_SECTION)]
            public tag_aec[] aec;
            public tag_mixer mainmixer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM)]
            public tag_module[] out1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM)]
            public tag_module[] out2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM)]
            public tag_module[] out3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM)]
            public tag_module[] out4;
            public tag_output output;
            public tag_systemSetting systemSetting;
            public tag_group group;
            public tag_setup(int flag)
            {
                // magic is fixed at 0xbcba; every other header field starts at 0.
                magic = 0xbcba;
                crc = 0;
                ninmds = 0;
                noutmds = 0;
                pad = 0;
                pad1 = 0;
                input = new tag_input(0);
                in1 = new tag_module[MAX_INPUT_NUM];
                in2 = new tag_module[MAX_INPUT_NUM];
                in3 = new tag_module[MAX_INPUT_NUM];
                in4 = new tag_module[MAX_INPUT_NUM];
                in5 = new tag_module[MAX_INPUT_NUM];
                // One loop fills all five input banks because each has MAX_INPUT_NUM entries, and
                // every tag_module needs its pad and common arrays allocated.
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
                // tag_aec has no arrays, so default zeroed elements are enough here.
                aec = new tag_aec[MAX_AEC_SECTION];
                ans_selector = new tag_aec_selector(0);
                pro3a = new tag_3a(0);
                mainmixer = new tag_mixer(0);
                out1 = new tag_module[MAX_OUTPUT_NUM];
                out2 = new tag_module[MAX_OUTPUT_NUM];
                out3 = new tag_module[MAX_OUTPUT_NUM];
                out4 = new tag_module[MAX_OUTPUT_NUM];
                // Fills the four output banks the same way, MAX_OUTPUT_NUM modules each.
                for (int i = 0; i < MAX_OUTPUT_NUM; i++)
                {
                    out1[i] = new tag_module(0);
                    out2[i] = new tag_module(0);
                    out3[i] = new tag_module(0);
                    out4[i] = new tag_module(0);
                }
                output = new tag_output(0);
                systemSetting = new tag_systemSetting(0);
                // Both group arrays get the MAX_INPUT_NUM / 2 and MAX_OUTPUT_NUM / 2 elements they
                // marshal as.
                group = new tag_group { input_group = new UInt32[MAX_INPUT_NUM / 2], output_group = new UInt32[MAX_OUTPUT_NUM / 2] };
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct _flow
        {
            /// <summary>
            /// flow_id, slot_num, 2 pad bytes and 8 slot bytes, 12 bytes; multicast_flow holds 32
            /// of them.
            /// </summary>
            public byte flow_id;
            public byte slot_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SLOT_NUM)]
            public byte[] slots;
        }
        public struct chanels
        {
            /// <summary>
            /// Four Int16 fields, 8 bytes, one per automixer channel in tag_gainsharing_mixer.
            /// </summary>
            public Int16 automatic;
            public Int16 mute;
            public Int16 gain;
            public Int16 priority;
        }

        public struct chanels_gate
        {
            /// <summary>
            /// Adds ndefault to the chanels fields, making 10 bytes; 32 of these make up 320 of the
            /// 342 bytes of tag_gating_mixer.
            /// </summary>
            public Int16 automatic;
            public Int16 mute;
            public Int16 gain;
            public Int16 priority;
            public Int16 ndefault;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct channel_name_attr
        {
            /// <summary>
            /// channel_name_attr and dante_channel_name_t share the same single 16-byte buffer
            /// shape.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
            public byte[] name;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_channel_name_t
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
            public byte[] name;
        }


        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_clear_config
        {
            /// <summary>
            /// A 16-byte name, keep_ip and reboot bytes, and a 2-byte pad, 20 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public byte keep_ip;
            public byte reboot;
            public UInt16 pad;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_config
        {
            /// <summary>
            /// device_id, 2 pad bytes, then four one-byte settings, 8 bytes.
            /// </summary>
            public UInt16 device_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;
            public byte sample_rate;
            public byte pull_up;
            public byte encoding;
            public byte latency;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_device_mul_flow_t
        {
            /// <summary>
            /// A 16-byte name, a 4-byte latency, then a 388-byte multicast_flow, 408 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public int latency;
            public multicast_flow danteflow;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_device_rxsub_attr
        {
            /// <summary>
            /// Two UInt16 fields and a 16-byte name, 20 bytes. dante_device_rxsub_t holds 32 of
            /// them after its own name, 16 + 640 = 656 bytes.
            /// </summary>
            public UInt16 sub_channel;
            public UInt16 status;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string sub_device;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_device_rxsub_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_CHANNEL_NUM)]
            public dante_device_rxsub_attr[] sub;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_device_txchannel_name_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            /// <summary>
            /// Four single bytes follow the name, so the 32 channel names of 16 bytes each start at
            /// offset 20, for 532 bytes in all.
            /// </summary>
            public byte rtType;
            public byte pad;
            public byte ntx;
            public byte pad1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_CHANNEL_NUM)]
            public dante_channel_name_t[] channel_name;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_device_version
        {
            /// <summary>
            /// Four 16-byte ByValTStr strings, 64 bytes; each keeps at most 15 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string manufacturer_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string model_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string mode_version;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_encoding
        {
            /// <summary>
            /// A 16-byte name, four ints, then a 4-int enc array, 16 + 16 + 16 = 48 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public int mode;
            public int value_curr;
            public int value_next;
            public int avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public int[] enc;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_latency
        {
            /// <summary>
            /// A 16-byte name followed by one int, 20 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public int latency;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_level
        {
            /// <summary>
            /// A 16-byte name followed by two UInt32 levels, 24 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public UInt32 tx_level;
            public UInt32 rx_level;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_name_t
        {
            /// <summary>
            /// Wraps one 16-byte string so that dante_network_devices_t can hold a fixed array of
            /// names.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string name;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_network_devices_t
        {
            /// <summary>
            /// A 4-byte count followed by 32 names of 16 bytes, 516 bytes. The array length stays
            /// 32 whatever device_num holds.
            /// </summary>
            public int device_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MEDIA_DEVICES)]
            public dante_name_t[] device_name;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_offline
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_pull_up
        {
            /// <summary>
            /// pad sits at offset 16, flags at 18 and flags_known at 19, so the ints start at the
            /// aligned offset 20. With the 8-int pullup array the record is 68 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public UInt16 pad;
            public byte flags;
            public byte flags_known;
            public int mode;
            public int value_curr;
            public int value_next;
            public int avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public int[] pullup;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_reboot
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_redunancy
        {
            /// <summary>
            /// A 16-byte name, one byte and 3 pad bytes, 20 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public byte redunancy;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_route
        {
            /// <summary>
            /// sub_channel and pad come before the 16-byte name here, 20 bytes.
            /// </summary>
            public UInt16 sub_channel;
            public UInt16 pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string sub_device_name;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_rxchannel_change_t
        {
            /// <summary>
            /// Two 16-byte strings, four single bytes, then two more 16-byte strings, 68 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name; //self device name
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string rxchannel_name; //self rx_channel name
            public byte channel;
            public byte status;
            public byte is_sub;
            public byte pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string txchannel_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string sub_device;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_srate
        {
            /// <summary>
            /// Same shape as dante_encoding, but with an 8-int rate array, 16 + 16 + 32 = 64 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public int mode;
            public int value_curr;
            public int value_next;
            public int avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public int[] rate;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct dante_subscript
        {
            /// <summary>
            /// A 16-byte name, two bytes and an Int16 pad, then two 16-byte strings, 52 bytes. Here
            /// sub_channel is a string, whereas dante_route stores it as a UInt16.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public byte channel;
            public byte is_sub;
            public Int16 pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string sub_channel;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string sub_device_name;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct devInfo
        {
            /// <summary>
            /// The first 56 bytes (tag, two type bytes, name, ipaddr, netmask, gateway, macaddr,
            /// pad4, version) have the same shape as the header of tag_pannel, and both records
            /// total 360 bytes.
            /// </summary>
            public UInt16 tag;
            public byte device_type;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] macaddr;
            public Int16 pad4;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string version;
            /// <summary>
            /// ssid lands at offset 56, directly after the 16-byte version.
            /// </summary>
            public UInt32 ssid;
            public byte devcie_sub_type;
            public byte modulelist;
            public UInt16 oem_brand;
            /// <summary>
            /// dev_lock and dev_dsp_rb sit at offsets 64 and 65. dev_switch places a third flag
            /// right after them, whereas here scenesave comes next and dm_master sits at 67.
            /// </summary>
            public byte dev_lock;
            public byte dev_dsp_rb;
            public byte scenesave;
            public byte dm_master;//devices_enable
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] dm_ipaddr;
            public byte no;
            public byte scene;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] pad2;
            /// <summary>
            /// localtx lands at offset 80, after 6 pad bytes.
            /// </summary>
            public byte localtx;//4 bytes
            public byte localrx;
            public byte dantetx;
            public byte danterx;
            public byte certified;
            public byte control_reply_on;
            public UInt16 control_port;
            public byte dspType;//20 bytes
            public byte privilege_active;
            public byte dhcp;
            public byte pad0;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] pad1;
            /// <summary>
            /// uart occupies offsets 96–103. The 16 presetName entries of 16 bytes follow at 104,
            /// ending the record at 360.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public tag_uart[] uart; //2*4
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public presetName[] senceInfo;
        }

        public struct eq_attr
        {
            /// <summary>
            /// Five Int16 fields, 10 bytes, with no arrays, so default instances are ready to
            /// marshal.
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
            /// Three Int16 fields, 6 bytes.
            /// </summary>
            public Int16 type;
            public Int16 fc;
            public Int16 gain;
        }
        public struct geq_attr
        {
            public Int16 gain;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct interface_attr
        {
            /// <summary>
            /// A single 4-byte array; the dante_ip address fields hold two of these each.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] values;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct multicast_flow
        {
            /// <summary>
            /// Four count bytes followed by 32 flows of 12 bytes, 4 + 384 = 388 bytes.
            /// </summary>
            public byte max_flow_num;
            public byte unicast;
            public byte muticast;
            public byte flow_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FLOW_NUM)]
            public _flow[] flows;
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct pannel_menu_button
        {
            /// <summary>
            /// channel, button_type and a 2-byte pad, then two 8-byte names, 20 bytes.
            /// </summary>
            public byte channel; //0~ io channel defined by sept file
            public byte button_type; //see AEC_PANNEL_BUTTON_TYPE
            public Int16 pad;
            public pannel_menu_button_name key_up_name;
            public pannel_menu_button_name key_down_name;
        }

        [Serializable]
        public struct pannel_menu_gain
        {
            /// <summary>
            /// Eight bytes. channel comes before channel_type here, the reverse of pannel_key_gain.
            /// </summary>
            public byte channel;
            public byte channel_type;//0: input, 1: output
            public Int16 step;
            public Int16 max_gain;
            public Int16 min_gain;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct poe_device_report
        {
            /// <summary>
            /// A 16-byte name followed by an 8-byte status, 24 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string device_name;
            public poe_device_status poe_status;
        }
        public struct poe_device_status
        {          
            /// <summary>
            /// Six single bytes and a UInt16 pad, 8 bytes.
            /// </summary>
            public byte cmd;
            public byte status;
            public byte temprature;
            public byte level_L;
            public byte level_H;
            public byte checksum;
            public UInt16 pad;
        }

        public struct presetName
        {
            /// <summary>
            /// One 16-byte buffer; devInfo holds 16 of them.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] name;
        }
        public struct shelf_attr
        {
            /// <summary>
            /// Four Int16 fields, 8 bytes; tag_highlowshelf holds two.
            /// </summary>
            public Int16 bypass;
            public Int16 gain;
            public Int16 q;
            public Int16 freq;
        }
        public struct tag_agc
        {
            /// <summary>
            /// Six 2-byte fields, 12 bytes.
            /// </summary>
            public UInt16 bypass;
            public Int16 threshold;
            public Int16 tar_threshold;
            public UInt16 ratio;
            public UInt16 attacktime;
            public UInt16 releasetime;
        }
        public struct tag_compress
        {
            /// <summary>
            /// Seven Int16 fields, 14 bytes, in the same order as tag_limit.
            /// </summary>
            public Int16 bypass;
            public Int16 soft;
            public Int16 gain;
            public Int16 threshold;
            public Int16 ratio;
            public Int16 attack;
            public Int16 release;
        }
        public struct tag_delay
        {
            /// <summary>
            /// Three Int16 fields, 6 bytes.
            /// </summary>
            public Int16 bypass;
            public Int16 ms;
            public Int16 us;
        }
        public struct tag_echo
        {
            /// <summary>
            /// Three Int16 fields, 6 bytes.
            /// </summary>
            public Int16 pre_delay;
            public Int16 delay;
            public Int16 gain;
        }
        public struct tag_expander
        {
            /// <summary>
            /// Five Int16 fields, 10 bytes.
            /// </summary>
            public Int16 bypass;
            public Int16 threshold;
            public Int16 ratio;
            public Int16 attack;
            public Int16 release;
        }
        public struct tag_gate
        {
            /// <summary>
            /// Six 2-byte fields, 12 bytes. The order here is hold then attack, whereas tag_ducker
            /// uses attack then hold.
            /// </summary>
            public UInt16 bypass;
            public Int16 threshold;
            public Int16 depth;
            public UInt16 holdtime;
            public UInt16 attacktime;
            public UInt16 releasetime;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_group
        {
            /// <summary>
            /// Four UInt32 input words then four output words, 32 bytes. There is no constructor,
            /// so the arrays stay null unless assigned, as tag_setup's constructor does.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM / 2)]
            public UInt32[] input_group;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM / 2)]
            public UInt32[] output_group;
        }

        public struct tag_limit
        {
            /// <summary>
            /// Seven Int16 fields, 14 bytes.
            /// </summary>
            public Int16 bypass; /* 0: ON or 1: OFF */
            public Int16 soft;  /* 0: ON or 1: OFF, soft clipper */
            public Int16 gain;  /* -60 ~ +12(0.1dB) */
            public Int16 threshold; /* -60 ~ +20(0.1dB) */
            public Int16 ratio; /* 1 ~ 100(:1) */
            public Int16 attack; /* 0.1 ~ 100(ms) */
            public Int16 release; /* 1 ~ 5000(ms) */
        }

        #endregion

        /// <summary>
        /// The input side holds 8 + 8 + 16 + 256 = 288 Int16, and the output side holds 16 + 16 + 8
        /// = 40 Int16. That is 328 values, or 656 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_meter
        {
            //MeterInput_t
            //medInput
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public Int16[] input_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public Int16[] expander_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = AUTOMIXER_CHANNEL_NUM / 2)]
            public Int16[] incompress_meter;
            /// <summary>
            /// The 256-entry length is a literal and is not tied to FEEDBACK_FILTERS_NUM or any
            /// other constant.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public Int16[] feedback_meter;

            //meterOutput
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = AUTOMIXER_CHANNEL_NUM / 2)]
            public Int16[] automixer_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = AUTOMIXER_CHANNEL_NUM / 2)]
            public Int16[] limit_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM)]
            public Int16[] output_meter;
        }
        //split meter to  input meter and output meter,because next command ID not in once transmit frame
        //
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_meter_input
        {
            //MeterInput_t
            //medInput
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public Int16[] input_meter;
            /// <summary>
            /// Carries the first 288 Int16 (576 bytes) of tag_meter in the same order.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
            public Int16[] expander_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = AUTOMIXER_CHANNEL_NUM / 2)]
            public Int16[] incompress_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public Int16[] feedback_meter;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_meter_output
        {
            //meterOutput
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = AUTOMIXER_CHANNEL_NUM / 2)]
            public Int16[] automixer_meter;
            /// <summary>
            /// Carries the remaining 40 Int16 (80 bytes) of tag_meter. tag_meter_input followed by
            /// tag_meter_output reproduces tag_meter byte for byte.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = AUTOMIXER_CHANNEL_NUM / 2)]
            public Int16[] limit_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM)]
            public Int16[] output_meter;
        }

        [Serializable]
        public struct tag_ncp_1_info
        {
            /// <summary>
            /// Its 360-byte header matches tag_pannel, except that ver is a raw 16-byte buffer
            /// rather than a string. Eight ncp_1_menu records of 460 bytes follow, 360 + 3680 =
            /// 4040 bytes.
            /// </summary>
            public UInt16 tag;
            public byte ptype;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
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
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] ver;
            public UInt32 cpu_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] pad1;
            public UInt32 target;
            public byte state;
            /// <summary>
            /// pad2 carries the header from offset 77, just after state, to exactly 360.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 283)]
            public byte[] pad2;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NCP_1_KEYS_NUM)]
            public ncp_1_menu[] menu;           
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_pannel
        {
            /// <summary>
            /// Holds only the 360-byte panel header: tag, type bytes, name, addresses, mac, ver,
            /// cpu_id, target, state and padding.
            /// </summary>
            public UInt16 tag;
            public byte ptype;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipadddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netmsk;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] mac;//42
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string ver;
            /// <summary>
            /// cpu_id sits at offset 56, directly after ver; target follows at 72, after 12 pad
            /// bytes.
            /// </summary>
            public UInt32 cpu_id;//8 bytes
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] pad1;
            public UInt32 target;
            public byte state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 283)]
            public byte[] pad2;
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_pannel_info
        {
            /// <summary>
            /// Adds 32 pannel_menu records of 460 bytes to the 360-byte header, 360 + 14720 = 15080
            /// bytes.
            /// </summary>
            public UInt16 tag;
            public byte ptype;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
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
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string ver;
            public UInt32 cpu_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] pad1;
            public UInt32 target;
            public byte state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 283)]
            public byte[] pad2;
            //NEXT_PANNEL_INFO
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SUPPORT_MENU)]
            public pannel_menu[] menu; //pannel menu config
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_role
        {
            /// <summary>
            /// A 16-byte name, two bytes and a UInt16 count, then 300 UInt16 ids, 20 + 600 = 620
            /// bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string role_name;
            public byte pad;
            public byte visibility;
            /// <summary>
            /// proc_num is stored separately from the proc_id array, which always marshals all 300
            /// entries.
            /// </summary>
            public UInt16 proc_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 300)]
            public UInt16[] proc_id;
        }
        ///access
        [StructLayout(LayoutKind.Sequential, Pack = 4)]//seri struct
        public struct tag_role_group
        {
            /// <summary>
            /// A UInt16 tag and two bytes, then eight 36-byte tag_users, 4 + 288 = 292 bytes.
            /// </summary>
            public UInt16 tag;
            public byte active;
            public byte onlines;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_USERS_NUM)]
            public tag_users[] users;
        }
        public struct tag_uart
        {
            /// <summary>
            /// Four one-byte settings, 4 bytes; devInfo holds two of them.
            /// </summary>
            public byte baudRate;//0:1200,1:2400,2:4800,3:9600,4:19200,5:38400,6:57600,7:115200,8,256000
            public byte dataBit;//0:5,1:6,2,7,3:8
            public byte stopBit;
            public byte checkBit;
        }
        public struct tapspass
        {
            /// <summary>
            /// Five Int16 fields, 10 bytes; tag_crossover holds two.
            /// </summary>
            public Int16 bypass; /* 0: ON or 1: OFF */
            public Int16 type; /* 0: Butterworth, 1: Linkwitz-Reily, 2: Bessel */
            public Int16 taps;  /* 0, 1, 2, 3, 4, 5 ,6(db/oct) */
            public Int16 freq;  /* 20 ~ 20k(Hz) */
            public Int16 gain;  /* for low/high shelf, -60 ~ 60(.1dB) */
        }

        /// <summary>
        /// Every member starts at offset 0, and Size = 440 fixes the total regardless of member
        /// size. The members are gain (8 bytes), button (20), scene (16) and code (440). Writing
        /// one member overwrites the leading bytes of the others.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 440)]//union pannel_menu_mix_value
        public struct union_pannelMenuValue
        {
            //gain,button,scene,code same address
            //max 440 bytes
            [FieldOffset(0)]
            public pannel_menu_gain gain;
            [FieldOffset(0)]
            public pannel_menu_button button;
            [FieldOffset(0)]
            public pannel_menu_scene scene;
            [FieldOffset(0)]
            public pannel_menu_code code;  //max 80bytes
        }
    }
}
