/*
 * Holds device-programming options for XML settings: flash size, run after programming, erase
 * before download, log display, chip type and chip status. strBinFilePath has no XmlAttribute, so
 * XmlSerializer writes it as an element. Defaults are a flash size of 0x100000 (1,048,576 bytes),
 * all flags false, and fixed chip type and status strings.
 */
using System;
using System.Xml.Serialization;

namespace DTM
{
    public class UserSetJLink
    {
        [XmlAttribute("ChipFlashSize")]
        public UInt32 FlashSize
        {
            get;
            set;
        }
        
        [XmlAttribute("ProgramEndRun")]
        public bool bJlinkProgramEndRun
        {
            get;
            set;
        }

        [XmlAttribute("EraseFlashBeforDownLoad")]
        public bool bEraseFlashBeforDownLoad
        {
            get;
            set;
        }

        [XmlAttribute("ShowJlinkLog")]
        public bool bShowJlinkLog
        {
            get;
            set;
        }

        public string strBinFilePath;

        [XmlAttribute("ChipType")]
        public string strChipType
        {
            get;
            set;
        }

        [XmlAttribute("ChipStatus")]
        public string strChipStatus
        {
            get;
            set;
        }

        public UserSetJLink()
        {
            strBinFilePath = "";
            FlashSize = 0x100000;
            bJlinkProgramEndRun = false;
            bEraseFlashBeforDownLoad = false;
            bShowJlinkLog = false;
            strChipType = "C4";
            strChipStatus = "UnEncrypted";
        }
    }
}
