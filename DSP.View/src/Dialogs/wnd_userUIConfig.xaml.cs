/*
 * Edits a set of user UI pages, one tab per page, and saves them to or loads them from a .mux
 * file. Each tab holds an edit panel whose DataContext is a UserImage, and the toolbar buttons
 * start drag-and-drop with a DropData that names the element type to place. Saving walks every tab
 * into a UserUIConfig, turns it into bytes with Lib.SerializeToBinary and writes the file; opening
 * clears the tabs and rebuilds them with Lib.DeserializeWithBinary. curOpenFileName ties both
 * paths to the save button and to a one-minute autosave timer, which only the save-as path starts
 * and which is stopped and disposed when the window closes.
 */
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.Protocol;
using DSP.User;
using DSP.User.Models;
using DSP.View.UserElement;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using DSP.Common;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_userUIConfig.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_userUIConfig : MetroWindow
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, which is
        /// why Timer_Tick goes through the Dispatcher.
        /// </summary>
        System.Timers.Timer timer;
        /// <summary>
        /// Empty until a save or an open succeeds; while empty, autosave does nothing and the save
        /// button always asks for a path.
        /// </summary>
        string curOpenFileName = string.Empty;
        public wnd_userUIConfig()
        {
            this.InitializeComponent();

            InitHandler();
            InitTimer();
            InitData();
        }

        #region UI Init
        private void InitHandler()
        {

        }
        private void InitTimer()
        {
            timer = new System.Timers.Timer();
            // 60000 ms is one minute; AutoReset keeps its default of true, so once started the
            // save repeats every minute until OnClosed stops it.
            timer.Interval = 60000;
            timer.Elapsed += Timer_Tick;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The path is read on the timer thread; the save itself runs on the UI thread because
            // SavePageData reads tab_pages and the panels' elements.
            if (!string.IsNullOrEmpty(curOpenFileName))
            {
                Dispatcher.Invoke(new Action(() => SavePageData(curOpenFileName)));
            }
        }

        private void InitData()
        {

        }
        #endregion UI Init

        #region UI Event
        private void btn_add_Click(object sender, RoutedEventArgs e)
        {
            // The name comes from the current tab count, so with two tabs the new one is
            // "addNewPage3"; after a tab is closed a later name can match an existing one.
            string pageId = (tab_pages.Items.Count + 1).ToString();
            AddNewPage("addNewPage" + pageId);
        }

        private void AddNewPage(string pageName)
        {
            var newTabItem = new TabItemExt();
            newTabItem.Header = pageName;
            newTabItem.Width = 160;
            newTabItem.CloseButtonEnabled = true;
            // SavePageData expects every tab's Content to be an edit panel whose DataContext is a
            // UserImage, so each new page is built the same way, starting from a dark grey colour
            // (73, 73, 73).
            var uiEditPanel = new us_editPannel();
            var userImage = new UserImage();
            userImage.MBackground = new SolidColorBrush(Color.FromRgb(73, 73, 73));
            uiEditPanel.DataContext = userImage;
            newTabItem.Content = uiEditPanel;
            tab_pages.Items.Add(newTabItem);
            tab_pages.SelectedItem = newTabItem;
        }

        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            // File.Exists("") is false, so the first save, or a save after the file was removed,
            // goes to the dialog; otherwise the known file is overwritten without asking.
            if (File.Exists(curOpenFileName))
            {
                SavePageData(curOpenFileName);
            }
            else
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Filter = "mixer file|*.mux";
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var ret = System.IO.Path.GetExtension(saveFileDialog.FileName);
                    // The comparison is case-sensitive: "a.MUX" gives ".MUX" and is rejected.
                    if (ret != ".mux")
                    {
                        CommonMsgManager.MsgNotify(new Protocol.MessageEventArgs()
                                {
                                    messageType = EnumMessageType.ERROR,
                                    buttonStyle = EnumButtonStyle.OK,
                                    msg = "file save path error!"
                                });
                        return;
                    }
                    try
                    {
                        SavePageData(saveFileDialog.FileName);
                        // Start is reached only after a successful save-as; opening a file and
                        // saving over an existing file do not start autosave.
                        timer.Start();
                    }
                    catch (Exception ex)
                    {
                        CommonMsgManager.MsgNotify(new Protocol.MessageEventArgs()
                                    {
                                        messageType = EnumMessageType.ERROR,
                                        buttonStyle = EnumButtonStyle.OK,
                                        msg = ex.Message
                                    }); ;
                    }

                }
            }
        }
        private void SavePageData(string strFilePath)
        {
            var userConfig = new UserUIConfig();
            // Pages are stored in tab order, and reopening adds them back in that order.
            foreach (TabItemExt item in tab_pages.Items)
            {
                var userPage = new UserPage();
                userPage.PageName = item.Header.ToString();
                var uiPanel = item.Content as us_editPannel;
                var uiImgInfo = uiPanel.DataContext as UserImage;
                // This is the same UserImage object the panel is bound to, so the BackgroundStr
                // written below also changes the live object.
                userPage.UserImageData = uiImgInfo;
                // For mode 0 the current brush is kept as its string form in BackgroundStr.
                if (uiImgInfo.BackgroundMode == 0)
                {
                    userPage.UserImageData.BackgroundStr = uiImgInfo.MBackground.ToString();
                }
                if (uiPanel != null)
                {
                    // Each element keeps its DataContext, type, position and Canvas z-index, so
                    // the stacking order can be restored on open.
                    foreach (var obj in uiPanel._listEl)
                    {
                        var elementInfo = new ElementInfo();
                        elementInfo.elementData = obj.DataContext;
                        elementInfo.elementType = obj.ElementType;
                        elementInfo.pt = obj.PT;
                        elementInfo.zIndex = Canvas.GetZIndex(obj);

                        userPage.ListElement.Add(elementInfo);
                    }
                }
                userConfig.ListUserPages.Add(userPage);
            }

            // The whole config is serialised before the file is opened; FileMode.Create then
            // replaces any existing content.
            byte[] bytes = Lib.SerializeToBinary(userConfig);
            using (FileStream fs = new FileStream(strFilePath, FileMode.Create))
            {
                fs.Write(bytes, 0, bytes.Length);
            }
            // Remembering the path sends later Save clicks and autosave ticks to this file.
            curOpenFileName = strFilePath;
        }

        private void btn_open_Click(object sender, RoutedEventArgs e)
        {
            OpenPagePanel();
        }

        /// <summary>
        /// The tabs are cleared before the file is read, and any exception is swallowed by the
        /// empty catch. A failed open can therefore leave no pages or only some pages, with
        /// curOpenFileName unchanged.
        /// </summary>
        private void OpenPagePanel()
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = "mixer file|*.mux";
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    tab_pages.Items.Clear();
                    using (FileStream fs = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                    {
                        // The buffer is sized to the whole file, and the file is read with a
                        // single Read call.
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        var items = Lib.DeserializeWithBinary<UserUIConfig>(buffer);
                        if (items != null)
                        {
                            foreach (var item in items.ListUserPages)
                            {
                                var newTabItem = new TabItemExt();
                                newTabItem.Header = item.PageName;
                                newTabItem.Width = 160;
                                newTabItem.CloseButtonEnabled = true;
                                var uiEditPanel = new us_editPannel();
                                // The panel is bound to a clone of the stored UserImageData rather
                                // than the loaded object itself.
                                uiEditPanel.DataContext = item.UserImageData.Clone();
                                newTabItem.Content = uiEditPanel;
                                tab_pages.Items.Add(newTabItem);
                                // Each tab is selected in turn as it is added, so the last page
                                // stays selected when loading ends.
                                tab_pages.SelectedItem = newTabItem;

                                foreach (var obj in item.ListElement)
                                {
                                    // AddElement rebuilds each element from its saved ElementInfo
                                    // on the new panel.
                                    uiEditPanel.AddElement(obj);
                                }
                            }
                        }
                    }
                    // The path is set only after the whole file has loaded.
                    curOpenFileName = openFileDialog.FileName;
                }
            }
            catch (Exception)
            { }
        }


        /// <summary>
        /// The timer is created in the constructor, so it exists here even if it was never started;
        /// stopping it first keeps ticks from trying to save after close.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            timer.Stop();
            timer.Dispose();
        }
        #endregion  UI Event

        #region Drag & drop Element
        /// <summary>
        /// Each of the seven toolbar handlers differs only in the element type it packs; the data
        /// field of DropData stays null. DoDragDrop does not return until the drop ends, and a
        /// target can read the DropData from the DataObject.
        /// </summary>
        private void btn_label_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dt = new DropData() { editElementType = Enum_ElementType.LABEL };
                DataObject data = new DataObject(dt);
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
            }
        }
        /// <summary>
        /// Starts a drag that carries the CHAN element type.
        /// </summary>
        private void btn_inputChan_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dt = new DropData() { editElementType = Enum_ElementType.CHAN };
                DataObject data = new DataObject(dt);
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
            }
        }

        private void btn_preset_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dt = new DropData() { editElementType = Enum_ElementType.PRESET };
                DataObject data = new DataObject(dt);
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
            }
        }

        private void btn_image_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dt = new DropData() { editElementType = Enum_ElementType.IMAGE };
                DataObject data = new DataObject(dt);
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
            }
        }

        private void btn_button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dt = new DropData() { editElementType = Enum_ElementType.BUTTON };
                DataObject data = new DataObject(dt);
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
            }
        }

        private void btn_checkButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dt = new DropData() { editElementType = Enum_ElementType.CHECKBUTTON };
                DataObject data = new DataObject(dt);
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
            }
        }

        private void btn_route_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropData dt = new DropData() { editElementType = Enum_ElementType.ROUTE };
                DataObject data = new DataObject(dt);
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
            }
        }

        #endregion Drag & drop Element
    }
}
