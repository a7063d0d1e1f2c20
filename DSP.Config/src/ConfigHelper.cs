/*
 * Resolves each application file path from the running executable's folder and loads what those
 * files hold: default parameter byte arrays, JSON customization and version text, module
 * configuration text and an XML version list. The byte arrays, the version list and the lookup
 * tables are cached lazily in static fields and rebuilt while the cache is null or empty. The path
 * and text properties are recomputed on every access. ReadText and ReadDefaultData turn a missing
 * file into empty text or null instead of throwing, whereas ReadConfig throws on a malformed XML
 * file. PresetFileExt gives its customized value only after ReadPackageInfoData has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Diagnostics;
using DSP.Common;

namespace DSP.Config
{
    /// <summary>
    /// 读取配置文件帮助类
    /// </summary>
    public class ConfigHelper
    {
        #region PackageInfoData

        /// <summary>
        /// Stays null until ReadPackageInfoData finds non-empty text, and PresetFileExt falls back
        /// to the plain extension while it is null, so call ReadPackageInfoData at startup before
        /// building file names.
        /// </summary>
        public static PackageInfo PackageInfoData = null;//定制化信息

        /// <summary>
        /// 读取定制化信息
        /// </summary>
        public static void ReadPackageInfoData()
        {
            // A missing or unreadable file gives empty text here, so the branch is skipped and
            // PackageInfoData keeps its previous value, which is null on the first call.
            var json = GetPackageInfo();
            if (!string.IsNullOrEmpty(json))
            {
                PackageInfoData = JsonHelper.JsonToObject<PackageInfo>(json);
            }
        }

        /// <summary>
        /// 读取版本信息
        /// </summary> 
        public static List<SchemeDetail> ReadVerInfoData()
        {
            // Reads the file again on every call; unlike PackageInfoData, nothing is cached.
            var json = GetVerInfo();
            if (!string.IsNullOrEmpty(json))
            {
                return JsonHelper.JsonToObject<List<SchemeDetail>>(json);
            }
            // Returns null, not an empty list, when the file is missing, unreadable or empty, so
            // callers must check for null before iterating.
            return null;
        }

        /// <summary>
        /// 获取默认预置参数后缀名：副厂英文名小写+dsp
        /// </summary>
        public static String PresetFileExt
        {
            get
            {
                string ext = "dsp";
                if (PackageInfoData != null)
                {
                    // Example: name_en "XY" gives "xydsp"; with no package info the result is just
                    // "dsp".
                    ext = PackageInfoData.companyInfo.name_en.ToLower() + ext;
                }
                return ext;
            }
        }

        /// <summary>
        /// 用户界面配置工程文件后缀名
        /// </summary>
        public static string UserFileExt = "ui";
        #endregion
        #region 读取默认参数文件
        /// <summary>
        /// 默认参数数据
        /// </summary>
        private static byte[] defaultData = null;

        public static byte[] DefaultData
        {
            get
            {
                // Reloads while the cache is null or empty. ReadDefaultData returns null for a
                // missing file, so every access retries the disk until the file appears, and a
                // zero-length file is reread on each access.
                if (defaultData == null || defaultData.Length == 0)
                {
                    defaultData = ReadDefaultData(DefaultNoramlParamPath);
                }
                return defaultData;
            }
        }


        /// <summary>
        /// NoDante默认参数数据
        /// </summary>
        private static byte[] defaultNoDanteData = null;

        public static byte[] DefaultNoDanteData
        {
            get
            {
                // Same lazy reload rule as DefaultData, over nodante_normal.dsp.
                if (defaultNoDanteData == null || defaultNoDanteData.Length == 0)
                {
                    defaultNoDanteData = ReadDefaultData(NoDanteNoramlParamPath);
                }
                return defaultNoDanteData;
            }
        }


        /// <summary>
        ///4Dante默认参数数据
        /// </summary>
        private static byte[] defaultData_4aec = null;

        public static byte[] DefaultData_4aec
        {
            get
            {
                // Same lazy reload rule as DefaultData, over default_4aec.dsp.
                if (defaultData_4aec == null || defaultData_4aec.Length == 0)
                {
                    defaultData_4aec = ReadDefaultData(Default4AecParamPath);
                }
                return defaultData_4aec;
            }
        }

        /// <summary>
        /// NoDante44DA默认参数数据
        /// </summary>
        private static byte[] defaultNoDanteData_44DA = null;

        public static byte[] DefaultNoDanteData_44DA
        {
            get
            {
                // Same lazy reload rule as DefaultData, over nodante_44da.dsp.
                if (defaultNoDanteData_44DA == null || defaultNoDanteData_44DA.Length == 0)
                {
                    defaultNoDanteData_44DA = ReadDefaultData(NoDante44DAParamPath);
                }
                return defaultNoDanteData_44DA;
            }
        }

        /// <summary>
        /// 44DA默认参数数据
        /// </summary>
        private static byte[] defaultData_44DA = null;

        public static byte[] DefaultData_44DA
        {
            get
            {
                // Same lazy reload rule as DefaultData, over default_44da.dsp.
                if (defaultData_44DA == null || defaultData_44DA.Length == 0)
                {
                    defaultData_44DA = ReadDefaultData(Default44DAParamPath);
                }
                return defaultData_44DA;
            }
        }

        /// <summary>
        /// 64D默认参数数据
        /// </summary>
        private static byte[] defaultData_64D = null;

        public static byte[] DefaultData_64D
        {
            get
            {
                // Same lazy reload rule as DefaultData, over default_64d.dsp.
                if (defaultData_64D == null || defaultData_64D.Length == 0)
                {
                    defaultData_64D = ReadDefaultData(Default64DParamPath);
                }
                return defaultData_64D;
            }
        }
        #endregion
        #region 读取软件版本定制化LOGO
        /// <summary>
        /// Backing store for VerConfigs only; it is private, so the list can be replaced only by
        /// the getter's first load.
        /// </summary>
        private static List<VerConfig> verConfigs { get; set; }

        public static List<VerConfig> VerConfigs
        {
            get
            {
                // The list is loaded once; after a non-null result it is kept even if
                // VerConfig.xml changes later. ReadConfig throws when the file is malformed, so
                // reading this property can throw.
                if (verConfigs == null)
                {
                    verConfigs = ReadConfig<List<VerConfig>>(VerConfigFileName);
                }
                return verConfigs;
            }
        }
        #endregion


        #region DSP模块类型
        /// <summary>
        ///  DSP模块类型
        /// </summary>
        public static Dictionary<EnumDspType, string> dicDspType = null;
        /// <summary>
        /// DSP模块类型
        /// </summary>
        public static Dictionary<EnumDspType, string> DicDspType
        {
            get
            {
                // The table is built on first use, or again when the public field has been set to
                // null or emptied. A non-empty dictionary assigned to dicDspType from outside is
                // returned as it is.
                if (dicDspType == null || dicDspType.Count == 0)
                {
                    dicDspType = new Dictionary<EnumDspType, string>();
                    dicDspType.Add(EnumDspType.INPUTSOURCE, "InputSource");
                    dicDspType.Add(EnumDspType.EXPANDER, "Expander");
                    dicDspType.Add(EnumDspType.COMPRESS, "Compress");
                    dicDspType.Add(EnumDspType.AGC, "AGC");
                    // Variants of one module family share a display key: PEQ_5, PEQ_8 and PEQ_12
                    // all map to "PEQ", and the same holds for AFC, GEQ and the two automixer
                    // types.
                    dicDspType.Add(EnumDspType.PEQ_5, "PEQ");
                    dicDspType.Add(EnumDspType.PEQ_8, "PEQ");
                    dicDspType.Add(EnumDspType.PEQ_12, "PEQ");
                    dicDspType.Add(EnumDspType.AFC_8, "AFC");
                    dicDspType.Add(EnumDspType.AFC_12, "AFC");
                    dicDspType.Add(EnumDspType.AFC_16, "AFC");
                    dicDspType.Add(EnumDspType.AUTOMIXER, "AutoMixer");
                    dicDspType.Add(EnumDspType.GATE_AUTOMIXER, "AutoMixer");
                    dicDspType.Add(EnumDspType.AECSELECTOR, "AECSelector");
                    // AEC1 to AEC4 and ANS all map to "AEC", and ANSSELECTOR shares "AECSelector"
                    // with AECSELECTOR, so a display name cannot be mapped back to a single type.
                    dicDspType.Add(EnumDspType.AEC1, "AEC");
                    dicDspType.Add(EnumDspType.AEC2, "AEC");
                    dicDspType.Add(EnumDspType.AEC3, "AEC");
                    dicDspType.Add(EnumDspType.AEC4, "AEC");
                    dicDspType.Add(EnumDspType.ANSSELECTOR, "AECSelector");
                    dicDspType.Add(EnumDspType.ANS, "AEC");
                    dicDspType.Add(EnumDspType.MAINMIXER, "MainMixer");
                    dicDspType.Add(EnumDspType.XOVER, "XOver");
                    dicDspType.Add(EnumDspType.DELAY, "Delay");
                    dicDspType.Add(EnumDspType.LIMITER, "Limiter");
                    dicDspType.Add(EnumDspType.OUTPUTSOURCE, "OutputSource");
                    dicDspType.Add(EnumDspType.SYSTEMSETTING, "SystemSetting");
                    dicDspType.Add(EnumDspType.DUCKER, "Ducker");
                    dicDspType.Add(EnumDspType.GATE, "Gate");
                    dicDspType.Add(EnumDspType.SPL, "SPL");
                    dicDspType.Add(EnumDspType.GEQ_10, "GEQ");
                    dicDspType.Add(EnumDspType.GEQ_15, "GEQ");
                    dicDspType.Add(EnumDspType.GEQ_31, "GEQ");
                }
                // MAIN, AFC_EXT, NULL and every name after NULL have no entry. The indexer throws
                // KeyNotFoundException for them, so use TryGetValue when the type is not known in
                // advance.
                return dicDspType;
            }
        }
        #endregion

        #region DSP模块CPU比例
        /// <summary>
        /// DSP模块CPU比例
        /// </summary>
        private static Dictionary<EnumDspType, double> dicDspCPU = null;

        /// <summary>
        /// DSP模块CPU比例
        /// </summary>
        public static Dictionary<EnumDspType, double> DicDspCPU
        {
            get
            {
                // Costs are listed only for processing modules. INPUTSOURCE, OUTPUTSOURCE, both
                // automixers, the AEC and ANS types, MAINMIXER, SYSTEMSETTING, MAIN and AFC_EXT
                // are absent, so look them up with TryGetValue.
                if (dicDspCPU == null || dicDspCPU.Count == 0)
                {
                    dicDspCPU = new Dictionary<EnumDspType, double>();
                    dicDspCPU.Add(EnumDspType.EXPANDER, 0.456);
                    dicDspCPU.Add(EnumDspType.COMPRESS, 0.108);
                    dicDspCPU.Add(EnumDspType.AGC, 0.456);
                    dicDspCPU.Add(EnumDspType.PEQ_5, 0.414);
                    dicDspCPU.Add(EnumDspType.PEQ_8, 0.552);
                    dicDspCPU.Add(EnumDspType.PEQ_12, 0.792);
                    // The AFC variants rise 0.648, 0.900 and 1.155 here, while DicDspMem gives all
                    // three 257.
                    dicDspCPU.Add(EnumDspType.AFC_8, 0.648);
                    dicDspCPU.Add(EnumDspType.AFC_12, 0.900);
                    dicDspCPU.Add(EnumDspType.AFC_16, 1.155);
                    dicDspCPU.Add(EnumDspType.XOVER, 0.594);
                    dicDspCPU.Add(EnumDspType.DELAY, 0.438);
                    dicDspCPU.Add(EnumDspType.LIMITER, 0.108);
                    dicDspCPU.Add(EnumDspType.DUCKER, 0.420);
                    dicDspCPU.Add(EnumDspType.GATE, 0.093);
                    dicDspCPU.Add(EnumDspType.SPL, 2.232);
                    dicDspCPU.Add(EnumDspType.GEQ_10, 0.672);
                    dicDspCPU.Add(EnumDspType.GEQ_15, 1.056);
                    dicDspCPU.Add(EnumDspType.GEQ_31, 2.064);
                }
                return dicDspCPU;
            }
        }
        #endregion

        #region DSP模块FIFO余量

        /// <summary>
        /// DSP模块FIFO余量
        /// </summary>
        private static Dictionary<EnumDspType, int> dicDspMem = null;

        /// <summary>
        /// DSP模块FIFO余量
        /// </summary>
        public static Dictionary<EnumDspType, int> DicDspMem
        {
            get
            {
                // Uses exactly the same key set as DicDspCPU (18 types), so any type with a CPU
                // share also has a memory entry. The values here are whole numbers rather than
                // fractions.
                if (dicDspMem == null || dicDspMem.Count == 0)
                {
                    dicDspMem = new Dictionary<EnumDspType, int>();
                    dicDspMem.Add(EnumDspType.EXPANDER, 38);
                    dicDspMem.Add(EnumDspType.COMPRESS, 49);
                    dicDspMem.Add(EnumDspType.AGC, 43);
                    dicDspMem.Add(EnumDspType.PEQ_5, 83);
                    dicDspMem.Add(EnumDspType.PEQ_8, 122);
                    dicDspMem.Add(EnumDspType.PEQ_12, 174);
                    dicDspMem.Add(EnumDspType.AFC_8, 257);
                    dicDspMem.Add(EnumDspType.AFC_12, 257);
                    dicDspMem.Add(EnumDspType.AFC_16, 257);
                    dicDspMem.Add(EnumDspType.XOVER, 133);
                    dicDspMem.Add(EnumDspType.DELAY, 10);
                    dicDspMem.Add(EnumDspType.LIMITER, 49);
                    dicDspMem.Add(EnumDspType.DUCKER, 44);
                    dicDspMem.Add(EnumDspType.GATE, 45);
                    dicDspMem.Add(EnumDspType.SPL, 4291);
                    dicDspMem.Add(EnumDspType.GEQ_10, 148);
                    dicDspMem.Add(EnumDspType.GEQ_15, 213);
                    dicDspMem.Add(EnumDspType.GEQ_31, 421);
                }
                return dicDspMem;
            }
        }
        #endregion

        #region 文件路径
        /// <summary>
        /// PC程序目录
        /// </summary>
        public static string ProgressPath
        {
            get
            {
                // Gives the directory of the running executable, not the current working
                // directory. The process is queried again on every access, so each path property
                // below repeats this lookup.
                string path = Process.GetCurrentProcess().MainModule.FileName;
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// 当前主题文件
        /// </summary>
        public static string DefaultThemePath
        {
            get
            {
                // Every path is built from ProgressPath plus a relative part that uses backslash
                // separators.
                return Path.Combine(ProgressPath, @"Config\PCTheme.txt");
            }
        }

        /// <summary>
        /// 默认预置参数文件（有danate）
        /// </summary>
        public static string DefaultNoramlParamPath
        {
            get
            {
                // DefaultData reads this file; each other default_* or nodante_* path feeds the
                // Default* array of the same variant.
                return Path.Combine(ProgressPath, @"Config\default_normal.dsp");
            }
        }

        /// <summary>
        /// 默认预置参数文件（无danate）
        /// </summary>
        public static string NoDanteNoramlParamPath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\nodante_normal.dsp");
            }
        }

        /// <summary>
        /// 4DANTE默认预置参数文件（有danate 无 mic/Line input）
        /// </summary>
        public static string Default4AecParamPath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\default_4aec.dsp");
            }
        }


        /// <summary>
        /// 默认预置参数文件（有danate）
        /// </summary>
        public static string Default44DAParamPath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\default_44da.dsp");
            }
        }

        /// <summary>
        /// NoDante默认预置参数文件【44DA】
        /// </summary>
        public static string NoDante44DAParamPath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\nodante_44da.dsp");
            }
        }


        /// <summary>
        /// 默认预置参数文件（有danate）
        /// </summary>
        public static string Default64DParamPath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\default_64d.dsp");
            }
        }

        /// <summary>
        /// DSP模块可配置路径
        /// </summary>
        public static string NormalModulePath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\NormalModule.json");
            }
        }

        /// <summary>
        /// 4AEC模块可配置路径
        /// </summary>
        public static string ModulePath_4aec
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\4AecModule.json");
            }
        }

        /// <summary>
        /// 44DA设备模块可配置路径
        /// </summary>
        public static string Type44DAModulePath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\Type44DAModule.json");
            }
        }

        /// <summary>
        /// 64D设备模块可配置路径
        /// </summary>
        public static string Type64DModulePath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\Type64DModule.json");
            }
        }

        /// <summary>
        /// 用户编辑工具路径
        /// </summary>
        public static string UserEditPath
        {
            get
            {
                return Path.Combine(ProgressPath, @"UserEdit\User.exe");
            }
        }

        /// <summary>
        /// 面板编辑工具路径
        /// </summary>
        public static string PannelExePath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Pannel\Pannel.exe");
            }
        }

        /// <summary>
        /// 依赖升级程序
        /// </summary>
        public static string DepUpgradePath
        {
            get
            {
                return Path.Combine(ProgressPath, @"DepUpgrade\DepUpgrade.exe");
            }
        }

        /// <summary>
        /// 帮助文件路径
        /// </summary>
        public static string HelpFilePath
        {
            get
            {
                return Path.Combine(ProgressPath, @"Help.pdf");
            }
        }

        /// <summary>
        /// 版本配置信息文件路径
        /// </summary>
        public static string VerConfigFileName
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\VerConfig.xml");
            }
        }
        /// <summary>
        /// 界面设计模板文件路径
        /// </summary>
        public static string TemplateConfigFileName
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\TemplateConfig.json");
            }
        }
        /// <summary>
        /// 定制化信息文件路径
        /// </summary>
        public static string PackageInfoFileName
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\config.data");
            }
        }

        /// <summary>
        ///  日志文件路径
        /// </summary>
        public static string LogInfoFileName
        {
            get
            {
                // Combines to a folder named Log, with no file name.
                return Path.Combine(ProgressPath, "Log");
            }
        }

        /// <summary>
        /// 版本定制化文件路径
        /// </summary>
        public static string VerInfoFileName
        {
            get
            {
                return Path.Combine(ProgressPath, @"Config\verConfig.data");
            }
        }

        /// <summary>
        /// DSP模块可配置文本内容
        /// </summary>
        public static string NormalModuleData
        {
            get
            {
                // Rereads the file on every access and gives an empty string when it is missing or
                // unreadable; the other *ModuleData properties behave the same way for their own
                // files.
                return ReadText(NormalModulePath);
            }
        }
        /// <summary>
        /// 4AEC模块可配置文本内容
        /// </summary>
        public static string ModuleData_4aec
        {
            get
            {
                return ReadText(ModulePath_4aec);
            }
        }
        /// <summary>
        /// 44DA模块可配置文本内容
        /// </summary>
        public static string Type44DAModuleData
        {
            get
            {
                return ReadText(Type44DAModulePath);
            }
        }
        /// <summary>
        /// 64D模块可配置文本内容
        /// </summary>
        public static string Type64DModuleData
        {
            get
            {
                return ReadText(Type64DModulePath);
            }
        }
        #endregion

        #region 读取配置文件
        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="filePath"></param>
        public static void SaveConfig(object file, string filePath)
        {
            // The serializer is built from the object's runtime type, so a derived object is
            // written with its own members, and ReadConfig must be given that same type to read it
            // back.
            XmlSerializer xmlSerializer = new XmlSerializer(file.GetType());
            // FileMode.Create replaces the contents of an existing file; the target directory must
            // already exist.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                xmlSerializer.Serialize(fs, file);
            }
        }

        /// <summary>
        /// 读取文本内容
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string ReadText(string filePath)
        {
            // Any exception, such as access denied or a bad path, is caught and reported as an
            // empty string, the same result as a missing file.
            try
            {
                string data = string.Empty;
                if (File.Exists(filePath))
                {
                    data = File.ReadAllText(filePath);
                }
                return data;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #region Package、VerInfo信息
        /// <summary>
        /// 获取本地定制数据
        /// </summary>
        /// <returns></returns>
        public static string GetPackageInfo()
        {
            return ReadText(PackageInfoFileName);
        }

        /// <summary>
        /// 获取本地定制数据
        /// </summary>
        /// <returns></returns>
        public static string GetVerInfo()
        {
            return ReadText(VerInfoFileName);
        }
        #endregion
        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static T ReadConfig<T>(string filePath) where T : class
        {
            // When the file exists, it is deserialized from disk and any failure is rethrown with
            // the serializer's message appended and the original kept as InnerException.
            if (File.Exists(filePath))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        return xmlSerializer.Deserialize(fs) as T;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("配置文件不正确: " + ex.Message, ex);
                }
            }
            else
            {
                // When no file exists, the same path string is used as a manifest resource name in
                // this assembly, so a resource must be embedded under exactly that name.
                // Exceptions on this branch are not wrapped.
                Assembly assembly = Assembly.GetExecutingAssembly();
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                using (Stream stream = assembly.GetManifestResourceStream(filePath))
                {
                    return xmlSerializer.Deserialize(stream) as T;
                }
            }
        }
        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static byte[] ReadDefaultData(string fileName)
        {
            // Returns the whole file as bytes, or null when it is absent; the Default* properties
            // treat null as "not loaded" and try again on their next access.
            if (File.Exists(fileName))
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, data.Length);
                    return data;
                }
            }
            else
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 计算程序启动耗时时间
        /// </summary>
        public static Stopwatch StopwatchTimer = Stopwatch.StartNew();
    }
}
