namespace DSP.Config
{
    /// <summary>
    /// Code 8 is skipped: Ch_Min is 9, Ch_Max 10 and Ch_OutputType 11.
    /// </summary>
    public enum OutputPara
    {
        /// <summary>
        /// Ch gain
        /// </summary>
        Ch_gain = 1,

        /// <summary>
        /// Mute mark
        /// </summary>
        Ch_mute,

        /// <summary>
        /// Ch name
        /// </summary>
        Ch_name,

        /// <summary>
        /// Polarized
        /// </summary>
        Ch_pol,

        /// <summary>
        /// Sensitivity 
        /// </summary>
        Ch_Sens,

        /// <summary>
        /// Step
        /// </summary>
        Ch_Step,

        /// <summary>
        /// Link
        /// </summary>
        Ch_Link,

        /// <summary>
        /// Min
        /// </summary>
        Ch_Min = 9, //新增

        /// <summary>
        /// Max
        /// </summary>
        Ch_Max, //新增

        /// <summary>
        /// OutputType
        /// </summary>
        Ch_OutputType
    }
}
