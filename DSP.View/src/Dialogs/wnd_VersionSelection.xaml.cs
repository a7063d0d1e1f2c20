/*
 * Builds one radio button for each scheme in CommData.VerInfo and remembers the id of the last one
 * checked. On OK it writes that id into the executable's appSettings file. When ChildWindowClosed
 * fires, the process exits.
 */
using DSP.Common;
using DSP.View.Utils;
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using static System.Net.Mime.MediaTypeNames;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_VersionSelection.xaml 的互動邏輯
    /// </summary>
    public partial class wnd_VersionSelection : Theme.Controls.Dialogs.ChildWindow
    {
        private Configuration config;

        public wnd_VersionSelection()
        {
            // Opens the executable's own configuration file, so btn_ok_Click can change and save
            // it.
            config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            InitializeComponent();
            ChildWindowClosed += wnd_VersionSelection_ChildWindowClosed;
            Style rdBtnStyle = TryFindResource("rbSchemeStyle") as Style;
            if (CommData.VerInfo != null)
            {
                foreach (SchemeDetail item in CommData.VerInfo)
                {
                    RadioButton rdBtn = new RadioButton
                    {
                        Style = rdBtnStyle,
                        Content = item.Sc_Name,
                        Tag = item.Sc_Id
                    };
                    // Subscribed before IsChecked is set, so a scheme that is checked by default
                    // already fills newSchemeId without any user action.
                    rdBtn.Checked += RdBtn_Checked;
                    rdBtn.IsChecked = item.Sc_IsDefaultCheck == 1;
                    this.rbPanel.Children.Add(rdBtn);
                }
                // The window grows by 20 for each scheme on a base of 160: three schemes give 220.
                this.Height = 160 + CommData.VerInfo.Count * 20;
            }
        }

        private string newSchemeId;
        private void RdBtn_Checked(object sender, RoutedEventArgs e)
        {
            newSchemeId = (sender as RadioButton).Tag.ToString();
        }

        private void wnd_VersionSelection_ChildWindowClosed(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // With no scheme checked, OK leaves the configuration and DialogResult unchanged.
            if (!string.IsNullOrEmpty(newSchemeId))
            {
                config.AppSettings.Settings[Const.Config.APPCONFIG_SCHEME_ID].Value = newSchemeId;
                config.Save();
                // Clears the cached appSettings section, so later reads through
                // ConfigurationManager see the saved id.
                ConfigurationManager.RefreshSection("appSettings");
                DialogResult = true;
            }
        }
    }
}
