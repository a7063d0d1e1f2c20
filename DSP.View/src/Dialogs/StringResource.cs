namespace DSP.View.Dialogs
{
    /// <summary>
    /// Language resource keys; each key is the member's own name.
    /// </summary>
    public static class StringResource
    {
        public const string All = "All";
        public const string ErrorIPAddress1 = "ErrorIPAddress1";
        public const string ErrorIPAddress2 = "ErrorIPAddress2";
    }
}
