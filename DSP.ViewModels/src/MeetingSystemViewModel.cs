/*
 * Returns the meeting-system model for a device, if it has a main DSP module; otherwise it returns
 * null, and on any error it builds a new model for that IP.
 */
using DSP.Models;
using SimpleMvvmToolkit;
using System;
using System.Net;

namespace DSP.ViewModels
{
    /// <summary>
    /// 显示会议系统设置界面
    /// </summary>
    public class MeetingSystemViewModel
    {
        public static MeetingSystemModel MeetingSystemModel(IPAddress DevIP)
        {
            try
            {
                DSP.Config.DspModule dspModule = DSP.Config.DSPParamConfigCollection.GetDspModule(DevIP, DSP.Config.EnumDspType.MainDsp);
                if (dspModule != null)
                {
                    // Returns the model already kept in the device's parameter manager, so edits
                    // made through it reach the shared state.
                    return ParamManagerCollection.DicParamManager[DevIP].meetingSystemFollowModel;
                }
                return null;
            }
            catch (Exception)
            {
                // A lookup failure, such as a device with no DicParamManager entry, yields a new
                // model that is not stored in the parameter manager.
                return new MeetingSystemModel(DevIP);
            }
        }
    }
}
