/*
 * Property panel for one or more selected text boxes, taking the selection in its constructor and
 * applying every edit to each selected item. The constructor fills the colour list (background,
 * then foreground) and the input-type and channel combo boxes. Picker events write brushes to all
 * items, and the IP box is validated and applied on Enter or focus loss. On Loaded, a single item
 * is bound directly; with several, a shared dummy UserTextBox is bound, seeded only with sizes all
 * items agree on, and its size and corner changes are copied to every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ComponentModel;
using DSP.Theme.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ColorPicker;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.User.Models;
using DSP.ViewModels;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using JALRENOR.View.Dialogs.User;

namespace DSP.View.Dialogs.User
{
    /// <summary>
    /// Interaction logic for us_textProperty.xaml
    /// </summary>
    public partial class us_textProperty : us_baseProperty
    {
        /// <summary>
        /// Holds the two ColorItems; it becomes the list's DataContext only in the Loaded handler,
        /// not in the constructor.
        /// </summary>
        private readonly LabelPropertyViewModel _labelVM = new LabelPropertyViewModel();  //For colorpicker binding

        /// <summary>
        /// Indexed at [0] in InitColorPicker and in the Loaded handler, so it must hold at least
        /// one item before the constructor runs.
        /// </summary>
        private readonly List<UserTextBox> _lstUserText;
        /// <summary>
        /// Edited in place of the real items when more than one is selected.
        /// </summary>
        private UserTextBox _propListViewToCompare = new UserTextBox();
        private bool _isLoaded;
        /// <summary>
        /// True only while ColorPickerUpdate writes the placeholder colour, so PickerPropChange
        /// ignores that programmatic change.
        /// </summary>
        private bool _updatingPicker;
        private bool _isHeightVaried; //Height,Width가 다르면 true
        private bool _isWidthVaried;
        public us_textProperty(List<UserTextBox> listus)
        {
            InitializeComponent();
            _lstUserText = listus;
            InitColorPicker();

        }

        public override void BindData(object data)
        {
            base.BindData(data);
        }

        /// <summary>
        /// On a failed Lib.IsValidIP check, shows an error popup, then focuses and selects the text
        /// so the user can retype it.
        /// </summary>
        private bool IsValidInput()
        {
            if (!Lib.IsValidIP(tBox_ip.Text.Trim()))
            {
	            var popup = new PopupWindow();
                var msg = TryFindResource("STRKEY_WrongInput").ToString();
                popup.ShowMessage(msg, EnumButtonStyle.OK, EnumMessageType.ERROR);
            
                tBox_ip.Focus();
                tBox_ip.SelectAll();
                return false;
            }
            return true;
        }

        private void NotifyProperyChanges(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(sender, e);
        }

        private void InitColorPicker()
        {

            // A colour counts as varied when any item's string form differs from the first item's.
            // Its ColorItem then gets a null SelectedColor, which the picker code treats as having
            // no common colour.
            var bIsForeVaried = _lstUserText.Any(a => (!a.ForegroundStr.Equals(_lstUserText[0].ForegroundStr)));
            var bIsBackVaried = _lstUserText.Any(a => (!a.BackgroundStr.Equals(_lstUserText[0].BackgroundStr)));

            var itemForeground = new ColorItem
            {
                Title = TryFindResource("STRKEY_ForeColor").ToString(),
                SelectedColor = bIsForeVaried ? null : _lstUserText[0].Foreground,
                BrushType = Enum_BrushType.FOREGROUND
            };

            var itemBackground = new ColorItem
            {
                Title = TryFindResource("STRKEY_BackColor").ToString(),
                SelectedColor = bIsBackVaried ? null : _lstUserText[0].Background,
                BrushType = Enum_BrushType.BACKGROUND
            };

            // Background is added first, so SelectedIndex 0 opens the picker on the background
            // colour.
            _labelVM.ColorList.Add(itemBackground);
            _labelVM.ColorList.Add(itemForeground);
            list.SelectedIndex = 0;
            
            var cboxInputInit = new Dictionary<EnumInputType, string>();
            cboxInputInit.Add(EnumInputType.INPUT, TryFindResource("STRKEY_DSPView_InputLabel").ToString());
            cboxInputInit.Add(EnumInputType.OUTPUT, TryFindResource("STRKEY_DSPView_OutputLabel").ToString());
            cBox_inputType.ItemsSource = cboxInputInit;

            var cboxChanIndexInit = new Dictionary<int, string>();
            // Keys 0 to 63 are shown as 1 to 64; for example, key 0 displays "1".
            for (int i = 0; i < 64; i++)
            {
                cboxChanIndexInit.Add(i, (i + 1).ToString());
            }

            cBox_chanindex.ItemsSource = cboxChanIndexInit;
        }



        #region ColorPicker PropChange
        void UCColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            PickerPropChange(e, false);
        }

        void UCColorPicker_LastSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            PickerPropChange(e, true);
        }

        /// <summary>
        /// When isEndOrStart is true, the colour goes to End_Foreground or End_Background;
        /// otherwise it goes to Foreground or Background.
        /// </summary>
        private void PickerPropChange(RoutedPropertyChangedEventArgs<Color> e, bool isEndOrStart)
        {
            if (_updatingPicker)
                return;
            var colorItem = list.SelectedItem as ColorItem;
            if (colorItem != null)
            {
                Brush color = new SolidColorBrush(e.NewValue);

                // When there was no common colour, the first pick is forced to alpha 255 and
                // written back to the picker. For example, a pick with alpha 0 becomes fully
                // opaque.
                if (colorItem.SelectedColor == null)
                {
                    color = new SolidColorBrush(Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B));
                    colorPicker.SelectedColor = Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B);
                }

	            colorItem.SelectedColor = color;

                // Every selected item receives the same brush instance.
                foreach (var item in _lstUserText)
                {
                    switch (colorItem.BrushType)
                    {
                        case Enum_BrushType.FOREGROUND:
                            if (isEndOrStart)
                                item.End_Foreground = colorItem.SelectedColor;
                            else
                                item.Foreground = colorItem.SelectedColor;
                            break;
                        case Enum_BrushType.BACKGROUND:
                            if (isEndOrStart)
                                item.End_Background = colorItem.SelectedColor;
                            else
                                item.Background = colorItem.SelectedColor;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion

        private void ListBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorPickerUpdate();
        }

        private void ColorPickerUpdate()
        {
            var colorItem = list.SelectedItem as ColorItem;
            if (colorItem != null)
            {
                // With no common colour, the picker shows a fixed placeholder. The flag stops that
                // from being written back, so the items keep their differing colours.
                if (colorItem.SelectedColor == null)
                {
                    _updatingPicker = true;
                    colorPicker.SelectedColor = (Color) ColorConverter.ConvertFromString("#FFE2DD02");
                    _updatingPicker = false;
                    return;
                }

                // Reads the Color out of the brush stored by PickerPropChange, which is always a
                // SolidColorBrush.
                colorPicker.SelectedColor = ((SolidColorBrush) colorItem.SelectedColor).Color;
            }
        }

        private void tBox_ip_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ActionIP();
            }
        }

        /// <summary>
        /// Called from both Enter and LostFocus, so pressing Enter and then leaving the box applies
        /// the address twice. A valid address is parsed once and assigned to every item. Invalid
        /// text is replaced with the loopback address after the error popup.
        /// </summary>
        private void ActionIP()
        {
            if (IsValidInput())
            {
	            var parseIP = IPAddress.Parse(tBox_ip.Text.Trim());
                foreach (UserChan item in _lstUserText)
                {
                    item.IPAddr = parseIP;
                }
            }
            else
            {
                tBox_ip.Text = "127.0.0.1";
            }
        }

        private void tBox_ip_LostFocus(object sender, RoutedEventArgs e)
        {
            ActionIP();
        }

        /// <summary>
        /// The null checks on DataContext mean a repeated Loaded event neither rebinds nor
        /// subscribes the handler a second time.
        /// </summary>
        private void us_baseProperty_Loaded(object sender, RoutedEventArgs e)
        {
            if (list.DataContext == null)
                list.DataContext = _labelVM;

            ColorPickerUpdate();
            _isLoaded = true;
            // A count of 0 matches no case, so nothing is bound.
            switch (_lstUserText.Count)
            {
                case 1:
                    if (DataContext == null)
                        DataContext = _lstUserText[0]; //if only 1 is selected, bind only to selected user control
                    break;
                case var count when count > 1: // if more than 1, then bind to dummy list, comparing with other list
                    // Input type and channel index can't be edited for several items at once, so
                    // their panels are hidden.
                    pannel_inputType.Visibility = Visibility.Collapsed;
                    pannel_chanIndex.Visibility = Visibility.Collapsed;
                    if (DataContext == null)
                    {
                        DataContext = _propListViewToCompare;
                        // The static Equals also treats two null values as equal.
                        _isWidthVaried = _lstUserText.Any(a => !Equals(a.MWidth, _lstUserText[0].MWidth));
                        _isHeightVaried = _lstUserText.Any(a => !Equals(a.MHeight, _lstUserText[0].MHeight));

                        if (!_isWidthVaried) _propListViewToCompare.MWidth = _lstUserText[0].MWidth;
                        if (!_isHeightVaried) _propListViewToCompare.MHeight = _lstUserText[0].MHeight;
                        // Subscribing after seeding keeps the seeding writes from being pushed
                        // back to the items.
                        _propListViewToCompare.PropertyChanged += _propListViewToCompare_PropertyChanged;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only the three names raised for mouse width, height and corner are handled; any other
        /// property change is ignored. For example, setting the dummy's width to 120 sets MWidth to
        /// 120 on each selected item.
        /// </summary>
        private void _propListViewToCompare_PropertyChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "_MouseWidth":
                {
                    foreach (var item in _lstUserText)
                    {
                        item.MWidth = _propListViewToCompare.MWidth;
                    }

                    break;
                }
                case "_MouseHeight":
                {
                    foreach (var item in _lstUserText)
                    {
                        item.MHeight = _propListViewToCompare.MHeight;
                    }

                    break;
                }
                case "_MouseCorner":
                {
                    foreach (var item in _lstUserText)
                    {
                        item.MCorner = _propListViewToCompare.MCorner;
                    }

                    break;
                }
            }
        }
    }
}
