/*
 * Sets up the threshold dialog for one auto-mixer channel. It binds the channel as the data
 * context, keeps the channel's parent model, and builds the window title from a channel-type
 * prefix plus a localized resource string.
 */
using DSP.Models;
using DSP.Theme.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// 自动模式采声阈值设定窗口,同时支持近场、音频输入通道
    /// </summary>
    public partial class wnd_SetThreshold : ChildWindow
    {
        private AutoMixerCamFollowModel parent;

        public wnd_SetThreshold(AutoMixerCamItem_data channel)
        {
            InitializeComponent();
            this.parent = channel.Parent;
            DataContext = channel;

            // Channel types other than USB and Far leave this prefix empty, so the title is just
            // the resource text.
            string chType = "";

            switch (channel.ChannelType)
            {
                case ChannelType.USB:
                    chType = "通道";
                    break;

                case ChannelType.Far:
                    chType = Application.Current.TryFindResource("com_Near").ToString();
                    break;
            }

            Title = chType + Application.Current.TryFindResource("com_SetThreshold").ToString();

        }
    }
}
