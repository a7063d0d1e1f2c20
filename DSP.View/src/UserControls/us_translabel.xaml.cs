/*
 * Shows a string title in label_main: each change to the Title dependency property copies the new
 * value into that label's Content.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// 矩阵的列标题：显示Title（可绑定通道名）
    /// </summary>
    public partial class us_translabel : UserControl
    {
        /// <summary>
        /// The default is null, so the callback first runs only when Title changes away from null.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(us_translabel),
            new PropertyMetadata(null, (d, e) => ((us_translabel)d).label_main.Content = e.NewValue));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public us_translabel()
        {
            InitializeComponent();
        }
    }
}
