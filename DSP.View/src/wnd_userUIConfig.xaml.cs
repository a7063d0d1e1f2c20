/*
 * Implements a page designer window in which each tab holds one page: a ScrollViewer that wraps a
 * DeviceUITemplate device frame, which wraps a us_editPannel canvas. Toolbox buttons start
 * drag-and-drop operations that carry only an element type. Keyboard and toolbar handlers forward
 * copy, paste, align, undo and redo to the panel of the selected tab. The page size and frame
 * style come from a designer template chosen in SelectAndSaveLocalTemplate, stored in _width,
 * _height and _currentUIConfigControlTemplateStyle, and applied to every tab by
 * SetPageTemplateSize. Saving flattens each canvas into a UserUIConfig written as binary, and
 * opening rebuilds the tabs from such a file. PackUserJson converts the same pages into a JSON
 * model for upload, and once a file has been saved through the menu, a one-minute timer re-saves
 * it to SavedPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DSP.Theme.Controls;
using System.IO;
using DSP.Theme.Controls.Dialogs;
using DSP.Models;
using DSP.Common;
using DSP.View.UserElement;
using DSP.Protocol;
using System.Net;
using static DSP.Protocol.DataStructs;
using System.ComponentModel;
using DSP.Config;
using DSP.View.Dialogs;
using System.Windows.Threading;
using System.Collections.Specialized;
using DSP.User.Models;
using System.Threading;
using System.Windows.Markup;
using Newtonsoft.Json;
using System.Configuration;
using DSP.Theme;
using DeviceUITemplate = JALRENOR.Theme.Controls.DeviceUITemplate;
using DSP.Models.json;
using JALRENOR.View.Dialogs;
using tag_setup = DSP.Protocol.DataStructs_NMC.tag_setup;
using MPage = DSP.Models.json.Pages;

namespace DSP.View
{
    /// <summary>
    /// wnd_userUIConfig.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_userUIConfig : MetroWindow
    {
        #region 全局变量
        /// <summary>
        /// Autosave timer. InitNet sets its interval and Elapsed handler, SaveFile() starts it
        /// after a dialog save succeeds, and OnClosed stops and disposes it. Elapsed is raised on a
        /// thread-pool thread, so the handler must marshal to the Dispatcher before it touches any
        /// control.
        /// </summary>
        System.Timers.Timer _timer = new System.Timers.Timer();
        /// <summary>
        /// Target of autosave. SaveFile(string) sets it, and so does the Yes branch of OpenFile.
        /// The timer handler saves only while it is non-empty.
        /// </summary>
        string SavedPath = string.Empty; //当前文档保存路径
        /// <summary>
        /// Last template applied by SelectAndSaveLocalTemplate; SaveFile(string) writes it into the
        /// file as config.Template so that opening the file restores the same canvas size and
        /// style.
        /// </summary>
        DesignerTemplate _selectedDesignerTemplate;
        /// <summary>
        /// Highest page number handed out so far by AddTabPage. It decides whether the next page
        /// gets a new number or reuses a gap left by a closed tab.
        /// </summary>
        int _tabPageCount = 0;
        /// <summary>
        /// Canvas width and height start at 1920x1080 until a template sets them to MWidth/Density
        /// and MHeight/Density. btn_landspace_Click swaps them, and every new tab takes its size
        /// from them.
        /// </summary>
        int _width = 1920;
        int _height = 1080;
        /// <summary>
        /// AddTabItemExt reads these two fields to choose the container margin; only the Phone and
        /// Android combination gets a margin.
        /// </summary>
        Enum_DeviceIdom _currentDeviceComboxIdom = Enum_DeviceIdom.Desktop;
        Enum_DevicePlatform _currentDeviceComboxPlatForm = Enum_DevicePlatform.Windows;
        /// <summary>
        /// Style given to each DeviceUITemplate container. It stays null when no template file
        /// exists, and ReadDesignerTemplate falls back to the desktop style only when reading or
        /// parsing the file throws.
        /// </summary>
        Style _currentUIConfigControlTemplateStyle;
        /// <summary>
        /// Index of the tab that was selected before the current selection change, so that
        /// tab_pages_SelectionChanged can reset that panel's editing state. A value of -1 means no
        /// tab has been selected yet.
        /// </summary>
        int _selectedPageIndex = -1;
        /// <summary>
        /// Boxed bool used as a flag. tab_pages_SelectionChanged sets it to true while it sets the
        /// zoom combo box from code, and cbox_viewbox_SelectionChanged casts it to bool and skips
        /// rescaling while it is true, so restoring a tab's stored zoom does not apply that zoom a
        /// second time.
        /// </summary>
        object lockObject = false;
        /// <summary>
        /// Joins integer lists in the route and preset JSON fields; for example, inputs 1 and 3
        /// become "1&lt;separator&gt;3" once the trailing separator is trimmed.
        /// </summary>
        private const string ListSeparator = "<separator>";
        #endregion

        #region 初始化函数

        /// <summary>
        /// The order matters. InitializeComponent must create the named controls before the
        /// handlers and InitFrm use them, the language resources are merged before the first tab is
        /// built, and InitNet runs last to start the message manager on this window's Dispatcher.
        /// </summary>
        public wnd_userUIConfig()
        {
           

            InitializeComponent();

            InitLanguage();
            SetEventHandler();
            InitFrm();
            InitNet();
        }

        /// <summary>
        /// Selects the UI language from the package info. EN selects English, TW selects
        /// Traditional Chinese, and any other value selects Chinese. It returns with no change when
        /// no package info was read, and any exception is swallowed so startup continues with the
        /// resources already merged. Window_Loaded later calls SetCurrentLanguage, which sets the
        /// language again.
        /// </summary>
        private void InitLanguage()
        {
            try
            {
                // ReadPackageInfoData fills ConfigHelper.PackageInfoData as a side effect, which
                // the null check below depends on; the version info is stored in CommData
                // separately.
                ConfigHelper.ReadPackageInfoData();
                CommData.VerInfo = ConfigHelper.ReadVerInfoData();
                if (ConfigHelper.PackageInfoData == null)
                {
                    return;
                }

                switch (ConfigHelper.PackageInfoData.defaultLanguage)
                {
                    case Config.Enum_Language.EN:
                        SetLanguage(enum_laguageType.ENGLISH);

                        break;
                    case Config.Enum_Language.TW:
                        SetLanguage(enum_laguageType.TRADITIONALCHINESE);
                        break;
                    default:
                        SetLanguage(enum_laguageType.CHINESE);
                        break;

                }

            }
            catch (Exception ex)
            {

            }


        }

        /// <summary>
        /// Hooks this window to the static events of CommonMsgManager and CommonData. MsgNotifyed
        /// turns each notification into a modal PopupWindow, which is how the errors that OpenFile,
        /// SaveFile and SaveFileAs report through MsgNotify reach the user.
        /// </summary>
        private void SetEventHandler()
        {
            this.KeyDown += wnd_userUIConfig_KeyDown;
            CommonMsgManager.CanvasMouseDown += CommonMsgManager_CanvasMouseDown;
            CommonMsgManager.ControlPropertyShow += CommonMsgManager_ControlPropertyShow;
            CommonMsgManager.MobileTemplateSelected += CommonMsgManager_MobileTemplateSelected;
            CommonData.GlobalConfigDataChanged += CommonData_GlobalConfigDataChanged;
            CommonMsgManager.MsgNotifyed += (s, e) => new PopupWindow().ShowMessage(e.msg, e.buttonStyle, e.messageType);

        }

        /// <summary>
        /// Window-level shortcuts. Ctrl+O opens a file and Ctrl+S runs SaveFile(), which always
        /// shows the save dialog and then starts autosave. Any key without Ctrl held returns at
        /// once.
        /// </summary>
        void wnd_userUIConfig_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & (ModifierKeys.Control)) != ModifierKeys.Control)
                return;
            switch (e.Key)
            {
                case Key.O:
                    OpenFile();
                    break;
                case Key.S:
                    SaveFile();
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// 窗口初始化
        /// </summary>
        private void InitFrm()
        {
            // ReadDesignerTemplate runs first so that _width, _height and the container style are
            // set before the first tab is created.
            ReadDesignerTemplate();

            // The toolbox starts disabled, but AddTabItemExt enables it again, so after InitFrm it
            // is usable because one page exists.
            EnableControls(false);

          

            // Creates the initial page, which is named page1 because there are no tabs yet and
            // _tabPageCount is 0.
            AddTabPage(_width, _height, _currentUIConfigControlTemplateStyle);
            //缩放比例
            Dictionary<int, string> dic_viewbox = new Dictionary<int, string>();
            dic_viewbox.Add(400, "string_viewbox4");
            dic_viewbox.Add(200, "string_viewbox3");
            dic_viewbox.Add(150, "string_viewbox2");
            dic_viewbox.Add(100, "string_viewbox1");
            dic_viewbox.Add(75, "string_viewbox0");
            dic_viewbox.Add(50, "string_viewbox_1");
            dic_viewbox.Add(25, "string_viewbox_2");
            cbox_viewbox.ItemsSource = dic_viewbox;
            cbox_viewbox.SelectedValuePath = "Key";
            cbox_viewbox.DisplayMemberPath = "Value";
            // Starts at 100 percent, which is a scale of 1.0, the same value
            // tab_pages_SelectionChanged restores when no tab is selected.
            cbox_viewbox.SelectedValue = 100;
            // A checked pin means the property dock stays visible;
            // CommonMsgManager_CanvasMouseDown hides the dock only while the pin is unchecked.
            btn_pin.IsChecked = true;


        }

        /// <summary>
        /// Loads the stored template list into CommonData.LocalTemplateJson and applies the entry
        /// marked IsDefault. If the file is missing or empty, nothing changes and the 1920x1080
        /// defaults stay in place.
        /// </summary>
        private void ReadDesignerTemplate()
        {
            try
            {
                if (File.Exists(ConfigBase.TemplateConfigFileName))
                {
                    string json = File.ReadAllText(ConfigBase.TemplateConfigFileName);
                    if (!string.IsNullOrEmpty(json))
                    {
                        CommonData.LocalTemplateJson = JsonConvert.DeserializeObject<TemplateJson>(json);
                        // With no entry marked as default this yields null, and
                        // SelectAndSaveLocalTemplate then returns without changing anything.
                        DesignerTemplate template = CommonData.LocalTemplateJson.ListTemplate.FirstOrDefault(c => c.IsDefault == true);
                        SelectAndSaveLocalTemplate(template);


                    }


                }

            }
            catch (Exception ex)
            {
                // This fallback runs only when an exception occurs; in that case the desktop style
                // is used with the current size.
                _currentUIConfigControlTemplateStyle = this.TryFindResource("UIDesignerTemplate_desk") as Style;



            }
        }

        /// <summary>
        /// Applies a template and records it as the stored default. For example, MWidth 1080,
        /// MHeight 1920 and Density 3 give a 360x640 canvas. Windows templates use the desktop
        /// frame with rotation disabled. Android and iOS phones and tablets all use the Android
        /// frame with rotation enabled. All open tabs are then resized, and the template list is
        /// rewritten to the config file. A null template leaves everything untouched.
        /// </summary>
        private void SelectAndSaveLocalTemplate(DesignerTemplate template)
        {
            if (template == null)
            {
                return;
            }

            _selectedDesignerTemplate = template;
            // The integer cast truncates, so a width of 1080 at density 2.75 (392.7) becomes 392.
            _width = (int)(template.MWidth / template.Density);
            _height = (int)(template.MHeight / template.Density);
            // Platform and idiom pairs that are not listed, such as Android with Desktop, fall
            // through and keep the previous style and rotate-button state while still taking the
            // new size.
            switch (template.DevicePlatform)
            {
                case Enum_DevicePlatform.Windows:
                    SetRotateButtonState(false);
                    _currentUIConfigControlTemplateStyle = this.TryFindResource("UIDesignerTemplate_desk") as Style;
                    break;
                case Enum_DevicePlatform.Android:
                    switch (template.DeviceIdom)
                    {
                        case Enum_DeviceIdom.Phone:
                            SetRotateButtonState(true);
                            _currentUIConfigControlTemplateStyle = this.TryFindResource("UIDesignerTemplate_Android") as Style;
                            break;
                        case Enum_DeviceIdom.Tablet:
                            _currentUIConfigControlTemplateStyle = this.TryFindResource("UIDesignerTemplate_Android") as Style;
                            SetRotateButtonState(true);
                            break;
                    }
                    break;
                case Enum_DevicePlatform.iOS:
                    switch (template.DeviceIdom)
                    {
                        case Enum_DeviceIdom.Phone:
                            _currentUIConfigControlTemplateStyle = this.TryFindResource("UIDesignerTemplate_Android") as Style;
                            SetRotateButtonState(true);
                            break;
                        case Enum_DeviceIdom.Tablet:
                            _currentUIConfigControlTemplateStyle = this.TryFindResource("UIDesignerTemplate_Android") as Style;
                            SetRotateButtonState(true);
                            break;
                    }
                    break;
            }

            //显示画布
            SetPageTemplateSize();


            //保存到本地文件
            try
            {


                // Matches on all five size and device fields rather than on the object reference,
                // so choosing the same resolution again from the dialog or a file reuses the
                // stored entry instead of adding a duplicate. If LocalTemplateJson was never
                // loaded, this throws and the catch below skips persisting, while the in-memory
                // template still applies.
                DesignerTemplate defaultTemplate = CommonData.LocalTemplateJson.ListTemplate.FirstOrDefault(
                    c => c.MHeight == template.MHeight && c.MWidth == template.MWidth && c.DeviceIdom == template.DeviceIdom && c.DevicePlatform == template.DevicePlatform && c.Density== template.Density);
                // Clears every flag first so that exactly one entry is marked default once the
                // following branch has run.
                foreach (DesignerTemplate t in CommonData.LocalTemplateJson.ListTemplate)
                {
                    t.IsDefault = false;
                }
                //本地没有记忆
                if (defaultTemplate == null)
                {
                    CommonData.LocalTemplateJson.ListTemplate.Add(template);
                    template.IsDefault = true;
                }
                else
                {
                    defaultTemplate.IsDefault = true;
                }
                // The whole list is rewritten each time, so the config file always mirrors the
                // in-memory list.
                string json = JsonConvert.SerializeObject(CommonData.LocalTemplateJson);
                if (!string.IsNullOrEmpty(json))
                {
                    File.WriteAllText(ConfigBase.TemplateConfigFileName, json);
                }
            }
            catch (Exception ex)
            {
            	
            }
        }

        /// <summary>
        /// Enables the landscape button and swaps the two rectangles so that one shows the enabled
        /// state and the other the disabled state.
        /// </summary>
        private void SetRotateButtonState(bool enable)
        {
            
            btn_landspace.IsEnabled = enable;
            rect_rotate_enable.Visibility = enable ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            rect_rotate_disable.Visibility = enable ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
              
        }



        /// <summary>
        /// Starts the message manager on this window's Dispatcher and prepares autosave with a
        /// 60000 ms (one-minute) interval. The timer is not started here, and only SaveFile()
        /// starts it.
        /// </summary>
        private void InitNet()
        {

            CommonMsgManager.Start(this.Dispatcher);

            _timer.Interval = 60000;
            _timer.Elapsed += _timer_Elapsed;
        }

        /// <summary>
        /// Runs on Window_Loaded, after InitLanguage, so its choice replaces the earlier one. The
        /// appSettings key "lunguage" (spelled as in the config) equal to "2" selects English, and
        /// any other value selects Chinese. A Traditional Chinese default from the package info is
        /// therefore replaced here.
        /// </summary>
        private void SetCurrentLanguage()
        {
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            String language = configuration.AppSettings.Settings["lunguage"].Value;
            if (language == "2")
            {
                SetLanguage(enum_laguageType.ENGLISH);
            }
            else
            {
                SetLanguage(enum_laguageType.CHINESE);
            }

        }

        /// <summary>
        /// The numeric values match what SetLanguage stores in CommData.CurrentLanguage.
        /// </summary>
        public enum enum_laguageType
        {
            CHINESE = 0,
            ENGLISH = 1,
            TRADITIONALCHINESE = 2
        }

        /// <summary>
        /// Switches the string resources by moving the chosen language dictionary to the end of the
        /// application's merged dictionaries. WPF resolves a key against the last-added merged
        /// dictionary first, so its strings take precedence over the other language dictionaries.
        /// The chosen dictionary has to be present in MergedDictionaries already, because it is
        /// found by comparing Source.OriginalString with the pack path.
        /// </summary>
        private void SetLanguage(enum_laguageType type)
        {
            // Takes a snapshot so the search below reads a separate list while the live collection
            // is changed afterwards.
            List<ResourceDictionary> list = new List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                list.Add(dictionary);
            }

            string lan = string.Empty;
            switch (type)
            {
                case enum_laguageType.CHINESE:
                    lan = @"/DSP.View;component/i18n/Strings.zh-CN.xaml";
                    CommData.CurrentLanguage = 0;
                    break;
                case enum_laguageType.ENGLISH:
                    lan = @"/DSP.View;component/i18n/Strings.en-US.xaml";
                    CommData.CurrentLanguage = 1;
                    break;
                case enum_laguageType.TRADITIONALCHINESE:
                    lan = @"/DSP.View;component/i18n/Strings.zountishing.xaml";
                    CommData.CurrentLanguage = 2;
                    break;
                default:
                    lan = @"/DSP.View;component/i18n/Strings.zh-CN.xaml";
                    CommData.CurrentLanguage = 0;
                    break;
            }

            ResourceDictionary _dictionary = list.FirstOrDefault(d => d.Source.OriginalString.Equals(lan));
            // Removing before adding is what moves the dictionary to the end; adding it alone
            // would leave an earlier copy in place.
            Application.Current.Resources.MergedDictionaries.Remove(_dictionary);
            Application.Current.Resources.MergedDictionaries.Add(_dictionary);





        }

        /// <summary>
        /// 初始化参数管理器
        /// </summary>
        private void InitParamManager()
        {
            // Converts the raw ConfigBase.DefaultData bytes into a tag_setup struct and lets
            // ParamManager parse it with IPAddress.None as the source address.
            object data = DataPack.ToStruct(ConfigBase.DefaultData, typeof(tag_setup));
            ParamManager.TagSetup = (tag_setup)data;
            ParamManager.AnalysisTop(IPAddress.None, ParamManager.TagSetup);

        }

        /// <summary>
        /// Runs on a timer thread, so the save is queued to the UI thread, where the tabs can be
        /// read. Any exception during autosave is swallowed, so a failed autosave produces no
        /// message.
        /// </summary>
        void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if(!string.IsNullOrEmpty(SavedPath))
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        SaveFile(SavedPath);
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
            


        }

        #endregion

        #region 交互事件处理函数

        /// <summary>
        /// 添加tab页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            // New pages use whatever size and style the current template set.
            AddTabPage(_width, _height, _currentUIConfigControlTemplateStyle);
        }

        /// <summary>
        /// Opens the template picker modally. Only a true dialog result applies the chosen
        /// template; cancelling leaves the canvas unchanged.
        /// </summary>
        private void OpenResTempleteDlg()
        {


            wnd_resTemplate frm = new wnd_resTemplate();
            frm.Owner = this;
            frm.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (frm.ShowDialog().Value)
            {
                SelectAndSaveLocalTemplate(frm.SelectedTemplate);
            }


        }

        /// <summary>
        /// Walks the nesting built by AddTabItemExt and OpenFile, from tab to ScrollViewer to
        /// DeviceUITemplate, and returns null for a null tab.
        /// </summary>
        private DeviceUITemplate GetSelectedContent(TabItemExt item)
        {
            if (item == null)
            {
                return null;
            }
            DeviceUITemplate container = (item.Content as ScrollViewer).Content as DeviceUITemplate;
            return container;
        }

        /// <summary>
        /// Same walk, one level deeper, down to the editing canvas.
        /// </summary>
        private us_editPannel GetSelectedEditPanel(TabItemExt item)
        {
            if (item == null)
            {
                return null;
            }
            us_editPannel pannel = ((item.Content as ScrollViewer).Content as DeviceUITemplate).Content as us_editPannel;
            return pannel;
        }


        private void btn_resolution_Click(object sender, RoutedEventArgs e)
        {
            OpenResTempleteDlg();

        }

        //添加标签页
        private void AddTabPage(int width, int height, Style ctrlTempStyle)
        {
            int index = 1;
            if (tab_pages.Items.Count + 1 > _tabPageCount)
            {
                index = tab_pages.Items.Count + 1;
                _tabPageCount = tab_pages.Items.Count + 1;

            }
            else
            {


                for (int i = 1; i < _tabPageCount; i++)
                {
                    string searchStr = "page" + i.ToString();
                    bool isPageExsit = false;
                    foreach (TabItemExt item in tab_pages.Items)
                    {
                        // Matching is on the header text, so pages loaded from a file take part
                        // only if their saved names follow the "pageN" pattern.
                        if (item.Header.ToString() == searchStr)
                        {
                            isPageExsit = true;
                        }


                    }
                    if (!isPageExsit)
                    {
                        index = i;
                        break;
                    }

                }
            }

            string itemNum = index.ToString();
            AddTabItemExt("page" + itemNum, width, height, ctrlTempStyle);

        }

        /// <summary>
        /// 添加标签项
        /// </summary>
        /// <param name="title"></param>
        private void AddTabItemExt(string title, int width, int height, Style ctrlTempStyle)
        {
            // Builds one page tab: a ScrollViewer holding a framed DeviceUITemplate holding a
            // us_editPannel sized to the given width and height. The panel's DataContext is a
            // UserImage background (dark gray RGB 73,73,73) that uses the global background when
            // that feature is enabled. The tab is added, selected, and the toolbox enabled.
            ScrollViewer viewBox = new ScrollViewer()
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto


            };

            TabItemExt tabitem = new TabItemExt();
            // PreviewKeyDown routes keyboard editing to the canvas, and PreviewMouseDown forwards
            // clicks in the empty area around the canvas.
            tabitem.PreviewKeyDown += ite_PreviewKeyDown;
            tabitem.PreviewMouseDown += IteminPv_PreviewMouseDown;
            tabitem.Header = title;
            tabitem.CloseButtonEnabled = true;

            us_editPannel pannel = new us_editPannel();
            pannel.Height = height;
            pannel.Width = width;
            // tab_pages_TabItemClosingEvent removes these three subscriptions when the tab closes.
            pannel.selectedElements.CollectionChanged += _listSelectedEl_CollectionChanged;
            pannel.UnDoEnable.PropertyChanged += UnDoEnable_PropertyChanged;
            pannel.ReDoEnable.PropertyChanged += ReDoEnable_PropertyChanged;

            //增加内容
            UserImage image = new UserImage();
            image.MBackground = new SolidColorBrush(Color.FromRgb(73, 73, 73));
            if (CommonData.GlobalConfigData.IsEnable)
            {
                image.UsingGlobalBackground = true;
            }

            pannel.DataContext = image;

            DeviceUITemplate container = new DeviceUITemplate();
            container.Style = ctrlTempStyle;
            container.Content = pannel;

            container.Width = width;
            container.Height = height;

            // Only an Android phone frame gets a 20-unit margin; desktop and iOS frames keep the
            // default.
            switch (_currentDeviceComboxIdom)
            {
                case Enum_DeviceIdom.Desktop:
                    break;
                case Enum_DeviceIdom.Phone:
                    switch (_currentDeviceComboxPlatForm)
                    {
                        case Enum_DevicePlatform.Android:
                            container.Margin = new Thickness(20);
                            break;
                        case Enum_DevicePlatform.iOS:
                            break;
                    }
                    break;

            }

            tabitem.Content = viewBox;
            viewBox.Content = container;
            tab_pages.Items.Add(tabitem);
            // Selecting the new tab raises tab_pages_SelectionChanged, which refreshes the tool
            // buttons and the zoom box for it.
            tab_pages.SelectedItem = tabitem;

            EnableControls(true);



        }

        /// <summary>
        /// Only clicks whose original source is the ScrollViewer itself, meaning the area outside
        /// the canvas, are forwarded. The position is taken relative to that ScrollViewer and
        /// handed to the canvas's ParentMouseDown; clicks on the canvas reach the panel directly.
        /// </summary>
        private void IteminPv_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is ScrollViewer)
            {
                us_editPannel pan = GetCurrSelectedEditPanel();
                if (pan != null)
                {
                    pan.ParentMouseDown(e.GetPosition(e.OriginalSource as UIElement));
                }

            }


        }


        /// <summary>
        /// The toolbar save button uses SaveFileAs, which does not start autosave, unlike the menu
        /// item and Ctrl+S.
        /// </summary>
        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            SaveFileAs();
        }

        private void btn_open_Click(object sender, RoutedEventArgs e)
        {

            OpenFile();

        }

        /// <summary>
        /// Loads a binary project file. The global config from the file is copied into CommonData
        /// before the user is asked anything. Answering Yes clears all tabs and makes this file the
        /// autosave target; No keeps the current tabs and appends the loaded pages, leaving
        /// SavedPath unchanged. Each page is rebuilt as a tab and its elements are re-added, and
        /// finally the saved template resizes every tab, old ones included. Any exception is shown
        /// through MsgNotify.
        /// </summary>
        private void OpenFile()
        {

            UserUIConfig config = null;
            try
            {
                System.Windows.Forms.OpenFileDialog dlong = new System.Windows.Forms.OpenFileDialog();

                // The filter string takes the form "description|*.ext", built from a resource
                // string and ConfigHelper.UserFileExt.
                dlong.Filter = Application.Current.TryFindResource("string_filterProj").ToString() + ConfigHelper.UserFileExt + "|*." + ConfigHelper.UserFileExt + "";
                if (dlong.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    using (FileStream fs = new FileStream(dlong.FileName, FileMode.Open, FileAccess.Read))
                    {
                        // The whole file is read into memory before deserializing.
                        byte[] data = new byte[fs.Length];
                        fs.Read(data, 0, data.Length);

                        config = Lib.DeserializeWithBinary<UserUIConfig>(data);
                        if (config != null && config.GlobalConfigData != null)
                        {
                            // A clone is stored, so later edits to the global settings do not
                            // change the loaded config object.
                            CommonData.GlobalConfigData = config.GlobalConfigData.Clone();
                        }
                        if (config != null)
                        {
                            string contentStr = this.TryFindResource("string_openFilecontent").ToString();
                            string titleStr = "提示";
                            MessageBoxButton button = MessageBoxButton.YesNo;
                            MessageBoxImage icon = MessageBoxImage.Warning;
                            // Any result other than Yes, including No, falls through and appends
                            // the pages without clearing.
                            MessageBoxResult result = System.Windows.MessageBox.Show(contentStr, titleStr, button, icon);
                            switch (result)
                            {
                                case MessageBoxResult.Yes:
                                    tab_pages.Items.Clear();
                                    SavedPath = dlong.FileName;
                                    break;

                                case MessageBoxResult.No:
                                    break;
                            }

                            //创建标签
                            foreach (UserPage page in config.ListUserPages)
                            {
                                ScrollViewer viewBox = new ScrollViewer()
                                {
                                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto


                                };
                                TabItemExt tabitem = new TabItemExt();
                                tabitem.Header = page.PageName;
                                tabitem.PreviewKeyDown += ite_PreviewKeyDown;
                                tabitem.PreviewMouseDown += IteminPv_PreviewMouseDown;
                                tabitem.CloseButtonEnabled = true;
                                us_editPannel pan = new us_editPannel();
                                pan.Height = page.Height;
                                pan.Width = page.Width;
                                pan.DataContext = page.UserImageData.Clone();

                                if (config.GlobalConfigData != null)
                                {
                                    if (config.GlobalConfigData.IsEnable)
                                    {

                                        // Only pages flagged UsingGlobalBackground take the file's
                                        // global background brush, and only while the global
                                        // config is enabled.
                                        if (page.UserImageData.UsingGlobalBackground)
                                        {
                                            UserImage baclground = config.GlobalConfigData.GlobalBackground.Clone() as UserImage;
                                            if(baclground != null)
                                            {
                                            pan.Background = baclground.MBackground;
                                            }

                                        }
                                    }
                                }

                                pan.DataContext = page.UserImageData.Clone();
                                pan.selectedElements.CollectionChanged += _listSelectedEl_CollectionChanged;

                                pan.UnDoEnable.PropertyChanged += UnDoEnable_PropertyChanged;
                                pan.ReDoEnable.PropertyChanged += ReDoEnable_PropertyChanged;

                                tabitem.Content = viewBox;
                                // Unlike AddTabItemExt, no style, size or margin is given to the
                                // container here; SelectAndSaveLocalTemplate at the end sets them
                                // through SetPageTemplateSize, but only when the file carries a
                                // template.
                                DeviceUITemplate temp = new DeviceUITemplate();
                                temp.Content = pan;
                                viewBox.Content = temp;
                                tab_pages.Items.Add(tabitem);
                                tab_pages.SelectedItem = tabitem;

                                // Elements are re-added in ascending zIndex so that later ones
                                // stack above earlier ones. Because saving flattens groups,
                                // grouped elements come back as separate elements that share the
                                // group's zIndex.
                                foreach (ElementInfo item in page.ListElement.OrderBy(d => d.zIndex))
                                {
                                    //添加控件
                                    pan.AddElement(item);
                                }
                            }
                            // A null template returns early, leaving the new tabs without a
                            // template style or size.
                            SelectAndSaveLocalTemplate(config.Template);

                        }
                    }



                }
            }
            catch (Exception ex)
            {
                CommonMsgManager.MsgNotify(new MessageEventArgs()
                {
                    messageType = EnumMessageType.ERROR,
                    buttonStyle = EnumButtonStyle.OK,
                    msg = ex.Message
                });

            }



        }

        /// <summary>
        /// Applies the appSettings language and overrides the package-info choice made in the
        /// constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetCurrentLanguage();
        }

        /// <summary>
        /// 关于我们
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItem_aboutus_Click(object sender, RoutedEventArgs e)
        {
            // Shows the About dialog modally, centered on this window.
            new AboutUs { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
        }

        #endregion

        #region 数据绑定函数

        private void menuItem_openFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFile();
        }

        private void menuItem_saveFile_Click(object sender, RoutedEventArgs e)
        {
            // The menu Save always asks for a file name, then starts autosave to that file.
            SaveFile();

        }

        private void menuItem_resolution_Click(object sender, RoutedEventArgs e)
        {
            OpenResTempleteDlg();
        }

        /// <summary>
        /// Asks for a target file and rejects names whose extension is not exactly "." plus
        /// UserFileExt, compared as a case-sensitive string. On success it writes the file and
        /// starts the autosave timer, so from then on the same file is overwritten every minute.
        /// Write errors are reported through MsgNotify and do not start the timer.
        /// </summary>
        private void SaveFile()
        {
            System.Windows.Forms.SaveFileDialog dlong = new System.Windows.Forms.SaveFileDialog();
            dlong.Filter = Application.Current.TryFindResource("string_filterProj").ToString() + ConfigHelper.UserFileExt + "|*." + ConfigHelper.UserFileExt + "";
            if (dlong.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (System.IO.Path.GetExtension(dlong.FileName) != "." + ConfigHelper.UserFileExt)
                {
                    CommonMsgManager.MsgNotify(new MessageEventArgs()
                    {
                        messageType = EnumMessageType.ERROR,
                        buttonStyle = EnumButtonStyle.OK,
                        msg = "文件格式不合法"
                    });
                    return;
                }

                try
                {
                    SaveFile(dlong.FileName);
                    _timer.Start();
                }
                catch (Exception ex)
                {
                    CommonMsgManager.MsgNotify(new MessageEventArgs()
                    {
                        messageType = EnumMessageType.ERROR,
                        buttonStyle = EnumButtonStyle.OK,
                        msg = ex.Message
                    });

                }


            }
        }

        /// <summary>
        /// Builds a UserUIConfig from the current template, a clone of the global config and the
        /// menu and root config objects. Each tab becomes a UserPage with its header as name, the
        /// panel size, the panel's DataContext background and the flattened element list. The
        /// binary result replaces the file, because FileMode.Create truncates it, and the path
        /// becomes the autosave target. Exceptions propagate, so callers decide whether to report
        /// or swallow them.
        /// </summary>
        private void SaveFile(string filename)
        {
            UserUIConfig config = new UserUIConfig();
            config.Template = _selectedDesignerTemplate;
            config.GlobalConfigData = CommonData.GlobalConfigData.Clone();
            config.MenuConfigData = CommonData.MenuConfigData;
            config.RootConfigData = CommonData.RootConfigData;
            // Tab order becomes page order in the file and, after OpenFile, the order of the
            // rebuilt tabs.
            foreach (TabItemExt tabItem in tab_pages.Items)
            {
                UserPage page = new UserPage();
                page.PageName = tabItem.Header.ToString();

                us_editPannel panel = GetSelectedEditPanel(tabItem);
                // Sizes are stored as integers, so fractional panel sizes are truncated.
                page.Height = (int)panel.Height;
                page.Width = (int)panel.Width;

                UserImage background = panel.DataContext as UserImage;
                page.UserImageData = background;

                if (background.BackgroundMode == 0)
                {
                    page.UserImageData.BackgroundStr = background.BackgroundStr;
                }


                if (panel != null)
                {
                    // Starts the recursion at the panel's top-level element list with no enclosing
                    // group.
                    PackUserData(panel, page.ListElement, panel._listEl, null);
                }
                config.ListUserPages.Add(page);

            }

            byte[] result = Lib.SerializeToBinary(config);
            using (FileStream fs = new FileStream(filename, FileMode.Create))
            {
                fs.Write(result, 0, result.Length);
            }
            SavedPath = filename;
        }


        /// <summary>
        /// Flattens the canvas tree into ElementInfo records. Groups are not stored themselves;
        /// their members are recursed with the group passed along. A member's PT lies in its
        /// group's canvas coordinates, so it is translated into the panel canvas and given the
        /// group's zIndex. For example, a child at (10,10) in a group canvas placed at (100,50) is
        /// stored at (110,60) when no transform applies. For nested groups, the innermost group is
        /// passed, and TranslatePoint covers every level.
        /// </summary>
        private void PackUserData(us_editPannel pan, List<ElementInfo> listElement, List<DragBaseElement> listData, us_group group)
        {
            foreach (DragBaseElement item in listData)
            {
                if (item.ElementType == Enum_ElementType.GROUP)
                {
                    us_group childgroup = item as us_group;
                    PackUserData(pan, listElement, childgroup._listEl, childgroup);
                }
                else
                {
                    ElementInfo elInfo = new ElementInfo();
                    // The element's DataContext object itself is stored, and OpenFile later hands
                    // it back to pan.AddElement.
                    elInfo.elementData = item.DataContext;
                    elInfo.elementType = item.ElementType;

                    Point elpt = item.PT;
                    int zIndex = Panel.GetZIndex(item);
                    if (group != null)
                    {
                        elpt = group.canvas_group.TranslatePoint(item.PT, pan.canvas);
                        zIndex = Panel.GetZIndex(group);
                    }

                    elInfo.pt = elpt;
                    elInfo.zIndex = zIndex;
                    listElement.Add(elInfo);

                }


            }


        }

        /// <summary>
        /// Same handler body as btn_save_Click.
        /// </summary>
        private void btn_saveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveFileAs();
        }

        /// <summary>
        /// 另存为文件
        /// </summary>
        private void SaveFileAs()
        {
            System.Windows.Forms.SaveFileDialog dlong = new System.Windows.Forms.SaveFileDialog();
            dlong.Filter = Application.Current.TryFindResource("string_filterProj").ToString() + ConfigHelper.UserFileExt + "|*." + ConfigHelper.UserFileExt + "";
            if (dlong.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (System.IO.Path.GetExtension(dlong.FileName) != "." + ConfigHelper.UserFileExt)
                {
                    CommonMsgManager.MsgNotify(new MessageEventArgs()
                    {
                        messageType = EnumMessageType.ERROR,
                        buttonStyle = EnumButtonStyle.OK,
                        msg = Application.Current.TryFindResource("string_filtererror").ToString()
                    });
                    return;
                }

                try
                {
                    SaveFile(dlong.FileName);
                }
                catch (Exception ex)
                {
                    CommonMsgManager.MsgNotify(new MessageEventArgs()
                    {
                        messageType = EnumMessageType.ERROR,
                        buttonStyle = EnumButtonStyle.OK,
                        msg = ex.Message
                    });

                }


            }
        }

        /// <summary>
        /// 将页面数据以Json格式保存到文件
        /// </summary>
        /// <param name="filename"></param>
        private void SaveToJson(string filename)
        {
            try
            {
                FileStream fs = new FileStream(filename, FileMode.Create);
                byte[] jsonbyte = Encoding.UTF8.GetBytes(PackUserJson());
                fs.Write(jsonbyte, 0, jsonbyte.Length);
                fs.Flush();
                fs.Close();
            }
            catch (Exception ex)
            {
                CommonMsgManager.MsgNotify(new MessageEventArgs()
                {
                    messageType = EnumMessageType.ERROR,
                    buttonStyle = EnumButtonStyle.OK,
                    msg = ex.Message
                });
            }
        }

        /// <summary>
        /// 将所有页面打包成上传用的Json字符串
        /// </summary>
        /// <returns></returns>
        private string PackUserJson()
        {
            string json = string.Empty;
            UserJson userJson = new UserJson();
            if (CommonData.GlobalConfigData.IsEnable)
            {
                userJson.globalConfig.backgroundMode = CommonData.GlobalConfigData.GlobalBackground.BackgroundMode;
                userJson.globalConfig.enableGlobalInfo = true;
                if (userJson.globalConfig.backgroundMode == 1)
                {
                    userJson.globalConfig.globalImage.image.imageData = Convert.ToBase64String(CommonData.GlobalConfigData.GlobalBackground.ImageData);
                }
                else
                {
                    userJson.globalConfig.globalBackground = CommonData.GlobalConfigData.GlobalBackground.MBackground.ToString();
                }
            }

            // Page indexes follow tab order: 0, 1, 2, and so on.
            int index = 0;
            foreach (TabItemExt tabItem in tab_pages.Items)
            {
                MPage page = new MPage();
                page.name = tabItem.Header.ToString();
                page.index = index;

                us_editPannel panel = GetSelectedEditPanel(tabItem);
                if (panel != null)
                {
                    UserImage background = panel.DataContext as UserImage;
                    page.usingGlobalBackground = background.UsingGlobalBackground;
                    // Pages that use the global background export no background of their own;
                    // otherwise mode 1 exports the image with its stretch mode, and any panel
                    // background brush is exported as a color string.
                    if (!page.usingGlobalBackground)
                    {
                        if (background != null && background.BackgroundMode == 1)
                        {
                            page.image.image.imageData = Convert.ToBase64String(background.ImageData);
                            page.image.image.imageFillMode = (int)background.MStretch;
                        }
                        if (panel.Background != null)
                        {
                            page.backgroundColor.normal = panel.Background.ToString();
                        }
                    }

                    // There is a single page size in the model, so it is overwritten on each pass
                    // and the last tab's size is the one exported.
                    userJson.appInfo.pageSize.width = (int)panel.Width;
                    userJson.appInfo.pageSize.height = (int)panel.Height;

                    List<ElmentBase> listElement = new List<ElmentBase>();
                    PackJsonData(panel, listElement, panel._listEl, null);
                    // Elements are sorted by orderIndex, which is the zIndex or the group's
                    // zIndex; OrderBy is stable, so equal values keep traversal order.
                    page.uiElements = listElement.OrderBy(d => d.frame.orderIndex).ToList();
                }

                index++;
                userJson.pages.Add(page);
            }

            json = JsonConvert.SerializeObject(userJson);
            CommData.UpgradeData = Encoding.UTF8.GetBytes(json);
            return json;
        }

        /// <summary>
        /// 将画布上的控件转换为上传用的Json元素
        /// </summary>
        private void PackJsonData(us_editPannel pan, List<ElmentBase> listElement, List<DragBaseElement> listData, us_group group)
        {
            foreach (DragBaseElement item in listData)
            {
                if (item.ElementType == Enum_ElementType.GROUP)
                {
                    us_group childgroup = item as us_group;
                    PackJsonData(pan, listElement, childgroup._listEl, childgroup);
                }
                else
                {
                    Point elpt = item.PT;
                    int zIndex = Panel.GetZIndex(item);
                    if (group != null)
                    {
                        elpt = group.canvas_group.TranslatePoint(item.PT, pan.canvas);
                        zIndex = Panel.GetZIndex(group);
                    }

                    switch (item.ElementType)
                    {
                        case Enum_ElementType.LABEL:
                            UserLabel label = item.DataContext as UserLabel;
                            if (label != null)
                            {
                                MLabel mLabel = new MLabel();
                                mLabel.eType = EnumElementType.LABEL;
                                mLabel.title.textValue = label.Title;
                                mLabel.title.bold = label.IsBold;
                                mLabel.title.italic = label.IsItalic;
                                mLabel.title.textAlignment.horizontalAlignment = (int)label.ContentHAlignment;
                                mLabel.title.textAlignment.verticalAlignment = (int)label.ContentVAlignment;
                                mLabel.title.fontFamily = label.MFontFamilyStr;
                                mLabel.title.fontSize = label.FontSize;
                                mLabel.title.textColor.normal = label.ForegroundStr;
                                mLabel.frame.originX = elpt.X;
                                mLabel.frame.originY = elpt.Y;
                                mLabel.frame.width = label.MWidth;
                                mLabel.frame.height = label.MHeight;
                                mLabel.frame.orderIndex = zIndex;
                                mLabel.frame.cornerRadius = label.MCorner;
                                mLabel.backgroundColor.normal = label.BackgroundStr;
                                listElement.Add(mLabel);
                            }
                            break;

                        case Enum_ElementType.BUTTON:
                            UserButton button = item.DataContext as UserButton;
                            if (button != null)
                            {
                                MButton mButton = new MButton();
                                mButton.eType = EnumElementType.BUTTON;
                                mButton.frame.height = button.MHeight;
                                mButton.frame.width = button.MWidth;
                                mButton.frame.originX = elpt.X;
                                mButton.frame.originY = elpt.Y;
                                mButton.frame.orderIndex = zIndex;
                                mButton.frame.borderColor = button.BorderBrushStr;
                                // The border width comes from the left thickness only, so
                                // non-uniform borders export one value.
                                mButton.frame.borderWidth = (int)button.MBorderThickness.Left;
                                mButton.backgroundColor.normal = button.BackgroundStr;
                                mButton.frame.cornerRadius = button.MCorner;
                                mButton.title.textValue = button.Title;
                                mButton.title.backgroundColor.normal = button.BackgroundStr;
                                mButton.title.fontFamily = button.MFontFamilyStr;
                                mButton.title.fontSize = button.FontSize;
                                mButton.title.bold = button.IsBold;
                                mButton.title.italic = button.IsItalic;
                                mButton.title.textColor.normal = button.ForegroundStr;
                                mButton.ipaddr = button.IPAddr.ToString();
                                mButton.preset = button.CPreset;
                                // Preset-command buttons export only the system flag and address.
                                // Otherwise each custom command is copied with its type, code,
                                // contents, delay, and target address and port.
                                if (button.IsPresetCmd)
                                {
                                    mButton.isSystemCmd = true;
                                    mButton.ipaddr = button.IPAddr.ToString();
                                }
                                else
                                {
                                    foreach (CustomCmd customCmd in button.ListCmd)
                                    {
                                        CMD cmd = new CMD();
                                        cmd.cmdType = customCmd.CMDType;
                                        cmd.contents = customCmd.CMD;
                                        cmd.cmdCode = customCmd.CmdCode;
                                        cmd.delayTime = customCmd.DelayTime;
                                        cmd.device.ipAddr = customCmd.IPAddr;
                                        cmd.device.port = customCmd.Port;
                                        mButton.cmd.Add(cmd);
                                    }
                                }
                                listElement.Add(mButton);
                            }
                            break;

                        case Enum_ElementType.CHAN:
                            UserChan chan = item.DataContext as UserChan;
                            if (chan != null)
                            {
                                MChan mChan = new MChan();
                                mChan.eType = EnumElementType.CHAN;
                                mChan.chanInfo.chanIndex = chan.ChanIndex;
                                mChan.chanInfo.dir = (int)chan.InputType;
                                mChan.device.ipAddr = chan.IPAddr.ToString();
                                // The channel device port is the fixed value 6001, not a
                                // per-element setting; level and slider elements use the same
                                // value.
                                mChan.device.port = 6001;
                                mChan.eName = chan.ChanName;
                                mChan.frame.width = chan.MWidth;
                                mChan.frame.height = chan.MHeight;
                                mChan.frame.originX = elpt.X;
                                mChan.frame.originY = elpt.Y;
                                mChan.frame.orderIndex = zIndex;
                                mChan.frame.cornerRadius = chan.MCorner;
                                mChan.textColor.normal = chan.ForegroundStr;
                                mChan.backgroundColor.normal = chan.BackgroundStr;
                                mChan.ipaddr = chan.IPAddr.ToString();
                                listElement.Add(mChan);
                            }
                            break;

                        case Enum_ElementType.CHECKBUTTON:
                            UserCheckButton checkButton = item.DataContext as UserCheckButton;
                            if (checkButton != null)
                            {
                                MCheckButton mCheckButton = new MCheckButton();
                                mCheckButton.eType = EnumElementType.CHECKBUTTON;
                                mCheckButton.device.ipAddr = checkButton.IPAddr.ToString();
                                mCheckButton.frame.height = checkButton.MHeight;
                                mCheckButton.frame.width = checkButton.MWidth;
                                mCheckButton.frame.orderIndex = zIndex;
                                mCheckButton.frame.originX = elpt.X;
                                mCheckButton.frame.originY = elpt.Y;
                                mCheckButton.frame.cornerRadius = checkButton.MCorner;
                                mCheckButton.backgroundColor.normal = checkButton.BackgroundStr;
                                mCheckButton.backgroundColor.select = checkButton.CheckedBackgroundStr;
                                mCheckButton.frame.borderColor = checkButton.BorderBrushStr;
                                mCheckButton.frame.borderWidth = (int)checkButton.MBorderThickness.Left;
                                mCheckButton.title.backgroundColor.normal = checkButton.BackgroundStr;
                                mCheckButton.title.textValue = checkButton.Title;
                                mCheckButton.title.fontFamily = checkButton.MFontFamilyStr;
                                mCheckButton.title.fontSize = checkButton.FontSize;
                                mCheckButton.title.bold = checkButton.IsBold;
                                mCheckButton.title.italic = checkButton.IsItalic;
                                mCheckButton.title.textColor.normal = checkButton.ForegroundStr;
                                mCheckButton.title.textColor.selecte = checkButton.CheckedForgroundStr;
                                // A system-command check button exports the in and out channel
                                // indexes and the command type. Custom commands export the checked
                                // list, then the unchecked list, each entry tagged with its button
                                // state. With neither flag set, no commands are exported.
                                if (checkButton.IsSystemCmd)
                                {
                                    mCheckButton.isSystemCmd = true;
                                    mCheckButton.systemCmd.ChanIndex_In = checkButton.CMDType.ChanIndex_In;
                                    mCheckButton.systemCmd.ChanIndex_Out = checkButton.CMDType.ChanIndex_Out;
                                    mCheckButton.systemCmd.CMDType = checkButton.CMDType.CMDType;
                                    mCheckButton.systemCmd.InputType = checkButton.cmdType.InputType;
                                    mCheckButton.ipaddr = checkButton.IPAddr.ToString();
                                }
                                else if (checkButton.IsCustomCmd)
                                {
                                    foreach (CustomCmd customCmd in checkButton.ListCmdChecked)
                                    {
                                        CMD cmd = new CMD();
                                        cmd.cmdType = customCmd.CMDType;
                                        cmd.cmdCode = customCmd.CmdCode;
                                        cmd.contents = customCmd.CMD;
                                        cmd.delayTime = customCmd.DelayTime;
                                        cmd.device.ipAddr = customCmd.IPAddr;
                                        cmd.device.port = customCmd.Port;
                                        cmd.buttonState = EnumButtonState.CHECKED;
                                        mCheckButton.cmd.Add(cmd);
                                    }
                                    foreach (CustomCmd customCmd in checkButton.ListCmdUnChecked)
                                    {
                                        CMD cmd = new CMD();
                                        cmd.cmdType = customCmd.CMDType;
                                        cmd.cmdCode = customCmd.CmdCode;
                                        cmd.contents = customCmd.CMD;
                                        cmd.delayTime = customCmd.DelayTime;
                                        cmd.device.ipAddr = customCmd.IPAddr;
                                        cmd.device.port = customCmd.Port;
                                        cmd.buttonState = EnumButtonState.UNCHECKED;
                                        mCheckButton.cmd.Add(cmd);
                                    }
                                }
                                listElement.Add(mCheckButton);
                            }
                            break;

                        case Enum_ElementType.IMAGE:
                            UserImage image = item.DataContext as UserImage;
                            // Images with zero or negative size are skipped entirely. A null
                            // ImageData leaves imageData at its model default, and the fill mode
                            // comes from BackgroundMode.
                            if (image != null && image.MHeight > 0 && image.MWidth > 0)
                            {
                                MImage mImage = new MImage();
                                mImage.eType = EnumElementType.IMAGE;
                                mImage.frame.height = image.MHeight;
                                mImage.frame.width = image.MWidth;
                                mImage.frame.orderIndex = zIndex;
                                mImage.frame.originX = elpt.X;
                                mImage.frame.originY = elpt.Y;
                                if (image.ImageData != null)
                                {
                                    mImage.image.imageData = Convert.ToBase64String(image.ImageData);
                                }
                                mImage.image.imageFillMode = image.BackgroundMode;
                                listElement.Add(mImage);
                            }
                            break;

                        case Enum_ElementType.ROUTE:
                            UserRoute route = item.DataContext as UserRoute;
                            if (route != null)
                            {
                                // Route elements are exported with the MATRIX type.
                                MatrixEl matrix = new MatrixEl();
                                matrix.eType = EnumElementType.MATRIX;
                                matrix.frame.height = route.MHeight;
                                matrix.frame.width = route.MWidth;
                                matrix.frame.orderIndex = zIndex;
                                matrix.frame.originX = elpt.X;
                                matrix.frame.originY = elpt.Y;

                                StringBuilder inputs = new StringBuilder();
                                foreach (int input in route.MRouteData.VInputs)
                                {
                                    inputs.Append(input.ToString());
                                    inputs.Append(ListSeparator);
                                }
                                // Removes the trailing separator. For example,
                                // "1<separator>3<separator>" becomes "1<separator>3", and an empty
                                // list stays "".
                                if (inputs.Length > 0)
                                {
                                    inputs.Remove(inputs.Length - ListSeparator.Length, ListSeparator.Length);
                                }

                                StringBuilder outputs = new StringBuilder();
                                foreach (int output in route.MRouteData.VOutputs)
                                {
                                    outputs.Append(output.ToString());
                                    outputs.Append(ListSeparator);
                                }
                                if (outputs.Length > 0)
                                {
                                    outputs.Remove(outputs.Length - ListSeparator.Length, ListSeparator.Length);
                                }

                                matrix.matrixInfo.inputs = inputs.ToString();
                                matrix.matrixInfo.outputs = outputs.ToString();
                                matrix.ipaddr = route.IPAddr.ToString();
                                listElement.Add(matrix);
                            }
                            break;

                        case Enum_ElementType.PRESET:
                            UserPreset preset = item.DataContext as UserPreset;
                            if (preset != null)
                            {
                                MPreset mPreset = new MPreset();
                                mPreset.eType = EnumElementType.PRESET;
                                mPreset.device.ipAddr = preset.IPAddr.ToString();

                                // Only the preset numbers, which are the dictionary keys, are
                                // exported, in the dictionary's enumeration order; the values are
                                // not included.
                                StringBuilder presets = new StringBuilder();
                                foreach (int key in preset.DicPreset.Keys)
                                {
                                    presets.Append(key.ToString());
                                    presets.Append(ListSeparator);
                                }
                                if (presets.Length > 0)
                                {
                                    presets.Remove(presets.Length - ListSeparator.Length, ListSeparator.Length);
                                }

                                mPreset.frame.orderIndex = zIndex;
                                mPreset.frame.originX = elpt.X;
                                mPreset.frame.originY = elpt.Y;
                                mPreset.frame.width = preset.MWidth;
                                mPreset.frame.height = preset.MHeight;
                                mPreset.ipaddr = preset.IPAddr.ToString();
                                mPreset.presetInfo.presets = presets.ToString();
                                listElement.Add(mPreset);
                            }
                            break;

                        case Enum_ElementType.LEVEL:
                            UserLevel level = item.DataContext as UserLevel;
                            if (level != null)
                            {
                                MLevel mLevel = new MLevel();
                                mLevel.eType = EnumElementType.LEVEL;
                                mLevel.device.ipAddr = level.IPAddr.ToString();
                                mLevel.backgroundColor.normal = level.BackgroundStr;
                                mLevel.chanInfo.chanIndex = level.ChanIndex;
                                mLevel.chanInfo.dir = (int)level.InputType;
                                mLevel.device.port = 6001;
                                // Visible marks map Left and Right directly, and any other
                                // alignment becomes None; hidden marks are always None.
                                if (level.IsShowMark)
                                {
                                    switch (level.MarkAlignment)
                                    {
                                        case HorizontalAlignment.Left:
                                            mLevel.markalign = Enum_MarkAlign.Left;
                                            break;
                                        case HorizontalAlignment.Right:
                                            mLevel.markalign = Enum_MarkAlign.Right;
                                            break;
                                        default:
                                            mLevel.markalign = Enum_MarkAlign.None;
                                            break;
                                    }
                                }
                                else
                                {
                                    mLevel.markalign = Enum_MarkAlign.None;
                                }
                                mLevel.textColor.normal = level.ForegroundStr;
                                mLevel.frame.cornerRadius = level.MCorner;
                                mLevel.frame.orderIndex = zIndex;
                                mLevel.frame.originX = elpt.X;
                                mLevel.frame.originY = elpt.Y;
                                mLevel.frame.width = level.MWidth;
                                mLevel.frame.height = level.MHeight;
                                mLevel.ipaddr = level.IPAddr.ToString();
                                listElement.Add(mLevel);
                            }
                            break;

                        case Enum_ElementType.BORDER:
                            UserBorder border = item.DataContext as UserBorder;
                            if (border != null)
                            {
                                MBorder mBorder = new MBorder();
                                mBorder.eType = EnumElementType.BORDER;
                                mBorder.frame.orderIndex = zIndex;
                                mBorder.frame.originX = elpt.X;
                                mBorder.frame.originY = elpt.Y;
                                mBorder.frame.width = border.MWidth;
                                mBorder.frame.height = border.MHeight;
                                mBorder.backgroundColor.normal = border.BackgroundStr;
                                mBorder.frame.cornerRadius = border.MCorner;
                                mBorder.frame.borderColor = border.BorderBrushStr;
                                mBorder.frame.borderWidth = border.MBorderSize;
                                listElement.Add(mBorder);
                            }
                            break;

                        case Enum_ElementType.SLIDER:
                            UserSlider slider = item.DataContext as UserSlider;
                            if (slider != null)
                            {
                                MSlider mSlider = new MSlider();
                                mSlider.eType = EnumElementType.SLIDER;
                                mSlider.frame.orderIndex = zIndex;
                                mSlider.frame.originX = elpt.X;
                                mSlider.frame.originY = elpt.Y;
                                mSlider.chanInfo.chanIndex = slider.ChanIndex;
                                mSlider.device.ipAddr = slider.IPAddr.ToString();
                                mSlider.device.port = 6001;
                                mSlider.frame.width = slider.MWidth;
                                mSlider.frame.height = slider.MHeight;
                                mSlider.backgroundColor.normal = slider.BackgroundStr;
                                mSlider.frame.cornerRadius = slider.MCorner;
                                mSlider.frame.borderColor = slider.BorderBrushStr;
                                mSlider.frame.borderWidth = slider.MBorderSize;
                                mSlider.textColor.normal = slider.ForegroundStr;
                                mSlider.chanInfo.dir = (int)slider.InputType;
                                mSlider.ipaddr = slider.IPAddr.ToString();
                                listElement.Add(mSlider);
                            }
                            break;

                        case Enum_ElementType.TEXTBOX:
                            UserTextBox textBox = item.DataContext as UserTextBox;
                            if (textBox != null)
                            {
                                VoiceInput voiceInput = new VoiceInput();
                                // Text boxes are exported as GAININPUT with a fixed corner radius
                                // of 5, and the device address is copied from ipaddr.
                                voiceInput.eType = EnumElementType.GAININPUT;
                                voiceInput.frame.orderIndex = zIndex;
                                voiceInput.frame.originX = elpt.X;
                                voiceInput.frame.originY = elpt.Y;
                                voiceInput.frame.width = textBox.MWidth;
                                voiceInput.frame.height = textBox.MHeight;
                                voiceInput.textColor.normal = textBox.ForegroundStr;
                                voiceInput.backgroundColor.normal = textBox.BackgroundStr;
                                voiceInput.frame.cornerRadius = 5;
                                voiceInput.frame.borderColor = textBox.BorderBrushStr;
                                voiceInput.frame.borderWidth = textBox.MBorderSize;
                                voiceInput.ipaddr = textBox.IPAddr.ToString();
                                voiceInput.chanInfo.dir = (int)textBox.InputType;
                                voiceInput.chanInfo.chanIndex = textBox.ChanIndex;
                                voiceInput.device.ipAddr = voiceInput.ipaddr;
                                listElement.Add(voiceInput);
                            }
                            break;

                        case Enum_ElementType.PLAYER:
                            UserPlayer player = item.DataContext as UserPlayer;
                            if (player != null)
                            {
                                MPlayer mPlayer = new MPlayer();
                                mPlayer.eType = EnumElementType.PLAYER;
                                mPlayer.frame.orderIndex = zIndex;
                                mPlayer.frame.originX = elpt.X;
                                mPlayer.frame.originY = elpt.Y;
                                mPlayer.frame.width = player.MWidth;
                                mPlayer.frame.height = player.MHeight;
                                mPlayer.backgroundColor.normal = player.BackgroundStr;
                                mPlayer.frame.cornerRadius = player.MCorner;
                                mPlayer.frame.borderColor = player.BorderBrushStr;
                                mPlayer.frame.borderWidth = player.MBorderSize;
                                mPlayer.title.title.textValue = player.Title;
                                mPlayer.ipaddr = player.IPAddr.ToString();
                                listElement.Add(mPlayer);
                            }
                            break;

                        case Enum_ElementType.RECORDER:
                            UserRecorder recorder = item.DataContext as UserRecorder;
                            if (recorder != null)
                            {
                                MRecorder mRecorder = new MRecorder();
                                mRecorder.eType = EnumElementType.RECORDER;
                                mRecorder.frame.orderIndex = zIndex;
                                mRecorder.frame.originX = elpt.X;
                                mRecorder.frame.originY = elpt.Y;
                                mRecorder.frame.width = recorder.MWidth;
                                mRecorder.frame.height = recorder.MHeight;
                                mRecorder.backgroundColor.normal = recorder.BackgroundStr;
                                mRecorder.frame.cornerRadius = recorder.MCorner;
                                mRecorder.frame.borderColor = recorder.BorderBrushStr;
                                mRecorder.frame.borderWidth = recorder.MBorderSize;
                                mRecorder.title.title.textValue = recorder.Title;
                                mRecorder.ipaddr = recorder.IPAddr.ToString();
                                listElement.Add(mRecorder);
                            }
                            break;
                    }

                }


            }


        }

        #region 拖动控件，我们说控件名称，代表控件类型

        /// <summary>
        /// 报警灯
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Photolight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        //预设
        private void btn_memu_Click(object sender, MouseButtonEventArgs e)
        {
            // Starts a copy drag whose payload is a DropData that carries only the PRESET element
            // type. DoDragDrop blocks until the drop completes or is cancelled, and the drop
            // target builds the element from that type. Each handler below follows the same
            // pattern with its own type.
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.PRESET;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }



        }

        /// <summary>
        /// 标签按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_label_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Drags a LABEL. Checking LeftButton stops right or middle clicks from starting a
            // drag.
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.LABEL;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }


        }

        /// <summary>
        /// Drags a CHAN element.
        /// </summary>
        private void btn_chan_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.CHAN;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Starts the same PRESET drag as btn_memu_Click.
        /// </summary>
        private void btn_memuBotton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.PRESET;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }



        }

        /// <summary>
        /// Drags an IMAGE; the JSON export skips images with zero size.
        /// </summary>
        private void btn_image_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
              

                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.IMAGE;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }


        }

        /// <summary>
        /// Drags a BUTTON.
        /// </summary>
        private void btn_button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.BUTTON;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Drags a CHECKBUTTON.
        /// </summary>
        private void btn_checkButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.CHECKBUTTON;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Drags a ROUTE element, which the JSON export turns into a matrix.
        /// </summary>
        private void btn_route_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.ROUTE;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }

        }

        /// <summary>
        /// Drags a LEVEL element.
        /// </summary>
        private void btn_level_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.LEVEL;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }

        }

        /// <summary>
        /// Drags a SLIDER.
        /// </summary>
        private void btn_slider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.SLIDER;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Drags a TEXTBOX, which is exported as a gain input.
        /// </summary>
        private void btn_text_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.TEXTBOX;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }

        }

        /// <summary>
        /// Drags a BORDER.
        /// </summary>
        private void btn_border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.BORDER;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }

        }

        /// <summary>
        /// Drags a BUTTON_MUTE element. PackJsonData has no case for this type, so such elements
        /// are saved in the project file but left out of the upload JSON.
        /// </summary>
        private void btn_mute_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.BUTTON_MUTE;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Drags a PLAYER.
        /// </summary>
        private void btn_player_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.PLAYER;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }

        }

        /// <summary>
        /// Drags a RECORDER.
        /// </summary>
        private void btn_recorder_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dd = new DropData();
                dd.editElementType = Enum_ElementType.RECORDER;
                DataObject label1 = new DataObject(dd);
                DragDrop.DoDragDrop((DependencyObject)this, label1, DragDropEffects.Copy);
            }

        }


        #endregion

        /// <summary>
        /// Stopping and disposing the timer after the window closes prevents an autosave from being
        /// queued to a closed window.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            _timer.Stop();
            _timer.Dispose();
        }

        /// <summary>
        /// Pins the property dock by giving the second column 400 pixels and moving dock_property
        /// from the floating grid back into the pinned grid. A WPF element can have only one panel
        /// parent, so it is removed from the floating grid before it is added.
        /// </summary>
        private void ShowProperty_Click(object sender, RoutedEventArgs e)
        {
            grid_workzone.ColumnDefinitions[1].Width = new GridLength(400, GridUnitType.Pixel);



            grid_property_pinRemove.Children.Clear();

            if (grid_property_pin.Children.Count == 0)
            {
                grid_property_pin.Children.Add(dock_property);
            }

            rect_pin.Visibility = Visibility.Collapsed;
            rect_pin_remove.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// Unpins the dock by collapsing the second column to 0 pixels and moving dock_property
        /// into the floating grid, then swaps the two pin icons.
        /// </summary>
        private void HideProperty_Click(object sender, RoutedEventArgs e)
        {
            grid_workzone.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);

            grid_property_pin.Children.Clear();


            grid_property_pinRemove.Children.Add(dock_property);

            rect_pin.Visibility = Visibility.Visible;
            rect_pin_remove.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// While the pin is unchecked, a click on the canvas hides the dock and shows the expand
        /// button instead.
        /// </summary>
        void CommonMsgManager_CanvasMouseDown(object sender, NetEventArgs e)
        {
            if (btn_pin.IsChecked == false)
            {
                dock_property.Visibility = System.Windows.Visibility.Collapsed;
                btn_property_expand.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void btn_property_expand_Click(object sender, RoutedEventArgs e)
        {
            ExpandProperty();


        }

        /// <summary>
        /// Shows the floating grid and the dock and hides the expand button;
        /// CommonMsgManager_ControlPropertyShow calls it each time an editor is shown.
        /// </summary>
        private void ExpandProperty()
        {
            grid_property_pinRemove.Visibility = System.Windows.Visibility.Visible;
            btn_property_expand.Visibility = System.Windows.Visibility.Collapsed;
            dock_property.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// The sender is expected to be the property editor UserControl itself; it replaces
        /// whatever editor was shown before.
        /// </summary>
        private void CommonMsgManager_ControlPropertyShow(object sender, NetEventArgs e)
        {
            grid_property_content.Children.Clear();
            grid_property_content.Children.Add(sender as UserControl);

            ExpandProperty();
        }

        #endregion

        #region 分组相关
        /// <summary>
        /// 得到当前选中标签的us_editPannel
        /// </summary>
        /// <returns></returns>
        private us_editPannel GetCurrSelectedEditPanel()
        {
            if (tab_pages.SelectedItem == null)
            {
                return null;
            }
                ScrollViewer vb = (tab_pages.SelectedItem as TabItemExt).Content as ScrollViewer;
                DeviceUITemplate container = vb.Content as DeviceUITemplate;
                us_editPannel pan = container.Content as us_editPannel;
                return pan;

        }




        #endregion






        /// <summary>
        /// Any change to a panel's selection re-evaluates the alignment buttons.
        /// </summary>
        private void _listSelectedEl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            EnableToolButtonsWhenMultiSelected();
        }

        #region 对齐，撤销，重做相关

        /// <summary>
        /// 当选中多个物体时，工具按钮变为可用
        /// </summary>
        private void EnableToolButtonsWhenMultiSelected()
        {
            if (GetCurrSelectedEditPanel() == null)
                return;
            if (GetCurrSelectedEditPanel().selectedElements.Count > 1)
            {
                SetToolButtonsState(true);
            }
            else
            {
                SetToolButtonsState(false);
            }

        }

        /// <summary>
        /// The first three toolbar children, at indexes 0 to 2, are never touched here; only the
        /// buttons after them follow the multi-selection state.
        /// </summary>
        private void SetToolButtonsState(bool enable)
        {
            foreach (UIElement item in pannel_toolButtons.Children)
            {
                if (pannel_toolButtons.Children.IndexOf(item) > 2)
                {
                    item.IsEnabled = enable;
                }

            }
        }

        /// <summary>
        /// Enables or disables every toolbox child at once.
        /// </summary>
        private void EnableControls(bool enable)
        {
            //没有创建页面时，工具栏不可用，创建页面后可用
            foreach (UIElement control in pannel_controls.Children)
            {
                control.IsEnabled = enable;
            }
        }

        /// <summary>
        /// The sender is the panel's NotifyValue&lt;bool&gt;, and the redo button mirrors its
        /// value. These handlers are wired per panel, so a change on a background tab also updates
        /// the buttons.
        /// </summary>
        void ReDoEnable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyValue<bool> value = sender as NotifyValue<bool>;
            btn_redo.IsEnabled = value.Value;
        }

        void UnDoEnable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyValue<bool> value = sender as NotifyValue<bool>;
            btn_undo.IsEnabled = value.Value;
        }

        #region 对齐按钮单击事件处理


        /// <summary>
        /// Each align button acts on the selected tab's panel. The interval argument is null
        /// because these modes need no spacing value.
        /// </summary>
        private void btn_algin_left_Click(object sender, RoutedEventArgs e)
        {
            GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).alignElements(AlignType.LEFT, null);
        }

        private void btn_algin_top_Click(object sender, RoutedEventArgs e)
        {
            GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).alignElements(AlignType.TOP, null);
        }

        private void btn_align_right_Click(object sender, RoutedEventArgs e)
        {
            GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).alignElements(AlignType.RIGHT, null);
        }

        private void btn_align_bottom_Click(object sender, RoutedEventArgs e)
        {
            GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).alignElements(AlignType.BOTTOM, null);
        }

        private void btn_algin_Haverage_Click(object sender, RoutedEventArgs e)
        {
            GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).alignElements(AlignType.HAVERAGE, null);
        }

        private void btn_algin_Vaverage_Click(object sender, RoutedEventArgs e)
        {
            GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).alignElements(AlignType.VAVERAGE, null);
        }

        /// <summary>
        /// Asks for a spacing value, starting from 0. The dialog result is read from DialogResult
        /// after ShowDialog, and only true applies the spacing, passed as frm.Interval.
        /// </summary>
        private void btn_algin_Hinterval_Click(object sender, RoutedEventArgs e)
        {

            wnd_alignInterval frm = new wnd_alignInterval(0);
            frm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            frm.ShowDialog();
            if (frm.DialogResult.Value)
            {
                GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).alignElements(AlignType.HINTERVAL, frm.Interval);
            }
        }

        private void btn_algin_Vinterval_Click(object sender, RoutedEventArgs e)
        {
            wnd_alignInterval frm = new wnd_alignInterval(0);
            frm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            frm.ShowDialog();
            if (frm.DialogResult.Value)
            {
                GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).alignElements(AlignType.VINTERVAL, frm.Interval);
            }
        }

        /// <summary>
        /// Undo and redo go to the selected tab's panel; the buttons themselves are enabled through
        /// the panel's UnDoEnable and ReDoEnable values.
        /// </summary>
        private void btn_undo_Click(object sender, RoutedEventArgs e)
        {
            GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).executeUndo();
        }

        private void btn_redo_Click(object sender, RoutedEventArgs e)
        {
            GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).executeRedo();
        }


        #endregion

        /// <summary>
        /// 当标签页切换时，更新Undo，Redo，对齐功能按钮的状态
        /// </summary>
        private void UpdateToolButtonBehavior()
        {
            if (GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt) != null)
            {
                btn_redo.IsEnabled = GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).ReDoEnable.Value;
                btn_undo.IsEnabled = GetSelectedEditPanel(tab_pages.SelectedItem as TabItemExt).UnDoEnable.Value;
                EnableToolButtonsWhenMultiSelected();
            }
            else
            {
                SetToolButtonsState(false);
                btn_undo.IsEnabled = false;
                btn_redo.IsEnabled = false;
            }



        }

        #endregion

        #region 对齐功能，反撤销，重做功能



        /// <summary>
        /// The order matters. The buttons are refreshed first, then the previously selected panel's
        /// edit state is reset and the new panel is reselected. Last, the zoom box is set to the
        /// new tab's stored ZoomData while the flag is true, so that cbox_viewbox_SelectionChanged
        /// does not rescale it again. The current index is then recorded for the next change.
        /// </summary>
        private void tab_pages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateToolButtonBehavior();

            // The range check skips the reset when the stored index no longer exists, for example
            // after the last tab was closed.
            if(_selectedPageIndex >= 0  && tab_pages.Items.Count > _selectedPageIndex)
            {
                us_editPannel lastpan = GetSelectedEditPanel(tab_pages.Items[_selectedPageIndex] as TabItemExt);
                lastpan.ResetEditProperty();
            }
            us_editPannel pan = GetCurrSelectedEditPanel();
            if(pan != null)
            {
                pan.Reselectted();
            }


            lock (lockObject)
            {
                lockObject = true;
                if (tab_pages.SelectedItem != null)
                {

                    DeviceUITemplate container = GetSelectedContent(tab_pages.SelectedItem as TabItemExt);
                    cbox_viewbox.SelectedValue = container.ZoomData;
                }
                else
                {
                    // With no tab selected, the box returns to 100 percent.
                    cbox_viewbox.SelectedValue =100;
                }
                _selectedPageIndex = tab_pages.SelectedIndex;
                lockObject = false;
            }



        }

        /// <summary>
        /// Unsubscribes the closing panel's three handlers, which AddTabItemExt and OpenFile
        /// attached, and disables the toolbox when the tab list is empty.
        /// </summary>
        private void tab_pages_TabItemClosingEvent(object sender, BaseMetroTabControl.TabItemClosingEventArgs e)
        {
            if (tab_pages.Items.Count == 0)
            {
                EnableControls(false);
            }


            us_editPannel panel =  (((e.ClosingTabItem as TabItemExt).Content as ScrollViewer).Content as DeviceUITemplate).Content as us_editPannel;
            if (panel != null)
            {
                panel.selectedElements.CollectionChanged -= _listSelectedEl_CollectionChanged;
                panel.UnDoEnable.PropertyChanged -= UnDoEnable_PropertyChanged;
                panel.ReDoEnable.PropertyChanged -= ReDoEnable_PropertyChanged;
            }
        }




        /// <summary>
        /// 处理键盘消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ite_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TabItemExt myItem = sender as TabItemExt;
            us_editPannel pan = GetCurrSelectedEditPanel();
            if (pan == null)
            {
                return;
            }

            
            if((Keyboard.Modifiers & (ModifierKeys.Control)) == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.C:
                        pan.executeCopy();
                        break;
                    case Key.V:
                        if(!myItem.IsPastedHead)
                           pan.executePaste();
                        break;
                    case Key.A:
                        pan.executeSelectAll();
                        break;
                    case Key.Z:
                        pan.executeUndo();
                        break;
                    case Key.Y:
                        pan.executeRedo();
                        break;
                    case Key.W:
                        break;
                    case Key.X:
                        break;
                    default:
                        break;
                }

                // The event is not marked handled, so Ctrl+O and Ctrl+S still reach the window's
                // KeyDown handler.
                return; 
            }

            switch (e.Key)
            {
                case Key.Left:
                    pan.moveElements(pan.deltaPos * -1, 0);
                    break;
                case Key.Up:
                    pan.moveElements(0,pan.deltaPos * -1);
                    break;
                case Key.Right:
                    pan.moveElements(pan.deltaPos, 0);
                    break;
                case Key.Down:
                    pan.moveElements(0, pan.deltaPos);
                    break;
                case Key.Delete:
                    pan.executeDelete();
                    break;
                default:
                    break;
            }


        }


        #endregion

        /// <summary>
        /// Hides the dock and shows the expand button as soon as the pin is released.
        /// </summary>
        private void btn_pin_Unchecked(object sender, RoutedEventArgs e)
        {
            btn_pin.IsChecked = false;
            dock_property.Visibility = Visibility.Collapsed;
            btn_property_expand.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Packs the current pages first so that CommData.UpgradeData holds them when the upload
        /// window opens.
        /// </summary>
        private void btn_upload_Click(object sender, RoutedEventArgs e)
        {
            PackUserJson();

            wnd_upload wnd = new wnd_upload();
            wnd.Owner = this;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wnd.ShowDialog();
        }


        private void CommonMsgManager_MobileTemplateSelected(object sender, NetEventArgs e)
        {

        }

        /// <summary>
        /// Swaps width and height, for example from 360x640 to 640x360, and resizes every tab. The
        /// button is enabled only for Android and iOS templates.
        /// </summary>
        private void btn_landspace_Click(object sender, RoutedEventArgs e)
        {
            int temp =   _width ;
            _width = _height;
            _height = temp;
            
            SetPageTemplateSize();




        }

        /// <summary>
        /// 更改画布的宽高
        /// </summary>
        private void SetPageTemplateSize()
        {
            foreach (TabItemExt tabitem in tab_pages.Items)
            {
                DeviceUITemplate container = GetSelectedContent(tabitem);
                us_editPannel panel = GetSelectedEditPanel(tabitem);
                if (container == null || panel == null)
                {
                    continue;
                }


                container.Style = _currentUIConfigControlTemplateStyle;
                container.Width = _width;
                container.Height = _height;
                panel.Width = _width;
                panel.Height = _height;

            }
        }





        #region 添加，删除，翻转控件

        private void btn_fastEditIP_Click(object sender, RoutedEventArgs e)
        {
            QuickReplaceIP();
        }



        /// <summary>
        /// Lists the pages as index-to-header pairs for the replace dialog. When the dialog is
        /// confirmed, any SearchPageIndex at or above Count-1 replaces the IP on every page, while
        /// lower values target one page. For example, with three pages, 0 or 1 targets a single
        /// page and 2 or more covers all of them. The replacement is queued on the Dispatcher and
        /// runs after this handler returns.
        /// </summary>
        private void QuickReplaceIP()
        {
            Dictionary<int, string> dic = new Dictionary<int, string>();
            int i = 0;
            foreach (TabItemExt tabitem in tab_pages.Items)
            {
                dic.Add(i, tabitem.Header.ToString());
                i++;
            }

            DSP.View.Dialogs.wnd_QuickReplace frm = new Dialogs.wnd_QuickReplace(dic);
            frm.Owner = this;
            frm.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (frm.ShowDialog().Value)
            {

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (frm.SearchPageIndex >= dic.Count - 1)
                    {
                        foreach (TabItemExt item in tab_pages.Items)
                        {

                            us_editPannel pan = GetSelectedEditPanel(item);
                            if (pan != null)
                            {
                                pan.ReplaceIP(frm.SearchIP, frm.ReplaceIP);

                            }

                        }
                    }
                    else
                    {

                        us_editPannel pan = GetSelectedEditPanel(tab_pages.Items[frm.SearchPageIndex] as TabItemExt);
                        if (pan != null)
                        {
                            pan.ReplaceIP(frm.SearchIP, frm.ReplaceIP);
                        }
                    }


                }));



            }


        }

        /// <summary>
        /// When the global config changes, each page's UsingGlobalBackground is set to the global
        /// enabled flag, replacing any per-page choice.
        /// </summary>
        void CommonData_GlobalConfigDataChanged(object sender, EventArgs e)
        {
            foreach (TabItemExt tabitem in tab_pages.Items)
            {
                us_editPannel pan = GetSelectedEditPanel(tabitem);
                UserImage background = pan.DataContext as UserImage;
                if (background != null)
                {
                    background.UsingGlobalBackground = CommonData.GlobalConfigData.IsEnable;
                }
                
            }
        }


        #endregion

        /// <summary>
        /// 处理缩放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbox_viewbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                if (!(bool)lockObject)
                {
                    DeviceUITemplate container = GetSelectedContent(tab_pages.SelectedItem as TabItemExt);
                    if (container != null)
                    {
                        int selectValue = int.Parse(cbox_viewbox.SelectedValue.ToString());
                        ScaleTransform scale = new ScaleTransform();

                        scale.ScaleY = selectValue / 100f;
                        scale.ScaleX = selectValue / 100f;
                        container.LayoutTransform = scale;
                        container.ZoomData = selectValue;

                    }

                }




            }
            catch (Exception ex)
            {
            	
            }
        }


        #region 关闭窗口

        /// <summary>
        /// Asks for confirmation before closing. Only a No answer cancels the close; any other
        /// result lets it proceed.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            PopupWindow frm = new PopupWindow();
            string str = Application.Current.TryFindResource("string_closingTip").ToString();
            EnumDialogResult result = frm.ShowMessage(str, EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
            if (result == Protocol.EnumDialogResult.NO)
            {
                e.Cancel = true;
            }

        }

        #endregion


    }
}
