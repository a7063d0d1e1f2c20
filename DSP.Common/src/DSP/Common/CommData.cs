using System.Collections.Generic;

namespace DSP.Common
{
    /// <summary>
    /// 全局共享数据
    /// </summary>
    public class CommData
    {
        /// <summary>
        /// 当前界面语言：0中文，1英文，2繁体
        /// </summary>
        public static int CurrentLanguage = 0;

        /// <summary>
        /// 管理员用户名和密码：不能包含中文和空格
        /// </summary>
        public const string AdminCompile = @"^[^\u4e00-\u9fa5\s]*$";

        /// <summary>
        /// 版本方案（Config\verConfig.data）
        /// </summary>
        public static List<SchemeDetail> VerInfo;

        /// <summary>
        /// 待上传的用户界面数据
        /// </summary>
        public static byte[] UpgradeData;
    }
}
