using System.Runtime.InteropServices;

namespace DSP.Protocol
{
    #region 所有协议

    /// <summary>
    /// Values are one byte on the wire, read at frame offset 8. Several REQ/RES pairs share a
    /// single value, 0xd0 to 0xd4, so the name seen when casting a value to this enum or printing
    /// it is not defined by value alone, and a switch cannot list both members of such a pair.
    /// </summary>
    public enum MsgType : byte
    {
        MSG_GET_DEVINFO = 0x01,		//获得设备信息 
        MSG_GET_DEVINFO_RES,		//获得设备信息返回
        MSG_SET_DEVINFO,			//设置设备信息
        MSG_SET_DEVINFO_RES,		//设置设备信息返回
        MSG_GET_GPIO,				//获得IO信息
        MSG_GET_GPIO_RES,			//获得IO返回数据
        MSG_SET_GPIO,				//设置IO
        MSG_SET_GPIO_RES,			//设置IO返回值

        /// <summary>
        /// Members with no explicit value count up from the last one given. Here that is 0x11
        /// through 0x18.
        /// </summary>
        MSG_GET_DEVPARAM = 0x11,	//获得设备参数
        MSG_GET_DEVPARAM_RES,		//获得设备参数返回
        MSG_LOADSENCE,				//加载场景
        MSG_LOADSENCE_RES,		    //返回加载场景
        MSG_SAVESENCE,				//保存场景
        MSG_SAVESENCE_RES,			//返回保存场景
        MSG_UPLOADSENCE,			//上传场景
        MSG_UPLOADSENCE_RES,		//返回上传场景
 

        /// <summary>
        /// Explicit values are not in order. Any new member without a value continues from the
        /// member just above it, so it should be given one explicitly.
        /// </summary>
        MSG_DISCONNECT = 0xa0,      //断开连线
        MSG_SET_DEVPARAM = 33,	//设置设备参数
        MSG_DEV_UPGRATE_REQ = 58,   //设备软件升级
        MSG_DEV_UPGRATE_RES = 59,   //设备软件升级返回

        /// <summary>
        /// Used by UDPSingle to send pulses at once without the queue and to route them to a
        /// separate list.
        /// </summary>
        MSG_PULS = 0x55,		//脉冲报文。
        MSG_START_LEVEL = 0xAA,  //电平表初始化连接

        MSG_CHANNEL_COPY_REQ = 0x50,   //通道复制
        MSG_CHANNEL_COPY_RES,          //通道复制响应

        MSG_DEV_AUTHOR_REQ = 0x60,       //设备账户权限设置
        MSG_DEV_AUTHOR_RES,

        MSG_DEV_REBOOT_REQ = 0x62,       //设备重启请求
        MSG_DEV_REBOOT_RES ,             //设备重启响应

        //auth
        MSG_DEV_GET_USER_REQ = 0x066,     //设备验证用户请求
        MSG_DEV_GET_USER_RES ,            //设备验证用户响应

        //auth set
        MSG_DEV_SET_USER_REQ = 0x68,      //设备设置用户请求
        MSG_DEV_SET_USER_RES ,            //设备设置用户响应

        //set group
        MSG_DEV_SET_GROUP_REQ = 0x6a,      //设备设置群组请求
        MSG_DEV_SET_GROUP_RES ,            //设备设置群组响应
        
        //quick set ip
        MSG_QUICK_SET_IP_REQ = 0x6c,      //设备快速设置IP
        MSG_QUICK_SET_IP_RES ,            //设备快速设置IP响应


        /// <summary>
        /// Listed RES before REQ. The values are what matter, and order in the file does not affect
        /// them.
        /// </summary>
        MSG_DANTE_RES = 0x6F,               //dante参数设置返回
        MSG_DANTE_REQ = 0x6E,              //dante参数设置请求(0x6E)

        MSG_NCP_PANNEL_REQ=0x70,//NCP面板请求
        MSG_NCP_PANNEL_RES=0x71,


