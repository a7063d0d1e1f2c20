/*
 * Holds a static map from each AreaType to a fixed English label, Area1 through Area8, built once
 * by the static constructor.
 */
using System.Collections.Generic;
using DSP.Models;

namespace DSP.ViewModels
{
    public class EnumAreaTypeClass
    {
        public static Dictionary<AreaType, string> AreaTypeDic { get; private set; }
        static EnumAreaTypeClass()
        {
            init();
        }
        static void init()
        {
            // The labels are not language-dependent. Indexing with an AreaType that has no entry
            // throws KeyNotFoundException.
            AreaTypeDic = new Dictionary<AreaType, string>()
            {
                    {AreaType.AREA1,"Area1"},
                    {AreaType.AREA2,"Area2"},
                    {AreaType.AREA3,"Area3"},
                    {AreaType.AREA4,"Area4"},
                    {AreaType.AREA5,"Area5"},
                    {AreaType.AREA6,"Area6"},
                    {AreaType.AREA7,"Area7"},
                    {AreaType.AREA8,"Area8"}
                   };
        }
    }
}
