/*
 * A WPF user control whose code-behind only loads its XAML-defined layout and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using SimpleMvvmToolkit;
using DSP.ViewModels;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme;

namespace DSP.View.UserControls.Dante
{
    public partial class us_hChannel : UserControl
    {
        public us_hChannel()
        {
            // Builds the element tree from the XAML, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
