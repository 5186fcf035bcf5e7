/*
 * Loads an XML file named relative to the program's startup folder and uses it in two ways.
 * ParseLogSet walks a log-set document by node position and fills a cUartLogSet with type, info
 * and parameter tables. The other methods read, add and remove nodes by XPath. The node-access
 * instance methods reload the file through CreateXMLElement on every call, so in-memory changes
 * last only until the next such call, and Save writes the current document back. The static
 * readers load a fresh document on each call and keep nothing.
 */
using System;
using System.Linq;
using System.Xml;
using System.Data;

namespace DTM
{
    public class XmlHelper
    {
        /// <summary>
        /// Document that ParseLogSet reads and Save writes; CreateXMLElement replaces it with a new
        /// load.
        /// </summary>
        private XmlDocument _xml;
        /// <summary>
        /// Root element of the most recent reload; it is null if the file did not exist at that
        /// time.
        /// </summary>
        private XmlElement _element;
        private XmlReader reader;
        private XmlReaderSettings settings;
        private string _filePath = string.Empty;

        /// <summary>
        /// 初始化XML
        /// </summary>
        /// <param name="xmlFilePath">XML路径</param>
        public XmlHelper(string xmlFilePath)
        {
            _filePath = SysHelper.GetFullPath(xmlFilePath);   //获取XML的绝对路径 
            _xml = new XmlDocument();
            // When the file is absent the document stays empty, so ParseLogSet finds no root,
            // throws inside its try block and only logs the error.
            if (DirFile.IsExistFile(_filePath))
            {
                //Load xml file
                settings = new XmlReaderSettings();
                //Ignore the comments item
                settings.IgnoreComments = true;
                // Ignoring comments matters because ParseLogSet picks nodes by position through
                // FirstChild and LastChild. A comment node in the file would otherwise be taken as
                // auto, log_type or manual.
                reader = XmlReader.Create(_filePath, settings);
                try
                {
                    _xml.Load(reader);
                }
                finally
                {
                    // Closing the reader releases the file, also when the file is not well formed.
                    reader.Close();
                }
            }

        }

