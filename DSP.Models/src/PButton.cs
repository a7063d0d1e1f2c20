/*
 * Panel button control deriving from PannelControl, adding nothing beyond Name.
 */
using System.Windows.Controls;
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
        public class PButton : PannelControl
        {
            public PButton() : base() { }
        }
   
}
