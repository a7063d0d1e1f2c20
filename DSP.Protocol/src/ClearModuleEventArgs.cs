/*
 * Event payload carrying one channel index, which is zero unless set.
 */
using System;

namespace DSP.Protocol
{
    public class ClearModuleEventArgs : EventArgs
    {
        public int ChanIndex { get; set; } = 0;
    }
}
