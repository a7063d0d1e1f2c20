/*
 * Runs MicrophoneTrans requests with DeviceCoreType.Dante and checks what comes back to the
 * listeners. Mic.AddDanteDevice lists a device under a name and address and returns the name that
 * later calls address. Mic.DanteDevices holds the reported device list, and Mic.Dante(action)
 * returns the answers an action produced as tuples of which Item2 is an NMCDataType and Item3 the
 * payload. Mic.Dante<T>(type, action) returns the payload of the answer of that type. Results are
 * asserted right after each call, with no wait.
 */
using System;
using System.Linq;
using System.Net;
using DSP.Protocol;
using DSP.Protocol.AES67;
using DSP.View.NMC100;
using Xunit;
using static DSP.Protocol.DataStructs;
using tag_setup = DSP.Protocol.DataStructs_NMC.tag_setup;

namespace DSP.View.Tests
{
    /// <summary>
    /// DSP.Main's jobs on Dante microphones: MicrophoneTrans.X(..., DeviceCoreType.Dante) ->
    /// NMCApiHelper -> the vendor library's stand-in (stubs/native), whose answers come back to the
    /// listeners that Main registers.
    /// </summary>
    public class DanteMicrophoneTests
    {
        /// <summary>
        /// Passed as the last argument of every MicrophoneTrans call and Mic.SetConfig call in this
        /// class.
        /// </summary>
        private const DeviceCoreType Dante = DeviceCoreType.Dante;

        [Fact]
        public void Devices_are_listed_as_they_appear_and_again_on_Refresh()
        {
            Mic.AddDanteDevice("NMC-LIST", "127.0.0.41");
            // Single also checks that the name is listed exactly once.
            nmc_devAttr listed = Mic.DanteDevices.Single(d => d.name == "NMC-LIST");
            // The list holds the address as bytes, which IPAddress turns back into 127.0.0.41.
            Assert.Equal(IPAddress.Parse("127.0.0.41"), new IPAddress(listed.ipaddr));
            Assert.Equal("V2.1.0", listed.version);

            // With the list cleared first, the entry found afterwards must have been reported
            // again by Refresh.
            Mic.DanteDevices.Clear();
            MicrophoneTrans.RefreshDanteDevices(Mic.Instance, Dante);
            Assert.Contains(Mic.DanteDevices, d => d.name == "NMC-LIST");
        }

        [Fact]
        public void Rename_sets_the_alias_and_the_network_name_that_the_list_then_shows()
        {
            // The returned name is the handle both rename calls use.
            string dev = Mic.AddDanteDevice("NMC-OLD", "127.0.0.42");

            // The alias comes first, while the device is still known by its old name.
            MicrophoneTrans.SetDevChanName(Mic.Instance, dev, "Podium", IPAddress.Parse("127.0.0.42"), Dante);
            MicrophoneTrans.SetDanteDevName(Mic.Instance, dev, "NMC-NEW", IPAddress.Parse("127.0.0.42"), Dante);

            // Main.CheckRenameResult waits for a device of the new name in the list.
            Assert.Equal("Podium", Mic.DanteDevices.Single(d => d.name == "NMC-NEW").version1);
            // The rename replaces the entry rather than adding one beside it.
            Assert.DoesNotContain(Mic.DanteDevices, d => d.name == "NMC-OLD");
        }

        [Fact]
        public void The_list_switch_sets_phantom_power()
        {
            string dev = Mic.AddDanteDevice("NMC-PHANTOM", "127.0.0.43");

            // Cabtn_Click_1: an unchecked switch sends 1; the device reports phantom power off
            // (Main shows phant 0 as on), and no phase sync comes back.
            var answers = Mic.Dante(() => MicrophoneTrans.SetPhantomPowerReq(Mic.Instance, dev, 1, Dante));

            // Exactly one answer comes back, of type Power.
            Assert.Equal(NMCDataType.Power, answers.Single().Item2);
            Assert.Equal(1, ((nmcPower)answers.Single().Item3).phant);
            MicrophoneTrans.RefreshDanteDevices(Mic.Instance, Dante);
            // After Refresh the list entry's type field holds the value 1 just sent.
            Assert.Equal(1, Mic.DanteDevices.Single(d => d.name == dev).type);
        }

