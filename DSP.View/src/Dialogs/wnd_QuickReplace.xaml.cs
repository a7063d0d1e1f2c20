/*
 * Collects a search IP address, a replacement IP address and a page range, and hands them back
 * through public fields. The caller's page dictionary gets an extra "All" entry and feeds the
 * range combo box. On OK, both address texts are validated in turn. Only when both pass are they
 * parsed and stored with the selected range position, and DialogResult is set to true. Callers
 * should read SearchIP, ReplaceIP and SearchPageIndex only after a true result.
 */
using DSP.Theme.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DSP.Theme.Controls;
using DSP.Protocol;
using DSP.Config;
using DSP.Common;
using Newtonsoft.Json;
using DSP.Models;
using DSP.ViewModels;

namespace DSP.View.Dialogs
{
    public partial class wnd_QuickReplace : ChildWindow
    {
        public IPAddress SearchIP;
        public IPAddress ReplaceIP;
        public int SearchPageIndex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public wnd_QuickReplace(Dictionary<int, string> dicPage)
        {
            InitializeComponent();
            InitUI(dicPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitUI(Dictionary<int, string> dicRange)
        {
            // Adds the entry to the caller's own dictionary, keyed by the current count: pages
            // keyed 0, 1 and 2 get "All" at key 3. The keys must leave Count free, or Add throws.
            dicRange.Add(dicRange.Count, this.TryFindResource(StringResource.All).ToString());
            this.cbox_range.ItemsSource = dicRange;
            this.cbox_range.DisplayMemberPath = "Value";
            this.cbox_range.SelectedValuePath = "Key";
            // Preselects the last item, which is the "All" entry just added.
            this.cbox_range.SelectedIndex = dicRange.Count - 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // The search address is checked first, so one click reports at most one error, and the
            // bad box is focused and selected so the user can retype it.
            if (!DSP.Common.Lib.IsValidIP(this.tBox_searchip.Text.Trim()))
            {
                IsShowMask = true;
                PopupWindow findIPDialog = new PopupWindow();
                findIPDialog.Owner = this;
                string ErrorMsg = this.TryFindResource(StringResource.ErrorIPAddress1).ToString();
                findIPDialog.ShowMessage(ErrorMsg, EnumButtonStyle.OK, EnumMessageType.ERROR);
                IsShowMask = false;
                this.tBox_searchip.Focus();
                this.tBox_searchip.SelectAll();
            }
            else if (!DSP.Common.Lib.IsValidIP(this.tBox_replaceip.Text.Trim()))
            {
                IsShowMask = true;
                PopupWindow findIPDialog = new PopupWindow();
                findIPDialog.Owner = this;
                string ErrorMsg = this.TryFindResource(StringResource.ErrorIPAddress2).ToString();
                findIPDialog.ShowMessage(ErrorMsg, EnumButtonStyle.OK, EnumMessageType.ERROR);
                IsShowMask = false;
                this.tBox_replaceip.Focus();
                this.tBox_replaceip.SelectAll();                  
            }
            else
            {
                // Parse runs only after both texts have passed IsValidIP, and they are trimmed the
                // same way here.
                this.SearchIP = System.Net.IPAddress.Parse(this.tBox_searchip.Text.Trim());
                this.ReplaceIP = System.Net.IPAddress.Parse(this.tBox_replaceip.Text.Trim());
                // Stores the list position, not the key, so the last position means "All", for
                // example 3 when there are three pages.
                this.SearchPageIndex = this.cbox_range.SelectedIndex;
                base.DialogResult = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult to true, so the caller gets no true result.
            base.Close();
        }
    }
}
