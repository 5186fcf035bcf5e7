/*
 * Serial-port and firmware-path settings, stored as XML attributes so XmlSerializer can save and
 * reload them. Every value except the auto-RTS flag is text that the caller must parse.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace MeltaTec
{
    //主界面更新参数
    public class FwUpdatePara
    {
        [XmlAttribute("SeriaPortName")]
        public string strPortName { get; set; }
        [XmlAttribute("SeriaBaudRate")]
        public string strBaudRate { get; set; }
        [XmlAttribute("SeriaDataBits")]
        public string strDataBits { get; set; }
        [XmlAttribute("SeriaStopBits")]
        public string strStopBits { get; set; }
        [XmlAttribute("SeriaParity")]
        public string strParity { get; set; }
        [XmlAttribute("AutoRts")]
        public Boolean bAutoRts { get; set; }
        [XmlAttribute("FwPath")]
        public string strFwPath { get; set; }

        /// <summary>
        /// For the XML serializer, which fills the attributes after construction.
        /// </summary>
        public FwUpdatePara() : this("", false, "")
        {
        }

        /// <summary>
        /// The line settings are fixed at 921600 baud, 8 data bits, 1 stop bit and a parity label
        /// meaning none. Only the port, auto-RTS and path come from the caller.
        /// </summary>
        public FwUpdatePara(string port_name, Boolean auto_rts, string path)
        {
            strBaudRate = "921600";
            strDataBits = "8";
            strParity = "无";
            strStopBits = "1";
            strPortName = port_name;
            bAutoRts = auto_rts;
            strFwPath = path;
        }
    }
}
