using NAudio;
using DSP.Models;
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DSP.Models
{
    /// <summary>
    /// 参数复位服务类
    /// 用于对模拟参数进行复位功能
    /// </summary>
    public class ParamResetService
    {
        /// <summary>
        /// 初始化参数复位服务。
        /// 在程序启动阶段使用
        /// </summary>
        public static void Init()
        {
        }
        

        /// <summary>
        /// DSP参数备份词典
        /// </summary>
        public static Dictionary<string, List<BaseParam>> DspParamBackupDic { get; private set; }

        /// <summary>
        /// The dictionary is created here, so it is empty rather than null before the first
        /// UpdateBackupParamDic; only this constructor assigns it.
        /// </summary>
        static ParamResetService()
        {
            DspParamBackupDic = new Dictionary<string, List<BaseParam>>();
        }

        static void CurrentVertex_SaveTopoed(object sender, EventArgs e)
        {
            UpdateBackupParamDic();
        }

        static void CurrentVertex_LoadTopoed(object sender, NetEventArgs e)
        {
            UpdateBackupParamDic();
        }

        static void CurrentVertex_ValueOverFlowed(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 更新备份参数字典
        /// </summary>
        public static void UpdateBackupParamDic()
        {
            // Clearing first drops keys no longer in ParamManager.NMCDspParamDic, so the backup holds
            // exactly the current keys.
            DspParamBackupDic.Clear();
            foreach (KeyValuePair<string, List<BaseParam>> kp in ParamManager.NMCDspParamDic)
            {
                // Each entry is a new list holding the result of Clone for every parameter, rather
                // than the live list.
                DspParamBackupDic.Add(kp.Key, kp.Value.Select(p => (BaseParam)p.Clone()).ToList());
            }
        }

    }

}
