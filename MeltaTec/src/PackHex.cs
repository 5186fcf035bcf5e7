/*
 * Plain data classes for a UART log configuration. UartLogSet holds a cAuto, which holds a logType
 * list of key/value items, a list of named LogInfo entries and a list of Para records. Each Para
 * names its log info and log type and lists Filed entries, each with a description, a type, a byte
 * length and key/value items. cManual holds only Para records. Every constructor sets empty
 * strings, zeros and empty lists, so no member starts out null.
 */
using System;
using System.Collections.Generic;

namespace MeltaTec
{
    //日志类型
    public class logTypeItem
    {
        public Int32 value;
        public String key;

        public logTypeItem()
        {
            value = 0;
            key = "";
        }
    }

    public class logType
    {
        public List<logTypeItem> listLogTypeItem;

        public logType()
        {
            listLogTypeItem = new List<logTypeItem>();
        }
    }

    //日志名称
    public class LogInfoItem
    {
        public Int32 value;
        public String key;

        public LogInfoItem()
        {
            value = 0;
            key = "";
        }
    }

    public class LogInfo
    {
        public String name;
        public List<LogInfoItem> listLogInfoItem;

        public LogInfo()
        {
            name = "";
            listLogInfoItem = new List<LogInfoItem>();
        }
    }

    //打包参数类
    public class FiledItem
    {
        public Int32 value;
        public String key;

        public FiledItem()
        {
            value = 0;
            key = "";
        }
    }

    public class Filed
    {
        public String description;
        public String type;
        public List<FiledItem> listFiledItem;
        /// <summary>
        /// Held as a byte, so the length is limited to 0–255.
        /// </summary>
        public Byte len;

        public Filed()
        {
            description = "";
            type = "";
            listFiledItem = new List<FiledItem>();
            len = 0;
        }
    }

    public class Para
    {
        public String loginfo;
        public String logtype;
        public List<Filed> listFiled;

        public Para()
        {
            loginfo = "";
            logtype = "";
            listFiled = new List<Filed>();
        }
    }

    //自动生成
    public class cAuto
    {
        public logType logtype;
        public List<LogInfo> listLogInfo;
        public List<Para> listPara;

        public cAuto()
        {
            logtype = new logType();
            listLogInfo = new List<LogInfo>();
            listPara = new List<Para>();
        }
    }

    //手动生成
    public class cManual
    {
        public List<Para> listPara;

        public cManual()
        {
            listPara = new List<Para>();
        }
    }

    //打包参数类
    public class UartLogSet
    {
        /// <summary>
        /// Only the automatic set is held; no cManual is referenced from here.
        /// </summary>
        public cAuto auto;

        public UartLogSet()
        {
            auto = new cAuto();
        }
    }
}
