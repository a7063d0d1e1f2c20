/*
 * Builds the localized, int-keyed list of start presets once in the static constructor; calling
 * init again replaces it with the texts found in the current application resources.
 */
using System.Collections.Generic;
using System.Windows;

namespace DSP.ViewModels
{
    public class EnumStartPresetClass
    {
        public static Dictionary<int, string> StringPresetDic { get; private set; }
        static EnumStartPresetClass()
        {
            init();
        }

        public static void init()
        {
            // Keys 0 to 15 map to resources preset1 to preset16, so key n shows the text for
            // preset n+1; for example, key 9 shows preset10. Key -1 selects the lastPreset text,
            // giving 17 entries. Each resource key must exist, because ToString is called on every
            // lookup result.
            StringPresetDic = new Dictionary<int, string> { 
                { 0, Application.Current.TryFindResource("preset1").ToString()}, 
                { 1, Application.Current.TryFindResource("preset2").ToString()}, 
                { 2, Application.Current.TryFindResource("preset3").ToString()}, 
                { 3, Application.Current.TryFindResource("preset4").ToString()}, 
                { 4, Application.Current.TryFindResource("preset5").ToString()}, 
                { 5, Application.Current.TryFindResource("preset6").ToString()}, 
                { 6, Application.Current.TryFindResource("preset7").ToString()}, 
                { 7, Application.Current.TryFindResource("preset8").ToString()},
                { 8, Application.Current.TryFindResource("preset9").ToString()},
                { 9, Application.Current.TryFindResource("preset10").ToString()},
                { 10, Application.Current.TryFindResource("preset11").ToString()},
                { 11, Application.Current.TryFindResource("preset12").ToString()},
                { 12, Application.Current.TryFindResource("preset13").ToString()},
                { 13, Application.Current.TryFindResource("preset14").ToString()},
                { 14, Application.Current.TryFindResource("preset15").ToString()},
                { 15, Application.Current.TryFindResource("preset16").ToString()},
                { -1, Application.Current.TryFindResource("lastPreset").ToString()}
            }; 
        }
    }
}
