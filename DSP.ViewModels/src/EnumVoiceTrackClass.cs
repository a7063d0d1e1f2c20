/*
 * Static option tables for voice tracking and camera control, each a dictionary from the stored
 * value to the text shown for it. Each class fills its table by calling init from its static
 * constructor. init builds a new dictionary on every call, so a repeated call never meets a
 * duplicate key, but code holding the earlier instance keeps the old table. Most tables use the
 * value itself as the label; the camera address and preset tables show the zero-based key plus
 * one.
 */
using System.Collections.Generic;
using DSP.Models;

namespace DSP.ViewModels
{
    public class EnumReacTimeClass
    {
        public static Dictionary<int, string> ReacTimeList { get; private set; }

        static EnumReacTimeClass()
        {
            init();
        }
        public static void init()
        {
            ReacTimeList = new Dictionary<int, string>();
            // Reaction times run from 1 through 10, ten entries, with no zero.
            for (int reacTime = 1; reacTime <= 10; reacTime++)
            {
                ReacTimeList.Add(reacTime, reacTime.ToString());
            }
        }
    }

    public class EnumSendIntervalClass
    {
        public static Dictionary<int, string> SendIntervalList { get; private set; }
 
        static EnumSendIntervalClass()
        {
            init();
        }

        public static void init()
        {
            // Ten fixed intervals in steps of 100, from 100 to 1000, with key and label the same
            // number.
            SendIntervalList = new Dictionary<int, string>();
            SendIntervalList.Add(100, "100");
            SendIntervalList.Add(200, "200");
            SendIntervalList.Add(300, "300");
            SendIntervalList.Add(400, "400");
            SendIntervalList.Add(500, "500");
            SendIntervalList.Add(600, "600");
            SendIntervalList.Add(700, "700");
            SendIntervalList.Add(800, "800");
            SendIntervalList.Add(900, "900");
            SendIntervalList.Add(1000, "1000");
        }
    }

    public class EnumSendCountClass
    {
        public static Dictionary<int, string> SendCountList { get; private set; }

        static EnumSendCountClass()
        {
            init();
        }

        public static void init()
        {
            SendCountList = new Dictionary<int, string>();
            // Unlike the other counters, this one starts at 0, giving eleven entries from 0 to 10.
            for (int sendCount = 0; sendCount <= 10; sendCount++)
            {
                SendCountList.Add(sendCount, sendCount.ToString());
            }
        }
    }

    public class EnumMicPriorityClass
    {
        public static Dictionary<int, string> MicPriorityList { get; private set; }
        static EnumMicPriorityClass()
        {
            init();
        }
        
        public static void init()
        {
            MicPriorityList = new Dictionary<int, string>();
            for (int micPriority = 1; micPriority <= 10; micPriority++)
            {
                MicPriorityList.Add(micPriority, micPriority.ToString());
            }
        }
    }

    public class EnumComTypeClass
    {
        public static Dictionary<Models.Enum_COMType, string> COMTypeList { get; private set; }

       

        static EnumComTypeClass()
        {
            init();
        }

        public static void init()
        {
            COMTypeList = new Dictionary<Models.Enum_COMType, string>();
            // The labels drop the RS prefix, so RS232 shows as "232" and RS485 as "485".
            // EnumCMDTypeClass keeps the prefix in its own labels.
            COMTypeList.Add(Models.Enum_COMType.RS232, "232");
            COMTypeList.Add(Models.Enum_COMType.RS485, "485");
        }
    }

    public class EnumCameraAddrClass
    {
        public static Dictionary<int, string> CameraAddrList{ get; private set; }

        static EnumCameraAddrClass()
        {
            init();
        }

        public static void init()
        {
            CameraAddrList = new Dictionary<int, string>();
            // Key 0 is shown as "1" and key 63 as "64": the stored address is zero-based while the
            // user sees one-based numbers.
            for (int cameraAddr = 0; cameraAddr < 64; cameraAddr++)
            {
                CameraAddrList.Add(cameraAddr, (cameraAddr+1).ToString());
            }
        }
    }

    public class EnumCameraPresetClass
    {
        public static Dictionary<int, string> CameraPresetList { get; private set; }

        static EnumCameraPresetClass()
        {
            init();
        }

        public static void init()
        {
            CameraPresetList = new Dictionary<int, string>();
            // Uses the same scheme as the address table, 64 presets with zero-based keys shown as
            // 1 to 64.
            for (int cameraPreset = 0; cameraPreset < 64; cameraPreset++)
            {
                CameraPresetList.Add(cameraPreset, (cameraPreset + 1).ToString());
            }
        }
    }

    public class EnumCameraProtocolClass
    {
        public static Dictionary<Enum_PtzProtocolType, string> CameraProtocolList { get; private set; }

        static EnumCameraProtocolClass()
        {
            init();
        }

        public static void init()
        {
            CameraProtocolList = new Dictionary<Enum_PtzProtocolType, string>();
           CameraProtocolList.Add(Enum_PtzProtocolType.PELCO_D, "PELCO_D");
           CameraProtocolList.Add(Enum_PtzProtocolType.PELCO_P, "PELCO_P");
           CameraProtocolList.Add(Enum_PtzProtocolType.VISCA, "VISCA");
           CameraProtocolList.Add(Enum_PtzProtocolType.CUSTOM, "CUSTOM");
        }
    }

    public class EnumCameraSpeedClass
    {
        public static Dictionary<int, string> CameraSpeedList{ get; private set; }

        static EnumCameraSpeedClass()
        {
            init();
        }

        public static void init()
        {
            CameraSpeedList = new Dictionary<int, string>();
            // Speeds 0 through 63 are shown as their own value, without the offset used by the
            // address and preset tables.
            for (int cameraSpeed = 0; cameraSpeed < 64; cameraSpeed++)
            {
                CameraSpeedList.Add(cameraSpeed, (cameraSpeed).ToString());
            }
            // 255 is added after the loop as a separate entry outside the 0 to 63 range, giving 65
            // entries in all.
            CameraSpeedList.Add(255, "255");
        }
    }
}
