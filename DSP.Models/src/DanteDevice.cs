/*
 * Bindable row model for one Dante device in an upgrade list, tracking its name, address,
 * selection and which upgrade tips and buttons are shown. Unlike a SetField-style model, every
 * setter here stores the value and raises PropertyChanged even when the value is unchanged. During
 * an upload, UpdateUploadProgress feeds the percentage into DevUpgradeProgress, which rewrites
 * ProgressTip, which in turn shows or hides the progress tip. OnUploafileFinished then replaces
 * that tip with a success or failure text taken from the application resources and reveals the
 * matching tip.
 */
using System;
using System.Net;
using System.Windows;
using System.ComponentModel;
using SimpleMvvmToolkit;
using DSP.Protocol;
using DSP.Common;
using JALRENOR.Protocol;
using System.Xml.Serialization;

namespace DSP.Models
{
    public class DanteDevice : INotifyPropertyChanged
    {
        private string name;
        private IPAddress ipaddr;
        private bool isSelected;
        /// <summary>
        /// Field initializers bypass the setters, so these start collapsed without raising any
        /// events.
        /// </summary>
        private Visibility progressTipVisibility = Visibility.Collapsed;
        private Visibility stopUpgradeVisibility = Visibility.Collapsed;
        private Visibility successTipVisibility = Visibility.Collapsed;
        private Visibility errorTipVisibility = Visibility.Collapsed;
        private Visibility reupgradeBtnVibility = Visibility.Collapsed;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public IPAddress IPAddr
        {
            get { return ipaddr; }
            set
            {
                ipaddr = value;
                NotifyPropertyChanged("IPAddr");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public Visibility ProgressTipVisibility
        {
            get { return progressTipVisibility; }
            set
            {
                progressTipVisibility = value;
                NotifyPropertyChanged("ProgressTipVisibility");
            }
        }

        public Visibility StopUpgradeVisibility
        {
            get { return stopUpgradeVisibility; }
            set
            {
                stopUpgradeVisibility = value;
                NotifyPropertyChanged("StopUpgradeVisibility");
            }
        }

        public Visibility SuccessTipVisibility
        {
            get { return successTipVisibility; }
            set
            {
                successTipVisibility = value;
                NotifyPropertyChanged("SuccessTipVisibility");
            }
        }

        public Visibility ErrorTipVisibility
        {
            get { return errorTipVisibility; }
            set
            {
                errorTipVisibility = value;
                NotifyPropertyChanged("ErrorTipVisibility");
            }
        }

        public Visibility ReupgradeBtnVibility
        {
            get { return reupgradeBtnVibility; }
            set
            {
                reupgradeBtnVibility = value;
                NotifyPropertyChanged("ReupgradeBtnVibility");
            }
        }

        private int devUpgradeProgress;
        public int DevUpgradeProgress
        {
            get { return devUpgradeProgress; }
            set
            {
                devUpgradeProgress = value;
                // Produces the percentage text; for example, 42 becomes "42%". That text is never
                // empty, so the progress tip is made visible, and the ProgressTip and
                // ProgressTipVisibility events fire before the DevUpgradeProgress event.
                ProgressTip = value.ToString("F0")+ "%";
                NotifyPropertyChanged("DevUpgradeProgress");
            }
        }


        private string progressTip;
        public string ProgressTip
        {
            get { return progressTip; }
            set
            {
                progressTip = value;
                // Visibility follows the text: null or empty collapses the tip and anything else
                // shows it, so setting the text alone is enough to show or hide the tip.
                if (string.IsNullOrEmpty(value))
                {
                    ProgressTipVisibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    ProgressTipVisibility = System.Windows.Visibility.Visible;
                }
                NotifyPropertyChanged("ProgressTip");
            }
        }
        #region INotifyPropertyChanged事件管理

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region 事件响应
        #region public void UpdateUploadProgress(object sender, UploadProgressEventArgs e) 文件上传事件消息响应
        /// <summary>
        /// 文件上传事件消息响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpdateUploadProgress(object sender, UploadProgressEventArgs e)
        {
            // Clears any success or error tip left over from an earlier result before progress is
            // shown.
            SuccessTipVisibility = System.Windows.Visibility.Collapsed;
            ErrorTipVisibility = System.Windows.Visibility.Collapsed;
            DevUpgradeProgress = e.ProgressPercentage;
        }
        #endregion

        #region public void OnUploafileFinished(IAsyncResult ar)  消息上传完毕时消息回调处理
        /// <summary>
        /// 消息上传完毕时消息回调处理
        /// </summary>
        /// <param name="ar"></param>
        public void OnUploafileFinished(IAsyncResult ar)
        {
            // A callback whose result is not an UploadAsyncResult, or is null, returns without
            // changing any state.
            UploadAsyncResult result = ar as UploadAsyncResult;
            if (result == null)
            {
                return;
            }
            if (result.Success)
            {
                // Replacing ProgressTip puts the resource text in place of the percentage, and the
                // progress tip stays visible as long as that text is non-empty. The error branch
                // below mirrors this with the failure text, and neither branch changes
                // StopUpgradeVisibility or ReupgradeBtnVibility.
                ProgressTip = System.Windows.Application.Current.TryFindResource("tip_upgraded").ToString();
                SuccessTipVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                ProgressTip = System.Windows.Application.Current.TryFindResource("tip_uploadFileFailed").ToString();
                ErrorTipVisibility = System.Windows.Visibility.Visible;
            }
        }

        #endregion
        #endregion
    }
}
