/*
 * Provides static lookup tables for the video pages. EnumVedioModeSourceClass maps window counts
 * to localized labels. EnumVedioSourcesClass keeps a shared table of video sources whose Enable
 * flags can be switched so a list can grey out one choice. VedioSourceItem is the bindable entry
 * in that table, raising PropertyChanged when Enable changes. EnumFixedVedioSourcesClass lists
 * just the four HDMI inputs. Every table is built by its class's static constructor from the
 * package's default language where labels differ.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using DSP.Models;
using System.ComponentModel;
using SimpleMvvmToolkit;
using System.Windows;
using DSP.Config;

namespace DSP.ViewModels
{
    public class EnumVedioModeSourceClass
    {
        public static Dictionary<window_num_t, string> PIPVedioModeDic { get; private set; }
        static EnumVedioModeSourceClass()
        {
            Init();
        }
        static void Init()
        {
            PIPVedioModeDic = new Dictionary<window_num_t, string>();

            // Only EN and CN add entries. TW or any other language leaves the map empty, so a list
            // bound to it shows nothing.
            switch (ConfigHelper.PackageInfoData.defaultLanguage)
            {
                case Enum_Language.EN:
                    PIPVedioModeDic.Clear();
                    PIPVedioModeDic.Add(window_num_t.Two_Window, "Two Window");
                    PIPVedioModeDic.Add(window_num_t.Three_Window, "Three Window");
                    PIPVedioModeDic.Add(window_num_t.Four_Window, "Four Window");
                    break;
                case Enum_Language.CN:
                    PIPVedioModeDic.Clear();
                    PIPVedioModeDic.Add(window_num_t.Two_Window, "二画面");
                    PIPVedioModeDic.Add(window_num_t.Three_Window, "三画面");
                    PIPVedioModeDic.Add(window_num_t.Four_Window, "四画面");
                    break;
            }
        }
    }
    /// <summary>
    /// The instance methods all act on the static VedioSourcesDic, so every instance sees and
    /// changes the same items.
    /// </summary>
    public class EnumVedioSourcesClass : INotifyPropertyChanged
    {
        /// <summary>
        /// Unlike the other tables, the setter is public, so the whole map can be replaced from
        /// outside.
        /// </summary>
        public static Dictionary<VedioSources, VedioSourceItem> VedioSourcesDic { get; set; }
        static EnumVedioSourcesClass()
        {
            Init();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        static void Init()
        {
            VedioSourcesDic = new Dictionary<VedioSources, VedioSourceItem>();
            // Only the None label is localized. The HDMI labels are the same in every language.
            switch (ConfigHelper.PackageInfoData.defaultLanguage)
            {
                case Enum_Language.EN:
                    VedioSourcesDic.Add(VedioSources.None, new VedioSourceItem() { Name = "None", Enable = true });
                    break;
                case Enum_Language.TW:
                    VedioSourcesDic.Add(VedioSources.None, new VedioSourceItem() { Name = "無", Enable = true });
                    break;
                default:
                    VedioSourcesDic.Add(VedioSources.None, new VedioSourceItem() { Name = "无", Enable = true });
                    break;
            }
            VedioSourcesDic.Add(VedioSources.HDMI_1, new VedioSourceItem() { Name = "HDMI1", Enable = true });
            VedioSourcesDic.Add(VedioSources.HDMI_2, new VedioSourceItem() { Name = "HDMI2", Enable = true });
            VedioSourcesDic.Add(VedioSources.HDMI_3, new VedioSourceItem() { Name = "HDMI3", Enable = true });
            VedioSourcesDic.Add(VedioSources.HDMI_4, new VedioSourceItem() { Name = "HDMI4", Enable = true });
        }

        /// <summary>
        /// Empties the shared map for every user. Init is not run again, so DisabelItem and
        /// EnableAll do nothing until the map is replaced.
        /// </summary>
        public void Clear()
        {
            VedioSourcesDic.Clear();
        }
        /// <summary>
        /// Leaves at most one source disabled. For example, DisabelItem(HDMI_2) sets HDMI_2 to
        /// false and re-enables None, HDMI_1, HDMI_3 and HDMI_4. A value that is not in the map
        /// enables every item.
        /// </summary>
        public void DisabelItem(VedioSources vedioSource)
        {
            foreach (var item in VedioSourcesDic)
            {
                if (item.Key == vedioSource)
                {
                    item.Value.Enable = false;
                }
                else
                {
                    item.Value.Enable = true;
                }
            }

        }
        /// <summary>
        /// Each assignment raises PropertyChanged on its item, so bound controls refresh.
        /// </summary>
        public void EnableAll()
        {
            foreach (var item in VedioSourcesDic)
            {
                item.Value.Enable = true;
            }
        }
    }
    public class VedioSourceItem : INotifyPropertyChanged
    {
        #region 属性
        /// <summary>
        /// Raises no change notification, so a Name set after binding does not refresh the view.
        /// </summary>
        public string Name { get; set; }
        private bool enable;
        public bool Enable
        {
            get { return enable; }
            set
            {
                enable = value;
                NotifyPropertyChanged("Enable");
            }
        }
        #endregion
        #region 构造方法
        private void NotifyPropertyChanged(string v)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(v));
            }
        }
        #endregion
        #region 事件
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
    /// <summary>
    /// 固定显示的视频通道，只有4个HDMI通道
    /// </summary>
    public class EnumFixedVedioSourcesClass
    {
        /// <summary>
        /// Has no None entry and no localized labels, unlike EnumVedioSourcesClass.
        /// </summary>
        public static Dictionary<VedioSources, string> VedioSourcesDic { get; private set; }
        static EnumFixedVedioSourcesClass()
        {
            Init();
        }
        static void Init()
        {
            VedioSourcesDic = new Dictionary<VedioSources, string>();
            VedioSourcesDic.Add(VedioSources.HDMI_1, "HDMI1");
            VedioSourcesDic.Add(VedioSources.HDMI_2, "HDMI2");
            VedioSourcesDic.Add(VedioSources.HDMI_3, "HDMI3");
            VedioSourcesDic.Add(VedioSources.HDMI_4, "HDMI4");
        }
    }
}
