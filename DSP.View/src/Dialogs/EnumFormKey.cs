namespace DSP.View.Dialogs
{
    /// <summary>
    /// Language resource keys; each key is the member's own name.
    /// </summary>
    public static class EnumFormKey
    {
        public const string LOGINWND_LOGIN_FAILES_TIP = "LOGINWND_LOGIN_FAILES_TIP";
        public const string WNDPWD_CHECKNEWPWD = "WNDPWD_CHECKNEWPWD";
    }
}
