/*
 * Holds the settings of one output GPIO pin for data binding: control type, trigger, bypass,
 * preset, the channel and direction choices for mute and meter, and a meter gain factor. Each
 * setter stores the value and raises a property notification only when it differs from the current
 * one. Changing ControlType also raises ControlTypeChanged for listeners. Unlike the input GPIO
 * view model, the direction setters here change no visibility flags, and there is no command text.
 */
using System;
using DSP.Protocol;
using SimpleMvvmToolkit;

namespace DSP.ViewModels
{
    /// <summary>
    /// Output GPIO属性定义
    /// </summary>
    public class GPIOOutputViewModels : ViewModelBase<GPIOOutputViewModels>
    {
        /// <summary>
        /// 控制类型变更事件句柄
        /// </summary>
        public event EventHandler<NetEventArgs> ControlTypeChanged;

        #region property
        /// <summary>
        /// 控制类型 
        /// </summary>
        private EnumOutputGpioControlType controlType;
        /// <summary>
        /// 控制类型 
        /// </summary>
        public EnumOutputGpioControlType ControlType
        {
            get { return controlType; }
            set
            {
                if (value != controlType)
                {
                    controlType = value;
                    this.NotifyPropertyChanged(m=>m.ControlType);
                    // Fires after the property notification, with a null sender and the new
                    // EnumOutputGpioControlType in obj; setting the current type again raises
                    // nothing.
                    NetEventArgs e = new NetEventArgs();
                    e.obj = value;
                    EventHelper.RaiseNetEvent(ControlTypeChanged, null, e);
                }
            }
        }

        /// <summary>
        /// Output Trigger类型 
        /// </summary>
        private EnumOutputTiggerType triggerType;
        /// <summary>
        /// Output Trigger类型 
        /// </summary>
        public EnumOutputTiggerType TriggerType
        {
            get { return triggerType; }
            set
            {
                if (value != triggerType)
                {
                    triggerType = value;
                    this.NotifyPropertyChanged(m=>m.TriggerType);
                }
            }
        }
        /// <summary>
        /// OutputBypass
        /// </summary>
        private bool bypass;
        /// <summary>
        /// OutputBypass
        /// </summary>
        public bool Bypass
        {
            get { return bypass; }
            set
            {
                if (value != bypass)
                {
                    bypass = value;
                    this.NotifyPropertyChanged(m=>m.Bypass);
                }
            }
        }

        /// <summary>
        /// 预置值
        /// </summary>
        private int sence ;
        /// <summary>
        /// 预置值 
        /// </summary>
        public int Sence
        {
            get { return sence; }
            set
            {
                // Any int is accepted; nothing here ties it to the 16 presets of
                // StringGpioPresetDic.
                if (value != sence)
                {
                    sence = value;
                    this.NotifyPropertyChanged(m=>m.Sence);
                }
            }
        }
        /// <summary>
        /// Mute控制选项
        /// </summary>
        private int muteCh;
        /// <summary>
        /// Mute控制通道选择
        /// </summary>
        public int MuteCh
        {
            get { return muteCh; }
            set
            {
                // No range is enforced here, so any int channel value is stored.
                if (value != muteCh)
                {
                    muteCh = value;
                    this.NotifyPropertyChanged(m => m.MuteCh);
                }
            }
        }

        /// <summary>
        /// Mute控件选择方向选择
        /// </summary>
        private EnumInputOutputDirType muteDir;
        /// <summary>
        /// Mute控件选择方向选择
        /// </summary>
        public EnumInputOutputDirType MuteDir
        {
            get { return muteDir; }
            set
            {
                // Any direction, ALL included, is just stored; no other property reacts.
                if (value != muteDir)
                {
                    muteDir = value;
                    this.NotifyPropertyChanged(m => m.MuteDir);
                }
            }
        }

        /// <summary>
        /// Meter控件选择方向选择
        /// </summary>
        private EnumInputOutputDirType meterDir;
        /// <summary>
        /// Meter控件选择方向选择
        /// </summary>
        public EnumInputOutputDirType MeterDir
        {
            get { return meterDir; }
            set
            {
                // MeterDir likewise drives nothing else in this class.
                if (value != meterDir)
                {
                    meterDir = value;
                    this.NotifyPropertyChanged(m => m.MeterDir);
                }
            }
        }

        /// <summary>
        /// Mute控制通道
        /// </summary>
        private int meterCh;
        /// <summary>
        /// Mute控制通道
        /// </summary>
        public int MeterCh
        {
            get { return meterCh; }
            set
            {
                // No range is enforced here; any int is stored.
                if (value != meterCh)
                {
                    meterCh = value;
                    this.NotifyPropertyChanged(m => m.MeterCh);
                }
            }
        }

        /// <summary>
        /// Meter 增益 乘值
        /// </summary>
        private float meterGain;
        /// <summary>
        /// Meter增益 乘值
        /// </summary>
        public float MeterGain
        {
            get { return meterGain; }
            set
            {
                // Exact float comparison; any change in value, however small, notifies.
                if (value != meterGain)
                {
                    meterGain = value;
                    this.NotifyPropertyChanged(m => m.MeterGain);
                }
            }
        }
        #endregion
    }
}
