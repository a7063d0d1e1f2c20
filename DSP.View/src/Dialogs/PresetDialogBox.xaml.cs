/*
 * Handles two preset actions in one dialog: with presetJudge set it only asks to confirm deleting
 * the named preset, and otherwise it renames it. A rename edits a cloned device, sends the whole
 * device info, then waits for the device's DeviceInfoSetted event. Only a Complete result puts the
 * edited copy into the device list and announces the new scene names. The handler is attached in
 * the constructor and removed on close.
 */
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using System;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DSP.Theme.Controls.Dialogs;
namespace DSP.View.Dialogs;

/// <summary>
/// PresetDialogBox.xaml 的交互逻辑
/// </summary>
public partial class PresetDialogBox : ChildWindow
{
	private IPAddress devIp;

	private Device devMirror;

	private bool presetJudge;

	private string precName;

	public PresetDialogBox(IPAddress devIp, string presetName, bool presetJudge)
	{
		InitializeComponent();
		this.devIp = devIp;
		// Edits go to this clone, and the entry in DevManager.Demos is replaced only after a
		// Complete reply.
		devMirror = DevManager.Demos[devIp].Device.Clone();
		precName = presetName;
		InitNotifyMessage();
		this.presetJudge = presetJudge;
		if (this.presetJudge)
		{
			panelcnd.Visibility = Visibility.Collapsed;
			presetLabel.Visibility = Visibility.Visible;
			presetLabel.Content = Application.Current.TryFindResource("MixerPresetNameDelete").ToString() + presetName + Application.Current.TryFindResource("MixerMesageBox").ToString();
			return;
		}
		panelcnd.Visibility = Visibility.Visible;
		presetLabel.Visibility = Visibility.Collapsed;
		Title = Application.Current.TryFindResource("MixerPresetEdit").ToString() + Application.Current.TryFindResource("MixerMesageBox").ToString();
		txtPresetName.Text = presetName;
	}

	private void InitNotifyMessage()
	{
		HelperCollection.DicMsgManager[devIp].DeviceInfoSetted -= SetDeviceInfoSuccess;
		// Removing the handler first keeps it from being attached twice.
		HelperCollection.DicMsgManager[devIp].DeviceInfoSetted += SetDeviceInfoSuccess;
	}

	private void btn_ok_Click(object sender, RoutedEventArgs e)
	{
		if (!presetJudge)
		{
			if (!NameInputCheckStandard())
			{
				base.DialogResult = false;
				return;
			}
			// Every entry that matches the old name is renamed, not just the first one.
			for (int i = 0; i < devMirror.ListPresetName.Count; i++)
			{
				if (devMirror.ListPresetName[i] == precName)
				{
					byte[] bytes = Encoding.UTF8.GetBytes(txtPresetName.Text.Trim());
					// Clearing first zeroes any bytes left by a longer old name; the new UTF-8
					// bytes then fill the buffer from index 0.
					Array.Clear(devMirror.DevInfo.senceInfo[i].name, 0, devMirror.DevInfo.senceInfo[i].name.Length);
					Array.ConstrainedCopy(bytes, 0, devMirror.DevInfo.senceInfo[i].name, 0, bytes.Length);
					devMirror.ListPresetName[i] = txtPresetName.Text.Trim();
				}
			}
			devInfo devInfoCommand = devMirror.DevInfo;
			// No dialog result is set here; it is set in SetDeviceInfoSuccess when the device
			// answers.
			CmdManager.SetDeviceInfo(devIp, devMirror.IPAddr, DataPack.ToBytes(devInfoCommand), string.Empty);
		}
		else
		{
			// Delete mode only confirms, and no deletion is done in this class.
			base.DialogResult = true;
		}
	}

	private void btn_cancel_Click(object sender, RoutedEventArgs e)
	{
		base.DialogResult = false;
	}

	private bool NameInputCheckStandard()
	{
		bool result = true;
		int byteCount = Encoding.UTF8.GetByteCount(txtPresetName.Text.Trim());
		// The limit counts UTF-8 bytes, not characters: five three-byte Chinese characters (15
		// bytes) pass and six (18) fail, and an all-space name trims to 0 bytes and fails.
		if (byteCount > 16 || byteCount == 0)
		{
			PopupWindow popupWindow = new PopupWindow();
			popupWindow.Owner = this;
			string text = base.TryFindResource("LanStr_PresetNameTooLong").ToString();
			result = false;
			popupWindow.ShowMessage(text, EnumButtonStyle.OK, EnumMessageType.ERROR);
		}
		return result;
	}

	private void SetDeviceInfoSuccess(object sender, NetEventArgs e)
	{
		PopupWindow popupWindow = new PopupWindow();
		popupWindow.Owner = this;
		// Any result other than Complete reports failure and leaves the live device unchanged.
		switch (e.result)
		{
		default:
		{
			string text = base.TryFindResource("LanStr_NameSetFailed").ToString();
			popupWindow.ShowMessage(text, EnumButtonStyle.OK, EnumMessageType.ERROR);
			base.DialogResult = false;
			break;
		}
		case strCode.Complete:
		{
			byte[] array = new byte[4];
			// Requires e.obj to be a byte array of at least 4 bytes, or the copy throws.
			Array.ConstrainedCopy((byte[])e.obj, 0, array, 0, 4);
			DevManager.Demos[devIp].Device = devMirror.Clone();
			DevManager.Demos[devIp].Device.IsOnline = Visibility.Visible;
			HelperCollection.DicMsgManager[devIp].NotifySenceNameChanged();
			base.DialogResult = true;
			break;
		}
		}
	}

	protected override void OnClosed(EventArgs e)
	{
		// Detaching here keeps the message manager from calling this dialog after it closes.
		HelperCollection.DicMsgManager[devIp].DeviceInfoSetted -= SetDeviceInfoSuccess;
		base.OnClosed(e);
	}
}
