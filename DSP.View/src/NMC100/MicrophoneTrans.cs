/*
 * Turns each microphone setting change into a command for one device, either by calling
 * NMCApiHelper for Dante devices or by building a Digisyn packet with Aes67NetComm.DataPacket from
 * a group byte, a command byte and a small payload. Most setters first call IsSerialMode, which
 * reads ParamManager.IsSendToNMCDevice, and return without sending anything when it is false. The
 * connection, heartbeat, ping, rename, refresh, preset-name query and preset-reset calls skip that
 * check. Most Digisyn packets go to CommUDP's queue, while ping and the two renames are sent
 * straight to a given address with UDPHelper. Where a value is split into two bytes, it is written
 * high byte first and only its low 16 bits are kept. SendToCurrent supplies the instance pointer,
 * name and device type from NMCDevManager, so the caller only picks which method to run.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.Protocol.AES67;
using static DSP.Protocol.DataStructs_NMC;
using DSP.View.AES67;

namespace DSP.View.NMC100
{
    /// <summary>
    /// Routes each microphone setting either to the vendor API (Dante) or to a UDP packet
    /// (Digisyn), so every public method here has the same shape: a switch on dType with one branch
    /// per family. Any other DeviceCoreType value falls through both cases and sends nothing.
    /// </summary>
    public class MicrophoneTrans
    {
        /// <summary>
        /// Pushes a whole microphone setup to the device. The caller owns the memory behind
        /// tagSetUp, and the Digisyn branch only reads it. When the send flag is off, the pointer
        /// is never touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetConfig(IntPtr pInstance, string pDevName, IntPtr tagSetUp, DeviceCoreType dType)
        {
            // This gate is shared by almost every setter. With ParamManager.IsSendToNMCDevice
            // false, the call returns before the switch, so neither the vendor API nor the UDP
            // queue sees anything, and the caller gets no error.
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    // Dante receives the pointer itself, so the vendor API interprets the layout
                    // of the block instead of Marshal doing it here.
                    NMCApiHelper.SetConfig(pInstance, pDevName, tagSetUp);
                    break;
                case DeviceCoreType.Digisyn:
                    // Copies the unmanaged setup block into a managed tag_setup before it is
                    // serialised. tagSetUp must point at memory laid out as tag_setup; the Dante
                    // branch passes the raw pointer through instead.
                    tag_setup structTagSetUp = (tag_setup)Marshal.PtrToStructure(tagSetUp, typeof(tag_setup));
                    // MicParamToBytes yields a sequence. ToArray turns it into an array so that
                    // data.Length can be passed as the payload length on the next line.
                    byte[] data = Aes67NetComm.MicParamToBytes(structTagSetUp).ToArray();
                    // Digisyn packets are built as DataPacket(payload, length, group, command).
                    // Group 16 holds device and preset commands: 1 sets the whole config, 3
                    // renames a channel, 4 pings, 5 connects, 6 disconnects, 7 sends a heartbeat,
                    // 9 saves, 13 gets a config, 14 gets preset names, 15 sets preset names and 16
                    // resets presets. Queued packets go through CommUDP rather than straight to a
                    // socket.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, data.Length, (byte)16, (byte)1));
                    break;
            }
        }

        /// <summary>
        /// Asks the device to store its current settings under presetId. Like the other setters, it
        /// is skipped entirely when the send flag is off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveConfig(IntPtr pInstance, string pDevName, int presetId, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    // The Dante API gets the full int, so ids above 255 reach it intact, unlike in
                    // the Digisyn branch below.
                    NMCApiHelper.SaveConfig(pInstance, pDevName, presetId);
                    break;
                case DeviceCoreType.Digisyn:
                    // The preset id is cast to a single byte, so only the low 8 bits are sent; an
                    // id of 257 goes out as 1.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)presetId }, 1, (byte)16, (byte)9));
                    break;
            }
        }

        /// <summary>
        /// Opens a session with the device. There is no IsSerialMode check, so connecting still
        /// works while setting changes are not being sent to the device.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConnectDev(IntPtr pInstance, string pDevName, DeviceCoreType dType)
        {
            switch (dType)
            {
                case DeviceCoreType.Dante:
                    NMCApiHelper.ConnectDev(pInstance, pDevName);
                    break;
                case DeviceCoreType.Digisyn:
                    // The payload is a single 0x01 byte. Disconnect, heartbeat and ping use the
                    // same one-byte body and differ only in the command byte.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { 0x01 }, 1, (byte)16, (byte)5));
                    break;
            }
        }

        /// <summary>
        /// Closes the session with the device. Like ConnectDev, it runs whatever the send flag is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisconnectDev(IntPtr pInstance, string pDevName, DeviceCoreType dType)
        {
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.DisconnectDev(pInstance, pDevName);
                    break;
                case DeviceCoreType.Digisyn:
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { 0x01 }, 1, (byte)16, (byte)6));
                    break;
            }

            // The device is marked inactive once the disconnect has been passed on, for both
            // families and for any dType. The flag is set even though the UDP disconnect has only
            // been queued, not confirmed.
            NMCDevManager.CurrentDeviceIsActive = false;
        }

        /// <summary>
        /// Keeps the session alive. It is not gated by IsSerialMode, so heartbeats go on while
        /// setting changes are held back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BeatDev(IntPtr pInstance, string pDevName, DeviceCoreType dType)
        {
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.BeatDev(pInstance, pDevName);
                    break;
                case DeviceCoreType.Digisyn:
                    // Command 7 with the same one-byte body as connect. It goes through CommUDP's
                    // queue, and this method passes no address for it.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { 0x01 }, 1, (byte)16, (byte)7));
                    break;
            }
        }

        /// <summary>
        /// Checks that a device answers. Only the Digisyn branch uses tagIpaddr; the Dante call
        /// identifies the device by pDevName alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PingDev(IntPtr pInstance, string pDevName, IPAddress tagIpaddr, DeviceCoreType dType)
        {
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.PingDev(pInstance, pDevName);
                    break;
                case DeviceCoreType.Digisyn:
                    // A ping is sent straight to the device address on port 7999 rather than
                    // queued, so it works without a current queue target. No IsSendToDevice check
                    // applies here.
                    byte[] send = Aes67NetComm.DataPacket(new byte[] { 0x01 }, 1, (byte)16, (byte)4);
                    // send is passed by ref together with an explicit length and the fixed port,
                    // and the whole packet built on the line above is sent.
                    UDPHelper.UdpSend(tagIpaddr, ref send, send.Length, 7999);
                    break;
            }
        }

        /// <summary>
        /// Renames a device. It handles both families and has no IsSerialMode check, so renaming
        /// works even with the send flag off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDanteDevName(IntPtr pInstance, string pDevName, string pNewName, IPAddress tagIpaddr, DeviceCoreType dType)
        {
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetDanteDevName(pInstance, pDevName, pNewName);
                    break;
                case DeviceCoreType.Digisyn:
                    // Digisyn renaming is a plain text command wrapped in PopConst prefix and
                    // suffix strings, encoded as UTF-8 and sent to port 9995, not a DataPacket on
                    // 7999.
                    string tmp = PopConst.SetDevNamePre + pNewName + PopConst.SetDevNameSuff;
                    // The send length is the UTF-8 byte count, not the character count, so a name
                    // with non-ASCII characters gives a longer buffer than its length in
                    // characters.
                    byte[] send = Encoding.UTF8.GetBytes(tmp);
                    // Deletes the device from the search list before sending, so the entry is
                    // rebuilt when the device answers discovery under its new name and no entry is
                    // left under the old one.
                    MsgManager.NotifyAes67DeviceSearch(tagIpaddr, "", "", false, CommonOperate.Delete);
                    // Sent directly to tagIpaddr with no DataPacket framing and no queue, so the
                    // device receives the raw prefixed text.
                    UDPHelper.UdpSend(tagIpaddr, ref send, send.Length, 9995);
                    break;
            }
        }

        /// <summary>
        /// Renames the device's channel. Like the device rename, it ignores the send flag and needs
        /// tagIpaddr for the Digisyn branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDevChanName(IntPtr pInstance, string pDevName, string pNewName, IPAddress tagIpaddr, DeviceCoreType dType)
        {
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetDevChanName(pInstance, pDevName, pNewName);
                    break;
                case DeviceCoreType.Digisyn:
                    // The channel name is a fixed 16-byte field. The name is encoded as GB2312 (as
                    // Aes67NetComm reads it), cut off after 16 bytes, and padded with zero bytes
                    // when shorter. A double-byte character that falls on the boundary can be split.
                    byte[] destDev = new byte[16];
                    // A null pNewName makes GetBytes throw here, before anything is sent or
                    // removed from the search list.
                    byte[] srcDev = Encoding.GetEncoding("GB2312").GetBytes(pNewName);
                    // Copies at most 16 bytes. For example, "Podium Left Microphone" encodes to 22
                    // bytes and only "Podium Left Micr" is kept, while a 5-byte name fills bytes 0
                    // to 4 and leaves 11 zero bytes. Math.Min keeps the copy inside both arrays,
                    // so the length never makes ConstrainedCopy throw.
                    Array.ConstrainedCopy(srcDev, 0, destDev, 0, Math.Min(srcDev.Length, destDev.Length));

                    // The payload length is always 16, whatever the length of the name, so the
                    // device always reads the full fixed field.
                    byte[] send2 = Aes67NetComm.DataPacket(destDev, destDev.Length, (byte)16, (byte)3);
                    // Same search-list removal as the device rename, so the device reappears with
                    // its new channel name.
                    MsgManager.NotifyAes67DeviceSearch(tagIpaddr, "", "", false, CommonOperate.Delete);
                    // This packet is not queued. It goes straight to tagIpaddr on port 7999, so
                    // the address given by the caller decides where it lands.
                    UDPHelper.UdpSend(tagIpaddr, ref send2, send2.Length, 7999);
                    break;
            }
        }

        /// <summary>
        /// Sets the input gain. No range check or scaling happens here; the int is forwarded to
        /// Dante as it is and cut to 16 bits for Digisyn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGain(IntPtr pInstance, string pDevName, int Gain, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetGain(pInstance, pDevName, Gain);
                    break;
                case DeviceCoreType.Digisyn:
                    // Numeric values go out as two bytes, high byte first. Gain 300 (0x012C)
                    // becomes {0x01, 0x2C}. Only the low 16 bits survive, so a negative value is
                    // sent as its two's-complement low word: -1 becomes {0xFF, 0xFF}.
                    byte[] packLen = new byte[2];
                    // Arithmetic shift, then mask. Gain 1000 gives 1000 >> 8 = 3 and 1000 & 0xFF =
                    // 0xE8. Gain 70000 (0x11170) is sent as {0x11, 0x70}, which the device reads
                    // as 4464, because the bits above 16 are dropped.
                    packLen[0] = (byte)((Gain >> 8) & 0xFF);
                    packLen[1] = (byte)(Gain & 0xFF);
                    // Group 4 holds input-stage commands: 1 gain, 2 mute, 4 phantom power, 9 phase
                    // invert, 13 minimum gain and 14 maximum gain.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(packLen, packLen.Length, (byte)4, (byte)1));
                    break;
            }
        }

        /// <summary>
        /// Sets the upper gain limit with the same two-byte encoding as SetGain but with command
        /// 14. Nothing here compares it with the minimum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMaxGain(IntPtr pInstance, string pDevName, int Gain, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetMaxGain(pInstance, pDevName, Gain);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] packLen = new byte[2];
                    packLen[0] = (byte)((Gain >> 8) & 0xFF);
                    packLen[1] = (byte)(Gain & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(packLen, packLen.Length, (byte)4, (byte)14));
                    break;
            }
        }

        /// <summary>
        /// Sets the lower gain limit as two bytes, high byte first, with command 13. A minimum
        /// above the maximum is not rejected here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMinGain(IntPtr pInstance, string pDevName, int Gain, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetMinGain(pInstance, pDevName, Gain);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] packLen = new byte[2];
                    packLen[0] = (byte)((Gain >> 8) & 0xFF);
                    packLen[1] = (byte)(Gain & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(packLen, packLen.Length, (byte)4, (byte)13));
                    break;
            }
        }

        /// <summary>
        /// Turns phantom power on or off. Status is cast to one byte, so only its low 8 bits reach
        /// a Digisyn device, while Dante gets the whole int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPhantomPowerReq(IntPtr pInstance, string pDevName, int Status, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetPhantomPowerReq(pInstance, pDevName, Status);
                    break;
                case DeviceCoreType.Digisyn:
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Status }, 1, (byte)4, (byte)4));
                    break;
            }
        }

        /// <summary>
        /// Sets the ADC gain. It is the only method in this class that sends a group-1 packet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMicAdcGain(IntPtr pInstance, string pDevName, int Val, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetMicAdcGain(pInstance, pDevName, Val);
                    break;
                case DeviceCoreType.Digisyn:
                    // The ADC gain is a single byte in group 1 with command 0; values above 255
                    // are truncated to the low byte.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Val }, 1, (byte)1, (byte)0));
                    break;
            }
        }

        /// <summary>
        /// Phase inversion uses the same one-byte Status payload as mute and phantom power; only
        /// the command byte changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIfRevertPhaseReq(IntPtr pInstance, string pDevName, int Status, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetIfRevertPhaseReq(pInstance, pDevName, Status);
                    break;
                case DeviceCoreType.Digisyn:
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Status }, 1, (byte)4, (byte)9));
                    break;
            }
        }


        /// <summary>
        /// Mutes or unmutes the input. Status is passed on without validation and, for Digisyn, cut
        /// to its low byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMuteStatus(IntPtr pInstance, string pDevName, int Status, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetMuteStatus(pInstance, pDevName, Status);
                    break;
                case DeviceCoreType.Digisyn:
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Status }, 1, (byte)4, (byte)2));
                    break;
            }
        }

        /// <summary>
        /// Bypasses one of the two crossover filters, chosen by Filter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCrossoverIfBypass(IntPtr pInstance, string pDevName, int Filter, int Status, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCrossoverIfBypass(pInstance, pDevName, Filter, Status);
                    break;
                case DeviceCoreType.Digisyn:
                    // Filter 0 uses commands 17 to 21 and filter 1 uses commands 1 to 5 of group
                    // 5, in the same order: bypass, type, order, frequency, gain. Any other Filter
                    // value sends nothing on Digisyn, while the Dante branch still forwards it.
                    switch (Filter)
                    {
                        // Filter 0 maps to the upper command block starting at 17, and filter 1 to
                        // the lower block starting at 1. Swapping these cases would send each
                        // filter's settings to the other filter.
                        case 0:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Status }, 1, (byte)5, (byte)17));
                            break;
                        case 1:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Status }, 1, (byte)5, (byte)1));
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Sets a crossover filter's gain. The value is split into two bytes before Filter is
        /// examined, so the bytes are built even when Filter matches neither case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCrossoverGain(IntPtr pInstance, string pDevName, int Filter, int Gain, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCrossoverGain(pInstance, pDevName, Filter, Gain);
                    break;
                case DeviceCoreType.Digisyn:
                    // Two-byte big-endian encoding as in SetGain, chosen before the filter switch
                    // picks the command.
                    byte[] packLen = new byte[2];
                    packLen[0] = (byte)((Gain >> 8) & 0xFF);
                    packLen[1] = (byte)(Gain & 0xFF);

                    // Filter 0 takes command 21 and filter 1 takes command 5, the last slot of
                    // each block.
                    switch (Filter)
                    {
                        case 0:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(packLen, packLen.Length, (byte)5, (byte)21));
                            break;
                        case 1:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(packLen, packLen.Length, (byte)5, (byte)5));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets a crossover filter's frequency as a 16-bit value; 2000 (0x07D0) is sent as {0x07,
        /// 0xD0}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCrossoverFreq(IntPtr pInstance, string pDevName, int Filter, int Freq, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCrossoverFreq(pInstance, pDevName, Filter, Freq);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] packLen = new byte[2];
                    packLen[0] = (byte)((Freq >> 8) & 0xFF);
                    packLen[1] = (byte)(Freq & 0xFF);
                    // Command 20 for filter 0 and command 4 for filter 1. Any other Filter leaves
                    // the prepared bytes unsent.
                    switch (Filter)
                    {
                        case 0:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(packLen, packLen.Length, (byte)5, (byte)20));
                            break;
                        case 1:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(packLen, packLen.Length, (byte)5, (byte)4));
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Sets the crossover filter type as a single byte, with command 18 for filter 0 and
        /// command 2 for filter 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCrossoverType(IntPtr pInstance, string pDevName, int Filter, int Type, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCrossoverType(pInstance, pDevName, Filter, Type);
                    break;
                case DeviceCoreType.Digisyn:
                    switch (Filter)
                    {
                        case 0:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Type }, 1, (byte)5, (byte)18));
                            break;
                        case 1:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Type }, 1, (byte)5, (byte)2));
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Sets the crossover filter order as a single byte, with commands 19 and 3. Values above
        /// 255 wrap to their low byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCrossoverOrder(IntPtr pInstance, string pDevName, int Filter, int Order, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCrossoverOrder(pInstance, pDevName, Filter, Order);
                    break;
                case DeviceCoreType.Digisyn:
                    switch (Filter)
                    {
                        case 0:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Order }, 1, (byte)5, (byte)19));
                            break;
                        case 1:
                            CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Order }, 1, (byte)5, (byte)3));
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Bypasses the whole equaliser with one Status byte; this payload has no band index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEqAllIfBypass(IntPtr pInstance, string pDevName, int Status, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetEqAllIfBypass(pInstance, pDevName, Status);
                    break;
                case DeviceCoreType.Digisyn:
                    // Group 6 is the equaliser: 1 bypasses all bands, 2 bypasses one band, 3 sets
                    // frequency, 4 gain, 5 Q and 6 type. Per-band commands send the band index as
                    // the first byte.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Status }, 1, (byte)6, (byte)1));
                    break;
            }
        }

        /// <summary>
        /// Bypasses a single EQ band. Index and Status are each cast to one byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEqIfBypass(IntPtr pInstance, string pDevName, int Index, int Status, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetEqIfBypass(pInstance, pDevName, Index, Status);
                    break;
                case DeviceCoreType.Digisyn:
                    // The payload is {Index, Status}: band 3 with Status 1 gives {0x03, 0x01},
                    // length 2.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Index, (byte)Status }, 2, (byte)6, (byte)2));
                    break;
            }
        }

        /// <summary>
        /// Sets a band's filter type, sent as one index byte followed by one type byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEqType(IntPtr pInstance, string pDevName, int Index, int Type, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetEqType(pInstance, pDevName, Index, Type);
                    break;
                case DeviceCoreType.Digisyn:
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Index, (byte)Type }, 2, (byte)6, (byte)6));
                    break;
            }
        }

        /// <summary>
        /// Sets a band's frequency. EQ gain and Q use the same three-byte layout, as do most of the
        /// compressor and feedback-filter setters that take an index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEqFreq(IntPtr pInstance, string pDevName, int Index, int Freq, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetEqFreq(pInstance, pDevName, Index, Freq);
                    break;
                case DeviceCoreType.Digisyn:
                    // Layout is index, then value high byte, then low byte. Index 2 with frequency
                    // 1000 (0x03E8) gives {0x02, 0x03, 0xE8}.
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((Freq >> 8) & 0xFF);
                    data[2] = (byte)(Freq & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)6, (byte)3));
                    break;
            }
        }

        /// <summary>
        /// Sets a band's gain. For a negative gain the sign ends up in the high byte: band 1 with
        /// gain -30 (0xFFFFFFE2) gives {0x01, 0xFF, 0xE2}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEqGain(IntPtr pInstance, string pDevName, int Index, int Gain, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetEqGain(pInstance, pDevName, Index, Gain);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((Gain >> 8) & 0xFF);
                    data[2] = (byte)(Gain & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)6, (byte)4));
                    break;
            }
        }

        /// <summary>
        /// Sets a band's Q, using the same index, high byte, low byte layout as SetEqFreq, with
        /// command 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEqQ(IntPtr pInstance, string pDevName, int Index, int Q, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetEqQ(pInstance, pDevName, Index, Q);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((Q >> 8) & 0xFF);
                    data[2] = (byte)(Q & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)6, (byte)5));
                    break;
            }
        }

        /// <summary>
        /// Bypasses the compressor as a whole with one Status byte and no index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCompressorIfBypass(IntPtr pInstance, string pDevName, int Status, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCompressorIfBypass(pInstance, pDevName, Status);
                    break;
                case DeviceCoreType.Digisyn:
                    // Group 7 is the compressor: 1 bypass, 2 split frequency, 3 knee, 4 threshold,
                    // 5 ratio, 6 attack, 7 release and 8 gain. Per-band commands lead with the
                    // index byte.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Status }, 1, (byte)7, (byte)1));
                    break;
            }
        }

        /// <summary>
        /// Sets the compressor split frequency. It takes no index, so the payload is just the two
        /// value bytes, high byte first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCompressorSplitFreq(IntPtr pInstance, string pDevName, int Freq, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCompressorSplitFreq(pInstance, pDevName, Freq);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[2];
                    data[0] = (byte)((Freq >> 8) & 0xFF);
                    data[1] = (byte)(Freq & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 2, (byte)7, (byte)2));
                    break;
            }
        }

        /// <summary>
        /// Sets one compressor band's gain. Dante receives Index and the value unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCompressorGain(IntPtr pInstance, string pDevName, int Index, int Freq, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCompressorGain(pInstance, pDevName, Index, Freq);
                    break;
                case DeviceCoreType.Digisyn:
                    // In this method the value parameter is named Freq but is the band gain,
                    // encoded as two big-endian bytes after the index.
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((Freq >> 8) & 0xFF);
                    data[2] = (byte)(Freq & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)7, (byte)8));
                    break;
            }
        }

        /// <summary>
        /// Sets one compressor band's knee.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCompressorKnee(IntPtr pInstance, string pDevName, int Index, int Freq, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCompressorKnee(pInstance, pDevName, Index, Freq);
                    break;
                case DeviceCoreType.Digisyn:
                    // Knee uses a single value byte, unlike the other compressor parameters, so
                    // only the low 8 bits of the value are sent.
                    byte[] data = new byte[2];
                    data[0] = (byte)Index;
                    // With a value of 300, the byte sent is 0x2C (44), because 300 & 0xFF drops
                    // the 0x100.
                    data[1] = (byte)((Freq) & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 2, (byte)7, (byte)3));
                    break;
            }
        }

        /// <summary>
        /// Sets one compressor band's threshold. A negative threshold reaches the device as a
        /// 16-bit two's-complement word; -20 becomes {Index, 0xFF, 0xEC}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCompressorThreshold(IntPtr pInstance, string pDevName, int Index, int Threshold, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCompressorThreshold(pInstance, pDevName, Index, Threshold);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((Threshold >> 8) & 0xFF);
                    data[2] = (byte)(Threshold & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)7, (byte)4));
                    break;
            }
        }

        /// <summary>
        /// Sets one compressor band's ratio as the index followed by two value bytes, with command
        /// 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCompressorRatio(IntPtr pInstance, string pDevName, int Index, int Ratio, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCompressorRatio(pInstance, pDevName, Index, Ratio);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((Ratio >> 8) & 0xFF);
                    data[2] = (byte)(Ratio & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)7, (byte)5));
                    break;
            }
        }

        /// <summary>
        /// Sets one band's attack time. A value of 500 (0x01F4) gives {Index, 0x01, 0xF4}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCompressorAttack(IntPtr pInstance, string pDevName, int Index, int AttackTime, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCompressorAttack(pInstance, pDevName, Index, AttackTime);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((AttackTime >> 8) & 0xFF);
                    data[2] = (byte)(AttackTime & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)7, (byte)6));
                    break;
            }
        }

        /// <summary>
        /// Sets one band's release time in the same three-byte layout, with command 7.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCompressorRelease(IntPtr pInstance, string pDevName, int Index, int ReleaseTime, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCompressorRelease(pInstance, pDevName, Index, ReleaseTime);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((ReleaseTime >> 8) & 0xFF);
                    data[2] = (byte)(ReleaseTime & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)7, (byte)7));
                    break;
            }
        }

        /// <summary>
        /// Bypasses feedback suppression with one Status byte and no index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFeedbackIfBypass(IntPtr pInstance, string pDevName, int Status, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetFeedbackIfBypass(pInstance, pDevName, Status);
                    break;
                case DeviceCoreType.Digisyn:
                    // Group 8 is feedback suppression: 1 bypass, 2 filter frequency, 3 filter
                    // gain, 4 Q, 5 filter mode, 6 step, 7 clear, 8 panic, 9 depth and 10
                    // threshold.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)Status }, 1, (byte)8, (byte)1));
                    break;
            }
        }

        /// <summary>
        /// Sets the frequency of one feedback filter: the index first, then the value's high byte
        /// and low byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFeedbackFilterFreq(IntPtr pInstance, string pDevName, int Index, int Freq, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetFeedbackFilterFreq(pInstance, pDevName, Index, Freq);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((Freq >> 8) & 0xFF);
                    data[2] = (byte)(Freq & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)8, (byte)2));
                    break;
            }
        }

        /// <summary>
        /// Sets the gain of one feedback filter, with the same layout as SetFeedbackFilterFreq and
        /// command 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFeedbackFilterGain(IntPtr pInstance, string pDevName, int Index, int Gain, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetFeedbackFilterGain(pInstance, pDevName, Index, Gain);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[3];
                    data[0] = (byte)Index;
                    data[1] = (byte)((Gain >> 8) & 0xFF);
                    data[2] = (byte)(Gain & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 3, (byte)8, (byte)3));
                    break;
            }
        }

        /// <summary>
        /// Sets the mode of one feedback filter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFeedbackFilterMode(IntPtr pInstance, string pDevName, int Index, int Mode, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetFeedbackFilterMode(pInstance, pDevName, Index, Mode);
                    break;
                case DeviceCoreType.Digisyn:
                    // The mode is one byte after the filter index, not a 16-bit value.
                    byte[] data = new byte[2];
                    data[0] = (byte)Index;
                    data[1] = (byte)Mode;
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 2, (byte)8, (byte)5));
                    break;
            }
        }

        /// <summary>
        /// Sends the panic value as two bytes, high byte first, with no index byte in front.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFeedbackPanic(IntPtr pInstance, string pDevName, int Val, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetFeedbackPanic(pInstance, pDevName, Val);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[2];
                    data[0] = (byte)((Val >> 8) & 0xFF);
                    data[1] = (byte)(Val & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 2, (byte)8, (byte)8));
                    break;
            }
        }

        /// <summary>
        /// Sets the suppressor depth as a two-byte value with no index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFeedbackFilterDepth(IntPtr pInstance, string pDevName, int Depth, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetFeedbackFilterDepth(pInstance, pDevName, Depth);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[2];
                    data[0] = (byte)((Depth >> 8) & 0xFF);
                    data[1] = (byte)(Depth & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 2, (byte)8, (byte)9));
                    break;
            }
        }

        /// <summary>
        /// Sets the feedback threshold. Unlike SetCompressorThreshold, it sends no index, so the
        /// payload is two bytes instead of three.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFeedbackThreshold(IntPtr pInstance, string pDevName, int Threshold, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetFeedbackThreshold(pInstance, pDevName, Threshold);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[2];
                    data[0] = (byte)((Threshold >> 8) & 0xFF);
                    data[1] = (byte)(Threshold & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 2, (byte)8, (byte)10));
                    break;
            }
        }

        /// <summary>
        /// Sets the feedback Q as a plain two-byte value, unlike SetEqQ, which sends a band index
        /// first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFeedbackQ(IntPtr pInstance, string pDevName, int Val, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetFeedbackQ(pInstance, pDevName, Val);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[2];
                    data[0] = (byte)((Val >> 8) & 0xFF);
                    data[1] = (byte)(Val & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 2, (byte)8, (byte)4));
                    break;
            }
        }

        /// <summary>
        /// Sets the feedback step as a two-byte value, with command 6.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFeedbackStep(IntPtr pInstance, string pDevName, int Val, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetFeedbackStep(pInstance, pDevName, Val);
                    break;
                case DeviceCoreType.Digisyn:
                    byte[] data = new byte[2];
                    data[0] = (byte)((Val >> 8) & 0xFF);
                    data[1] = (byte)(Val & 0xFF);
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(data, 2, (byte)8, (byte)6));
                    break;
            }
        }

        /// <summary>
        /// Clears the feedback suppression settings. It takes no value, so Dante gets only the
        /// instance and the device name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearFeedbackArgs(IntPtr pInstance, string pDevName, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.ClearFeedbackArgs(pInstance, pDevName);
                    break;
                case DeviceCoreType.Digisyn:
                    // The clear command carries one zero byte as payload because the packet still
                    // needs a body; the preset-name request and the preset reset do the same.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[1], 1, (byte)8, (byte)7));
                    break;
            }
        }

        /// <summary>
        /// Picks which network card the Dante API uses by passing networkCardName through; no
        /// device name is part of this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCmmInterfaces(IntPtr pInstance, string networkCardName, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.SetCmmInterfaces(pInstance, networkCardName);
                    break;
                // Digisyn has no interface selection to make, so this case does nothing.
                case DeviceCoreType.Digisyn:
                    break;
            }
        }

        /// <summary>
        /// 让厂商库重新上报 Dante 设备列表；Digisyn 设备自己组播上线信息，无需请求。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshDanteDevices(IntPtr pInstance, DeviceCoreType dType)
        {
            // Only the Dante case exists, so a Digisyn dType falls through with no effect. There
            // is also no send-flag check.
            switch (dType)
            {
                case DeviceCoreType.Dante:
                    NMCApiHelper.RefreshDanteDevices(pInstance);
                    break;
            }
        }

        /// <summary>
        /// 只下发一个模块（model 为模块类别）的参数；Digisyn 为第 16 组第 17 条命令，首字节为模块类别。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPresetModel(IntPtr pInstance, string pDevName, object modelParam, ConfigEnum model, DeviceCoreType dType)
        {
            // The send-flag check comes before serialisation, so modelParam is not converted at
            // all when sending is off.
            if (!IsSerialMode())
                return;
            // Serialised once and shared by both branches. Dante gets these bytes with their
            // length, and the module category as a separate int.
            byte[] data = DataPack.ToBytes(modelParam);
            switch (dType)
            {
                case DeviceCoreType.Dante:
                    NMCApiHelper.SetPresetModel(pInstance, pDevName, (int)model, data, data.Length);
                    break;
                case DeviceCoreType.Digisyn:
                    // The category is cast to one byte and put in front. A category of 2 with data
                    // {0x10, 0x20} becomes {0x02, 0x10, 0x20}, three bytes.
                    byte[] send = new byte[] { (byte)model }.Concat(data).ToArray();
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(send, send.Length, (byte)16, (byte)17));
                    break;
            }
        }

        /// <summary>
        /// Requests the configuration stored under presetId. The method returns nothing; it only
        /// forwards or queues the request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetConfig(IntPtr pInstance, string pDevName, int presetId, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.GetConfig(pInstance, pDevName, presetId);
                    break;
                case DeviceCoreType.Digisyn:
                    // presetId is cut to one byte, as in SaveConfig.
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[] { (byte)presetId }, 1, (byte)16, (byte)13));
                    break;
            }
        }

        /// <summary>
        /// Requests the preset names. There is no send-flag check, so names can be read while
        /// setting changes are held back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetPresetName(IntPtr pInstance, string pDevName, DeviceCoreType dType)
        {
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.GetPresetName(pInstance, pDevName);
                    break;
                case DeviceCoreType.Digisyn:
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[1], 1, (byte)16, (byte)14));
                    break;
            }
        }

        /// <summary>
        /// Writes preset names from a raw byte buffer whose layout the caller decides; this method
        /// does not inspect its contents.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPresetName(IntPtr pInstance, string pDevName, byte[] presetNames, DeviceCoreType dType)
        {
            if (!IsSerialMode())
                return;
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    // The Dante API takes a string, so the preset-name bytes are decoded as Big5
                    // here. Digisyn receives the bytes unchanged.
                    string presetNameStr = Encoding.GetEncoding("big5").GetString(presetNames);
                    NMCApiHelper.SetPresetName(pInstance, pDevName, presetNameStr);
                    break;
                case DeviceCoreType.Digisyn:
                    // Sends a copy of the caller's buffer with its full length, so the caller
                    // decides the size and layout of the name table. A null presetNames throws on
                    // this line.
                    byte[] destDev = new byte[presetNames.Length];
                    // DataPacket is given the new array, never presetNames itself.
                    Array.Copy(presetNames, 0, destDev, 0, presetNames.Length);
                    byte[] sendBuff = Aes67NetComm.DataPacket(destDev, destDev.Length, (byte)16, (byte)15);
                    CommUDP.SetPackToQueue(sendBuff);
                    break;
            }
        }

        /// <summary>
        /// Resets the presets. Like GetPresetName, it runs whatever the send flag is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Preset_reset(IntPtr pInstance, string pDevName, DeviceCoreType dType)
        {
            switch (dType)
            {

                case DeviceCoreType.Dante:
                    NMCApiHelper.Preset_reset(pInstance, pDevName);
                    break;
                case DeviceCoreType.Digisyn:
                    CommUDP.SetPackToQueue(Aes67NetComm.DataPacket(new byte[1], 1, (byte)16, (byte)16));
                    break;
            }
        }

        /// <summary>
        /// 对当前连接的设备调用 send（参数为接口实例、设备名和设备类型）；没有连接设备时不调用
        /// </summary>
        public static void SendToCurrent(Action<IntPtr, string, DeviceCoreType> send)
        {
            // Any method taking (IntPtr, string, DeviceCoreType) can be passed as is, for example
            // SendToCurrent(MicrophoneTrans.BeatDev). Methods that need more arguments need a
            // lambda such as (p, n, t) => SetGain(p, n, 10, t).
            if (NMCDevManager.CurrentDevice != null)
            {
                // The pointer, name and device type are read from NMCDevManager when the call is
                // made, so the target is whichever device is current at that moment.
                send(NMCDevManager.CurrentIntPtr, NMCDevManager.CurrentDevice.Name, NMCDevManager.CurrentDevice.DeviceCoreType);
            }
        }

        /// <summary>
        /// Reads the flag on every call, so a change to ParamManager.IsSendToNMCDevice takes effect
        /// on the next setter call with nothing to reset here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsSerialMode()
        {
            return ParamManager.IsSendToNMCDevice;
        }
    }
}
