/*
 * Lets the user edit an interval in a text box. OK writes the value parsed as an int into Interval
 * and sets DialogResult to true. Cancel sets DialogResult to false.
 */
using System;
using System.Windows;
using DSP.User.Models;
using System.Windows.Controls;
using DSP.Protocol;

using DSP.Config;
using JALRENOR.Theme.Controls;
using JALRENOR.Theme.Controls.Dialogs;


namespace JALRENOR.View.Dialogs
{
    public partial class wnd_cmdEdit : ChildWindow
    {
        /// <summary>
        /// Holds the value passed in until OK succeeds; callers read the edited value from here.
        /// </summary>
        public double Interval;

        public wnd_cmdEdit(double interval)
        {
            InitializeComponent();
            this.Interval = interval;
            this.tBox_interval.Text = interval.ToString();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A fractional or non-numeric entry throws here and is ignored, so DialogResult is
                // not set and Interval keeps its previous value.
                this.Interval = int.Parse(tBox_interval.Text);

                DialogResult = true;
            }
            catch (Exception)
            {                
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;         
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
    }
}
