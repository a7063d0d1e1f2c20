/*
 * Tests the DSP.Models parameter models by converting in both directions. FillParams reads a
 * device struct into a model's properties, and FillAudioStruct builds the struct back. The tests
 * compare single fields or the whole ToBytes output. Most models get InitParam first. Some tests
 * also register per-address state in static dictionaries, each test using its own address:
 * DSPParamConfigCollection, HelperCollection.DicMsgManager and ParamManagerCollection. Device
 * values are scaled integers, and the tests trace them: a threshold of -1200 reads as -12.0, a
 * gain of -6 is sent as -600, and a delay of 12.25 ms is split into 12 ms and 250 µs.
 */
using System;
using System.Collections.Generic;
using System.Net;
using DSP.Common;
using DSP.Config;
using DSP.Protocol;
using Xunit;
using static DSP.Protocol.DataStructs;

namespace DSP.Models.Tests
{
    /// <summary>
    /// Models and classes whose types do not touch PresentationCore (InputSource, ChanInput and the
    /// POE EQ sections do, so they cannot load under Mono).
    /// </summary>
    public class ModelsTests
    {
        [Fact]
        public void ParamManager_reads_a_tag_setup_into_the_models_and_they_compile_back_to_the_same_bytes()
        {
            // One input channel whose first position holds a compressor.
            IPAddress ip = IPAddress.Parse("127.0.0.2");
            // The config registered under this address is the one the parser looks up for the
            // channel layout.
            DSPParamConfigCollection.DicDSPParamConfig[ip] = new DSPParamConfig(1, 1, 0, 0, 0, 0, EnumDeviceType.VERTEX_200);
            // Empty module lists, so only the setup's own channel data can fill the parameter
            // dictionary.
            DSPParamConfigCollection.DicModuleConfig[ip] = new DspModuleConfig
            {
                ListDspModel = new List<DspModule>(),
                ListInputDspModel = new List<List<DspModule>>(),
                ListOutputDspModel = new List<List<DspModule>>()
            };
            HelperCollection.DicMsgManager[ip] = new MsgManager();
            // InitParam would also build the camera-follow models, whose WPF geometry Mono cannot
            // load; the parser only needs the manager's address.
            ParamManager manager = new ParamManager { _demoip = ip };
            // Registered under the same address that is passed to the parser below.
            ParamManagerCollection.DicParamManager[ip] = manager;

            // Threshold -1200 and ratio 400 read back below as -12.0 and 4.0, so the device stores
            // hundredths.
            tag_compress compress = new tag_compress { bypass = 0, soft = 1, gain = -300, threshold = -1200, ratio = 400, attack = 20, release = 800 };
            byte[] compressBytes = compress.ToBytes();
            tag_setup setup = new tag_setup(0);
            setup.in1[0].proc_type = (byte)eproc_type.PROC_COMPRESS;
            // The compressor's bytes go at the start of the position's common buffer, and the rest
            // stays zero.
            Array.Copy(compressBytes, setup.in1[0].common, compressBytes.Length);

            // AnalysisTop picks this parser for VERTEX_200; its own finally block names the
            // hosted Device (a WPF Visibility inside), which Mono cannot load.
            manager.AnalysisVertex_normal(setup, ip, EnumDeviceType.VERTEX_200);

            // Position 1 of channel 0 is DSP index 1.
            Compress model = (Compress)manager.DspParamDic[1];
            // The struct had bypass 0, which reads as Bypass true.
            Assert.True(model.Bypass);
            Assert.Equal(-12.0, model.Threshold);
            Assert.Equal(4.0, model.Ratio);
            Assert.Equal(0, model.ChnnIndex);
            // The compiled struct matches the one read byte for byte, so no field is lost or
            // rescaled on the way back.
            Assert.Equal(compressBytes, model.FillAudioStruct().ToBytes());
            // The field keys used for device notifications: DspIndex 1, field 02 (threshold).
            Assert.Same(model.N_Threshold, manager.IndexDspParamDic["102"].Value);
        }

