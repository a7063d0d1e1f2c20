/*
 * Defines fixed-layout value types whose field order, padding and array sizes are pinned by
 * StructLayout and MarshalAs, so interop marshalling can turn each one into a raw byte block and
 * back. The records nest: tag_setup is built from tag_input, tag_output, nine banks of ten 88-byte
 * tag_module records and the mixer, automixer, selector and group records, and other groups cover
 * meters, the dante_* records, panel and menu records, users and roles, GPIO and poe_* records.
 * Every constructor takes an int it never reads, and most of them exist to allocate arrays to
 * their SizeConst lengths, since marshalling needs those lengths to match; new T() or default
 * leaves every array null. Outer constructors often leave array elements default, so those
 * elements' own arrays stay null until each one is built. The pannel_menu_* records are
 * alternative views over union_pannelMenuValue's 440 bytes.
 */
namespace DSP.Protocol
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Acts only as a container: it has no instance members, and every record is nested inside it,
    /// so other code names the records as DataStructs_44DA.&lt;record&gt;.
    /// </summary>
    public class DataStructs_44DA
    {
        /// <summary>
        /// The count constants below match SizeConst values used in the layouts; a change here does
        /// not resize any marshalled array.
        /// </summary>
        public const int CMD_CODE_NUM = 32;
        /// <summary>
        /// Eight is the fltGroup length in tag_feedback, and ten channels times eight filters times
        /// two gives the 160 feedback_meter entries.
        /// </summary>
        public const int FEEDBACK_FILTERS_NUM = 8;
        /// <summary>
        /// Equals the ten chanels entries in tag_automixer.
        /// </summary>
        public const int AUTOMIXER_CHANNEL_NUM = 10;
        public const int MAX_DANTE_CHANNEL_NUM = 32;
        /// <summary>
        /// Equals the 0x10 SizeConst of every ByValTStr string and of the raw 16-byte name buffers
        /// in this file.
        /// </summary>
        public const int MAX_DANTE_NAME = 16;
        /// <summary>
        /// Equals the eight eqAttr sections in tag_eq and the start value the tag_eq constructor
        /// gives nsection.
        /// </summary>
        public const int MAX_EQ_SECTION = 8;
        public const int MAX_FLOW_NUM = 32;
        /// <summary>
        /// Equals the 32-byte data buffer in tag_gpio_module.
        /// </summary>
        public const int MAX_GPIO_DATA_LEN = 32;
        /// <summary>
        /// Equals the eight tag_gpio_module entries in tag_gpio.
        /// </summary>
        public const int MAX_GPIO_NUM = 8;
        /// <summary>
        /// Equals the ten inputAttr entries and the input_num start value in tag_input, and the ten
        /// modules in each of tag_setup's in1..in5 banks.
        /// </summary>
        public const int MAX_INPUT_NUM = 10;
        public const int MAX_MEDIA_DEVICES = 32;
        public const int MAX_MIXER_INPUT = 14;
        /// <summary>
        /// Equals the ten mask and gain entries in tag_mixer; each gain entry in turn holds
        /// MAX_MIXER_INPUT values.
        /// </summary>
        public const int MAX_MIXER_OUTPUT = 10;
        /// <summary>
        /// Equals the ten outputAttr entries and the output_num start value in tag_output, and the
        /// ten modules in each out1..out4 bank.
        /// </summary>
        public const int MAX_OUTPUT_NUM = 10;
        public const int MAX_RELAY = 8;
        public const int MAX_ROLES_NUM = 4;
        /// <summary>
        /// Equals the eight slot bytes in both _flow and dante_flow.
        /// </summary>
        public const int MAX_SLOT_NUM = 8;
        public const int MAX_SUPPORT_MENU = 32;
        public const int MAX_USERS_NUM = 8;
        public const int NCP_1_KEYS_NUM = 8;
        /// <summary>
        /// Equals the ten cmd_codes entries in pannel_menu_code.
        /// </summary>
        public const int PANNEL_CMD_NUM = 10;

        /// <summary>
        /// The 2-byte pad keeps slots starting at byte 4, so one _flow is 12 bytes; slot_num gives
        /// how many of the eight slots are in use.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct _flow
        {
            public byte flow_id;
            public byte slot_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public byte[] slots;
        }

        /// <summary>
        /// Has no StructLayout attribute, so C#'s default sequential layout applies; four shorts
        /// give 8 bytes per channel, which makes 80 bytes for the ten entries in tag_automixer.
        /// </summary>
        public struct chanels
        {
            public short automatic;
            public short mute;
            public short gain;
            public short priority;
        }

        /// <summary>
        /// Holds the name as a raw byte array rather than a string, so the marshaller copies the 16
        /// bytes as they stand and applies no character conversion or terminator.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct channel_name_attr
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] name;
        }

        /// <summary>
        /// Offsets are active 0, clen 1, ctype 2, pad1 3, ipaddr 4..7, port 8..9, pad2 10..11 and
        /// code 12..43, so one record is 44 bytes and ten of them fill exactly 440 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct cmd_codes
        {
            public byte active;
            /// <summary>
            /// clen is stored apart from code, and the code array marshals its fixed 32 bytes
            /// whatever clen holds.
            /// </summary>
            public byte clen;
            public byte ctype;
            public byte pad1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] ipaddr;
            /// <summary>
            /// pad2 keeps code starting at byte 12.
            /// </summary>
            public ushort port;
            public ushort pad2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20)]
            public byte[] code;
            /// <summary>
            /// The flag argument is ignored; it only lets the constructor allocate the arrays,
            /// since a struct here cannot declare a parameterless constructor.
            /// </summary>
            public cmd_codes(int flag)
            {
                // Every field is assigned because a C# struct constructor must assign all fields
                // before it returns. Both arrays get their SizeConst lengths, so marshalling finds
                // matching sizes.
                this.active = 0;
                this.clen = 0;
                this.ctype = 0;
                this.pad1 = 0;
                this.ipaddr = new byte[4];
                this.port = 0;
                this.pad2 = 0;
                this.code = new byte[0x20];
            }
        }

        /// <summary>
        /// Layout is device_name 0..15, pad 16..17, channel 18, tx 19 and channel_name 20..35, 36
        /// bytes in all. The device name is a marshalled string while the channel name is raw
        /// bytes, so the two are filled in different ways.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_channel_name
        {
            /// <summary>
            /// ByValTStr with 16 bytes holds at most 15 characters plus a terminator; longer
            /// strings are cut. The other 16-byte name strings in this file behave the same.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public ushort pad;
            public byte channel;
            public byte tx;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] channel_name;
            /// <summary>
            /// channel_name gets its own 16-byte buffer here; a default instance would leave it
            /// null.
            /// </summary>
            public dante_channel_name(int flag)
            {
                this.device_name = string.Empty;
                this.pad = 0;
                this.channel = 0;
                this.tx = 0;
                this.channel_name = new byte[0x10];
            }
        }

        /// <summary>
        /// Has the same single 16-byte raw layout as channel_name_attr and serves as the element of
        /// the 32-entry list in dante_device_txchannel_name_t.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_channel_name_t
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] name;
        }

        /// <summary>
        /// 20 bytes: the 16-byte name, two flag bytes at 16 and 17, and a 2-byte pad that brings
        /// the record to a multiple of four.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_clear_config
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public byte keep_ip;
            public byte reboot;
            public ushort pad;
        }

        /// <summary>
        /// 8 bytes: device_id at 0, two pad bytes, then sample_rate, pull_up, encoding and latency
        /// as single bytes at 4..7. Unlike dante_srate, dante_pull_up, dante_encoding and
        /// dante_latency, each setting here is one byte and no device name is carried.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_config
        {
            public ushort device_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] pad;
            public byte sample_rate;
            public byte pull_up;
            public byte encoding;
            public byte latency;
        }

        /// <summary>
        /// 16-byte name, 4-byte latency at 16, then a 388-byte multicast_flow at 20, 408 bytes in
        /// all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_device_mul_flow_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public int latency;
            public DataStructs_44DA.multicast_flow danteflow;
        }

        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_device_name
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            /// <summary>
            /// A second, separate 16-byte string that follows device_name at offset 16, which makes
            /// the record 32 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_named;
            public dante_device_name(int flag)
            {
                this.device_name = string.Empty;
                this.device_named = string.Empty;
            }
        }

        /// <summary>
        /// 20 bytes: sub_channel at 0, status at 2, then the 16-byte sub_device string; dante_route
        /// has the same shape with pad in place of status.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_device_rxsub_attr
        {
            public ushort sub_channel;
            public ushort status;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string sub_device;
        }

        /// <summary>
        /// 16-byte name plus 32 entries of 20 bytes each gives 656 bytes; each entry's string is
        /// marshalled inline inside the array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_device_rxsub_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            /// <summary>
            /// 32 entries, matching MAX_DANTE_CHANNEL_NUM.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20)]
            public DataStructs_44DA.dante_device_rxsub_attr[] sub;
        }

        /// <summary>
        /// 16-byte name, four single bytes at 16..19, then 32 raw 16-byte names at 20..531, 532
        /// bytes in all. The list always marshals 32 entries whatever ntx holds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_device_txchannel_name_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public byte rtType;
            public byte pad;
            public byte ntx;
            public byte pad1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20)]
            public DataStructs_44DA.dante_channel_name_t[] channel_name;
        }

        /// <summary>
        /// Four consecutive 16-byte strings at offsets 0, 16, 32 and 48, 64 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_device_version
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string manufacturer_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string model_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string mode_version;
        }

        /// <summary>
        /// 48 bytes: the name, four ints at 16..31 and the four-entry enc list at 32..47; the list
        /// keeps its four slots whatever avail_count holds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_encoding
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public int mode;
            public int value_curr;
            public int value_next;
            public int avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public int[] enc;
        }

        /// <summary>
        /// Like _flow but prefixed by a 16-byte device name, with opt in the place of _flow's first
        /// pad byte: name 0..15, flow_id 16, slot_num 17, opt 18, pad 19, slots 20..27, 28 bytes in
        /// all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_flow
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public byte flow_id;
            public byte slot_num;
            public byte opt;
            public byte pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public byte[] slots;
            public dante_flow(int flag)
            {
                this.device_name = string.Empty;
                this.flow_id = 0;
                this.slot_num = 0;
                // opt starts at 1; all other fields start at 0 or empty.
                this.opt = 1;
                this.pad = 0;
                this.slots = new byte[8];
            }
        }

        /// <summary>
        /// Offsets: name 0..15, mode 16, pad 17..19, flags 20, nports 21, flag 22..23, link_speed
        /// 24..27, then ipaddr, netmask, gateway and dns_server in 8-byte pairs at 28..59,
        /// reboot_config 60..61, reboot_flag 62..63 and the four reboot_* address pairs at 64..95,
        /// 96 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_ip
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public byte mode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public byte[] pad;
            public byte flags;
            public byte nports;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] flag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public ushort[] link_speed;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public DataStructs_44DA.interface_attr[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public DataStructs_44DA.interface_attr[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public DataStructs_44DA.interface_attr[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public DataStructs_44DA.interface_attr[] dns_server;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] reboot_config;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] reboot_flag;
            /// <summary>
            /// The reboot_* address arrays have the same two-entry, four-byte-per-entry shape as
            /// ipaddr through dns_server and are laid out in the same order.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public DataStructs_44DA.interface_attr[] reboot_ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public DataStructs_44DA.interface_attr[] reboot_netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public DataStructs_44DA.interface_attr[] reboot_gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public DataStructs_44DA.interface_attr[] reboot_dns_server;
            /// <summary>
            /// Every interface_attr array is allocated, but its elements stay default, so each
            /// values array is null until set.
            /// </summary>
            public dante_ip(int dflag)
            {
                this.device_name = string.Empty;
                this.mode = 0;
                this.pad = new byte[3];
                this.flags = 0;
                this.nports = 0;
                this.flag = new byte[2];
                this.link_speed = new ushort[2];
                this.ipaddr = new DataStructs_44DA.interface_attr[2];
                this.netmask = new DataStructs_44DA.interface_attr[2];
                this.gateway = new DataStructs_44DA.interface_attr[2];
                this.dns_server = new DataStructs_44DA.interface_attr[2];
                this.reboot_config = new byte[2];
                this.reboot_flag = new byte[2];
                this.reboot_ipaddr = new DataStructs_44DA.interface_attr[2];
                this.reboot_netmask = new DataStructs_44DA.interface_attr[2];
                this.reboot_gateway = new DataStructs_44DA.interface_attr[2];
                this.reboot_dns_server = new DataStructs_44DA.interface_attr[2];
            }
        }

        /// <summary>
        /// The name followed by one int at offset 16, 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_latency
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public int latency;
        }

        /// <summary>
        /// tx_level and rx_level are unsigned 32-bit values at offsets 16 and 20, 24 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_level
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public uint tx_level;
            public uint rx_level;
        }

        /// <summary>
        /// Name at 0..15, locked at 16 and three pad bytes, which together put pin at offset 20.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_lock
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public byte locked;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public byte[] pad;
            /// <summary>
            /// Four characters each, sent without a terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public char[] pin;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public char[] confirm_pin;
            /// <summary>
            /// pin and confirm_pin start as four zero characters each.
            /// </summary>
            public dante_lock(int flag)
            {
                this.device_name = string.Empty;
                this.locked = 0;
                this.pad = new byte[3];
                this.pin = new char[4];
                this.confirm_pin = new char[4];
            }
        }

        /// <summary>
        /// A single 16-byte string, so an array of these marshals as back-to-back 16-byte slots.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_name_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string name;
        }

        /// <summary>
        /// A 4-byte count followed by 32 × 16 = 512 bytes of names, 516 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_network_devices_t
        {
            public int device_num;
            /// <summary>
            /// device_num gives how many of the 32 names are in use; 32 matches MAX_MEDIA_DEVICES.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20)]
            public DataStructs_44DA.dante_name_t[] device_name;
        }

        /// <summary>
        /// Carries only the 16-byte device name; dante_reboot has an identical layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_offline
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
        }

        /// <summary>
        /// The 2-byte pad places flags at 18 and flags_known at 19, so mode starts at 20. The four
        /// ints fill 20..35 and pullup's eight ints fill 36..67, 68 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_pull_up
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public ushort pad;
            public byte flags;
            public byte flags_known;
            public int mode;
            public int value_curr;
            public int value_next;
            public int avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public int[] pullup;
        }

        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_reboot
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
        }

        /// <summary>
        /// 20 bytes: the name, one flag byte at 16 and three pad bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_redunancy
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public byte redunancy;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public byte[] pad;
        }

        /// <summary>
        /// Here the number comes first and the name second; dante_device_rxsub_attr has the same
        /// 20-byte shape with status in place of pad.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_route
        {
            public ushort sub_channel;
            public ushort pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string sub_device_name;
        }

        /// <summary>
        /// Offsets: device_name 0, rxchannel_name 16, channel, status, is_sub and pad at 32..35,
        /// txchannel_name 36 and sub_device 52, 68 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_rxchannel_change_t
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string rxchannel_name;
            public byte channel;
            public byte status;
            public byte is_sub;
            public byte pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string txchannel_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string sub_device;
        }

        /// <summary>
        /// 64 bytes: the name, four ints, then eight rate entries at 32..63, twice the slots that
        /// enc has in dante_encoding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_srate
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public int mode;
            public int value_curr;
            public int value_next;
            public int avail_count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public int[] rate;
        }

        /// <summary>
        /// sub_channel is a 16-byte string here, while dante_route and dante_device_rxsub_attr
        /// carry the sub channel as a ushort. The short pad puts sub_channel at offset 20, giving a
        /// 52-byte record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct dante_subscript
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public byte channel;
            public byte is_sub;
            public short pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string sub_channel;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string sub_device_name;
        }

        /// <summary>
        /// Offsets: header 0..3, name 4..19, ipaddr 20, netmask 24, gateway 28, macaddr 32..37,
        /// pad4 38..39 so version starts at 40, ssid 56, pad3 60..71, no 72, scene 73, pad2 74..79,
        /// six single bytes at 80..85, control_port 86, four bytes at 88..91, pad1 92..95, uart
        /// 96..103 and senceInfo 104..359, 360 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct devInfo
        {
            public ushort tag;
            public byte device_type;
            public byte iptype;
            /// <summary>
            /// Through offset 71 this record matches tag_pannel field for field in size and type:
            /// ushort tag, two type bytes, a 16-byte name, three 4-byte addresses, a 6-byte MAC,
            /// two pad bytes, a 16-byte string, a uint and 12 pad bytes. Both records total 360
            /// bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
            public byte[] macaddr;
            public short pad4;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string version;
            public uint ssid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public byte[] pad3;
            public byte no;
            public byte scene;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
            public byte[] pad2;
            public byte localtx;
            public byte localrx;
            public byte dantetx;
            public byte danterx;
            public byte certified;
            public byte control_reply_on;
            public ushort control_port;
            public byte dspType;
            public byte privilege_active;
            public byte dhcp;
            public byte pad0;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] pad1;
            /// <summary>
            /// Two 4-byte tag_uart records at 96..103.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public DataStructs_44DA.tag_uart[] uart;
            /// <summary>
            /// 0x100 is 256 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x100)]
            public byte[] senceInfo;
        }

        /// <summary>
        /// Has no StructLayout, so sequential layout applies; five shorts give 10 bytes, 80 for
        /// tag_eq's eight sections. The field order bypass, qtype, freq, gain, q differs from
        /// shelf_attr's bypass, gain, q, freq, so the two cannot be copied position by position.
        /// </summary>
        public struct eq_attr
        {
            public short bypass;
            public short qtype;
            public short freq;
            public short gain;
            public short q;
        }

        /// <summary>
        /// Three shorts, 6 bytes; eight of them make up 48 bytes of tag_feedback.
        /// </summary>
        public struct flt_group
        {
            public short type;
            public short fc;
            public short gain;
        }

        /// <summary>
        /// Offsets: eight shorts at 0..15, name 16..31, then type, freq, level and link at 32..39,
        /// 40 bytes in all. output_attr lacks phant, type, freq and level.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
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
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] name;
            public short type;
            public short freq;
            public short level;
            public short link;
            /// <summary>
            /// maxgain starts at 0x4b0 (1200) and mingain at -7200; every other field starts at 0
            /// and name gets a 16-byte buffer.
            /// </summary>
            public input_attr(int flag)
            {
                // Fields are assigned in a different order from their declaration. That is
                // harmless, since what the language requires is only that every field is assigned
                // before the constructor returns.
                this.channelID = 0;
                this.mute = 0;
                this.gain = 0;
                this.phant = 0;
                this.sensitivity = 0;
                this.name = new byte[0x10];
                this.type = 0;
                this.freq = 0;
                this.level = 0;
                this.link = 0;
                this.phase = 0;
                this.maxgain = 0x4b0;
                this.mingain = -7200;
            }
        }

        /// <summary>
        /// One four-byte array per entry; dante_ip uses it in eight two-entry arrays, sixteen
        /// entries in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct interface_attr
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] values;
        }

        /// <summary>
        /// Fourteen shorts, 28 bytes; tag_mixer holds ten of these.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct mixer_input_gain
        {
            /// <summary>
            /// 14 gains, one for each input in MAX_MIXER_INPUT.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=14)]
            public short[] input_gain;
            public mixer_input_gain(int flag)
            {
                this.input_gain = new short[14];
            }
        }

        /// <summary>
        /// Declared as a one-element array rather than a plain ushort. The marshalled form is still
        /// 2 bytes, but the value lives at input_mask[0] and the array has to exist first.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct mixer_intput_mask
        {
            /// <summary>
            /// A single 16-bit mask; each bit can stand for one input, and 16 bits cover the 14
            /// inputs in MAX_MIXER_INPUT.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=1)]
            public ushort[] input_mask;
            public mixer_intput_mask(int flag)
            {
                this.input_mask = new ushort[1];
            }
        }

        /// <summary>
        /// Four count bytes, then 32 twelve-byte _flow records, 388 bytes. flows always marshals 32
        /// entries whatever flow_num holds, and since _flow has no constructor, each element's pad
        /// and slots arrays are null until set.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct multicast_flow
        {
            public byte max_flow_num;
            public byte unicast;
            public byte muticast;
            public byte flow_num;
            /// <summary>
            /// 32 flows, matching MAX_FLOW_NUM.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20)]
            public DataStructs_44DA._flow[] flows;
        }

        /// <summary>
        /// Has no StructLayout, so sequential layout applies: ktype 0, pad 1..3, menu_name 4..19,
        /// data 20..459, 460 bytes in all. pannel_menu has the same size but puts menu_name first,
        /// so the two records are not byte-for-byte interchangeable.
        /// </summary>
        [Serializable]
        public struct ncp_1_menu
        {
            public byte ktype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] menu_name;
            /// <summary>
            /// 440 bytes, the same size as union_pannelMenuValue.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=440)]
            public byte[] data;
            public ncp_1_menu(int flag)
            {
                this.menu_name = new byte[0x10];
                this.ktype = 0;
                this.pad = new byte[3];
                this.data = new byte[440];
            }
        }

        /// <summary>
        /// Offsets: seven shorts at 0..13, name 14..29, link 30..31, 32 bytes in all. The name
        /// starts two bytes earlier than in input_attr because phant is absent.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct output_attr
        {
            public short channelID;
            public short mute;
            public short gain;
            public short maxgain;
            public short mingain;
            public short phase;
            public short sensitivity;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] name;
            public short link;
            /// <summary>
            /// Unlike input_attr, maxgain and mingain both start at 0 here.
            /// </summary>
            public output_attr(int flag)
            {
                this.channelID = 0;
                this.mute = 0;
                this.gain = 0;
                this.sensitivity = 0;
                this.name = new byte[0x10];
                this.link = 0;
                this.maxgain = 0;
                this.mingain = 0;
                this.phase = 0;
            }
        }

        /// <summary>
        /// ktype 0, pad 1..3, data 4..443, 444 bytes; this is ncp_1_menu without its 16-byte
        /// menu_name.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct pannel_key
        {
            public byte ktype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=440)]
            public byte[] data;
            public pannel_key(int flag)
            {
                this.ktype = 0;
                this.pad = new byte[3];
                this.data = new byte[440];
            }
        }

        /// <summary>
        /// scene 0, pad 1..3, channel_type 4, channel 5, step 6, max_gain 8, min_gain 10, 12 bytes
        /// in all. pannel_menu_gain carries the same channel and gain fields without scene and pad,
        /// and with channel before channel_type.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct pannel_key_gain
        {
            public byte scene;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public byte[] pad;
            public byte channel_type;
            public byte channel;
            public short step;
            public short max_gain;
            public short min_gain;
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
        }

        /// <summary>
        /// Has no StructLayout, so sequential layout applies: menu_name 0..15, menutype 16, pad
        /// 17..19, menuValue 20..459. menuValue has the same 440-byte size as
        /// union_pannelMenuValue.
        /// </summary>
        [Serializable]
        public struct pannel_menu
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] menu_name;
            public byte menutype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=440)]
            public byte[] menuValue;
            public pannel_menu(int flag)
            {
                this.menu_name = new byte[0x10];
                this.menutype = 0;
                this.pad = new byte[3];
                this.menuValue = new byte[440];
            }
        }

        /// <summary>
        /// channel 0, button_type 1, pad 2..3, key_up_name 4..11, key_down_name 12..19, 20 bytes in
        /// all.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct pannel_menu_button
        {
            public byte channel;
            public byte button_type;
            public short pad;
            public DataStructs_44DA.pannel_menu_button_name key_up_name;
            public DataStructs_44DA.pannel_menu_button_name key_down_name;
        }

        /// <summary>
        /// Ten 44-byte cmd_codes entries make 440 bytes, the full size of union_pannelMenuValue.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct pannel_menu_code
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.cmd_codes[] codes;
            public pannel_menu_code(int flag)
            {
                // The ten elements stay default, so each one's ipaddr and code arrays are null
                // until that element is built with cmd_codes(0).
                this.codes = new DataStructs_44DA.cmd_codes[10];
            }
        }

        /// <summary>
        /// inch 0, pad 1..3, outch_mask 4..11, key_up_name 12..19, key_down_name 20..27, 28 bytes
        /// in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct pannel_menu_mix
        {
            public byte inch;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public byte[] pad;
            /// <summary>
            /// Two 32-bit words give 64 mask bits for output channels.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public uint[] outch_mask;
            public DataStructs_44DA.pannel_menu_button_name key_up_name;
            public DataStructs_44DA.pannel_menu_button_name key_down_name;
            public pannel_menu_mix(int flag)
            {
                this.inch = 0;
                this.pad = new byte[3];
                this.outch_mask = new uint[2];
                // new pannel_menu_button_name() yields eight zero bytes; the explicit assignments
                // meet the rule that a struct constructor assigns every field.
                this.key_up_name = new DataStructs_44DA.pannel_menu_button_name();
                this.key_down_name = new DataStructs_44DA.pannel_menu_button_name();
            }
        }

        /// <summary>
        /// Sixteen separate byte fields rather than an array, so the record marshals as 16 inline
        /// bytes and needs no array allocation; SetValues and GetValues convert to and from a byte
        /// array.
        /// </summary>
        [Serializable]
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
            /// Copies and range-limits sixteen scene bytes into s1..s16 in order; values[0] goes to
            /// s1.
            /// </summary>
            public void SetValues(byte[] values)
            {
                // A null array or one shorter than 16 leaves every field unchanged, and bytes past
                // index 15 are ignored.
                if ((values != null) && (values.Length >= 0x10))
                {
                    // Values 0 through 16 are kept and anything above 16 becomes 0. For example,
                    // {3, 17, 16, 255, ...} sets s1 = 3, s2 = 0, s3 = 16 and s4 = 0.
                    this.s1 = (values[0] > 0x10) ? ((byte) 0) : values[0];
                    this.s2 = (values[1] > 0x10) ? ((byte) 0) : values[1];
                    this.s3 = (values[2] > 0x10) ? ((byte) 0) : values[2];
                    this.s4 = (values[3] > 0x10) ? ((byte) 0) : values[3];
                    this.s5 = (values[4] > 0x10) ? ((byte) 0) : values[4];
                    this.s6 = (values[5] > 0x10) ? ((byte) 0) : values[5];
                    this.s7 = (values[6] > 0x10) ? ((byte) 0) : values[6];
                    this.s8 = (values[7] > 0x10) ? ((byte) 0) : values[7];
                    this.s9 = (values[8] > 0x10) ? ((byte) 0) : values[8];
                    this.s10 = (values[9] > 0x10) ? ((byte) 0) : values[9];
                    this.s11 = (values[10] > 0x10) ? ((byte) 0) : values[10];
                    this.s12 = (values[11] > 0x10) ? ((byte) 0) : values[11];
                    this.s13 = (values[12] > 0x10) ? ((byte) 0) : values[12];
                    this.s14 = (values[13] > 0x10) ? ((byte) 0) : values[13];
                    this.s15 = (values[14] > 0x10) ? ((byte) 0) : values[14];
                    this.s16 = (values[15] > 0x10) ? ((byte) 0) : values[15];
                }
            }

            /// <summary>
            /// Returns a new 16-byte array in field order s1..s16, so the result can be passed
            /// straight back to SetValues.
            /// </summary>
            public byte[] GetValues()
            {
                // Because SetValues zeroes values above 16, the array read back after SetValues
                // can differ from the one passed in: an input of 17 comes back as 0.
                return new byte[] { 
                    this.s1, this.s2, this.s3, this.s4, this.s5, this.s6, this.s7, this.s8, this.s9, this.s10, this.s11, this.s12, this.s13, this.s14, this.s15, this.s16
                 };
            }
        }

        /// <summary>
        /// Eight separate byte fields, marshalled as 8 inline bytes. Unlike pannel_menu_scene,
        /// SetValues keeps every byte value from 0 to 255.
        /// </summary>
        [Serializable]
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
            /// Copies the first eight bytes into s1..s8 without range checks; bytes past index 7
            /// are ignored, and null or shorter input leaves the fields unchanged.
            /// </summary>
            public void SetValues(byte[] values)
            {
                if ((values != null) && (values.Length >= 8))
                {
                    this.s1 = values[0];
                    this.s2 = values[1];
                    this.s3 = values[2];
                    this.s4 = values[3];
                    this.s5 = values[4];
                    this.s6 = values[5];
                    this.s7 = values[6];
                    this.s8 = values[7];
                }
            }

            /// <summary>
            /// Returns a new 8-byte array in field order s1..s8, matching the input order of
            /// SetValues.
            /// </summary>
            public byte[] GetValues()
            {
                return new byte[] { this.s1, this.s2, this.s3, this.s4, this.s5, this.s6, this.s7, this.s8 };
            }
        }

        /// <summary>
        /// channel 0, channel_type 1, then step, max_gain and min_gain at 2, 4 and 6, 8 bytes in
        /// all.
        /// </summary>
        [Serializable]
        public struct pannel_menu_gain
        {
            public byte channel;
            public byte channel_type;
            public short step;
            public short max_gain;
            public short min_gain;
        }

        /// <summary>
        /// Six single bytes and a ushort pad, 8 bytes; no StructLayout is given, so sequential
        /// layout applies.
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

        /// <summary>
        /// 24 bytes: the 16-byte name followed by the 8-byte status record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct poe_device_report
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public DataStructs_44DA.poe_device_status poe_status;
        }

        /// <summary>
        /// name 0..15, length 16..19, data 20..147, 148 bytes in all; data always marshals 128
        /// bytes whatever length holds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct poe_device
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string device_name;
            public int length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x80)]
            public byte[] data;
            public poe_device(int flag)
            {
                this.length = 0;
                this.device_name = string.Empty;
                this.data = new byte[0x80];
            }
        }

        /// <summary>
        /// A single ushort inside a one-element array, 2 bytes; tag_aec_selector holds ten of them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct selector_mask
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=1)]
            public ushort[] mask;
            public selector_mask(int flag)
            {
                this.mask = new ushort[1];
            }
        }

        /// <summary>
        /// Four shorts, 8 bytes; tag_highlowshelf holds two, 16 bytes.
        /// </summary>
        public struct shelf_attr
        {
            public short bypass;
            public short gain;
            public short q;
            public short freq;
        }

        /// <summary>
        /// Six 16-bit fields, 12 bytes. bypass, ratio and the two times are unsigned, while both
        /// thresholds are signed and so can hold negative values.
        /// </summary>
        public struct tag_agc
        {
            public ushort bypass;
            public short threshold;
            public short tar_threshold;
            public ushort ratio;
            public ushort attacktime;
            public ushort releasetime;
        }

        /// <summary>
        /// Two ushorts, 4 bytes; tag_setup holds three of these in aec1, aec2 and ans.
        /// </summary>
        public struct tag_aec
        {
            public ushort bypass;
            public ushort mode;
            public tag_aec(int flag)
            {
                this.bypass = 0;
                this.mode = 0;
            }
        }

        /// <summary>
        /// input_num 0, output_num 2, then ten 2-byte masks at 4..23, 24 bytes in all. tag_setup
        /// uses this type for both aec_selector and ans_selector.
        /// </summary>
        public struct tag_aec_selector
        {
            public ushort input_num;
            public ushort output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.selector_mask[] input_mask;
            /// <summary>
            /// Each of the ten selector_mask entries gets its own one-element mask array, so no
            /// entry is marshalled with a null array.
            /// </summary>
            public tag_aec_selector(int flag)
            {
                this.input_num = 0;
                this.output_num = 0;
                this.input_mask = new DataStructs_44DA.selector_mask[10];
                for (int i = 0; i < this.input_mask.Length; i++)
                {
                    this.input_mask[i] = new DataStructs_44DA.selector_mask(0);
                }
            }
        }

        /// <summary>
        /// Five shorts at 0..9, then ten 8-byte chanels entries at 10..89, 90 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_automixer
        {
            public short bypass;
            public short master_mute;
            public short master_gain;
            public short response;
            public short slope;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.chanels[] chanels;
            public tag_automixer(int flag)
            {
                this.bypass = 0;
                this.master_mute = 0;
                this.master_gain = 0;
                this.response = 0;
                this.slope = 0;
                // The ten chanels entries are value types and start zeroed.
                this.chanels = new DataStructs_44DA.chanels[10];
            }
        }

        /// <summary>
        /// Three shorts, 6 bytes; the constructor only assigns zeros, which are also the default
        /// values.
        /// </summary>
        public struct tag_channel_copy
        {
            public short inputType;
            public short source_channel_index;
            public short dest_channel_index;
            public tag_channel_copy(int flag)
            {
                this.inputType = 0;
                this.source_channel_index = 0;
                this.dest_channel_index = 0;
            }
        }

        /// <summary>
        /// Seven shorts, 14 bytes; tag_limit has the same field names, types and order.
        /// </summary>
        public struct tag_compress
        {
            public short bypass;
            public short soft;
            public short gain;
            public short threshold;
            public short ratio;
            public short attack;
            public short release;
        }

        /// <summary>
        /// Two 10-byte tapspass records with highpass first, 20 bytes; the constructor gives both
        /// records all-zero fields.
        /// </summary>
        public struct tag_crossover
        {
            public DataStructs_44DA.tapspass highpass;
            public DataStructs_44DA.tapspass lowpass;
            public tag_crossover(int flag)
            {
                this.highpass = new DataStructs_44DA.tapspass();
                this.lowpass = new DataStructs_44DA.tapspass();
            }
        }

        /// <summary>
        /// Three shorts, 6 bytes; ms and us are separate fields, and nothing here converts between
        /// them.
        /// </summary>
        public struct tag_delay
        {
            public short bypass;
            public short ms;
            public short us;
        }

        /// <summary>
        /// bypassall 0, nsection 2, then eight 10-byte eq_attr entries at 4..83, 84 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_eq
        {
            public short bypassall;
            public short nsection;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public DataStructs_44DA.eq_attr[] eqAttr;
            public tag_eq(int flag)
            {
                this.bypassall = 0;
                // nsection starts at the full eight sections that eqAttr holds.
                this.nsection = 8;
                this.eqAttr = new DataStructs_44DA.eq_attr[8];
            }
        }

        /// <summary>
        /// Five shorts, 10 bytes: the tag_compress fields without soft and gain.
        /// </summary>
        public struct tag_expander
        {
            public short bypass;
            public short threshold;
            public short ratio;
            public short attack;
            public short release;
        }

        /// <summary>
        /// Six 16-bit fields at 0..11, then eight 6-byte flt_group entries at 12..59, 60 bytes in
        /// all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_feedback
        {
            public ushort bypass;
            public short panic_threshold;
            public short fb_threshold;
            public short bw;
            public ushort flt_depth;
            public short mode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public DataStructs_44DA.flt_group[] fltGroup;
            public tag_feedback(int flag)
            {
                this.bypass = 0;
                this.panic_threshold = 0;
                this.flt_depth = 0;
                this.mode = 0;
                this.bw = 0;
                this.fb_threshold = 0;
                // The eight flt_group entries are value types, so they start zeroed and need no
                // further setup.
                this.fltGroup = new DataStructs_44DA.flt_group[8];
            }
        }

        /// <summary>
        /// Two lists of five 32-bit words, 40 bytes; five words give 160 bit positions per list.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_group
        {
            /// <summary>
            /// Five 32-bit words per group list.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
            public uint[] input_group;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
            public uint[] output_group;
            public tag_group(int flag)
            {
                this.input_group = new uint[5];
                this.output_group = new uint[5];
            }
        }

        /// <summary>
        /// tag and pad at 0..3, then eight 36-byte modules at 4..291; no StructLayout is given, so
        /// sequential layout applies.
        /// </summary>
        public struct tag_gpio
        {
            public ushort tag;
            public ushort pad;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public DataStructs_44DA.tag_gpio_module[] gpio;
            public tag_gpio(int flag)
            {
                this.tag = 0;
                this.pad = 0;
                // The eight tag_gpio_module entries stay default, so their data arrays are null
                // until each is built with tag_gpio_module(0).
                this.gpio = new DataStructs_44DA.tag_gpio_module[8];
            }
        }

        /// <summary>
        /// Four control bytes, then the 32-byte data buffer at 4..35, 36 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_gpio_module
        {
            public byte dir;
            public byte onoff;
            public byte ctrl_type;
            public byte triger_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20)]
            public byte[] data;
            public tag_gpio_module(int flag)
            {
                this.dir = 0;
                this.onoff = 0;
                this.ctrl_type = 0;
                this.triger_type = 0;
                this.data = new byte[0x20];
            }
        }

        /// <summary>
        /// highshelf at 0..7 and lowshelf at 8..15; the constructor gives both all-zero fields.
        /// </summary>
        public struct tag_highlowshelf
        {
            public DataStructs_44DA.shelf_attr highshelf;
            public DataStructs_44DA.shelf_attr lowshelf;
            public tag_highlowshelf(int flag)
            {
                this.highshelf = new DataStructs_44DA.shelf_attr();
                this.lowshelf = new DataStructs_44DA.shelf_attr();
            }
        }

        /// <summary>
        /// input_num at 0..1, then ten 40-byte input_attr entries at 2..401.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_input
        {
            public short input_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.input_attr[] inputAttr;
            public tag_input(int flag)
            {
                this.input_num = 10;
                // The elements stay default rather than being built with input_attr(0), so each
                // name is null and maxgain and mingain are 0, not 1200 and -7200, until that
                // element is constructed.
                this.inputAttr = new DataStructs_44DA.input_attr[10];
            }
        }

        /// <summary>
        /// The same seven shorts as tag_compress, 14 bytes.
        /// </summary>
        public struct tag_limit
        {
            public short bypass;
            public short soft;
            public short gain;
            public short threshold;
            public short ratio;
            public short attack;
            public short release;
        }

        /// <summary>
        /// 250 shorts, 500 bytes: the first four arrays take 400 bytes and the last three take 100,
        /// which equals tag_meter_input plus tag_meter_output.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_meter
        {
            /// <summary>
            /// Holds the same arrays, sizes and order as tag_meter_input followed by
            /// tag_meter_output.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public short[] input_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public short[] expander_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
            public short[] incompress_meter;
            /// <summary>
            /// 160 entries, which is 10 channels times the 16 filters below... more exactly, it is
            /// ten times FEEDBACK_FILTERS_NUM (8) times two.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=160)]
            public short[] feedback_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
            public short[] automixer_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
            public short[] limit_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public short[] output_meter;
        }

        /// <summary>
        /// 10 + 10 + 20 + 160 = 200 shorts, 400 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_meter_input
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public short[] input_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public short[] expander_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
            public short[] incompress_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=160)]
            public short[] feedback_meter;
        }

        /// <summary>
        /// 20 + 20 + 10 = 50 shorts, 100 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_meter_output
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
            public short[] automixer_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
            public short[] limit_meter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public short[] output_meter;
        }

        /// <summary>
        /// input_num 0, output_num 2, ten 2-byte masks at 4..23, then ten 28-byte gain sets at
        /// 24..303, 304 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_mixer
        {
            public short input_num;
            public short output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.mixer_intput_mask[] input_mask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.mixer_input_gain[] input_gain;
            /// <summary>
            /// Both arrays are filled element by element, so each of the ten entries has its own
            /// mask and 14-slot gain array rather than a null array.
            /// </summary>
            public tag_mixer(int flag)
            {
                this.input_num = 0;
                this.output_num = 0;
                this.input_mask = new DataStructs_44DA.mixer_intput_mask[10];
                this.input_gain = new DataStructs_44DA.mixer_input_gain[10];
                for (int i = 0; i < this.input_mask.Length; i++)
                {
                    this.input_mask[i] = new DataStructs_44DA.mixer_intput_mask(0);
                }
                for (int j = 0; j < this.input_gain.Length; j++)
                {
                    this.input_gain[j] = new DataStructs_44DA.mixer_input_gain(0);
                }
            }
        }

        /// <summary>
        /// proc_type is stored ahead of one generic 84-byte common block, and nothing here splits
        /// common into named fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_module
        {
            public byte proc_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public byte[] pad;
            /// <summary>
            /// 0x54 is 84 bytes, so with proc_type and pad one tag_module is 88 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x54)]
            public byte[] common;
            public tag_module(int flag)
            {
                this.proc_type = 0;
                this.pad = new byte[3];
                this.common = new byte[0x54];
            }
        }

        /// <summary>
        /// Has no StructLayout, so sequential layout applies. Its 360-byte header has the same
        /// field sizes as tag_pannel's, and eight 460-byte ncp_1_menu entries follow at 360..4039.
        /// </summary>
        [Serializable]
        public struct tag_ncp_1_info
        {
            public ushort tag;
            public byte ptype;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] ipadddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] netmsk;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
            public byte[] mac;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] pad;
            /// <summary>
            /// ver is a raw 16-byte array here, while tag_pannel and tag_pannel_info marshal the
            /// same 16 bytes as a string.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] ver;
            public uint cpu_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public byte[] pad1;
            /// <summary>
            /// Header offsets from here on: cpu_id 56, pad1 60..71, target 72..75, state 76, pad2
            /// 77..359.
            /// </summary>
            public uint target;
            public byte state;
            /// <summary>
            /// 0x11b is 283 bytes; the field sizes here match tag_pannel and tag_pannel_info up to
            /// and including this one.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x11b)]
            public byte[] pad2;
            /// <summary>
            /// Eight menus, matching NCP_1_KEYS_NUM; tag_pannel_info has 32, matching
            /// MAX_SUPPORT_MENU.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public DataStructs_44DA.ncp_1_menu[] menu;
        }

        /// <summary>
        /// Offsets: tag 0, ptype 2, iptype 3, name 4..19, three addresses 20..31, mac 32..37, pad
        /// 38..39, ver 40..55, cpu_id 56, pad1 60..71, target 72, state 76, pad2 77..359, 360 bytes
        /// in all, the same total as devInfo.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_pannel
        {
            public ushort tag;
            public byte ptype;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] ipadddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] netmsk;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
            public byte[] mac;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string ver;
            public uint cpu_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public byte[] pad1;
            public uint target;
            public byte state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x11b)]
            public byte[] pad2;
        }

        /// <summary>
        /// The 360-byte tag_pannel header, followed by 32 pannel_menu entries of 460 bytes each at
        /// 360..15079.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_pannel_info
        {
            public ushort tag;
            public byte ptype;
            public byte iptype;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] ipadddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] netmsk;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
            public byte[] mac;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] pad;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string ver;
            public uint cpu_id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public byte[] pad1;
            public uint target;
            public byte state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x11b)]
            public byte[] pad2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20)]
            public DataStructs_44DA.pannel_menu[] menu;
        }

        /// <summary>
        /// role_name 0..15, pad 16, visibility 17, proc_num 18..19, proc_id 20..619, 620 bytes in
        /// all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_role
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string role_name;
            public byte pad;
            public byte visibility;
            public ushort proc_num;
            /// <summary>
            /// Holds up to 300 ids; proc_num gives how many of them are in use.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=300)]
            public ushort[] proc_id;
        }

        /// <summary>
        /// tag 0, active 2, onlines 3, eight 34-byte users at 4..275, then four 620-byte roles at
        /// 276..2755.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_role_group
        {
            public ushort tag;
            /// <summary>
            /// ByValArray is set on these two record arrays; SizeConst gives eight users and four
            /// roles, matching MAX_USERS_NUM and MAX_ROLES_NUM.
            /// </summary>
            public byte active;
            public byte onlines;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public DataStructs_44DA.tag_users[] users;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public DataStructs_44DA.tag_role[] roles;
        }

        /// <summary>
        /// No StructLayout is given, so sequential layout applies: magic 0, ninmds 2, noutmds 3,
        /// pad 4, pad1 6, crc 8, then input and the other records in declaration order. The nine
        /// module banks alone take 9 × 10 × 88 = 7920 bytes.
        /// </summary>
        public struct tag_setup
        {
            public ushort magic;
            public byte ninmds;
            public byte noutmds;
            public ushort pad;
            public ushort pad1;
            public uint crc;
            public DataStructs_44DA.tag_input input;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.tag_module[] in1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.tag_module[] in2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.tag_module[] in3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.tag_module[] in4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.tag_module[] in5;
            public DataStructs_44DA.tag_automixer automixer;
            public DataStructs_44DA.tag_aec_selector aec_selector;
            public DataStructs_44DA.tag_aec aec1;
            public DataStructs_44DA.tag_aec aec2;
            public DataStructs_44DA.tag_aec_selector ans_selector;
            public DataStructs_44DA.tag_aec ans;
            public DataStructs_44DA.tag_mixer mainmixer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.tag_module[] out1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.tag_module[] out2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.tag_module[] out3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.tag_module[] out4;
            public DataStructs_44DA.tag_output output;
            public DataStructs_44DA.tag_systemSetting systemSetting;
            public DataStructs_44DA.tag_group group;
            /// <summary>
            /// Every array and nested record is allocated to its declared SizeConst length, so the
            /// structure can be marshalled without a length mismatch.
            /// </summary>
            public tag_setup(int flag)
            {
                // Only magic gets a non-zero start value here; crc starts at 0.
                this.magic = 0xbcba;
                this.crc = 0;
                this.ninmds = 0;
                this.noutmds = 0;
                this.pad = 0;
                this.pad1 = 0;
                // tag_input(0) sets input_num to 10 and allocates ten input_attr entries;
                // tag_output(0) below does the same for outputs.
                this.input = new DataStructs_44DA.tag_input(0);
                // The module array elements stay default, so their pad and common arrays are null
                // until each element is built with tag_module(0).
                this.in1 = new DataStructs_44DA.tag_module[10];
                this.in2 = new DataStructs_44DA.tag_module[10];
                this.in3 = new DataStructs_44DA.tag_module[10];
                this.in4 = new DataStructs_44DA.tag_module[10];
                this.in5 = new DataStructs_44DA.tag_module[10];
                // automixer, mainmixer and both selectors are built with their own constructors,
                // so their inner arrays are allocated, and the selectors and mainmixer also get a
                // mask or gain array for each entry.
                this.automixer = new DataStructs_44DA.tag_automixer(0);
                this.aec_selector = new DataStructs_44DA.tag_aec_selector(0);
                this.aec1 = new DataStructs_44DA.tag_aec(0);
                this.aec2 = new DataStructs_44DA.tag_aec(0);
                this.ans_selector = new DataStructs_44DA.tag_aec_selector(0);
                this.ans = new DataStructs_44DA.tag_aec(0);
                this.mainmixer = new DataStructs_44DA.tag_mixer(0);
                // out1..out4 follow the same pattern as in1..in5: the arrays are allocated, but
                // their elements stay default.
                this.out1 = new DataStructs_44DA.tag_module[10];
                this.out2 = new DataStructs_44DA.tag_module[10];
                this.out3 = new DataStructs_44DA.tag_module[10];
                this.out4 = new DataStructs_44DA.tag_module[10];
                this.output = new DataStructs_44DA.tag_output(0);
                // systemSetting(0) starts mute at 1, and group(0) allocates both five-word lists.
                this.systemSetting = new DataStructs_44DA.tag_systemSetting(0);
                this.group = new DataStructs_44DA.tag_group(0);
            }
        }

        /// <summary>
        /// cpuid at 0..3, then three 4-byte addresses, 16 bytes in all; unlike devInfo and
        /// tag_pannel, this record carries no name or MAC.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_ip
        {
            public uint cpuid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] ipaddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public byte[] gateway;
            public tag_ip(int falg)
            {
                this.cpuid = 0;
                this.ipaddr = new byte[4];
                this.netmask = new byte[4];
                this.gateway = new byte[4];
            }
        }

        /// <summary>
        /// output_num at 0..1, then ten 32-byte output_attr entries at 2..321.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_output
        {
            public short output_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
            public DataStructs_44DA.output_attr[] outputAttr;
            public tag_output(int flag)
            {
                this.output_num = 10;
                // The elements stay default, so each name is null until that element is built with
                // output_attr(0).
                this.outputAttr = new DataStructs_44DA.output_attr[10];
            }
        }

        /// <summary>
        /// Three shorts, 6 bytes, with the same fields and order as tag_systemSetting.
        /// </summary>
        public struct tag_sysctl
        {
            public short gain;
            public short mute;
            public short time;
            public tag_sysctl(int flag)
            {
                this.gain = 0;
                this.mute = 0;
                this.time = 0;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_systemSetting
        {
            public short gain;
            public short mute;
            public short time;
            public tag_systemSetting(int flag)
            {
                this.gain = 0;
                // mute starts at 1, while tag_sysctl, which has the same three fields, starts all
                // of them at 0.
                this.mute = 1;
                this.time = 0;
            }
        }

        /// <summary>
        /// Four single bytes; devInfo holds two of these.
        /// </summary>
        public struct tag_uart
        {
            public byte baudRate;
            public byte dataBit;
            public byte stopBit;
            public byte checkBit;
        }

        /// <summary>
        /// username 0..15, passwd 16..31, role_id 32..33, 34 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tag_users
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string username;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x10)]
            public string passwd;
            public ushort role_id;
        }

        /// <summary>
        /// Five shorts, 10 bytes; tag_crossover holds two of these.
        /// </summary>
        public struct tapspass
        {
            public short bypass;
            public short type;
            public short taps;
            public short freq;
            public short gain;
        }

        /// <summary>
        /// All four views start at offset 0 and share one 440-byte block, so writing one view
        /// overwrites the others. The size matches the 440-byte menuValue, data and menu data
        /// arrays elsewhere in this file.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size=440)]
        public struct union_pannelMenuValue
        {
            /// <summary>
            /// The 8-byte gain view covers only bytes 0..7 of the block.
            /// </summary>
            [FieldOffset(0)]
            public DataStructs_44DA.pannel_menu_gain gain;
            /// <summary>
            /// The button view covers bytes 0..19.
            /// </summary>
            [FieldOffset(0)]
            public DataStructs_44DA.pannel_menu_button button;
            /// <summary>
            /// The scene view covers bytes 0..15, one byte for each of s1..s16.
            /// </summary>
            [FieldOffset(0)]
            public DataStructs_44DA.pannel_menu_scene scene;
            /// <summary>
            /// Ten cmd_codes entries; each holds eight header bytes plus a 32-byte code, so one
            /// entry is 40 bytes and the ten together are 400, which fits in the 440-byte union.
            /// </summary>
            [FieldOffset(0)]
            public DataStructs_44DA.pannel_menu_code code;
        }
    }
}
