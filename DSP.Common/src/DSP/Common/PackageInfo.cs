/*
 * Plain data holders for package branding and settings: logo, company details in cn/en pairs, an
 * about image, version, default language and DevID.
 */
namespace DSP.Common
{
    public class PackageInfo
    {
        public logo logo;
        public companyInfo companyInfo;
        public aboutLogo aboutLogo;
        public string version;
        public Enum_Language defaultLanguage;
        public string DevID;
        /// <summary>
        /// The nested objects are created here so they are non-null right after construction;
        /// version and DevID stay null until set.
        /// </summary>
        public PackageInfo() 
        {
            logo = new logo();
            companyInfo = new companyInfo();
            aboutLogo = new aboutLogo();
        }
    }

    public class companyInfo
    {
        public string name_cn;
        public string name_en;
        public string website_cn;
        public string website_en;
        public string tel_cn;
        public string tel_en;
        public string hotline_cn;
        public string hotlien_en;
        public string productModel;
        public string copyright;
        public string dcp1Model;
        public string dcc3Model;
    }

    public class aboutLogo 
    {
        public string imageData;
        public int width;
    }

    /// <summary>
    /// EN is value zero, so an unset defaultLanguage is EN.
    /// </summary>
    public enum Enum_Language { EN, CN, TW };
}
