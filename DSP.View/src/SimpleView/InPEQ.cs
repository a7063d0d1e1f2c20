/*
 * Reuses OutEQ unchanged, passing all constructor arguments straight through, except that the
 * ChanKind override reports ChanType.INPUT instead of the base class's value.
 */
using DSP.Protocol;
using System.Net;

namespace DSP.View.SimpleView
{
    /// <summary>
    /// 输入PEQ：与输出EQ同样编辑本模块的PEQ（PEQ_5/8/12），表头和通道切换跟随当前输入通道
    /// </summary>
    public class InPEQ : OutEQ
    {
        public InPEQ(IPAddress devIP, int dspIndex, int nsec)
            : base(devIP, dspIndex, nsec)
        {
        }

        protected override ChanType ChanKind
        {
            get { return ChanType.INPUT; }
        }
    }
}
