/*
 * Shows a dotted address as four text boxes, joining them with dots on read and splitting on dots
 * on write.
 */
using System.Linq;
using System.Windows.Controls;

namespace DSP.View.UserControls
{
    /// <summary>
    /// IP地址输入框：4段，每段最多3位
    /// </summary>
    public partial class IPTextBoxCtrl : UserControl
    {
        public IPTextBoxCtrl()
        {
            InitializeComponent();
        }

        private TextBox[] Parts
        {
            // A new array is built on each read, in display order, so positions match the address
            // parts.
            get { return new TextBox[] { tBox_1, tBox_2, tBox_3, tBox_4 }; }
        }

        /// <summary>
        /// 点分形式的地址，如 "192.168.1.10"
        /// </summary>
        public string Text
        {
            get { return string.Join(".", Parts.Select(c => c.Text)); }
            set
            {
                // Null becomes empty, missing parts leave the later boxes empty, and parts past
                // the fourth are dropped. Example: "10.0" fills 10 and 0 and empties the other
                // two.
                string[] values = (value ?? string.Empty).Split('.');
                for (int i = 0; i < Parts.Length; i++)
                {
                    Parts[i].Text = i < values.Length ? values[i] : string.Empty;
                }
            }
        }

        /// <summary>
        /// 4段是否都可编辑
        /// </summary>
        public bool IsEnabledAll
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        /// <summary>
        /// 清空4段
        /// </summary>
        public void Clear()
        {
            foreach (TextBox item in Parts)
            {
                item.Clear();
            }
        }
    }
}
