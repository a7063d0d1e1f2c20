namespace DSP.Theme.Controls
{
    /// <summary>
    /// 曲线图上一段的 Q 值拖动柄（每段左右各一个）。
    /// </summary>
    public class QParam
    {
        public bool isLeft;
        public bool isShow;
        public int index;
        public System.Windows.Rect rectPoint;
    }
}