        MSG_CTR_CAM_REQ=0x86,//控制摄像头请求命令
        MSG_CTR_CAM_RES = 0x87,//控制摄像头响应命令
        MSG_GET_CAM_CONFIG_REQ = 0x88,//获取摄像头状态请求命令
        MSG_GET_CAM_CONFIG_RES = 0x89,//获取摄像头状态响应命令
        MSG_SAVE_CAM_CONFIG_REQ = 0x8A,//存储摄像头状态请求命令
        MSG_SAVE_CAM_CONFIG_RES = 0x8B,//存储摄像头状态响应命令
        MSG_SEND_CAM_CMD_REQ = 0x8C,//发送摄像头指令请求命令
        MSG_SEND_CAM_CMD_RES = 0x8D,//发送摄像头指令响应命令

        //登录用的协议
        MSG_LOGIN = 0xa2,  //登录请求
        MSG_LOGIN_RES = 0Xa3, //登录响应

        MSG_USER_CONFIG_REQ = 0X90,  //用户配置请求
        MSG_USER_CONFIG_RES = 0X91,	//用户配置响应

        //23.2.4.1 强制解锁请求（146）+ 23.2.4.1 强制解锁响应（147）
        MSG_DEV_LOCK_REQ = 0x92, //强制解锁请求
        MSG_DEV_LOCK_RES = 0X93,	//强制解锁响应

        //23.2.4.1 一键恢复出厂设置请求（148）+ 23.2.4.1 一键恢复出厂设置响应（149
        MSG_DEV_DEFAULT_REQ = 0X094, //一键恢复出厂设置请求
        MSG_DEV_DEFAULT_RES = 0X095 , //一键恢复出厂设置响应

        //一键设置协议
        MSG_MIXER_QUICK_SET_REQ = 0x96,	//一键设置请求
        MSG_MIXER_QUICK_SET_RES = 0x97,  //一键设置响应

        //角色协议
        MSG_ROLE_REVERSAL_REQ = 0x98,//角色反转相关请求  0x98 开始
        MSG_ROLE_REVERSAL_RES = 0x99,//角色反转相关响应

        //多场景加载请求
        MSG_ALL_SCENE_LOAD_REQ = 0xB6,	//多场景加载请求
        MSG_ALL_SCENE_LOAD_RES = 0xB7,	//多场景加载响应
        //多设备配置请求
        MSG_ALL_DEV__CONFIG_REQ = 0xB8,	//多设备配置请求
        MSG_ALL_DEV__CONFIG_RES = 0xB9,	//多设备配置响应
        MSG_DSP_USAGE_REQ = 0xBA,	//获取DSP占用率请求
        MSG_DSP_USAGE_RES = 0xBB,	//获取DSP占用率响应

        // 日志
        MSG_LOG_REQ = 0xd0,
        /// <summary>
        /// Same value as MSG_LOG_REQ, so request and reply cannot be told apart by type alone.
        /// </summary>
        MSG_LOG_RES = 0xd0,

        //dante新增
        MSG_DANTESETTING_REQ = 0xd1,//dante参数获取请求
        MSG_DANTESETTING_RES = 0xd1,//dante参数获取请求
        MSG_DANTESETREDUNDANCY_REQ = 0xd2,//dante参数设置
        MSG_DANTESETREDUNDANCY_RES = 0xd2,//dante参数设置
        MSG_DANTESYSTEMSETTING_REQ = 0xd3,//danteGPIO和场景配置请求
        MSG_DANTESYSTEMSETTING_RES = 0xd3,//dante GPIO和场景配置返回

        //日志级别配置
        MSG_DEP_LOG_LEVEL_REQ = 0xd4,//日志级别请求
        MSG_DEP_LOG_LEVEL_RES = 0xd4,//日志级别返回

    }

    #endregion

    #region 所有二级协议头
    /* 
     * IO相关 
     */
    #region IO

