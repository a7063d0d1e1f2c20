namespace DSP.View.Dialogs
{
    /// <summary>
    /// CMDHelper
    /// </summary>
    public partial class CMDHelper : global::System.Windows.Window, global::System.Windows.Markup.IComponentConnector
    {
        [global::System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        [global::System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(global::System.IntPtr hwnd, int wMsg, int wParam, int lParam);
    }
}
