using System;
using System.Collections.Generic;

namespace DSP.Protocol
{
    /// <summary>
    /// Per-device state for NCP traffic. It is stored per IP in CommonMsgManager.
    /// </summary>
    public class MsgProcess
    {
        /// <summary>
        /// 因为 和IsML850-M 解码器 和插入模块是连接在一起通信，
        /// 此字段是区分对解码器配置还是插入模块配置做用。
        /// 0表示对解码器操作，1表示对插入模块操作
        /// </summary>
        public Byte NCPType; 
        /// <summary>
        /// Keyed by sub-message type, so each sub-type has one multi-packet handler per device.
        /// </summary>
        public Dictionary<NCPSubMSgType, MultiPackProcess> DicMultiPaskSub_ncp = new Dictionary<NCPSubMSgType, MultiPackProcess>();

    }
}
