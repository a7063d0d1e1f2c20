using System;

namespace DSP.Config
{
    /// <summary>
    /// Equalizer parameter enumeration.
    /// </summary>
    public enum EQPara
    {
        /// <summary>
        /// ByPass
        /// </summary>
        ByPassAll = 1,
        /// <summary>
        /// Per-band bypass is 2, after the whole-module ByPassAll at 1.
        /// </summary>
        Bypass,

        /// <summary>
        /// Frequency
        /// </summary>
        Freq,

        /// <summary>
        /// Gain
        /// </summary>
        Gain,

        /// <summary>
        /// Q factor
        /// </summary>
        Q,

        /// <summary>
        /// Type
        /// </summary>
        EQType,

        /// <summary>
        /// Reset
        /// </summary>
        Reset
    }
}