    public enum egpio_input_type
    {
        GPIO_INPUT_SCENE = 0,           //场景
        GPIO_INPUT_MIXER = 1,           //电平
        GPIO_INPUT_GAIN = 2,            //增益
        GPIO_INPUT_MUTE = 3,            //禁音
        GPIO_INPUT_CMD = 4,             //UDP命令
        GPIO_INPUT_ADC = 5,             //电平值
    }

    public enum egpio_output_type
    {
        GPIO_OUTPUT_SCENE = 0,          //场景
        GPIO_OUTPUT_LEVEL = 1,          //电平
        GPIO_OUTPUT_MUTE = 2,           //禁音
    }

    #endregion

    #endregion






    #region 公共枚举
    /// <summary>
    /// 设置/获取的结果，Dante设置类返回的子类型
    /// </summary>
    public enum OperateResult
    {
        mSUCCESS,
        mTIMEOUT,
        mFAILED
    }
    public enum LogSubType :int
    {
        LOG_GET = 0x00,//获取日志
        LOG_SET = 0x01,//配置日志 包含了删除日志
        LOG_DATA = 0x02//日志包括了删除日志名称列表
    }

    #endregion
    #region dante
    /// <summary>
    /// 模式 switch1主备2冗余3reboot switch 4reboot Redundance
    /// </summary>
    public enum DanteNetworkMode
    {
        /// <summary>
        /// Starts at 1, so 0 is not a defined mode. The later members are 2, 3 and 4.
        /// </summary>
        SWITCH = 1,
        REDUNDANCE,
        SWITCHAFTERREBOOT,
        REDUNDANCEAFTERREBOOT
    }
    public enum DanteNetworkType
    {
        LINKLOCAL_ONLY,
        LINKLOCAL_DHCP,
        DHCP_ONLY,
        STATIC,
    }
    public enum DanteAddressTypeEnum : byte
    {
        Auto,
        Manual
    }
    /// <summary>
    /// 冗余值 0表示冗余模式 1表示交换模式 从0开始
    /// </summary>
    public enum DanteRedundancyEnum : byte
    {
        RedundancyMode,
        ExchangeMode
    }
    public enum DanteChannelStatus
    {
        DANTE_RXSTATUS_NONE,
        DANTE_RXSTATUS_UNRESOLVED,
        DANTE_RXSTATUS_RESOLVED,
        DANTE_RXSTATUS_RESOLVE_FAIL,
        DANTE_RXSTATUS_SUBSCRIBE_SELF,

        /// <summary>
        /// The gaps at 5 to 6 and 11 to 13 are not defined. Members after an explicit value count
        /// up from it, so MANUAL 14 runs through DANTE_ROOTING_WAITTING 35.
        /// </summary>
        DANTE_RXSTATUS_IDLE = 7,
        DANTE_RXSTATUS_IN_PROGRESS,
        DANTE_RXSTATUS_DYNAMIC,
        DANTE_RXSTATUS_STATIC,

        DANTE_RXSTATUS_MANUAL = 14,
        DANTE_RXSTATUS_NO_CONNECTION,
        DANTE_RXSTATUS_CHANNEL_FORMAT,
        DANTE_RXSTATUS_BUNDLE_FORMAT,
        DANTE_RXSTATUS_NO_RX,
        DANTE_RXSTATUS_RX_FAIL,
        DANTE_RXSTATUS_NO_TX,
        DANTE_RXSTATUS_TX_FAIL,
        DANTE_RXSTATUS_QOS_FAIL_RX,
        DANTE_RXSTATUS_QOS_FAIL_TX,
        DANTE_RXSTATUS_TX_REJECTED_ADDR,
        DANTE_RXSTATUS_INVALID_MSG,
        DANTE_RXSTATUS_CHANNEL_LATENCY,
        DANTE_RXSTATUS_CLOCK_DOMAIN,
        DANTE_RXSTATUS_UNSUPPORTED,
        DANTE_RXSTATUS_RX_LINK_DOWN,
        DANTE_RXSTATUS_TX_LINK_DOWN,
        DANTE_RXSTATUS_DYNAMIC_PROTOCOL,
        DANTE_RXSTATUS_INVALID_CHANNEL,
        DANTE_RXSTATUS_TX_SCHEDULER_FAILURE,
        DANTE_RXSTATUS_SUBSCRIBE_SELF_POLICY,
        DANTE_ROOTING_WAITTING,

