// Stand-in for the Dante device query that Dante_DeviceInfo.xaml.cs calls before it opens the lock
// dialogs: the Dante control library that asked the receivers for all their information is not in
// the source, so this asks nothing and the list keeps what the devices last reported.
using System.Collections.Generic;

namespace DSP.View.UserControls
{
    internal static class DanteRxExtension
    {
        internal static void DanteRxRequestAllInfo(this IEnumerable<DSP.Models.Dante> listDanteRx)
        {
        }
    }
}
