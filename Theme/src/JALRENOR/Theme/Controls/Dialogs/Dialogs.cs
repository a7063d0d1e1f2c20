namespace JALRENOR.Theme.Controls.Dialogs
{
    // 与 DSP.Theme 的对话框相同，这里只是 JALRENOR 界面所用的名字。
    public class ChildWindow : DSP.Theme.Controls.Dialogs.ChildWindow { }

    public class PopupWindow : DSP.Theme.Controls.Dialogs.PopupWindow { }
}