        DANTE_RXSTATUS_TEMPLATE_MISMATCH_DEVICE = 64,
        DANTE_RXSTATUS_TEMPLATE_MISMATCH_FORMAT,
        DANTE_RXSTATUS_TEMPLATE_MISSING_CHANNEL,
        DANTE_RXSTATUS_TEMPLATE_MISMATCH_CONFIG,
        DANTE_RXSTATUS_TEMPLATE_FULL,
        
        /// <summary>
        /// 0xFF is also the top of one byte, so this value fits in a byte even though the enum is
        /// int-based.
        /// </summary>
        DANTE_RXSTATUS_SYSTEM_FAIL = 0xFF,
    }
    #endregion
    #region 设置用户信息
    public enum UserInfoSubType
    {
        USER_ADD_REQ, //添加用户请求
        USER_ADD_RES, //添加用户响应

        USER_REMOVE_REQ, //移除用户请求
        USER_REMOVE_RES, //移除用户响应

        USER_MODIFY_REQ, //修改用户请求
        USER_MODIFY_RES, //修改用户响应
    }
    #endregion

    #region 多场景配置

    public enum DEV_CONFIG_SubType
    {
        GBK_SCENE_REQ = 0x02,
        GBK_SCENE_RES = 0x03,
    }

    #endregion

    #region 角色
    public enum SubType
    {
        /// <summary>
        /// From 0x4 on, values count up by one, so ROLE_REFRESH_PARAM_RES is 0xD.
        /// </summary>
        ROLE_REVERSE_REQ = 0x0,                //角色反转请求
        ROLE_REVERSE_RES = 0x1,                //角色反转响应

        ROLE_HEARTBEAT_REQ = 0x2,              //角色心跳请求
        ROLE_HEARTBEAT_RES = 0x3,              //角色心跳响应

        ROLE_SYN_HANDSHAKE_REQ,              //角色同步信息请求
        ROLE_SYN_HANDSHAKE_RES,              //角色同步信息响应

        ROLE_SET_SUB_REQ,                    //设置从设备请求（主设备sender）
        ROLE_SET_SUB_RES,                    //设置从设备响应（从设备receiver）

        ROLE_SET_MASTER_REQ,                 //设置主设备请求（主从设备sender）
        ROLE_SET_MASTER_RES,                 //设置主设备响应（主设备receiver） 

        ROLE_REFRESH_DEV_REQ,                //更新设备请求
        ROLE_REFRESH_DEV_RES,                //更新设备响应

        ROLE_REFRESH_PARAM_REQ,              //更新参数请求
        ROLE_REFRESH_PARAM_RES,              //更新参数响应  
    }

    #endregion
    #region PoE
    public enum PoEMsgType
    {
        GAIN = 49,//增益
        MUTE = 50,//禁音

        LIMITER = 53,//限幅器

        EQ = 55,//多段均衡器
        PF = 56,//参数均衡器

        RECALL = 57,//场景
    }
    public enum PoESubMsgType             //自定义格式添加
    {
        /// <summary>
        /// Each band starts every 5 addresses. Band n begins at n*5.
        /// </summary>
        EQ_BAND_0_ADDR = 0,     //0到129，可通过%取值 0-1，5-6，10-14，15-19，20-24
        EQ_BAND_1_ADDR = 5,
        EQ_BAND_2_ADDR = 10,
        EQ_BAND_3_ADDR = 15,
        EQ_BAND_4_ADDR = 20,

        ATH = 113,//ath

        RTH = 114,//RTH

        /// <summary>
        /// MUTE and GAIN share the numeric space with the EQ addresses. MUTE equals 2 and lies
        /// inside band 0's range of 0 to 4.
        /// </summary>
        MUTE = 2,