        [Fact]
        public void AEC_in_ANS_mode_wraps_its_settings_in_a_tag_3a_and_reads_them_back()
        {
            AEC aec = new AEC();
            aec.InitParam(EnumDeviceType.ADMT101, IPAddress.Loopback);
            aec.CurrentType = eproc_type.PROC_ANS;
            aec.Bypass = true;
            aec.Mode = 2;

            // In this mode FillAudioStruct returns a tag_3a: proc_type names the sub-processor and
            // proc_ins carries its struct bytes.
            tag_3a wrapped = (tag_3a)aec.FillAudioStruct();
            Assert.Equal((ushort)eproc_type.PROC_ANS, wrapped.proc_type);
            // In ANS mode the payload is laid out as a tag_aec.
            tag_aec inner = (tag_aec)DataPack.ToStruct(wrapped.proc_ins, typeof(tag_aec));
            // On the wire bypass 1 means active, so a bypassed AEC sends 0.
            Assert.Equal(0, inner.bypass);
            Assert.Equal(2, inner.mode);

            AEC back = new AEC();
            back.InitParam(EnumDeviceType.ADMT101, IPAddress.Loopback);
            // A fresh model given the wrapped struct takes its CurrentType from proc_type, as the
            // next assertion shows.
            back.FillParams(wrapped);
            Assert.Equal(eproc_type.PROC_ANS, back.CurrentType);
            Assert.True(back.Bypass);
            Assert.Equal(2, back.Mode);
        }

        [Fact]
        public void AEC_in_FS_feedback_mode_sends_a_negative_gain_and_reads_it_back()
        {
            AEC aec = new AEC();
            aec.InitParam(EnumDeviceType.ADMT101, IPAddress.Loopback);
            aec.CurrentType = eproc_type.PROC_FSAFC;
            // -6 dB should be sent as -600 hundredths.
            aec.Gain = -6;

            tag_3a wrapped = (tag_3a)aec.FillAudioStruct();
            tag_fsfeedback inner = (tag_fsfeedback)DataPack.ToStruct(wrapped.proc_ins, typeof(tag_fsfeedback));
            // The gain field is a ushort, so -600 arrives as its two's-complement pattern, 65536 -
            // 600 = 64936.
            Assert.Equal(unchecked((ushort)-600), inner.gain);

            AEC back = new AEC();
            back.InitParam(EnumDeviceType.ADMT101, IPAddress.Loopback);
            back.FillParams(wrapped);
            // Reading back treats that pattern as signed again, so -600 becomes -6.
            Assert.Equal(-6f, back.Gain);
        }

        [Fact]
        public void InDelay_sends_the_fraction_of_a_millisecond_and_reads_it_back()
        {
            InDelay delay = new InDelay();
            delay.InitParam();
            // 12.25 ms is split into 12 whole milliseconds and 0.25 ms, which is 250 µs.
            delay.DelayTime_dis = 12.25;

            tag_delay sent = (tag_delay)delay.FillAudioStruct();
            Assert.Equal(12, sent.ms);
            Assert.Equal(250, sent.us);

            InDelay back = new InDelay();
            back.InitParam();
            back.FillParams(sent);
            // Compared to three decimal places, because the value is rebuilt from its ms and µs
            // parts.
            Assert.Equal(12.25, back.DelayTime_dis, 3);
        }

        [Fact]
        public void AECSelector_keeps_to_its_matrix_when_the_device_reports_more_outputs()
        {
            IPAddress ip = IPAddress.Parse("127.0.0.3");
            // The config registered for this address gives the selector two outputs, as the first
            // assertion below confirms.
            DSPParamConfigCollection.DicDSPParamConfig[ip] = new DSPParamConfig(4, 2, 0, 0, 0, 0, EnumDeviceType.DSP17);
            AECSelector selector = new AECSelector();
            selector.InitParam(EnumDeviceType.DSP17, ip);

            // The device reports four outputs, but the selector keeps the count from the config.
            selector.FillParams(new tag_aec_selector(0) { input_num = 4, output_num = 4 });
            Assert.Equal(2, selector.OutputNum);
            selector.ResetParam();
            // After ResetParam the cell at [1,1] is set, and it can be indexed within the
            // config-sized matrix.
            Assert.True(selector.MixMatrix[1, 1].Value);
        }

        [Fact]
        public void InCompress_ResetParam_restores_the_defaults_of_both_bands()
        {
            InCompress compress = new InCompress();
            compress.InitParam();
            compress.Bypass = true;
            compress.HighThreshold = -30;
            compress.LowRatio = 8;
            compress.SplitFreq = 3000;

            // The changed values cover the high band, the low band and the shared split frequency,
            // so one reset is checked across both bands.
            compress.ResetParam();

            Assert.False(compress.Bypass);
            Assert.Equal(0, compress.HighThreshold);
            Assert.Equal(1, compress.LowRatio);
            Assert.Equal(1000, compress.SplitFreq);
            Assert.Equal(-72f, compress.HighOutLevel);
        }