        // 解析 logset.xml 文件
        public void ParseLogSet(cUartLogSet logset)
        {
            // All parsing runs inside one try block. The first absent attribute, absent node or
            // unparsable number throws, the error is logged and parsing stops. Entries already
            // added to logset stay, so a bad file yields a partial set.
            try
            {
                // Nodes are found by position: root is the document's last child (after any XML
                // declaration), auto is root's first child, log_type is auto's first child, and
                // manual is root's last child. Element order in the file must therefore match the
                // layout sketched below.
                int i = 0, j = 0, k = 0;

                // logset.xml  @@ 文件的结构

                // <logset>
                //      <auto>
                //          <log_type>                      log_type 键值表
                //              <item key="XXX" value=0xX />        
                //          </log_type>
                //          <log_info name="XXX">
                //              <item key="" value=0xX />       log_info 键值表
                //          </log_info>
                //          <para log_info="XXX" log_type="XXX">
                //              <filed description="XXX" type="x">
                //                  <item key="" value=0xX />   log_para 键值表
                //              </filed>
                //          </para>
                //      </auto>
                //      <manual >
                //          <para log_info="XXX" log_type="XXX">
                //              <filed description="XXX" type="x">
                //                  <item key="" value=0xX />   log_para 键值表
                //              </filed>   
                //          </para>
                //      <manual >
                // </logset>

                //------------- 解析 auto logset 文件 --------------------

                XmlNode root = _xml.LastChild;  // logset is root 

                //---------- 解析 log_type  ：对命令和事件的解析  ------------

                //auto 节点
                XmlNode auto_root = root.FirstChild;

                //Xpath查找[auto/log_type/item]下所有子节点
                XmlNodeList node_log_type_items = auto_root.FirstChild.SelectNodes("item");

                // Each log_type item becomes one logTypeItem, appended in document order;
                // duplicate keys are kept.
                for (i = 0; i < node_log_type_items.Count; i++)
                {
                    //<item key="XXX" value=0xX />中的属性"key="XXX"" and  "value=0xX"
                    XmlAttribute nodevalue = node_log_type_items[i].Attributes["value"];
                    XmlAttribute nodekey = node_log_type_items[i].Attributes["key"];

                    logTypeItem tmp = new logTypeItem();

                    // A value containing "0x" is parsed as hexadecimal, and Convert.ToInt32
                    // accepts the prefix: "0x1F" gives 31. Any other value is parsed as decimal:
                    // "12" gives 12. The test is case-sensitive, so "0X1F" takes the decimal path
                    // and throws a FormatException.
                    if (nodevalue.Value.Contains("0x"))
                    {
                        tmp.value = Convert.ToInt32(nodevalue.Value, 16);
                    }
                    else
                    {
                        tmp.value = Convert.ToInt32(nodevalue.Value);
                    }
                    tmp.key = nodekey.Value;

                    logset.auto.logtype.listLogTypeItem.Add(tmp);
                    
                }


                //--------------  log_info 对 符号映射   --------
                //log_info 节点集合
                XmlNodeList log_info_nodes = auto_root.SelectNodes("log_info");

                //根据log_info节点创建log info对象
                for (i = 0; i < log_info_nodes.Count; i++)
                {
                    
                    //创建单个log info类型对象存储log info
                    LogInfo new_Log_Info = new LogInfo();

                    //将节点转换为标签元素
                    XmlNode newlog_info_nodes = log_info_nodes[i];

                    //获取<log_info name="XXX">中的name属性值赋给new_Log_Info.name 
                    new_Log_Info.name = log_info_nodes[i].Attributes["name"].Value;

                    //Xpath查找log_info节点下所有子节点
                    XmlNodeList node_log_info_items = newlog_info_nodes.SelectNodes("item");

                    //创建单条log类型对象存储 log info
                    for (j = 0; j < node_log_info_items.Count; j++)
                    {


                        //<item key="" value=0xX />中的属性"key="XXX"" and  "value=0xX"
                        XmlAttribute nodevalue = node_log_info_items[j].Attributes["value"];
                        XmlAttribute nodekey = node_log_info_items[j].Attributes["key"];

                        LogInfoItem tmp = new LogInfoItem();

                        // Same hexadecimal-or-decimal rule as for the log_type items.
                        if (nodevalue.Value.Contains("0x"))
                        {
                            tmp.value = Convert.ToInt32(nodevalue.Value, 16);
                        }
                        else
                        {
                            tmp.value = Convert.ToInt32(nodevalue.Value);
                        }
                        tmp.key = nodekey.Value;
                        new_Log_Info.listLogInfoItem.Add(tmp);
                    }


                    logset.auto.listLogInfo.Add(new_Log_Info);
                }

                //Xpath查找[auto/para]下所有子节点
                XmlNodeList node_log_para_items = auto_root.SelectNodes("para");
                //根据para节点创建para对象
                for (i = 0; i < node_log_para_items.Count; i++)
                {
                    //创建单条log para类型对象存储log para
                    Para tmp_Para = new Para();

                    //将节点转换为标签元素
                    XmlNode node_log_para_items_1 = node_log_para_items[i];

                    //填充 tmp_Para log_info和log_type属性
                    tmp_Para.loginfo = node_log_para_items[i].Attributes["log_info"].Value;
                    tmp_Para.logtype = node_log_para_items[i].Attributes["log_type"].Value;


                    //获取节点下所有子节点item
                    XmlNodeList node_log_para_filed = node_log_para_items_1.SelectNodes("filed");

                    // Each filed becomes a Filed whose len comes from GetParaLen; a type name it
                    // does not know gives len 0, not an error.
                    for (j = 0; j < node_log_para_filed.Count; j++)
                    {
                        //Xpath查找[auto/para/filed]下所有attribute
                        XmlAttribute nodedescription = node_log_para_filed[j].Attributes["description"];
                        XmlAttribute nodetype = node_log_para_filed[j].Attributes["type"];

                        //创建单条log para filed类型对象存储log para filed
                        Filed tmp_filed = new Filed();
                        tmp_filed.description = nodedescription.Value;
                        tmp_filed.type = nodetype.Value;

                        //获取para属性类型对应计算大小
                        tmp_filed.len = GetParaLen(tmp_filed.type);

                        //Xpath查找[auto/para/filed]下所有子节点
                        XmlNodeList node_item = node_log_para_filed[j].SelectNodes("item");
                        //遍历nodelist下所有节点，获取元素内容， 保存到字典集合里
                        for (k = 0; k < node_item.Count; k++)
                        {
                            //<item key="" value=0xX />中的属性"key="XXX"" and  "value=0xX"
                            XmlAttribute nodevalue = node_item[k].Attributes["value"];
                            XmlAttribute nodekey = node_item[k].Attributes["key"];

                            FiledItem tmp = new FiledItem();

                            // Same hexadecimal-or-decimal rule as above.
                            if (nodevalue.Value.Contains("0x"))
                            {
                                tmp.value = Convert.ToInt32(nodevalue.Value, 16);
                            }
                            else
                            {
                                tmp.value = Convert.ToInt32(nodevalue.Value);
                            }
                            tmp.key = nodekey.Value;

                            //填充log para对象对应值
                            tmp_filed.listFiledItem.Add(tmp);
                        }

                        tmp_Para.listFiled.Add(tmp_filed);
                    }

                    logset.auto.listPara.Add(tmp_Para);

                }// 解析 auto



                //------------- 解析 manual logset 文件  --------------------


                //Xpath查找[manual/para]下所有子节点
                XmlNodeList nodelist = root.LastChild.SelectNodes("para");
                //根据para节点创建para对象
                for (i = 0; i < nodelist.Count; i++)
                {
                    //创建单条log para类型对象存储log para
                    Para tmp_Para = new Para();

                    //将节点转换为标签元素
                    XmlNode item = nodelist[i];

                    //填充 tmp_Para log_info和log_type属性
                    tmp_Para.loginfo = nodelist[i].Attributes["log_info"].Value;
                    // Manual paras are parsed exactly like auto paras. Each result is added to
                    // logset.auto.listPara after all the auto paras, so both sections end up in
                    // one list.
                    tmp_Para.logtype = nodelist[i].Attributes["log_type"].Value;


                    //Xpath查找log_info节点下所有子节点
                    XmlNodeList node_filed_items = item.SelectNodes("filed");

                    for (j = 0; j < node_filed_items.Count; j++)
                    {
                        //Xpath查找[manual/para/filed]下所有attribute
                        XmlAttribute nodedescription = node_filed_items[j].Attributes["description"];
                        XmlAttribute nodetype = node_filed_items[j].Attributes["type"];

                        //创建单条log para filed类型对象存储log para filed
                        Filed tmp_filed = new Filed();
                        tmp_filed.description = nodedescription.Value;
                        tmp_filed.type = nodetype.Value;

                        //获取para属性类型对应计算大小
                        tmp_filed.len = GetParaLen(tmp_filed.type);

                        //Xpath查找[manual/para/filed]下所有子节点
                        XmlNodeList node_item = node_filed_items[j].SelectNodes("item");

                        //遍历nodelist下所有节点，获取元素内容， 保存到集合里
                        for (k = 0; k < node_item.Count; k++)
                        {
                            //<item key="" value=0xX />中的属性"key="XXX"" and  "value=0xX"
                            XmlAttribute nodevalue = node_item[k].Attributes["value"];
                            XmlAttribute nodekey = node_item[k].Attributes["key"];

                            FiledItem tmp = new FiledItem();

                            // Same hexadecimal-or-decimal rule as above.
                            if (nodevalue.Value.Contains("0x"))
                            {
                                tmp.value = Convert.ToInt32(nodevalue.Value, 16);
                            }
                            else
                            {
                                tmp.value = Convert.ToInt32(nodevalue.Value);
                            }
                            tmp.key = nodekey.Value;

                            //填充log para对象对应值
                            tmp_filed.listFiledItem.Add(tmp);
                        }

                        tmp_Para.listFiled.Add(tmp_filed);
                    }

                    //填充 logset.auto.listPara 集合
                    logset.auto.listPara.Add(tmp_Para);

                } // 解析 manual logset 文件

            }//解析异常

            catch (Exception ex)
            {
                // The caller gets no exception or flag, so it cannot tell a complete parse from a
                // partial one; only the error log shows the failure.
                DebugCheck.WriteErrLog("ParseLogSet", ex);
            }
        }


