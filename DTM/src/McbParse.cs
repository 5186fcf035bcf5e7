/*
 * Turns raw serial bytes into displayed log lines and protocol events, and frames outgoing
 * packets. Bytes from Global.serialproc are appended to one shared receive buffer. Every receive
 * method advances the fill count AspenInRxIdx as bytes arrive and shrinks it with BufMove as bytes
 * are consumed. GLogRcvPackage splits the stream into plain text and checksummed log frames, which
 * glog_dispatch_package decodes against the log configuration; DFURcvPackage extracts 'D','G'
 * frames and hands them to dfu_dispatch_package; UrtRcvPackage cuts text at CRLF and saves it. A
 * one-shot timer raises bPushFlag so UrtRcvPackage can flush text that never ends in CRLF.
 */
using System;
using MeltaTec;
using System.Text;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Timers;
using System.Threading;

namespace DTM
{
    public class McbParse
    {
        /// <summary>
        /// Count of valid bytes at the front of AspenInBuffer; new serial data is written starting
        /// here, and it drops by the number of bytes each parse removes from the front.
        /// </summary>
        private int AspenInRxIdx;
        /// <summary>
        /// Receive buffer of Const.IOS_INPUT_BUFFER_LEN bytes; unconsumed bytes sit from index 0
        /// onward because consumed ones are shifted out by BufMove.
        /// </summary>
        private byte[] AspenInBuffer;
        /// <summary>
        /// Reused by mcb_dispatch_package for every publish, so its fields hold the most recent
        /// packet.
        /// </summary>
        public EventAggregator.UartEventNotifier eventNotify;
        /// <summary>
        /// Set by the timer when time logging is on; UrtRcvPackage then flushes whatever partial
        /// text is buffered and clears the flag.
        /// </summary>
        public bool bPushFlag;
        public EventAggregator.DfuEventNotifier DfuEventNotify;
        /// <summary>
        /// One-shot timer: AutoReset is false, so it fires once per Start, and UrtRcvPackage
        /// restarts it after each save.
        /// </summary>
        private System.Timers.Timer RevProTimer = new System.Timers.Timer();

        /// <summary>
        /// Allocates the receive buffer and starts the flush timer at once with a 1500 ms interval,
        /// so the first push can fire 1.5 s after construction.
        /// </summary>
        public McbParse()
        {          
            AspenInRxIdx = 0;
            AspenInBuffer = new byte[Const.IOS_INPUT_BUFFER_LEN];

            eventNotify = new EventAggregator.UartEventNotifier();
            RevProTimer.AutoReset = false;
            RevProTimer.Enabled = true;
            RevProTimer.Interval = 1500;			 
            RevProTimer.Elapsed += new ElapsedEventHandler(RevTimer_Elapsed);	  
            RevProTimer.Start(); 
            bPushFlag = false;
       
        }
        public byte GetWord8(byte[] pData, int offset)
        {

            return pData[offset];

        }

        /// <summary>
        /// Reads little-endian: bytes 0x34, 0x12 at offset give 0x1234.
        /// </summary>
        public UInt16 GetWord16(byte[] pData, int offset)
        {

            return (UInt16)(pData[offset] | (pData[offset + 1] << 8));

        }

        /// <summary>
        /// Reads little-endian: bytes 0x78, 0x56, 0x34, 0x12 give 0x12345678.
        /// </summary>
        public UInt32 GetWord32(byte[] pData, int offset)
        {

            return (UInt32)(pData[offset + 0]) | (((UInt32)(pData[offset + 1])) << 8) | (((UInt32)(pData[offset + 2])) << 16) | (((UInt32)(pData[offset + 3])) << 24);

        }

        /// <summary>
        /// Moves len bytes starting at offset down to index 0 and zeroes each source byte after
        /// reading it. The copy runs forward, so it stays correct when the ranges overlap: with
        /// offset 2 and len 3 on a 5-byte array, bytes 2..4 land at 0..2 and bytes 3..4 end as
        /// zero. len is clamped to what remains after offset, and offset 0 leaves the buffer
        /// untouched.
        /// </summary>
        public void BufMove(byte[] pData, int offset, int len)
        {

            int i;

            if (offset == 0) return;
            if (len > pData.Length - offset)
            {
                len = pData.Length - offset;

            }
            for (i = 0; i < len; i++)
            {
                pData[i] = pData[offset + i];
                pData[offset + i] = 0;
            }

        }



        /// <summary>
        /// Fletcher-style pair over len bytes from offset: pCk[0] is the running byte sum and
        /// pCk[1] is the sum of those running sums, both wrapping at 256. For bytes 0x01, 0x02,
        /// pCk[0] goes 1 then 3 and pCk[1] goes 1 then 4.
        /// </summary>
        public void CalcMCBChkSum(byte[] pData, int offset, int len, byte[] pCk)
        {
       
            int i;

            pCk[0] = 0;
            pCk[1] = 0;
            for (i = 0; i < len; i++)
            {
                 pCk[0] += pData[offset+i];
                 pCk[1] += pCk[0];
            }


        }

