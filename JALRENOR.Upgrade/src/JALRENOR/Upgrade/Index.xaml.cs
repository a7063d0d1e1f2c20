/*
 * Lets the operator pick the upgrade file and passes the chosen path to the rest of the
 * application. Browse first looks two directory levels above the application's base directory; if
 * a file with a fixed name exists there, the file dialog opens in that folder, otherwise it opens
 * with no initial folder. Whichever file is picked is written into the text box. The text-change
 * handler then copies the box into FilePath and CommonData.UpgradeDataFilePath, which the main
 * window checks before leaving the first page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Forms;
using DSP.Upgrade;

namespace JALRENOR.Upgrade
{
    /// <summary>
    /// Index.xaml 的交互逻辑
    /// </summary>
    public partial class Index : System.Windows.Controls.UserControl
    {

       

        public string FilePath;
        public Index()
        {
            FilePath = string.Empty;

            InitializeComponent();
        }

        private void btn_browser_Click(object sender, RoutedEventArgs e)
        {
            // An empty result means the folder lookup failed, and the code then falls through to
            // the plain dialog below.
            string path = FindFileFolder(AppDomain.CurrentDomain.BaseDirectory, 2);

            if (!string.IsNullOrEmpty(path))//查找升级文件目录
            {
                if (File.Exists(path + @"\升级文件.bin"))
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = this.TryFindResource("STR_UPGRADE_FILE_FILTER").ToString();
                    ofd.InitialDirectory = path;
                    if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        this.tbox_filePath.Text = ofd.FileName;
                    }

                    // Returning here skips the fallback dialog whether or not the user confirmed a
                    // file.
                    return;
                }
            }

            // Reached when no folder was found or the fixed-name file is absent there.
            OpenFileDialog ofdAll = new OpenFileDialog();
            ofdAll.Filter = this.TryFindResource("STR_UPGRADE_FILE_FILTER").ToString();
            if (ofdAll.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.tbox_filePath.Text = ofdAll.FileName;
            }
        }

        


        private void tbox_filePath_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Runs for typed text as well as dialog picks, so the shared path always mirrors the
            // box, including an empty box.
            this.FilePath = tbox_filePath.Text;
            CommonData.UpgradeDataFilePath = this.FilePath;
        }

        /// <summary>
        /// Climbs up to level parents and stops early at the root. Any exception makes it return an
        /// empty string, which the caller treats as not found.
        /// </summary>
        private string FindFileFolder(string dir, int level)
        {
            string strTemp = string.Empty;
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(dir);
                for (int i = 0; i < level; i++)
                {
                    if (directoryInfo.Parent != null)
                    {
                        directoryInfo = directoryInfo.Parent;
                    }
                    else
                    {
                        break;
                    }
                }
                strTemp = directoryInfo.FullName;
            }
            catch (Exception)
            {
            }
            return strTemp;
        }

    }
}
