/*
 * Declares the binary record layouts of a device protocol as nested structs for
 * System.Runtime.InteropServices marshalling: field order, any StructLayout packing and each
 * MarshalAs SizeConst together set every record's byte image. Larger records nest smaller ones;
 * tag_setup, for example, chains tag_input, arrays of tag_module, selector and mixer records,
 * tag_output and tag_group in one sequence. The constants at the top size many of those arrays,
 * though several SizeConst attributes repeat the same numbers as literals. Many structs take an
 * int constructor that allocates their arrays, because default(T) leaves array and string fields
 * null. No state is shared between types; what matters is field order within each record.
 */
using System;
using System.Runtime.InteropServices;
namespace DSP.Protocol
{
    /// <summary>
    /// Holds only constants and nested types and has no instance state, so it serves purely as a
    /// scope for the record layouts and their limits.
    /// </summary>
    public class DataStructs_normal
    {
        /// <summary>
        /// Section count of tag_eq: sets nsection's default and eqAttr's allocated length, while
        /// eqAttr's SizeConst repeats it as the literal 8, so both must change together.
        /// </summary>
        public const int MAX_EQ_SECTION = 8;
        public const int MAX_RELAY = 8;
        /// <summary>
        /// Entry count allocated for tag_feedback.fltGroup; that field's SizeConst is the literal 8
        /// and must stay equal to it.
        /// </summary>
        public const int FEEDBACK_FILTERS_NUM = 8;
        /// <summary>
        /// Entry count allocated for tag_automixer.chanels, whose SizeConst is the literal 32.
        /// </summary>
        public const int AUTOMIXER_CHANNEL_NUM = 32;

        /// <summary>
        /// Row count of both tag_mixer arrays and of tag_aec_selector.input_mask; those SizeConst
        /// attributes use the literal 33, so a change here must be mirrored there.
        /// </summary>
        public const int MAX_MIXER_OUTPUT = 33;
        /// <summary>
        /// Gains per mixer row; mixer_input_gain's constructor allocates this many while its
        /// SizeConst is the literal 36.
        /// </summary>
        public const int MAX_MIXER_INPUT = 36;

        /// <summary>
        /// Entry count of each in1 to in5 module array in tag_setup; tag_input's own 32-entry array
        /// uses the literal 32 instead of this constant.
        /// </summary>
        public const int MAX_INPUT_NUM = 32;
        public const int MAX_OUTPUT_NUM = 32;

        /// <summary>
        /// Length of the data block in each tag_gpio_module.
        /// </summary>
        public const int MAX_GPIO_DATA_LEN = 32;
        public const int MAX_GPIO_NUM = 8;
        /// <summary>
        /// Users per tag_role_group, and also a factor in the length of tag_role.proc_id.
        /// </summary>
        public const int MAX_USERS_NUM = 8;
        public const int MAX_ROLES_NUM = 4;
        /// <summary>
        /// Plays two roles: the 16-byte size of every name field, and a count (sixteen UInt32s per
        /// tag_group array, the scene value bound in SetValues, and 2 × 16 = 32 subscription and
        /// channel-name slots). Changing it alters all of these layouts at once.
        /// </summary>
        public const int MAX_DANTE_NAME = 16;

        public const int MAX_FLOW_NUM = 32;
        /// <summary>
        /// Slot bytes carried by each dante_flow and _flow record.
        /// </summary>
        public const int MAX_SLOT_NUM = 8;
        public const int MAX_DANTE_CHANNEL_NUM = 32;
        /// <summary>
        /// Number of 16-byte name slots in dante_network_devices_t.
        /// </summary>
        public const int MAX_MEDIA_DEVICES = 32;
        /// <summary>
        /// Number of pannel_menu records in tag_pannel_info.
        /// </summary>
        public const int MAX_SUPPORT_MENU = 32;
        /// <summary>
        /// Eight serves as the ncp_1_menu count in tag_ncp_1_info, the minimum input length for
        /// pannel_menu_button_name.SetValues and, divided by 4, the two-word outch_mask of
        /// pannel_menu_mix.
        /// </summary>
        public const int NCP_1_KEYS_NUM = 8;
        /// <summary>
        /// Length of cmd_codes.code; with that record's 12 bytes of other fields each cmd_codes
        /// comes to 44 bytes.
        /// </summary>
        public const int CMD_CODE_NUM = 32;
        /// <summary>
        /// Ten cmd_codes entries of 44 bytes give the 440 bytes of pannel_menu_code, exactly the
        /// size of union_pannelMenuValue.
        /// </summary>
        public const int PANNEL_CMD_NUM = 10;

        /// <summary>
        /// Length of tag_module.common; 84 equals the marshalled size of tag_eq (4 + 8 × 10).
        /// </summary>
        public const int MAX_MODULE_SIZE = 84;

        /// <summary>
        /// Pack = 4 with a UInt32 first and three 4-byte arrays gives a 16-byte image with no gaps:
        /// cpuid at 0, ipaddr at 4, netmask at 8, gateway at 12.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_ip
        {
            public UInt32 cpuid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
            public byte[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
            public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
            public byte[] gateway;

            /// <summary>
            /// default(tag_ip) leaves the three arrays null; this overload allocates each at its
            /// SizeConst length, which ByValArray marshalling requires, since an embedded array
            /// whose length differs from SizeConst is rejected.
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
        /// Marshals to 2 + 32 × 40 = 1282 bytes; input_attr holds only shorts and bytes, so it
        /// aligns on 2 and no padding follows input_num.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_input
        {
            public short input_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.Struct)]
            public input_attr[] inputAttr;
            /// <summary>
            /// input_num starts at 32, equal to the array length, so the count covers every slot.
            /// </summary>
            public tag_input(int flag)
            {
                input_num = 32;
                inputAttr = new input_attr[32];
            }
        }

