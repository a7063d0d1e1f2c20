/*
 * Code-behind for an output meter user control; its constructor does nothing but load the layout
 * defined in XAML.
 */
using System.Windows.Controls;
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using DSP.Common;

namespace DSP.View.SimpleView
{
    public partial class OutputMeterView : UserControl
    {
        public OutputMeterView()
        {
            InitializeComponent();
        }
    }
}
