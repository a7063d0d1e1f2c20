/*
 * Holds plain data for one local/remote device channel pairing: names, an on-screen rectangle, a
 * status, both indexes and tooltip text, with no behaviour beyond a disabled default.
 */
using System.Windows;
using System.Windows.Controls;
using DSP.Protocol;
using DSP.ViewModels;
using DSP.Config;
using DSP.Common;
using System.Resources;
namespace DSP.View.UserControls
{
    public class MatrixButton
    {
        public string localDevName;
        public string remoteDevName;
        public string localChanName;
        public string remoteChanName;
        public Rect rect;
        public DanteChannelStatus status;
        public bool isEnable;
        public int remoteIndex;
        public int localIndex;
        public string tip;
        public MatrixButton()
        {
            // A new instance starts disabled until a caller sets isEnable.
            isEnable = false;
        }
    }
}
