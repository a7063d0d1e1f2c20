/*
 * XML-serializable records. VerConfig holds one version's name, local and DANTE channel counts and
 * a device type number, and ConfigHelper.VerConfigs reads a list of them. AppInfoConfig holds
 * brand, version and contact strings plus a list of IconInfo items. Every scalar property is
 * written as an attribute on its element rather than as a child element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DSP.Config
{
    public class VerConfig
    {
        [XmlAttribute]
        public string VerName { get; set; }

        [XmlAttribute]
        public int InLocalNum { get; set; }
        [XmlAttribute]
        public int InDanteNum { get; set; }
        [XmlAttribute]
        public int OutLocalNum { get; set; }
        [XmlAttribute]
        public int OutDanteNum { get; set; }
        /// <summary>
        /// A plain int rather than EnumDeviceType, so cast it before comparing it with enum
        /// members.
        /// </summary>
        [XmlAttribute]
        public int DeviceType { get; set; }
    }

    /// <summary>
    /// XmlSerializer does not accept XmlAttribute on a list, so Icons is serialized as an element
    /// array.
    /// </summary>
    public class AppInfoConfig
    {
        [XmlAttribute]
        public string Brand { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public string Model { get; set; }

        [XmlAttribute]
        public string Hotline { get; set; }
        [XmlAttribute]
        public string Tel { get; set; }
        [XmlAttribute]
        public string Website { get; set; }

        [XmlArray]
        public List<IconInfo> Icons { get; set; }
    }
    public class IconInfo
    {
        [XmlAttribute]
        public string IconData { get; set; }

        [XmlAttribute]
        public string Width { get; set; }
        [XmlAttribute]
        public string Height { get; set; }
    }
}
