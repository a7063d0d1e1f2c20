/*
 * Lets the user edit a width and a height, shown in two combo boxes seeded from the constructor
 * arguments. OK parses both trimmed texts into ReWidth and ReHeight and sets DialogResult to true,
 * while Cancel sets it to false.
 */
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;


namespace DSP.View.Dialogs
{
    public partial class wnd_resolution : ChildWindow
    {
        public int ReWidth;
        public int ReHeight;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public wnd_resolution(int rewidth, int reheight)
        {
            // These defaults are overwritten by the arguments below, and the fields keep those
            // values until OK succeeds.
            ReWidth = 1920;
            ReHeight = 1080;
            InitializeComponent();
            ReWidth = rewidth;
            ReHeight = reheight;
            this.cbox_resolution1.Text = rewidth.ToString();
            this.cbox_resolution2.Text = reheight.ToString();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // Empty, non-numeric or out-of-range text makes Parse throw, and the exception is
            // swallowed. The dialog then gets no result, and if only the height fails, ReWidth has
            // already changed.
            try
            {
                ReWidth = int.Parse(this.cbox_resolution1.Text.Trim());
                ReHeight = int.Parse(this.cbox_resolution2.Text.Trim());
                base.DialogResult = true;
            }
            catch (System.Exception)
            {

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
    }
}
