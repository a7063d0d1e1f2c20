using DSP.Common;
using DSP.Config;
using DSP.Models;
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
namespace DSP.View.Dialogs;

/// <summary>
/// AboutUs.xaml 的交互逻辑
/// </summary>
public partial class AboutUs
{
	private IPAddress devIp;

	/// <summary>
	/// Passes null, so aboutLogic skips the model name and label_model keeps its XAML content.
	/// </summary>
	public AboutUs() : this(null)
	{
	}

	public AboutUs(IPAddress devIP)
	{
		InitializeComponent();
		devIp = devIP;
		// Must follow InitializeComponent, because it writes to the named controls, and the devIp
		// assignment, because it reads that field.
		aboutLogic();
	}
	public virtual Version CurrentVersion
	{
		get
		{
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
			// ProductVersion must be two to four dot-separated numbers for the Version
			// constructor; any other text makes it throw, and aboutLogic reads this on every
			// opening.
			return new Version(versionInfo.ProductVersion);
		}
	}
	private void aboutLogic()
	{
		if (ConfigHelper.PackageInfoData == null)
		{
			return;
		}
		// Only CN and EN are handled; for any other language the contact panels keep their XAML
		// content.
		switch (ConfigHelper.PackageInfoData.defaultLanguage)
		{
		case Enum_Language.CN:
			if (string.IsNullOrEmpty(ConfigHelper.PackageInfoData.companyInfo.hotline_cn))
			{
				wpanel_hotline.Visibility = Visibility.Collapsed;
			}
			else
			{
				label_hotline.Content = ConfigHelper.PackageInfoData.companyInfo.hotline_cn;
			}
			if (string.IsNullOrEmpty(ConfigHelper.PackageInfoData.companyInfo.tel_cn))
			{
				wpanel_tel.Visibility = Visibility.Collapsed;
			}
			else
			{
				label_tel.Content = ConfigHelper.PackageInfoData.companyInfo.tel_cn;
			}
			if (string.IsNullOrEmpty(ConfigHelper.PackageInfoData.companyInfo.website_cn))
			{
				wpanel_website.Visibility = Visibility.Collapsed;
			}
			else
			{
				label_website.Content = ConfigHelper.PackageInfoData.companyInfo.website_cn;
			}
			break;
		case Enum_Language.EN:
			if (string.IsNullOrEmpty(ConfigHelper.PackageInfoData.companyInfo.hotlien_en))
			{
				wpanel_hotline.Visibility = Visibility.Collapsed;
			}
			else
			{
				label_hotline.Content = ConfigHelper.PackageInfoData.companyInfo.hotlien_en;
			}
			if (string.IsNullOrEmpty(ConfigHelper.PackageInfoData.companyInfo.tel_en))
			{
				wpanel_tel.Visibility = Visibility.Collapsed;
			}
			else
			{
				label_tel.Content = ConfigHelper.PackageInfoData.companyInfo.tel_en;
			}
			if (string.IsNullOrEmpty(ConfigHelper.PackageInfoData.companyInfo.website_en))
			{
				wpanel_website.Visibility = Visibility.Collapsed;
			}
			else
			{
				label_website.Content = ConfigHelper.PackageInfoData.companyInfo.website_en;
			}
			break;
		}
		label_version.Content = ConfigHelper.PackageInfoData.version;
		label_copyright.Content = ConfigHelper.PackageInfoData.companyInfo.copyright;
		versionPa.Content = CurrentVersion.ToString();
		// The model name needs a matrix device; the microphone program's About has none.
		if (devIp != null)
		{
		string text = DSPParamConfigCollection.DicDSPParamConfig[devIp]
			.LOCALINPUTNUM.ToString();
		// Counts below 10 get a leading zero so the model shows two digits: 8 inputs and 16
		// outputs give "08" and "16".
		if (DSPParamConfigCollection.DicDSPParamConfig[devIp].LOCALINPUTNUM < 10)
		{
			text = "0" + text;
		}
		string text2 = DSPParamConfigCollection.DicDSPParamConfig[devIp]
			.LOCALOUTPUTNUM.ToString();
		if (DSPParamConfigCollection.DicDSPParamConfig[devIp].LOCALOUTPUTNUM < 10)
		{
			text2 = "0" + text2;
		}
		string text3 = string.Empty;
		EnumDeviceType deviceType = DevManager.Demos[devIp].DeviceType;
		// Device types not listed here leave text3 empty, so the model label is blanked.
		switch (deviceType)
		{
		case EnumDeviceType.DanteMixer:
		case EnumDeviceType.StreamingProcessorDante:
		case EnumDeviceType.AudioMatrix:
		case EnumDeviceType.AudioMatrixDante:
		case EnumDeviceType.ConferenceController:
			// Every "In" and "Out" in the template becomes the padded counts; a device with Dante
			// inputs gets "+ Dante", otherwise the word is removed.
			text3 = ConfigHelper.PackageInfoData.companyInfo.productModel.Replace("In", text).Replace("Out", text2);
			if (DSPParamConfigCollection.DicDSPParamConfig[devIp]
				.DANTEINPUTNUM > 0)
			{
				text3 = text3.Replace("Dante", "+ Dante");
			}
			else
			{
				text3 = text3.Replace("Dante", "");
			}
			break;
		// Single-input types always get 1 for "In", no output count and "+ Dante", whatever their
		// Dante count.
		case EnumDeviceType.SPK:
			text3 = ConfigHelper.PackageInfoData.companyInfo.productModel.Replace("In", "1");
			text3 = text3.Replace("Out", string.Empty);
			text3 = text3.Replace("Dante", "+ Dante");
			break;
		case EnumDeviceType.VoiceLiftController:
			text3 = ConfigHelper.PackageInfoData.companyInfo.productModel.Replace("In", "1");
			text3 = text3.Replace("Out", string.Empty);
			text3 = text3.Replace("Dante", "+ Dante");
			break;
		}
		// Applied for every device type, after the other substitutions.
		text3 = text3.Replace("AEC", "");
		label_model.Content = text3;
		}
		byte[] data = Convert.FromBase64String(ConfigHelper.PackageInfoData.aboutLogo.imageData);
		if (data != null)
		{
			ImageBrush val = new ImageBrush(Lib.ByteArrayToBitmapImage(data));
			val.Stretch = Stretch.Uniform;
			grid_aboutLogo.Background = val;
			// A non-positive width is replaced with 130 in the shared configuration itself, so
			// later openings read 130 as well.
			if (ConfigHelper.PackageInfoData.aboutLogo.width <= 0)
			{
				ConfigHelper.PackageInfoData.aboutLogo.width = 130;
			}
			grid_aboutLogo.Width = ConfigHelper.PackageInfoData.aboutLogo.width;
		}
	}
	private void Hyperlink_RequestNavigate(object sender, global::System.Windows.Navigation.RequestNavigateEventArgs e)
	{
		try
		{
			// UseShellExecute lets the shell choose the handler for the link; if starting fails,
			// the exception is dropped and the event stays unhandled.
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
			e.Handled = true;
		}
		catch (Exception)
		{
		}
	}
}
