/*
 * Edits a UserPreset: sixteen check boxes mark which of slots 0–15 are in its DicPreset, and a
 * text box sets its IP address. The constructor that takes a preset keeps it, stores a clone, and
 * wires each box's Checked and Unchecked events to UpdatePreset. It then ticks the boxes for the
 * preset's existing keys. Each check change rebuilds DicPreset on the preset from all sixteen
 * boxes, and IP text is validated on Enter or focus loss.
 */
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.User.Models;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALRENOR.View.Dialogs.User;

namespace DSP.View.Dialogs.User
{
    /// <summary>
    /// us_presetProperty.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class us_presetProperty : us_baseProperty
    {
        // local valuables 
        #region 멤버 변수

        /// <summary>
        /// 원본 Preset
        /// </summary>
        UserPreset originalPreset;

        /// <summary>
        /// 변경 Preset
        /// </summary>
        UserPreset newPreset;
        /// <summary>
        /// class가 최초 생성되었는지 확인
        /// </summary>
        bool _created = false;

        /// <summary>
        /// CheckBox
        /// 관리용 List
        /// </summary>
        List<CheckBox> _listcb;

        #endregion

        // constructors & fields
        #region 생성자

        /// <summary>
        /// 생성자
        /// </summary>
        public us_presetProperty()
        {
            InitializeComponent();
            _created = false;
        }

        /// <summary>
        /// 원본 Preset Class를 이용해 정보 표시
        /// </summary>
        /// <param name="userpreset"></param>
        public us_presetProperty(UserPreset userpreset)
        {            
            InitializeComponent();
            _created = false;

            originalPreset = userpreset;
            newPreset = userpreset.Clone() as UserPreset;

            // item 관리 list
            Initalize_UI();

            RedrawUI();
        }

        #endregion

        #region UI Control Methods

        /// <summary>
        /// A box's position in _listcb is its slot key, so cbox_1 is key 0. This must run before
        /// RedrawUI, which indexes the list.
        /// </summary>
        void Initalize_UI()
        {
            // 관리용 List           
            this._listcb = new List<CheckBox>()
            {
                cbox_1, cbox_2, cbox_3, cbox_4, cbox_5, cbox_6, cbox_7, cbox_8,
                cbox_9, cbox_10, cbox_11, cbox_12, cbox_13, cbox_14, cbox_15, cbox_16
            };
            foreach (var item in this._listcb)
            {
                item.Checked += new RoutedEventHandler(delegate (object aa, RoutedEventArgs ab) { UpdatePreset(); });
                item.Unchecked += new RoutedEventHandler(delegate (object aa, RoutedEventArgs ab) { UpdatePreset(); });
            }
        }

        /// <summary>
        /// _created is raised while boxes are ticked so their Checked events don't clear DicPreset
        /// while its Keys are being enumerated. A key outside 0–15 makes the list indexer throw.
        /// </summary>
        void RedrawUI()
        {
            _created = true;

            this.DataContext = this.originalPreset;

            // 체크 표시
            foreach (var item in originalPreset.DicPreset.Keys)
            {
                _listcb[item].IsChecked = true;
            }

            _created = false;
        }

        bool CheckValidation()
        {
            if (!Common.Lib.IsValidIP(tBox_ip.Text.Trim()))
            {
                var popup = new PopupWindow();
                string message = TryFindResource("str_input_valid_ip").ToString();
                popup.ShowMessage(message, EnumButtonStyle.OK, EnumMessageType.ERROR);

                this.tBox_ip.Focus();
                this.tBox_ip.SelectAll();
                return false;
            }
            else
                return true;
        }

        #endregion

        // methods
        #region private Methods

        /// <summary>
        /// 화면에 변경된 내용으로 반영시킴
        /// </summary>
        private void UpdatePreset()
        {
            // Skipped while RedrawUI is ticking boxes.
            if (_created == true)
                return;

            int i = 0;

            // Rebuilt from scratch: each checked box i adds key i with one-based text, so boxes 1
            // and 3 checked give {0:"1", 2:"3"}.
            originalPreset.DicPreset.Clear();
            foreach (var item in this._listcb)
            {
                if (item.IsChecked.Value == true)
                    originalPreset.DicPreset.Add(i, (i + 1).ToString());
                i++;
            }
        }

        private void SetIPAddress()
        {
            if (CheckValidation())
            {
                originalPreset.IPAddr = IPAddress.Parse(tBox_ip.Text.Trim());
            }
            else
                tBox_ip.Text = "0.0.0.0";
        }

        #endregion

        // event
        #region Event Methods

        private void cbox_ip_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the address without waiting for focus loss.
            if (e.Key == Key.Enter)
            {
                SetIPAddress();
            }
        }

        private void tBox_ip_LostFocus(object sender, RoutedEventArgs e)
        {
            SetIPAddress();
        }

        #endregion
    }
}
