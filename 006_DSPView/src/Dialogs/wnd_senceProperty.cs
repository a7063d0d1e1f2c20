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
    public class wnd_senceProperty : ChildWindow, global::System.Windows.Markup.IComponentConnector
    {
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocator = new Uri("/DSP.Theme;component/controls/dialogs/wnd_sencepropertywindow.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.btn_ok = (CornerButton)target;
                    this.btn_ok.Click += this.btn_ok_Click;
                    return;
                case 2:
                    this.btn_cancel = (CornerButton)target;
                    this.btn_cancel.Click += this.btn_cancel_Click;
                    return;
                case 3:
                    this.tBox_width = (TextBox)target;
                    return;
                case 4:
                    this.tBox_height = (TextBox)target;
                    return;
                case 5:
                    this.tBox_ip = (TextBox)target;
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }

        internal CornerButton btn_ok;

        internal CornerButton btn_cancel;

        internal TextBox tBox_width;

        internal TextBox tBox_height;

        internal TextBox tBox_ip;

        private bool _contentLoaded;
    }
}
