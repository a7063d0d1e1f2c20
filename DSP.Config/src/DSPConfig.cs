using System.Xml.Serialization;

namespace DSP.Config
{
    /// <summary>
    /// DSP module basic parameter
    /// </summary>
    public class DSPConfig
    {
        #region attribute
        /// <summary>
        /// name of dsp
        /// </summary>
        [XmlAttribute]
        public string DspName { get; set; }
        /// <summary>
        /// type of dsp
        /// </summary>
        [XmlAttribute]
        public string DspType { get; set; }
        /// <summary>
        /// index of dsp
        /// </summary>
        [XmlAttribute]
        public int DspIndex { get; set; }
        /// <summary>
        /// default tag of dsp
        /// </summary>
        [XmlAttribute]
        public string Tag { get; set; }
        /// <summary>
        /// english tag of dsp
        /// </summary>
        [XmlAttribute]
        public string TagEn { get; set; }
        /// <summary>
        /// traditional tag of dsp
        /// </summary>
        [XmlAttribute]
        public string TagTw { get; set; }
        /// <summary>
        /// default input type
        /// </summary>
        [XmlAttribute]
        public string InputType { get; set; }
        /// <summary>
        /// english input type
        /// </summary>
        [XmlAttribute]
        public string InputTypeEn { get; set; }
        /// <summary>
        /// traditional input type
        /// </summary>
        [XmlAttribute]
        public string InputTypeTw { get; set; }
        #endregion      
    }
}