        /// <summary>
        /// Maps a RAW_VALUE_TYPE name to its byte width: the 8-bit kinds give 1, the 16-bit kinds
        /// 2, and the 32-bit kinds and FLOAT 4. Any other string, including null, gives 0. Example:
        /// "RAW_VALUE_TYPE_ENUM16" gives 2.
        /// </summary>
        public byte GetParaLen(string strParaValType)
        {
            byte temparalen = 0;

            switch (strParaValType)
            {
                case "RAW_VALUE_TYPE_U8":
                case "RAW_VALUE_TYPE_S8":
                case "RAW_VALUE_TYPE_ENUM8":
                case "RAW_VALUE_TYPE_BITMAP8":
                    temparalen = 1;
                    break;

                case "RAW_VALUE_TYPE_U16":
                case "RAW_VALUE_TYPE_S16":
                case "RAW_VALUE_TYPE_ENUM16":
                case "RAW_VALUE_TYPE_BITMAP16":
                    temparalen = 2;
                    break;

                case "RAW_VALUE_TYPE_U32":
                case "RAW_VALUE_TYPE_S32":
                case "RAW_VALUE_TYPE_FLOAT":
                case "RAW_VALUE_TYPE_ENUM32":
                case "RAW_VALUE_TYPE_BITMAP32":
                    temparalen = 4;
                    break;

                default:
                    break;
            }

            return temparalen;
        }

