/*
 * Extends System.Timers.Timer with a fixed-size array of caller objects, an IP address slot and a
 * TimeoutCount value, so state can travel with the timer. The array size is set once per
 * constructor, and only the third constructor attaches a handler and starts the timer.
 */
using System.Net;
using System.Timers;

namespace DSP.Common
{
    #region Timer EvmenixTimer

    public class EvmenixTimer : System.Timers.Timer
    {
        private object[] paramobjs;

        public object GetParamObject(int index)
        {
            // Out-of-range indexes return null instead of throwing, so null can also mean an unset
            // slot.
            if (index >= paramobjs.Length || index < 0)
            {
                return null;
            }
            return paramobjs[index];
        }

        public bool SetParamObject(int index, object val)
        {
            // Out-of-range writes return false and change nothing; the array never grows.
            if (index >= paramobjs.Length || index < 0)
            {
                return false;
            }
            paramobjs[index] = val;
            return true;
        }

        private IPAddress paramstr;

        public IPAddress ParamString
        {
            get { return paramstr; }
            set { paramstr = value; }
        }

        /// <summary>
        /// Defaults to 4; the last constructor replaces it only for values 1 through 99.
        /// </summary>
        public int TimeoutCount = 4;

        public EvmenixTimer()
            : base()
        {
            paramobjs = new object[1];
        }

        public EvmenixTimer(double interval, uint maxparams)
            : base(interval)
        {
            paramobjs = new object[maxparams];
        }

        public EvmenixTimer(IPAddress ip, double interval, ElapsedEventHandler ev, params object[] param)
            : base(interval)
        {
            paramobjs = new object[param.Length];
            for (int i = 0; i < param.Length; i++)
            {
                paramobjs[i] = param[i];
            }
            this.Elapsed += ev;
            this.ParamString = ip;

            // Enabling comes last, so the handler and address are already set when Elapsed first
            // fires.
            this.Enabled = true;
        }

        public EvmenixTimer(double interval, int timeoutCount, uint maxparams)
            : base(interval)
        {
            paramobjs = new object[maxparams];
            if (timeoutCount > 0 && timeoutCount < 100)
            {
                this.TimeoutCount = timeoutCount;
            }
        }
    }

    #endregion
}
