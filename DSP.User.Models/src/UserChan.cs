/*
 * A designer element bound to one channel: input or output, its index and its name. It also holds
 * a minimum size. SetData copies only the base data and the channel identity.
 */
using System;
using DSP.Models;

namespace DSP.User.Models
{
    /// <summary>
    /// 通道元素：在基类之外记下它控制的通道（输入或输出、序号、名称）。
    /// 电平、静音按钮、推子、增益输入框都从它派生。
    /// </summary>
    [Serializable]
    public class UserChan : UserBase
    {
        private EnumInputType inputType;
        private int chanIndex;
        private string chanName;
        /// <summary>
        /// The minimum size is kept per element. Like the other fields, each change raises the
        /// matching property name.
        /// </summary>
        private int minWidth;
        private int minHeight;

        public EnumInputType InputType
        {
            get { return inputType; }
            set { inputType = value; NotifyPropertyChanged("InputType"); }
        }

        public int ChanIndex
        {
            get { return chanIndex; }
            set { chanIndex = value; NotifyPropertyChanged("ChanIndex"); }
        }

        public string ChanName
        {
            get { return chanName; }
            set { chanName = value; NotifyPropertyChanged("ChanName"); }
        }

        public int MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; NotifyPropertyChanged("MinWidth"); }
        }

        public int MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; NotifyPropertyChanged("MinHeight"); }
        }

        /// <summary>
        /// MinWidth and MinHeight are not copied here, so the target keeps its own minimum size.
        /// </summary>
        public void SetData(UserChan uc)  // 将给定的通道中的数据部分复制给本对象
        {
            SetBaseData(uc);
            InputType = uc.InputType;
            ChanIndex = uc.ChanIndex;
            ChanName = uc.ChanName;
        }
    }
}
