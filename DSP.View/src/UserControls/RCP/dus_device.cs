/*
 * A device block on the panel canvas, titled 设备, with its port on the left where lines end.
 */
using System.Windows.Media;

namespace DSP.View.UserControls.RCP
{
    /// <summary>
    /// 设备编辑元素（面板的目标设备）
    /// </summary>
    public class dus_device : BaseEditElement
    {
        private bool isOnlie;

        /// <summary>
        /// 是否为在线设备：在线为绿色，离线为灰色
        /// </summary>
        public bool IsOnlie
        {
            get { return isOnlie; }
            set
            {
                isOnlie = value;
                // The offline colour is the same WhiteSmoke that InitElement sets.
                Background = value ? Brushes.LightGreen : Brushes.WhiteSmoke;
            }
        }

        public dus_device()
        {
            InitElement("设备", false);
        }
    }
}
