using System;
//POE事件参数类
namespace DSP.Protocol
{
    /// <summary>
    /// Setters accept any value; unset fields keep defaults, such as a null name, zero index and
    /// IntPtr.Zero.
    /// </summary>
    public class POEEQEventArgs : EventArgs
    {
        /// <summary>
        /// 发生改变的设备名称
        /// </summary>
        public string deviceNam
        {
            get;
            set;
        }
        /// <summary>
        /// 改变的类型
        /// </summary>
        public PoEDataType type
        {
            get;
            set;
        }
        /// <summary>
        /// 改变的通道号
        /// </summary>
        public int index
        {
            get;
            set;
        }
        /// <summary>
        /// 改变的设备指针
        /// </summary>
        public IntPtr intPtr
        {
            get;
            set;
        }
    }
}
