namespace DSP.View.UserControls.Preview
{
    /// <summary>
    /// 输出PEQ的预览，与输入PEQ的相同
    /// </summary>
    public class us_preview_outPeq : us_preview_inPeq
    {
    }
}
