/// <summary>
/// file     meet_response_type.cs
/// 	meet_response_type 상태값에 따른 정의
/// </summary>
namespace DSP.Protocol
{

    public enum meet_response_type
    {
        /// <summary>
        /// REQUEST is 0, so an unset meet_response_type field reads as REQUEST.
        /// </summary>
        REQUEST,		/*REQUEST default value*/
        REPORT			/*REPORT*/
    };
}
