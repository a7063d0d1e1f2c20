/*
 * Declares two camera control modes; SerialOrNetwork is the enum's default zero value.
 */
namespace DSP.View.SimpleView
{
    /// <summary>
    /// 摄像机控制方式：串口/网络指令，或ONVIF
    /// </summary>
    public enum CameraMode
    {
        SerialOrNetwork,
        Onvif
    }
}