        /// <summary>
        /// Eight shorts (16 bytes), the 16-byte name, then type, freq, level and link: 40 bytes.
        /// Reordering fields moves every later offset in tag_input and, through it, in tag_setup.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct input_attr
        {
            public short channelID;
            public short mute;
            public short gain;
            public short maxgain;
            public short mingain;
            public short phase;
            public short phant;
            public short sensitivity;
            /// <summary>
            /// A raw byte array rather than a ByValTStr string, so any text encoding and
            /// termination are up to whatever code fills it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME, ArraySubType = UnmanagedType.U1)]
            public byte[] name;
            public short type;
            public short freq;
            public short level;
            public short link;
            /// <summary>
            /// Everything starts at zero except maxgain at 1200 and mingain at -7200; output_attr's
            /// constructor leaves both limits at zero instead.
            /// </summary>
            public input_attr(int flag)
            {
                channelID = 0;
                mute = 0;
                gain = 0;
                phant = 0;
                sensitivity = 0;
                name = new byte[MAX_DANTE_NAME];
                type = 0;
                freq = 0;
                level = 0;
                link = 0;
                phase = 0;
                maxgain = 1200;
                mingain = -7200;
            }
        }
        /// <summary>
        /// 2 + 32 × 32 = 1026 bytes; output_attr lacks phant, type, freq and level, so input and
        /// output records are not byte-compatible.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_output
        {
            public short output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.Struct)]
            public output_attr[] outputAttr;
            public tag_output(int flag)
            {
                output_num = 32;
                outputAttr = new output_attr[32];
            }
        }

        /// <summary>
        /// Seven shorts, the 16-byte name and link: 14 + 16 + 2 = 32 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct output_attr
        {
            public short channelID;
            public short mute;
            public short gain;
            public short maxgain;
            public short mingain;
            public short phase;
            public short sensitivity;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME, ArraySubType = UnmanagedType.U1)]
            public byte[] name;
            public short link;
            public output_attr(int flag)
            {
                channelID = 0;
                mute = 0;
                gain = 0;
                sensitivity = 0;
                name = new byte[MAX_DANTE_NAME];
                link = 0;
                maxgain = 0;
                mingain = 0;
                phase = 0;
            }
        }

        /// <summary>
        /// Two shorts and eight five-Int16 eq_attr sections: 4 + 80 = 84 bytes, the same as
        /// MAX_MODULE_SIZE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_eq
        {
            public short bypassall;
            public short nsection;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
            public eq_attr[] eqAttr;
            /// <summary>
            /// nsection starts at MAX_EQ_SECTION so the count matches the array; the eq_attr
            /// entries need no construction because they hold only value fields.
            /// </summary>
            public tag_eq(int flag)
            {
                bypassall = 0;
                nsection = MAX_EQ_SECTION;
                eqAttr = new eq_attr[MAX_EQ_SECTION];
            }

        }
        /// <summary>
        /// Has no StructLayout attribute, so the C# default sequential layout applies; two ten-byte
        /// tapspass records make 20 bytes, highpass first.
        /// </summary>
        public struct tag_crossover
        {
            public tapspass highpass;
            public tapspass lowpass;
            public tag_crossover(int flag)
            {
                highpass = new tapspass();
                lowpass = new tapspass();
            }
        }

        /// <summary>
        /// Two four-Int16 shelf_attr records, 16 bytes, high shelf before low shelf.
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
        /// Two UInt16s, 4 bytes; tag_setup holds one instance as aec and another as ans.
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
        /// Two UInt16 counts then 33 rows of selector_mask: 2 + 2 + 33 × 6 = 202 bytes, the same
        /// image as the count and mask part of tag_mixer. tag_setup holds two of these,
        /// aec_selector and ans_selector.
        /// </summary>
        public struct tag_aec_selector
        {
            public UInt16 input_num;
            public UInt16 output_num;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33, ArraySubType = UnmanagedType.Struct)]
            public selector_mask[] input_mask;
            /// <summary>
            /// Each row goes through selector_mask(0) so its three-word array exists; new
            /// selector_mask[33] by itself would leave every mask null.
            /// </summary>
            public tag_aec_selector(int flag)
            {
                input_num = 0;
                output_num = 0;
                input_mask = new selector_mask[MAX_MIXER_OUTPUT];
                for (int i = 0; i < input_mask.Length; i++)
                {
                    input_mask[i] = new selector_mask(0);
                }
            }
        }
        /// <summary>
        /// Three UInt16 words, 6 bytes per row.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct selector_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U2)]
            public UInt16[] mask;
            public selector_mask(int flag)
            {
                mask = new UInt16[3];
            }
        }


        /// <summary>
        /// Two counts, 33 mask rows of three UInt16s, 33 gain rows of 36 shorts, then pad: 4 + 198
        /// + 2376 + 2 = 2580 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_mixer
        {
            public short input_num;
            public short output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33, ArraySubType = UnmanagedType.Struct)]
            public mixer_intput_mask[] input_mask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33, ArraySubType = UnmanagedType.Struct)]
            public mixer_input_gain[] input_gain;
            public short pad;
            /// <summary>
            /// Both row arrays are filled element by element so that every nested array exists at
            /// its declared length before marshalling.
            /// </summary>
            public tag_mixer(int flag)
            {
                input_num = 0;
                output_num = 0;
                pad = 0;
                input_mask = new mixer_intput_mask[MAX_MIXER_OUTPUT];
                input_gain = new mixer_input_gain[MAX_MIXER_OUTPUT];
                for (int i = 0; i < input_mask.Length; i++)
                {
                    input_mask[i] = new mixer_intput_mask(0);
                }
                for (int j = 0; j < input_gain.Length; j++)
                {
                    input_gain[j] = new mixer_input_gain(0);
                }
            }

        }
        /// <summary>
        /// One 6-byte row of three UInt16 words; tag_mixer keeps one per mixer output.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct mixer_intput_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U2)]
            public UInt16[] input_mask;
            public mixer_intput_mask(int flag)
            {
                input_mask = new UInt16[3];
            }

        }
        /// <summary>
        /// One 72-byte row of 36 shorts; the SizeConst literal and the MAX_MIXER_INPUT allocation
        /// must stay equal.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct mixer_input_gain
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36, ArraySubType = UnmanagedType.I2)]
            public short[] input_gain;
            public mixer_input_gain(int flag)
            {
                input_gain = new short[MAX_MIXER_INPUT];
            }
        }

        /// <summary>
        /// Six 2-byte fields then eight flt_group records of three Int16s: 12 + 48 = 60 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_feedback
        {
            public UInt16 bypass;
            public short panic_threshold;
            public short fb_threshold;
            public short bw;
            public UInt16 flt_depth;
            public short mode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
            public flt_group[] fltGroup;
            /// <summary>
            /// fltGroup needs no per-element construction because flt_group holds only Int16
            /// values.
            /// </summary>
            public tag_feedback(int flag)
            {
                bypass = 0;
                panic_threshold = 0;
                flt_depth = 0;
                mode = 0;
                bw = 0;
                fb_threshold = 0;
                fltGroup = new flt_group[FEEDBACK_FILTERS_NUM];
            }
        }

        /// <summary>
        /// Five shorts then 32 four-short chanels records: 10 + 256 = 266 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_automixer
        {
            public short bypass;
            public short master_mute;
            public short master_gain;
            public short response;
            public short slope;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.Struct)]
            public chanels[] chanels;
            public tag_automixer(int flag)
            {
                bypass = 0;
                master_mute = 0;
                master_gain = 0;
                response = 0;
                slope = 0;
                this.chanels = new chanels[AUTOMIXER_CHANNEL_NUM];
            }

        }

        /// <summary>
        /// Three shorts, 6 bytes, the same image as tag_sysctl, but this constructor starts mute at
        /// 1 rather than 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_systemSetting
        {
            public short gain;
            public short mute;
            public short time;
            public tag_systemSetting(int flag)
            {
                gain = 0;
                mute = 1;
                time = 0;
            }
        }

        /// <summary>
        /// Sixteen UInt32s per array, counted by MAX_DANTE_NAME, 128 bytes in all; these are the
        /// only 4-byte-aligned fields at the end of tag_setup.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_group
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
            public UInt32[] input_group;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
            public UInt32[] output_group;
            public tag_group(int flag)
            {
                input_group = new UInt32[MAX_DANTE_NAME];
                output_group = new UInt32[MAX_DANTE_NAME];
            }

        }
        /// <summary>
        /// Four control bytes then 32 data bytes: 36 bytes with byte alignment.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_gpio_module
        {
            public byte dir;
            public byte onoff;

            public byte ctrl_type;
            public byte triger_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_GPIO_DATA_LEN, ArraySubType = UnmanagedType.U1)]
            public byte[] data;
            public tag_gpio_module(int flag)
            {
                dir = 0;
                onoff = 0;
                ctrl_type = 0;
                triger_type = 0;
                data = new byte[MAX_GPIO_DATA_LEN];
            }
        }
        /// <summary>
        /// No StructLayout attribute; two UInt16s and eight 36-byte modules give 4 + 288 = 292
        /// bytes.
        /// </summary>
        public struct tag_gpio
        {
            public UInt16 tag;
            public UInt16 pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_GPIO_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_gpio_module[] gpio;
            public tag_gpio(int flag)
            {
                tag = 0;
                pad = 0;
                gpio = new tag_gpio_module[MAX_GPIO_NUM];
            }
        }

        /// <summary>
        /// ByValTStr with SizeConst 16 reserves 16 bytes for device_name, one per character under
        /// the default ANSI character set, and marshalling keeps room for a terminating null, so at
        /// most 15 characters survive. Total: 16 + 4 + 8 = 28 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_flow
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public byte flow_id;
            public byte slot_num;
            public byte opt;
            public byte pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SLOT_NUM, ArraySubType = UnmanagedType.U1)]
            public byte[] slots;
            public dante_flow(int flag)
            {
                device_name = String.Empty;
                flow_id = 0;
                slot_num = 0;
                // opt is the only field given a nonzero start value.
                opt = (byte)1;
                pad = 0;
                slots = new byte[MAX_SLOT_NUM];
            }
        }


        /// <summary>
        /// Two 16-byte ByValTStr fields, 32 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_name
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_named;
            public dante_device_name(int flag)
            {
                device_name = String.Empty;
                device_named = String.Empty;
            }
        }

        /// <summary>
        /// Name, mode, three pad bytes, flags, nports and two flag bytes fill 24 bytes; two UInt16
        /// link speeds follow, then four two-entry interface_attr arrays, two reboot_config and two
        /// reboot_flag bytes, and four more two-entry arrays with the reboot_ prefix: 96 bytes in
        /// all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_ip
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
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
            /// Allocates every array at its SizeConst length, two entries per per-interface array
            /// and three pad bytes.
            /// </summary>
            public dante_ip(int dflag)
            {
                device_name = String.Empty;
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
        /// 16-byte ByValTStr name, UInt16 pad, channel and tx bytes, then a raw 16-byte
        /// channel_name: 36 bytes. channel_name is bytes, so no string conversion applies to it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_channel_name
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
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
        /// <summary>
        /// pin and confirm_pin are 4-char arrays, so all four PIN characters are marshalled,
        /// with no terminator.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_lock
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            /// <summary>
            /// locked plus three pad bytes starts pin on a 4-byte boundary at offset 20.
            /// </summary>
            public byte locked;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] pin;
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

        /// <summary>
        /// 16-byte name, a 4-byte int at offset 16, then 128 data bytes: 148 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct poe_device
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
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
        }
        /// <summary>
        /// Marked only [Serializable], so default sequential layout applies: name, menutype, three
        /// pad bytes and menuValue give 16 + 4 + 440 = 460 bytes. menuValue is exactly as large as
        /// union_pannelMenuValue.
        /// </summary>
        [Serializable()]
        public struct pannel_menu
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME, ArraySubType = UnmanagedType.U1)]
            public byte[] menu_name;
            public byte menutype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440, ArraySubType = UnmanagedType.U1)]
            public byte[] menuValue;
            public pannel_menu(int flag)
            {
                menu_name = new byte[MAX_DANTE_NAME];
                menutype = 0;
                pad = new byte[3];
                menuValue = new byte[440];
            }
        }

        /// <summary>
        /// Also 460 bytes, but ordered differently from pannel_menu: ktype and pad come first and
        /// the name follows at offset 4, so raw bytes of one cannot be read as the other.
        /// </summary>
        [Serializable()]
        public struct ncp_1_menu
        {
            public byte ktype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME, ArraySubType = UnmanagedType.U1)]
            public byte[] menu_name;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440, ArraySubType = UnmanagedType.U1)]
            public byte[] data;
            public ncp_1_menu(int flag)
            {
                menu_name = new byte[MAX_DANTE_NAME];
                ktype = 0;
                pad = new byte[3];
                data = new byte[440];
            }
        }
        /// <summary>
        /// ktype, three pad bytes and a 440-byte data block: 444 bytes, ncp_1_menu without the
        /// name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4), Serializable()]
        public struct pannel_key
        {
            public byte ktype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440, ArraySubType = UnmanagedType.U1)]
            public byte[] data;

            public pannel_key(int flag)
            {
                ktype = 0;
                pad = new byte[3];
                data = new byte[440];
            }
        }
        /// <summary>
        /// scene, three pad bytes, channel_type, channel and three Int16 values: 12 bytes.
        /// channel_type precedes channel here, the reverse of pannel_menu_gain.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct pannel_key_gain
        {
            public byte scene;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
            public byte[] pad;
            public byte channel_type;
            public byte channel;
            public Int16 step;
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
        }
        /// <summary>
        /// Explicit layout puts all four members at offset 0, so they are alternative views of one
        /// 440-byte block. pannel_menu_code fills it exactly (10 × 44); the others are shorter:
        /// gain 8, scene 16 and button 20 bytes.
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

        }
        /// <summary>
        /// 8 bytes: channel, channel_type, then three Int16s starting at offset 2.
        /// </summary>
        [Serializable()]
        public struct pannel_menu_gain
        {
            public byte channel;
            public byte channel_type;
            public Int16 step;
            public Int16 max_gain;
            public Int16 min_gain;
        }
        /// <summary>
        /// channel, button_type, an Int16 pad, then two 8-byte name blocks: 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4), Serializable()]
        public struct pannel_menu_button
        {
            public byte channel;
            public byte button_type;
            public Int16 pad;
            public pannel_menu_button_name key_up_name;
            public pannel_menu_button_name key_down_name;
        }

        /// <summary>
        /// Sixteen separate byte fields rather than an array, so the struct is 16 bytes of inline
        /// value data with no reference field; SetValues and GetValues convert it to and from
        /// byte[].
        /// </summary>
        [Serializable()]
        public struct pannel_menu_scene
        {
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
            /// Copies the first sixteen entries, replacing any value above MAX_DANTE_NAME (16) with
            /// 0. A null array or one shorter than 16 returns with no field changed, and entries
            /// past index 15 are ignored. Example: {3, 16, 17, …} gives s1 = 3, s2 = 16 (the test
            /// is &gt;, not &gt;=) and s3 = 0.
            /// </summary>
            public void SetValues(byte[] values)
            {
                if (values == null) return;
                if (values.Length < MAX_DANTE_NAME) return;
                s1 = (values[0] > MAX_DANTE_NAME) ? (byte)0 : values[0];
                s2 = (values[1] > MAX_DANTE_NAME) ? (byte)0 : values[1];
                s3 = (values[2] > MAX_DANTE_NAME) ? (byte)0 : values[2];
                s4 = (values[3] > MAX_DANTE_NAME) ? (byte)0 : values[3];
                s5 = (values[4] > MAX_DANTE_NAME) ? (byte)0 : values[4];
                s6 = (values[5] > MAX_DANTE_NAME) ? (byte)0 : values[5];
                s7 = (values[6] > MAX_DANTE_NAME) ? (byte)0 : values[6];
                s8 = (values[7] > MAX_DANTE_NAME) ? (byte)0 : values[7];
                s9 = (values[8] > MAX_DANTE_NAME) ? (byte)0 : values[8];
                s10 = (values[9] > MAX_DANTE_NAME) ? (byte)0 : values[9];
                s11 = (values[10] > MAX_DANTE_NAME) ? (byte)0 : values[10];
                s12 = (values[11] > MAX_DANTE_NAME) ? (byte)0 : values[11];
                s13 = (values[12] > MAX_DANTE_NAME) ? (byte)0 : values[12];
                s14 = (values[13] > MAX_DANTE_NAME) ? (byte)0 : values[13];
                s15 = (values[14] > MAX_DANTE_NAME) ? (byte)0 : values[14];
                s16 = (values[15] > MAX_DANTE_NAME) ? (byte)0 : values[15];
            }

            /// <summary>
            /// Returns a new 16-byte array in field order s1 to s16 without re-checking the range,
            /// so a value set directly on a field comes back unchanged.
            /// </summary>
            public byte[] GetValues()
            {
                byte[] values = new byte[]{
                    s1,s2,s3,s4,s5,s6,s7,s8,s9,s10,s11,s12,s13,s14,s15,s16
                };
                return values;
            }
        }

        /// <summary>
        /// Eight byte fields, 8 bytes inline; pannel_menu_button and pannel_menu_mix each embed
        /// two.
        /// </summary>
        [Serializable()]
        public struct pannel_menu_button_name
        {
            public byte s1;
            public byte s2;
            public byte s3;
            public byte s4;
            public byte s5;
            public byte s6;
            public byte s7;
            public byte s8;
            /// <summary>
            /// Needs at least NCP_1_KEYS_NUM (8) entries, otherwise it returns leaving all fields
            /// as they were. Unlike the scene version, it copies any byte value 0 to 255 with no
            /// range check.
            /// </summary>
            public void SetValues(byte[] values)
            {
                if (values == null) return;
                if (values.Length < NCP_1_KEYS_NUM) return;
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
            /// Returns a fresh 8-byte copy, s1 first.
            /// </summary>
            public byte[] GetValues()
            {
                byte[] values = new byte[]{
                    s1,s2,s3,s4,s5,s6,s7,s8
                };
                return values;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct pannel_menu_code
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = PANNEL_CMD_NUM, ArraySubType = UnmanagedType.Struct)]
            public cmd_codes[] codes;
            /// <summary>
            /// Each entry is built with cmd_codes(0) so its ipaddr and code arrays exist at 4 and
            /// 32 bytes.
            /// </summary>
            public pannel_menu_code(int flag)
            {
                codes = new cmd_codes[PANNEL_CMD_NUM];
                for (int i = 0; i < PANNEL_CMD_NUM; i++)
                {
                    codes[i] = new cmd_codes(0);
                }
            }
        }
        /// <summary>
        /// outch_mask holds NCP_1_KEYS_NUM / 4 = 8 / 4 = 2 UInt32s, starting at offset 4 after inch
        /// and three pad bytes; with two 8-byte name blocks the total is 4 + 8 + 8 + 8 = 28 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct pannel_menu_mix
        {
            public byte inch;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NCP_1_KEYS_NUM / 4, ArraySubType = UnmanagedType.U4)]
            public UInt32[] outch_mask;
            public pannel_menu_button_name key_up_name;
            public pannel_menu_button_name key_down_name;
            public pannel_menu_mix(int flag)
            {
                inch = 0;
                pad = new byte[3];
                outch_mask = new UInt32[NCP_1_KEYS_NUM / 4];
                key_up_name = new pannel_menu_button_name();
                key_down_name = new pannel_menu_button_name();
            }
        }
        /// <summary>
        /// Four single bytes, a 4-byte ipaddr, then port and pad2 as UInt16s at offsets 8 and 10,
        /// and a 32-byte code buffer from offset 12: 44 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct cmd_codes
        {
            public byte active;
            public byte clen;
            public byte ctype;
            public byte pad1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
            public byte[] ipaddr;
            public UInt16 port;
            public UInt16 pad2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = CMD_CODE_NUM, ArraySubType = UnmanagedType.U1)]
            public byte[] code;

            public cmd_codes(int flag)
            {
                active = 0;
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
        /// proc_type, three pad bytes and the 84-byte common block: 88 bytes. tag_setup stores nine
        /// arrays of 32 of these, five before the mixer section (in1 to in5) and four after it
        /// (out1 to out4).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_module
        {
            public byte proc_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MODULE_SIZE, ArraySubType = UnmanagedType.U1)]
            public byte[] common;
            public tag_module(int flag)
            {
                proc_type = 0;
                pad = new byte[3];
                common = new byte[MAX_MODULE_SIZE];
            }
        }

        /// <summary>
        /// Three shorts, the same image as tag_systemSetting, except that this constructor leaves
        /// mute at 0.
        /// </summary>
        public struct tag_sysctl
        {
            public short gain;
            public short mute;
            public short time;
            public tag_sysctl(int flag)
            {
                gain = 0;
                mute = 0;
                time = 0;
            }
        }
        /// <summary>
        /// Three shorts, 6 bytes.
        /// </summary>
        public struct tag_channel_copy
        {
            public short inputType;
            public short source_channel_index;
            public short dest_channel_index;
            public tag_channel_copy(int flag)
            {
                inputType = 0;
                source_channel_index = 0;
                dest_channel_index = 0;
            }
        }
        /// <summary>
        /// No StructLayout attribute, so natural sequential layout applies. Summing the parts in
        /// declared order gives 12 + 1282 + 5 × 2816 + 266 + 202 + 4 + 202 + 4 + 2580 + 4 × 2816 +
        /// 1026 + 6 + 128 = 31056 bytes, so any size change in a nested record shifts every field
        /// after it.
        /// </summary>
        public struct tag_setup
        {
            public UInt16 magic;
            public byte ninmds;
            public byte noutmds;
            public UInt16 pad;
            public UInt16 pad1;
            /// <summary>
            /// crc sits at offset 8, after two UInt16 pads, so it is 4-byte aligned without hidden
            /// padding.
            /// </summary>
            public UInt32 crc;

            public tag_input input;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_module[] in1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_module[] in2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_module[] in3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_module[] in4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_module[] in5;
            public tag_automixer automixer;
            public tag_aec_selector aec_selector;
            public tag_aec aec;
            public tag_aec_selector ans_selector;
            public tag_aec ans;
            public tag_mixer mainmixer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_module[] out1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_module[] out2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_module[] out3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_module[] out4;
            public tag_output output;
            public tag_systemSetting systemSetting;
            public tag_group group;
            /// <summary>
            /// magic is parsed from the decimal text "48314" at run time; the value is within
            /// UInt16's 0 to 65535 range. Every nested record goes through its own int constructor,
            /// and each module array gets 32 entries.
            /// </summary>
            public tag_setup(int flag)
            {
                magic = UInt16.Parse("48314");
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
                automixer = new tag_automixer(0);
                aec_selector = new tag_aec_selector(0);
                aec = new tag_aec(0);
                ans_selector = new tag_aec_selector(0);
                ans = new tag_aec(0);
                mainmixer = new tag_mixer(0);
                out1 = new tag_module[MAX_OUTPUT_NUM];
                out2 = new tag_module[MAX_OUTPUT_NUM];
                out3 = new tag_module[MAX_OUTPUT_NUM];
                out4 = new tag_module[MAX_OUTPUT_NUM];
                output = new tag_output(0);
                systemSetting = new tag_systemSetting(0);
                group = new tag_group(0);
            }
        }

        /// <summary>
        /// flow_id, slot_num, two pad bytes and MAX_SLOT_NUM slot bytes: 12 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct _flow
        {
            public byte flow_id;
            public byte slot_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.U1)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SLOT_NUM, ArraySubType = UnmanagedType.U1)]
            public byte[] slots;
        }

        /// <summary>
        /// Four count bytes then MAX_FLOW_NUM _flow records: 4 + 32 × 12 = 388 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct multicast_flow
        {
            public byte max_flow_num;
            public byte unicast;
            public byte muticast;
            public byte flow_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FLOW_NUM, ArraySubType = UnmanagedType.Struct)]
            public _flow[] flows;
        }

        /// <summary>
        /// Wraps a 4-byte array so that dante_ip can declare arrays of addresses; each instance
        /// marshals to 4 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct interface_attr
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
            public byte[] values;
        }



        /// <summary>
        /// Four shorts, 8 bytes, under default sequential layout.
        /// </summary>
        public struct chanels
        {
            public short automatic;
            public short mute;
            public short gain;
            public short priority;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct channel_name_attr
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME, ArraySubType = UnmanagedType.U1)]
            public byte[] name;
        }


        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_channel_name_t
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME, ArraySubType = UnmanagedType.U1)]
            public byte[] name;
        }
        /// <summary>
        /// 16-byte name, keep_ip, reboot and a UInt16 pad: 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_clear_config
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public byte keep_ip;
            public byte reboot;
            public UInt16 pad;
        }

        /// <summary>
        /// device_id, two pad bytes, then four single-byte settings: 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_config
        {
            public UInt16 device_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.U1)]
            public byte[] pad;
            public byte sample_rate;
            public byte pull_up;
            public byte encoding;
            public byte latency;
        }

        /// <summary>
        /// 16-byte name, an int latency at offset 16, then the 388-byte multicast_flow: 408 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_mul_flow_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;

            public int latency;
            public multicast_flow danteflow;
        }

        /// <summary>
        /// 2 + 2 + 16 = 20 bytes, with the string placed after the numbers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_rxsub_attr
        {
            public UInt16 sub_channel;
            public UInt16 status;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string sub_device;
        }

        /// <summary>
        /// sub has MAX_DANTE_NAME × 2 = 32 entries of 20 bytes: 16 + 640 = 656 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_rxsub_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME * 2, ArraySubType = UnmanagedType.Struct)]
            public dante_device_rxsub_attr[] sub;
        }

        /// <summary>
        /// Four single bytes after the name, then 32 raw 16-byte names: 16 + 4 + 512 = 532 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_txchannel_name_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public byte rtType;
            public byte pad;
            public byte ntx;
            public byte pad1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME * 2, ArraySubType = UnmanagedType.Struct)]
            public dante_channel_name_t[] channel_name;
        }

        /// <summary>
        /// Four 16-byte ByValTStr fields, 64 bytes; each keeps at most 15 characters once the
        /// terminator is reserved.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_device_version
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string manufacturer_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string model_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string mode_version;
        }

        /// <summary>
        /// Four 4-byte values after the name, then enc as four Int32s kept at 4 bytes each by
        /// ArraySubType U4: 16 + 16 + 16 = 48 bytes. dante_srate and dante_pull_up use the same
        /// mode, value_curr, value_next, avail_count sequence with longer lists.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_encoding
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public int mode;
            public Int32 value_curr;
            public Int32 value_next;
            public Int32 avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U4)]
            public Int32[] enc;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_latency
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public int latency;
        }


        /// <summary>
        /// 16 + 4 + 4 = 24 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_level
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public UInt32 tx_level;
            public UInt32 rx_level;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_name_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string name;
        }

        /// <summary>
        /// device_num then 32 16-byte names: 4 + 512 = 516 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_network_devices_t
        {
            public int device_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MEDIA_DEVICES, ArraySubType = UnmanagedType.Struct)]
            public dante_name_t[] device_name;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_offline
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
        }
        /// <summary>
        /// The UInt16 pad and two flag bytes bring mode to offset 20; pullup holds eight Int32s,
        /// for 68 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_pull_up
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public UInt16 pad;
            public byte flags;
            public byte flags_known;
            public int mode;
            public Int32 value_curr;
            public Int32 value_next;
            public Int32 avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U4)]
            public Int32[] pullup;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_reboot
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_redunancy
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public byte redunancy;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
            public byte[] pad;
        }

        /// <summary>
        /// sub_channel and pad precede the name: 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_route
        {
            public UInt16 sub_channel;
            public UInt16 pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string sub_device_name;
        }


        /// <summary>
        /// Two 16-byte names, four single bytes, then two more names: 68 bytes, with txchannel_name
        /// starting at offset 36.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_rxchannel_change_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string rxchannel_name;
            public byte channel;
            public byte status;
            public byte is_sub;
            public byte pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string txchannel_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string sub_device;
        }

        /// <summary>
        /// Same lead-in as dante_encoding but with eight rate entries: 16 + 16 + 32 = 64 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_srate
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public int mode;
            public Int32 value_curr;
            public Int32 value_next;
            public Int32 avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U4)]
            public Int32[] rate;
        }

        /// <summary>
        /// 16-byte name, channel, is_sub, a short pad, then two 16-byte strings: 52 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct dante_subscript
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public byte channel;
            public byte is_sub;
            public short pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string sub_channel;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string sub_device_name;
        }

        /// <summary>
        /// Marshals to 360 bytes. Fields up to version span 56 bytes with the same sizes as the
        /// panel records' header; ssid and pad3 take offsets 56 to 71; the single bytes,
        /// control_port and pads reach offset 96; two 4-byte tag_uart and sixteen 16-byte
        /// presetName entries then give 96 + 8 + 256 = 360.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct devInfo
        {
            public UInt16 tag;
            public byte device_type;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
            public byte[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
            public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.U1)]
            public byte[] macaddr;
            /// <summary>
            /// config sits at offset 38, the two bytes that tag_pannel keeps as pad after mac.
            /// </summary>
            public short config;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string version;
            public UInt32 ssid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12, ArraySubType = UnmanagedType.U1)]
            public byte[] pad3;

            public byte no;
            public byte scene;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.U1)]
            public byte[] pad2;
            public byte localtx;
            public byte localrx;
            public byte dantetx;
            public byte danterx;
            public byte certified;
            public byte control_reply_on;
            /// <summary>
            /// control_port falls on offset 86, already 2-byte aligned, so no hidden padding
            /// precedes it.
            /// </summary>
            public UInt16 control_port;
            public byte dspType;
            public byte privilege_active;
            public byte dhcp;
            public byte pad0;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
            public byte[] pad1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.Struct)]
            public DataStructs_normal.tag_uart[] uart;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.Struct)]
            public presetName[] senceInfo;
        }
        /// <summary>
        /// Five Int16s, 10 bytes; every field is a value, so it needs no constructor.
        /// </summary>
        public struct eq_attr
        {
            public Int16 bypass;
            public Int16 qtype;
            public Int16 freq;
            public Int16 gain;
            public Int16 q;
        }

        public struct flt_group
        {
            public Int16 type;
            public Int16 fc;
            public Int16 gain;
        }
        /// <summary>
        /// 16-byte name then an 8-byte poe_device_status at offset 16: 24 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct poe_device_report
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string device_name;
            public DataStructs_normal.poe_device_status poe_status;
        }

        /// <summary>
        /// Six single bytes plus a UInt16 pad: 8 bytes.
        /// </summary>
        public struct poe_device_status
        {
            public byte cmd;
            public byte status;
            public byte temprature;
            public byte level_L;
            public byte level_H;
            public byte checksum;
            public UInt16 pad;
        }
        /// <summary>
        /// One 16-byte ByValTStr; devInfo embeds sixteen of these.
        /// </summary>
        public struct presetName
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string name;
        }

        /// <summary>
        /// Four Int16s, 8 bytes; gain precedes freq here, whereas eq_attr puts freq before gain.
        /// </summary>
        public struct shelf_attr
        {
            public Int16 bypass;
            public Int16 gain;
            public Int16 q;
            public Int16 freq;
        }

        /// <summary>
        /// Six 2-byte fields, 12 bytes; both thresholds are signed and the other four fields
        /// unsigned.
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
        /// Seven Int16s, 14 bytes, in the same sequence as tag_limit.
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
        }

        /// <summary>
        /// Three Int16s, 6 bytes.
        /// </summary>
        public struct tag_delay
        {
            public Int16 bypass;
            public Int16 ms;
            public Int16 us;
        }

        /// <summary>
        /// Five Int16s, 10 bytes.
        /// </summary>
        public struct tag_expander
        {
            public Int16 bypass;
            public Int16 threshold;
            public Int16 ratio;
            public Int16 attack;
            public Int16 release;
        }

        public struct tag_limit
        {
            public Int16 bypass;
            public Int16 soft;
            public Int16 gain;
            public Int16 threshold;
            public Int16 ratio;
            public Int16 attack;
            public Int16 release;
        }
        /// <summary>
        /// 32 + 32 + 64 + 512 + 64 + 64 + 32 = 800 shorts, 1600 bytes. tag_meter_input holds the
        /// first four arrays (1280 bytes) and tag_meter_output the last three (320 bytes) in the
        /// same order, so the two laid end to end match this record byte for byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_meter
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.I2)]
            public short[] input_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.I2)]
            public short[] expander_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.I2)]
            public short[] incompress_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512, ArraySubType = UnmanagedType.I2)]
            public short[] feedback_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.I2)]
            public short[] automixer_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.I2)]
            public short[] limit_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.I2)]
            public short[] output_meter;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_meter_input
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.I2)]
            public short[] input_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.I2)]
            public short[] expander_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.I2)]
            public short[] incompress_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512, ArraySubType = UnmanagedType.I2)]
            public short[] feedback_meter;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_meter_output
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.I2)]
            public short[] automixer_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.I2)]
            public short[] limit_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.I2)]
            public short[] output_meter;
        }

        /// <summary>
        /// Header offsets: name 4, ipadddr 20, mac 32, ver 40, cpu_id 56, target 72, state 76, pad2
        /// 77 to 359; this is tag_pannel's 360-byte header except that ver is raw bytes. Eight
        /// 460-byte ncp_1_menu records follow for 4040 bytes, and natural alignment lands on the
        /// same offsets because cpu_id and target already sit on multiples of 4.
        /// </summary>
        [Serializable]
        public struct tag_ncp_1_info
        {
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
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DANTE_NAME)]
            public byte[] ver;
            public UInt32 cpu_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] pad1;
            public UInt32 target;
            public byte state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 283)]
            public byte[] pad2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = NCP_1_KEYS_NUM, ArraySubType = UnmanagedType.Struct)]
            public ncp_1_menu[] menu;
        }

        /// <summary>
        /// Header-only record of 360 bytes: 77 bytes of fields then 283 pad bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4), Serializable]
        public struct tag_pannel
        {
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
        }

        /// <summary>
        /// The 360-byte header plus MAX_SUPPORT_MENU pannel_menu records of 460 bytes: 360 + 14720
        /// = 15080 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4), Serializable]
        public struct tag_pannel_info
        {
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
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SUPPORT_MENU, ArraySubType = UnmanagedType.Struct)]
            public pannel_menu[] menu;
        }
        /// <summary>
        /// proc_id length is MAX_USERS_NUM × 300 / 8 = 8 × 300 / 8 = 300 UInt16s; the integer
        /// division is exact because 2400 divides by 8. Total: 16 + 1 + 1 + 2 + 600 = 620 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_role
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string role_name;
            public byte pad;
            public byte visibility;
            public UInt16 proc_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_USERS_NUM * 300 / 8, ArraySubType = UnmanagedType.U2)]
            public UInt16[] proc_id;
        }
        /// <summary>
        /// Four bytes of tag, active and onlines, eight 34-byte tag_users and four 620-byte
        /// tag_role: 4 + 272 + 2480 = 2756 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_role_group
        {
            public UInt16 tag;
            public byte active;
            public byte onlines;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_USERS_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_users[] users;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_ROLES_NUM, ArraySubType = UnmanagedType.Struct)]
            public tag_role[] roles;
        }

        /// <summary>
        /// Four bytes under default sequential layout; devInfo embeds two.
        /// </summary>
        public struct tag_uart
        {
            public byte baudRate;
            public byte dataBit;
            public byte stopBit;
            public byte checkBit;
        }
        /// <summary>
        /// Two 16-byte ByValTStr strings and a UInt16 role_id: 34 bytes, each string keeping at
        /// most 15 characters after marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct tag_users
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string username;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DANTE_NAME)]
            public string passwd;
            public UInt16 role_id;
        }
        /// <summary>
        /// Five Int16s, 10 bytes; tag_crossover holds two of these.
        /// </summary>
        public struct tapspass
        {
            public Int16 bypass;
            public Int16 type;
            public Int16 taps;
            public Int16 freq;
            public Int16 gain;
        }
    }
}
