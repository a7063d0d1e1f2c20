/*
 * Holds the state of one Bluetooth panel for data binding: it starts from a device search result,
 * and protocol structures received later fill in its MAC address, configuration, LED levels and
 * connection state. Every property setter stores its value and raises PropertyChanged with the
 * property's own name, even when the value has not changed. The constructor runs first, and the
 * Set methods can then be called in any order, each overwriting only its own properties.
 */
using System;
using System.ComponentModel;
using System.Text;
using DSP.Common;
using DSP.Protocol;
using DSP.Config;
using System.Net;
namespace DSP.Models.BlueToothPannel
{
	public class BlueToothPannel : INotifyPropertyChanged
	{
		private string mName;
		private string version;
		private string mMacAddress;
		private string pinCode;
		private bool mPinCodeActive;
		private bool mLedActive;
		private bool mAutoConnectActive;
		private bool mHideSsidActive;
		private bool mPairKeyActive;
		private bool mPromptActive;
		private bool mIsLeftGreenOn = false;
		private bool mIsLeftRedOn = false;
		private bool mIsRightGreenOn = false;
		private bool mIsRightRedOn = false;
		private bool mIsBtConnected = false;
		private string _ipAddress;
		private string _devType;
		private string mSSID;
		private string mFrimwareVersion;
		public string Name
		{
			get
			{
				return this.mName;
			}
			set
			{
				this.mName = value;
				this.NotifyPropertyChanged("Name");
			}
		}
		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
				this.NotifyPropertyChanged("Version");
			}
		}
		public string MacAddress
		{
			get
			{
				return this.mMacAddress;
			}
			set
			{
				this.mMacAddress = value;
				this.NotifyPropertyChanged("MacAddress");
			}
		}
		public string PinCode
		{
			get
			{
				return this.pinCode;
			}
			set
			{
				this.pinCode = value;
				this.NotifyPropertyChanged("PinCode");
			}
		}
		public bool PinCodeActive
		{
			get
			{
				return this.mPinCodeActive;
			}
			set
			{
				this.mPinCodeActive = value;
				this.NotifyPropertyChanged("PinCodeActive");
			}
		}
		public bool LedActive
		{
			get
			{
				return this.mLedActive;
			}
			set
			{
				this.mLedActive = value;
				this.NotifyPropertyChanged("LedActive");
			}
		}
		public bool AutoConnectActive
		{
			get
			{
				return this.mAutoConnectActive;
			}
			set
			{
				this.mAutoConnectActive = value;
				this.NotifyPropertyChanged("AutoConnectActive");
			}
		}
		public bool HideSsidActive
		{
			get
			{
				return this.mHideSsidActive;
			}
			set
			{
				this.mHideSsidActive = value;
				this.NotifyPropertyChanged("HideSsidActive");
			}
		}
		public bool PairKeyActive
		{
			get
			{
				return this.mPairKeyActive;
			}
			set
			{
				this.mPairKeyActive = value;
				this.NotifyPropertyChanged("PairKeyActive");
			}
		}
		public bool PromptActive
		{
			get
			{
				return this.mPromptActive;
			}
			set
			{
				this.mPromptActive = value;
				this.NotifyPropertyChanged("PromptActive");
			}
		}
		public string IPAddress
		{
			get
			{
				return this._ipAddress;
			}
			set
			{
				this._ipAddress = value;
				this.NotifyPropertyChanged("IPAddress");
			}
		}

		public string DevType
		{
			get
			{
				return this._devType;
			}
			set
			{
				this._devType = value;
				this.NotifyPropertyChanged("DevType");
			}
		}
		public string SSID
		{
			get
			{
				return this.mSSID;
			}
			set
			{
				this.mSSID = value;
				this.NotifyPropertyChanged("SSID");
			}
		}
		public string FrimwareVersion
		{
			get
			{
				return this.mFrimwareVersion;
			}
			set
			{
				this.mFrimwareVersion = value;
				this.NotifyPropertyChanged("FrimwareVersion");
			}
		}
		public bool IsLeftGreenOn
		{
			get
			{
				return this.mIsLeftGreenOn;
			}
			set
			{
				this.mIsLeftGreenOn = value;
				this.NotifyPropertyChanged("IsLeftGreenOn");
			}
		}
		public bool IsLeftRedOn
		{
			get
			{
				return this.mIsLeftRedOn;
			}
			set
			{
				this.mIsLeftRedOn = value;
				this.NotifyPropertyChanged("IsLeftRedOn");
			}
		}
		public bool IsRightGreenOn
		{
			get
			{
				return this.mIsRightGreenOn;
			}
			set
			{
				this.mIsRightGreenOn = value;
				this.NotifyPropertyChanged("IsRightGreenOn");
			}
		}
		public bool IsRightRedOn
		{
			get
			{
				return this.mIsRightRedOn;
			}
			set
			{
				this.mIsRightRedOn = value;
				this.NotifyPropertyChanged("IsRightRedOn");
			}
		}
		public bool IsBtConnected
		{
			get
			{
				return this.mIsBtConnected;
			}
			set
			{
				this.mIsBtConnected = value;
				this.NotifyPropertyChanged("IsBtConnected");
			}
		}

		/// <summary>
		/// A failure at any step is swallowed, so the object can be left partly set up. For
		/// example, if the IP conversion throws, Name is already assigned but IPAddress and DevType
		/// stay null.
		/// </summary>
		public BlueToothPannel(tag_btSearchDev searchDev)
		{
			try
			{
				this.Name = searchDev.DevName;
				System.Net.IPAddress address = new System.Net.IPAddress(searchDev.Ip);
				this.IPAddress = address.ToString();
				// A Type of 0 takes the model name from ConfigHelper.BTModel, or an empty string
				// when that is null. Any other Type value becomes "Unknown".
				if (searchDev.Type == 0)
				{
					if (ConfigHelper.BTModel != null)
					{
						this.DevType = ConfigHelper.BTModel;
					}
					else
					{
						this.DevType = "";
					}
				}
				else
				{
					this.DevType = "Unknown";
				}
			}
			catch (Exception)
			{
			}
        }

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Any setter calls this, and it is public, so code outside the class can also raise a
		/// notification for any name. The null check keeps a model with no subscribers from
		/// throwing.
		/// </summary>
		public void NotifyPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// The argument must be a tag_danteParam, or the cast throws InvalidCastException. Only the
		/// MAC bytes are read from it.
		/// </summary>
		public void SetDanteInfo(object devInfo)
		{
			tag_danteParam danteParam = (tag_danteParam)devInfo;
			string text = "";
			byte[] mac = danteParam.mac;
			// Each byte is written as two uppercase hex digits followed by a colon, and the last
			// colon is then trimmed. For bytes 0x00, 0x1A, 0x2B this gives "00:1A:2B:" and then
			// "00:1A:2B". An empty array gives "".
			for (int i = 0; i < mac.Length; i++)
			{
				byte b = mac[i];
				text = text + b.ToString("X2") + ":";
			}
			text = text.TrimEnd(new char[]
			{
				':'
			});
			this.MacAddress = text;
		}
		public void SetBlueToothConfig(tag_btMsg_config config)
		{
			// config.val is unpacked by DataPack.ToStruct into a tag_btInfo before any field is
			// read.
			object obj = DataPack.ToStruct(config.val, typeof(DSP.Protocol.tag_btInfo));
			tag_btInfo btInfo = (tag_btInfo)obj;
			// Each byte array is decoded as UTF-8 in full, so any padding bytes in the array stay
			// in the resulting string. The name field goes into SSID, not Name.
			string ssid = Encoding.UTF8.GetString(btInfo.name);
			string pin = Encoding.UTF8.GetString(btInfo.pinCode);
			string softVersion = Encoding.UTF8.GetString(btInfo.softVersion);
			this.SSID = ssid;
			this.PinCode = pin;
			this.Version = softVersion;
			// Each flag byte becomes true when it is non-zero, so 1 and 255 both count as on.
			this.PinCodeActive = (btInfo.pinCodeActive != 0);
			this.LedActive = (btInfo.BtIsOpenLED != 0);
			this.AutoConnectActive = (btInfo.BtIsOpenAutoConnect != 0);
			this.HideSsidActive = (btInfo.BtIsOpenHideName != 0);
			this.PairKeyActive = (btInfo.BtIsOpenPairKey != 0);
			this.PromptActive = (btInfo.BtIsOpenPromptTone != 0);
		}
		/// <summary>
		/// Each of the four LED indicators is set on when its byte is non-zero. Every one raises
		/// its own change notification, even if its state is the same as before.
		/// </summary>
		public void SetBtLevelStatus(tag_btLevel levelStatus)
		{
			this.IsLeftGreenOn = (levelStatus.leftGreenLed != 0);
			this.IsLeftRedOn = (levelStatus.leftRedLed != 0);
			this.IsRightGreenOn = (levelStatus.rightGreenLed != 0);
			this.IsRightRedOn = (levelStatus.rightRedLed != 0);
		}
		public void SetBtConnectStatus(bool isConnected)
		{
			this.IsBtConnected = isConnected;
		}

	}
}
