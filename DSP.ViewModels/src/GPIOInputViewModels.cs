/*
 * Holds the settings of one input GPIO pin for data binding: control type, trigger, bypass, and
 * the parameters for each control kind (preset, route input and output, gain, mute, command, ADC
 * gain). Every setter acts only when the value differs, then raises a property notification
 * through the toolkit base class. Changing ControlType also raises ControlTypeChanged. The three
 * direction setters set a matching Visibility property to Hidden when ALL is chosen. Cmd's getter
 * reshapes the stored text into a fixed grid of 32 two-character groups.
 */
using DSP.Common;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace DSP.ViewModels
{
    /// <summary>
    /// GPIO实体层。
    /// </summary>
    public class GPIOInputViewModels : ViewModelBase<GPIOInputViewModels>
    {
        /// <summary>
        /// 控制类型变更事件句柄
        /// </summary>
        public event EventHandler<NetEventArgs> ControlTypeChanged;

        #region Property
        /// <summary>
        /// 控制类型 
        /// </summary>
        private EnumInputGpioControlType controlType;
        /// <summary>
        /// 控制类型 
        /// </summary>
        public EnumInputGpioControlType ControlType
        {
            get { return controlType; }
            set
            {
                if (value != controlType)
                {
                    controlType = value;
                    this.NotifyPropertyChanged(m => m.ControlType);
                    // The event fires after the property notification, with a null sender and the
                    // new control type in obj. Setting the same type again raises neither the
                    // notification nor the event.
                    NetEventArgs e = new NetEventArgs();
                    e.obj = value;
                    EventHelper.RaiseNetEvent(ControlTypeChanged, null, e);
                }
            }
        }

        /// <summary>
        /// trigger 类型
        /// </summary>
        private EnumInputTiggerType triggerType;
        /// <summary>
        /// trigger 类型
        /// </summary>
        public EnumInputTiggerType TriggerType
        {
            get { return triggerType; }
            set
            {
                if (value != triggerType)
                {
                    triggerType = value;
                    this.NotifyPropertyChanged(m => m.TriggerType);
                }
            }
        }

        private bool bypass;
        public bool Bypass
        {
            get { return bypass; }
            set
            {
                if (value != bypass)
                {
                    bypass = value;
                    this.NotifyPropertyChanged(m => m.Bypass);
                }
            }
        }

        /// <summary>
        /// 是否是系统增益类型 
        /// </summary>
        private Visibility isSystemGain;
        /// <summary>
        /// 是否是系统增益类型 
        /// </summary>
        public Visibility IsSystemGain
        {
            // Starts as Visible, the default value of Visibility, until AdcGainDir changes.
            get { return isSystemGain; }
            set
            {
                if (value != isSystemGain)
                {
                    isSystemGain = value;
                    this.NotifyPropertyChanged(m => m.IsSystemGain);
                }
            }
        }


        /// <summary>
        /// 是否是系统输出通道
        /// </summary>
        private Visibility isMuteAll;
        /// <summary>
        /// 是否是系统输出通道
        /// </summary>
        public Visibility IsMuteAll
        {
            // Set by the MuteDir setter here; starts Visible.
            get { return isMuteAll; }
            set
            {
                if (value != isMuteAll)
                {
                    isMuteAll = value;
                    this.NotifyPropertyChanged(m => m.IsMuteAll);
                }
            }
        }

        /// <summary>
        /// 系统输入增益的单独输入输出方向
        /// </summary>
        private Visibility isGainAll;
        /// <summary>
        /// 系统输入增益的单独输入输出方向
        /// </summary>
        public Visibility IsGainAll
        {
            // Set by the GainDir setter here; starts Visible.
            get { return isGainAll; }
            set
            {
                if (value != isGainAll)
                {
                    isGainAll = value;
                    this.NotifyPropertyChanged(m => m.IsGainAll);
                }
            }
        }

        /// <summary>
        /// 预置
        /// </summary>
        private int sence;
        /// <summary>
        /// 预置
        /// </summary>
        public int Sence
        {
            get { return sence; }
            set
            {
                if (value != sence)
                {
                    sence = value;
                    this.NotifyPropertyChanged(m => m.Sence);
                }
            }
        }

        /// <summary>
        /// 路由选择 输入
        /// </summary>
        private int mixerIn;
        /// <summary>
        /// 路由选择 输入
        /// </summary>
        public int MixerIn
        {
            get { return mixerIn; }
            set
            {
                if (value != mixerIn)
                {
                    mixerIn = value;
                    this.NotifyPropertyChanged(m => m.MixerIn);
                }
            }
        }

        /// <summary>
        /// 路由选择 输出
        /// </summary>
        private int mixerOut;
        /// <summary>
        /// 路由选择 输出
        /// </summary>
        public int MixerOut
        {
            get { return mixerOut; }
            set
            {
                if (value != mixerOut)
                {
                    mixerOut = value;
                    this.NotifyPropertyChanged(m => m.MixerOut);
                }
            }
        }

        private EnumInputOutputDirType gainDir;
        /// <summary>
        /// 增益控制类型 输入输出
        /// </summary>
        public EnumInputOutputDirType GainDir
        {
            get { return gainDir; }
            set
            {
                if (value != gainDir)
                {
                    gainDir = value;
                    // The visibility flag is updated and notified before GainDir itself is
                    // notified, so bindings see IsGainAll already matching the new direction. Any
                    // direction other than ALL makes it Visible.
                    if (value == EnumInputOutputDirType.ALL)
                    {
                        // Hidden keeps the element's layout space, unlike Collapsed.
                        IsGainAll = Visibility.Hidden;
                    }
                    else 
                    {
                        IsGainAll = Visibility.Visible;
                    }
                    this.NotifyPropertyChanged(m => m.GainDir);
                }
            }
        }

        /// <summary>
        /// 增益控制 通道
        /// </summary>
        private int gainCh;
        /// <summary>
        /// 增益控制 通道
        /// </summary>
        public int GainCh
        {
            get { return gainCh; }
            set
            {
                if (value != gainCh)
                {
                    gainCh = value;
                    this.NotifyPropertyChanged(m => m.GainCh);
                }
            }
        }

        /// <summary>
        /// 增益控制 Step
        /// </summary>
        private float gainStep ;
        /// <summary>
        /// 增益控制 Step
        /// </summary>
        public float GainStep
        {
            get { return gainStep; }
            set
            {
                // Exact float comparison: any difference, however small, counts as a change.
                if (value != gainStep)
                {
                    gainStep = value;
                    this.NotifyPropertyChanged(m => m.GainStep);
                }
            }
        }

        /// <summary>
        /// 静音控制 输入输出
        /// </summary>
        private EnumInputOutputDirType muteDir;
        /// <summary>
        /// 静音控制 输入输出
        /// </summary>
        public EnumInputOutputDirType MuteDir
        {
            get { return muteDir; }
            set
            {
                if (value != muteDir)
                {
                    muteDir = value;
                    // Same rule as GainDir: ALL hides IsMuteAll, and any other direction shows it,
                    // before MuteDir is notified.
                    if (value == EnumInputOutputDirType.ALL)
                    {
                        IsMuteAll =  Visibility.Hidden;
                    }
                    else
                    {
                        IsMuteAll = Visibility.Visible;
                    }
                    this.NotifyPropertyChanged(m => m.MuteDir);
                }
            }
        }

        /// <summary>
        /// 静音控制 通到
        /// </summary>
        private int muteCh;
        /// <summary>
        /// 静音控制 通到
        /// </summary>
        public int MuteCh
        {
            get { return muteCh; }
            set
            {
                if (value != muteCh)
                {
                    muteCh = value;
                    this.NotifyPropertyChanged(m => m.MuteCh);
                }
            }
        }

        /// <summary>
        /// Commander
        /// </summary>
        private string cmd;
        /// <summary>
        /// Commander
        /// </summary>
        public string Cmd
        {
            set
            {
                // The raw text is stored and compared as given. Formatting happens only in the
                // getter, so text that differs only in spaces or line breaks still counts as a
                // change.
                if (cmd != value)
                {
                    cmd = value;
                    this.NotifyPropertyChanged(m => m.Cmd);
                }
            }

            get
            {
                // Null reads back as an empty string, not as a zero-filled grid.
                if (cmd == null)
                {
                    return String.Empty;
                }
                else 
                {
                    // Removes every space and line feed, then keeps at most the first 64
                    // characters; all other characters are kept as they are.
                    string tmp = cmd.Replace(" ", "").Replace("\n","");
                    if (tmp.Length > 64)
                    {
                        tmp = tmp.Substring(0, 64);
                    }

                    StringBuilder ts = new StringBuilder();
                    // The length is captured first because the padding loop lengthens tmp; with
                    // tmp.Length as the bound the loop would stop early. E.g. 10 characters need
                    // 54 zeros.
                    int count = tmp.Length;
                    for (int i = 0; i < 64 - count; i++)
                    {
                        tmp += "0";
                    }
                    // Walks the 64 characters two at a time, giving 32 pairs. After pairs 8, 16
                    // and 24 (i = 14, 30, 46) a line feed is added, otherwise a space. E.g. "A1
                    // B2" reads back as A1 B2 followed by six 00 groups on the first line, then
                    // three lines of eight 00 groups.
                    for (int i = 0; i < tmp.Length; i+=2)
                    {
                        ts.Append(tmp.Substring(i, 2));
                        if ((i == 14) ||(i == 30) ||(i == 46))
                        {
                            ts.Append("\n");
                        }
                        else
                        {
                            ts.Append(" ");
                        }
                    }                 
                    // Trim drops the space appended after the last pair.
                    return ts.ToString().Trim();
                }
            }
        }

        /// <summary>
        /// 单独方向输出
        /// </summary>
        private EnumInputOutputDirType adcGainDir;
        /// <summary>
        /// 单独方向输出
        /// </summary>
        public EnumInputOutputDirType AdcGainDir
        {
            get { return adcGainDir; }
            set
            {
                if (value != adcGainDir)
                {
                    adcGainDir = value;
                    // ALL hides IsSystemGain and other directions show it, before AdcGainDir is
                    // notified.
                    if (value == EnumInputOutputDirType.ALL)
                    {
                        IsSystemGain = Visibility.Hidden;
                    }
                    else
                    {
                        IsSystemGain = Visibility.Visible;
                    }
                    this.NotifyPropertyChanged(m => m.AdcGainDir);
                }
            }
        }

        /// <summary>
        /// 增益控制 系统模式下的 整个系统的输入输出
        /// </summary>
        private int adcGainCh;
        /// <summary>
        /// 增益控制 系统模式下的 整个系统的输入输出
        /// </summary>
        public int AdcGainCh
        {
            get { return adcGainCh; }
            set
            {
                if (value != adcGainCh)
                {
                    adcGainCh = value;
                    this.NotifyPropertyChanged(m => m.AdcGainCh);
                }
            }
        }
        #endregion
    }
}
