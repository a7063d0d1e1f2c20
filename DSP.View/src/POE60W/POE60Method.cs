/*
 * Packs the model's EQ band, high-pass and low-pass values into the device's settings structs and
 * sends them to the current POE device by name. Each method copies the values into a poeEq_attr or
 * tapspass and converts it to bytes with DataPack.ToBytes. It then passes the bytes to
 * POEApiHelper with the channel index, and the band too for EQ. Callers must make sure
 * POEDevManager.CurrentDevice is not null.
 */
using DSP.Models;
using DSP.ViewModels;
using DSP.Protocol;
using static DSP.Protocol.DataStructs;
using DSP.Common;

namespace DSP.View.POE60W
{
    public class POE60Method
    {
        public static void SendPOE60EQ(POEEQSection eq)
        {
            poeEq_attr paramAttr = new poeEq_attr();
            // The model's Bypass flag is sent inverted: true becomes 0 and false becomes 1, as for
            // HighBypass and LowBypass below.
            paramAttr.bypass = (short)(eq.Bypass ? 0 : 1);
            paramAttr.freq = eq.N_Freq.Value;
            paramAttr.gain = (short)eq.N_Gain.Value;
            paramAttr.q = (short)eq.N_Q.Value;
            POEApiHelper.send_setting_eq_band_request(POEDevManager.CurrentDevice.Name, eq.ChnnIndex, eq.Band, DataPack.ToBytes(paramAttr));
        }

        public static void SendPOE60Hpf(XOver xOver)
        {
            tapspass paramAttr = new tapspass();
            paramAttr.bypass = (short)(xOver.HighBypass ? 0 : 1);
            paramAttr.freq = xOver.N_HighFreq.Value;
            paramAttr.gain = xOver.N_HighGain.Value;
            POEApiHelper.send_setting_hpf_request(POEDevManager.CurrentDevice.Name, xOver.ChnnIndex, DataPack.ToBytes(paramAttr));
        }

        public static void SendPOE60Lpf(XOver xOver)
        {
            tapspass paramAttr = new tapspass();
            paramAttr.bypass = (short)(xOver.LowBypass ? 0 : 1);
            paramAttr.freq = xOver.N_LowFreq.Value;
            paramAttr.gain = xOver.N_LowGain.Value;
            POEApiHelper.send_setting_lpf_request(POEDevManager.CurrentDevice.Name, xOver.ChnnIndex, DataPack.ToBytes(paramAttr));
        }
    }
}
