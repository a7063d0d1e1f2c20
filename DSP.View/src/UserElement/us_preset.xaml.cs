using DSP.Theme.Controls;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserElement
{
    /// <summary>
    /// us_preset.xaml 的交互逻辑
    /// </summary>
    public partial class us_preset
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public us_preset()
        {
            // The tile's look and bindings come entirely from its XAML.
            InitializeComponent();
        }
    }
}
