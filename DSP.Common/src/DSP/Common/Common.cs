/*
 * Declares shared types: a one-byte high/low-pass selector, a crossover type whose values run 0
 * through 10 in declared order, and a byte serialization contract.
 */
namespace DSP.Common
{
    public enum EnumFilterType : byte
    {
        HIGH_PASS_FILTER = 0,
        LOW_PASS_FILTER = 1,
    }

    public enum EnumXOverType : int
    {
        Butterworth_6dB = 0,
        Butterworth_12dB,
        Butterworth_18dB,
        Butterworth_24dB,
        Bessel_12dB,
        Bessel_18dB,
        Bessel_24dB,
        Linkwitz_12dB,
        Linkwitz_24dB,
        Linkwitz_36dB,
        Linkwitz_48dB,
    }

    public interface IStruct
    {
        byte[] ToBytes();
        /// <summary>
        /// The ref position lets a read move the caller's offset.
        /// </summary>
        void FromBytes(byte[] data, ref int position);
        void FromBytes(byte[] data);
    }
}
