/*
 * Declares the records exchanged with the DSP devices. Most are single-setting command frames
 * (route, polarity, mute, gain, delay, EQ, compressor, high/low-pass, preset, level). Each frame
 * starts with a device address byte and a command byte, and most end with a check-sum byte. There
 * is also a whole-device 2x2 state image built from nested equalizer, compressor and filter
 * records. Fixed-length arrays carry MarshalAs ByValArray sizes so the marshaler lays them out
 * inline, and the int-argument constructors allocate those arrays at their declared lengths. The
 * event-argument classes at the end carry values to event subscribers.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Markup;

namespace DSP.Protocol
{
  /// <summary>
  /// Holds the record types only as nested structs and has no members of its own, so callers name
  /// them as DataStructs_Redx.channel_route_t and so on.
  /// </summary>
  public class DataStructs_Redx
  {
    #region struct of all NMC devices
    /// <summary>
    /// 通道路由数据结构
    /// </summary>
    public struct channel_route_t
    {
      /// <summary>
      /// The int argument is never read; calling this overload instead of default(channel_route_t)
      /// is what allocates register_data, which a default struct would leave null, and sets
      /// device_address to 0x01.
      /// </summary>
      public channel_route_t(int flag) 
      {
        device_address = 0x01;
        command = 0x00;
        node = 0x00;
        route = 0x00;
        register_data = new byte[4];
        check_sum = 0x00;
      }
      public byte device_address;    //设备地址
      public byte command;           //命令
      public byte node;              //节点
      public byte route;             //路由
      
      /// <summary>
      /// Four raw register bytes placed after the routing fields in declaration order; the array
      /// must stay four long to match SizeConst.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data;

      public byte check_sum;        //校验和

    }

    /// <summary>
    /// 极性数据结构
    /// </summary>
    public struct channel_invert_t
    {
      /// <summary>
      /// Same frame shape as channel_route_t, but with direction and channel bytes and the polarity
      /// carried as a four-byte int alongside the four raw register bytes.
      /// </summary>
      public channel_invert_t(int flag) 
      {
        device_address = 0x01;
        command = 0x00;
        direction = 0x00;
        channel = 0x00;
        invert = 0x00;
        register_data = new byte[4];
        check_sum = 0x00;
      }
      public byte device_address;     //设备地址
      public byte command;            //命令
      public byte direction;          //方向
      public byte channel;            //通道
      public int invert;              //极性
      
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data;

      public byte check_sum;          //校验和

    }

    /// <summary>
    /// 静音数据结构
    /// </summary>
    public struct channel_mute_t
    {
      /// <summary>
      /// Same layout as channel_invert_t with mute in place of invert; the constructor sets address
      /// 0x01, zeroes the other values and allocates the four register bytes.
      /// </summary>
      public channel_mute_t(int flag)
      {
        device_address = 0x01;
        command = 0x00;
        direction = 0x00;
        channel = 0x00;
        mute = 0x00;
        register_data = new byte[4];
        check_sum = 0x00;
      }
      public byte device_address; //设备地址
      public byte command;        //命令
      public byte direction;      //方向
      public byte channel;        //通道
      public int mute;            //静音
      
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data;

      public byte check_sum;      //校验和
    }

    /// <summary>
    /// 增益数据结构
    /// </summary>
    public struct channel_gain_t
    {
      /// <summary>
      /// Here gain is a float, whereas gain_t further down carries gain as a single byte with no
      /// register bytes and no check sum.
      /// </summary>
      public channel_gain_t(int flag)
      {
        device_address = 0x01;
        command = 0x00;
        direction = 0x00;
        channel = 0x00;
        gain = 0x00;
        register_data = new byte[4];
        check_sum = 0x00;
      }
      public byte device_address;     //设备地址
      public byte command;            //命令
      public byte direction;          //方向
      public byte channel;            //通道
      public float gain;              //增益
      
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data;

      public byte check_sum;          //校验和

    }

    /// <summary>
    /// 预设数据结构
    /// </summary>
    public struct preset_t
    {
      /// <summary>
      /// Carries only address, command and check sum, three byte fields with no payload and no
      /// arrays to allocate.
      /// </summary>
      public preset_t(int flag)
      {
        device_address = 0x01;
        command = 0x00;
        check_sum = 0x00;
      }
      public byte device_address;
      public byte command;

      public byte check_sum;
    }

    /// <summary>
    /// 延迟数据结构
    /// </summary>
    public struct channel_delay_t
    {
      /// <summary>
      /// Here delay is a float like gain in channel_gain_t; the constructor allocates register_data
      /// at four bytes to match its SizeConst.
      /// </summary>
      public channel_delay_t(int flag)
      {
        device_address = 0x01;
        command = 0x00;
        direction = 0x00;
        channel = 0x00;
        delay = 0x00;
        register_data = new byte[4];
        check_sum = 0x00;
      }
      public byte device_address;     //设备地址
      public byte command;            //命令
      public byte direction;          //方向
      public byte channel;            //通道
      public float delay;             //延迟时间

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data;

      public byte check_sum;      //校验和

    }

    /// <summary>
    /// EQ数据结构
    /// </summary>
    public struct channel_eq_t
    {
      /// <summary>
      /// One band of one channel: gain, frequency and Q as floats plus an int bypass, followed by
      /// five separate four-byte register buffers, 20 register bytes in all, each allocated here at
      /// its declared length.
      /// </summary>
      public channel_eq_t(int flag)
      {
        device_address = 0x01;
        command = 0x00;
        channel = 0x00;
        band = 0x00;
        gain = 0x00;
        freq = 0x00;
        Q = 0x00;
        bypass = 0x00;
        register_data0 = new byte[4];
        register_data1 = new byte[4];
        register_data2 = new byte[4];
        register_data3 = new byte[4];
        register_data4 = new byte[4];
        check_sum = 0x00;
      }
      public byte device_address;     //设备地址
      public byte command;            //命令
      public byte channel;   //通道
      public byte band;        //一个通道5个bank参数
      public float gain;     //增益
      public float freq;     //频率  
      public float Q;        //品质因数 
      public int bypass;     //频响 

      /// <summary>
      /// Each of the five buffers has its own SizeConst, so resizing one changes the offset of
      /// every later buffer and of check_sum.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data0;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data1;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data2;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data3;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_data4;

      public byte check_sum;          //校验和
    }


    /// <summary>
    /// 压缩器数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct compressor_t
    {
      /// <summary>
      /// Four floats with no address or check sum; this is the per-output compressor entry stored
      /// in device_data_2x2_t.out_compressor, and its fourth value is release where
      /// channel_compressor_t has hold and decay.
      /// </summary>
      public float threshold;
      public float ratio;
      public float attack;
      public float release;
    };

    /// <summary>
    /// 压缩器数据结构
    /// </summary>
    public struct channel_compressor_t
    {
      /// <summary>
      /// Allocates all four register buffers; register_data must be exactly 196 bytes to match its
      /// SizeConst.
      /// </summary>
      public channel_compressor_t(int flag)
      {
        device_address = 0x01;
        command = 0x00;
        direction = 0x00;
        channel = 0x00;

        threshold = 0x00;
        ratio = 0x00;
        attack = 0x00;
        hold = 0x00;
        decay = 0x00;
        
        register_data = new byte[6*8*4+4];
        register_RMS_data = new byte[4];
        register_hold_data = new byte[4];
        register_decay_data = new byte[4];
        check_sum = 0x00;

      }
      public byte device_address;
      public byte command;
      public byte direction;
      public byte channel;

      /// <summary>
      /// Five floats in declaration order (threshold, ratio, attack, hold, decay) come before the
      /// register block, so reordering them changes where each value sits in the marshaled frame.
      /// </summary>
      public float threshold;//阀值
      public float ratio;//压缩比值
      public float attack;//失真时间
      public float hold;//预留
      public float decay;//最大时长

      /// <summary>
      /// 6*8*4+4 = 196 bytes, and the constructor allocates the same length, so a value built here
      /// fills the declared size.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst =6*8*4+4)]
      public byte[] register_data;

      /// <summary>
      /// RMS, hold and decay each get a separate four-byte buffer after the 196-byte block, and the
      /// constructor allocates all three at four bytes.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_RMS_data;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_hold_data;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] register_decay_data;

      public byte check_sum;
    }


    /// <summary>
    /// 高低通数据结构
    /// </summary>
    public struct channel_hlpf_t
    {
      /// <summary>
      /// Allocates 26 filter register buffers at four bytes each. Filters 0 and 1 have three
      /// (d0–d2) and filters 2 to 5 have five (d0–d4), so 2*3 + 4*5 = 26 buffers and 104 register
      /// bytes.
      /// </summary>
      public channel_hlpf_t(int flag)
      {

        device_address=0x01;
        command=0x00;
        direction=0x00;
        channel=0x00;
        freq=0x00;
        Q=0x00;
        bypass=0x00;
        type=0x00;
        hlpf_type=0x00;
        filter0_reg_d0=new byte[4];
        filter0_reg_d1=new byte[4];
        filter0_reg_d2=new byte[4];
        filter1_reg_d0=new byte[4];
        filter1_reg_d1=new byte[4];
        filter1_reg_d2=new byte[4];
        filter2_reg_d0=new byte[4];
        filter2_reg_d1=new byte[4];
        filter2_reg_d2=new byte[4];
        filter2_reg_d3=new byte[4];
        filter2_reg_d4=new byte[4];
        filter3_reg_d0=new byte[4];
        filter3_reg_d1=new byte[4];
        filter3_reg_d2=new byte[4];
        filter3_reg_d3=new byte[4];
        filter3_reg_d4=new byte[4];
        filter4_reg_d0=new byte[4];
        filter4_reg_d1=new byte[4];
        filter4_reg_d2=new byte[4];
        filter4_reg_d3=new byte[4];
        filter4_reg_d4=new byte[4];
        filter5_reg_d0=new byte[4];
        filter5_reg_d1=new byte[4];
        filter5_reg_d2=new byte[4];
        filter5_reg_d3=new byte[4];
        filter5_reg_d4=new byte[4];

        



        check_sum=0x00;

      }
      public byte device_address;//设备地址
      public byte command;//命令 
      public byte direction;//方向 
      public byte channel;//通道 
      public float freq;//频率  
      public float Q;//品质因数 
      public byte bypass;//是否被忽略 
      public byte type;//类型 
      /// <summary>
      /// Signed Int16 here, whereas hlpf_t declares its field of the same name as UInt16.
      /// </summary>
      public Int16 hlpf_type;//组合
      
      /// <summary>
      /// Filter 0 has only three register words; adding or removing any buffer changes the
      /// marshaled frame length and the offset of everything after it, including check_sum.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]   
      public byte[] filter0_reg_d0;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter0_reg_d1;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter0_reg_d2;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter1_reg_d0;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter1_reg_d1;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter1_reg_d2;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter2_reg_d0;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter2_reg_d1;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter2_reg_d2;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter2_reg_d3;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter2_reg_d4;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter3_reg_d0;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter3_reg_d1;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter3_reg_d2;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter3_reg_d3;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter3_reg_d4;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter4_reg_d0;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter4_reg_d1;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter4_reg_d2;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter4_reg_d3;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter4_reg_d4;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter5_reg_d0;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter5_reg_d1;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter5_reg_d2;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter5_reg_d3;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
      public byte[] filter5_reg_d4;


      public byte check_sum;//校验位
    }

    /// <summary>
    /// 命令数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct device_data_operate_t
    {
      /// <summary>
      /// Same three fields as preset_t but with explicit sequential layout; a bare command frame
      /// with no payload.
      /// </summary>
      public byte device_address;
      public byte command;

      public byte check_sum;
    };

    /// <summary>
    /// 增益数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct gain_t
    {
      /// <summary>
      /// Five bytes and no check_sum field; gainValue is one byte rather than the float used in
      /// channel_gain_t.
      /// </summary>
      public byte device_address;
      public byte command;
      public byte direction;
      public byte channel;
      public byte gainValue;
    };

    /// <summary>
    /// 电平表路由2x2数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct level_detect_route2x2_t
    {
      /// <summary>
      /// One level byte per input and output of a two-in, two-out unit, between the command byte
      /// and check_sum.
      /// </summary>
      public byte device_address;
      public byte command;
      public byte Input_A_Gain;
      public byte Input_B_Gain;
      public byte Output_A_Gain;
      public byte Output_B_Gain;
      public byte check_sum;
    };

    /// <summary>
    /// 电平表路由2x4数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct level_detect_route2x4_t
    {
      /// <summary>
      /// Extends the 2x2 level record with outputs C and D, so the payload between command and
      /// check_sum grows from four bytes to six.
      /// </summary>
      public byte device_address;
      public byte command;
      public byte Input_A_Gain;
      public byte Input_B_Gain;
      public byte Output_A_Gain;
      public byte Output_B_Gain;
      public byte Output_C_Gain;
      public byte Output_D_Gain;
      public byte check_sum;
    };

    /// <summary>

    /// 2X2设备数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct device_data_2x2_t
    {
      /// <summary>
      /// Builds a default image for two inputs and two outputs. It sets address 0x01, device_type
      /// 0xF2 and version 0x10, sets polarity and mute to 1 on every channel, and leaves gains and
      /// delays at 0. It also creates the nested EQ, compressor and filter records for each
      /// channel.
      /// </summary>
      public device_data_2x2_t(int flag)
      {
        device_address = 0x01;
        command = 0x00;
        device_type = 0Xf2;
        version = 0x10;
        // route is four bytes to match its SizeConst; every per-channel array below is length 2 to
        // match SizeConst = 2.
        route = new byte[4];
        // Polarity uses sbyte while mute uses byte; both start at 1 for each channel.
        in_invert = new sbyte[] { 1, 1 };
        in_mute = new byte[] { 1, 1 };
        in_gain = new float[2];
        in_delay = new float[2];
        // new equalizer_in_item[2] only creates default structs whose item arrays are null, so the
        // loop below replaces each one via the int constructor to give the nested arrays their
        // declared lengths.
        in_eq = new equalizer_in_item[2];

        out_invert = new sbyte[] { 1, 1 };
        out_mute = new byte[] { 1, 1 };
        out_gain = new float[2];
        out_delay = new float[2];
        out_eq = new equalizer_out_item[2];
        out_compressor = new compressor_t[2];
        out_hlpf = new hlpf_out_item[2];
        // Runs for channels 0 and 1. Each input gets 5 EQ bands, and each output gets 10 EQ bands,
        // a zeroed compressor and 2 high/low-pass stages.
        for (int channelNum=0;channelNum<2;channelNum++)
        {
          in_eq[channelNum]=new equalizer_in_item(flag);
          out_eq[channelNum]=new equalizer_out_item(flag);
          // compressor_t holds only floats, so new compressor_t() is all zeros and needs no array
          // allocation.
          this.out_compressor[channelNum] = new compressor_t();
          this.out_hlpf[channelNum] = new hlpf_out_item(flag);
        }
       }
        
      public byte device_address;   //设备地址 
      public byte command;          //命令 
      public byte device_type;      //设备类型
      public byte version;          //软件版本
      
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] 
      public byte[] route;          //路径

      /* 输入通道*/
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public sbyte[] in_invert;         //极性

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public byte[] in_mute;            //静音

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public float[] in_gain;           //增益

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public float[] in_delay;          //延迟

      /// <summary>
      /// Nested struct arrays are marshaled inline, so two inputs of 5 bands plus two outputs of 10
      /// bands put 30 equalizer_t entries in the image.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public equalizer_in_item[] in_eq; //均衡器
      /* 输入通道*/


      /* 输出通道*/
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public sbyte[] out_invert;        //极性

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public byte[] out_mute;           //静音

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public float[] out_gain;          //增益

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public float[] out_delay;         //延迟

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public equalizer_out_item[] out_eq;//均衡器

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public compressor_t[] out_compressor;//压缩器

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public hlpf_out_item[] out_hlpf;//分频器
      /* 输出通道*/

    };

    /// <summary>
    /// 输出均衡器数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct equalizer_out_item
    {
      /// <summary>
      /// Ten bands per output channel; the int argument is never read and only selects this
      /// constructor so that item is allocated.
      /// </summary>
      public equalizer_out_item(int flag)
      {
        item = new equalizer_t[10];
      }

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
      public equalizer_t[] item;
    };

    /// <summary>
    /// 输入均衡器数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct equalizer_in_item
    {
      /// <summary>
      /// Five bands per input channel, half the output count.
      /// </summary>
      public equalizer_in_item(int flag)
      {
        item = new equalizer_t[5];
      }
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
      public equalizer_t[] item;
    };

    /// <summary>
    /// 均衡器数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct equalizer_t
    {
      /// <summary>
      /// A band record without address or check sum; bypass is a byte here but an int in
      /// channel_eq_t.
      /// </summary>
      public float gain;
      public float freq;
      public float Q;
      public byte bypass;
    };

    /// <summary>
    /// 高低通滤波器数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct hlpf_t
    {
      /// <summary>
      /// One filter stage; hlpf_out_item holds two of these per output channel.
      /// </summary>
      public float freq;
      public byte bypass;
      public byte type;
      public UInt16 hlpf_type;
    };

    /// <summary>
    /// 输出高低通滤器数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct hlpf_out_item
    {
      /// <summary>
      /// Allocates the two filter stages; default(hlpf_out_item) would leave item null.
      /// </summary>
      public hlpf_out_item(int flag)
      {
        item = new hlpf_t[2];
      }
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
      public hlpf_t[] item;
    };

    #endregion


  }
  /// <summary>
  /// An auto-property container for subscribers holding a device name, a data type, an index and a
  /// raw pointer; nothing in this class allocates or frees the memory behind intPtr.
  /// </summary>
  public class NMCEQEventArgs : EventArgs
  {
    public String deviceNam
    {
      get;
      set;
    }
    public NMCDataType type
    {
      get;
      set;
    }
    public int index
    {
      get;
      set;
    }
    public IntPtr intPtr
    {
      get;
      set;
    }
  }

  /// <summary>
  /// An auto-property container that passes a device's IP address, version string, alias, switch
  /// status and a CommonOperate reference to listeners.
  /// </summary>
  public class AESDeviceListEventArgs : EventArgs
  {
    public System.Net.IPAddress Ipaddress
    {
      get;
      set;
    }
    public string Version
    {
      get;
      set;
    }
    public string Alias
    {
      get;
      set;
    }
    public CommonOperate CommonOperate
    {
      get;
      set;
    }
    public bool SwitchStatus
    {
      get;
      set;
    }

  }
  /// <summary>
  /// 回调类型数据
  /// </summary>
  public class CallbackEventArgs : EventArgs
  {
    /// <summary>
    /// 类别
    /// </summary>
    public byte Category;
    /// <summary>
    /// 命令结构体内的命令类型
    /// </summary>
    public byte Cmd
    {
      get;
      set;
    }
    /// <summary>
    /// 命令和校验和之间的数据byte[]
    /// </summary>
    public byte[] MsgVec
    {
      // An auto-property that stores the array reference it is given, so a handler that changes
      // these bytes changes the same array the raiser passed in.
      get;
      set;
    }
  }
}
