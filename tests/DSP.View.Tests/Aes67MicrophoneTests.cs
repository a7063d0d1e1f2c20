/*
 * Runs MicrophoneTrans requests with DeviceCoreType.Digisyn against a device object created per
 * test and checks the outcome through MsgManager notices or the device's own log of received
 * frames. Each test gives its device a distinct 127.0.0.x address and name, and disposes it at the
 * end of a using block. Mic.Answer is given the event's add and remove handlers, a filter on the
 * event arguments and the action that provokes the notice, and it returns the matching arguments.
 * Requests that only queue need Mic.SendQueued(device) to reach the device, and settings are read
 * back by reconnecting through Parameters.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DSP.Common;
using DSP.Models;
using DSP.Protocol;
using DSP.Protocol.AES67;
using DSP.View.NMC100;
using Xunit;
using static DSP.Protocol.DataStructs;
using tag_setup = DSP.Protocol.DataStructs_NMC.tag_setup;

namespace DSP.View.Tests
{
    /// <summary>
    /// DSP.Main's jobs on AES67 (Digisyn) microphones: MicrophoneTrans.X(..., DeviceCoreType.Digisyn)
    /// -> CommUDP's queue or UDPHelper.UdpSend -> the device stand-in (stubs/Aes67Device) on
    /// 127.0.0.x:7999/9995, whose answers come to CommUDP on the card and go through
    /// Aes67NetComm.DataUnPacket to MsgManager's notices.
    /// </summary>
    public class Aes67MicrophoneTests
    {
        /// <summary>
        /// Passed as the last argument of every MicrophoneTrans call in this class, and to
        /// Mic.SetConfig, so each request takes the Digisyn path.
        /// </summary>
        private const DeviceCoreType Digisyn = DeviceCoreType.Digisyn;

        /// <summary>
        /// The parameters the device reports (NMCDeviceSetted) when a queued request is sent to it.
        /// </summary>
        private static NetEventArgs Parameters(Aes67Device.Device device, Action request)
        {
            // The filter keeps only notices whose IP is this device's address, so reports about
            // other devices are ignored.
            return Mic.Answer<NetEventArgs>(h => MsgManager.NMCDeviceSetted += h, h => MsgManager.NMCDeviceSetted -= h, e => device.Address.Equals(e.IP), () =>
            {
                // The request may only queue; SendQueued then sends it, and both run inside the
                // action that Answer is given.
                request();
                Mic.SendQueued(device);
            });
        }

        /// <summary>
        /// True once the device has logged a frame whose first three bytes are 0xF4, the group and
        /// the command. It checks requests that are verified here by no notice, such as ping (16,
        /// 4) and disconnect (16, 6).
        /// </summary>
        private static bool Got(Aes67Device.Device device, byte group, byte command)
        {
            // The scan holds the lock on Received itself, so code that locks the same list cannot
            // change it mid-scan.
            lock (device.Received)
            {
                return device.Received.Any(r => r[0] == 0xF4 && r[1] == group && r[2] == command);
            }
        }

        [Fact]
        public void An_announcing_device_is_listed_with_its_version_and_phantom_state()
        {
            // Each test has its own address and name, so its entry in Announced and in the device
            // lists is its own.
            using (var device = Mic.Aes67("127.0.0.21", "AES-FOUND"))
            {
                AESDeviceListEventArgs found = Mic.Detect(device);

                // Announced is keyed by the address as a string.
                Assert.Equal("AES-FOUND", Mic.Announced["127.0.0.21"].name);
                Assert.Equal("V1.0.3", found.Version);
                Assert.True(found.SwitchStatus);
            }
        }

        [Fact]
        public void Listening_goes_on_after_an_announcement_whose_address_cannot_be_read()
        {
            using (var device = Mic.Aes67("127.0.0.37", "AES-AFTER"))
            {
                // An announcement whose ip field holds a name instead of an address, sent from the
                // card to port 9996.
                byte[] announcement = Encoding.UTF8.GetBytes("{\"ops\":\"RecvDevicesAllInfo\",\"name\":\"AES-AFTER\",\"ip\":\"AES-AFTER\"}");
                UDPHelper.UdpSend(Mic.Card, ref announcement, announcement.Length, 9996);

                // Detecting the real device after the unreadable announcement shows that the
                // listener still receives.
                Assert.Equal("V1.0.3", Mic.Detect(device).Version);
            }
        }

        [Fact]
        public void Ping_goes_to_the_device_address()
        {
            using (var device = Mic.Aes67("127.0.0.22", "AES-PING"))
            {
                MicrophoneTrans.PingDev(Mic.Instance, device.Name, device.Address, Digisyn);

                // Until polls the condition; here the only check is that a 16/4 frame appears in
                // the device's log.
                Mic.Until(() => Got(device, 16, 4));
            }
        }

        [Fact]
        public void Rename_lists_the_device_again_under_its_new_name_and_alias()
        {
            using (var device = Mic.Aes67("127.0.0.23", "AES-OLD"))
            {
                // The wait ends on a Delete notice for this address, which the rename produces for
                // the old list entry.
                Mic.Answer<AESDeviceListEventArgs>(h => MsgManager.Aes67DeviceSearch += h, h => MsgManager.Aes67DeviceSearch -= h,
                    e => device.Address.Equals(e.Ipaddress) && e.CommonOperate == CommonOperate.Delete, () =>
                    {
                        // The alias is set first, while device.Name still holds the old name that
                        // both calls address.
                        MicrophoneTrans.SetDevChanName(Mic.Instance, device.Name, "讲台A", device.Address, Digisyn);
                        MicrophoneTrans.SetDanteDevName(Mic.Instance, device.Name, "AES-NEW", device.Address, Digisyn);
                    });

                // After the delete the device is announced again; Until waits for Announced to
                // show the new name at the same address.
                Mic.Until(() => Mic.Announced.TryGetValue("127.0.0.23", out var info) && info.name == "AES-NEW");
                Assert.Equal("讲台A", Mic.Detect(device).Alias);
            }
        }

        [Fact]
        public void The_list_switch_sets_phantom_power()
        {
            using (var device = Mic.Aes67("127.0.0.24", "AES-PHANTOM"))
            {
                // Phantom notices carry the address in tag2 rather than IP, so this filter differs
                // from the one in Parameters.
                NetEventArgs power = Mic.Answer<NetEventArgs>(h => MsgManager.NMCPowerSetted += h, h => MsgManager.NMCPowerSetted -= h, e => device.Address.Equals(e.tag2), () =>
                {
                    MicrophoneTrans.SetPhantomPowerReq(Mic.Instance, device.Name, 1, Digisyn);
                    Mic.SendQueued(device);
                });

                // The notice's payload is a byte array whose first byte echoes the requested value
                // 1.
                Assert.Equal(1, ((byte[])power.obj)[0]);
                // After sending 1 the list shows SwitchStatus false, while a new device announces
                // true.
                Assert.False(Mic.Detect(device).SwitchStatus);
            }
        }

        [Fact]
        public void A_connected_device_reports_its_parameters_and_is_let_go_on_disconnect()
        {
            using (var device = Mic.Aes67("127.0.0.25", "AES-CONNECT"))
            {
                NetEventArgs got = Parameters(device, () => MicrophoneTrans.ConnectDev(Mic.Instance, device.Name, Digisyn));

                // tag carries the core type and obj the whole parameter block.
                Assert.Equal(Digisyn, got.tag);
                Assert.IsType<tag_setup>(got.obj);

                // Disconnect is also queued and needs SendQueued to reach the device.
                MicrophoneTrans.DisconnectDev(Mic.Instance, device.Name, Digisyn);
                Mic.SendQueued(device);
                // The current-device flag is already false right after the send, with no wait.
                Assert.False(NMCDevManager.CurrentDeviceIsActive);
                // The device log still has to show the 16/6 frame, which may come later, hence
                // Until.
                Mic.Until(() => Got(device, 16, 6));
            }
        }

        [Fact]
        public void An_EQ_band_edit_is_held_by_the_device()
        {
            using (var device = Mic.Aes67("127.0.0.26", "AES-EQ"))
            {
                // What PoEPEQ.SendEqChange sends for band 3.
                MicrophoneTrans.SetEqIfBypass(Mic.Instance, device.Name, 3, 1, Digisyn);
                // Frequency, gain and Q go out as the raw numbers given, and the asserts expect
                // them back unchanged, e.g. a gain of -450 and a Q of 141.
                MicrophoneTrans.SetEqFreq(Mic.Instance, device.Name, 3, 2500, Digisyn);
                MicrophoneTrans.SetEqGain(Mic.Instance, device.Name, 3, -450, Digisyn);
                MicrophoneTrans.SetEqQ(Mic.Instance, device.Name, 3, 141, Digisyn);

                // The four EQ writes are followed by no SendQueued of their own; reconnecting
                // through Parameters reports the whole setup, and the band's four fields are
                // checked there.
                poeEq_attr band = ((tag_setup)Parameters(device, () => MicrophoneTrans.ConnectDev(Mic.Instance, device.Name, Digisyn)).obj).eq.eqAttr[3];
                Assert.Equal(1, band.bypass);
                Assert.Equal(2500, band.freq);
                Assert.Equal(-450, band.gain);
                Assert.Equal(141, band.q);
            }
        }

        [Fact]
        public void A_saved_parameter_file_opens_and_is_pushed_to_the_device()
        {
            // One field is set in each of four sections, so each section's bytes are checked after
            // the file and device round trip.
            tag_setup setup = new tag_setup(0);
            setup.input.inputAttr[0].gain = -1250;
            setup.xOver.highpass.freq = 120;
            setup.comp.splitFreq = 2000;
            setup.feedback.fltGroup[7].fc = 3150;
            // The temporary file is deleted in the finally block, even when the push throws.
            string file = Path.GetTempFileName();
            using (var device = Mic.Aes67("127.0.0.27", "AES-FILE"))
            {
                try
                {
                    // File > Save (MainViewModels.saveTagFile) writes the parameters' bytes ...
                    File.WriteAllBytes(file, DataPack.ToBytes(setup));
                    // ... and File > Open (Main.OpenFile_Click) reads them and pushes them as one block.
                    Mic.SetConfig((tag_setup)DataPack.ToStruct(File.ReadAllBytes(file), typeof(tag_setup)), Digisyn, device.Name);
                }
                finally
                {
                    File.Delete(file);
                }

                // Reconnecting reports what the device now holds, not what was sent.
                tag_setup got = (tag_setup)Parameters(device, () => MicrophoneTrans.ConnectDev(Mic.Instance, device.Name, Digisyn)).obj;
                Assert.Equal(-1250, got.input.inputAttr[0].gain);
                Assert.Equal(120, got.xOver.highpass.freq);
                Assert.Equal(2000, got.comp.splitFreq);
                Assert.Equal(3150, got.feedback.fltGroup[7].fc);
            }
        }

        [Fact]
        public void Preset_names_set_are_the_names_the_device_reports()
        {
            using (var device = Mic.Aes67("127.0.0.28", "AES-NAMES"))
            {
                // wnd_presetSettings: 15 names of at most 15 UTF-8 bytes, each in a 16-byte slot.
                string[] names = Enumerable.Range(1, 15).Select(i => i == 2 ? "会议室" : "Scene " + i).ToArray();
                // 15 slots of 16 bytes, 240 in all; the zero fill after each name must not show in
                // the names read back, as the final assert requires.
                byte[] slots = new byte[16 * 15];
                for (int i = 0; i < names.Length; i++)
                {
                    // Name 2 is non-ASCII, so its slot holds multi-byte UTF-8; each name starts at
                    // i * 16.
                    Encoding.UTF8.GetBytes(names[i]).CopyTo(slots, i * 16);
                }

                NetEventArgs got = Mic.Answer<NetEventArgs>(h => MsgManager.PresetNameCallback += h, h => MsgManager.PresetNameCallback -= h, e => device.Address.Equals(e.IP), () =>
                {
                    // The set and the get are both queued and leave with a single SendQueued; the
                    // notice answers the get.
                    MicrophoneTrans.SetPresetName(Mic.Instance, device.Name, slots, Digisyn);
                    MicrophoneTrans.GetPresetName(Mic.Instance, device.Name, Digisyn);
                    Mic.SendQueued(device);
                });

                // MainViewModels reads each slot as UTF-8 into the Save Scene / Use Scene menus.
                Assert.Equal(names, ((presetNames)got.obj).names.Select(n => DataConvert.BytesToUTF8(n.name)));
            }
        }

        [Fact]
        public void Settings_saved_into_a_preset_come_back_when_it_is_recalled_until_a_reset()
        {
            using (var device = Mic.Aes67("127.0.0.29", "AES-PRESET"))
            {
                // Gain -600 is what the preset must keep.
                MicrophoneTrans.SetGain(Mic.Instance, device.Name, -600, Digisyn);
                // The Save Scene menu counts from 1, the device from 0.
                Mic.Answer<NetEventArgs>(h => MsgManager.NMCSaveSetted += h, h => MsgManager.NMCSaveSetted -= h, e => device.Address.Equals(e.IP), () =>
                {
                    MicrophoneTrans.SaveConfig(Mic.Instance, device.Name, 1, Digisyn);
                    Mic.SendQueued(device);
                });
                // Setting gain back to 0 after the save means a -600 read later can only come from
                // the preset.
                MicrophoneTrans.SetGain(Mic.Instance, device.Name, 0, Digisyn);

                // Recalling preset 1 reports the stored setup, whose PresetId is 1.
                tag_setup got = (tag_setup)Parameters(device, () => MicrophoneTrans.GetConfig(Mic.Instance, device.Name, 1, Digisyn)).obj;
                Assert.Equal(1, got.PresetId);
                Assert.Equal(-600, got.input.inputAttr[0].gain);

                // Factory Settings: Main.OnDevicePresetReloadCallback connects the current device again.
                Mic.Answer<NetEventArgs>(h => MsgManager.DevicePresetReloadCallback += h, h => MsgManager.DevicePresetReloadCallback -= h, e => true, () =>
                {
                    // The filter accepts any reload notice, since this one is not matched to an
                    // address here.
                    MicrophoneTrans.Preset_reset(Mic.Instance, device.Name, Digisyn);
                    Mic.SendQueued(device);
                });
                // Recalling preset 1 after the reset gives gain 0, so the saved -600 is gone.
                Assert.Equal(0, ((tag_setup)Parameters(device, () => MicrophoneTrans.GetConfig(Mic.Instance, device.Name, 1, Digisyn)).obj).input.inputAttr[0].gain);
            }
        }
    }
}
