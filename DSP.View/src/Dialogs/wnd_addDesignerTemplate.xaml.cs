/*
 * Dialog for creating or editing a designer template. Create mode binds the form to a fresh
 * template, and edit mode binds it to a clone, so the passed template changes only on OK, through
 * SetData. Width and height are typed into two combo boxes and parsed only on OK. The caller reads
 * DesignerTemplateAdded once DialogResult is true.
 */
using DSP.Models;
using DSP.Theme.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DSP.View.Dialogs
{
    /// <summary>
    /// wnd_addDesignerTemplate.xaml 的交互逻辑
    /// </summary>
    public partial class wnd_addDesignerTemplate : Theme.Controls.Dialogs.ChildWindow
    {
        /// <summary>
        /// Create mode: a new template. Edit mode: the caller's own object.
        /// </summary>
        public DSP.Models.DesignerTemplate DesignerTemplateAdded;
        private DSP.Models.DesignerTemplate DesignerTemplateEdited;
        private bool bIsEdit = false;//标识是否是编辑界面（用于区分是  创建模板界面（false） 还是　编辑界面（true）

        public wnd_addDesignerTemplate()
        {
            InitializeComponent();
            this.DesignerTemplateAdded = new Models.DesignerTemplate();

            init_ComboBox();
            this.DataContext = this.DesignerTemplateAdded;
        }

        public wnd_addDesignerTemplate(DSP.Models.DesignerTemplate template)
        {
            InitializeComponent();
            init_ComboBox();

            this.bIsEdit = true;
            this.DesignerTemplateAdded = template;
            this.DesignerTemplateEdited = template.Clone();

            // Resolution is not bound, so its current values are copied into the combo box text by
            // hand.
            this.cbox_resolution1.Text = DesignerTemplateEdited.MWidth.ToString();
            this.cbox_resolution2.Text = DesignerTemplateEdited.MHeight.ToString();

            this.DataContext = this.DesignerTemplateEdited;
        }

        private void init_ComboBox()
        {
            Dictionary<Enum_DeviceIdom, string> dataIdom = new Dictionary<Enum_DeviceIdom, string>();
            dataIdom.Add(Enum_DeviceIdom.Phone, "Phone");
            dataIdom.Add(Enum_DeviceIdom.Tablet, "Tablet");
            dataIdom.Add(Enum_DeviceIdom.Desktop, "Desktop");

            this.cbox_idom.ItemsSource = dataIdom;
            // SelectedValue yields the enum key while the list shows the label.
            this.cbox_idom.SelectedValuePath = "Key";
            this.cbox_idom.DisplayMemberPath = "Value";

            Dictionary<Enum_DevicePlatform, string> dataPlatform = new Dictionary<Enum_DevicePlatform, string>();
            dataPlatform.Add(Enum_DevicePlatform.Android, "Android");
            dataPlatform.Add(Enum_DevicePlatform.iOS, "IOS");
            dataPlatform.Add(Enum_DevicePlatform.Windows, "Windows");

            this.cbox_platform.ItemsSource = dataPlatform;
            this.cbox_platform.SelectedValuePath = "Key";
            this.cbox_platform.DisplayMemberPath = "Value";
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.bIsEdit)
                {
                    // int.Parse throws on empty or non-numeric text; the catch below leaves
                    // DialogResult unset, so the dialog stays open. If width parses but height
                    // fails, only the clone holds the new width.
                    DesignerTemplateEdited.MWidth = int.Parse(cbox_resolution1.Text);
                    DesignerTemplateEdited.MHeight = int.Parse(cbox_resolution2.Text);
                    this.DesignerTemplateAdded.SetData(DesignerTemplateEdited);
                }
                else
                {
                    this.DesignerTemplateAdded.MWidth = int.Parse(cbox_resolution1.Text);
                    this.DesignerTemplateAdded.MHeight = int.Parse(cbox_resolution2.Text);
                }
                this.DialogResult = true;

            }
            catch (Exception ex)
            {

            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // In edit mode the passed template is untouched, since the form worked on the clone.
            this.DialogResult = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
    }
}
