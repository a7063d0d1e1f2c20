/*
 * Base message whose Type number picks the subclass DistributeMsg casts to.
 */
using System;

namespace DSP.Models
{
    public class DanteApiMsgBase
    {
        public DanteApiMsgBase()
        {
        }

        public int Type { get; set; }
    }
}
