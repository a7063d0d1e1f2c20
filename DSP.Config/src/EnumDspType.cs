/*
 * Module type codes used as keys in ConfigHelper's tables and for module lookups. The values are
 * implicit, counting from 0 in declared order.
 */
namespace DSP.Config
{
    public enum EnumDspType
    {
        /// <summary>
        /// INPUTSOURCE is 0 and each later name adds one, so inserting or reordering names above
        /// NULL changes the number of every name that follows.
        /// </summary>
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
        /// <summary>
        /// The explicit 33 equals the implicit count at this point, since AFC_EXT is 32.
        /// </summary>
        NULL = 33,
        // Names used by the screens and models of other versions; appended after NULL so the codes
        // above keep their values.
        AEC, AEC0, AECRef, AEC_CONTROL, AEC_EXT, AEC_MATRIX_MIXER, AFC, AFC_1, AFC_2, AFC_3, ANS1,
        /// <summary>
        /// The names after NULL count on implicitly from 34 (AEC is 34), so ANS_MATRIX_MIXER on
        /// this line is 45. Similar names such as AEC and AEC1 are separate values.
        /// </summary>
        ANS_MATRIX_MIXER, AUTOMIX, AUTO_MIX, AdaptivePEQ, Audio3A, Audio3AV3, AudioDelay,
        AudioExpander, AudioGain, AutoGateMixer, AutoMixer_Gating, BQ0, BQ1, BQ2, COM, COMP,
        CONTINUNOUS_SPL, CROSSOVER, Comp, Compressor, Crossover28, DC, DSP_AUTOMIXER, DSP_CONF_AM,
        DSP_DELAY, DSP_GATING_AUTOMIXER, DSP_GEQ, DSP_GEQ2, DSP_GEQ2STEP1, DSP_LIMITER, DSP_NULL,
        DSP_PEQ, DSP_SPK, DSP_XOVER2, Dsp64_COMPEX, Dsp64_CROSSOVER, Dsp64_DELAY, Dsp64_EXPANDER,
        Dsp64_HPEQ, Dsp64_INPUT, Dsp64_LPEQ, Dsp64_MAXLIMIT, Dsp64_MIXER, Dsp64_OUTPUT, Dsp64_PEQ,
        Dsp64_SYSTEM, EQ0, EQ1, EQ2, EQ3, EXP, Exp, Extern, FB1, FB2, FB3, FEEDBACK1, FEEDBACK2,
        FEEDBACK3, FILTER, FIR, FSAFC, FeedBack10BandPEQ, FeedBack1BandNotchEQ, FeedBackDelete,
        Feedback12, Feedback16, Feedback8, GATEMIX, GATING, GATING_AUTOMIXER, GEQ_30, INPUT,
        INPUT_AFC_12MIC, INPUT_AFC_16MIC, INPUT_AFC_8MIC, INPUT_AGC, INPUT_COMPRESS, INPUT_DELAY,
        INPUT_DUCKER, INPUT_EXPANDER, INPUT_GATE, INPUT_GEQ_10SEG, INPUT_GEQ_15SEG, INPUT_GEQ_31SEG,
        INPUT_PEQ, INPUT_PEQ_HPF, INPUT_PEQ_LPF, INPUT_SPL, In31BandGEQ, In3BandEQHPF, In3BandEQLPF,
        In3BandGEQ, In62BandGEQ, In6BandEQ, InOutCut, InOutMute, InPEQ12, InPEQ5, InPEQ8, Input,
        InputChannel, LIMIT, Limit, LittleAutomixer, MATRIX_MIX, MATRIX_MIXER, MICMIX, MIXER, MIXERDA,
        MainDsp, Matrix, Mute, NONE, NSSELECTOR, NoRef, OUTLIMITER, OUTPUT, OUTPUTSETTING,
        OUTPUT_SETTING, OutCrossover, OutLimit, Output, OutputChannelNr, PEQ, PEQ1, PEQ2, PEQ3, PEQ_1,
        PEQ_2, PEQ_3, PREFIX_PROC_CPU1_ANS_1, PREFIX_PROC_CPU1_ANS_2, PREVIEW, PRO3A, PRO3A2,
        PROC_CPU1_AUTOMIXER_1, PROC_CPU1_AUTOMIXER_2, PROC_CPU2_DYNAMIC_GAIN, PROC_MATRIXMIXER,
        RTANPEQ, SOFT, SYSTEM, SYSTEM_SET, UNKOWN_BLOCK, UseRef
    }
}
