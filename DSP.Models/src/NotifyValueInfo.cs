/*
 * Pairs one INotifyValue with the BaseParam that owns it and the StructFieldInfo that places it in
 * the device struct, as InitCompileDic produces them.
 */
using System;

using DSP.Config;

namespace DSP.Models
{
    [Serializable]
    public class NotifyValueInfo
    {
        public INotifyValue Value { get; set; }
        public BaseParam Param { get; set; }
        public StructFieldInfo FieldInfo { get; set; }

        public NotifyValueInfo(INotifyValue value)
        {
            this.Value = value;
        }


        /// <summary>
        /// Two entries match when both Params are null or both share a DspIndex, and their
        /// FieldInfo objects are equal. The wrapped values are not compared, and a null FieldInfo
        /// never matches.
        /// </summary>
        public override bool Equals(object obj)
        {

            if (obj == null || !(obj is NotifyValueInfo))
            {
                return false;
            }

            var other = obj as NotifyValueInfo;

            if ((Param == null && other.Param != null) || (Param != null && other.Param == null))
            {
                return false;
            }


            if (other.Param != null && Param.DspIndex != other.Param.DspIndex)
            {
                return false;
            }

            if (FieldInfo != null)
            {
                return FieldInfo.Equals(other.FieldInfo);
            }
            return false;
        }

        /// <summary>
        /// Shares Value and FieldInfo with the copy but clones Param, so Param must be non-null.
        /// </summary>
        public virtual object Clone()
        {
            var notifyInfo = new NotifyValueInfo(this.Value);
            notifyInfo.FieldInfo = this.FieldInfo;
            notifyInfo.Param = (BaseParam)this.Param.Clone();
            return notifyInfo;
        }
        /// <summary>
        /// Joins Param.Name, the field name and the current value, for example Mixer.InputGain:150.
        /// </summary>
        public override string ToString()
        {
            return Param.Name + "." + this.FieldInfo.FieldName + ":" + this.Value.Value.ToString();
        }



    }



}