        GAIN = 4
    }
    #endregion
    #region PTZ  
    public enum Enum_PTZCMDType
    {
        PTZ_DIR_UP = 0x00,      //上转动
        PTZ_DIR_DOWN = 0x01,    //下转动
        PTZ_DIR_LEFT = 0x02,    //左转动
        PTZ_DIR_RIGHT = 0x03,   //右转动
        PTZ_DIR_UP_LEFT = 0x04, //上左转动
        PTZ_DIR_UP_RIGHT = 0x05,//上右转动
        PTZ_DIR_DOWN_LEFT = 0x06,//下左转动
        PTZ_DIR_DOWN_RIGHT = 0x07, //下右转动

        PTZ_ZOOM_IN = 0x08,     //变倍+
        PTZ_ZOOM_OUT = 0x09,     //变倍-

        PTZ_FOCUS_FAR = 0x0A, // 焦距+
        PTZ_FOCUS_NEAR = 0x0B,  //焦距-

        PTZ_APER_SMALL = 0x0C,  //光圈增大
        PTZ_APER_BIG = 0x0D,   //光圈减小

        PTZ_LIGHT_ON = 0x0E,    //灯光开
        PTZ_LIGHT_OFF = 0x0F,   //灯光关

        PTZ_AUTOSCAN_ON = 0x10,//自动扫描开
        PTZ_AUTOSCAN_OFF = 0x11,//自动扫描关

        PTZ_PRESET_LOAD = 0x12,//预置位调用
        PTZ_PRESET_CONF = 0x13,//预置位保存
        PTZ_PRESET_REMOVE = 0x14,//预置位清除

        PTZ_STOP_ACTION = 0x15,//停止所有动作
        PTZ_STOP_DIR = 0x16,//停止云台动作
        PTZ_STOP_ZOOM = 0x17,//停止变倍动作
        PTZ_STOP_FOCUS = 0x18,//停止焦距动作

        /// <summary>
        /// A count and not a command: it is one past the last valid value, 0x18.
        /// </summary>
        PTZ_CMD_COUNT = 0x19,    //PTZ指定总数
    }

    #endregion
    #region NCP
    public enum NCPSubMSgType            //自定义格式添加
    {
        NCP_DEVICE_SEARCH_REQ = 0x10,//搜索请求
        NCP_DEVICE_SEARCH_RES = 0x11,//搜索响应

        NCP_DEVICE_CONFIG_GET_REQ = 0x12,//获取配置请求
        NCP_DEVICE_CONFIG_GET_RES = 0x13,//获取配置响应

        NCP_DEVICE_CONFIG_SET_REQ = 0x14,//配置修改请求
        NCP_DEVICE_CONFIG_SET_RES = 0x15,//配置修改响应

        NCP_DEVICE_SET_IP_REQ = 0x16,
        NCP_DEVICE_SET_IP_RES = 0x17,
    }


    #endregion
    #region dante
    #region DanteChannelType
    public enum DanteSubMsgType
    {
        NONE         = 0x00,

        POE_DEVICE_CONTROL_REQ  = 0x10,  // Poe设备开关机请求
        POE_DEVICE_CONTROL_RES  = 0x11, // Poe设备开关机响应

        BKLN_DEVICES_GET_REQ = 0x30,
        BKLN_DEVICES_GET_RES = 0x31,

        BKLN_SET_REDUNDANCY_REQ = 0x32,
        BKLN_SET_REDUNDANCY_RES = 0x33,

        BKLN_SET_ADDRESS_REQ = 0x34,
        BKLN_SET_ADDRESS_RES = 0x35,

        BKLN_REBOOT_REQ = 0x36,
        BKLN_REBOOT_RES = 0x37,

        BKLN_CLEAR_CONFIG_REQ = 0x38,
        BKLN_CLEAR_CONFIG_RES = 0x39, //清除配置信息返回

        BKLN_SET_DEVICE_NAME_REQ = 0x3A,
        BKLN_SET_DEVICE_NAME_RES = 0x3B,

        BKLN_SET_SRATE_REQ = 0x3C,
        BKLN_SET_SRATE_RES = 0x3D,

