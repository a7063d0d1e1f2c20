using System.Collections.Generic;
using System.Net;
using DSP.Models;
using DSP.User.Models;
using Xunit;

namespace DSP.User.Models.Tests
{
    public class UserModelsTests
    {
        private static UserChan NewChan()
        {
            return new UserChan
            {
                Title = "Mic 1",
                ChanName = "CH6",
                ChanIndex = 5,
                InputType = EnumInputType.OUTPUT,
                IPAddr = IPAddress.Parse("127.0.0.1"),
                MWidth = 80,
                MHeight = 260,
                ForegroundStr = "#FF112233",
                BackgroundStr = "#FF445566",
                MFontFamilyStr = "Arial",
                IsBold = true,
                MCorner = 4,
                MBorderSize = 2
            };
        }

        private static void AssertSameChan(UserChan expected, UserChan actual)
        {
            Assert.Equal(expected.Title, actual.Title);
            Assert.Equal(expected.ChanName, actual.ChanName);
            Assert.Equal(expected.ChanIndex, actual.ChanIndex);
            Assert.Equal(expected.InputType, actual.InputType);
            Assert.Equal(expected.IPAddr, actual.IPAddr);
            Assert.Equal(expected.MWidth, actual.MWidth);
            Assert.Equal(expected.MHeight, actual.MHeight);
            Assert.Equal(expected.ForegroundStr, actual.ForegroundStr);
            Assert.Equal(expected.BackgroundStr, actual.BackgroundStr);
            Assert.Equal(expected.MFontFamilyStr, actual.MFontFamilyStr);
            Assert.Equal(expected.IsBold, actual.IsBold);
            Assert.Equal(expected.MCorner, actual.MCorner);
            Assert.Equal(expected.MBorderSize, actual.MBorderSize);
        }

        /// <summary>
        /// The channel dialog's Cancel: the backup taken on open is copied back into the element on
        /// the canvas, which must tell its bindings (the font weight follows IsBold).
        /// </summary>
        [Fact]
        public void SetData_copies_a_channel_into_the_live_element_and_notifies_its_bindings()
        {
            var live = NewChan();
            var backup = (UserChan)live.Clone();
            live.ChanIndex = 9;
            live.IsBold = false;
            live.ForegroundStr = "#FFFFFFFF";
            var changed = new List<string>();
            live.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            live.SetData(backup);

            AssertSameChan(backup, live);
            Assert.Contains("ChanIndex", changed);
            Assert.Contains("Foreground", changed);
            Assert.Contains("MFontWeight", changed);
        }

        /// <summary>
        /// Paste: the copy is a new element on the same channel; editing it leaves the original and
        /// the original's listeners alone.
        /// </summary>
        [Fact]
        public void Clone_gives_an_independent_copy_of_a_channel()
        {
            var source = NewChan();
            bool sourceNotified = false;
            source.PropertyChanged += (s, e) => sourceNotified = true;

            var copy = (UserChan)source.Clone();
            AssertSameChan(source, copy);

            copy.ChanIndex = 6;
            copy.ForegroundStr = "#FF000000";
            Assert.Equal(5, source.ChanIndex);
            Assert.Equal("#FF112233", source.ForegroundStr);
            Assert.False(sourceNotified);
        }

        /// <summary>
        /// The button dialog's Cancel: the backup keeps its own copy of the commands (through Lib),
        /// so commands added or edited on the live button are undone by SetData.
        /// </summary>
        [Fact]
        public void Cancel_of_the_button_dialog_restores_its_custom_commands()
        {
            var live = new UserButton { Title = "Call", IPAddr = IPAddress.Parse("127.0.0.1") };
            live.ListCmd.Add(new CustomCmd { CMD = "A0 01", IPAddr = "127.0.0.1", Port = 6001, CmdCode = EnumCode.HEX, DelayTime = 100 });
            var backup = (UserButton)live.Clone();

            live.ListCmd[0].CMD = "FF";
            live.ListCmd.Add(new CustomCmd { CMD = "B0" });
            live.IsPresetCmd = true;
            live.SetData(backup);

            var cmd = Assert.Single(live.ListCmd);
            Assert.Equal("A0 01", cmd.CMD);
            Assert.Equal(6001, cmd.Port);
            Assert.Equal(EnumCode.HEX, cmd.CmdCode);
            Assert.Equal(100, cmd.DelayTime);
            Assert.False(live.IsPresetCmd);
            Assert.NotSame(backup.ListCmd, live.ListCmd);
        }
    }
}
