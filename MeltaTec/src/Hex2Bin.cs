/*
 * Reads Intel HEX files into 64 KiB segments, one per extended linear address, and joins them into
 * a flat binary. HexParse fills Hex2BinUnit objects and uses CheckAddr so that repeated type 4
 * records for the same base keep filling one segment. GetBinArr sorts the segments by their lowest
 * written address and concatenates them. It picks a layout by whether every segment base lies in
 * the RAM window, every one in the flash window, or neither, and checks a 32-bit marker at byte
 * 512 of the result. SaveBin is a separate path that writes a HEX file's data bytes, in file
 * order, to a .bin file beside it. Each of HexParse and SaveBin resets the static list_data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MeltaTec
{
    /// <summary>
    /// One 64 KiB window of the address space. offset is the window base, first_addr and last_addr
    /// bound the bytes written so far (last exclusive), and destStart is the absolute address of
    /// the lowest written byte, used for sorting.
    /// </summary>
    public class Hex2BinUnit : IComparable<Hex2BinUnit>
    {
        public Byte[] arrData;
        public UInt32 offset;
        public UInt32 first_addr;
        public UInt32 last_addr;
        public UInt32 destStart;

        public Hex2BinUnit( UInt32 off)
        {
            destStart = off;
            // first_addr starts at 0xFFFF so the first write lowers it, and last_addr starts at 0
            // so it can only grow.
            first_addr = 0xFFFF;
            last_addr = 0;

            offset = off;
            // Covers every 16-bit record offset, so bytes are stored at their own offset without
            // translation.
            arrData = new Byte[65536];
        }

        /// <summary>
        /// Orders by absolute start, so List.Sort puts the segments in address order.
        /// </summary>
        public int CompareTo(Hex2BinUnit other)
        {
            return destStart.CompareTo(other.destStart);
        }

        /// <summary>
        /// Widens [first_addr, last_addr) to cover the record; e.g. 16 bytes at 0x0100 in a new
        /// unit give first 0x0100 and last 0x0110. A record running past 0xFFFF exceeds the buffer
        /// and throws IndexOutOfRangeException.
        /// </summary>
        public void FillData( Byte[] data, Int32 idx, Int32 len, UInt32 off_addr )
        {
            if (off_addr <= first_addr)
            {
                first_addr = off_addr;
                destStart = offset + first_addr;
            }

            if ((off_addr + len) > last_addr)
            {
                last_addr = (UInt32)(off_addr + len);
            }

            // The bytes land at off_addr, where the range above says they are.
            for( Int32 i = 0; i < len; i++ )
            {
                arrData[off_addr + i] = data[idx + i];
            }
        }

        /// <summary>
        /// Same range update and copy as the other overload, using the whole array.
        /// </summary>
        public void FillData(Byte[] data, UInt32 off_addr)
        {
            if (off_addr <= first_addr)
            {
                first_addr = off_addr;
                destStart = offset + first_addr;
            }

            if ((off_addr + data.Length) > last_addr)
            {
                last_addr = (UInt32)(off_addr + data.Length);
            }

            for (Int32 i = 0; i < data.Length; i++)
            {
                arrData[off_addr + i] = data[i];
            }
        }
    }

    public class Hex2Bin
    {
        /// <summary>
        /// The window checks below include both ends and test the segment base, not the data
        /// addresses.
        /// </summary>
        public static Int32 RAM_START_ADDR = 0x20000000;
        public static Int32 RAM_END_ADDR = 0x20010000;

        public static Int32 FLASH_START_ADDR = 0x00200000;
        public static Int32 FLASH_END_ADDR = 0x00280000;

        /// <summary>
        /// Replaced by each HexParse or SaveBin call, so it holds only the latest file's segments.
        /// </summary>
        public static List<Hex2BinUnit> list_data;

        /// <summary>
        /// Returns null for a null or empty list, for a flash-only image without its marker, and
        /// for a mixed image whose flash part is 576 bytes or fewer or lacks its marker. The
        /// caller's list is sorted in place.
        /// </summary>
        public static Byte[] GetBinArr( List<Hex2BinUnit> listData )
        {
            //判断全局内存 还是 isp资料

            Int32 mirCnt = 0;
            Int32 xipCnt = 0;

            // These become the lowest and highest absolute addresses written across all segments,
            // and their difference sizes the output.
            UInt32 startAddr = UInt32.MaxValue;
            UInt32 endAddr = 0;

            Int32 idx = 0;
            Byte[] arrRet = null;
         
            if (listData == null)
            {
                return null;
            }

            if (0 == listData.Count)
            {
                return arrRet;
            }

            listData.Sort();
            listData.ForEach((Hex2BinUnit p) =>
            {
                // A base of 0 lies in neither window, so a file with no type 4 records goes to the
                // mixed branch.
                if (p.offset >= FLASH_START_ADDR && p.offset <= FLASH_END_ADDR)
                {
                    xipCnt++;
                }

                if (p.offset >= RAM_START_ADDR && p.offset <= RAM_END_ADDR)
                {
                    mirCnt++;
                }

                if ((p.first_addr + p.offset) < startAddr)
                {
                    startAddr = p.first_addr + p.offset;
                }

                if ((p.last_addr + p.offset) > endAddr)
                {
                    endAddr = p.last_addr + p.offset;
                }
            }
            );

            //拼接全局内存数据
            if (listData.Count == mirCnt)
            {
                // Segments are packed back to back from their written ranges, but the buffer spans
                // the full address range, so any gap ends up as zeros at the end. E.g. 0x100 bytes
                // at base 0x20000000 and 0x100 at 0x20010000 give a 0x10100-byte buffer with 0x200
                // bytes filled.
                arrRet = new Byte[endAddr - startAddr];
                UInt32 tmpLen = 0;
                idx = 0;

                for (Int32 i = 0; i < listData.Count; i++)
                {
                    tmpLen = listData[i].last_addr - listData[i].first_addr;
                    Array.Copy(listData[i].arrData, listData[i].first_addr, arrRet, idx, tmpLen);

                    idx += (Int32)tmpLen;
                }
            }  
            else if(listData.Count == xipCnt)//拼接flash数据
            {
                arrRet = new Byte[endAddr - startAddr];
                UInt32 tmpLen = 0;
                idx = 0;

                for (Int32 i = 0; i < listData.Count; i++)
                {
                    tmpLen = listData[i].last_addr - listData[i].first_addr;

                    // The first and last segments give only their written range. Each middle
                    // segment gives its whole 64 KiB buffer, unwritten bytes included.
                    if ((0 == i) || (i == listData.Count - 1))
                    {
                        Array.Copy(listData[i].arrData, listData[i].first_addr, arrRet, idx, tmpLen);
                        idx += (Int32)tmpLen;
                    }
                    else
                    {
                        listData[i].arrData.CopyTo(arrRet, idx);
                        idx += listData[i].arrData.Length;
                    }
                }

                // An image too short to hold the marker is not one.
                if (arrRet.Length < 516)
                {
                    return null;
                }

                //原始资料
                Int32 magic = arrRet[512] |
                    (arrRet[513] << 8)|
                    (arrRet[514] << 16) |
                    (arrRet[515] << 24);

                // The flash-only image must hold this fixed value, little-endian, in bytes
                // 512–515, or the whole result is dropped.
                if (0x47525858 != magic)
                {
                    return null;
                }
            }
            else
            {
                // Only flash-window segments are kept, packed in address order into a 512 KiB
                // scratch buffer; more flash data than that makes Array.Copy throw.
                Byte[] arrRetTmp = new Byte[512*1024];
                UInt32 tmpLen = 0;
                idx = 0;

                listData.ForEach((Hex2BinUnit p) =>
                {
                    if (p.offset >= FLASH_START_ADDR && p.offset <= FLASH_END_ADDR)
                    {
                        tmpLen = p.last_addr - p.first_addr;

                        Array.Copy(p.arrData, p.first_addr, arrRetTmp, idx, tmpLen);
                        idx += (Int32)tmpLen;
                    }
                }
                );

                // More than 576 bytes are needed before the marker is read, and the result is
                // trimmed to the bytes actually copied.
                if (idx > 576)
                {
                    arrRet = new Byte[idx];
                    Array.Copy(arrRetTmp, 0, arrRet, 0, idx);

                    //原始资料
                    Int32 magic = arrRet[512] |
                        (arrRet[513] << 8) |
                        (arrRet[514] << 16) |
                        (arrRet[515] << 24);

                    // The mixed branch requires a different marker value from the flash-only
                    // branch.
                    if (0x474F4F44 != magic)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            return arrRet;
        }

        /// <summary>
        /// Looks for a segment with the same base and takes only the first match. If one is found,
        /// binUnit is replaced by it and it is removed from the list, so the caller keeps filling
        /// it and adds it back when closing it, instead of holding two segments for one base.
        /// </summary>
        public static Boolean CheckAddr(List<Hex2BinUnit> listDataUnit, ref Hex2BinUnit binUnit)
        {
            for (int i = 0; i < listDataUnit.Count; i++)
            {
                if (listDataUnit[i].offset == binUnit.offset)
                {
                    binUnit = listDataUnit[i];

                    listDataUnit.Remove(binUnit);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false for a non-.hex extension or for any exception while reading. That includes
        /// bad hex digits, an empty line, and a data record before any type 4 record (hu is still
        /// null then). On success the segments are appended to listDataUnit and also collected in a
        /// new list_data.
        /// </summary>
        public static Boolean HexParse( String strHexPath, ref List<Hex2BinUnit> listDataUnit)
        {

            //校验后缀名是否为hex
            String strPathExtension = Path.GetExtension(strHexPath).ToLower();

            if (strPathExtension != ".hex")
            {
                return false;
            }

            FileStream objFileStream = null;
            try
            {
                objFileStream = new FileStream(strHexPath, FileMode.Open, FileAccess.Read);
                StreamReader objStreamReader = new StreamReader(objFileStream);

                String tmpLine = "";

                UInt32 begin = 0;
                UInt32 nLen = 0;

                Hex2BinUnit hu = null;
                list_data = new List<Hex2BinUnit>();

                while ((tmpLine = objStreamReader.ReadLine()) != null)
                {
                    // A line without a leading colon ends parsing; the segments read so far are
                    // kept and true is returned.
                    if (tmpLine.Substring(0, 1) != ":")
                    {
                        break;
                    }

                    // The end-of-file record ends the records; the open segment is added below.
                    if (tmpLine.Substring(1, 8) == "00000001")
                    {
                        break;
                    }

                    // The type is the second type digit at index 8; e.g. ":10010000..." has type
                    // 0.
                    switch (tmpLine.Substring(8, 1))
                    {
                        case "0":

                            // The offset comes from characters 3–6 and the byte count from 1–2.
                            // The loop runs nLen times, reading each data byte from two hex digits
                            // starting at index 9, and the record checksum is not checked.
                            begin = Convert.ToUInt32(tmpLine.Substring(3, 4), 16);
                            nLen = Convert.ToUInt32(tmpLine.Substring(1, 2), 16);

                            Byte[] arrData = new Byte[nLen];
                            for (Int32 i = (Int32)(0 + ( begin << 1 )), j = 0; i < (nLen + ( begin << 1 )); i++, j++)
                            {
                                arrData[j] = Convert.ToByte(tmpLine.Substring(9 + j * 2, 2), 16);
                            }

                            // Needs hu from an earlier type 4 record.
                            hu.FillData(arrData, begin);
                            break;

                        case "1":
                            break;

                        case "4":

                            // A new base closes the current segment by adding it to both lists.
                            if (hu != null)
                            {
                                listDataUnit.Add(hu);
                                list_data.Add(hu);
                            }

                            // The base is the data field between index 9 and the two checksum
                            // digits; e.g. ":020000040020DA" gives 0x0020, a segment base of
                            // 0x00200000.
                            UInt32 baseAddr = (UInt32)(Convert.ToUInt16(tmpLine.Substring(9, tmpLine.Length - 11), 16));
                            hu = new Hex2BinUnit(baseAddr << 16);

                            // If this base was seen before, hu becomes that earlier segment and
                            // stays off the list until it is closed again.
                            CheckAddr( listDataUnit, ref hu );
                            break;

                        case "2":
                            break;

                        case "3":
                            break;

                        case "5":
                            break;

                        default:

                            break;
                    }
                }

                // The open segment is added however the records end, so its data is not lost.
                if (hu != null)
                {
                    list_data.Add(hu);
                    listDataUnit.Add(hu);
                }

                objFileStream.Close();
                return true;
            }
            catch ( Exception  ex )
            {
                // The file is released on a parse error too.
                if (objFileStream != null)
                {
                    objFileStream.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Writes the HEX data to a .bin of the same name in the same folder, replacing any
        /// existing file. Returns false for an empty path, a non-.hex extension, a file that cannot
        /// be opened, or a type 2, 3 or 5 record. Data bytes are appended in file order whatever
        /// their addresses, so gaps close up. Exceptions from malformed records propagate to the
        /// caller.
        /// </summary>
        public static Boolean SaveBin(String strSrcPath, ref String strLog)
        {
            list_data = new List<Hex2BinUnit>();

            Hex2BinUnit hu = null;

            strLog = "";

            //为空检测
            if (String.Empty == strSrcPath)
            {
                return false;
            }

            // Joined with a backslash, e.g. fw\app.hex becomes fw\app.bin.
            String strDstPath = Path.GetDirectoryName(strSrcPath) + @"\" + Path.GetFileNameWithoutExtension(strSrcPath) + ".bin";

            UInt32 baseAddr = 0;

            // Caps the output at 1 MiB; more data bytes throw IndexOutOfRangeException.
            Byte[] arrDataSrc = new Byte[1024 * 1024];

            //文件传入
            String strInputFile = strSrcPath;

            //校验后缀名是否为hex
            String strPathExtension = Path.GetExtension(strInputFile).ToLower();
            if (strPathExtension == ".hex")
            {
                FileStream objFileStream;
                try
                {
                    //打开文件
                    objFileStream = new FileStream(strInputFile, FileMode.Open, FileAccess.Read);
                }
                catch
                {
                    return false;
                }

                //调用StreamReader方法创建一个流对象
                StreamReader objStreamReader = new StreamReader(objFileStream);

                //新建数组存储读写记录
                String tmpLine = "";

                StringBuilder szBuf = new StringBuilder();
                UInt32 addrBegin = UInt32.MaxValue;
                UInt32 addrEnd = 0;

                UInt32 begin = 0;
                UInt32 end = 0;

                Int32 idxArr = 0;

                //逐行读取txt文件中的内容
                while ((tmpLine = objStreamReader.ReadLine()) != null)
                {
                    if (tmpLine.Substring(0, 1) != ":")
                    {
                        break;
                    }

                    if (tmpLine.Substring(1, 8) == "00000001")
                    {
                        break;
                    }

                    switch (tmpLine.Substring(8, 1))
                    {
                        case "0":

                            // Only the 16-bit offset and byte count are read; type 4 bases start
                            // units in list_data but do not move where bytes land.
                            begin = (UInt32)Convert.ToInt32(tmpLine.Substring(3, 4), 16);
                            end = begin + (UInt32)Convert.ToInt32(tmpLine.Substring(1, 2), 16);

                            //更新开始地址
                            if (begin <= addrBegin)
                            {
                                addrBegin = begin;
                            }

                            //更新结束地址
                            if (end >= addrEnd)
                            {
                                addrEnd = end;
                            }

                            // Runs byte-count times, with j stepping through the data digits.
                            for (Int32 i = (Int32)begin, j = 0; i < end; i++, j++)
                            {
                                arrDataSrc[idxArr++] = Convert.ToByte(tmpLine.Substring(9 + j * 2, 2), 16);
                            }
                            
                            break;

                        case "1":

                            break;

                        case "4":

                            Convert.ToUInt16(tmpLine.Substring(9, tmpLine.Length - 11), 16);
                            baseAddr = (UInt32)(Convert.ToUInt16(tmpLine.Substring(9, tmpLine.Length - 11), 16)) << 16;

                            if (null != hu)
                            {
                                list_data.Add(hu);
                            }

                            hu = new Hex2BinUnit(baseAddr);

                            break;

                        // Segment and start address records (types 2, 3, 5) are not supported, and
                        // the conversion is rejected, releasing the file.
                        case "2":
                        case "3":
                        case "5":

                            objStreamReader.Close();
                            return false;

                        default:

                            break;
                    }
                }

                //关闭此文件
                objStreamReader.Close();

                //写入bin
                Byte[] arrData = new Byte[idxArr];
                // Trims the buffer to the bytes actually read.
                for (UInt32 i = 0; i < idxArr; i++)
                {
                    arrData[i] = arrDataSrc[i];
                }

                //删除文件
                if (File.Exists(strDstPath))
                {
                    File.Delete(strDstPath);
                }

                //重新写入文件
                BinaryWriter objBwDat = new BinaryWriter(new FileStream(strDstPath, FileMode.Create));
                objBwDat.Write(arrData, 0, arrData.Length);
                objBwDat.Flush();
                objBwDat.Close();

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
