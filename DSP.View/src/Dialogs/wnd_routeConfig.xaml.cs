/*
 * Dialog that hosts a us_mainMixer control to edit a RouteData object in place, keeping a clone
 * taken at construction. OK closes and keeps the edits; Cancel copies the clone back with SetData
 * before closing.
 */
using System.Windows;
using DSP.Common;
using DSP.Theme.Controls;
using DSP.Protocol;
using DSP.User.Models;
using DSP.View.UserElement;
using System.Drawing.Text;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_routeConfig.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_routeConfig : DSP.Theme.Controls.Dialogs.ChildWindow
    {
        private RouteData _routeDataCache;

        /// <summary>
        /// Snapshot taken before the mixer can change the data; restored on cancel.
        /// </summary>
        private RouteData _routeDataBak;

        public wnd_routeConfig(RouteData routeData)
        {
            InitializeComponent();

            this._routeDataCache = routeData;

            this._routeDataBak = routeData.Clone();

            InitializeRouter(routeData);

        }

        /// <summary>
        /// 初始化路由的设置界面
        /// </summary>
        /// <param name="routeData"></param>
        private void InitializeRouter(RouteData routeData)
        {
            // The mixer is given the caller's RouteData instance, so its edits land directly in
            // that object.
            us_mainMixer m_v = new us_mainMixer();
            this.grid_main.Children.Add(m_v);

            m_v.SetRouteData(routeData);
        }


        /// <summary>
        /// 确定按钮
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this._routeDataCache.SetData(this._routeDataBak);

            this.Close();
        }
    }
}
