/*
 * Holds a static map from SpeakerLevel to a display label, High, Mid and Low, built once by the
 * static constructor in the language chosen in the package configuration.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using DSP.Models;
using SimpleMvvmToolkit;
using System.Windows;
using DSP.Config;

namespace DSP.ViewModels
{
    /// <summary>
    /// 扬声器分级
    /// </summary>
    public class EnumSpeakerLevelClass
    {
        public static Dictionary<SpeakerLevel, string> SpeakerLevelDic { get; private set; }
        static EnumSpeakerLevelClass()
        {
            Init();
        }
        static void Init()
        {
            SpeakerLevelDic = new Dictionary<SpeakerLevel, string>();

            // The language is read once, at type initialization, so a later change to
            // defaultLanguage does not rebuild the labels. Only EN gives English; TW and every
            // other language share the same Chinese labels.
            switch (ConfigHelper.PackageInfoData.defaultLanguage)
            {
                case Enum_Language.EN:
                    SpeakerLevelDic.Add(SpeakerLevel.High, "High");
                    SpeakerLevelDic.Add(SpeakerLevel.Mid, "Mid");
                    SpeakerLevelDic.Add(SpeakerLevel.Low, "Low");
                    break;
                case Enum_Language.TW:
                    SpeakerLevelDic.Add(SpeakerLevel.High, "高");
                    SpeakerLevelDic.Add(SpeakerLevel.Mid, "中");
                    SpeakerLevelDic.Add(SpeakerLevel.Low, "低");
                    break;
                default:
                    SpeakerLevelDic.Add(SpeakerLevel.High, "高");
                    SpeakerLevelDic.Add(SpeakerLevel.Mid, "中");
                    SpeakerLevelDic.Add(SpeakerLevel.Low, "低");
                    break;
            }
        }
    }
}
