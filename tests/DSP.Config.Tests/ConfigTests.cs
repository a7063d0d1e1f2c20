/*
 * Checks DSP.Config against the data files copied into the test output folder, against a malformed
 * temporary file, and through the MEM1 and MEM2 sums and the shared stopwatch. The package-info
 * test sets the static ConfigHelper.PackageInfoData and clears it in a finally block, so no other
 * test sees the parsed file. The scheme test reads the JSON scheme list and the XML version list
 * separately and compares the device types they name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DSP.Common;
using Xunit;

namespace DSP.Config.Tests
{
    public class ConfigTests
    {
        // ConfigHelper.ProgressPath is the folder of the process's main module: the program's exe on
        // Windows, but the mono binary under Mono. The shipped files are read from the test output,
        // where DSP.Config.csproj copies them, the same way ReadPackageInfoData reads them.
        private static string Shipped(string name)
        {
            // Gives, for example, <test output>/Config/verConfig.data.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", name);
        }

        [Fact]
        public void Shipped_config_data_gives_the_package_info()
        {
            string json = ConfigHelper.ReadText(Shipped("config.data"));
            // The assertions below read this shared static, so it has to be set from the shipped
            // JSON before any of them runs.
            ConfigHelper.PackageInfoData = JsonHelper.JsonToObject<PackageInfo>(json);
            try
            {
                Assert.Equal("exampledsp", ConfigHelper.PresetFileExt);
                Assert.Equal(Enum_Language.CN, ConfigHelper.PackageInfoData.defaultLanguage);
                // The brand check (DeviceListViewModel) gets no key.
                Assert.Equal(string.Empty, ConfigHelper.PackageInfoData.DevID);
                // AboutUs and the upgrade window decode these images.
                Assert.NotEmpty(Convert.FromBase64String(ConfigHelper.PackageInfoData.aboutLogo.imageData));
                Assert.NotEmpty(Convert.FromBase64String(ConfigHelper.PackageInfoData.logo.iconData));
            }
            finally
            {
                // Cleared even when an assertion fails, so a later test never sees this package
                // info.
                ConfigHelper.PackageInfoData = null;
            }
        }

        [Fact]
        public void Shipped_scheme_files_name_the_same_device_types()
        {
            // The JSON scheme list goes through JsonHelper, while the XML version list goes
            // through ConfigHelper.ReadConfig.
            List<SchemeDetail> schemes = JsonHelper.JsonToObject<List<SchemeDetail>>(ConfigHelper.ReadText(Shipped("verConfig.data")));
            List<VerConfig> verConfigs = ConfigHelper.ReadConfig<List<VerConfig>>(Shipped("VerConfig.xml"));

            Assert.Contains(schemes, s => s.Sc_DeviceType == (int)EnumDeviceType.TYPE_NORMAL && s.Sc_IsDefaultCheck == 1);
            Assert.All(schemes, s => Assert.NotEqual(Guid.Empty, s.Sc_Id));
            // Sequence equality checks order and count, so both files must list the same device
            // types in the same order.
            Assert.Equal(schemes.Select(s => s.Sc_DeviceType), verConfigs.Select(v => v.DeviceType));
        }

        [Fact]
        public void ReadConfig_reports_a_malformed_file()
        {
            string path = Path.GetTempFileName();
            try
            {
                // The value x is not a device-type number, so reading this file fails.
                File.WriteAllText(path, "<ArrayOfVerConfig><VerConfig DeviceType=\"x\" /></ArrayOfVerConfig>");
                // Assert.Throws<Exception> accepts only the exact type Exception. ReadConfig
                // therefore has to wrap the deserializer's error, and the InnerException check
                // below confirms the original error is kept.
                Exception ex = Assert.Throws<Exception>(() => ConfigHelper.ReadConfig<List<VerConfig>>(path));
                Assert.StartsWith("配置文件不正确", ex.Message);
                Assert.NotNull(ex.InnerException);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Gate_automixer_mode_counts_the_gate_memory()
        {
            DSPParamConfig config = new DSPParamConfig(16, 16, 16, 16, 4, 1, EnumDeviceType.TYPE_NORMAL) { IsSharingAm = false };
            // With automixer sharing off, MEM1 is the sum of these three terms.
            Assert.Equal(872 + 467 + 100, config.MEM1);
        }

        [Fact]
        public void Output_memory_counts_the_output_module()
        {
            DSPParamConfig config = new DSPParamConfig(16, 16, 16, 16, 4, 1, EnumDeviceType.TYPE_NORMAL);
            // With the default settings, MEM2 is the sum of these five terms.
            Assert.Equal(7395 + 6440 + 134 + 259 + 171, config.MEM2);
        }

        [Fact]
        public void The_clock_that_throttles_curve_drags_runs_from_the_start()
        {
            // The EQ and crossover diagrams accept a drag step only when this clock has moved on.
            long before = ConfigHelper.StopwatchTimer.ElapsedMilliseconds;
            // The sleep is 60 ms but only 50 ms is required, which leaves slack for the clock's
            // resolution.
            System.Threading.Thread.Sleep(60);
            Assert.True(ConfigHelper.StopwatchTimer.ElapsedMilliseconds - before >= 50);
        }
    }
}
