/*
 * Hosts the AGC preview view. Setting TDataContext also assigns the WPF DataContext, so the XAML
 * bindings resolve against the same object the base view holds.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls.Preview
{
    /// <summary>
    /// us_preview_agc.xaml 的交互逻辑
    /// </summary>
    public partial class us_preview_agc : Theme.Controls.BaseView
    {
        public override object TDataContext
        {
            get => base.TDataContext;
            set
            {
                base.TDataContext = value;
                this.DataContext = value;
            }
        }

        public us_preview_agc()
        {
            InitializeComponent();
        }

    }
}
