/*
 * Holds per-device view state for the input and output channel detail pages: the module views
 * listed on each page and, for every channel, the index of its selected module menu. Both arrays
 * are sized once, from the device's configured channel counts.
 */
using System.Collections.ObjectModel;
using System.Net;
using DSP.Config;
using DSP.Theme.Controls;

namespace DSP.ViewModels
{
    /// <summary>
    /// 输入通道的模块页面，及每个通道选中的模块菜单
    /// </summary>
    public class InputDetailViewModel
    {
        public InputDetailViewModel(IPAddress devIP)
        {
            // The indexer throws if devIP has no config entry; a new int array is zero-filled, so
            // every channel starts on menu 0.
            CheckMenuIndexs = new int[DSPParamConfigCollection.DicDSPParamConfig[devIP].TOTALINPUTNUM];
        }

        public ObservableCollection<BaseView> InputDetailViewList { get; set; }

        /// <summary>
        /// 按通道序号，选中的菜单序号（0为输入源）
        /// </summary>
        public int[] CheckMenuIndexs { get; private set; }
    }

    /// <summary>
    /// 输出通道的模块页面，及每个通道选中的模块菜单
    /// </summary>
    public class OutputDetailViewModel
    {
        public OutputDetailViewModel(IPAddress devIP)
        {
            CheckMenuIndexs = new int[DSPParamConfigCollection.DicDSPParamConfig[devIP].TOTALOUTPUTNUM];
        }

        public ObservableCollection<BaseView> OutputDetailViewList { get; set; }

        /// <summary>
        /// 按通道序号，选中的菜单序号（0为输出设置）
        /// </summary>
        public int[] CheckMenuIndexs { get; private set; }
    }
}
