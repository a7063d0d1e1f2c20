using System.Collections.Generic;
using DSP.Models;

namespace DSP.ViewModels
{
    /// <summary>
    /// Labels for the eight areas. The initializer calls Add, so a repeated key throws while the
    /// type initializes.
    /// </summary>
    public class EnumAreaTypeClass
    {
        public static Dictionary<AreaType, string> AreaTypeDic { get; private set; }
        static EnumAreaTypeClass()
        {
            init();
        }
        static void init()
        {
            AreaTypeDic = new Dictionary<AreaType, string>()
            {
                    {AreaType.area1,"Area1"},
                    {AreaType.area2,"Area2"},
                    {AreaType.area3,"Area3"},
                    {AreaType.area4,"Area4"},
                    {AreaType.area5,"Area5"},
                    {AreaType.area6,"Area6"},
                    {AreaType.area7,"Area7"},
                    {AreaType.area8,"Area8"}
                   };
        }
    }
}
