// Stand-in for the DES decryption of the brand id (PackageInfo.DevID, read by
// DSP.ViewModels.DeviceListViewModel). The key is not part of this source, so nothing is decoded:
// Decrypt gives no text, no brand id parses from it, and the brand check keeps every device out.
namespace DSP.Common
{
    public class DESEncrypt
    {
        public static string Decrypt(string text)
        {
            return string.Empty;
        }
    }
}
