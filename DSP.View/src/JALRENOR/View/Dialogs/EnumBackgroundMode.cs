namespace JALRENOR.View.Dialogs
{
    /// <summary>
    /// UserImage.BackgroundMode: 0 = colour (MBackground), 1 = image (ImageData).
    /// </summary>
    public enum EnumBackgroundMode
    {
        COLOR = 0,
        IMAGE = 1
    }
}
