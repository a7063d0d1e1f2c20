/*
 * Keeps a static lookup from each command transport type (UDP, RS232, RS485) to its display text.
 * The static constructor fills it, and each call to init replaces the dictionary with a new
 * instance.
 */
using System.Collections.Generic;
using DSP.Models;

namespace DSP.ViewModels
{
    public class EnumCMDTypeClass
    {
        public static Dictionary<Enum_CMDType, string> CMDTypeList { get; private set; }

        static EnumCMDTypeClass()
        {
            init();
        }
 
        public static void init()
        {
            CMDTypeList = new Dictionary<Enum_CMDType, string>()
            {
                {Enum_CMDType.UDP,"UDP"},
                {Enum_CMDType.RS232,"RS232"},
                {Enum_CMDType.RS485,"RS485"}
            };
        }
    }
}
