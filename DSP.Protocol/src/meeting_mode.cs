namespace DSP.Protocol
{
    /// <summary>
    /// 마이크 사용 방식
    /// </summary>
    public enum meeting_mode
    {
        /// <summary>
        /// ATS_AUTOMIXER is 0 and is the default for a new meeting_mode.
        /// </summary>
        ATS_AUTOMIXER,
        MEETING_SYSTEM
    }
}