        /// <summary>
        /// Plain additive checksum: bytes are summed in an int, and the low and high bytes of the
        /// sum go to pCk[0] and pCk[1]. Bits above 16 are dropped, so a sum of 0x10234 yields 0x34
        /// and 0x02. DFURcvPackage compares this against a frame's trailing two bytes.
        /// </summary>
        public void CalcDFUChkSum(byte[] pData, int offset, int len, byte[] pCk)
        {
            int i;
            int sum;

            sum = 0;
            for (i = 0; i < len; i++)
            {
                sum += pData[offset + i];
            }
            pCk[0] = (byte)(sum & 0xff);
            pCk[1] = (byte)((sum >> 8) & 0xff);

        }

 


        /// <summary>
        /// Returns the Fletcher pair over the class id, the message id, the big-endian length bytes
        /// and pkg_len payload bytes, with sum_a in the high byte and sum_b in the low byte. For
        /// class 0x01, message 0x02 and an empty payload, sum_a runs 1,3,3,3 and sum_b runs
        /// 1,4,7,10, giving 0x030A. p_data must hold at least pkg_len bytes; with length 0 it is
        /// never read.
        /// </summary>
        static UInt16 gen_fletcher(byte class_id, byte msg_id, UInt16 pkg_len,
                                     byte[] p_data)
        {
            // Generate Fletcher parity bytes on the package
            byte sum_a = 0, sum_b = 0;
            UInt16 I;
            byte[] ptr = p_data;

            /* calc fletcher's sum for header */
            sum_a += class_id;
            sum_b += sum_a;
            sum_a += msg_id;
            sum_b += sum_a;
            sum_a += (byte)((pkg_len >> 8) & 0xff);
            sum_b += sum_a;
            sum_a += (byte)((pkg_len >> 0) & 0xff);
            sum_b += sum_a;

            /* calc fletcher's sum for payload */
            for (I = 0; I < pkg_len; I++)
            {
                sum_a += ptr[I];
                sum_b += sum_a;
            }

            return (UInt16)((((UInt16)(sum_a)) << 8) + sum_b);

        }