        public string GetParaDisInfo(string strParaValType,byte[] rawdata)
        {
            string paradis = "";

            switch (strParaValType)
            {
                case "RAW_VALUE_TYPE_BITMAP8":
                    paradis = "";
                    break;

                case "RAW_VALUE_TYPE_BITMAP16":
                	paradis = "";
                    break;

                case "RAW_VALUE_TYPE_BITMAP32":
               		paradis = "";
                    break;

                case "RAW_VALUE_TYPE_U8":

                    break;

                case "RAW_VALUE_TYPE_S8":
                 
                    break;

                case "RAW_VALUE_TYPE_ENUM8":
                  
                    break;
            }

            return paradis;
        }

        /// <summary>
        /// 创建XML根节点
        /// </summary>
        private void CreateXMLElement()
        {
            // Replaces the document with a fresh load from _filePath on every call, discarding
            // anything appended or removed since the last Save. If the file is absent the document
            // stays empty and _element becomes null.
            _xml = new XmlDocument();
            // A null resolver keeps Load from fetching external resources, such as a DTD the file
            // refers to.
            _xml.XmlResolver = null;
            if (DirFile.IsExistFile(_filePath))
            {
                //装入xml文件
                _xml.Load(_filePath);
            }
            _element = _xml.DocumentElement;  //创建根节点
        }

        /// <summary>
        /// 获取节点信息
        /// </summary>
        public System.Xml.XmlNode GetNode(string xPath)
        {
            CreateXMLElement();
            // xPath is evaluated relative to the root element, and SelectSingleNode returns null
            // when nothing matches.
            return _element.SelectSingleNode(xPath);
        }

        /// <summary>
        /// 获取节点信息
        /// </summary>
        public string GetValue(string xPath)
        {
            CreateXMLElement();
            // InnerText joins the text of all descendants; a path with no match throws a
            // NullReferenceException.
            return _element.SelectSingleNode(xPath).InnerText;
        }

