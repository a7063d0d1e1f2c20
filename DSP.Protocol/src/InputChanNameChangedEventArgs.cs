/*
 * Event payload pairing a channel index, zero unless set, with a name that stays null until
 * assigned.
 */
using System;

namespace DSP.Protocol
{
    public class InputChanNameChangedEventArgs : EventArgs
    {
        public int ChanIndex { get; set; } = 0;
        public string ChanName { get; set; }
    }
}
