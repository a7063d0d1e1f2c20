using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Net;

namespace DSP.Models
{
    /// <summary>
    /// One recorded change: the object changed, the kind of operation, and the values before and
    /// after.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 记录操作的参数及新旧值
    /// </summary>
    public class OperateCmd
    {
        /// <summary>
        /// 顶层Element，通常是ViewModel或EditObj
        /// </summary>
        public object ParentObj;
        public object OperateObj;
        public Enum_OperateType OperateType;
        public Object OldValue;
        public Object NewValue;

        /// <summary>
        /// Swaps OldValue and NewValue so the same record can be applied in the opposite direction.
        /// Calling it twice restores the original order.
        /// </summary>
        public void DoEvents()
        {
            var tmpValue = OldValue;
            OldValue = NewValue;
            NewValue = tmpValue;
        }
    }
    public class ParamManagerCollection
    {
        public static Dictionary<IPAddress, ParamManager> DicParamManager = new Dictionary<IPAddress, ParamManager>();
        public static List<BaseParam> ClipboardList = new List<BaseParam>();
        public static void InitNetInfo()
        {
            UDPCollection.DectectNetInterface(ref UDPCollection.IPList);
        }
        public static ParamManager CurrentParamManager
        {
            get
            {
                // The current manager is the one keyed by the loopback address. The getter throws
                // KeyNotFoundException if none is registered under it.
                return DicParamManager[System.Net.IPAddress.Parse("127.0.0.1")];
            }
        }
    }
}
