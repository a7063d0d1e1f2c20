/*
 * AFC parameter codes numbered upward from 1 in declared order, so FB_THRS is 11.
 */
namespace DSP.Config
{
    public enum AFCPara
    {
        FB_BYPASS = 1,
        FB_FLT_FREQ,
        FB_FLT_GAIN,
        FB_FLT_Q,
        FB_FLT_TYPE,
        FB_STEP,
        FB_CLEAR,
        FB_PANIC,
        FB_FLT_DEPTH,   //12th的Depth参数
        FB_FLT_Modle,   //扩展AFC选择参数
        FB_THRS //自适应AFC模式参数
    }
}
