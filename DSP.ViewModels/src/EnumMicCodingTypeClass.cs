/*
 * Holds a static map from CodingType to its label. It matches EnumCodingTypeClass but adds
 * AiSpeech, built once by the static constructor.
 */
using System.Collections.Generic;
using System.Text;
using DSP.Models;

namespace DSP.ViewModels
{
    public class EnumMicCodingTypeClass
    {
        public static Dictionary<CodingType, string> CodingTypeDic { get; private set; }
        static EnumMicCodingTypeClass()
        {
            Init();
        }
        static void Init()
        {
            CodingTypeDic = new Dictionary<CodingType, string>();
            CodingTypeDic.Add(CodingType.Hex, "Hex");
            CodingTypeDic.Add(CodingType.Ascii, "Ascii");
            CodingTypeDic.Add(CodingType.AiSpeech, "AiSpeech");
        }
    }
}
