/*
 * Edits the properties of one or more UserChan items at once. The constructor keeps the list, and
 * Initailize builds background and font color entries in the view model, each null when the
 * channels disagree, plus the direction choices and 64 channel-index choices. Picker changes are
 * written to every channel in the list: live changes go to Foreground/Background, and
 * last-selected changes go to the End_ properties. With one channel the dialog binds to it
 * directly. With several, the first Loaded binds a scratch UserChan holding only the shared values
 * and forwards its later MWidth, MHeight, MCorner, MBorderSize or IPAddr changes to every channel.
 */
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls.Dialogs;
using DSP.User.Models;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JALRENOR.View.Dialogs.User;

namespace DSP.View.Dialogs.User
{
    /// <summary>
    /// us_chanProperty.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class us_chanProperty : us_baseProperty
    {
        #region 멤버 변수

        /// <summary>
        /// View model holding the color entries the list control shows; BindData and the Loaded
        /// handler set it as the list's DataContext.
        /// </summary>
        LabelPropertyViewModel _lpvm = new LabelPropertyViewModel();

        /// <summary>
        /// Channels being edited; Initailize and the Loaded handler read _listus[0], so the list is
        /// expected to be non-empty when they run.
        /// </summary>
        List<UserChan> _listus;

        /// <summary>
        /// Scratch channel the dialog binds to when several channels are edited; its property
        /// changes are copied to all of _listus.
        /// </summary>
        UserChan userchan = new UserChan();

        /// <summary>
        /// Raised while SetColorPlate pushes a stored color into the picker, so OperateColor
        /// ignores the change events this causes instead of writing them back to the channels.
        /// </summary>
        bool _updatingPicker = false;

        /// <summary>
        /// Lets the Loaded handler's setup run only once, since Loaded can fire again when the
        /// control is shown again.
        /// </summary>
        bool _firstLoaded = false;

        public us_chanProperty(List<UserChan> listus)
        {
            InitializeComponent();

            _listus = listus;

            // Runs after InitializeComponent because it fills controls declared in XAML.
            Initailize();
        }

        /// <summary>
        /// Returns true when Common.Lib.IsValidIP accepts the trimmed text; otherwise shows an
        /// error popup, focuses the IP box and selects its text so the user can retype, and returns
        /// false.
        /// </summary>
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

        #region Operation Methods

        /// <summary>
        /// Relays changes of the bound channel through this control's own NotifyPropertyChanged.
        /// </summary>
        private void UserBase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(sender, e);
        }

        /// <summary>
        /// Any channel whose color string differs from the first channel's marks the color as
        /// mixed, so that entry's SelectedColor is null rather than one channel's brush.
        /// </summary>
        private void Initailize()
        {
            // Set Color Operands        
            bool differBkColor = _listus.Any(a => a.BackgroundStr.Equals(_listus[0].BackgroundStr) == false);
            bool differFTColor = _listus.Any(a => a.ForegroundStr.Equals(_listus[0].ForegroundStr) == false);

            var colorBk = new ColorItem()
            {
                Title = TryFindResource("str_background").ToString(), // background
                SelectedColor = differBkColor == true ? null : _listus[0].Background,
                BrushType = Enum_BrushType.BACKGROUND
            };

            var colorFt = new ColorItem()
            {
                Title = TryFindResource("str_font").ToString(), // font
                SelectedColor = differFTColor == true ? null : _listus[0].Foreground,
                BrushType = Enum_BrushType.FOREGROUND
            };

            this._lpvm.ColorList.Add(colorBk);
            this._lpvm.ColorList.Add(colorFt);

            // Selecting the first entry (background) fires list_SelectionChanged, which loads that
            // color into the picker.
            this.list.SelectedIndex = 0;

            // Direction
            var dic_type = new Dictionary<EnumInputType, string>();
            dic_type.Add(EnumInputType.INPUT, TryFindResource("str_input").ToString());
            dic_type.Add(EnumInputType.OUTPUT, TryFindResource("str_output").ToString());
            cBox_inputType.ItemsSource = dic_type;

            // Chan Idex
            var dic_chan = new Dictionary<int, string>();
            // Keys 0–63 are the stored indexes and the shown text is one-based, so key 5 displays
            // "6".
            for (int i = 0; i < 64; i++)
            {
                dic_chan.Add(i, (i + 1).ToString());
            }
            cBox_chanindex.ItemsSource = dic_chan;
        }