        [Fact]
        public void InCompress_clamps_a_ratio_outside_its_range()
        {
            InCompress compress = new InCompress();
            compress.InitParam();

            // N_HighRatio holds the stored value: 50 is clamped to 2000 and 0.5 to 100, the two
            // ends of the range.
            compress.HighRatio = 50;
            Assert.Equal(2000, compress.N_HighRatio.Value);
            compress.HighRatio = 0.5f;
            Assert.Equal(100, compress.N_HighRatio.Value);
        }

        [Fact]
        public void AFC_of_the_NMC_device_reads_its_feedback_settings_announced_and_compiles_them_back()
        {
            // Step 150 and panic_threshold -600 read below as 1.5 and -6, and bypass 0 reads as
            // Bypass true.
            tag_feedback feedback = new tag_feedback(0) { bypass = 0, bw = 33, step = 150, panic_threshold = -600, flt_depth = 1200, fb_threshold = -300, nsection = 16 };
            // Filters in the cleared state (as FB_CLEAR leaves them), the first one set by hand.
            for (int i = 0; i < feedback.fltGroup.Length; i++)
            {
                feedback.fltGroup[i] = new flt_group { type = 0, fc = 20, gain = 0 };
            }
            feedback.fltGroup[0] = new flt_group { type = 1, fc = 1000, gain = -450 };
            AFC afc = new AFC();
            afc.InitParam(EnumDeviceType.TYPE_nmc, null);
            List<string> announced = new List<string>();
            // Collects every property name raised during FillParams, so the test can check what
            // was announced.
            afc.PropertyChanged += (s, e) => announced.Add(e.PropertyName);

            afc.FillParams(feedback);

            Assert.Contains("Step", announced);
            Assert.Contains("FbThreshold", announced);
            Assert.Equal(16, afc.FilterNum);
            Assert.True(afc.Bypass);
            Assert.Equal(1.5f, afc.Step);
            Assert.Equal(-6f, afc.PanicThreshold);
            Assert.Equal(1000, afc.ChanAFCList[0].FC);
            Assert.Equal(-4.5f, afc.ChanAFCList[0].Gain);
            // The first filter was given type 1, and that filter reads with IsNotManu false.
            Assert.False(afc.ChanAFCList[0].IsNotManu);
            // The comparison includes the cleared filters, so they too must compile back
            // unchanged.
            Assert.Equal(feedback.ToBytes(), afc.FillAudioStruct().ToBytes());
        }

        [Fact]
        public void XOver_of_the_NMC_device_reads_its_gains_and_compiles_them_back()
        {
            tag_crossover read = new tag_crossover(0);
            // The gains +29 and -29 check that a signed gain in either filter survives the trip.
            read.highpass = new tapspass { bypass = 1, type = 1, taps = 24, freq = 120, gain = 29 };
            read.lowpass = new tapspass { bypass = 1, type = 0, taps = 12, freq = 8000, gain = -29 };
            XOver xOver = new XOver();
            xOver.InitParam(EnumDeviceType.TYPE_nmc, IPAddress.Loopback);

            xOver.FillParams(read);

            Assert.Equal(29, xOver.N_HighGain.Value);
            Assert.Equal(read.ToBytes(), xOver.FillAudioStruct().ToBytes());
        }

        [Fact]
        public void Limiter_of_a_64D_device_copied_after_a_read_sends_the_same_settings()
        {
            DataStructs_64D.tag_limit read = new DataStructs_64D.tag_limit(0) { bypass = 1, soft = 1, threshold = -1229, ratio = 4, attack = 500, release = 800 };
            Limiter limiter = new Limiter();
            limiter.InitParam(EnumDeviceType.DSP_64D, IPAddress.Loopback);

            // Reads a struct from the 64D layout, which differs from the default DataStructs
            // layout.
            limiter.FillParams(read);

            // The copy's compiled bytes equal the struct that was read, so Copy keeps every field
            // that FillParams set.
            Assert.Equal(read.ToBytes(), limiter.Copy().FillAudioStruct().ToBytes());
        }
    }
}
