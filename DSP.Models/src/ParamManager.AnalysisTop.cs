/*
 * Hands a device's parameter block to the analysis routine for its device type, with change
 * tracking and sending to the device switched off while it runs. Afterward change tracking is
 * switched back on. Sending is switched back on only if the current demo address still maps to a
 * device whose address matches ip.
 */
using NAudio;
using DSP.Common;
using SimpleMvvmToolkit;
using System;
using System.Net;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using System.Security.Cryptography;
using static DSP.Protocol.DataStructs;
using static DSP.Protocol.DataStructs_44DA;
using static DSP.Protocol.DataStructs_4aec;
using static DSP.Protocol.DataStructs_64D;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;
using SharpOnvifClient.Media;

namespace DSP.Models
{
    public partial class ParamManager
	{
		public void AnalysisTop(IPAddress ip, object tagParams, EnumDeviceType deviceType)
		{
			try
			{
                #region Analysis
                // Both flags are cleared before the analysis and restored in finally, so they are
                // reset even when a cast or routine throws.
                this.IsSendToDevice = false;
				this.IsChangeBySelf = false;
				switch (deviceType)
				{
					case EnumDeviceType.VERTEX_200:
					case EnumDeviceType.WIN:
                    case EnumDeviceType.VERTEX_200_V2:
                        // A tagParams of the wrong type throws InvalidCastException, which the
                        // empty catch swallows. Results go to this._demoip, not ip.
                        this.AnalysisVertex_normal((DSP.Protocol.DataStructs.tag_setup)tagParams, this._demoip, deviceType);
                        break;
					case EnumDeviceType.VERTEX_4AEC:
						this.AnalysisVertex_normal_4aec((DSP.Protocol.DataStructs_4aec.tag_setup)tagParams, this._demoip, deviceType);
						break;
					case EnumDeviceType.VERTEX_44DA:
						this.AnalysisVertex_44da((DSP.Protocol.DataStructs_44DA.tag_setup)tagParams, this._demoip, deviceType);
						break;
					case EnumDeviceType.VERTEX_110_64D:
						this.AnalysisVertex_64d((DSP.Protocol.DataStructs_64D.tag_setup)tagParams, this._demoip, deviceType);
						break;

				}
            #endregion

            }
			catch (Exception)
			{
			}
			finally
			{
				this.IsChangeBySelf = true;
				// If any check here fails, IsSendToDevice stays false.
				if (DevManager.Demos.ContainsKey(this._demoip) && DevManager.Demos[this._demoip] != null && DevManager.Demos[this._demoip].Device != null &&
                    DevManager.Demos[this._demoip].Device.IPAddr.Equals(ip))
				{
                    this.IsSendToDevice = true;
				}
			}
		}

    }
}