        /// <summary>
        /// Restarts the one-shot flush timer; StopRevTimerRN below halts it.
        /// </summary>
        public void StartRevTimerRN()
        {
            RevProTimer.Enabled = true;
            RevProTimer.Start(); 

        }
        public void StopRevTimerRN()
        {
            RevProTimer.Enabled = false;
            RevProTimer.Stop();
        }
        /// <summary>
        /// Only raises bPushFlag, and only when time logging is enabled; the actual flush waits for
        /// the next UrtRcvPackage call.
        /// </summary>
        private void RevTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Global.usersets.seriacfg.bTimeLog)
            {           
                bPushFlag = true;

            }
         
        }

        /// <summary>
        /// Frames and sends one packet: 'm','c', class id, message id, payload length high then low
        /// byte, the payload, then the gen_fletcher checksum high then low byte, 8 + pkg_len bytes
        /// in all. A 3-byte payload therefore yields an 11-byte frame. The return value is 0 in
        /// every case.
        /// </summary>
        public static UInt32 MCBSendPackage(byte class_id, byte msg_id, int pkg_len, byte[] p_data)
        {
            UInt32 ret = 0;	 
	        UInt16 i=0;
            UInt16 checksum;

	        byte[] packbuf = new byte[8+pkg_len];
            UInt16 buf_i = 0;
	        packbuf[buf_i++] = (byte)'m';
            packbuf[buf_i++] = (byte)'c';
	        packbuf[buf_i++] = class_id;
            packbuf[buf_i++] = msg_id;
            packbuf[buf_i++] = (byte)((pkg_len >> 8) & 0xff); ;
	        packbuf[buf_i++] = (byte)(pkg_len & 0xff);
        
	        if (pkg_len!=0)
	        {
		        for( i=0;i<pkg_len;i++)
                    packbuf[buf_i++] = p_data[i];
	        }

            // The checksum covers the header fields written above except the 'm','c' prefix.
            checksum = gen_fletcher(class_id, msg_id, (ushort)pkg_len, p_data);
          
            
            packbuf[buf_i++] = (byte)((checksum >> 8) & 0xff);
            packbuf[buf_i++] = (byte)(checksum & 0xff);

            Global.serialproc.SendSerialData(packbuf, packbuf.Length);
	        return ret;
          
        }

        /// <summary>
        /// Renders bytes as space-separated hex or as GB2312 text, per bRevHex. It publishes the
        /// text, prefixed with a bracketed millisecond timestamp when time logging is on, and
        /// returns it without the timestamp. Empty input returns an empty string and publishes
        /// nothing.
        /// </summary>
        public string GetCurMsg(byte[] arrayRev)
        {
            string strShow="";
            string cur_seria_content = "";
            if(arrayRev.Length == 0)
            {
                return strShow;
            }
            // "HH" is the 24-hour clock, so morning and afternoon times differ.
            string timestr = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
            timestr = "[" + timestr + "]";

            if(Global.usersets.seriacfg.bRevHex)
            {
                for (int i = 0; i < arrayRev.Length; i++)
                {
                    strShow += arrayRev[i].ToString("X2");
                    strShow += " ";
                }

            }else
                strShow += Encoding.GetEncoding("gb2312").GetString(arrayRev);

            if (Global.usersets.seriacfg.bTimeLog)
            {
                cur_seria_content = timestr + strShow;
            }             
            else
            {
                cur_seria_content = strShow;
            }
                          
            Global.eventAggregator.Publish(cur_seria_content);

            return strShow;
        }


        /// <summary>
        /// Returns the index just past the first CRLF at or after offset within the filled part of
        /// the buffer, or 0 when none is found. 0 is unambiguous because any real result is at
        /// least 2. Example: a buffer holding a, b, CR, LF, c, d searched from 0 returns 4.
        /// </summary>
        public int FindRNPro(int offset)
        {
            int find_offset=0; //str_offset
         
            int i;
	        if(offset>=AspenInRxIdx-1)
		    return find_offset;
  
	        for(i=offset;i<AspenInRxIdx-1;i++)
	        {
		        if(AspenInBuffer[i]=='\r'&&AspenInBuffer[i+1]=='\n')
		        {
			        find_offset = i+2;
			        break;
		        }
     
	        }

   
	        return find_offset;
        }
    
        /// <summary>
        /// Copies buffer bytes from lastOffset up to curOffset, exclusive, which includes the CRLF,
        /// then renders and publishes them through GetCurMsg. An empty or reversed range returns an
        /// empty string.
        /// </summary>
        public string FindCurMsg(int lastOffset,int curOffset)
        {
            byte[] databuf=null;
            int i,j;
            string curmsg="";
          
            if(lastOffset>=curOffset)
                return curmsg;

            databuf = new byte[curOffset-lastOffset];

            i=0;
            for(j=lastOffset;j<curOffset;j++)
                databuf[i++]=AspenInBuffer[j];
  
            curmsg = GetCurMsg(databuf);

            return curmsg;
        }

        /// <summary>
        /// Builds one display line for a verified log frame from a type name, an info name, decoded
        /// parameters and the raw hex, each bracketed. It then appends the line to the log view in
        /// a color chosen by type. Names come from Global.log_cfg_data; a value with no configured
        /// name is shown as hex.
        /// </summary>
        public void glog_dispatch_package(cUartLogProtocol p_pkg_info)
        {
            string showStr = "";
            string infostr = "";
            string parastr = "";
            string filedstr = "";
            int add;
            int i;
            int j;
            int k;
            string typefilter="",infofilter="";

            // Default used when no configured type has this value; a match replaces it and sets
            // typefilter, which the info and parameter lookups key on.
            showStr = "[Type :0x"+p_pkg_info.Type.ToString("X2")+"]";
            for( add=0;add<Global.log_cfg_data.auto.logtype.listLogTypeItem.Count;add++)
            {
                if(p_pkg_info.Type == Global.log_cfg_data.auto.logtype.listLogTypeItem[add].value)
                {
                    showStr = "["+Global.log_cfg_data.auto.logtype.listLogTypeItem[add].key+"]" ;
                    typefilter = Global.log_cfg_data.auto.logtype.listLogTypeItem[add].key;
                    break;
                }
            }

            // X2 followed by PadLeft(4) shows the 10-bit info as four hex digits, e.g. 0x5 as
            // 0x0005 and 0x3FF as 0x03FF.
            infostr = "[Info :0x" + p_pkg_info.Info.ToString("X2").PadLeft(4, '0') + "]";
            // Only info lists whose name equals the resolved type name are searched.
            for (add = 0; add < Global.log_cfg_data.auto.listLogInfo.Count; add++)
            {
                if (Global.log_cfg_data.auto.listLogInfo[add].name == typefilter)
                {
                    for (j = 0; j < Global.log_cfg_data.auto.listLogInfo[add].listLogInfoItem.Count; j++)
                    {
                        if (p_pkg_info.Info == Global.log_cfg_data.auto.listLogInfo[add].listLogInfoItem[j].value)
                        {
                            infostr = "[" + Global.log_cfg_data.auto.listLogInfo[add].listLogInfoItem[j].key + "]";
                            infofilter = Global.log_cfg_data.auto.listLogInfo[add].listLogInfoItem[j].key;
                            break;
                        }

                    }

                }
            }

           

            if(p_pkg_info.DataLen!=0)
            {
                parastr = "";
                string str1="";
            
                // Every parameter layout whose type and info names both match is tried; when
                // several match, the last one's text is kept because parastr is reassigned each
                // time.
                for (add = 0; add < Global.log_cfg_data.auto.listPara.Count; add++)
                {
                    // Field values start after the 5-byte frame head: two header bytes, two
                    // type/info bytes and one length byte.
                    Int32 offset=5;
                  
                    if ((typefilter == Global.log_cfg_data.auto.listPara[add].logtype)&&(infofilter==Global.log_cfg_data.auto.listPara[add].loginfo))
                    {
                        // Sum of the configured field lengths. It is a byte, so it wraps past 255,
                        // and it must equal DataLen for the fields to be decoded. Fields of 1, 2
                        // and 4 bytes sum to 7 and so decode a 7-byte payload.
                        byte total_len = 0;
                        for(i=0;i<Global.log_cfg_data.auto.listPara[add].listFiled.Count;i++)
                        {
                            total_len+= Global.log_cfg_data.auto.listPara[add].listFiled[i].len;
                        }

                        if(total_len==p_pkg_info.DataLen)
                        {
                       
                            parastr = "[";
                            for (j = 0; j < Global.log_cfg_data.auto.listPara[add].listFiled.Count; j++)
                            {
                                // A value that no item names adds nothing for its field.
                                str1 = "";
                                // Each field is read little-endian at offset, and offset then
                                // advances by the field's width. A field whose length is not 1, 2
                                // or 4 adds no text and does not advance offset.
                                if (Global.log_cfg_data.auto.listPara[add].listFiled[j].len == 1)
                                {
                                    byte parastr_value = p_pkg_info.DataArr[offset];
                                    // With no named items, the value is shown as decimal followed
                                    // by hex; 200 gives the description followed by 200( 0xC8).
                                    if(Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem.Count==0)
                                    {
                                        str1 = Global.log_cfg_data.auto.listPara[add].listFiled[j].description + parastr_value.ToString() + "( 0x" + parastr_value.ToString("X2") + ")";
                                        
                                    }
                                    else
                                    {
                                        for(k=0;k<Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem.Count;k++)
                                        {
                                            if(Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem[k].value==parastr_value)
                                            {
                                                str1 = Global.log_cfg_data.auto.listPara[add].listFiled[j].description + Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem[k].key+";";
                                                break;
                                            }
                                        }
                                    }
                                    offset++;
                                }
                                else if (Global.log_cfg_data.auto.listPara[add].listFiled[j].len == 2) //16bits
                                {
                                    // Little-endian: bytes 0x34, 0x12 give 0x1234, printed as
                                    // 4660( 0x1234).
                                    UInt16 parastr_value = (UInt16)(p_pkg_info.DataArr[offset+1] << 8 | p_pkg_info.DataArr[offset]);

                                    if (Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem.Count == 0)
                                    {
                                        str1 = Global.log_cfg_data.auto.listPara[add].listFiled[j].description + parastr_value.ToString().PadLeft(4, '0') + "( 0x" + parastr_value.ToString("X2") + ")";

                                    }
                                    else
                                    {
                                        for (k = 0; k < Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem.Count; k++)
                                        {
                                            if (Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem[k].value == parastr_value)
                                            {
                                                str1 = Global.log_cfg_data.auto.listPara[add].listFiled[j].description + Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem[k].key + ";";
                                                break;
                                            }

                                        }
                                    }
                                    offset+=2;
                                }
                                else if (Global.log_cfg_data.auto.listPara[add].listFiled[j].len == 4) //32bits
                                {                                    
                                    // Little-endian over four bytes; the decimal form is padded to
                                    // eight digits, so 1 prints as 00000001( 0x01).
                                    UInt32 parastr_value = (UInt32)(p_pkg_info.DataArr[offset+0] | p_pkg_info.DataArr[offset + 1] << 8  | p_pkg_info.DataArr[offset + 2] << 16 | p_pkg_info.DataArr[offset + 3] << 24);

                                    if (Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem.Count == 0)
                                    {
                                        str1 = Global.log_cfg_data.auto.listPara[add].listFiled[j].description + parastr_value.ToString().PadLeft(8, '0') + "( 0x" + parastr_value.ToString("X2") + ")";

                                    }
                                    else
                                    {
                                        for (k = 0; k < Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem.Count; k++)
                                        {
                                            if (Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem[k].value == parastr_value)
                                            {
                                                str1 = Global.log_cfg_data.auto.listPara[add].listFiled[j].description + Global.log_cfg_data.auto.listPara[add].listFiled[j].listFiledItem[k].key + ";";
                                                break;
                                            }

                                        }
                                    }
                                    offset+=4;

                                }
                                parastr += str1;

                            }
                            parastr+="]";
                        }else
                        {
                            // Shown when the configured widths do not add up to the frame's data
                            // length.
                            parastr = "[Field Para Error !]";
                        }
                    }

                }
            }
            else
            {
                parastr = "";
            }

          

            filedstr = "[raw data: ";
            // Hex of every frame byte except the last, which is the checksum byte in both frame
            // forms that GLogRcvPackage builds.
            for (j = 0; j < p_pkg_info.DataArr.Length - 1; j++)
            {
                filedstr += p_pkg_info.DataArr[j].ToString("X2");                
            }
            filedstr += "]";
            

            string dis_str1 = showStr + infostr + parastr + filedstr+ "\n";
            var dis_colors = DTM.Global.GlogPro.listDisColor;
            // Type indexes the color list directly; types past its end fall back to the LogInfo
            // color.
            byte color_idx = p_pkg_info.Type < dis_colors.Count() ? p_pkg_info.Type : (byte)DTM.Global.LogLevel.LogInfo;
            var log_color = dis_colors[color_idx];
            
            cDisplayInfo dis_info = new cDisplayInfo(log_color, dis_str1);
            DTM.Global.GlogPro.UpdateLogInfo(true, dis_info);

          
        }


        /// <summary>
        /// Discards all buffered bytes; zeroing the whole buffer matches the zero fill that BufMove
        /// and the parsers leave behind consumed bytes.
        /// </summary>
        public void ClearRev()
        {
            AspenInRxIdx = 0;
            for (int i = 0; i < AspenInBuffer.Length; i++)
                AspenInBuffer[i] = 0x00;
        }

        /// <summary>
        /// Parses the mixed log stream. Each pass finds the first 0xC7 followed by 0xD8 or 0xD9;
        /// bytes before it are shown as plain text, and a header at index 0 starts a checksummed
        /// frame. Every pass removes i bytes from the front with BufMove, so the next pass sees the
        /// rest at index 0. The loop stops when fewer than 2 bytes remain or a frame is still
        /// incomplete.
        /// </summary>
        public void GLogRcvPackage()
        {

            lock (new object())
            {

                int i;
                byte des_read = 0;
                string curMsg = "";
                // Appends new serial bytes after the ones left over from the previous call.
                AspenInRxIdx += Global.serialproc.GetDataFromSerial(AspenInBuffer, AspenInRxIdx);

                while (AspenInRxIdx >= 2)
                {

                    i = 0;
                    // If no header pair is found, i ends at AspenInRxIdx - 1.
                    for (; i < AspenInRxIdx - 1; i++)
                    {
                        if ((AspenInBuffer[i] == 0xc7) && ((AspenInBuffer[i + 1] == 0xd8)||(AspenInBuffer[i+1]==0xd9)))
                            break;
                    }

 
                    if(i != 0)
                    {
                        byte[] rnproBuf;
                        // No header found: a final 0xC7 is held back because it may be the first
                        // half of a header split across reads; otherwise i is incremented so every
                        // byte is taken. With 6 bytes ending in 0xC7, 5 are shown and 1 stays.
                        if(i == AspenInRxIdx-1)
                        {
                            if (AspenInBuffer[AspenInRxIdx - 1] != 0xc7)
                            {
                                rnproBuf = new byte[AspenInRxIdx];
                                i++;
                            }
                            else
                                rnproBuf = new byte[AspenInRxIdx - 1];

                        }else
                            rnproBuf = new byte[i];
                        // The taken bytes are zeroed here and then shifted out below by i.
                        for (int k = 0; k < rnproBuf.Length; k++)
                        {
                            rnproBuf[k] = AspenInBuffer[k];
                            AspenInBuffer[k] = 0x00;
                        }
                        string strShow = "";
                        if (Global.GlogPro.bUserLogHex )
                        {
                            for (int k = 0; k < rnproBuf.Length; k++)
                            {
                                strShow += rnproBuf[k].ToString("X2");
                                strShow += " ";
                            }
                        }
                        else
                        {
                            strShow += Encoding.GetEncoding("gb2312").GetString(rnproBuf);
                        }

                        cDisplayInfo di = new cDisplayInfo(Global.GlogPro.listDisColor[(byte)DTM.Global.LogLevel.LogInfo], strShow);
                        DTM.Global.GlogPro.UpdateLogInfo(true, di);
                    }
                    else if(AspenInRxIdx-i >= 5)
                    {
                        byte Type;
                        UInt16 Info;
                        UInt16 d_pro;                      
                        int t_t_i;

                        des_read = 1;

                        // The header and the type/info word are big-endian. Type is the top 6 bits
                        // and Info the low 10: bytes 0x14, 0x05 give 0x1405, which is Type 5 and
                        // Info 5.
                        d_pro = (UInt16)((UInt16)AspenInBuffer[i] << 8 | (UInt16)AspenInBuffer[i + 1]);
                        t_t_i = (UInt16)AspenInBuffer[i + 2] << 8 | AspenInBuffer[i + 3];
                        Type = (byte)(t_t_i >> 10);
                        Info = (UInt16)(t_t_i & 0x3ff);

                        byte verf_sum = 0;
                        byte CheckSum = 0;
                        byte DataLen = 0;
                        byte[] DataArr = null;
    
                        if (d_pro == 0xC7D9) //db log
                        {
                            // Variable frame: a 5-byte head with DataLen in byte 4, DataLen data
                            // bytes, then one checksum byte, 6 + DataLen bytes in all.
                            Int32 z_i = i;
                            DataLen = AspenInBuffer[z_i + 4];

                            // Incomplete frame: leave the buffer as it is and wait for the next
                            // call.
                            if (z_i + DataLen + 5 + 1 > AspenInRxIdx)
                            {
                                break;
                            }

                            CheckSum = AspenInBuffer[z_i + DataLen + 5 - 1 + 1];
                            DataArr = new byte[DataLen + 5 + 1];

                            for (int k = 0; k < DataArr.Length; k++)
                            {
                                DataArr[k] = AspenInBuffer[i + k];
                                verf_sum += AspenInBuffer[i + k];
                            }
                        }
                        else
                        {
                            // Fixed 5-byte frame whose checksum is byte 4 and which carries no
                            // data.
                            CheckSum = AspenInBuffer[i + 5 - 1];
                            DataArr = new byte[5];
                            DataLen = 0;

                            for (int k = 0; k < DataArr.Length; k++)
                            {
                                DataArr[k] = AspenInBuffer[i + k];
                                verf_sum += AspenInBuffer[i + k];
                            }
                        }

                        // A frame is valid when all its bytes, checksum included, add to a
                        // multiple of 256; if the other bytes sum to 0x130, the checksum must be
                        // 0xD0.
                        if (verf_sum == 0x00)  // verification succeed
                        {
                            // Only a verified packet is cleared; a rejected one may hold the
                            // start of the next.
                            Array.Clear(AspenInBuffer, i, DataArr.Length);

                            des_read = 2;
                            DTM.cUartLogProtocol upro_info = new DTM.cUartLogProtocol();
                            upro_info.Header = d_pro;
                            upro_info.Type = Type;
                            upro_info.Info = Info;
                            upro_info.DataLen = DataLen;
                            upro_info.DataArr = DataArr;
                            upro_info.CheckSum = CheckSum;


                            curMsg = "";
                            for (int k = 0; k < DataArr.Length; k++)
                            {
                                curMsg += DataArr[k].ToString("X2");
                                curMsg += " ";
                            }
                            curMsg += "\r\n";

                            upro_info.msg = curMsg;

                            glog_dispatch_package(upro_info);

                            if(d_pro==0xC7D9)
                                i = i + 5 + DataLen + 1; // go to next package
                            else
                                i = i + 5 +DataLen; // go to next package

                        }
                        else
                        {
                            des_read = 3;
                            // Bad checksum: drop only the two header bytes and rescan, since a
                            // real frame may start inside the rejected one.
                            i += 2;
                        }
                       

                    }
                    else
                        break; // wait for the rest of the package
                    byte[] des_method = new byte[i];
                    for (int k = 0; k < des_method.Length; k++)
                        des_method[k] = AspenInBuffer[k];            
                
                    // Shifting the unconsumed bytes to the front is what advances the parse from
                    // one pass to the next.
                    BufMove(AspenInBuffer, i, AspenInRxIdx - i);
                    AspenInRxIdx -= i;

                    if (des_read == 1)
                        break;

                    // Bytes dropped by a pass count as serial errors unless des_read holds 2, a
                    // value that only a verified frame sets.
                    if (des_read != 2)
                        DTM.Global.totalserialerrorcnt += i;
                }
            }

        }


        /// <summary>
        /// Parses DFU frames: 'D','G', a 16-bit frame type and a 16-bit payload length (both
        /// little-endian), the payload, and a 16-bit checksum low byte first, payloadlen + 8 bytes
        /// in all. Each pass drops the bytes before the 'D','G' pair, so junk ahead of a frame is
        /// discarded even when the frame itself is incomplete. The loop runs while at least 8 bytes
        /// are buffered.
        /// </summary>
        public void DFURcvPackage()
        {
            int i;
            byte des_read = 0;
            string curMsg = "";
            AspenInRxIdx += Global.serialproc.GetDataFromSerial(AspenInBuffer, AspenInRxIdx);
            int j;
            while (AspenInRxIdx >= 8)
            {
               
                i = 0;
                // Each pass judges only its own bytes.
                des_read = 0;
                for (; i < AspenInRxIdx - 1; i++)
                {
                    if ((AspenInBuffer[i] == 'D') && (AspenInBuffer[i + 1] == 'G'))
                        break;
                }

                // With fewer than 8 bytes from the marker, or no marker (i is then AspenInRxIdx -
                // 1), parsing is skipped, but the bytes before i are still shifted out below.
                if(AspenInRxIdx - i >= 8)
                {
                    int FrameType;
                    int log_type_info;
                    int payloadlen;
                    byte payloadtype;
                    int len_low8;
                    
                    FrameType = AspenInBuffer[i+2];
                    // Byte 2 is the low byte and byte 3 the high byte; 0x2C, 0x00 give type 0x2C.
                    log_type_info = AspenInBuffer[i + 3] << 8 | FrameType;
                   
                    payloadtype = AspenInBuffer[i + 4];
                    len_low8 = AspenInBuffer[i + 5] << 8 | payloadtype;

                   
                   
                    payloadlen = len_low8;
                    // Lengths above 1500 are treated as 1.
                    if(payloadlen>1500)
                    {
                        payloadlen = 1;
                    }

                    // Type 0 frames carry one more payload byte than their length field states.
                    // The device flags are set on every pass that reads such a head, before the
                    // completeness check below.
                    if(log_type_info == 0)
                    {
                        payloadlen += 1;
                        Global.ispCheck.bFindDev = true;
                        Global.ispCheck.PauseSend();
                    }


                    // Not all bytes have arrived: des_read 1 stops the loop after the shift,
                    // leaving the frame at index 0.
                    if (i + payloadlen + 8 > AspenInRxIdx)
                    {
                        des_read = 1;
                    }
                    else
                    {
                        byte[] ck = new byte[2];
                        byte CheckSumL = AspenInBuffer[i + payloadlen + 8 - 2];
                        byte CheckSumH = AspenInBuffer[i + payloadlen + 8 - 1];
                        
                        // The checksum covers type, length and payload, i.e. everything between
                        // the marker and the checksum. For type 0x0001, length 0x0002 and payload
                        // 0x10, 0x20, the bytes sum to 0x33, so the frame ends 0x33, 0x00 and is
                        // 10 bytes long.
                        CalcDFUChkSum(AspenInBuffer, i + 2, payloadlen + 8 - 4, ck);

                        
                        if (ck[0] == CheckSumL && ck[1] == CheckSumH)
                        {
                            des_read = 2;
                            DfuPackage dfupackage = new DfuPackage();
                            dfupackage.FrameType = log_type_info;
                            dfupackage.FrameLen = payloadlen;

                       

                            byte[] DataArr = new byte[payloadlen + 8];
                            if(log_type_info == 37)
                            {
                                dfupackage.FrameType = log_type_info;
                            }
                           
                            dfupackage.CheckSumH = CheckSumH;
                            dfupackage.CheckSumL = CheckSumL;
                           
                            // The payload starts at byte 6; the copy stops at payloadbuf's length
                            // if the payload is longer.
                            for (j = 0; j < payloadlen && j < dfupackage.payloadbuf.Length; j++)
                             {
                                 dfupackage.payloadbuf[j] = AspenInBuffer[i + 8 - 2 + j];
                             }

                            // For type 0x2C with first payload byte 1, a 5-byte payload carries a
                            // little-endian 32-bit register value in bytes 1 to 4.
                            if(dfupackage.FrameType == 0x2c && dfupackage.payloadbuf[0] == 0x01)
                            {
                                Global.DfuAckValue = (int)GUI.dfu_command.DFU_CMD_WRITE_REG;
                                if (payloadlen == 5)
                                {
                                    Global.RegValue = 0 + (UInt32)dfupackage.payloadbuf[1]
                                                        + ((UInt32)dfupackage.payloadbuf[2] << 8)
                                                        + ((UInt32)dfupackage.payloadbuf[3] << 16)
                                                        + ((UInt32)dfupackage.payloadbuf[4] << 24);
                                }
                             
                            }
                            

                            curMsg = "";
                            // Hexes and zeroes the whole frame, payloadlen + 8 bytes, before it is
                            // shifted out.
                            for (j = 0; j < DataArr.Length; j++)
                            {
                                curMsg += AspenInBuffer[i + j].ToString("X2");
                                curMsg += " ";
                                AspenInBuffer[i + j] = 0;
                            }
                            curMsg += "\r\n";

                            dfupackage.CurMsg = curMsg;

                            dfu_dispatch_package(dfupackage);

                            i = i + 8 + payloadlen; // go to next package

                        }
                        else
                        {
                            // Bad checksum: skip the marker and rescan.
                            des_read = 3;
                            i += 2;
                        }

                    }
                  

                }  
                    
                BufMove(AspenInBuffer, i, AspenInRxIdx - i);
                AspenInRxIdx -= i;

                // Incomplete frame: stop until more data arrives.
                if (des_read == 1)
                    break;
                else if (des_read != 2)
                    Global.totalserialerrorcnt += i;
                
            }
          
        }


        /// <summary>
        /// Line logger for plain text, active only with time logging on. New bytes are read first,
        /// then each complete CRLF-terminated line is published, and the lines are concatenated and
        /// saved while the consumed prefix is shifted out. If no line is complete and the timer has
        /// set bPushFlag, the whole partial buffer is flushed instead. Either kind of save restarts
        /// the one-shot timer.
        /// </summary>
        public void UrtRcvPackage()
        {
            int i;
            byte[] databuf=null;
            int lastoffset=0;
            int curoffset=0;
            string curAllMsg="";

            if(!Global.usersets.seriacfg.bTimeLog)  
                return ; 

            AspenInRxIdx += Global.serialproc.GetDataFromSerial(AspenInBuffer, AspenInRxIdx);

            // While paused, bytes still accumulate in the buffer, but nothing is split or saved.
            if (Global.developOption.bdoUrtRevPause)
                return;

            curoffset = FindRNPro(lastoffset);
            // Walks line by line: each FindRNPro result marks the end of one line and becomes the
            // start of the next search.
            while(curoffset != 0)
            {
                curAllMsg += FindCurMsg(lastoffset,curoffset);
                lastoffset = curoffset;
                curoffset = FindRNPro(lastoffset);
            }

            if(lastoffset >0)
            {        
                BufMove(AspenInBuffer, lastoffset, AspenInRxIdx - lastoffset);
                SeriaDataPro.SaveSeriaStream(curAllMsg, 1);
                // An unterminated tail stays at the front for the next call.
                AspenInRxIdx -= lastoffset;
                bPushFlag = false;
                RevProTimer.Enabled = true;
                RevProTimer.Start(); 
 
            }
            else
            if(bPushFlag && (AspenInRxIdx != 0))
            {
                // Timer flush: everything buffered, terminated or not, is saved, and the fill
                // count is reset to 0.
                databuf = new byte[AspenInRxIdx];
                i=0;
                for(;i<AspenInRxIdx;i++)
                    databuf[i]=AspenInBuffer[i];

                curAllMsg = GetCurMsg(databuf);
                AspenInRxIdx = 0;
                SeriaDataPro.SaveSeriaStream(curAllMsg, 1);
                bPushFlag = false;
                RevProTimer.Enabled = true;
                RevProTimer.Start();
            }


        }

        /// <summary>
        /// Rebuilds the 'm','c' frame layout (class id, message id, big-endian length, payload,
        /// checksum high then low, payloadlen + 8 bytes) in the shared eventNotify and publishes
        /// it. The checksum bytes are copied from the package, not recomputed.
        /// </summary>
        public void mcb_dispatch_package(McbBLEPackage p_pkg_info)
        {
            int i;
            

            eventNotify.EventType = (byte)EventAggregator.EventSource.FromUart;

            eventNotify.DataArray = new byte[p_pkg_info.payloadlen+6+2];
            int arrayOffset=0;

            arrayOffset=0;

            eventNotify.DataArray[arrayOffset++] = eventNotify.HeadM = (byte)'m';
            eventNotify.DataArray[arrayOffset++] = eventNotify.HeadC = (byte)'c'; 
            eventNotify.DataArray[arrayOffset++] = eventNotify.Cid = p_pkg_info.Cid;  
            eventNotify.DataArray[arrayOffset++] = eventNotify.Mid = p_pkg_info.Mid;
            eventNotify.DataArray[arrayOffset++] = eventNotify.LenH = (Byte)((p_pkg_info.payloadlen >> 8) & 0xff);
            eventNotify.DataArray[arrayOffset++] = eventNotify.LenL = (Byte)(p_pkg_info.payloadlen & 0xff);



            for(i=0;i<p_pkg_info.payloadlen;i++)
            {
                eventNotify.DataArray[arrayOffset++] = p_pkg_info.payloadbuf[i];               
            }
            eventNotify.DataArray[arrayOffset++] = p_pkg_info.CheckSumH;
            eventNotify.DataArray[arrayOffset++] = p_pkg_info.CheckSumL;

            Global.eventAggregator.Publish(eventNotify);
            


        }

        /// <summary>
        /// Copies the parsed DFU frame into a new notifier on each call and publishes it; it also
        /// sets EventType on the shared eventNotify.
        /// </summary>
        public void dfu_dispatch_package(DfuPackage p_pkg_info)
        {
            eventNotify.EventType = (byte)EventAggregator.EventSource.FromUart;
            EventAggregator.DfuEventNotifier dfuNotify = new EventAggregator.DfuEventNotifier();
            dfuNotify.EventType = (byte)EventAggregator.EventSource.FromUart;
            dfuNotify.FrameType = p_pkg_info.FrameType;
            dfuNotify.FrameLen = p_pkg_info.FrameLen;
            dfuNotify.payloadbuf = p_pkg_info.payloadbuf;
            dfuNotify.CheckSumH = p_pkg_info.CheckSumH;
            dfuNotify.CheckSumL = p_pkg_info.CheckSumL;
            dfuNotify.CurMsg = p_pkg_info.CurMsg;

            Global.eventAggregator.Publish(dfuNotify);

        }
    }

}
