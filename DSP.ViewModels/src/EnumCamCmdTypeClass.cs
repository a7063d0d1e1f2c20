/*
 * Holds a static map from Enum_CAMgate_CmdType to its label, built once by the static constructor
 * and covering RS232, RS485, UDP and TCP.
 */
using System.Collections.Generic;

namespace DSP.ViewModels
{
    public class EnumCamCmdTypeClass
    {
        public static Dictionary<Models.Enum_CAMgate_CmdType, string> CamGateCmdType { get; private set; }
        static EnumCamCmdTypeClass()
        {
            Init();
        }
        static void Init()
        {
            // These are the same four types ChanCmdSettingViewModel.Type takes. RS232 and RS485
            // are the serial branch in its save step.
            CamGateCmdType = new Dictionary<Models.Enum_CAMgate_CmdType, string>();
            CamGateCmdType.Add(Models.Enum_CAMgate_CmdType.RS232, "RS232");
            CamGateCmdType.Add(Models.Enum_CAMgate_CmdType.RS485, "RS485");
            CamGateCmdType.Add(Models.Enum_CAMgate_CmdType.UDP, "UDP");
            CamGateCmdType.Add(Models.Enum_CAMgate_CmdType.TCP, "TCP");
        }
    }
}
