using System;
using System.Collections.Generic;
using System.Net;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using Xunit;
using static DSP.Protocol.DataStructs;

namespace DSP.ViewModels.Tests
{
    /// <summary>
    /// Only view models whose types do not touch PresentationCore can load under Mono: MainViewModels,
    /// MenuItemPreset and the device lists (Device, NMCDevice, DanteDevice) hold WPF Visibility fields.
    /// </summary>
    public class ViewModelsTests
    {
        [Fact]
        public void The_compressor_page_gets_the_compressor_the_device_reported_at_its_dsp_index()
        {
            // A device whose first input channel holds a compressor at its first position.
            IPAddress ip = IPAddress.Parse("127.0.0.3");
            DSPParamConfigCollection.DicDSPParamConfig[ip] = new DSPParamConfig(1, 1, 0, 0, 0, 0, EnumDeviceType.VERTEX_200);
            DSPParamConfigCollection.DicModuleConfig[ip] = new DspModuleConfig
            {
                ListDspModel = new List<DspModule>(),
                ListInputDspModel = new List<List<DspModule>>(),
                ListOutputDspModel = new List<List<DspModule>>()
            };
            HelperCollection.DicMsgManager[ip] = new MsgManager();
            ParamManager manager = new ParamManager { _demoip = ip };
            ParamManagerCollection.DicParamManager[ip] = manager;
            tag_setup setup = new tag_setup(0);
            setup.in1[0].proc_type = (byte)eproc_type.PROC_COMPRESS;
            byte[] compressBytes = new tag_compress { threshold = -1200, ratio = 400 }.ToBytes();
            Array.Copy(compressBytes, setup.in1[0].common, compressBytes.Length);
            manager.AnalysisVertex_normal(setup, ip, EnumDeviceType.VERTEX_200);

            // Position 1 of channel 0 is DSP index 1: the page edits the device's own model.
            Assert.Same(manager.DspParamDic[1], InCompressViewModel.CompressModel(ip, 1));
            // An index the device has no module at gives a fresh model that is not kept.
            Assert.NotNull(InCompressViewModel.CompressModel(ip, 9));
            Assert.False(manager.DspParamDic.ContainsKey(9));
            // An address without a parameter manager gives none.
            Assert.Null(InCompressViewModel.CompressModel(IPAddress.Parse("127.0.0.4"), 1));
        }
    }
}
