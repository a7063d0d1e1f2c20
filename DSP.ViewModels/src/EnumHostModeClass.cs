/*
 * Holds a static map from host mode number to a label read from the application's WPF resources: 0
 * is double host mode, 1 is single host mode.
 */
using System.Collections.Generic;
using System.Windows;

namespace DSP.ViewModels
{
    public class EnumHostModeClass
    {
        public static Dictionary<int, string> StringHostModeDic { get; private set; }
        static EnumHostModeClass()
        {
            init();
        }
        public static void init()
        {
            // A missing resource key makes TryFindResource return null and ToString throw. Inside
            // the static constructor, that surfaces as a TypeInitializationException. Because init
            // is public, the labels can be rebuilt from the current resources.
            StringHostModeDic = new Dictionary<int, string>()
            {
                { 0, Application.Current.TryFindResource("doubleHostMode").ToString()},
                { 1, Application.Current.TryFindResource("singleHostMode").ToString()}
            };
        }
    }
}
