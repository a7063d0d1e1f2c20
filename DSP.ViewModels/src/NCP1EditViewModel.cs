/*
 * Builds the menu entries that a view binds to for choosing gain, mute and preset items. Gain and
 * mute entries come from the current parameter manager's values, and their titles come from
 * application resources. The constructor fills all three collections and subscribes to the
 * language-change event, whose handler rebuilds them in the same order so the titles follow the
 * active language. Gain and mute use the same pattern of filtering and then labelling, while
 * presets are a fixed numbered run. MenuValueInfo holds each entry, and MenuItemPreset is a
 * separate item that raises a change event only when a value really differs.
 */
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using SimpleMvvmToolkit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DSP.ViewModels
{
    /// <summary>
    /// 摄像头控制
    /// </summary>
    public class NCP1EditViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Preconditions: ParamManagerCollection.CurrentParamManager, the parameter config for its
        /// _demoip, Application.Current and its MainWindow must all be set before construction.
        /// Every resource key used by the loaders must also resolve, because each lookup result is
        /// converted with ToString.
        /// </summary>
        public NCP1EditViewModel()
        {
            loadGainParamValues();
            loadMuteParamValues();
            loadPresetParamValues();
            // After construction the handler stays attached, so every later language change
            // rebuilds the three menus.
            CommonMsgManager.LanguageChanged += new EventHandler<NetEventArgs>(MsgManager_LanguageChanged);
        }

       
        /// <summary>
        /// Each loader clears and refills its existing collection rather than replacing it. Bound
        /// views therefore see the new titles through the collection's own change notifications,
        /// and no property change is raised.
        /// </summary>
        private void MsgManager_LanguageChanged(object sender, Protocol.NetEventArgs e)
        {
            loadGainParamValues();
            loadMuteParamValues();
            loadPresetParamValues();
        }

        //增益菜项
        ObservableCollection<MenuValueInfo> listGainMenu = new ObservableCollection<MenuValueInfo>();
        /// <summary>
        /// The loaders read this property, so they clear and fill whichever collection is assigned
        /// at the time. A collection set here is emptied on the next language change.
        /// </summary>
        public ObservableCollection<MenuValueInfo> ListGainMenu
        {
            get { return listGainMenu; }
            set
            {
                listGainMenu = value;
                NotifyPropertyChanged("ListGainMenu");
            }
        }

        //静音菜单
        ObservableCollection<MenuValueInfo> listMuteMenu = new ObservableCollection<MenuValueInfo>();
        public ObservableCollection<MenuValueInfo> ListMuteMenu
        {
            get { return listMuteMenu; }
            set
            {
                listMuteMenu = value;
                NotifyPropertyChanged("ListMuteMenu");
            }
        }

        //预设菜单
        ObservableCollection<MenuValueInfo> listPresetMenu = new ObservableCollection<MenuValueInfo>();
        public ObservableCollection<MenuValueInfo> ListPresetMenu
        {
            get { return listPresetMenu; }
            set
            {
                listPresetMenu = value;
                NotifyPropertyChanged("ListPresetMenu");
            }
        }

        #region INotifyPropertyChanged成员
        //数据变化通知
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when at least one handler is attached.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// This keeps values whose valueType equals "gain" (case-sensitive), in the order the
        /// dictionary enumerates them. The system gain entry gets a fixed resource title. Any other
        /// value is kept only when its first item index is below TOTALINPUTNUM from the config
        /// keyed by the current manager's _demoip. Values that meet neither condition are dropped.
        /// For example, with TOTALINPUTNUM 8, index 2 is kept as channel 3 and index 8 is skipped.
        /// </summary>
        private void loadGainParamValues()
        {
            ListGainMenu.Clear();
            List<NotifyValueInfo> listGain = ParamManagerCollection.CurrentParamManager.NotifyValueDic.Values.Where(
                 c => c.FieldInfo.valueType != null &&
                 c.FieldInfo.valueType.Equals("gain")).ToList();
            foreach (var item in listGain)
            {
                // Matching by name is checked first, so the system entry is never subject to the
                // channel-count limit.
                if (item.FieldInfo.ObjectFileName == "系统增益")
                {
                    var menuTitle = Application.Current.TryFindResource("systemGain").ToString();
                    ListGainMenu.Add(new MenuValueInfo()
                    {
                        Title = menuTitle,
                        valueInfo = item,
                        ST_Title = menuTitle,
                        MenuType = EnumMenuType.GAIN
                    });
                }
                else if (item.FieldInfo.ItemIndexs[0] < DSPParamConfigCollection.DicDSPParamConfig[ParamManagerCollection.CurrentParamManager._demoip].TOTALINPUTNUM)
                {
                    // A CurrentLanguage of 0 selects InputType, and any other value selects
                    // InputTypeEn. For index 2 the title is the input type, a space, the "channel"
                    // resource, "3", a space and the "gain" resource. The short title joins the
                    // type and the number with a hyphen instead: type-3 followed by gain.
                    var menuTitle = (CommData.CurrentLanguage == 0 ? item.Param.InputType : item.Param.InputTypeEn) + " " +
                        Application.Current.TryFindResource("channel").ToString() + (item.FieldInfo.ItemIndexs[0] + 1).ToString()
                        + " " + Application.Current.TryFindResource("gain").ToString();
                    var ST_Title = (CommData.CurrentLanguage == 0 ? item.Param.InputType : item.Param.InputTypeEn) + "-" + (item.FieldInfo.ItemIndexs[0] + 1).ToString() + " " + Application.Current.TryFindResource("gain").ToString();
                    ListGainMenu.Add(new MenuValueInfo()
                    {
                        Title = menuTitle,
                        valueInfo = item,
                        ST_Title = ST_Title,
                        MenuType = EnumMenuType.GAIN
                    });
                }
            }
        }

        /// <summary>
        /// This follows the same filter and label rules as the gain loader, but for values whose
        /// valueType is "mute". It uses the "sytemMute" key for the system entry and "main_mute"
        /// for the channel suffix.
        /// </summary>
        private void loadMuteParamValues()
        {
            ListMuteMenu.Clear();
            List<NotifyValueInfo> listMute = ParamManagerCollection.CurrentParamManager.NotifyValueDic.Values.Where(
                 c => c.FieldInfo.valueType != null &&
                 c.FieldInfo.valueType.Equals("mute")).ToList();
            foreach (var item in listMute)
            {
                if (item.FieldInfo.ObjectFileName == "系统静音")
                {
                    var menuTitle = Application.Current.TryFindResource("sytemMute").ToString();
                    ListMuteMenu.Add(new MenuValueInfo()
                    {
                        Title = menuTitle,
                        valueInfo = item,
                        ST_Title = menuTitle,
                        MenuType = EnumMenuType.MUTE
                    });
                }
                else if (item.FieldInfo.ItemIndexs[0] < DSPParamConfigCollection.DicDSPParamConfig[ParamManagerCollection.CurrentParamManager._demoip].TOTALINPUTNUM)
                {
                    // The channel number is the zero-based first item index plus one, so index 0
                    // is shown as channel 1.
                    var menuTitle = (CommData.CurrentLanguage == 0 ? item.Param.InputType : item.Param.InputTypeEn) + " " +
                        Application.Current.TryFindResource("channel").ToString() + (item.FieldInfo.ItemIndexs[0] + 1).ToString()
                        + " " + Application.Current.TryFindResource("main_mute").ToString();
                    var ST_Title = (CommData.CurrentLanguage == 0 ? item.Param.InputType : item.Param.InputTypeEn) + "-" + (item.FieldInfo.ItemIndexs[0] + 1).ToString() + " " + Application.Current.TryFindResource("main_mute").ToString();
                    ListMuteMenu.Add(new MenuValueInfo()
                    {
                        Title = menuTitle,
                        valueInfo = item,
                        ST_Title = ST_Title,
                        MenuType = EnumMenuType.MUTE
                    });
                }
            }
        }

        /// <summary>
        /// This always produces 16 entries, with tags 1 to 16 and no valueInfo. Title and ST_Title
        /// are identical, for example the preset text followed by " 5" for the fifth entry. The
        /// text is looked up through MainWindow rather than Application.Current.
        /// </summary>
        private void loadPresetParamValues()
        {
            ListPresetMenu.Clear();
            var presetText = Application.Current.MainWindow.TryFindResource("main_preset").ToString();
            for (int i = 1; i <= 16; i++)
            {
                ListPresetMenu.Add(new MenuValueInfo()
                    {
                        Title = presetText + " " + i.ToString(),
                        ST_Title = presetText + " " + i.ToString(),
                        tag = i,
                        MenuType = EnumMenuType.PRESET
                    });
            }
        }

    }

    /// <summary>
    /// 菜单项名称
    /// </summary>
    public class MenuValueInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// For preset entries this holds the preset number 1 to 16. Gain and mute entries leave it
        /// unset.
        /// </summary>
        public object tag;
        private string title;
        private string st_title;

        /// <summary>
        /// The loaders set this to GAIN, MUTE or PRESET to match the list the entry belongs to.
        /// </summary>
        public EnumMenuType MenuType;

        private NotifyValueInfo pValueInfo;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public string ST_Title
        {
            get { return st_title; }
            set
            {
                st_title = value;
                NotifyPropertyChanged("ST_Title");
            }
        }


        /// <summary>
        /// Unlike the titles, setting this raises no change notification. It holds the source value
        /// for gain and mute entries and stays null for presets.
        /// </summary>
        public NotifyValueInfo valueInfo
        {
            get
            {
                return pValueInfo;
            }
            set
            {
                pValueInfo = value;
            }
        }

        #region INotifyPropertyChanged成员
        //数据变化通知
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

    /// <summary>
    /// This is a notifying preset item with a name, a visibility for its call control and an index.
    /// Every setter goes through SetField, so an assignment with the same value raises no event.
    /// </summary>
    public class MenuItemPreset : INotifyPropertyChanged
    {
        private string presetName;

        public string PresetName
        {
            get => presetName;
            set => this.SetField<string>(ref presetName, value, nameof(PresetName));
        }

        private System.Windows.Visibility callPresetVisibility;

        public System.Windows.Visibility CallPresetVisibility
        {
            get => callPresetVisibility;
            set => this.SetField<System.Windows.Visibility>(ref callPresetVisibility, value, nameof(CallPresetVisibility));
        }

        private int presetIndex;

        public int PresetIndex
        {
            get => presetIndex;
            set => this.SetField<int>(ref presetIndex, value, nameof(PresetIndex));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        //设置属性然后通知
        protected bool SetField<T>(ref T field, T value, string propertyName)
        {
            // The comparison uses the type's default equality comparer. When the value is
            // unchanged, the field is left as it is, no event fires and the method returns false.
            // Otherwise the field is stored before the event fires, so handlers read the new
            // value.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
