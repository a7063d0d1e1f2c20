/*
 * Holds the per-device channel state: three lists of boolean notify values, plus the device
 * address, device name and four channel counts. The constructor sets each count to 16 and then
 * fills the lists. The input and output lists get 32 entries each, while the preset list gets 16.
 */
using DSP.Models;
using System.Collections.Generic;
using System.Net;

namespace DSP.View.Dialogs
{
    public class ChanUserValueInfo
    {
        public List<NotifyValue<bool>> _listInputValues;
        public List<NotifyValue<bool>> _listOutputValue;
        public List<NotifyValue<bool>> _listPresetValue;

        public IPAddress IPAddr;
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

            InLocal_num = 16;
            InDante_num = 16;
            OutLocal_num = 16;
            OutDante_num = 16;

            InitData();
        }
        private void InitData()
        {
            for (int i = 0; i < 32; i++)
            {
                _listInputValues.Add(new NotifyValue<bool>());
                _listOutputValue.Add(new NotifyValue<bool>());
                // The preset list stops at 16 entries, while the input and output lists keep
                // growing to 32.
                if (i < 16)
                {
                    _listPresetValue.Add(new NotifyValue<bool>());
                }
            }
        }
    }
}
