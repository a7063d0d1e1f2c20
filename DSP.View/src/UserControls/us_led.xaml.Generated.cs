/*
 * Loads the us_led control's markup through its parameterless constructor and declares no further
 * logic or state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using DSP.Config;
using DSP.Common;
using static DSP.Protocol.DataStructs;
using DSP.Models;
using StructV2 = DSP.Protocol.DataStructs_64D;
using StructV3 = DSP.Protocol.DataStructs_44DA;

namespace DSP.View.UserControls
{
    /// <summary>
    /// us_led.xaml 的交互逻辑
    /// </summary>
    public partial class us_led
    {
        public us_led()
        {
            // InitializeComponent creates the XAML-declared elements, so code that uses named
            // elements must run after it.
            InitializeComponent();
        }
    }
}
