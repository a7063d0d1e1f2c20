/*
 * Describes one field of a device struct: name, index, display names in three languages, type,
 * item indexes, a flag for sending to the device and a decimal display offset. Equality compares
 * name, index, type, offset, send flag and item indexes. It ignores the display names and
 * valueType.
 */
using System;

namespace DSP.Models
{
    [Serializable]
    public class StructFieldInfo
    {      
        public String FieldName { get; set; }
        public UInt32 FieldIndex { get; set; }

        public String ObjectFileName { get; set; }
        public String ObjectFileName_En{ get; set; }
        public String ObjectFileName_Tw{ get; set; }
        public CompileFiledType Type { get; set; }
        public Object valueType { get; set; }
        public Int32[] ItemIndexs { get; set; }

        /// <summary>
        /// 是否要發送到設備.false:發送 true:不發送  通常為device當前值  而不需要發送的參數
        /// </summary>
        public Boolean NotSendToDevice { get; set; }
        /// <summary>
        /// 顯示為小數的時候 變化的偏移量 例如 實際值1  顯示值0.1  則為10
        /// </summary>
        public Int32 DisplayDecimalOffset = -1;
        public override bool Equals(object obj)
        {
            // An exact runtime type match is required, so a subclass instance never equals a base
            // instance.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            StructFieldInfo other = obj as StructFieldInfo;

            // Two null arrays count as equal; one null array or differing lengths make the objects
            // unequal. Otherwise the loop below compares the elements in order.
            if (ItemIndexs == null && other.ItemIndexs != null
                || ItemIndexs != null && other.ItemIndexs == null 
                || ItemIndexs != null && ItemIndexs.Length != other.ItemIndexs.Length)
            {
                return false;
            }
            if(ItemIndexs != null)
            {
                for(int i =0; i<ItemIndexs.Length; i++)
                {
                    if(ItemIndexs[i] != other.ItemIndexs[i])
                    {
                        return false;
                    }
                }
            }

            return this.FieldName == other.FieldName &&
                this.FieldIndex == other.FieldIndex &&
                this.Type == other.Type &&
                this.DisplayDecimalOffset == other.DisplayDecimalOffset &&
                this.NotSendToDevice == other.NotSendToDevice;
        }

        public override string ToString()
        {
            // Renders as name plus bracketed index, for example "Gain[3]".
            return FieldName + "[" + FieldIndex.ToString() + "]";
        }
    }

}
