namespace DSP.Theme.Controls
{
    /// <summary>
    /// 曲线图里一段的滤波器类型。数值与设备的 DSP.Protocol.Enum_EQType 相同（参数字符串里按整数存），
    /// eq_peaking、eq_aspeaking 是图上另加的峰值类型。
    /// </summary>
    public enum EQType
    {
        eq_lpf = 0,
        eq_hpf = 1,
        eq_peaking_eq = 6,
        eq_lowshelf = 7,
        eq_highshelf = 8,
        eq_peaking,
        eq_aspeaking
    }
}
