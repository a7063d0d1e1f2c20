/*
 * Hosts the compressor preview view, copying TDataContext into DataContext so the bindings
 * declared in its XAML see the object passed to the base view.
 */
using System.Windows;

namespace DSP.View.UserControls.Preview
{
    /// <summary>
    /// us_preview_compress.xaml 的交互逻辑
    /// </summary>
    public partial class us_preview_compress : Theme.Controls.BaseView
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

        public us_preview_compress()
        {
            InitializeComponent();
        }
    }
}
