/*
 * Maps each command code to its display label, taking the hex label from application resources and
 * using a fixed ASCII label.
 */
using DSP.Models;
using System.Collections.Generic;
using System.Windows;

namespace DSP.ViewModels
{
    public class EnumCMDCodeClass
    {
        public  static Dictionary<EnumCode, string> CMDCodeList { get; private set; }

        static EnumCMDCodeClass()
        {
            init();
        }
        /// <summary>
        /// Each call builds a new dictionary, rereading the Hex resource.
        /// </summary>
        public static void init()
        {
            CMDCodeList = new Dictionary<EnumCode, string>
            {
                { EnumCode.HEX, Application.Current.TryFindResource("Hex").ToString() },
                { EnumCode.ASCII, "ASCII" },                
            };
        }
    }
}
