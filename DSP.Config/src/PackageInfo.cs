namespace DSP.Config
{
    /// <summary>
    /// 定制化类型
    /// </summary>
    public class PackageInfo
    {
        /// <summary>
        /// 定制logo
        /// </summary>
        public logo logo = null;

        /// <summary>
        /// 公司信息
        /// </summary>
        public companyInfo companyInfo = null;

        /// <summary>
        /// 关于公司logo
        /// </summary>
        public aboutLogo aboutLogo = null;

        /// <summary>
        /// 版本号
        /// </summary>
        public string version;
        
        /// <summary>
        ///默认语言 
        /// </summary>
        public Enum_Language defaultLanguage;

        public string DevID;

        /// <summary>
        /// Sub-objects are created eagerly, so a JSON document that leaves them out still yields
        /// non-null members.
        /// </summary>
        public PackageInfo()
        {
            logo = new logo();
            companyInfo = new companyInfo();
            aboutLogo = new aboutLogo();
        }
    }
    /// <summary>
    /// PC定制化Logo信息类
    /// </summary>
    public class logo
    {
        /// <summary>
        /// ico数据
        /// </summary>
        public string iconData;

        /// <summary>
        /// Logo图片路径
        /// </summary>
        public string logoData;

        /// <summary>
        /// 顶部Logo定位高度
        /// </summary>
        public int margin_top;

        /// <summary>
        /// 顶部Logo高度
        /// </summary>
        public int height;
    }

    /// <summary>
    /// 副厂信息类
    /// </summary>
    public class companyInfo
    {
        /// <summary>
        /// Only name_en is read by the code shown, in PresetFileExt; it must not be null once
        /// package data is loaded.
        /// </summary>
        public string name_cn;
        public string name_en;
        public string website_cn;
        public string website_en;
        public string tel_cn;
        public string tel_en;
        public string hotline_cn;
        /// <summary>
        /// Field name spelled "hotlien"; JSON keys must match this spelling to bind.
        /// </summary>
        public string hotlien_en;
        public string productModel;
        public string copyright;
        /// <summary>
        /// 4AEC Dante型号  
        /// </summary>
        public string dcp1Model;
        /// <summary>
        /// 4AEC 型号
        /// </summary>
        public string dcc3Model;
    }
    /// <summary>
    /// 关于Logo类
    /// </summary>
    public class aboutLogo
    {
        /// <summary>
        /// Image data and display width for the about screen.
        /// </summary>
        public string imageData;
        public int width;
    }
}
