/*
 * Maps a view-data type to a factory delegate that builds that view from a parameter dictionary,
 * so callers request a view by type and get an IViewData back. The public GetViewData overloads
 * read the live ParamManager.DspParamDic. GetBackUpViewData reads the clone snapshot that
 * ParamResetService.UpdateBackupParamDic fills in DspParamBackupDic. The only registered factory
 * is for InputSourceViewData, and it takes a channel number.
 */
using DSP.Models;
using System;
using System.Collections.Generic;

namespace DSP.Models
{
    /// <summary>
    /// 视图数据获取服务类
    /// </summary>
    public class ViewDataService
    {
        /// <summary>
        /// 视图数据键值对
        /// </summary>
        private static Dictionary<Type, Delegate> ViewDataFuncDic;

        /// <summary>
        /// 视图数据获取服务类静态构造函数
        /// </summary>
        static ViewDataService()
        {
            ViewDataFuncDic = new Dictionary<Type, Delegate>();
            // The factory is stored as a plain Delegate, so every lookup must cast it back to the
            // exact Func signature. This entry matches only the lookups that pass a channel
            // number.
            ViewDataFuncDic.Add(typeof(InputSourceViewData), new Func<Dictionary<String, List<BaseParam>>, int, IViewData>(GetInputSourceViewData));
        }

        /// <summary>
        /// 获取视图数据
        /// </summary>
        /// <param name="t">指定视图数据类型</param>
        /// <returns></returns>
        public static IViewData GetViewData(Type t)
        {
            if (ViewDataFuncDic.ContainsKey(t))
            {
                // The as-cast gives null when the registered delegate has another signature, as
                // the InputSourceViewData entry does, and the method then falls through to return
                // null.
                Func<Dictionary<string, List<BaseParam>>, IViewData> func = ViewDataFuncDic[t] as Func<Dictionary<string, List<BaseParam>>, IViewData>;
                if (func != null)
                {
                    return func(ParamManager.DspParamDic);
                }
            }
            return null;
        }

        /// <summary>
        /// 获取视图数据
        /// </summary>
        /// <param name="t">指定视图数据类型</param>
        /// <param name="ch">指定通道号</param>
        /// <returns></returns>
        public static IViewData GetViewData(Type t, int ch)
        {
            if (ViewDataFuncDic.ContainsKey(t))
            {
                // An unregistered type, or a delegate of a different shape, returns null instead
                // of throwing.
                Func<Dictionary<string, List<BaseParam>>, int, IViewData> func = ViewDataFuncDic[t] as Func<Dictionary<string, List<BaseParam>>, int, IViewData>;
                if (func != null)
                {
                    return func(ParamManager.DspParamDic, ch);
                }
            }
            return null;
        }

        /// <summary>
        /// 获取参数复位备份的视图数据。
        /// </summary>
        /// <typeparam name="T">指定视图数据类型</typeparam>
        /// <returns></returns>
        public static T GetBackUpViewData<T>() where T : class,IViewData,new()
        {
            // Uses the same lookup as GetViewData but against the backup snapshot, so the result
            // reflects the values cloned at the last UpdateBackupParamDic call.
            return GetViewData<T>(ParamResetService.DspParamBackupDic);
        }

        /// <summary>
        /// 获取参数复位备份的视图数据。
        /// </summary>
        /// <typeparam name="T">指定视图数据类型</typeparam>
        /// <param name="chanNumber">通道号</param>
        /// <returns></returns>
        public static T GetBackUpViewData<T>(Int32 chanNumber) where T : class,IViewData,new()
        {
            // Channel-number form of the backup lookup; it reaches GetInputSourceViewData for
            // InputSourceViewData.
            return GetViewData<T>(ParamResetService.DspParamBackupDic, chanNumber);
        }

        /// <summary>
        /// 获取视图数据(指定视图数据类型和视图数据来源) 
        /// </summary>
        /// <typeparam name="T">指定视图数据类型</typeparam>
        /// <param name="dspParamDic">指定视图数据来源</param>
        /// <returns></returns>
        private static T GetViewData<T>(Dictionary<string, List<BaseParam>> dspParamDic) where T : class,IViewData,new()
        {
            Type t = typeof(T);
            if (ViewDataFuncDic.ContainsKey(t))
            {
                Func<Dictionary<string, List<BaseParam>>, IViewData> func = ViewDataFuncDic[t] as Func<Dictionary<string, List<BaseParam>>, IViewData>;
                if (func != null)
                {
                    // as T yields null if the factory returns an IViewData of a different type
                    // than T.
                    return func(dspParamDic) as T;
                }
            }
            return default(T);
        }

        /// <summary>
        /// 获取视图数据(指定视图数据类型和视图数据来源，并指定通道号) 
        /// </summary>
        /// <typeparam name="T">指定视图数据类型</typeparam>
        /// <param name="dspParamDic">指定视图数据来源</param>
        /// <param name="chanNumber">通道号</param>
        /// <returns></returns>
        private static T GetViewData<T>(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber) where T : class, IViewData, new()
        {
            Type t = typeof(T);
            if (ViewDataFuncDic.ContainsKey(t))
            {
                Func<Dictionary<string, List<BaseParam>>, int, IViewData> func = ViewDataFuncDic[t] as Func<Dictionary<string, List<BaseParam>>, int, IViewData>;
                return func(dspParamDic, chanNumber) as T;
            }
            return default(T);
        }
        private static InputSourceViewData GetInputSourceViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber)
        {
            // Expects the dictionary to hold an InputSource key whose first entry is an
            // InputSource. A missing key, an empty list, a different type or a chanNumber outside
            // ChanInputList throws.
            ChanInput chan = ((InputSource)dspParamDic["InputSource"][0]).ChanInputList[chanNumber];
            // The view takes the selected channel's N_Freq, N_Mute, N_Sensitivity and N_Phant
            // members, and ChanNumber echoes the requested index.
            return new InputSourceViewData()
            {
                Freq = chan.N_Freq,
                Mute = chan.N_Mute,
                N_Sensitivity = chan.N_Sensitivity,
                Phant = chan.N_Phant,
                ChanNumber = chanNumber,
            };
        }
     
    }

}