        private void colorPicker_LastSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            OperateColor(e, true);
        }

        private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            OperateColor(e, false);
        }

        /// <summary>
        /// isEnd picks which brush set is written: true for the End_ variants, false for the normal
        /// ones; every channel in the list gets the same brush.
        /// </summary>
        private void OperateColor(RoutedPropertyChangedEventArgs<Color> e, bool isEnd)
        {
            if (_updatingPicker)
                return;

            ColorItem ci = this.list.SelectedItem as ColorItem;

            if (ci == null)
                return;

            Brush newBrush = new SolidColorBrush(e.NewValue);

            // A null SelectedColor means the channels held mixed colors; the first pick is forced
            // to full alpha (255) with its R, G and B kept, and the picker is updated to match.
            if (ci.SelectedColor == null)
            {
                newBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B));
                this.colorPicker.SelectedColor = System.Windows.Media.Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B);
            }

            ci.SelectedColor = newBrush;


            foreach (var chan in _listus)
            {
                // Only foreground, border and background types are handled; any other BrushType
                // leaves the channels unchanged.
                switch (ci.BrushType)
                {
                    case Enum_BrushType.FOREGROUND:
                        if (isEnd)
                            chan.End_Foreground = ci.SelectedColor;
                        else
                            chan.Foreground = ci.SelectedColor;
                        break;
                    case Enum_BrushType.BORDERBRUSH:
                        if (isEnd)
                            chan.End_BorderBrush = ci.SelectedColor;
                        else
                            chan.MBorderBrush = ci.SelectedColor;
                        break;
                    case Enum_BrushType.BACKGROUND:
                        if (isEnd)
                            chan.End_Background = ci.SelectedColor;
                        else
                            chan.Background = ci.SelectedColor;
                        break;
                }
            }
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetColorPlate();
        }

        /// <summary>
        /// Loads the selected entry into the picker with _updatingPicker raised so the picker
        /// events don't feed back. A mixed (null) color shows as opaque black, and the cast expects
        /// the stored brush to be a SolidColorBrush.
        /// </summary>
        private void SetColorPlate()
        {
            ColorItem ci = this.list.SelectedItem as ColorItem;
            if (ci != null)
            {
                _updatingPicker = true;
                if (ci.SelectedColor == null)
                    this.colorPicker.SelectedColor = (Color)ColorConverter.ConvertFromString("#ff000000");
                else
                    this.colorPicker.SelectedColor = ((SolidColorBrush)ci.SelectedColor).Color;
                _updatingPicker = false;
            }
        }

        private void tBox_ip_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                SetIPAddress();
            }
        }

        void SetIPAddress()
        {
            if (CheckValidation())
            {
                var ipaddress = IPAddress.Parse(tBox_ip.Text.Trim());

                foreach (var chan in _listus)
                {
                    chan.IPAddr = ipaddress;
                }
            }
            else
                tBox_ip.Text = "0.0.0.0";
        }

        /// <summary>
        /// Both Enter and focus loss apply the address, so leaving the box after pressing Enter
        /// validates and applies it again.
        /// </summary>
        private void tBox_ip_LostFocus(object sender, RoutedEventArgs e)
        {
            SetIPAddress();
        }


        #endregion

        #region Base Override Methods

        /// <summary>
        /// Binds a single channel: it becomes the DataContext, both color entries and the picker
        /// are reloaded from its brushes, and its PropertyChanged is re-subscribed. Removing the
        /// handler first keeps repeated BindData calls from stacking duplicate handlers. Data that
        /// isn't a UserChan is only passed to the base.
        /// </summary>
        public override void BindData(object data)
        {
            var user = data as UserChan;

            if (user != null)
            {
                this.DataContext = user;

                this.list.DataContext = _lpvm;

                // Index 0 is the background entry and index 1 the font entry, in the order
                // Initailize added them.
                this._lpvm.ColorList[0].SelectedColor = user.Background;
                this._lpvm.ColorList[1].SelectedColor = user.Foreground;

                SetColorPlate();

                user.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(UserBase_PropertyChanged);
                user.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(UserBase_PropertyChanged);
            }

            base.BindData(data);
        }

        private void us_baseProperty_Loaded(object sender, RoutedEventArgs e)
        {
            // first loaded
            if (_firstLoaded == false)
            {
                this.list.DataContext = _lpvm;

                // With one channel the dialog edits it directly unless BindData already set a
                // DataContext. With several, the channel index and direction panels are hidden
                // since they are not edited in common. An empty list skips both branches.
                if (_listus.Count == 1)
                {
                    if (this.DataContext == null)
                        this.DataContext = _listus[0];
                }
                else if (_listus.Count > 1)
                {
                    // visibility setting
                    this.pannel_chanIndex.Visibility = Visibility.Collapsed;
                    this.pannel_inputType.Visibility = Visibility.Collapsed;

                    if (this.DataContext == null)
                    {
                        this.DataContext = this.userchan;

                        // Each property is copied to the scratch channel only when every channel
                        // shares the value; widths 100, 100, 120 leave userchan.MWidth at its
                        // default.
                        bool isMWidthDiffer = _listus.Any(a => a.MWidth.Equals(_listus[0].MWidth) == false);
                        bool isMHeightDiffer = _listus.Any(a => a.MHeight.Equals(_listus[0].MHeight) == false);
                        bool isMCornerDiffer = _listus.Any(a => a.MCorner.Equals(_listus[0].MCorner) == false);
                        bool isMBrdSDiffer = _listus.Any(a => a.MBorderSize.Equals(_listus[0].MBorderSize) == false);
                        bool isIPAddrDiffer = _listus.Any(a => a.IPAddr.Equals(_listus[0].IPAddr) == false);

                        if (isMWidthDiffer == false)
                            this.userchan.MWidth = _listus[0].MWidth;
                        if (isMHeightDiffer == false)
                            this.userchan.MHeight = _listus[0].MHeight;
                        if (isMCornerDiffer == false)
                            this.userchan.MCorner = _listus[0].MCorner;
                        if (isMBrdSDiffer == false)
                            this.userchan.MBorderSize = _listus[0].MBorderSize;
                        if (isIPAddrDiffer == false)
                            this.userchan.IPAddr = _listus[0].IPAddr;

                        // Subscribed after seeding, so the seeding assignments above are not
                        // pushed back to the channels.
                        this.userchan.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(userchan_PropertyChanged);
                    }
                }
            }

            _firstLoaded = true;
        }

        /// <summary>
        /// Copies the changed scratch property to every channel; any other property name is
        /// ignored.
        /// </summary>
        void userchan_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            switch (propertyName)
            {
                case "MWidth":
                    foreach (var chan in _listus)
                    {
                        chan.MWidth = this.userchan.MWidth;
                    }
                    break;
                case "MHeight":
                    foreach (var chan in _listus)
                    {
                        chan.MHeight = this.userchan.MHeight;
                    }
                    break;
                case "MCorner":
                    foreach (var chan in _listus)
                    {
                        chan.MCorner = this.userchan.MCorner;
                    }
                    break;
                case "MBorderSize":
                    foreach (var chan in _listus)
                    {
                        chan.MBorderSize = this.userchan.MBorderSize;
                    }
                    break;
                case "IPAddr":
                    foreach (var chan in _listus)
                    {
                        chan.IPAddr = this.userchan.IPAddr;
                    }
                    break;
            }
        }

        #endregion
    }
}
