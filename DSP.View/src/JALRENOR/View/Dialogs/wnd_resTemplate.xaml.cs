/*
 * Lets the user pick a DesignerTemplate from the stored local list on tab 0 or from an online list
 * built from networked devices on tab 1. Adding, editing or deleting a local template changes
 * CommonData.LocalTemplateJson and rewrites all of it as JSON to
 * ConfigBase.TemplateConfigFileName. Showing tab 1 or pressing Refresh starts a device search and
 * a 3-second timer, and its tick builds the online list from DeviceList as it then stands. OK
 * hands back the pick through SelectedTemplate and IsLocal, and closing unhooks the static
 * CommonMsgManager handlers.
 */
namespace JALRENOR.View.Dialogs
{
    using DSP.Config;
    using DSP.Models;
    using DSP.Protocol;
    using DSP.View;
    using DSP.View.Dialogs;
    using JALRENOR.Theme.Controls;
    using JALRENOR.Theme.Controls.Dialogs;
    using Newtonsoft.Json;
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public partial class wnd_resTemplate : ChildWindow
    {
        /// <summary>
        /// Single-shot wait after a device search: SearchDevices starts it, and its own tick,
        /// leaving the online tab or closing the window stops it.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Result read after OK closes the dialog with true; IsLocal tells whether it came from the
        /// local tab or the online tab.
        /// </summary>
        public DesignerTemplate SelectedTemplate;
        public bool IsLocal;

        /// <summary>
        /// The timer must exist before Init and InitEvent set its interval and Tick, and
        /// InitializeComponent must run first because Init uses list_local.
        /// </summary>
        public wnd_resTemplate()
        {
            this.timer = new DispatcherTimer();
            this.IsLocal = false;
            this.InitializeComponent();
            this.Init();
            this.InitEvent();
        }

        private void Init()
        {
            // 3000 ms is how long devices get to answer a search before the online list is built.
            this.timer.Interval = new TimeSpan(0, 0, 0, 0, 3000);
            // The list shows the shared collection itself, the same one the add, edit and delete
            // handlers change and save.
            this.list_local.ItemsSource = CommonData.LocalTemplateJson.ListTemplate;
        }

        private void InitEvent()
        {
            // These events are static, so the subscriptions outlive the window unless RemoveEvent
            // runs, which OnClosed does.
            CommonMsgManager.LocalDesignerTemplateDelete += new EventHandler<NetEventArgs>(this.CommonMsgManager_LocalDesignerTemplateDelete);
            CommonMsgManager.LocalDesignerTemplateEdit += new EventHandler<NetEventArgs>(this.CommonMsgManager_LocalDesignerTemplateEdit);
            this.tab_main.SelectionChanged += new SelectionChangedEventHandler(this.tab_main_SelectionChanged);
            this.timer.Tick += new EventHandler(this.Timer_Tick);
        }

        private void RemoveEvent()
        {
            this.tab_main.SelectionChanged -= new SelectionChangedEventHandler(this.tab_main_SelectionChanged);
            this.timer.Tick -= new EventHandler(this.Timer_Tick);
            CommonMsgManager.LocalDesignerTemplateDelete -= new EventHandler<NetEventArgs>(this.CommonMsgManager_LocalDesignerTemplateDelete);
            CommonMsgManager.LocalDesignerTemplateEdit -= new EventHandler<NetEventArgs>(this.CommonMsgManager_LocalDesignerTemplateEdit);
        }

        /// <summary>
        /// SelectionChanged also bubbles up from the lists inside the tabs; without this check,
        /// picking a list item would refresh the search or stop the timer.
        /// </summary>
        private void tab_main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabControl)
            {
                // Index 1 is the online tab; leaving it for any other tab cancels a pending tick.
                if (this.tab_main.SelectedIndex == 1)
                {
                    this.RefreshOnlineTemplate();
                }
                else
                {
                    this.timer.Stop();
                }
            }
        }

        /// <summary>
        /// With nothing selected, DialogResult is left unset and the dialog stays open.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (this.GetSelectedTemplate())
            {
                base.DialogResult = true;
            }
        }

        /// <summary>
        /// Reads only the list on the current tab and returns true only when that list has a
        /// selection, so SelectedTemplate and IsLocal stay as they were otherwise.
        /// </summary>
        private bool GetSelectedTemplate()
        {
            bool flag = false;
            switch (this.tab_main.SelectedIndex)
            {
                case 0:
                    if (this.list_local.SelectedItem != null)
                    {
                        this.SelectedTemplate = this.list_local.SelectedItem as DesignerTemplate;
                        this.IsLocal = true;
                        flag = true;
                    }
                    break;

                case 1:
                    if (this.list_online.SelectedItem != null)
                    {
                        this.SelectedTemplate = this.list_online.SelectedItem as DesignerTemplate;
                        this.IsLocal = false;
                        flag = true;
                    }
                    break;
            }
            return flag;
        }

        /// <summary>
        /// The edit window gets the existing item; the list is not touched here, and a confirmed
        /// edit only re-serializes the whole LocalTemplateJson.
        /// </summary>
        private void CommonMsgManager_LocalDesignerTemplateEdit(object sender, NetEventArgs e)
        {
            if (e.obj != null)
            {
                DesignerTemplate item = e.obj as DesignerTemplate;
                if (item != null)
                {
                    wnd_addDesignerTemplate _template = new wnd_addDesignerTemplate(item);
                    _template.Owner = this;
                    _template.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    if (_template.ShowDialog().Value)
                    {
                        try
                        {
                            string s = JsonConvert.SerializeObject(CommonData.LocalTemplateJson);
                            if (!string.IsNullOrEmpty(s))
                            {
                                // Any write error is swallowed, so the file can lag behind the
                                // in-memory list without the user being told.
                                File.WriteAllText(ConfigBase.TemplateConfigFileName, s);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        private void CommonMsgManager_LocalDesignerTemplateDelete(object sender, NetEventArgs e)
        {
            if (e.obj != null)
            {
                DesignerTemplate item = e.obj as DesignerTemplate;
                if (item != null)
                {
                    // The item leaves the shared list before the save, so it is gone from the
                    // dialog even if writing the file fails.
                    CommonData.LocalTemplateJson.ListTemplate.Remove(item);
                    try
                    {
                        string s = JsonConvert.SerializeObject(CommonData.LocalTemplateJson);
                        if (!string.IsNullOrEmpty(s))
                        {
                            File.WriteAllText(ConfigBase.TemplateConfigFileName, s);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
        }

        /// <summary>
        /// Unhooking here stops the static CommonMsgManager events from reaching a closed window.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            this.RemoveEvent();
            this.timer.Stop();
            base.OnClosed(e);
        }

        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            wnd_addDesignerTemplate _template = new wnd_addDesignerTemplate();
            _template.Owner = this;
            _template.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (_template.ShowDialog().Value)
            {
                // The new template is appended and then the whole collection is saved; a failed
                // write keeps it in memory only.
                CommonData.LocalTemplateJson.ListTemplate.Add(_template.DesignerTemplateAdded);
                try
                {
                    string s = JsonConvert.SerializeObject(CommonData.LocalTemplateJson);
                    if (!string.IsNullOrEmpty(s))
                    {
                        File.WriteAllText(ConfigBase.TemplateConfigFileName, s);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each search produce exactly one tick.
            this.timer.Stop();
            // Sorting before copying makes the online list follow the sorted device order.
            CommonData._deviceListViewModel.SortDevices();
            ObservableCollection<DesignerTemplate> templates = new ObservableCollection<DesignerTemplate>();
            // A new collection of templates is built each time, so the online list shows a copy
            // and not the live device objects.
            // The device record (devInfo) carries no screen size, density, platform or idiom, so a
            // template takes only the name and address; the rest keep DesignerTemplate's defaults.
            foreach (Device device in CommonData._deviceListViewModel.DeviceList)
            {
                DesignerTemplate template = new DesignerTemplate();
                template.DeviceName = device.Name;
                template.IPAddr = device.IPAddr.ToString();
                templates.Add(template);
            }
            this.list_online.ItemsSource = templates;
            // Hides the busy mask that SearchDevices showed.
            this.gridMask.Visibility = Visibility.Hidden;
            this.progressRing.IsIndeterminate = false;
        }

        private void RefreshOnlineTemplate()
        {
            // BeginInvoke puts the search after the current dispatcher work, such as the tab
            // switch, has finished.
            this.Dispatcher.BeginInvoke(new Action(this.SearchDevices), new object[0]);
        }

        private void btn_refresh_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshOnlineTemplate();
        }

        /// <summary>
        /// Clearing the message managers and DeviceList before sending the search means the list
        /// rebuilt on the tick holds only devices seen since this search; the 3-second timer starts
        /// at the same moment.
        /// </summary>
        private void SearchDevices()
        {
            UDPCollection.GetMultiNetIp();
            this.timer.Start();
            this.gridMask.Visibility = Visibility.Visible;
            this.progressRing.IsIndeterminate = true;
            HelperCollection.DicMsgManager.Clear();
            CommonData._deviceListViewModel.DeviceList.Clear();
            CmdManager.SearchNetDevices();
        }
    }
}
