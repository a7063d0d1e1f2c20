/*
 * Holds a static map from TransType (Response or Request) to a display label, built once by the
 * static constructor in the package's default language.
 */
using System.Collections.Generic;
using DSP.Models;
using SimpleMvvmToolkit;
using System.Windows;
using DSP.Config;

namespace DSP.ViewModels
{
    public class EnumTransportTypeClass
    {
        public static Dictionary<TransType, string> TransportDic { get; private set; }
        static EnumTransportTypeClass()
        {
            Init();
        }
        static void Init()
        {
            TransportDic = new Dictionary<TransType, string>();
            // Read once at type initialization. TW gives traditional-character labels, EN gives
            // English, and any other language falls to the simplified-character default.
            switch (ConfigHelper.PackageInfoData.defaultLanguage)
            {
                case Enum_Language.EN:
                    TransportDic.Add(TransType.Response, "Response");
                    TransportDic.Add(TransType.Request, "Request");
                    break;
                case Enum_Language.TW:
                    TransportDic.Add(TransType.Response, "主動上報");
                    TransportDic.Add(TransType.Request, "主動請求");
                    break;
                default:
                    TransportDic.Add(TransType.Response, "主动上报");
                    TransportDic.Add(TransType.Request, "主动请求");
                    break;
            }
        }
    }
}
