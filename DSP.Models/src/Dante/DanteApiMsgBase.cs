/*
 * Message classes for Dante device events, a per-device record of channel counts and names, and
 * the enums they use. Each event class inherits an integer Type from the base class and caps
 * DeviceName at 16 characters when it is set.
 */
using DSP.Protocol;
using System;
using System.Collections.Generic;
using System.Deployment.Internal;
using DSP.Common;

namespace DSP.Models.Dante {
	public class DanteApiMsgBase {
		public int Type { get; set; }
	}
	public class CallBackArgs : DanteApiMsgBase {
		public Device_update MsgType;
		public int ChannelIndex;
		private string _deviceName;
		private string _msgData;
		/// <summary>
		/// Keeps only the first 16 characters; assigning null throws, because Length is read before
		/// any check.
		/// </summary>
		public string DeviceName { get { return _deviceName; } set { _deviceName = value.Length > 16 ? value.Substring(0, 16) : value; } }
		public string MsgData {
			get { return _msgData; }
			set {
				// MsgType must be assigned before MsgData, since it is checked only at the moment
				// of assignment and stored text is not re-trimmed later.
				if (MsgType == Device_update.DEVICE_RXNAME || MsgType == Device_update.DEVICE_TXNAME) {
					// For name messages, a value over 16 characters keeps just 15: a 20-character
					// name stores 15, while an exactly 16-character name stays whole.
					_msgData = value.Length > 16 ? value.Substring(0, 15) : value;
				} else {
					_msgData = value;
				}
			}
		}

	}
	public class OnOffArgs : DanteApiMsgBase {
		public Device_update MsgType;
		string _deviceName;
		public string DeviceName { get { return _deviceName; } set { _deviceName = value.Length > 16 ? value.Substring(0, 16) : value; } }
	}
	public class DevUpdateArgs : DanteApiMsgBase {
		public Device_update MsgType;
		public int TxNum;
		public int RxNum;
		string _deviceName;
		public string DeviceName { get { return _deviceName; } set { _deviceName = value.Length > 16 ? value.Substring(0, 16) : value; } }
	}
	public class DevLockStatus : DanteApiMsgBase {
		public int LockState { get; set; }
		private string _deviceName;
		public string DeviceName { get { return _deviceName; } set { _deviceName = value.Length > 16 ? value.Substring(0, 16) : value; } }
	}
	public class DanteInfo {
		#region Main
		public System.Collections.Generic.List<string> RxChannelNames { get; set; } = new System.Collections.Generic.List<string>();
		public System.Collections.Generic.List<string> TxChannelNames { get; set; } = new System.Collections.Generic.List<string>();

		public string DeviceName { get; set; }
		public int RxChannelNum { get; set; }
		public int TxChannelNum { get; set; }
		public Device_update DeviceStatus { get; set; }

		public bool NotChannelByRX { get; set; } = true;
		public bool NotChannelByTX { get; set; } = true;
		#endregion
	}
	#region Enums
	public enum DanteRxChannelState {
		None,
		Warning,
		Success,
		Error
	}
	/// <summary>
	/// Values after DEVICE_RXSUB count up from 1, so DEVICE_UPDATE is 8; no member has the value 0.
	/// </summary>
	public enum Device_update {
		DEVICE_ERROR =-1,
		DEVICE_RXSUB = 1,
		DEVICE_RXNAME,
		DEVICE_TXNAME,
		DEVICE_RXSTA,
		DEVICE_ONLINE,
		DEVICE_OFFLINE,
		DEVICE_RENAME,
		DEVICE_UPDATE,
	}
	#endregion
}
