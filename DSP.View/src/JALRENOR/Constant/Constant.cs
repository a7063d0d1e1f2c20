namespace JALRENOR.Constant
{
    /// <summary>
    /// Language resource keys; each key is the member's own name.
    /// </summary>
    public static class Constant
    {
        public const string STRKEY_PROPERTIES_BORDERCOLOR = "STRKEY_PROPERTIES_BORDERCOLOR";
        public const string STRKEY_PROPERTIES_FOREFONTCOLOR = "STRKEY_PROPERTIES_FOREFONTCOLOR";
        public const string STRKEY_PROPERTIES_BACKCOLOR = "STRKEY_PROPERTIES_BACKCOLOR";
    }
}
