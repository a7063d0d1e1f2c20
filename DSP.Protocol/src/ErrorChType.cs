/*
 * Names four channel kinds, LOCAL and DANTE, each split into RX and TX; ChNumException carries
 * one.
 */
namespace DSP.Protocol
{
    public enum ErrorChType
    {
        LOCAL_RX,
        DANTE_RX,
        LOCAL_TX,
        DANTE_TX,
        
    }
}
