/*
 * Shows a GEQ preview panel whose toggle button label joins a localized resource string with the
 * section count and a fixed ".0%" suffix. The label is set in the constructor and rebuilt when
 * NSection is assigned. It is also rebuilt on language changes while the control is loaded. The
 * handler is added on Loaded and removed on Unloaded, so the static event does not keep calling
 * into an unloaded control.
 */
using DSP.Protocol;
using System.Windows;

namespace DSP.View.UserControls.Preview
{
    /// <summary>
    /// us_preview_geq.xaml 的交互逻辑
    /// </summary>
    public partial class us_preview_geq : Theme.Controls.BaseView
    {
        int _nSection = 31;

        public override object TDataContext
        {
            get => base.TDataContext;
            set
            {
                base.TDataContext = value;
                this.DataContext = value;
            }
        }

        public int NSection
        {
            get { return _nSection; }
            set
            {
                _nSection = value;
                // Example: NSection = 15 gives the looked-up text plus " : 15.0%".
                tBtn_geq.Content = this.TryFindResource("SB_GEQ2").ToString() + " : " + value.ToString() + ".0%";
            }
        }

        public us_preview_geq()
        {
            InitializeComponent();
            this.Loaded += Us_preview_geq_Loaded;
            this.Unloaded += Us_preview_geq_Unloaded;
            tBtn_geq.Content = this.TryFindResource("SB_GEQ2").ToString() + " : " + _nSection.ToString() + ".0%";
        }

        //释放static资源，极容易导致内存泄漏
        private void Us_preview_geq_Unloaded(object sender, RoutedEventArgs e)
        {
            CommonMsgManager.LanguageChanged -= CommonMsgManager_LanguageChanged;
        }

        private void Us_preview_geq_Loaded(object sender, RoutedEventArgs e)
        {
            //订阅事件 切换语言
            CommonMsgManager.LanguageChanged += CommonMsgManager_LanguageChanged;
        }

        private void CommonMsgManager_LanguageChanged(object sender, NetEventArgs e)
        {
            //更新GEQ
            tBtn_geq.Content = this.TryFindResource("SB_GEQ2").ToString() + " : " + _nSection.ToString() + ".0%";
        }

    }
}
