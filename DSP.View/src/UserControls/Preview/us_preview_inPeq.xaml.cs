/*
 * Code-behind for the PEQ preview, which shows its section count as text. Setting NSection stores
 * the number and writes it into tb_nSection.
 */
namespace DSP.View.UserControls.Preview
{
    /// <summary>
    /// us_preview_inPeq.xaml 的交互逻辑
    /// </summary>
    public partial class us_preview_inPeq : Theme.Controls.BaseView
    {
        /// <summary>
        /// PEQ段数：5、8或12
        /// </summary>
        int _nSection;

        public int NSection
        {
            get { return _nSection; }
            set
            {
                _nSection = value;
                tb_nSection.Text = value.ToString();
            }
        }

        public us_preview_inPeq()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because the setter writes to tb_nSection.
            // The setter does not check the value.
            NSection = 8;
        }
    }
}
