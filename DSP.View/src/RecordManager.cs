/*
 * Holds one device's channel state: its IP address, name, four channel counts, and three lists of
 * boolean NotifyValue flags for inputs, outputs and presets.
 */
using DSP.Models;
using DSP.Theme.Controls;
using DSP.Theme.Resources;
using DSP.View.Route;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DSP.View
{
    public class ChanUserValueInfo
    {
        public List<NotifyValue<bool>> _listInputValues;
        public List<NotifyValue<bool>> _listOutputValue;
        public List<NotifyValue<bool>> _listPresetValue;
        public System.Net.IPAddress IPAddr;
        public string DevName;
        public int InLocal_num;
        public int InDante_num;
        public int OutLocal_num;
        public int OutDante_num;

        public ChanUserValueInfo()
        {
            _listInputValues = new List<NotifyValue<bool>>();
            _listOutputValue = new List<NotifyValue<bool>>();
            _listPresetValue = new List<NotifyValue<bool>>();
            this.InLocal_num = 16;
            this.InDante_num = 16;
            this.OutLocal_num = 16;
            this.OutDante_num = 16;
            // The counts are set to 16 first, then init fills the lists, which must already exist
            // by this point.
            init();
        }
        void init()
        {
            // List sizes are literals (32 input flags, 32 output flags, 16 preset flags), not
            // taken from the *_num fields, so changing those fields later does not resize the
            // lists.
            for (int i = 0; i < 32; i++)
            {
                _listInputValues.Add(new NotifyValue<bool>());
                _listOutputValue.Add(new NotifyValue<bool>());
                if (i < 16)
                {
                    _listPresetValue.Add(new NotifyValue<bool>());
                }
            }
        }
    }
}
