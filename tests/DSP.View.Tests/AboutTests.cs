using System;
using System.Diagnostics;
using DSP.View.NMC100;
using Xunit;

namespace DSP.View.Tests
{
    /// <summary>
    /// About: AboutUs.CurrentVersion parses the program's product version as a Version.
    /// </summary>
    public class AboutTests
    {
        [Fact]
        public void The_program_version_parses_as_a_version()
        {
            Assert.Equal(new Version(1, 0, 0), new Version(FileVersionInfo.GetVersionInfo(typeof(MicrophoneTrans).Assembly.Location).ProductVersion));
        }
    }
}
