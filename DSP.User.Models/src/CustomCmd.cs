/*
 * Extends a panel command with the encoding of its content and a delay in milliseconds, and each
 * setter raises a change notice through the inherited notifier so bound views refresh.
 */
using System;
using DSP.Models;

namespace DSP.User.Models
{
    /// <summary>
    /// 按钮的自定义命令：面板命令（内容、地址、端口、通讯方式）之外，
    /// 还有内容的编码方式和发送前的延时
    /// </summary>
    [Serializable]
    public class CustomCmd : PannelCmd
    {
        private EnumCode cmdCode;
        public EnumCode CmdCode
        {
            get { return cmdCode; }
            set { cmdCode = value; NotifyPropertyChanged("CmdCode"); }
        }

        /// <summary>
        /// 延时（毫秒）
        /// </summary>
        private int delayTime;
        public int DelayTime
        {
            get { return delayTime; }
            set { delayTime = value; NotifyPropertyChanged("DelayTime"); }
        }
    }
}
