/*
 * A user control with no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// ChanelCheckItem.xaml 的互動邏輯
    /// </summary>
    public partial class ChanelCheckItem : UserControl
    {
        public ChanelCheckItem()
        {
            InitializeComponent();
        }
    }
}
