/*
 * Holds the code-behind for a property dialog whose constructor loads the XAML layout; its OK and
 * Cancel handlers are attached but contain no statements.
 */
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    public partial class wnd_senceProperty : ChildWindow
    {
        /// <summary>
        /// Builds the dialog's controls from its XAML through InitializeComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public wnd_senceProperty()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
