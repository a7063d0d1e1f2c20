namespace DSP.View.AES67
{
    /// <summary>
    /// AES67(Digisyn)设备文本命令（UTF-8 JSON，发往设备 9995 端口）的前后缀；
    /// 与设备上线信息 {"ops":"RecvDevicesAllInfo","name":..,"ip":..} 同一格式
    /// </summary>
    public static class PopConst
    {
        /// <summary>
        /// 修改设备名：前缀 + 新名称 + 后缀
        /// </summary>
        public const string SetDevNamePre = "{\"ops\":\"SetDevName\",\"name\":\"";
        public const string SetDevNameSuff = "\"}";
    }
}