        /// <summary>
        /// 获取节点的属性信息
        /// </summary>
        public string GetAttributeValue(string xPath, string attributeName)
        {
            CreateXMLElement();
            // Throws a NullReferenceException when either the node or the named attribute is
            // absent.
            return _element.SelectSingleNode(xPath).Attributes[attributeName].Value;
        }

        /// <summary>
        /// 追加节点
        /// </summary>
        /// <param name="xmlNode">带插入节点的XmlNode对象</param>
        public void AppendNode(XmlNode xmlNode)
        {
            CreateXMLElement();
            // ImportNode makes a deep copy owned by this document, which AppendChild requires for
            // a node from another document; the copy becomes the root's last child. Nothing
            // reaches the file until Save, and any reloading call made before Save discards the
            // append.
            XmlNode importNode = _xml.ImportNode(xmlNode, true);//导入指定节点到xml文档中
            _element.AppendChild(importNode);
        }

        /// <summary>
        /// 追加节点
        /// </summary>
        /// <param name="ds">dataset对象数据源</param>
        public void AppendNode(DataSet ds)
        {
            XmlDataDocument xmlds = new XmlDataDocument(ds);  //将DataSet转换为XmlDataDocument
            // The XmlDataDocument root is the DataSet element; only its first child, the first row
            // element, is appended.
            XmlNode xmlNode = xmlds.DocumentElement.FirstChild;
            AppendNode(xmlNode);
        }

        /// <summary>
        /// 移除节点
        /// </summary>
        /// <param name="xPath">节点路径</param>
        public void RemoveNode(string xPath)
        {
            CreateXMLElement();
            // xPath is evaluated from the document, but RemoveChild accepts only direct children
            // of the root element, so the path must select one of those. Otherwise RemoveChild
            // throws an ArgumentException. As with AppendNode, the removal is lost unless Save
            // runs before the next reload.
            XmlNode isRemove = _xml.SelectSingleNode(xPath);
            _element.RemoveChild(isRemove);
        }

        /// <summary>
        /// 保存信息
        /// </summary>
        public void Save()
        {
            // Saves the document as AppendNode and RemoveNode left it.
            _xml.Save(_filePath);
        }

        /// <summary>
        /// 创建XML根节点
        /// </summary>
        /// <param name="xmlFilePath">XML相对路径</param>
        /// <returns></returns>
        private static XmlElement CreateRootElement(string xmlFilePath)
        {
            string newxmlFilePath = "";
            //获取XML的绝对路径
            newxmlFilePath = SysHelper.GetPath(xmlFilePath);
            XmlDocument xml = new XmlDocument();//创建XML对象
            xml.XmlResolver = null;
            // A new document is loaded on every call, so each static read parses the file again
            // and nothing is cached.
            xml.Load(newxmlFilePath);//装入xml文件
            return xml.DocumentElement;  //创建根节点
        }

        /// <summary>
        /// 获取节点信息
        /// </summary>
        /// <param name="xmlFilePath">xml相对路径</param>
        /// <param name="xPath">节点的XPath字符串(如：节点1/节点2/节点3)</param>
        /// <returns></returns>
        public static string GetValue(string xmlFilePath, string xPath)
        {
            // Throws a NullReferenceException when xPath matches nothing.
            return CreateRootElement(xmlFilePath).SelectSingleNode(xPath).InnerText;
        }

        /// <summary>
        /// 获取节点的属性值
        /// </summary>
        /// <param name="xmlFilePath">XML相对路径</param>
        /// <param name="xPath">节点的XPath字符串</param>
        /// <param name="attributeName">属性名</param>
        /// <returns></returns>
        public static string GetAttributeValue(string xmlFilePath, string xPath, string attributeName)
        {
            return CreateRootElement(xmlFilePath).SelectSingleNode(xPath).Attributes[attributeName].Value;
        }

        /// <summary>
        /// 设置节点信息
        /// </summary>
        /// <param name="xmlFilePath">XML相对路径</param>
        /// <param name="xPath">节点的XPath字符串</param>
        /// <param name="newtext">新值</param>
        public static void SetValue(string xmlFilePath, string xPath, string newtext)
        {
        }
    }
}
