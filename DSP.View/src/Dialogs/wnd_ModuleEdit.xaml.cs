/*
 * A dialog that only loads its XAML layout.
 */
using DSP.Models;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_ModuleEdit.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_ModuleEdit : DSP.Theme.Controls.Dialogs.ChildWindow
    {
        public wnd_ModuleEdit()
        {
            InitializeComponent();
        }
    }
}
