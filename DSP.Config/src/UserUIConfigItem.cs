/*
 * Per-device settings record holding an address, a name, channel lists, numbered presets, route
 * and player flags, and four integer fields.
 */
using System;
using System.Net;
using System.Collections.Generic;

namespace DSP.Config
{
    [Serializable]
    public class UserUIConfigItem
    {
        public IPAddress DeviceIP { get; set; }
        public string DeviceName { get; set; }
        public List<int> InputChans { get; set; }
        public List<int> OutputChans { get; set; }
        /// <summary>
        /// Maps an integer key to a string; keys are unique per device because Dictionary rejects
        /// duplicates.
        /// </summary>
        public Dictionary<int, string> Presets { get; set; }
        public bool HasRoute { get; set; }
        public bool HasPlayer { get; set; }
        public string PlayerName { get; set; }

        public int InLocal_num { get; set; }
        public int InDante_num { get; set; }
        public int OutLocal_num { get; set; }
        public int OutDante_num { get; set; }

    }
}
