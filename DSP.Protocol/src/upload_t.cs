/// <summary>
///	    upload_t 상태값에 따른 정의
/// </summary>

namespace DSP.Protocol
{
    public enum upload_t
    {
        /// <summary>
        /// UPLOAD_SENCE is 0 and is the default. The numbers follow declaration order.
        /// </summary>
        UPLOAD_SENCE,		/*idle, audio, idle+frame*/
        UPLOAD_ATS,
        UPLOAD_MEET			/*meeting system*/
    };
}
