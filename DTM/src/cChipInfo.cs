/*
 * Chip description that XmlSerializer reads and writes as three attributes. The constructor
 * defaults (1 MiB flash, "C4", "UnEncrypted") remain for any attribute the XML omits.
 */
using System;
using System.Xml.Serialization;
using DTM;

namespace DTM
{
    public class cChipInfo
    {
        [XmlAttribute("FlashSize")]
        public UInt32 FlashSize { get; set; }
        [XmlAttribute("ChipType")]
        public string strChipType { get; set; }
        //芯片加密 
        [XmlAttribute("ChipStatus")]
        public string strChipStatus { get; set; }
        public cChipInfo()
        {
            FlashSize =1024*1024;
            strChipType = "C4";
            strChipStatus = "UnEncrypted";
        }
    }
}
