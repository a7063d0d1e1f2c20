/*
 * Shows and edits the properties of one or more user buttons held in a shared list, and writes
 * each edit straight back onto those buttons. With one button the dialog binds to it directly.
 * With several it binds to a scratch button that shows only the values all buttons share, and
 * copies each later change on that scratch button to every button. Colours are picked per brush
 * slot (background, foreground, border) and pushed into the buttons. The IP address and the
 * command list are edited here, and the command list is also trimmed by a delete message from
 * elsewhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Text;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ColorPicker;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.User.Models;
using DSP.ViewModels;
using FontFamily = System.Windows.Media.FontFamily;
using JALRENOR.View.Dialogs.User;

namespace DSP.View.Dialogs.User
{
	/// <summary>
	///     us_buttonProperty.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class us_buttonProperty : us_baseProperty
	{
		/// <summary>
		/// Buttons being edited; the list constructor, AddColorInit and the command handlers read
		/// _list[0], so the list must not be empty.
		/// </summary>
		private List<UserButton> _list = null;
		/// <summary>
		/// Source for the colour-slot list, bound as its DataContext when the control loads.
		/// </summary>
		private LabelPropertyViewModel _listviewmodel = new LabelPropertyViewModel();
		/// <summary>
		/// Scratch button bound only when more than one button is selected.
		/// </summary>
		private UserButton _userbutton = new UserButton();
		/// <summary>
		/// Set while list_SelectionChanged moves the picker to the selected slot, so OnColorChanged
		/// ignores that change instead of writing it back to the buttons.
		/// </summary>
		private bool _updatingPicker = false;

		public us_buttonProperty()
		{
			InitializeComponent();

		}

		public us_buttonProperty(List<UserButton> listus)
		{
			InitializeComponent();
			_list = listus;
			SubscribeToEvents();
			AddColorInit();
			AddFont();
		}

		private void SubscribeToEvents()
		{
			CommonMsgManager.DeleteButtonPropertyCmd += CommonMsgManager_DeleteButtonPropertyCmd;
		}

		/// <summary>
		/// Command list edits apply only to the first button, because the command tab is hidden
		/// when several are selected.
		/// </summary>
		private void CommonMsgManager_DeleteButtonPropertyCmd(object sender, NetEventArgs e)
		{
			var customCmd = e.obj as CustomCmd;
			if (customCmd != null && _list.Count > 0)
			{
				_list[0].ListCmd.Remove(customCmd);
			}
		}

		//Background 속성 ColorInitialize
		private void AddColorInit()
		{
			// Preset combo items: keys 0 to 15 shown as "1" to "16".
			var dic = new Dictionary<int, string>();
			for (var i = 0; i < 16; i++)
			{
				dic.Add(i, (i + 1).ToString());
			}
			cbox_preset.ItemsSource = dic;

			// Each slot starts from the first button's current brush.
			var pro = new ColorItem();
			pro.Title = TryFindResource(@"ColorProperty0").ToString();
			pro.SelectedColor = _list[0].MBorderBrush;
			pro.BrushType = Enum_BrushType.BORDERBRUSH;

			var pro1 = new ColorItem();
			pro1.Title = TryFindResource(@"ColorProperty1").ToString();
			pro1.SelectedColor = _list[0].Foreground;
			pro1.BrushType = Enum_BrushType.FOREGROUND;

			var pro2 = new ColorItem();
			pro2.Title = TryFindResource(@"ColorProperty2").ToString();
			pro2.SelectedColor = _list[0].Background;
			pro2.BrushType = Enum_BrushType.BACKGROUND;

			// Background is added first, so SelectedIndex 0 opens the dialog on the background
			// slot.
			_listviewmodel.ColorList.Add(pro2);
			_listviewmodel.ColorList.Add(pro1);
			_listviewmodel.ColorList.Add(pro);

			list.SelectedIndex = 0;
		}

		private void tBox_ip_LostFocus(object sender, RoutedEventArgs e)
		{
			OnIpchanged();
		}

		/// <summary>
		/// A valid address is applied to every selected button; an invalid one shows an error and
		/// the box is reset to the loopback address.
		/// </summary>
		private void OnIpchanged()
		{
			if (OnCheckIP())
			{
				var ip = IPAddress.Parse(tBox_ip.Text.Trim());
				foreach (UserButton t in _list) t.IPAddr = ip;
			}
			else
			{
				tBox_ip.Text = @"127.0.0.1";
			}
		}

		private bool OnCheckIP()
		{
			if (!Lib.IsValidIP(tBox_ip.Text.Trim()))
			{
				var popupWindow = new PopupWindow();
				var str = TryFindResource(@"popup_msg1").ToString();
				popupWindow.ShowMessage(str, EnumButtonStyle.OK, EnumMessageType.ERROR);
				tBox_ip.Focus();
				tBox_ip.SelectAll();
				return false;
			}
			return true;
		}

		private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
		{
			OnColorChanged(e);
		}

		private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var colorItem = list.SelectedItem as ColorItem;
			if (colorItem != null)
			{
				// A slot with no brush shows as transparent; other slots are assumed to hold a
				// SolidColorBrush.
				_updatingPicker = true;
				if (colorItem.SelectedColor == null)
				{
					colorPicker.SelectedColor = Colors.Transparent;
				}
				else
				{
					colorPicker.SelectedColor =
						((System.Windows.Media.SolidColorBrush)colorItem.SelectedColor).Color;
				}
				_updatingPicker = false;
			}
		}

		/// <summary>
		/// Lists installed font names as WPF FontFamily keys, with the name as the display text.
		/// </summary>
		private void AddFont()
		{
			var dic = new Dictionary<FontFamily, string>();
			var fonts = new InstalledFontCollection();
			var list = fonts.Families;
			foreach (var f in list)
			{
				var f1 = f.Name;
				dic.Add(new FontFamily(f1), f1);
			}
			cbox_font.ItemsSource = dic;
		}

		private void rbtn_preset_Checked(object sender, RoutedEventArgs e)
		{
		}

		private void rbtn_custom_Checked(object sender, RoutedEventArgs e)
		{
		}

		private void btn_add_Click(object sender, RoutedEventArgs e)
		{
			// At most 10 commands: with 10 already present an error popup is shown and nothing is
			// added.
			if (_list[0].ListCmd != null && _list[0].ListCmd.Count >= 10)
			{
				var pw = new PopupWindow();
				pw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				var str = TryFindResource("exceedCommand").ToString();
				pw.ShowMessage(str, EnumButtonStyle.OK, EnumMessageType.ERROR);
				return;
			}
			var cc = new CustomCmd();
			// The command collection is created on first use.
			if(_list[0].ListCmd == null)
			{
				_list[0].ListCmd = new System.Collections.ObjectModel.ObservableCollection<CustomCmd>();
			}
			_list[0].ListCmd.Add(cc);
		}

		private void colorPicker_LastSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
		{
			OnColorChanged(e, true);
		}

		/// <summary>
		/// isDirection is true for the picker's last-selected colour, which goes to the End_
		/// brushes; otherwise the main brushes are set.
		/// </summary>
		private void OnColorChanged(RoutedPropertyChangedEventArgs<Color> e, bool isDirection = false)
		{
			if (_updatingPicker) return;
			var colorItem = list.SelectedItem as ColorItem;
			if (colorItem != null)
			{
				Brush brush = new System.Windows.Media.SolidColorBrush(e.NewValue);
				// When the slot had no brush, the picked colour is forced opaque, so a pick with
				// alpha 0 becomes alpha 255 and the picker is moved to match.
				if (colorItem.SelectedColor == null)
				{
					brush = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B));
					colorPicker.SelectedColor = Color.FromArgb(255, e.NewValue.R, e.NewValue.G, e.NewValue.B);
				}
				colorItem.SelectedColor = brush;
				// The same brush instance is assigned to every selected button.
				foreach (var userButton in _list)
				{
					switch (colorItem.BrushType)
					{
						case Enum_BrushType.BACKGROUND:
							if (isDirection)
								userButton.End_Background = colorItem.SelectedColor;
							else
								userButton.Background = colorItem.SelectedColor;
							break;

						case Enum_BrushType.FOREGROUND:
							if (isDirection)
								userButton.End_Foreground = colorItem.SelectedColor;
							else
								userButton.Foreground = colorItem.SelectedColor;
							break;

						case Enum_BrushType.BORDERBRUSH:
							if (isDirection)
								userButton.End_BorderBrush = colorItem.SelectedColor;
							else
								userButton.MBorderBrush = colorItem.SelectedColor;
							break;
					}
				}
			}
		}

		private void us_baseProperty_Loaded(object sender, RoutedEventArgs e)
		{
			if (list.DataContext == null)
				list.DataContext = _listviewmodel;
			// A single button is edited in place; with several, panels that make no sense for a
			// group are hidden and the scratch button is bound.
			if (_list.Count == 1)
			{
				if (DataContext == null)
				{
					DataContext = _list[0];
				}
			}
			else if (_list.Count > 1)
			{
				tabitem_cmd.Visibility = Visibility.Collapsed;
				pannel_title.Visibility = Visibility.Hidden;
				pannel_fontFamaliy.Visibility = Visibility.Hidden;
				if (DataContext == null)
				{
					DataContext = _userbutton;
					// Each flag is true when some button differs from the first, so a value is
					// copied onto the scratch button only when all buttons agree; otherwise it
					// keeps its default.
					bool isWidthEqual = _list.Any(a => !Equals(a.MWidth, _list[0].MWidth));
					bool isHieghtEqual = _list.Any(a => !Equals(a.MHeight, _list[0].MHeight));
					bool isCornerEqual = _list.Any(a => !Equals(a.MCorner, _list[0].MCorner));
					bool isFontSizeEqual = _list.Any(a => !Equals(a.FontSize, _list[0].FontSize));
					bool isBorderSizeEqual = _list.Any(a => !Equals(a.MBorderSize, _list[0].MBorderSize));
					bool isBoldEqual = _list.Any(a => a.IsBold != _list[0].IsBold);
					bool isItalicEqual = _list.Any(a => a.IsItalic != _list[0].IsItalic);

					if (!isWidthEqual)
					{
						_userbutton.MWidth = _list[0].MWidth;
					}
					if (!isHieghtEqual)
					{
						_userbutton.MHeight = _list[0].MHeight;
					}
					if (!isCornerEqual)
					{
						_userbutton.MCorner = _list[0].MCorner;
					}
					if (!isFontSizeEqual)
					{
						_userbutton.FontSize = _list[0].FontSize;
					}
					if (!isBorderSizeEqual)
					{
						_userbutton.MBorderSize = _list[0].MBorderSize;
					}
					if (!isBoldEqual)
					{
						_userbutton.IsBold = _list[0].IsBold;
					}
					if (!isItalicEqual)
					{
						_userbutton.IsItalic = _list[0].IsItalic;
					}

					// Subscribed only after the initial copy, so seeding the scratch button does
					// not push values back to the buttons.
					_userbutton.PropertyChanged += _userbutton_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// Copies the changed scratch property to every selected button; property names not listed
		/// here are ignored.
		/// </summary>
		private void _userbutton_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case @"MWidth":
					foreach (var userButton in _list)
					{
						userButton.MWidth = _userbutton.MWidth;
					}
					break;

				case @"MHeight":
					foreach (var userButton in _list)
					{
						userButton.MHeight = _userbutton.MHeight;
					}
					break;

				case @"MCorner":
					foreach (var userButton in _list)
					{
						userButton.MCorner = _userbutton.MCorner;
					}
					break;

				case @"MBorderSize":
					foreach (var userButton in _list)
					{
						userButton.MBorderSize = _userbutton.MBorderSize;
					}
					break;

				case @"IsBold":
					foreach (var userButton in _list)
					{
						userButton.IsBold = _userbutton.IsBold;
					}
					break;

				case @"IsItalic":
					foreach (var userButton in _list)
					{
						userButton.IsItalic = _userbutton.IsItalic;
					}
					break;

				case @"FontSize":
					foreach (var userButton in _list)
					{
						userButton.FontSize = _userbutton.FontSize;
					}
					break;
			}
		}
	}
}
