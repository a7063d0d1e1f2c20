namespace DSP.View.Dialogs
{
    /// <summary>
    /// Language resource keys; each key is the member's own name.
    /// </summary>
    public static class StringId
    {
        public const string STR_WND_SHEIGHT_MIC_STATUS_WFZXYQ = "STR_WND_SHEIGHT_MIC_STATUS_WFZXYQ";
        public const string STR_WND_SAV_ERROR = "STR_WND_SAV_ERROR";
        public const string STR_TEST_IP_ERROR = "STR_TEST_IP_ERROR";
    }
}
