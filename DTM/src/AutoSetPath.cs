/*
 * Loads and stores program settings as XML files beside the executable, using XmlSerializer over a
 * FileStream that a finally block closes on every path. UserSetPro keeps the file paths in static
 * fields shared by its static methods. The main settings use FileName, and the multi-send
 * parameters use MultiSendParaFileName, which GetMultiSettings and SaveMultiSettings overwrite
 * with the caller's path on each call. Readers log any exception through DebugCheck.WriteErrLog
 * and return null, and writers log it and return false. UserSetSeria maps serial, display and send
 * options to named XML attributes, and DeveloperOption holds four option values; both set their
 * starting values in their constructors.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;

namespace DTM
{
    public class UserSetPro
    {
        //config xml file path
        public static readonly string DefaultConfigFileName = Application.StartupPath + "\\" + Assembly.GetExecutingAssembly().GetName().Name + ".xml";
        /// <summary>
        /// The starting value is the assembly name plus "Test.xml", for example MyApp becomes
        /// MyAppTest.xml. It is not readonly because GetMultiSettings and SaveMultiSettings replace
        /// it with the last path they used, so after any such call it no longer holds this default.
        /// </summary>
        public static string MultiSendParaFileName = Application.StartupPath + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "Test.xml";
        /// <summary>
        /// GetSettings and SaveSettings both read this path. It starts as DefaultConfigFileName,
        /// and reassigning it redirects every later load and save of the main settings.
        /// </summary>
        public static string FileName = DefaultConfigFileName;

        /// <summary>
        /// Reset the program configuration,set the default config
        ///   
        /// </summary>
        /// <returns> return the defalut configuration </returns>
        public static UserSet ResetSettings()
        {
            UserSet data = new UserSet();
            // The defaults come from UserSet's own constructor and are written to FileName at
            // once. The new object is returned even if SaveSettings reports false.
            SaveSettings(data);
            return data;
        }

        /// <summary>
        /// get the user setting xml file config 
        /// </summary> 
        /// <returns> return the value  of user config </returns>
        public static UserSet GetSettings()
        {
            UserSet data = null;
            XmlSerializer serializer = new XmlSerializer(typeof(UserSet));
            FileStream fsUserSet = null;
            try
            {
                // OpenOrCreate creates a missing file empty instead of throwing. Deserializing
                // that empty stream then throws, so a first run ends in the catch, returns null
                // and leaves a zero-length file at FileName.
                fsUserSet = new FileStream(UserSetPro.FileName, FileMode.OpenOrCreate);
                data = (UserSet)serializer.Deserialize(fsUserSet);
            }
            catch (Exception er)
            {
                DebugCheck.WriteErrLog("GetSettings", er);
                // Any failure gives null, whether the file is locked, the XML is malformed or the
                // content does not match UserSet, so callers must handle a null result.
                data = null;
            }
            finally
            {
                // The stream is null when the FileStream constructor itself threw. Otherwise
                // closing here releases the file handle after both success and failure.
                if (fsUserSet != null)
                {
                    fsUserSet.Close();
                }
            }
            return data;
        }

        /// <summary>
        /// set the user setting xml file config 
        /// </summary>
        /// <param name="data"> the configuraiton need to save</param>
        /// <returns></returns>
        public static bool SaveSettings(UserSet data)
        {
            bool bRet = false;
            XmlSerializer serializer = new XmlSerializer(typeof(UserSet));
            FileStream fsRevSend = null;
            try
            {
                // Create truncates an existing file or makes a new one, so each save replaces the
                // whole document rather than merging into it.
                fsRevSend = new FileStream(UserSetPro.FileName, FileMode.Create);
                serializer.Serialize(fsRevSend, data);
                fsRevSend.Flush();
                // Reached only after Serialize and Flush both complete, so true means the whole
                // document was handed to the file.
                bRet = true;
            }
            catch (Exception er)
            {
                DebugCheck.WriteErrLog("SaveSettings", er);
                bRet = false;
            }
            finally
            {
                if (fsRevSend != null)
                {
                    fsRevSend.Close();
                }
            }
            return bRet;
        }

        public static UrtMultiSendPara GetMultiSettings(string path)
        {
            UrtMultiSendPara data = null;
            XmlSerializer serializer = new XmlSerializer(typeof(UrtMultiSendPara));
            FileStream fsMultiSetSend = null;
            try
            {
                // The path is stored as given, with no extension added, and is assigned before the
                // open, so the static field changes even when the read then fails.
                // SaveMultiSettings appends ".xml", so data saved with "run1" must be read back
                // with "run1.xml".
                MultiSendParaFileName = path;
                // As in GetSettings, a missing file is created empty, the deserialize then throws,
                // and null is returned.
                fsMultiSetSend = new FileStream(UserSetPro.MultiSendParaFileName, FileMode.OpenOrCreate);
                data = (UrtMultiSendPara)serializer.Deserialize(fsMultiSetSend);
            }
            catch (Exception er)
            {
                DebugCheck.WriteErrLog("GetMultiSettings", er);
                data = null;
            }
            finally
            {
                if (fsMultiSetSend != null)
                {
                    fsMultiSetSend.Close();
                }
            }
            return data;
        }

        public static bool SaveMultiSettings(UrtMultiSendPara data, string path)
        {
            bool bRet = false;
            XmlSerializer serializer = new XmlSerializer(typeof(UrtMultiSendPara));
            FileStream fsMultiSetSend = null;
            try
            {
                // ".xml" is appended to whatever arrives: "run1" becomes "run1.xml", and
                // "run1.xml" becomes "run1.xml.xml".
                UserSetPro.MultiSendParaFileName = path + ".xml";
                fsMultiSetSend = new FileStream(UserSetPro.MultiSendParaFileName, FileMode.Create);
                serializer.Serialize(fsMultiSetSend, data);
                fsMultiSetSend.Flush();
                bRet = true;
            }
            catch (Exception er)
            {
                DebugCheck.WriteErrLog("SaveMultiSettings", er);
                bRet = false;
            }
            finally
            {
                if (fsMultiSetSend != null)
                {
                    fsMultiSetSend.Close();
                }
            }
            return bRet;
        }
    }

    /// <summary>
    /// record the user previous setting each time the software existed
    /// </summary>
    public class UserSetSeria
    {
        /// <summary>
        /// Each XmlAttribute property is written as an attribute under the quoted name, not the
        /// property name. A property can therefore be renamed without breaking existing files, but
        /// changing the quoted name can.
        /// </summary>
        [XmlAttribute("SeriaParaValid")]
        public string strParaValid { get; set; }
        [XmlAttribute("SaveStream")]
        public bool bSaveStream { get; set; }
        [XmlAttribute("LastSend")]
        public string strLastSend { get; set; }
        [XmlAttribute("FirmWarePath")]
        public string strFirmWarePath { get; set; }
        [XmlAttribute("TestFilePath")]
        public string strTestFilePath { get; set; }
        [XmlAttribute("OkFilePath")]
        public string strOkFilePath { get; set; }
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
        [XmlAttribute("DtrEnable")]
        public bool bDtrEnable { get; set; }
        [XmlAttribute("RtsEnable")]
        public bool bRtsEnable { get; set; }

        //add for single revive
        [XmlAttribute("TimeLog")]
        public bool bTimeLog { get; set; }
        [XmlAttribute("WhiteBack")]
        public bool bWhiteBack { get; set; }
        [XmlAttribute("RevHex")]
        public bool bRevHex { get; set; }
        /// <summary>
        /// Not set in the constructor, so a new instance holds 0 here until something assigns it.
        /// </summary>
        [XmlAttribute("RevFont")]
        public float fRevFont { get; set; }

        //add for single send
        [XmlAttribute("SendHex")]
        public bool bSendHex { get; set; }
        [XmlAttribute("TimerSend")]
        public bool bTimerSend { get; set; }
        [XmlAttribute("SendProType")]
        public string strSendProType { get; set; }
        /// <summary>
        /// Like MultiTimerValue and TimerFrameInterval, this is not set in the constructor and
        /// starts at 0. Unset bools start false, and unset strings such as strLastSend start null
        /// and are written as no attribute at all.
        /// </summary>
        [XmlAttribute("TimerValue")]
        public int TimerValue { get; set; }
        [XmlAttribute("NewLine")]
        public bool bNewLine { get; set; }

        //add for multi send
        [XmlAttribute("MultiSendHex")]
        public bool bMultiSendHex { get; set; }
        [XmlAttribute("MultiTimerSend")]
        public bool bMultiTimerSend { get; set; }
        [XmlAttribute("MultiTimerValue")]
        public int MultiTimerValue { get; set; }
        [XmlAttribute("TimerFrameInterval(ms)")]
        public int TimerFrameInterval { get; set; }
        [XmlAttribute("MultiNewLine")]
        public bool bMultiNewLine { get; set; }

        [XmlAttribute("FirmWareModifyPath")]
        public string strFirmWareModifyPath { get; set; }
        [XmlAttribute("FirmWareAddr")]
        public string strFirmWareAddr { get; set; }

        [XmlAttribute("GLog")]
        public bool bGLog { get; set; }

#region cmb_type_select

        /// <summary>
        /// These color properties have no XmlAttribute, so XmlSerializer writes each one as a child
        /// element named after the property. There are 64 of them, type0_color through
        /// type63_color.
        /// </summary>
        public string type0_color { get; set; }
        public string type1_color { get; set; }
        public string type2_color { get; set; }
        public string type3_color { get; set; }
        public string type4_color { get; set; }
        public string type5_color { get; set; }
        public string type6_color { get; set; }
        public string type7_color { get; set; }
        public string type8_color { get; set; }
        public string type9_color { get; set; }
        public string type10_color { get; set; }
        public string type11_color { get; set; }
        public string type12_color { get; set; }
        public string type13_color { get; set; }
        public string type14_color { get; set; }
        public string type15_color { get; set; }
        public string type16_color { get; set; }
        public string type17_color { get; set; }
        public string type18_color { get; set; }
        public string type19_color { get; set; }
        public string type20_color { get; set; }
        public string type21_color { get; set; }
        public string type22_color { get; set; }
        public string type23_color { get; set; }
        public string type24_color { get; set; }
        public string type25_color { get; set; }
        public string type26_color { get; set; }
        public string type27_color { get; set; }
        public string type28_color { get; set; }
        public string type29_color { get; set; }
        public string type30_color { get; set; }
        public string type31_color { get; set; }
        public string type32_color { get; set; }
        public string type33_color { get; set; }
        public string type34_color { get; set; }
        public string type35_color { get; set; }
        public string type36_color { get; set; }
        public string type37_color { get; set; }
        public string type38_color { get; set; }
        public string type39_color { get; set; }
        public string type40_color { get; set; }
        public string type41_color { get; set; }
        public string type42_color { get; set; }
        public string type43_color { get; set; }
        public string type44_color { get; set; }
        public string type45_color { get; set; }
        public string type46_color { get; set; }
        public string type47_color { get; set; }
        public string type48_color { get; set; }
        public string type49_color { get; set; }
        public string type50_color { get; set; }
        public string type51_color { get; set; }
        public string type52_color { get; set; }
        public string type53_color { get; set; }
        public string type54_color { get; set; }
        public string type55_color { get; set; }
        public string type56_color { get; set; }
        public string type57_color { get; set; }
        public string type58_color { get; set; }
        public string type59_color { get; set; }
        public string type60_color { get; set; }
        public string type61_color { get; set; }
        public string type62_color { get; set; }
        public string type63_color { get; set; }

#endregion
    
        /// <summary>
        /// When XmlSerializer builds an instance, it calls this public parameterless constructor
        /// before applying the XML. Any value set here therefore survives for an attribute or
        /// element that the file lacks.
        /// </summary>
        public UserSetSeria()
        {
            // The port, baud rate, data bits, parity and stop bits are all kept as text, for
            // example "115200" rather than an int, so readers must parse them.
            strPortName = "COM5";
            // This holds the text "false", not a bool, so checks compare against the string.
            strParaValid = "false";
            strBaudRate = "115200";
            strDataBits = "8";
            strParity = "None";
            strStopBits = "1";
            bSaveStream = false;

#region cmb_type_select
            // Set to "" rather than left null because XmlSerializer omits null strings. With "",
            // every color is written as an empty element instead of being left out.
            type0_color = "";
            type1_color = "";
            type2_color = "";
            type3_color = "";
            type4_color = "";
            type5_color = "";
            type6_color = "";
            type7_color = "";
            type8_color = "";
            type9_color = "";
            type10_color = "";
            type11_color = "";
            type12_color = "";
            type13_color = "";
            type14_color = "";
            type15_color = "";
            type16_color = "";
            type17_color = "";
            type18_color = "";
            type19_color = "";
            type20_color = "";
            type21_color = "";
            type22_color = "";
            type23_color = "";
            type24_color = "";
            type25_color = "";
            type26_color = "";
            type27_color = "";
            type28_color = "";
            type29_color = "";
            type30_color = "";
            type31_color = "";
            type32_color = "";
            type33_color = "";
            type34_color = "";
            type35_color = "";
            type36_color = "";
            type37_color = "";
            type38_color = "";
            type39_color = "";
            type40_color = "";
            type41_color = "";
            type42_color = "";
            type43_color = "";
            type44_color = "";
            type45_color = "";
            type46_color = "";
            type47_color = "";
            type48_color = "";
            type49_color = "";
            type50_color = "";
            type51_color = "";
            type52_color = "";
            type53_color = "";
            type54_color = "";
            type55_color = "";
            type56_color = "";
            type57_color = "";
            type58_color = "";
            type59_color = "";
            type60_color = "";
            type61_color = "";
            type62_color = "";
            type63_color = "";
#endregion
        }
    }
    
    /// <summary>
    /// register used to set the uart revive/send option which is importaint,but hard to modify in the GUI
    /// </summary>
    public class DeveloperOption
    {
        /// <summary>
        /// These properties carry no XML attributes, so if this type is serialized each one becomes
        /// an element named after the property.
        /// </summary>
        public bool bdoUrtRevPause
        { get; set; }

        public int idoUrtSendType
        { get; set; }

        public int idoUrtSendState
        { get; set; }

        public bool bdoSendThread
        { get; set; }

        /// <summary>
        /// Both int options start at 1 and both flags start false.
        /// </summary>
        public DeveloperOption()
        {
            bdoUrtRevPause = false;
            idoUrtSendType = 1;
            idoUrtSendState = 1;
            bdoSendThread = false;
        }
    }
}
