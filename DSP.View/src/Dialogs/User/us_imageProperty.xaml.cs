/*
 * Binds the image property editor to a UserImage and, when a PNG is chosen, loads its bytes into
 * that model and shows the resulting brush on the linked us_image element's grid. Any failure
 * while picking or reading the file is reported through CommonMsgManager rather than thrown.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DSP.Theme.Controls;
using DSP.Theme.Controls.Dialogs;
using DSP.Common;
using DSP.Protocol;
using DSP.User.Models;
using DSP.View.UserElement;
using Brushes = System.Windows.Media.Brushes;
using Stretch = System.Windows.Media.Stretch;
using Path = System.IO.Path;
using JALRENOR.View.Dialogs.User;

namespace DSP.View.Dialogs.User
{
	/// <summary>
	///     us_imageProperty.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class us_imageProperty : us_baseProperty
	{
		private UserImage _userimage;

		private us_image _usimage;

		public us_imageProperty()
		{
			InitializeComponent();
		}

		public us_imageProperty(UserImage userimage, us_image usImage)
		{
			InitializeComponent();
			_usimage = usImage;
			// BackgroundMode is set before the model becomes the DataContext, so bindings see the
			// new value.
			userimage.BackgroundMode = 1;
			_userimage = userimage;
			DataContext = _userimage;
		}

		private void btn_browser_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var dlg = new System.Windows.Forms.OpenFileDialog();
				dlg.Filter = @"Image Files |*.png";
				dlg.Multiselect = false;
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					tbox_path.Text = dlg.FileName;
					_userimage.ImageURL = dlg.FileName;
					// The whole file is read into memory and kept as ImageData alongside its path.
					using (var fs = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read))
					{
						var b = new byte[fs.Length];
						fs.Read(b, 0, b.Length);

						_userimage.ImageData = b;
						_userimage.DefaultImageVisible = Visibility.Collapsed;
						// The element's grid is updated directly with the model's brush after the
						// default image is hidden.
						_usimage.grid_img.Background = _userimage.MImageBrush;
					}
				}
			}
			catch (Exception ex)
			{
				var args = new MessageEventArgs();
				args.msg = ex.Message;
				args.buttonStyle = EnumButtonStyle.OK;
				args.messageType = EnumMessageType.ERROR;
				CommonMsgManager.MsgNotify(args);
			}
		}
	}
}
