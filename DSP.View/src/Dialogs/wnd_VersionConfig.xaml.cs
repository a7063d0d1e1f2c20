/*
 * Builds one row per scheme in CommData.VerInfo, a label with its name plus a combo box offering
 * counts 0 to 4, and records each selected count in DicVerConfig keyed by the scheme. OK sums the
 * counts and rejects them if, added to the number of devices already in DevManager.Demos, the
 * total exceeds 8. Otherwise the dialog ends with a true result and the caller can read the chosen
 * counts from DicVerConfig.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_VersionConfig.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_VersionConfig : ChildWindow
    {
        /// <summary>
        /// Every scheme is entered with 0 before any box can change it, so a scheme left untouched
        /// counts as zero.
        /// </summary>
        public Dictionary<SchemeDetail, int> DicVerConfig;
        
        public wnd_VersionConfig()
        {
            InitializeComponent();
            InitializeEvent();
            InitControl();
        }

        private void InitializeEvent()
        {
        }

        public void unregistEvent()
        {
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitControl()
        {
            this.DicVerConfig = new Dictionary<SchemeDetail, int>();
            foreach (SchemeDetail item in CommData.VerInfo)
            {
                #region 添加label
                //初始化label
                Label VerNameLabel = new Label();
                VerNameLabel.Content = item.Sc_Name;
                // Dictionary.Add throws if VerInfo holds the same scheme twice.
                this.DicVerConfig.Add(item, 0);

                VerNameLabel.Style = (Style)TryFindResource("OrgLabelStyle");//样式
                VerNameLabel.Margin = new Thickness(5);
                VerNameLabel.Height = 30;
                this.pannel_version.Children.Add(VerNameLabel);
                #endregion

                #region 添加Combobox
                ComboBox combobox = new ComboBox();
                // The scheme is kept in Tag so the selection handler knows which entry to update.
                combobox.Tag = item;
                combobox.Width = 80;
                combobox.Margin = new Thickness(5);
                for (int i = 0; i < 5; i++)
                {
                    ComboBoxItem comboboxItem = new ComboBoxItem();
                    // Each item's content equals its index, so SelectedIndex is the chosen count.
                    comboboxItem.Content = i  ;//一般从0开始
                    combobox.SelectedIndex = 0;//默认选择0
                    combobox.SelectionChanged += (s, e) =>
                    {
                        // Writes only for schemes already present in the dictionary.
                        if (this.DicVerConfig == null) return;

                        ComboBox cb = s as ComboBox;
                        if (cb != null && cb.Tag != null)
                        {
                            SchemeDetail des = cb.Tag as SchemeDetail;
                            if (des != null && this.DicVerConfig.ContainsKey(des))
                            {
                                // For example, picking the third item stores 2 for that scheme.
                                this.DicVerConfig[des] = cb.SelectedIndex; 
                            }
                        }
                    };
                    combobox.Items.Add(comboboxItem);
                }
                this.pannel_version_d.Children.Add(combobox);

                #endregion
            }
        }
         
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            int sum = 0;
            foreach (var item in this.DicVerConfig.Keys)
            {
                sum += this.DicVerConfig[item];
            }

            // With 3 devices and counts 2 and 4, 3 + 6 = 9 exceeds 8, so the warning shows and the
            // dialog stays open; counts 2 and 3 give 8 and pass.
            if (DevManager.Demos.Count + sum > 8)
            {
                PopupWindow messageDlg = new PopupWindow();
                messageDlg.Owner = this;
                messageDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                string continueInfoMsg = this.TryFindResource("device_count_too_much").ToString();
                messageDlg.ShowMessage(continueInfoMsg, EnumButtonStyle.OK, EnumMessageType.WARNING);
                return;
            }

            this.DialogResult = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Runs on every close, whether the dialog ends through OK or Cancel.
            this.unregistEvent();
            base.OnClosed(e);
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ChildWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
