/*
 * Lists a recorder's recordings in a window, bound once at construction.
 */
using System.Windows;
using DSP.Models;

namespace DSP.View.Player
{
    /// <summary>
    /// 录音文件列表（每行一个 us_recordlistItem，可删除文件或打开所在文件夹）
    /// </summary>
    public partial class wnd_recorder : Window
    {
        public wnd_recorder(Recorder recorder)
        {
            InitializeComponent();
            // The list object itself is bound, so later changes show only if it raises collection
            // notifications.
            this.list_record.ItemsSource = recorder._RecordList.ListItem;
        }
    }
}
