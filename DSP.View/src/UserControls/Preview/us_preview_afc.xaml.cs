/*
 * Shows an AFC preview panel whose toggle button label joins a localized resource string with the
 * filter number and a fixed ".0%" suffix. Setting TDataContext also sets the WPF DataContext, so
 * the XAML bindings see the same object. The label is built in the constructor and rebuilt
 * whenever FilterNum is set. It is rebuilt again on each language change while the control is
 * loaded, because Loaded adds and Unloaded removes the LanguageChanged handler.
 */
using DSP.Protocol;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.UserControls.Preview
{
    /// <summary>
    /// Interaction logic for us_preview_afc.xaml
    /// </summary>
    public partial class us_preview_afc : Theme.Controls.BaseView
    {
        int _filterNum = 8;

        public override object TDataContext
        {
            get => base.TDataContext;
            set
            {
                base.TDataContext = value;
                this.DataContext = value;
            }
        }

        public int FilterNum
        {
            get { return _filterNum; }
            set
            {
                _filterNum = value;
                // Example: FilterNum = 12 gives the looked-up text followed by " : 12.0%". The
                // value is an int, so the decimal part is always ".0".
                tBtn_afc.Content = this.TryFindResource("SB_AFC").ToString() + " : " + value.ToString() + ".0%";
            }
        }

        public us_preview_afc()
        {
            InitializeComponent();

            tBtn_afc.Content = this.TryFindResource("SB_AFC").ToString() + " : " + _filterNum.ToString() + ".0%";

            this.Loaded += Us_preview_afc_Loaded;
            this.Unloaded += Us_preview_afc_Unloaded;
        }
        //释放static资源，极容易导致内存泄漏 
        private void Us_preview_afc_Unloaded(object sender, RoutedEventArgs e)
        {
            CommonMsgManager.LanguageChanged -= CommonMsgManager_LanguageChanged;
        }

        private void Us_preview_afc_Loaded(object sender, RoutedEventArgs e)
        {
            //订阅事件 切换语言
            CommonMsgManager.LanguageChanged += CommonMsgManager_LanguageChanged;
        }

        private void CommonMsgManager_LanguageChanged(object sender, NetEventArgs e)
        {
            //更新AFC
            tBtn_afc.Content = this.TryFindResource("SB_AFC").ToString() + " : " + _filterNum.ToString() + ".0%";
        }

        private void Us_preview_afc_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }
    }
}
