/*
 * Holds two static maps from MeetingControlType to display labels, each built once by its static
 * constructor. The first offers RS232, ViscaIP, UDP and TCP; the second offers the same labels
 * without ViscaIP.
 */
using System.Collections.Generic;
using DSP.Models;

namespace DSP.ViewModels
{
    public class EnumMeetingCtronlTypeClass
    {
        public static Dictionary<MeetingControlType, string> MeetingControlDic { get; private set; }
        static EnumMeetingCtronlTypeClass()
        {
            Init();
        }
        static void Init()
        {
            MeetingControlDic = new Dictionary<MeetingControlType, string>();
            MeetingControlDic.Add(MeetingControlType.RS232, "RS232");
            MeetingControlDic.Add(MeetingControlType.ViscaIP, "ViscaIP");
            MeetingControlDic.Add(MeetingControlType.UDP, "UDP");
            MeetingControlDic.Add(MeetingControlType.TCP, "TCP");
        }
    }
    /// <summary>
    /// A list bound to this map cannot offer ViscaIP. Looking it up here throws
    /// KeyNotFoundException.
    /// </summary>
    public class EnumMeetingStysCtronlTypeClass
    {
        public static Dictionary<MeetingControlType, string> MeetingControlDic { get; private set; }
        static EnumMeetingStysCtronlTypeClass()
        {
            Init();
        }
        static void Init()
        {
            MeetingControlDic = new Dictionary<MeetingControlType, string>();
            MeetingControlDic.Add(MeetingControlType.RS232, "RS232");
            MeetingControlDic.Add(MeetingControlType.UDP, "UDP");
            MeetingControlDic.Add(MeetingControlType.TCP, "TCP");
        }
    }
}
