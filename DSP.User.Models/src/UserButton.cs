/*
 * A designer button that either calls a preset by number (CPreset) or sends the commands in
 * ListCmd, chosen by IsPresetCmd. Clone and SetData both assign the result of Lib.Clone rather
 * than reusing the source's collection.
 */
using System;
using System.Collections.ObjectModel;
using DSP.Common;

namespace DSP.User.Models
{
    /// <summary>
    /// 按钮：按下时调用预置（IsPresetCmd）或依次发送自定义命令
    /// </summary>
    [Serializable]
    public class UserButton : UserBase
    {
        private bool isPresetCmd;
        public bool IsPresetCmd
        {
            get { return isPresetCmd; }
            set { isPresetCmd = value; NotifyPropertyChanged("IsPresetCmd"); }
        }

        /// <summary>
        /// 要调用的预置序号
        /// </summary>
        private int cPreset;
        public int CPreset
        {
            get { return cPreset; }
            set { cPreset = value; NotifyPropertyChanged("CPreset"); }
        }

        private ObservableCollection<CustomCmd> listCmd = new ObservableCollection<CustomCmd>();
        public ObservableCollection<CustomCmd> ListCmd
        {
            get { return listCmd; }
            // This raises ListCmd only when the whole collection is replaced. Adding or removing
            // commands is reported by the ObservableCollection itself.
            set { listCmd = value; NotifyPropertyChanged("ListCmd"); }
        }

        /// <summary>
        /// 命令列表另外深拷贝，副本与原按钮各改各的
        /// </summary>
        public override object Clone()
        {
            // base.Clone builds the copy. Its listCmd field is then overwritten directly, so the
            // copy raises no change notification.
            UserButton ub = (UserButton)base.Clone();
            ub.listCmd = Lib.Clone<CustomCmd>(ListCmd);
            return ub;
        }

        public void SetData(UserButton btn)  // 将给定的btn中的数据部分复制给本对象
        {
            // Base data is copied first. The values below go through their setters, so each one
            // raises its own notification.
            SetBaseData(btn);
            IsPresetCmd = btn.IsPresetCmd;
            CPreset = btn.CPreset;
            ListCmd = Lib.Clone<CustomCmd>(btn.ListCmd);
        }
    }
}
