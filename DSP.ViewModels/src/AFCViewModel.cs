/*
 * Gives the AFC views their data. A static lookup returns the AFC parameter object stored for a
 * device IP and DSP module index. Three static classes build short-keyed display lists for AFC
 * modes and AFC types from the application resources. Each list is built by its static constructor
 * and is replaced whenever its public init is called again.
 */
using DSP.Models;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net;
using System.Windows;

namespace DSP.ViewModels
{
    public class AFCViewModel 
    {
        public static AFC AFCModel(IPAddress DevIP, int dspIndex)
        {
            if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic.ContainsKey(dspIndex))
            {
                // The type test means a stored entry of another model type yields null instead of
                // throwing; a missing index also yields null.
                if (ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex] is AFC)
                    return ParamManagerCollection.DicParamManager[DevIP].DspParamDic[dspIndex] as AFC;
                else
                    return null;
            }
            return null;
        }
    }

    public class EnumAFCModeClass
    {
        public static Dictionary<short, string> ModeList { get; private set; }

        static EnumAFCModeClass()
        {
            init();
        }

        public static void init()
        {
            // Keys 0 to 3 are cast to short to match the dictionary. Application.Current must be
            // set, and every resource key must exist, since ToString is called on each
            // TryFindResource result.
            ModeList = new Dictionary<short, string>
            { 
                { (short)0, Application.Current.TryFindResource("bigmusicroom").ToString()}, 
                { (short)1, Application.Current.TryFindResource("smallmusicroom").ToString()}, 
                { (short)2, Application.Current.TryFindResource("bigvoiceroom").ToString()},  
                { (short)3, Application.Current.TryFindResource("smallvoiceroom").ToString()}}; 
        }
    }


    public class EnumAFCTypeClass
    {
        public static Dictionary<short, string> AFCTypeList { get; private set; }

        static EnumAFCTypeClass()
        {
            init();
        }

        public static void init()
        {
            AFCTypeList = new Dictionary<short, string> 
            { 
                { (short)0, Application.Current.TryFindResource("auto").ToString()}, 
                { (short)1, Application.Current.TryFindResource("manual").ToString()}
            }; 
        }
    }

    public class EnumAFCTypeClass_44D
    {
        public static Dictionary<short, string> AFCTypeList_44D { get; private set; }

        static EnumAFCTypeClass_44D()
        {
            init();
        }

        public static void init()
        {
            // Differs from AFCTypeList by inserting fixed at key 1, so manual is key 2 here but
            // key 1 in AFCTypeList.
            AFCTypeList_44D = new Dictionary<short, string> 
            { 
                { (short)0, Application.Current.TryFindResource("auto").ToString()}, 
                { (short)1, Application.Current.TryFindResource("fixed").ToString()},
                { (short)2, Application.Current.TryFindResource("manual").ToString()}
            }; 
        }
    }
}
