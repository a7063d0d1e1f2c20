/*
 * Base for every DSP module parameter model. It provides the PropertyChanged plumbing and lets a
 * derived constructor forward a NotifyValue's changes under a property name. It also builds the
 * list of compile fields lazily. Copy, Paste and Clone work only by round-tripping through the
 * device struct that each derived class produces in FillAudioStruct and reads in FillParams.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using DSP.Config;

namespace DSP.Models
{
    /// <summary>
    /// DSP参数模型基类：一个DSP模块（输入、压缩、均衡……）的参数，
    /// 由ParamManager按模块配置创建，FillParams/FillAudioStruct 与设备结构体互转
    /// </summary>
    [Serializable]
    public abstract class BaseParam : NotifyData, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// The field target keeps the event's subscribers, such as bound views, out of binary
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 参数项的值改变时（包括设备下发的值），以属性名通知界面
        /// </summary>
        protected void RelayNotify(INotifyValue value, string propertyName)
        {
            // Each call adds another subscription, so relaying the same value twice raises the
            // notification twice per change.
            value.PropertyChanged += (sender, e) => NotifyPropertyChanged(propertyName);
        }

        public string Name { get; set; }
        public EnumDspType DspType { get; set; }
        public int DspIndex { get; set; }
        /// <summary>
        /// 所属通道，-1 为整机模块
        /// </summary>
        public virtual int ChnnIndex { get; set; }
        public string InputType { get; set; }
        public string InputTypeEn { get; set; }
        public string InputTypeTw { get; set; }
        public string Tag { get; set; }
        public string TagEn { get; set; }
        public string TagTw { get; set; }

        /// <summary>
        /// Not serialized, so a deserialized object rebuilds the list on its next read.
        /// </summary>
        [NonSerialized]
        private List<NotifyValueInfo> compileFiledList;

        /// <summary>
        /// 编绎参数项列表（带Compile特性的字段），首次读取时生成
        /// </summary>
        [Browsable(false)]
        public List<NotifyValueInfo> CompileFiledList
        {
            get
            {
                if (compileFiledList == null)
                {
                    compileFiledList = InitCompileDic(new List<int>(), CompileFiledType.Simple);
                    foreach (NotifyValueInfo info in compileFiledList)
                    {
                        // Each entry is pointed back at this parameter once, when the list is
                        // first built.
                        info.Param = this;
                    }
                }
                return compileFiledList;
            }
        }

        /// <summary>
        /// 按设备类型初始化参数
        /// </summary>
        public virtual void InitParam(object param, object devIp)
        {
            // Both casts throw for arguments of other types; a null devIp simply gives a null
            // DevIP.
            DeviceType = (EnumDeviceType)param;
            DevIP = (IPAddress)devIp;
            InitParam();
        }

        public virtual void InitParam()
        {
        }

        /// <summary>
        /// 按通道读取结构体，默认与 FillParams(object) 相同
        /// </summary>
        public virtual void FillParams(object Aud_struct, int chanIndex)
        {
            FillParams(Aud_struct);
        }

        /// <summary>
        /// 新建同类对象，经设备结构体复制参数
        /// </summary>
        public virtual BaseParam Copy()
        {
            // The concrete type needs a public parameterless constructor. Only DeviceType, DevIP
            // and what the struct holds are carried over, so Name, the indexes and the tags stay
            // at their defaults.
            BaseParam param = (BaseParam)Activator.CreateInstance(GetType());
            param.DeviceType = DeviceType;
            param.DevIP = DevIP;
            param.FillParams(FillAudioStruct());
            return param;
        }

        /// <summary>
        /// 粘贴同类对象的参数，其他类型忽略
        /// </summary>
        public virtual void Paste(BaseParam param)
        {
            // The type must match exactly; an instance of a subclass or base class is ignored, as
            // null is.
            if (param != null && param.GetType() == GetType())
            {
                FillParams(param.FillAudioStruct());
            }
        }

        public object Clone()
        {
            return Copy();
        }
    }
}
