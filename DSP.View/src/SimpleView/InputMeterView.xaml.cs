/*
 * Code-behind for an input meter user control; its constructor only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;
using DSP.Models;
using DSP.Protocol;
using DSP.ViewModels;
using DSP.Common;

namespace DSP.View.SimpleView
{
    public partial class InputMeterView : UserControl
    {
        public InputMeterView()
        {
            InitializeComponent();
        }
    }
}