        BKLN_SET_ENCODING_REQ = 0x3E,
        BKLN_SET_ENCODING_RES = 0x3F,

        BKLN_SET_PULLUP_REQ = 0x40,
        BKLN_SET_PULLUP_RES = 0x41,

        BKLN_SET_LATENCY_REQ = 0x42,
        BKLN_SET_LATENCY_RES = 0x43,

        BKLN_SET_LOCK_REQ = 0x44,
        BKLN_SET_LOCK_RES = 0x45,

        BKLN_SET_CHANNEL_NAME_REQ = 0x46,
        BKLN_SET_CHANNEL_NAME_RES = 0x47,

        BKLN_SET_CHANNEL_SUB_REQ = 0x48,
        BKLN_SET_CHANNEL_SUB_RES = 0x49,

        BKLN_SET_MULTICAST_FLOW_REQ = 0x4A,
        BKLN_SET_MULTICAST_FLOW_RES = 0x4B,

        BKLN_LEVEL_REPORT = 0x4C,//返回dante电平
        BKLN_MANF_REPORT = 0x4D,
        BKLN_DEVICE_OFFLINE = 0x4E,
        BKLN_RXCHANNEL_CHANGE_REPORT = 0x4F,

        BKLN_DEVICE_TXCHANNEL_NAME_REQ = 0x60,
        BKLN_DEVICE_TXCHANNEL_NAME_RES = 0x61,
        
        BKLN_DEVICE_RXSUB_REQ = 0x62,
        BKLN_DEVICE_RXSUB_RES = 0x63,

        BKLN_DEVICE_TX_MULFLOW_REQ=0x64,
        BKLN_DEVICE_TX_MULFLOW_RES = 0x65,//设置发送多播流为通道ID  返回

        BKLN_REFRESH = 0x83     //刷新    

    }
    #endregion
    #region ChannelStatus
    public enum Dante_state
    {
        DR_DEVICE_STATE_ERROR,
        DR_DEVICE_STATE_RESOLVING,
        DR_DEVICE_STATE_RESOLVED,
        DR_DEVICE_STATE_QUERYING,
        DR_DEVICE_STATE_ACTIVE,
    }
    #endregion
    #endregion
    #region 登录相关
    public enum strCode
    {
        Complete,
        Failure,
        Interrupt,
        Continue,             //server to client,new client join,
        Success,
        NoExist,              //no clients.
        DataErr,
        OffSuccess,
        OffFail,
        OffForce,
        OffDead,
        TimeOut,
        True,
        False,
        UserOrNameError,           //用户名或密码错误
        UserIsOnLine,              //用户名已经在线
        /// <summary>
        /// 255 is set on its own. The earlier members run from 0 to 15.
        /// </summary>
        PAR_CRC_ERR = 255
    }
    #endregion
    #region 拆分枚举
    #region 枚举
    public enum ChanType
    {
        INPUT,
        OUTPUT,
        NONE
    }
    // 通信帧二级协议头 - 控制命令类型
    public enum Enum_ControlType
    {

        NONE = 0x00,    //无
        PRE = 0x01,     //上一首
        NETX = 0x02,    //下一首
        PAUSE = 0x03,   //暂停
        PLAY = 0x04,    //播放
        STOP = 0x05,    //停止
        AUTOPLAY = 0x06,    //自动播放
        PULSE_REQ = 0x07,   //脉冲请求
        PULSE_RES = 0x08,   //脉冲响应
        PLAYSTATUS_REQ = 0x09,  //播放状态请求
        PLAYSTATUS_RES = 0x0A,  //播放状态响应
        VOLUME = 0x0B           //音量
    }

    #endregion

    #region 网络类型
    /// <summary>
    /// 网络发送类型
    /// </summary>
    public enum Enum_NetType
    {
        /// <summary> 广播 </summary>
        BROADCAST,
        /// <summary> 多播 </summary>
        MULTIGROUPCAST,
        /// <summary> 单播 </summary>
        UNITCAST
    }
    #endregion
    #region 预览
    /// <summary>
    /// 预览参数类别 主要是moduleid  
    /// </summary>
    public enum PreviewParamType
    {
        MAIN = 0x00,         //general

