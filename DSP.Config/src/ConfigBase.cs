namespace DSP.Config
{
    /// <summary>
    /// Empty base type with only a parameterless constructor; it holds no state and imposes nothing
    /// on derived types. Callers reach ConfigHelper's static members through it
    /// (ConfigBase.DefaultData, ConfigBase.StopwatchTimer, ConfigBase.TemplateConfigFileName).
    /// </summary>
    public class ConfigBase : ConfigHelper
    {
        public ConfigBase()
        {
        }
    }
}
