/*
 * Dialog that edits one or more UserChan objects. Only the first channel is bound as DataContext,
 * so edits go to it. On OK, the IP text is checked and parsed, and then width, height, IP and
 * input type are copied from the first channel to the others. A clone taken at construction
 * restores every channel when the dialog ends without a true result.
 */
using DSP.Common;
using DSP.Protocol;
using DSP.Theme.Controls.Dialogs;
using DSP.User;
using DSP.User.Models;
using DSP.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net;

namespace DSP.View.Dialogs
{
    public partial class wnd_chanProperty : ChildWindow
    {
        List<UserChan> _listUserChan;
        List<UserChan> _listUserChan_bak;
        public wnd_chanProperty(List<UserChan> listUserChan)
        {
            _listUserChan = listUserChan;
            // The clone is taken before any binding, so it holds the pre-edit values. Restoring
            // matches entries by position, so the list order must not change while the dialog is
            // open.
            _listUserChan_bak = Lib.CloneList<UserChan>(listUserChan);
      
            InitializeComponent();
            InitComboBox();
            InitData();
        }
        private void pannel_chanIndex_Loaded(object sender, RoutedEventArgs e)
        {
            // With several channels, the single channel-index panel is hidden.
            if (_listUserChan.Count > 1)
            {
                pannel_chanIndex.Visibility = Visibility.Collapsed;
            }
        }

        private void InitComboBox()
        {
            System.Collections.Generic.Dictionary<EnumInputType, string> comboBoxSource = new System.Collections.Generic.Dictionary<EnumInputType, string>();
            comboBoxSource.Add(EnumInputType.INPUT, "INPUT Channel");
            comboBoxSource.Add(EnumInputType.OUTPUT, "OUTPUT Channel");
            cBox_inputType.ItemsSource = comboBoxSource;

            System.Collections.Generic.Dictionary<int, string> indexSource = new System.Collections.Generic.Dictionary<int, string>();
            // Keys 0 to 31 are shown as labels "1" to "32".
            for (int i = 0; i < 32; i++)
            {
                indexSource.Add(i, (i + 1).ToString());
            }
            cBox_chanindex.ItemsSource = indexSource;
        }

        private void InitData()
        {
            // A null or empty list leaves DataContext unset.
            if (_listUserChan != null && _listUserChan.Count > 0)
            {
                this.DataContext = _listUserChan[0];
            }
        }

        /// <summary>
        /// This constructor only builds the visuals and assigns no channel list or backup.
        /// </summary>
        public wnd_chanProperty()
        {
            this.InitializeComponent();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (ValidateForm())
            {
                // The text is parsed only after ValidateForm has accepted it as an IP.
                _listUserChan[0].IPAddr = IPAddress.Parse(tBox_ip.Text.Trim());
                //all same selected must same
                for (int i = 1; i < _listUserChan.Count; i++)
                {
                    _listUserChan[i].MWidth = _listUserChan[0].MWidth;
                    _listUserChan[i].MHeight = _listUserChan[0].MHeight;
                    _listUserChan[i].IPAddr = _listUserChan[0].IPAddr;
                    _listUserChan[i].InputType = _listUserChan[0].InputType;
                }
                this.DialogResult = true;
            }
        }
        private bool ValidateForm()
        {
            if (!Lib.IsValidIP(tBox_ip.Text.Trim()))
            {
                // The mask is shown while the modal error popup is open. The message text is
                // looked up by resource key.
                IsShowMask = true;
                var sender = new PopupWindow();
                sender.Owner = this;
                string errors = TryFindResource("6160").ToString();
                sender.ShowMessage(errors, EnumButtonStyle.OK, EnumMessageType.ERROR);
                IsShowMask = false;
                tBox_ip.Focus();
                tBox_ip.SelectAll();
                return false;
            }
            return true;
        }
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in _listUserChan)
            {
                // The backup entry is found through the item's index in the live list, matching
                // the order cloned at construction.
                item.SetData(_listUserChan_bak[_listUserChan.IndexOf(item)]);
            }
            this.DialogResult = false;
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // A false result restores all channels from the backup here as well, including after
            // the cancel handler has already done so.
            if (!this.DialogResult.Value)
            {
                for (int i = 0; i < _listUserChan.Count; i++)
                {
                    _listUserChan[i].SetData(_listUserChan_bak[i]);
                }
            }
        }
    }



}
