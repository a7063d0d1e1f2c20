/*
 * Keeps one static table of Recorder arrays for each device address, shared by every instance and
 * caller.
 */
using System.Net;
using System.Timers;
using DSP.Models;
using DSP.Protocol;
using DSP.User;
using DSP.Theme;
using DSP.Common;
using SimpleMvvmToolkit;

namespace DSP.ViewModels
{
    public class RecorderViewModel
    { 
    
        public RecorderViewModel(){}

        public static System.Collections.Generic.Dictionary<IPAddress, Recorder[]> DicRecorders = new System.Collections.Generic.Dictionary<IPAddress, Recorder[]>();
             
    }
}