        INPUTSOURCE = 0x01,  //输入源

        XOVER = 0x02,        //分频器

        EQ = 0x03,           //EQ 

        COMPRESS = 0x04,   //压限

        EXPANDER = 0x05,   //扩展限幅

        LIMITER = 0x06,    //限幅

        AFC = 0x07,        //Y频谱分析

        AGC = 0x08,       //Y

        AUTOMIXER = 0x09,   //自动混音

        AEC = 0x0A,          //回声消除

        ANS = 0x0B,          //噪声抑制

        MATRIX = 0x0C,       //矩阵路由

        DELAY = 0x0D,        //延时

        OUTPUTSETTING = 0x0E, //输出设置
    }
    #endregion

    #region ENUM_EQSTYLE
    public enum Enum_EQType
    {
        eq_lpf = 0x00,          //低通
        eq_hpf,          //高通
        eq_bpf_pq,       //带通 q
        eq_bpf_zero,     //带通0db
        eq_notch,        //陷波
        eq_apf,          //全通
        eq_peaking_eq,   //峰值PEQ
        eq_lowshelf,     //低切
        eq_highshelf,    //高切
    }
    #endregion
    #region 数据类型
    public enum EnumQType
    {
        Q,                    //Q格式
        OCT
    }
    #endregion
    #region 进度
    /// <summary>
    /// 进度。
    /// </summary>
    public enum ProcessType
    {
        /// <summary>
        /// 完成。
        /// </summary>
        FINISHED,
        /// <summary>
        /// 进行中。
        /// </summary>
        PROCESSING,
        /// <summary>
        /// 失败
        /// </summary>
        FAILD
    }
    #endregion
    #region Enum_ControlType
    /// <summary>
    /// 通信帧二级协议头 - 控制命令 (0x16 )
    /// </summary>
    public enum Enum_ControlTarget
    {
        NONE = 0x00,          //无
        PLAYER,			//播放器
        RECORDER,		//录音机
        RECORDER_LEFT,		//左声道录音机
        RECORDER_RIGHT,		//右声道录音机
    }
    #endregion

    #region IO

    public struct MsgContent_U
    {
        public uint id;            //预留值
        public byte[] reverse;

        public byte[] data;  //报文内容data
    }

    /// <summary>
    /// data is placed at offset 24, after msgContent_u, so it does not overlap its fields. Size 128
    /// sets the struct's own size, not the length of any array.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 128)]
    public struct MsgContent   // 通信帧公共层内容 128
    {
        [FieldOffset(0)]
        public MsgContent_U msgContent_u;

        [FieldOffset(24)]
        public byte[] data;  //报文内容data
    }
    #endregion
    #region CommonSet

    public enum CommonSetOrGet
    {
        Set = 0x00,          //设置参数
        Get = 0x01			 //查询参数
    }

    #endregion
    #region 浮点型数据
    // 浮点数取安全转换类型
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    public struct FLOAT_INT
    {
        [FieldOffset(0)]
        public byte b0;
        [FieldOffset(1)]
        public byte b1;
        [FieldOffset(2)]
        public byte b2;
        [FieldOffset(3)]
        public byte b3;
        [FieldOffset(0)]
        public uint ui;
        [FieldOffset(0)]
        public float f;
    }
    #endregion
    // 消息弹出窗口
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum EnumMessageType
    {
        OK,
        INFO,
        WARNING,
        ERROR,
        QUESTION
    }

    /// <summary>
    /// 消息盒按钮样式
    /// </summary>
    public enum EnumButtonStyle
    {
        DEFAULT,
        OK,
        CANCEL,
        YESORNO,
        CUSTOM,
        NONE
    }

    /// <summary>
    /// 对话框返回值
    /// </summary>
    public enum EnumDialogResult
    {
        NONE,
        OK,
        YES,
        NO,
        CANCEL
    }
    #endregion
}
