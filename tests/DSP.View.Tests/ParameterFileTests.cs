using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using Xunit;
using tag_setup = DSP.Protocol.DataStructs_NMC.tag_setup;

namespace DSP.View.Tests
{
    /// <summary>
    /// Parameter files as Main reads them with DataPack.ToStruct: the shipped defaults that
    /// LoadDefaultParamters gives a virtual test device, and a *.tag file (File > Open).
    /// </summary>
    public class ParameterFileTests
    {
        [Fact]
        public void Parameter_files_are_read_only_at_the_size_of_the_parameters()
        {
            // ConfigBase.DefaultData is Config\default_normal.dsp beside the program (ProgressPath is
            // the mono binary's folder here, so it is read from the test's folder).
            byte[] defaults = ConfigHelper.ReadDefaultData(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "default_normal.dsp"));
            Assert.Equal(Marshal.SizeOf(typeof(tag_setup)), defaults.Length);
            InCompress compress = new InCompress();
            compress.InitParam(EnumDeviceType.TYPE_nmc, null);
            Assert.Equal(DataPack.ToBytes(compress.FillAudioStruct()), DataPack.ToBytes(((tag_setup)DataPack.ToStruct(defaults, typeof(tag_setup))).comp));

            // A file one byte short: OpenFile_Click's cast fails and it reports OpenFileFail instead of sending.
            byte[] cut = defaults.Take(defaults.Length - 1).ToArray();
            Assert.Throws<NullReferenceException>(() => (tag_setup)DataPack.ToStruct(cut, typeof(tag_setup)));
        }
    }
}
