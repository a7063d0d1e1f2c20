using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using DSP.Common;
using DSP.Models;
using DSP.Models.json;
using DSP.Protocol;
using DSP.User.Models;
using Newtonsoft.Json;
using Xunit;
using MPage = DSP.Models.json.Pages;

namespace DSP.View.Tests
{
    /// <summary>
    /// The user UI editor (User.exe, window wnd_userUIConfig). Its handlers and wnd_upload are WPF
    /// classes, so the steps they take are taken here with the classes they hand the data to.
    /// </summary>
    public class UserEditorTests
    {
        private readonly IPAddress ip = IPAddress.Loopback;

        /// <summary>
        /// Save writes the project (SaveFile: template, global settings, access rights, a UserPage per
        /// tab) with Lib.SerializeToBinary; Open reads it with Lib.DeserializeWithBinary. Page
        /// backgrounds and elements (UserImage, UserButton, ...) carry WPF types, which Mono can
        /// neither load nor serialize, so the project goes without pages here.
        /// </summary>
        [Fact]
        public void Open_reads_the_project_that_save_wrote()
        {
            UserUIConfig saved = new UserUIConfig { Template = new DesignerTemplate { MWidth = 1280, MHeight = 800, DevicePlatform = Enum_DevicePlatform.Android } };

            UserUIConfig opened = Lib.DeserializeWithBinary<UserUIConfig>(Lib.SerializeToBinary(saved));

            Assert.Equal(800, opened.Template.MHeight);
            Assert.Equal(Enum_DevicePlatform.Android, opened.Template.DevicePlatform);
        }

        /// <summary>
        /// Upload: PackUserJson fills a new UserJson page by page and keeps its JSON in
        /// CommData.UpgradeData; wnd_upload sends that in 1008-byte slices with
        /// CmdManager.UploadDevUpgradeFile, the next one on each DevUpgradeFileReupload. A button
        /// with custom commands and a level have no address set, and pack as 0.0.0.0. The level's
        /// data is its base UserChan, which holds the address: UserLevel's WPF field (markAlignment)
        /// does not load under Mono.
        /// </summary>
        [Fact]
        public void Upload_brings_the_packed_pages_to_the_panel_slice_by_slice()
        {
            UserJson userJson = new UserJson();
            MPage page = new MPage { name = "page1" };
            MImage image = new MImage { eType = EnumElementType.IMAGE };
            image.frame.width = 320;
            image.image.imageData = Convert.ToBase64String(new byte[1500]);
            UserButton button = new UserButton();
            button.ListCmd.Add(new CustomCmd { CMD = "ON", IPAddr = "127.0.0.1", Port = 5000 });
            UserChan level = new UserChan();
            MButton mButton = new MButton { eType = EnumElementType.BUTTON, ipaddr = button.IPAddr.ToString() };
            mButton.cmd.Add(new CMD { contents = button.ListCmd[0].CMD });
            MLevel mLevel = new MLevel { eType = EnumElementType.LEVEL, ipaddr = level.IPAddr.ToString() };
            page.uiElements = new List<ElmentBase> { image, mButton, mLevel };
            page.backgroundColor.normal = "#FF494949";
            userJson.appInfo.pageSize.width = 1280;
            userJson.pages.Add(page);
            CommData.UpgradeData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(userJson));

            using (var panel = new DspDevice.Device(1, "Panel", "1.0.0"))
            {
                UDPCollection.DefaultPortDes = panel.Port;
                if (!UDPCollection.DicUDPHelper.ContainsKey(ip))
                {
                    UDPCollection.DicUDPHelper.Add(ip, new UDPSingle(ip));
                }
                int total = (int)Math.Ceiling(CommData.UpgradeData.Length / 1008d);
                Action<int> send = i => CmdManager.UploadDevUpgradeFile(ip, ip, CommData.UpgradeData.Skip(i * 1008).Take(1008).ToArray(), total, i, string.Empty);
                ManualResetEvent done = new ManualResetEvent(false);
                MsgManager manager = new MsgManager();
                manager.DevUpgradeFileReupload += (s, e) =>
                {
                    int next = int.Parse(e.obj.ToString()) + 1;
                    if (next < total) send(next); else done.Set();
                };
                panel.Replied += frame => manager.Process(new NetData(new IPEndPoint(ip, panel.Port), ref frame, 0, string.Empty));

                send(0);

                Assert.True(done.WaitOne(10000), "the panel did not take every slice");
                Assert.True(total > 1);
                Assert.Equal(CommData.UpgradeData, panel.Image.Take(CommData.UpgradeData.Length));
                Assert.Contains("\"ipaddr\":\"0.0.0.0\"", Encoding.UTF8.GetString(CommData.UpgradeData));
            }
        }
    }
}
