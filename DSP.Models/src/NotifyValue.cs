/*
 * Wraps one parameter value with a min and max, clamps values written through Value, and raises
 * PropertyChanging and PropertyChanged around each actual change. The untyped INotifyValue members
 * convert incoming objects to TValue through MyConvert, so callers can write boxed values of
 * another type. Clone and the ISerializable pair copy the value and its range.
 */
using System;
using System.Xml.Serialization;
using DSP.Config;
using DSP.Common;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DSP.Models
{
    /// <summary>
    /// 属性修改事件通知
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    [Serializable]
    public class NotifyValue<TValue> : INotifyValue, INotifyPropertyChanged, INotifyPropertyChanging, ICloneable,
        ISerializable
    {
        private TValue _value;
        public TValue max;
        public TValue min;
        /// <summary>
        /// The Value setter fills newValue before each change and oldValue as the new value is
        /// stored.
        /// </summary>
        public TValue newValue;
        public TValue oldValue;

        public event PropertyChangedEventHandler PropertyChanged;

        public TValue Value
        {
            get { return _value; }
            // Clamping runs only when the current value is IComparable and max differs from min. A
            // short cell built with -7200 and 1200 turns 1500 into 1200, while a type left with
            // default max and min is stored as given. Writing an equal value raises no events.
            set
            {
                if (_value is IComparable && Max != null && !Max.Equals(Min))
                {
                    var val = MyConvert.ConvertTo<TValue>(value);
                    var max = MyConvert.ConvertTo<TValue>(Max);
                    var min = MyConvert.ConvertTo<TValue>(Min);

                    if (System.Collections.Generic.Comparer<TValue>.Default.Compare(val, max) > 0)
                        value = max;
                    if (System.Collections.Generic.Comparer<object>.Default.Compare(val, min) < 0)
                        value = min;
                }
                if (_value == null || !_value.Equals(value))
                {
                    NewValue = value;

                    if (PropertyChanging != null)
                    {
                        PropertyChanging(this, new PropertyChangingEventArgs("Value"));
                    }
                    oldValue = _value;
                    _value = (TValue) NewValue;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    }
                    else //不用绑定Value值的情况
                    {
                        // With no PropertyChanged subscriber, this branch sets NewValue again and
                        // raises PropertyChanging a second time after the new value is stored.
                        if (_value.Equals(value))
                        {
                            NewValue = value;

                            if (PropertyChanging != null)
                            {
                                PropertyChanging(this, new PropertyChangingEventArgs("Value"));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// int, uint, short and ushort get a range of 0 to 100, and bool gets false to true; other
        /// types keep default max and min, which turns clamping off.
        /// </summary>
        public NotifyValue()
        {
            var type = typeof (TValue);
            if (type == typeof (int) || type == typeof (uint) || type == typeof (UInt16) || type == typeof (short) ||
                type == typeof (ushort))
            {
                max = (TValue) Convert.ChangeType(100, type);
                min = (TValue) Convert.ChangeType(0, type);
            }
            if (type == typeof (bool))
            {
                max = (TValue) Convert.ChangeType(true, type);
                min = (TValue) Convert.ChangeType(false, type);
            }
        }

        public NotifyValue(TValue _min, TValue _max, TValue v)
        {
            max = _max;
            min = _min;
            _value = v;
        }

        /// <summary>
        /// Sets only the range; the value starts at default(TValue) and is never clamped.
        /// </summary>
        public NotifyValue(TValue _min, TValue _max)
        {
            max = _max;
            min = _min;
        }

        public NotifyValue(TValue v)
        {
            var type = typeof (TValue);
            if (type == typeof (int) || type == typeof (uint) || type == typeof (UInt16) ||
                type == typeof (ushort) || type == typeof (short))
            {
                max = (TValue) Convert.ChangeType(100, type);
                min = (TValue) Convert.ChangeType(0, type);
            }
            if (type == typeof (bool))
            {
                max = (TValue) Convert.ChangeType(true, type);
                min = (TValue) Convert.ChangeType(false, type);
            }
            _value = v;
        }

        /// <summary>
        /// The copy's Value goes through the setter, so it is clamped to the copied range and
        /// raises no events, since the copy has no subscribers yet.
        /// </summary>
        public object Clone()
        {
            var value = new NotifyValue<TValue>();
            value.min = min;
            value.max = max;
            value.newValue = newValue;
            value.oldValue = oldValue;
            value.Value = Value;
            return value;
        }


        /// <summary>
        /// Only the value and its range are serialized; newValue, oldValue, IsSetp and event
        /// subscribers are not restored.
        /// </summary>
        protected NotifyValue(SerializationInfo info, StreamingContext context)
        {
            _value = (TValue) info.GetValue("_value", typeof (TValue));
            max = (TValue) info.GetValue("max", typeof (TValue));
            min = (TValue) info.GetValue("min", typeof (TValue));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_value", _value);
            info.AddValue("max", max);
            info.AddValue("min", min);
        }

        #region INotifyValue Members

        public event PropertyChangingEventHandler PropertyChanging;

        object INotifyValue.Value
        {
            get { return Value; }
            set //更新值
            {
                // The comparison happens before conversion, so a boxed int 5 against a short 5
                // counts as different; it is converted and passed to the typed setter, which then
                // sees no change.
                if (!Value.Equals(value))
                {
                    var val = MyConvert.ConvertTo<TValue>(value);
                    Value = val;
                }
            }
        }

        public object Max
        {
            get { return max; }
            set { max = MyConvert.ConvertTo<TValue>(value); }
        }

        public object Min
        {
            get { return min; }
            set { min = MyConvert.ConvertTo<TValue>(value); }
        }

        public object NewValue
        {
            get { return newValue; }
            set { newValue = MyConvert.ConvertTo<TValue>(value); }
        }

        public object OldValue
        {
            get { return oldValue; }
        }

        public bool IsSetp { get; set; }

        #endregion
    }
}
