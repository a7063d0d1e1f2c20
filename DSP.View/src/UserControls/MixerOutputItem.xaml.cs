/*
 * Code-behind for an output item control that only loads its XAML layout and holds no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DSP.View.UserControls
{
    /// <summary>
    /// MixerOutputItem.xaml 的交互逻辑
    /// </summary>
    public partial class MixerOutputItem : UserControl
    {
        public MixerOutputItem()
        {
            this.InitializeComponent();
        }
    }
}
