/*
 * Turns a JSON file of NVDS parameters into byte images: a table of 12-byte tag records and a data
 * block laid out for external flash. The loading constructor reads the USER_Parameters and
 * ROM_Parameters arrays and drops two reserved ids. It converts each entry's text value to TagLen
 * bytes according to its format, and gives each item a 4-byte-aligned address after the previous
 * one, starting at save_addr_base. From those items it fills arrNvdsData, the padded
 * arr_exflash_data and the page-rounded arr_exflash_data_load, then sets bCheckPass; an early
 * return leaves bCheckPass false with a reason in strErrInfo. ToString formats the table and the
 * per-item lines gathered in strShowInfo.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.IO;
using System.Text;

namespace MeltaTec
{
    public class NvdsDataInfo
    {
        public bool load_flag;//True : load nvds config  from file, False : not load nvds config or load failure.
        public string nvds_file_path;
        /// <summary>
        /// Number of items kept after filtering; set to zero when the item limit is exceeded.
        /// </summary>
        public byte NvdsTagCnt;
        public byte[] arrNvdsPageNum;
        public byte[] arrNvdsStartAddr;
        public bool arrNvdsEnable;

        /// <summary>
        /// Next free flash address: starts at save_addr_base and grows by each item's length
        /// rounded up to a multiple of 4, so after the loop it points just past the last item.
        /// </summary>
        public uint cur_load_addr;
        public byte[] arr_exflash_data; //Page size aligned

        public byte[] arr_exflash_data_load;//Page size aligned, when load using this buffer

        /// <summary>
        /// Base address given to the loading constructor; because cur_load_addr starts here, each
        /// SaveAddr minus this value is that item's offset in arr_exflash_data.
        /// </summary>
        public UInt32 nvds_exflash_start_addr;
        public List<NvdsItemInfo> list_nvds_item_info;
        public UInt32 NvdsStartAddr;
        public byte NvdsSector;
        /// <summary>
        /// Tag table of 68 bytes: item i takes bytes i*12 to i*12+11 as checksum, save address,
        /// length and id, each little-endian, so at most 5 items use the first 60 bytes.
        /// </summary>
        public byte[] arrNvdsData;

        /// <summary>
        /// Set true only at the end of the loading constructor; the default constructor and every
        /// early return leave it false.
        /// </summary>
        public bool bCheckPass;
        /// <summary>
        /// Messages are appended, each ending with CRLF.
        /// </summary>
        public string strErrInfo;
        public string strShowInfo;

        /// <summary>
        /// Builds an empty record with no items; arrNvdsData is all zeros and neither flash buffer
        /// is allocated.
        /// </summary>
        public NvdsDataInfo()
        {
            this.bCheckPass = false;
            this.load_flag = false;

            this.strErrInfo = "";
            this.strShowInfo = "";

            this.NvdsStartAddr = 0x00;
            this.NvdsSector = 0x00;
            this.nvds_file_path = "";

            this.arrNvdsData = new byte[68];
            this.arrNvdsData[66] = 0x00;

            this.list_nvds_item_info = new List<NvdsItemInfo>();
        }

        /// <summary>
        /// page_num sets the size of arr_exflash_data in 4096-byte pages, and save_addr_base the
        /// address of the first item. Malformed JSON, a missing parameter section or an unparsable
        /// number throws out of the constructor instead of being reported in strErrInfo.
        /// </summary>
        public NvdsDataInfo(string nvds_folder, UInt32 save_addr_base, byte page_num)
        {
            this.bCheckPass = false;
            this.strErrInfo = "";
            this.strShowInfo = "";

            this.arr_exflash_data = new byte[page_num * 4096];
            this.nvds_exflash_start_addr = save_addr_base;

            this.arrNvdsData = new byte[68];

            this.cur_load_addr = save_addr_base;

            this.list_nvds_item_info = new List<NvdsItemInfo>();

            this.nvds_file_path = nvds_folder + @"\nvds_config.json";
            // A missing file returns with no items: arr_exflash_data is allocated but
            // arr_exflash_data_load stays null.
            if (!File.Exists(this.nvds_file_path))
            {
                this.strErrInfo += "Nvds file not exist ! \r\n";
                this.arrNvdsData[66] = 0x00;
                this.load_flag = false;
                this.bCheckPass = false;
                return;
            }
            NvdsItemInfo nvds_item;

            // The reader is closed once the JSON is read, also when it is not well formed.
            JObject json_record;
            using (StreamReader file = File.OpenText(this.nvds_file_path))
            {
                // The root must be a JSON object, or the cast throws.
                json_record = (JObject)JToken.ReadFrom(new JsonTextReader(file));
            }
            JToken user_params = json_record["USER_Parameters"];
            JToken rom_params = json_record["ROM_Parameters"];
            foreach (JToken item in user_params)
            {
                JObject jsonItem = (JObject)item;
                nvds_item = new NvdsItemInfo();
                nvds_item.strId = (string)jsonItem["id"];
                nvds_item.strName = (string)jsonItem["name"];
                nvds_item.length = (string)jsonItem["length"];
                nvds_item.strDesc = (string)jsonItem["desc"];
                nvds_item.strType = (string)jsonItem["type"];
                nvds_item.strValue = (string)jsonItem["value"];
                nvds_item.strFormat = (string)jsonItem["format"];
                // Ids are compared as exact strings, so the two reserved ids are skipped only when
                // written in this form; for example 0xc001 in lower case is kept.
                if (nvds_item.strId != "0xC001" && nvds_item.strId != "0xC0B1")
                {
                    this.list_nvds_item_info.Add(nvds_item);
                }
            }
            foreach (JToken item in rom_params)
            {
                JObject jsonItem = (JObject)item;
                nvds_item = new NvdsItemInfo();
                nvds_item.strId = (string)jsonItem["id"];
                nvds_item.strName = (string)jsonItem["name"];
                nvds_item.length = (string)jsonItem["length"];
                nvds_item.strDesc = (string)jsonItem["desc"];
                nvds_item.strType = (string)jsonItem["type"];
                nvds_item.strValue = (string)jsonItem["value"];
                nvds_item.strFormat = (string)jsonItem["format"];
                if (nvds_item.strId != "0xC001" && nvds_item.strId != "0xC0B1")
                {
                    this.list_nvds_item_info.Add(nvds_item);
                }
            }

            // The limit is checked after filtering: five items fit the 68-byte table, while a
            // sixth returns before any record or buffer is built.
            if (this.list_nvds_item_info.Count > 5)
            {
                this.strErrInfo += "Nvds item cont more than 5 \r\n";
                this.NvdsTagCnt = 0x00;
                this.bCheckPass = false;
                return;
            }

            string strFramDataCheckSumTest = "";
            this.NvdsTagCnt = (byte)list_nvds_item_info.Count;

            for (int i = 0; i < this.list_nvds_item_info.Count; ++i)
            {
                // strId is read as hex, where a 0x prefix is accepted, and length as decimal;
                // arr_value starts as TagLen zero bytes, so every format writes into a zero-filled
                // buffer of fixed size.
                this.list_nvds_item_info[i].TagId = Convert.ToUInt16(this.list_nvds_item_info[i].strId, 16);
                this.list_nvds_item_info[i].TagLen = Convert.ToUInt16(this.list_nvds_item_info[i].length);
                this.list_nvds_item_info[i].arr_value = new Byte[this.list_nvds_item_info[i].TagLen];

                UInt32 d = 0;
                Byte d2 = 0x00;
                Byte d3 = 0x00;
                int index = 0;
                // An unknown format, or dec with a type other than unsignedint or integer, leaves
                // arr_value all zeros, yet it still gets a checksum and an address.
                switch (this.list_nvds_item_info[i].strFormat)
                {
                    case "dec":
                        // The value is widened to 64 bits before the shift, so a TagLen of 5 to 8
                        // fills the upper bytes with zeros (or the sign) rather than repeating the
                        // low bytes.
                        if (this.list_nvds_item_info[i].strType == "unsignedint")
                        {
                            // Bytes are stored little-endian: 4660 with TagLen 2 gives 0x34 0x12,
                            // and as integer, -2 with TagLen 4 gives 0xFE 0xFF 0xFF 0xFF.
                            d = Convert.ToUInt32(this.list_nvds_item_info[i].strValue);
                            index = 0;
                            for (; index < this.list_nvds_item_info[i].TagLen; ++index)
                            {
                                this.list_nvds_item_info[i].arr_value[index] = (byte)((UInt64)d >> (8 * index));
                            }
                        }
                        else if (this.list_nvds_item_info[i].strType == "integer")
                        {
                            Int32 d1 = Convert.ToInt32(this.list_nvds_item_info[i].strValue);
                            index = 0;
                            for (; index < this.list_nvds_item_info[i].TagLen; ++index)
                            {
                                this.list_nvds_item_info[i].arr_value[index] = (byte)((Int64)d1 >> (8 * index));
                            }
                        }
                        break;
                    case "hex":
                        // Up to 32 bits, widened before the shift as above.
                        d = Convert.ToUInt32(this.list_nvds_item_info[i].strValue, 16);
                        // Example: "1234" with TagLen 3 gives 0x34 0x12 0x00; a value wider than
                        // TagLen bytes keeps only its low bytes.
                        index = 0;
                        for (; index < this.list_nvds_item_info[i].TagLen; ++index)
                        {
                            this.list_nvds_item_info[i].arr_value[index] = (byte)((UInt64)d >> (8 * index));
                        }
                        break;
                    case "ascii":
                        // Reads up to TagLen bytes from the string; a shorter string leaves zero
                        // bytes at the end.
                        Byte[] ascii_gram = Encoding.ASCII.GetBytes(this.list_nvds_item_info[i].strValue);
                        index = 0;
                        for (; index < this.list_nvds_item_info[i].TagLen && index < ascii_gram.Length; ++index)
                        {
                            this.list_nvds_item_info[i].arr_value[index] = ascii_gram[index];
                        }
                        break;
                    // Spaces are removed and each hex pair gives one byte, for example "0A 1B"
                    // gives 0x0A 0x1B. Pairs past TagLen are left out; fewer pairs leave zero
                    // bytes at the end.
                    case "stream":
                        string str_gram = this.list_nvds_item_info[i].strValue.Replace(" ", "");
                        // An odd trailing character is dropped because the length is halved with
                        // integer division.
                        Byte[] gram = new Byte[str_gram.Length / 2];
                        strFramDataCheckSumTest = "";
                        index = 0;
                        for (; index < gram.Length && index < this.list_nvds_item_info[i].TagLen; ++index)
                        {
                            strFramDataCheckSumTest = str_gram.Substring(index * 2, 2);
                            d3 = Convert.ToByte(strFramDataCheckSumTest, 16);
                            gram[index] = d3;
                            this.list_nvds_item_info[i].arr_value[index] = gram[index];
                        }
                        break;
                    case "address":
                        // Colons are removed and each pair becomes one byte in the order written,
                        // so 11:22:33:44:55:66 puts 0x11 first. This loop is not bounded by
                        // TagLen, so the number of pairs must not exceed TagLen or the write past
                        // arr_value throws.
                        string str_gram_macaddress = this.list_nvds_item_info[i].strValue.Replace(":", "");
                        Byte[] gram_macaddress = new Byte[str_gram_macaddress.Length / 2];
                        strFramDataCheckSumTest = "";
                        index = 0;
                        for (; index < gram_macaddress.Length; ++index)
                        {
                            strFramDataCheckSumTest = str_gram_macaddress.Substring((index * 2), 2);
                            d2 = Convert.ToByte(strFramDataCheckSumTest, 16);
                            gram_macaddress[index] = d2;
                            this.list_nvds_item_info[i].arr_value[index] = gram_macaddress[index];
                        }
                        break;
                    default:
                        break;
                }
                // The checksum covers all TagLen bytes, zero fill included.
                this.list_nvds_item_info[i].CheckSum = ArrPro.GetChecksum(
                                                            this.list_nvds_item_info[i].arr_value,
                                                            0,
                                                            this.list_nvds_item_info[i].arr_value.Length
                                                        );

                this.list_nvds_item_info[i].SaveAddr = this.cur_load_addr;

                int item_icrement = 0;
                // Example: lengths 6 and 8 from base 0x1000 give SaveAddr 0x1000 and 0x1008, and
                // cur_load_addr ends at 0x1010; a length of 0 takes no space, so the next item
                // shares its address.
                if (this.list_nvds_item_info[i].arr_value.Length % 4 != 0)
                {
                    item_icrement = ((this.list_nvds_item_info[i].arr_value.Length / 4) + 1) * 4;
                }
                else
                {
                    item_icrement = this.list_nvds_item_info[i].arr_value.Length;
                }
                this.cur_load_addr += (uint)item_icrement;
            }

            for (int i = 0; i < this.list_nvds_item_info.Count; ++i)
            {
                // Records follow list order, so record i describes list_nvds_item_info[i]; bytes
                // after the last record keep their zero values.
                this.arrNvdsData[(i * 12)] = (byte)this.list_nvds_item_info[i].CheckSum;
                this.arrNvdsData[(i * 12) + 1] = (byte)(this.list_nvds_item_info[i].CheckSum >> 8);
                this.arrNvdsData[(i * 12) + 2] = (byte)(this.list_nvds_item_info[i].CheckSum >> 16);
                this.arrNvdsData[(i * 12) + 3] = (byte)(this.list_nvds_item_info[i].CheckSum >> 24);
                this.arrNvdsData[(i * 12) + 4] = (byte)this.list_nvds_item_info[i].SaveAddr;
                this.arrNvdsData[(i * 12) + 5] = (byte)(this.list_nvds_item_info[i].SaveAddr >> 8);
                this.arrNvdsData[(i * 12) + 6] = (byte)(this.list_nvds_item_info[i].SaveAddr >> 16);
                this.arrNvdsData[(i * 12) + 7] = (byte)(this.list_nvds_item_info[i].SaveAddr >> 24);
                this.arrNvdsData[(i * 12) + 8] = (byte)this.list_nvds_item_info[i].TagLen;
                this.arrNvdsData[(i * 12) + 9] = (byte)(this.list_nvds_item_info[i].TagLen >> 8);
                this.arrNvdsData[(i * 12) + 10] = (byte)this.list_nvds_item_info[i].TagId;
                this.arrNvdsData[(i * 12) + 11] = (byte)(this.list_nvds_item_info[i].TagId >> 8);
                // Hex fields are padded to 8 or 4 digits; for example SaveAddr 0x1000 shows as
                // 00001000.
                this.strShowInfo += "NvdsItemIdx  " + i.ToString() + "  Checksum " + this.list_nvds_item_info[i].CheckSum.ToString("X2").PadLeft(8, '0');
                this.strShowInfo += "  SaveAddr " + this.list_nvds_item_info[i].SaveAddr.ToString("X2").PadLeft(8, '0');
                this.strShowInfo += "  TagLen " + this.list_nvds_item_info[i].TagLen.ToString("X2").PadLeft(4, '0');
                this.strShowInfo += "  TagId " + this.list_nvds_item_info[i].TagId.ToString("X2").PadLeft(4, '0');
                this.strShowInfo += "  Data " + StringPro.GetArrayLog(this.list_nvds_item_info[i].arr_value);
            }

            int save_cnt = 0;
            // Padding here must match the rounding in the address loop, so that item i lands at
            // offset SaveAddr minus save_addr_base; changing one rounding without the other
            // misplaces the data against its recorded address.
            for (int i = 0; i < this.list_nvds_item_info.Count; ++i)
            {
                if ((list_nvds_item_info[i].arr_value.Length % 4) != 0)
                {
                    int j = 0;
                    for (; j < list_nvds_item_info[i].arr_value.Length; ++j)
                    {
                        arr_exflash_data[save_cnt++] = list_nvds_item_info[i].arr_value[j];
                    }

                    for (j = list_nvds_item_info[i].arr_value.Length; j < ((list_nvds_item_info[i].arr_value.Length / 4) + 1) * 4; ++j)
                    {
                        arr_exflash_data[save_cnt++] = 0x00;
                    }
                }
                else
                {
                    int j = 0;
                    for (; j < list_nvds_item_info[i].arr_value.Length; ++j)
                    {
                        arr_exflash_data[save_cnt++] = list_nvds_item_info[i].arr_value[j];
                    }
                }
            }

            // Rounds save_cnt up to whole 4096-byte pages: 20 bytes gives 4096, 4096 stays 4096,
            // and no items gives an empty buffer. The copy reads this many bytes from
            // arr_exflash_data, so page_num pages have to cover the rounded size.
            if (save_cnt % 4096 == 0)
            {
                arr_exflash_data_load = new Byte[save_cnt];
            }
            else
            {
                arr_exflash_data_load = new Byte[(save_cnt / 4096) * 4096 + 4096];
            }
            for (int i = 0; i < arr_exflash_data_load.Length; ++i)
            {
                arr_exflash_data_load[i] = arr_exflash_data[i];
            }
            // Reached only when every item converted, so true here means the table and both
            // buffers are filled.
            this.bCheckPass = true;
            return;
        }

        /// <summary>
        /// The report lists the table, the per-item lines, NvdsStartAddr, the item count and
        /// NvdsSector, and always prints the enable line as 1. TagCount is read from the list, so
        /// after the item limit was exceeded it shows the full count while NvdsTagCnt is zero.
        /// </summary>
        public override string ToString()
        {
            string strInfo = "";
            strInfo += "NvdsConfig(68 Bytes):  \r\n";
            strInfo += StringPro.GetArrayLog(this.arrNvdsData, 12);
            strInfo += this.strShowInfo;
            strInfo += "NvdsStartAddr " + NvdsStartAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
            strInfo += "TagCount      " + list_nvds_item_info.Count.ToString("X2").PadLeft(2, '0') + "\r\n";
            strInfo += "NvdsSector    " + NvdsSector.ToString("X2").PadLeft(2, '0') + "\r\n";
            strInfo += "NvdsEnable    1\r\n";
            return strInfo;
        }
    }
}
