/*
 * Code-behind for a view that only loads its XAML and holds no state or handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DSP.View.CollectionView
{
    /// <summary>
    /// MeetingSystemCollection.xaml 的互動邏輯
    /// </summary>
    public partial class MeetingSystemCollection : Theme.Controls.BaseView
    {
        public MeetingSystemCollection()
        {
            InitializeComponent();
        }
    }
}