        [Fact]
        public void An_EQ_band_edit_comes_back_as_the_parameter_sync_Main_reads()
        {
            string dev = Mic.AddDanteDevice("NMC-EQ", "127.0.0.44");

            // What PoEPEQ.SendEqChange sends for band 3.
            var answers = Mic.Dante(() =>
            {
                MicrophoneTrans.SetEqIfBypass(Mic.Instance, dev, 3, 1, Dante);
                MicrophoneTrans.SetEqFreq(Mic.Instance, dev, 3, 2500, Dante);
                MicrophoneTrans.SetEqGain(Mic.Instance, dev, 3, -450, Dante);
                MicrophoneTrans.SetEqQ(Mic.Instance, dev, 3, 141, Dante);
            });

            // Main.ProcessTagMsg: the frame's category and command, then the band and a big-endian value.
            var frames = answers.Select(a => Aes67NetComm.CheckTypeMsg((byte[])a.Item3)).ToList();
            // Every answer's payload decodes to a frame in the EQ category.
            Assert.All(frames, f => Assert.Equal((byte)ConfigEnum.EQ_CONFIG, Aes67NetComm.GetMsgCategoryTypeMsg(f)));
            // The commands come back in the order of the four calls, one answer each.
            Assert.Equal(new[] { EqEnum.EQ_BYPASS, EqEnum.EQ_FREQ, EqEnum.EQ_GAIN, EqEnum.EQ_QVALUE }.Cast<int>(), frames.Select(f => (int)Aes67NetComm.GetMsgCmd(f)));
            // In the gain frame byte 0 is the band and bytes 1 and 2 the value: -450 is sent as
            // 0xFE 0x3E, (0xFE << 8) | 0x3E is 65086, and the cast to short gives -450 again.
            byte[] gain = frames[2].m_CMsg;
            Assert.Equal(3, gain[0]);
            Assert.Equal(-450, (short)((gain[1] << 8) | gain[2]));
        }

        [Fact]
        public void Settings_copied_to_several_devices_are_what_each_reports_on_connect()
        {
            // Two devices, so one SetConfig call must reach both.
            string first = Mic.AddDanteDevice("NMC-COPY1", "127.0.0.45");
            string second = Mic.AddDanteDevice("NMC-COPY2", "127.0.0.46");
            tag_setup setup = new tag_setup(0);
            setup.input.inputAttr[0].gain = -600;
            // Input gain and feedback threshold sit in different sections, so both sections are
            // checked on each device.
            setup.feedback.fb_threshold = -300;

            // The setup is pushed to every device name listed after the core type.
            Mic.SetConfig(setup, Dante, first, second);

            foreach (string dev in new[] { first, second })
            {
                // Connecting makes each device answer with a PRESET payload holding its current
                // setup.
                tag_setup got = Mic.Dante<tag_setup>(NMCDataType.PRESET, () => MicrophoneTrans.ConnectDev(Mic.Instance, dev, Dante));
                Assert.Equal(-600, got.input.inputAttr[0].gain);
                Assert.Equal(-300, got.feedback.fb_threshold);
            }
        }

        [Fact]
        public void Settings_saved_into_a_preset_come_back_when_it_is_recalled_until_a_reset()
        {
            string dev = Mic.AddDanteDevice("NMC-PRESET", "127.0.0.48");
            tag_setup setup = new tag_setup(0);
            setup.input.inputAttr[0].gain = -600;
            // Gain -600 is what the preset must keep.
            Mic.SetConfig(setup, Dante, dev);

            // The Save Scene menu counts from 1, the device from 0.
            Assert.Equal(NMCDataType.PRESET_SAVE_OK, Mic.Dante(() => MicrophoneTrans.SaveConfig(Mic.Instance, dev, 1, Dante)).Single().Item2);
            // A fresh setup overwrites the live settings, so -600 can only come back from the
            // preset.
            Mic.SetConfig(new tag_setup(0), Dante, dev);
            Assert.Equal(-600, Mic.Dante<tag_setup>(NMCDataType.PRESET, () => MicrophoneTrans.GetConfig(Mic.Instance, dev, 1, Dante)).input.inputAttr[0].gain);

            // Factory Settings: Main.NmcDanteMsgCbFunc passes PRESET_RELOAD on, and Main connects the current device again.
            Assert.Equal(NMCDataType.PRESET_RELOAD, Mic.Dante(() => MicrophoneTrans.Preset_reset(Mic.Instance, dev, Dante)).Single().Item2);
            // After the reset, recalling preset 1 gives gain 0, so the saved -600 is gone.
            Assert.Equal(0, Mic.Dante<tag_setup>(NMCDataType.PRESET, () => MicrophoneTrans.GetConfig(Mic.Instance, dev, 1, Dante)).input.inputAttr[0].gain);
        }
    }
}
