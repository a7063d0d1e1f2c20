namespace DSP.Config
{
    /// <summary>
    /// Implicit values from 0, so AFC_EXT is 32 and NULL is pinned to 33; inserting a member shifts
    /// every later code.
    /// </summary>
    public enum EnumDspType
    {
        INPUTSOURCE,
        OUTPUTSOURCE,
        EXPANDER,
        COMPRESS,
        AGC,
        PEQ_5,
        PEQ_8,
        PEQ_12,
        AFC_8,
        AFC_12,
        AFC_16,
        AUTOMIXER,
        /// <summary>
        /// Gate-mode automixer; it is listed with AUTOMIXER in DicDspType but has no entry in the
        /// CPU or memory maps.
        /// </summary>
        GATE_AUTOMIXER,//调试软件Gate模式下的AM
        AECSELECTOR,
        AEC1,
        AEC2,
        AEC3,
        AEC4,
        ANSSELECTOR,
        ANS,
        MAINMIXER,
        XOVER,
        DELAY,
        DUCKER,
        GATE,
        SPL,
        GEQ_10,
        GEQ_15,
        GEQ_31,
        LIMITER,
        SYSTEMSETTING,
        MAIN,
        AFC_EXT,
        NULL = 33
    }
}
