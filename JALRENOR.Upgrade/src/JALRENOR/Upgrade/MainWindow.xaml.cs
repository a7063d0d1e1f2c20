/*
 * Hosts a two-page upgrade wizard: the file-selection page and the DSP.Upgrade.Upgrade page are
 * both placed in grid_main, and only the current one is visible. Construction builds the pages,
 * initializes network info and UDP, starts the message manager on this window's dispatcher, then
 * applies the packaged icon and default language. Next on the first page checks the file header
 * and stores the device type, firmware number and file bytes in CommonData for the upgrade page;
 * Start then upgrades each selected device. Closing ends every UDP helper, and a custom drag works
 * only in the top 40-pixel strip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRENOR.Theme;
using JALRENOR.Theme.Controls;
using DSP.Protocol;
using JALRENOR.Theme.Controls.Dialogs;
using DSP.Common;
using System.ComponentModel;
using DSP.Config;
using DSP.Models;
using DSP.Upgrade;

namespace JALRENOR.Upgrade
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// List order defines step numbers: 0 is the Index page, 1 is the upgrade page.
        /// </summary>
        private List<UserControl> userControlList;
        private int currentStep;
        /// <summary>
        /// Set by MouseDown inside the title strip and cleared by MouseUp, so a drag can only begin
        /// with a press inside the strip.
        /// </summary>
        private bool ShouldMove;
        public MainWindow()
        {
            currentStep = 0;
            userControlList = new List<UserControl>();
            ShouldMove = false;

            InitializeComponent();
            // LoadMainUI needs grid_main and the buttons, so it must follow InitializeComponent.
            LoadMainUI();
            XmlDataRead();
            SetIcon();
        }

        private void SetIcon()
        {
            try
            {
                // Any failure here is swallowed, including missing package data or bad base64, so
                // the window keeps its default icon and language.
                ConfigHelper.ReadPackageInfoData();

                if (ConfigHelper.PackageInfoData == null) return;

                byte[] base64iconData = Convert.FromBase64String(ConfigHelper.PackageInfoData.logo.iconData);
                if (base64iconData != null)
                    this.Icon = Lib.ByteArrayToBitmapImage(base64iconData);


                // Only EN selects English; every other language value falls back to Chinese.
                switch (ConfigHelper.PackageInfoData.defaultLanguage)
                {
                    case Enum_Language.EN:
                        SwitchLanguage(enum_laguageType.ENGLISH);
                        break;
                    default:
                        SwitchLanguage(enum_laguageType.CHINESE);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        public enum enum_laguageType
        {
            CHINESE = 0,
            ENGLISH = 1
        }

        /// <summary>
        /// Sets CommData.CurrentLanguage to 0 for Chinese or 1 for English, then removes the
        /// matching dictionary and adds it back. Re-adding moves it to the end of the merged
        /// dictionaries, so its string keys win over earlier dictionaries.
        /// </summary>
        private void SwitchLanguage(enum_laguageType targetLanguage)
        {
            List<ResourceDictionary> listRes = new List<ResourceDictionary>();

            foreach (var item in Application.Current.Resources.MergedDictionaries)
            {
                listRes.Add(item);
            }

            var targetRes = string.Empty;
            switch (targetLanguage)
            {
                case enum_laguageType.CHINESE:
                    targetRes = @"JALRENOR.Theme/Dictionary/SimplifiedChinese.xaml";
                    CommData.CurrentLanguage = 0;
                    break;

                case enum_laguageType.ENGLISH:

                    targetRes = @"JALRENOR.Theme/Dictionary/English.xaml";
                    CommData.CurrentLanguage = 1;
                    break;
                default:
                    targetRes = @"JALRENOR.Theme/Dictionary/SimplifiedChinese.xaml";
                    CommData.CurrentLanguage = 0;
                    break;
            }

            // Matches on the exact Source string, so these paths must match the form used when the
            // dictionaries were merged.
            ResourceDictionary resDic = listRes.FirstOrDefault(d => d.Source.OriginalString.Equals(targetRes));
            Application.Current.Resources.MergedDictionaries.Remove(resDic);
            Application.Current.Resources.MergedDictionaries.Add(resDic);
        }



        private void XmlDataRead()
        {
            //初始化本地网卡信息
            ParamManagerCollection.InitNetInfo();

            UDPCollection.GetMultiNetIp();

            CommonMsgManager.Start(this.Dispatcher);
        }

        private void LoadMainUI()
        {
            Index index = new Index();
            userControlList.Add(index);
            DSP.Upgrade.Upgrade upgrade = new DSP.Upgrade.Upgrade();
            upgrade.Visibility = Visibility.Hidden;
            userControlList.Add(upgrade);

            grid_main.Children.Add(index);
            grid_main.Children.Add(upgrade);

            // Only Next shows at start; the currentIndex setter manages the buttons from then on.
            btn_pre.Visibility = Visibility.Collapsed;
            btn_start.Visibility = Visibility.Collapsed;
        }

        private void btn_pre_Click(object sender, RoutedEventArgs e)
        {
            LoadSpecailPage(currentStep - 1);
        }

        private void btn_next_Click(object sender, RoutedEventArgs e)
        {
            // Only step 0 has a check; later steps advance without validation.
            if (currentStep == 0)
            {
                if (string.IsNullOrEmpty(CommonData.UpgradeDataFilePath))
                {
                    PopupWindow pw = new PopupWindow();
                    pw.Owner = this;
                    string strTitle = this.TryFindResource("STR_SELECT_UPGRADE_FILE").ToString();
                    pw.ShowMessage(strTitle, EnumButtonStyle.OK, EnumMessageType.ERROR);
                    return;
                }
                else
                {
                    // Returns true when the file is accepted, so the wizard moves on only for a
                    // valid file.
                    if (IsInvalidUpgradeDevFile(CommonData.UpgradeDataFilePath))
                        LoadSpecailPage(currentStep + 1);
                }
            }
            else
            {
                LoadSpecailPage(currentStep + 1);
            }


        }

        /// <summary>
        /// Reads the whole file into memory, with FileShare.ReadWrite so a file held open elsewhere
        /// can still be read. Header layout: bytes 0–7 hold the ASCII marker, bytes 12–15 the
        /// device type, and bytes 28–43 a NUL-terminated version string. Returns false after a
        /// popup for a wrong marker or an exception, and returns false without a popup when the
        /// version string is empty.
        /// </summary>
        public bool IsInvalidUpgradeDevFile(object filePath)
        {
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(filePath.ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, data.Length);
                    string strFlag = System.Text.Encoding.ASCII.GetString(data, 0, 8);
                    if (strFlag != "JALRENOR")
                    {
                        PopupWindow pw = new PopupWindow();
                        pw.Owner = this;
                        string strTitle = System.Windows.Application.Current.TryFindResource("STR_INVALID_UPGRADE_FILE").ToString();
                        pw.ShowMessage(strTitle, EnumButtonStyle.OK, EnumMessageType.ERROR);

                        return false;
                    }

                    int devType = DataConvert.BytesToInt(data, 12, 4);
                    // Stored before the version check, so it stays set even if the file is
                    // rejected below.
                    CommonData.UpgradeDeviceType = devType;
                    string strVersion = System.Text.Encoding.ASCII.GetString(data, 28, 16);
                    strVersion = strVersion.Remove(strVersion.IndexOf('\0'));//将首个null 字符与后面所有剔除
                    if (!string.IsNullOrEmpty(strVersion))
                    {
                        if (strVersion.Split('.').Length > 1)
                        {
                            // Takes the second dot-separated part, e.g. "2.15.3" gives 15. A
                            // version with no dot leaves FirmwareVer unchanged but is still
                            // accepted.
                            CommonData.FirmwareVer = Convert.ToInt32(strVersion.Split('.')[1]);
                        }
                        // The full file, header included, is kept for the upgrade page.
                        CommonData.UpgradeData = data;
                        return true;
                    }
                }
            }
            catch (Exception error)
            {
                PopupWindow pw = new PopupWindow();
                pw.Owner = this;
                string strTitle = error.Message;
                pw.ShowMessage(strTitle, EnumButtonStyle.OK, EnumMessageType.ERROR);
            }
            return false;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btn_start_Click(object sender, RoutedEventArgs e)
        {
            // Starts an upgrade only for devices ticked in the shared list, one StartUpgrade call
            // each.
            foreach (var item in CommonData._deviceListViewModel.DeviceList)
            {
                if (item.IsSelected)
                {
                    item.StartUpgrade();
                }
            }

        }

        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSpecailPage(0);
        }

        /// <summary>
        /// 关闭时清理资源
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // After the base handler, ends each per-device UDP helper, empties the dictionary, and
            // finally ends the common UDP helper.
            base.OnClosing(e);

            foreach (var dev in UDPCollection.DicUDPHelper.Values)
            {
                dev.UdpEnd();
            }

            UDPCollection.DicUDPHelper.Clear();
            UDPCollection.CommonUDP.UdpEnd();
        }

        /// <summary>
        /// The setter keeps the buttons in step with the page. Step 0 shows only Next; the last
        /// step shows Previous and Start. Any step in between shows Previous and Next, which cannot
        /// occur with the two pages added in LoadMainUI.
        /// </summary>
        private int currentIndex
        {
            get { return this.currentStep; }
            set
            {
                this.currentStep = value;
                if (value == 0)
                {
                    btn_pre.Visibility = Visibility.Collapsed;
                    btn_next.Visibility = Visibility.Visible;

                    btn_start.Visibility = Visibility.Collapsed;
                }
                else if (value == userControlList.Count - 1)
                {
                    btn_next.Visibility = Visibility.Collapsed;
                    btn_pre.Visibility = Visibility.Visible;
                    btn_start.Visibility = Visibility.Visible;
                }
                else
                {
                    btn_pre.Visibility = Visibility.Visible;
                    btn_next.Visibility = Visibility.Visible;

                    btn_start.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// A step inside the list updates currentIndex. The loop then shows only the page whose
        /// position equals step and hides the rest. An out-of-range step leaves the index unchanged
        /// and hides every page.
        /// </summary>
        private void LoadSpecailPage(int step)
        {
            if (step < userControlList.Count)
            {
                userControlList[step].Visibility = Visibility.Visible;
                currentIndex = step;
            }

            int i = 0;
            foreach (var item in userControlList)
            {
                if (step == i)
                {
                    userControlList[i].Visibility = Visibility.Visible;
                }
                else
                {
                    userControlList[i].Visibility = Visibility.Hidden;
                }
                i++;
            }
        }

        private void window_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag needs the button held, the pointer within 40 px of the top, and a press
                // that began there. DragMove exceptions are ignored.
                if (e.LeftButton == MouseButtonState.Pressed && e.GetPosition(this).Y <= 40 && ShouldMove)
                {
                    this.DragMove();
                }
            }
            catch (Exception)
            {
            }
        }

        private void window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && e.GetPosition(this).Y <= 40)
            {
                this.ShouldMove = true;
            }
        }

        private void window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.ShouldMove = false;
        }

        private void btn_min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }



    }
}
