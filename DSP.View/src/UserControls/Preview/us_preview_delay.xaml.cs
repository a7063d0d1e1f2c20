/*
 * Hosts the delay preview view. Its only logic sends whatever is assigned to TDataContext both to
 * the base view and to the WPF DataContext that its XAML bindings read.
 */
using DSP.Protocol;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls.Preview
{
    /// <summary>
    /// us_preview_delay.xaml 的交互逻辑
    /// </summary>
    public partial class us_preview_delay : Theme.Controls.BaseView
    {
        public us_preview_delay()
        {
            InitializeComponent();
        }

        public override object TDataContext
        {
            get => base.TDataContext;
            set
            {
                base.TDataContext = value;
                this.DataContext = value;
            }
        }
    }
}
