namespace DSP.Config
{
    /// <summary>
    /// Empty base type with only a parameterless constructor; it holds no state and imposes nothing
    /// on derived types.
    /// </summary>
    public class ConfigBase
    {
        public ConfigBase()
        {
        }
    }
}
