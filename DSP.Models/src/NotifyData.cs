/*
 * Base for parameter models that sync with a device. It carries the device IP and type, requires
 * subclasses to convert to and from device structs, and flattens their tagged values into a list.
 * InitCompileDic walks the public fields and properties marked with CompileAttribute and uses
 * GetSyncType to tell single values from nested models and collections. It recurses into nested
 * ones, building an index path for each value. GetDiff and UpdateByteDataFromDevice work on the
 * raw byte image held in BytesData: the first finds the changed span, and the second writes device
 * bytes into it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Collections;
using DSP.Config;
using System.ComponentModel;

namespace DSP.Models
{
    /// <summary>
    /// 数据修改通知基类
    /// </summary>
    [Serializable]
    public abstract class NotifyData : IDisposable
    {
        private IPAddress devIP;

        public IPAddress DevIP
        {
            get { return devIP; }
            set { devIP = value; }
        }

        public EnumDeviceType DeviceType;
        public abstract object FillAudioStruct();
        public abstract void FillParams(object Aud_struct);



        [Browsable(false)]
        public string Path { get; set; }
        /// <summary>
        /// Raw byte image of the model; UpdateByteDataFromDevice writes into it, so it must be
        /// allocated and long enough before that call.
        /// </summary>
        public byte[] BytesData;

        /// <summary>
        /// StructType reads the first RelaTypeAttribute on the runtime type, inherited ones
        /// included, and is null when there is none.
        /// </summary>
        [Browsable(false)]
        public Type StructType
        {
            get
            {
                RelaTypeAttribute[] ss = (RelaTypeAttribute[])GetType().GetCustomAttributes(typeof(RelaTypeAttribute), true);
                if (ss.Length > 0)
                {
                    return ss[0].RelativeStruct;
                }
                return null;
            }
        }
        public abstract void ResetParam();
        /// <summary>
        /// 给某个对象进行分类
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static SyncType GetSyncType(object obj)
        {
            // An INotifyValue counts as SimpleObj only when its Value is a string or a value type;
            // otherwise it falls through to the later checks.
            if (obj is INotifyValue)
            {
                if (((INotifyValue)obj).Value is string || ((INotifyValue)obj).Value.GetType().IsValueType)
                {
                    return SyncType.SimpleObj;
                }
            }
            if (obj is NotifyData)
            {
                return SyncType.ComplexObj;
            }
            // Collections are classified by their first item only, so a list mixing kinds takes
            // the kind of item 0. Arrays count as IList, so a two-dimensional grid of NotifyValue
            // cells is a SimpleCollection. An empty list, or one whose first item classifies as
            // anything else, gives None.
            if (obj is IList)
            {
                if ((obj as IList).Count > 0)
                {

                    IEnumerator ie = ((IList)obj).GetEnumerator();
                    ie.MoveNext();
                    object item = ie.Current;
                    SyncType type = GetSyncType(item);

                    switch (type)
                    {

                        case SyncType.SimpleObj:
                            {
                                return SyncType.SimpleCollection;
                            }
                        case SyncType.ComplexObj:
                        case SyncType.ComplexCollection:
                            {
                                return SyncType.ComplexCollection;
                            }

                    }

                }
            }
            return SyncType.None;
        }

        /// <summary>
        /// Returns the first CompileAttribute on the member, inherited ones included, or null when
        /// there is none.
        /// </summary>
        private CompileAttribute GetCompile(MemberInfo item)
        {
            if (item == null)
            {
                return null;
            }
            object[] atts = item.GetCustomAttributes(typeof(CompileAttribute), true);
            if (atts.Length > 0)
            {
                return atts[0] as CompileAttribute;
            }
            return null;
        }

        #region 编绎参数项操作
        /// <summary>
        /// Flattens this model into NotifyValueInfo entries, one per single value reached through a
        /// CompileAttribute member. itemIndexList is the index path to this model, and parentType
        /// is the field type stamped on its direct values. Both pass unchanged into nested models,
        /// and the path gains one index per collection level. Members classified None, such as an
        /// empty list, add nothing.
        /// </summary>
        protected List<NotifyValueInfo> InitCompileDic(List<int> itemIndexList, CompileFiledType parentType)
        {
            List<NotifyValueInfo> dicNotifyValue = new List<NotifyValueInfo>();
            // Only public members are returned, in reflection's order, with fields before
            // properties. Each entry's FieldIndex comes from its attribute, not from its place in
            // the list.
            FieldInfo[] fieldinfos = this.GetType().GetFields();
            PropertyInfo[] propertyinfos = this.GetType().GetProperties();
            List<MemberInfo> fieldlist = new List<MemberInfo>();
            fieldlist.AddRange(fieldinfos.Cast<MemberInfo>());
            fieldlist.AddRange(propertyinfos.Cast<MemberInfo>());
            foreach (var item in fieldlist)
            {
                CompileAttribute compileAtt = GetCompile(item);
                if (compileAtt == null)//如果没有编绎行为则为预览参数
                {
                    continue;
                }
                object valueObj = null;
                if (item is FieldInfo)
                {
                    valueObj = (item as FieldInfo).GetValue(this);
                }
                else
                {
                    valueObj = (item as PropertyInfo).GetValue(this, null);
                }
                SyncType type = GetSyncType(valueObj);
                int Index = 0;
                switch (type)
                {
                    
                    
                    case SyncType.SimpleObj:
                        {
                            var m1 = new NotifyValueInfo(valueObj as INotifyValue);
                            m1.FieldInfo = new StructFieldInfo
                                               {
                                                   Type = parentType,
                                                   FieldIndex = compileAtt.StructFieldIndex,
                                                   FieldName = item.Name,
                                                   ObjectFileName = compileAtt.ObjectFileName,
                                                   ObjectFileName_En = compileAtt.ObjectFileName_En,
                                                   ObjectFileName_Tw = compileAtt.ObjectFileName_Tw,
                                                   ItemIndexs = itemIndexList.ToArray(),
                                                   DisplayDecimalOffset = compileAtt.DisplayDecimalOffset,
                                                   valueType = compileAtt.type,
                                                   NotSendToDevice = compileAtt.NotSendToDevice
                                               };

                            dicNotifyValue.Add(m1);
                            break;
                        }
                    case SyncType.ComplexObj:
                        {
                            dicNotifyValue.AddRange((valueObj as NotifyData).InitCompileDic(
                                itemIndexList, parentType));
                            break;
                        }
                    case SyncType.SimpleCollection:
                        {
                            // Index follows enumeration order, which for a two-dimensional array
                            // is row by row: in a grid with 4 inputs, cell [1,2] gets index 1*4+2
                            // = 6.
                            Index = 0;

                            foreach (var subitem in (valueObj as IList))
                            {
                                INotifyValue subitemValue = (INotifyValue)subitem;
                                var m1 = new NotifyValueInfo(subitemValue);
                                List<int> Indexs = new List<int>(itemIndexList);
                                Indexs.Add(Index);
                                m1.FieldInfo = new StructFieldInfo
                                                   {
                                                       Type = CompileFiledType.Collection,
                                                       FieldIndex = compileAtt.StructFieldIndex,
                                                       ObjectFileName_En = compileAtt.ObjectFileName_En,
                                                       ObjectFileName = compileAtt.ObjectFileName,
                                                       ObjectFileName_Tw = compileAtt.ObjectFileName_Tw,
                                                       FieldName = item.Name,
                                                       valueType = compileAtt.type,
                                                       ItemIndexs = Indexs.ToArray(),
                                                       DisplayDecimalOffset = compileAtt.DisplayDecimalOffset,
                                                       NotSendToDevice = compileAtt.NotSendToDevice
                                                   };
                                dicNotifyValue.Add(m1);
                                Index++;
                            }
                            break;
                        }
                    // Each nested model is expanded with its position appended to the path, and
                    // its direct values are typed as Collection.
                    case SyncType.ComplexCollection:
                        {
                            Index = 0;
                            foreach (var subitem in (valueObj as IList))
                            {
                                List<int> Indexs = new List<int>(itemIndexList);
                                Indexs.Add(Index);
                                dicNotifyValue.AddRange((subitem as NotifyData).InitCompileDic(
                                    Indexs, CompileFiledType.Collection));
                                Index++;
                            }
                            break;
                        }
                }
            }
            return dicNotifyValue;
        }

        #endregion

        #region 数据更新方法

        /// <summary>
        /// Copies the first length bytes of data into BytesData starting at offset; Array.Copy
        /// throws if either range runs past its array.
        /// </summary>
        public void UpdateByteDataFromDevice(int offset, byte[] data, int length)
        {
            Array.Copy(data, 0, BytesData, offset, length);
        }
        /// <summary>
        /// Returns, through offset and diffdata, the span from the first changed byte to the last,
        /// including unchanged bytes between runs; oldBytes must be at least as long as data.
        /// Example: old 00 00 00 00 00 against new 00 01 00 02 00 gives runs at 1 and 3, each of
        /// length 1, so offset is 1 and diffdata is 01 00 02. With no difference, both ref
        /// arguments keep their values.
        /// </summary>
        public void GetDiff(byte[] oldBytes, byte[] data, ref int offset, ref byte[] diffdata)
        {
            List<int> offsetList = new List<int>();
            List<int> lengthList = new List<int>();
            List<byte[]> bytesList = new List<byte[]>();
            int Beginindex = 0;
            int length = 0;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] != oldBytes[i])
                {
                    byte[] sss = new byte[data.Length - i];
                    sss[0] = data[i];
                    Beginindex = i;
                    int ssindex = 0;
                    // Extends the run until an equal byte or the end: an equal byte records the
                    // run and breaks, and the check below records a run that reached the end.
                    for (; i < data.Length; i++)
                    {
                        if (data[i] != oldBytes[i])
                        {
                            length++;
                            sss[ssindex] = data[i];
                            ssindex += 1;
                            continue;
                        }
                        offsetList.Add(Beginindex);
                        lengthList.Add(length);
                        length = 0;
                        break;
                    }
                    if (length > 0)
                    {
                        offsetList.Add(Beginindex);
                        lengthList.Add(length);
                        length = 0;
                    }
                }
            }
            if (offsetList.Count > 0)
            {
                offset = offsetList[0];
                // Length is the last run's end minus the first run's start: 3 + 1 - 1 = 3 in the
                // example above.
                int datalength = offsetList[offsetList.Count - 1] - offsetList[0] + lengthList[offsetList.Count - 1];
                diffdata = new byte[datalength];
                Array.Copy(data, offsetList[0], diffdata, 0, datalength);
            }
        }

        #endregion

        /// <summary>
        /// Has an empty body, so disposing has no effect.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
