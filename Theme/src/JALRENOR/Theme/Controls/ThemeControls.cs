/*
 * Each class derives from the DSP.Theme control of the same name and adds no members, so any
 * change to the DSP type carries over here unchanged.
 */
namespace JALRENOR.Theme.Controls
{
    // 与 DSP.Theme 的同名控件相同，这里只是 JALRENOR 界面所用的名字。
    public class CornerButton : DSP.Theme.Controls.CornerButton { }

    public class CycleButton : DSP.Theme.Controls.CycleButton { }

    public class MetroProgressBar : DSP.Theme.Controls.MetroProgressBar { }

    public class MetroTabControl : DSP.Theme.Controls.MetroTabControl { }

    public class MyRadioButton : DSP.Theme.Controls.MyRadioButton { }

    public class MyTextBox : DSP.Theme.Controls.MyTextBox { }
}
