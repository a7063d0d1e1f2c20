using System;

namespace DSP.User.Models
{
    /// <summary>
    /// 边框：只有基类的尺寸、背景、圆角和边框
    /// </summary>
    [Serializable]
    public class UserBorder : UserBase
    {
    }
}
