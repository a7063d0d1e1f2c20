/*
 * Holds a static map from CodingType to its label, limited to Hex and Ascii and built once by the
 * static constructor.
 */
using System.Collections.Generic;
using System.Text;
using DSP.Models;

namespace DSP.ViewModels
{
    public class EnumCodingTypeClass
    {
        public static Dictionary<CodingType, string> CodingTypeDic { get; private set; }
        static EnumCodingTypeClass()
        {
            Init();
        }
        static void Init()
        {
            CodingTypeDic = new Dictionary<CodingType, string>();
            CodingTypeDic.Add(CodingType.Hex, "Hex");
            CodingTypeDic.Add(CodingType.Ascii, "Ascii");
        }
    }
}
