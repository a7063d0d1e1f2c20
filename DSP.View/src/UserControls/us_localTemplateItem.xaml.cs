/*
 * Item control for a local designer template. Its edit and delete buttons do no work themselves:
 * they pass the bound DataContext to CommonMsgManager notifications and leave the action to
 * whatever subscribes.
 */
using System.Windows;
using System.Windows.Controls;


namespace DSP.View.UserControls
{
    /// <summary>
    /// us_localTemplateItem.xaml 的交互逻辑
    /// </summary>
    public partial class us_localTemplateItem : UserControl
    {
        public us_localTemplateItem()
        {

            InitializeComponent();
        }



        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            DSP.Protocol.CommonMsgManager.NotifyLocalDesignerTemplateDelete(this.DataContext);
        }

        private void btn_edit_Click(object sender, RoutedEventArgs e)
        {
            DSP.Protocol.CommonMsgManager.NotifyLocalDesignerTemplateEdit(this.DataContext);
        }
    }
}
