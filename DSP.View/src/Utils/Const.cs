namespace DSP.View.Utils
{
    public static class Const
    {
        /// <summary>
        /// Keys of the appSettings in App.config.
        /// </summary>
        public static class Config
        {
            public const string APPCONFIG_SCHEME_ID = "SchemeId";
        }
    }
}
