/*
 * Describes a design target: screen size, pixel density, idiom, platform and device identity.
 */
namespace DSP.Models
{
    /// <summary>
    /// 界面设计模板：目标设备的分辨率、像素密度与平台
    /// </summary>
    [System.Serializable]
    public class DesignerTemplate
    {
        public int MWidth { get; set; }
        public int MHeight { get; set; }
        public float Density { get; set; } = 1;
        public Enum_DeviceIdom DeviceIdom { get; set; }
        public Enum_DevicePlatform DevicePlatform { get; set; }
        public string DeviceName { get; set; }
        public string IPAddr { get; set; }
        public bool IsDefault { get; set; }

        public DesignerTemplate Clone()
        {
            // Every member is a value type or a string, so the shallow copy shares nothing mutable
            // with the original.
            return (DesignerTemplate)MemberwiseClone();
        }

        public void SetData(DesignerTemplate template)
        {
            // Copies all eight properties into this instance and keeps its reference, unlike
            // Clone, which returns a new object.
            MWidth = template.MWidth;
            MHeight = template.MHeight;
            Density = template.Density;
            DeviceIdom = template.DeviceIdom;
            DevicePlatform = template.DevicePlatform;
            DeviceName = template.DeviceName;
            IPAddr = template.IPAddr;
            IsDefault = template.IsDefault;
        }
    }
}
