/*
 * Declares an enum with exactly two values, Step1 and Step2.
 */
namespace JALRENOR.Protocol
{
    public enum UILoadStatus
    {
        /// <summary>
        /// Step1 is 0, so an unset field of this type reads as Step1.
        /// </summary>
        Step1,
        Step2
    }
}
