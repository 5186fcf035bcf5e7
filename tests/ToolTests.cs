/*
 * Exercises the library's file tools on files written to TestEnv.Dir: Intel HEX parsing and
 * conversion to .bin, firmware image info, eFuse images read and built from files, NVDS data built
 * from a JSON config, CRC-32, and building a DTM transmit packet. Record builds HEX record lines,
 * and Write saves bytes and returns the absolute path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MeltaTec;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The library's file tools, on files made here; paths are absolute, as MONO_IOMAP needs for
    /// the library's backslash-joined paths.
    /// </summary>
    public class ToolTests
    {
        private static string Write(string name, byte[] data)
        {
            string path = Path.Combine(TestEnv.Dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        private static string Record(int addr, int type, params byte[] data)
        {
            // A record holds the data length, the address high byte then low byte, the type, then
            // the data.
            byte[] rec = new byte[] { (byte)data.Length, (byte)(addr >> 8), (byte)addr, (byte)type }.Concat(data).ToArray();
            // The check byte makes all record bytes sum to 0 modulo 256: Record(0, 4, 0x20, 0x00)
            // sums 02+00+00+04+20+00 to 0x26, so the line is ":020000042000DA".
            return ":" + string.Concat(rec.Concat(new[] { (byte)-rec.Sum(b => b) }).Select(b => b.ToString("X2")));
        }

        [Fact]
        public void HexToBinJoinsTheRecordsAndRefusesABadOne()
        {
            // A type 4 record, two data records at offsets 0 and 4, and the end record.
            string[] lines = { Record(0, 4, 0x20, 0x00), Record(0, 0, 0x11, 0x22, 0x33, 0x44), Record(4, 0, 0x55, 0x66), ":00000001FF" };
            string hex = Write("two.hex", Encoding.ASCII.GetBytes(string.Join("\r\n", lines) + "\r\n"));
            List<Hex2BinUnit> units = new List<Hex2BinUnit>();
            Assert.True(Hex2Bin.HexParse(hex, ref units));
            byte[] expected = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 };
            // The data records at offsets 0 and 4 join into six bytes with no gap.
            Assert.Equal(expected, Hex2Bin.GetBinArr(units));
            string log = "";
            Assert.True(Hex2Bin.SaveBin(hex, ref log));
            // SaveBin writes the .bin beside the .hex under the same name.
            Assert.Equal(expected, File.ReadAllBytes(Path.ChangeExtension(hex, ".bin")));

            // The colon, two length digits, four address digits and two type digits take 9
            // characters, so "ZZ" replaces the first data byte of the third record with characters
            // that are not hex.
            lines[2] = lines[2].Substring(0, 9) + "ZZ" + lines[2].Substring(11);
            string bad = Write("bad.hex", Encoding.ASCII.GetBytes(string.Join("\r\n", lines)));
            Assert.False(Hex2Bin.HexParse(bad, ref units));
            // An empty path is refused.
            Assert.False(Hex2Bin.SaveBin("", ref log));
        }

        [Fact]
        public void AnImageIsDescribedAndOneWithoutInfoIsUnknown()
        {
            // The image is written by TestEnv.Image, with 3000 code bytes and load address
            // 0x01002000.
            FirmWareInfo fw = new FirmWareInfo(Write("app.bin", TestEnv.Image(3000, 0x01002000, "test app")));
            Assert.Equal(0, fw.firmware_type);
            Assert.Equal(0x01002000u, fw.loadAddr);
            string text = fw.imgInfo.ToString();
            // 3000 is shown as decimal and as 0x00000BB8.
            Assert.Contains("Image Size(D):      3000(0x00000BB8)", text);
            Assert.Contains("Load Address:       01002000", text);
            Assert.Contains("coments:            test app\r\n", text);

            // 2000 zero bytes have no info block, so the image is described as unknown.
            Assert.Equal("Unkown firmware \r\n", new FirmWareInfo(Write("noinfo.bin", new byte[2000])).ToString());
            // A file that does not exist gives firmware_type 0xFF.
            Assert.Equal(0xFF, new FirmWareInfo(Path.Combine(TestEnv.Dir, "missing.bin")).firmware_type);
            Assert.StartsWith("UserEncConfig", new EncType(0, Path.Combine(TestEnv.Dir, "noinfo.bin")).ToString());
        }

        [Fact]
        public void AnEfuseImageDecodesItsKeysAndControlFields()
        {
            byte[] efuse = new byte[512];
            // The key area at 384 holds 0, 1, ..., 127, so the ECC key shown starts 00 01 02 03.
            for (int i = 0; i < 128; i++) efuse[384 + i] = (byte)i;
            // The control section starts at 332: offset 4 gives EncEnable, offset 6 gives
            // SWDDisable, and offset 0 gives Configuration 5.
            efuse[332 + 4] = 1;
            efuse[332 + 6] = 1;
            efuse[332] = 5;
            // The firmware key hash, then the root key hash, end the control section.
            for (int i = 0; i < 32; i++) efuse[352 + i] = (byte)(0xB0 + i);
            // Bytes 352 to 383 hold B0 to CF; the FW hash shown starts at B0 and the root hash at
            // C0, 16 bytes later.
            EfuseInfo info = new EfuseInfo(efuse);
            Assert.Equal(1, info.EncEnable);
            Assert.Equal(1, info.SWDDisable);
            Assert.Equal(5, info.Configuration);
            Assert.Contains("ECC  Key:    00 01 02 03", info.ToString());
            Assert.Contains("FW   Hash:   B0 B1 B2", info.ToString());
            Assert.Contains("Root Hash:   C0 C1 C2", info.ToString());
            // Configuration 5 given to EfuseConfig shows upgrade_disable as 01.
            Assert.Contains("upgrade_disable    :01", new EfuseConfig((uint)info.Configuration).ToString());

            // A 172-byte key file of 0 to 171 and a control file of 1, 0, 2, 0 give swd_disable 1
            // and enc_enable 2.
            string key = Write("key.bin", Enumerable.Range(0, 172).Select(i => (byte)i).ToArray());
            string ctl = Write("ctl.bin", new byte[] { 1, 0, 2, 0 });
            EfuseDataInfo data = new EfuseDataInfo(true, key, ctl);
            Assert.Equal(1, data.swd_disable);
            Assert.Equal(2, data.enc_enable);
            // One leading byte 9 and a start offset of 1 make the parse skip that byte, giving the
            // same fields back.
            EfuseDataInfo back = new EfuseDataInfo(new byte[] { 9 }.Concat(data.arrEfuse).ToArray(), 1);
            Assert.Equal(1, back.swd_disable);
            Assert.Equal(2, back.enc_enable);
            // A 3-byte control file is too short, so no eFuse array is built.
            Assert.Null(new EfuseDataInfo(true, key, Write("short.bin", new byte[3])).arrEfuse);
        }

        [Fact]
        public void NvdsIsBuiltFromTheItemsOfTheConfigFile()
        {
            string folder = Directory.CreateDirectory(Path.Combine(TestEnv.Dir, "nvds")).FullName;
            // Three items with the dec, hex and address formats: two user parameters and one ROM
            // parameter.
            File.WriteAllText(Path.Combine(folder, "nvds_config.json"),
                "{\"USER_Parameters\":[{\"id\":\"0xC002\",\"name\":\"id\",\"length\":\"4\",\"desc\":\"\",\"type\":\"unsignedint\",\"value\":\"305419896\",\"format\":\"dec\"}," +
                "{\"id\":\"0xC003\",\"name\":\"key\",\"length\":\"4\",\"desc\":\"\",\"type\":\"\",\"value\":\"0x00ABCDEF\",\"format\":\"hex\"}]," +
                "\"ROM_Parameters\":[{\"id\":\"0xC010\",\"name\":\"mac\",\"length\":\"6\",\"desc\":\"\",\"type\":\"\",\"value\":\"11:22:33:44:55:66\",\"format\":\"address\"}]}");
            NvdsDataInfo nvds = new NvdsDataInfo(folder, 0x010FF000, 1);
            Assert.True(nvds.bCheckPass, nvds.strErrInfo);
            // 305419896 is 0x12345678, stored low byte first as 78 56 34 12; 0x00ABCDEF becomes EF
            // CD AB 00; the address bytes keep their order, and zeros follow in a 4096-byte area.
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12, 0xEF, 0xCD, 0xAB, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0, 0 }, nvds.arr_exflash_data_load.Take(16).ToArray());
            Assert.Equal(4096, nvds.arr_exflash_data_load.Length);
            // First record: checksum 0x114, address 0x010FF000, length 4, tag 0xC002.
            Assert.Equal(new byte[] { 0x14, 0x01, 0, 0, 0x00, 0xF0, 0x0F, 0x01, 4, 0, 0x02, 0xC0 }, nvds.arrNvdsData.Take(12).ToArray());
            // A folder with no config file fails the check.
            Assert.False(new NvdsDataInfo(Path.Combine(TestEnv.Dir, "none"), 0, 1).bCheckPass);
        }

        [Fact]
        public void CrcAndDtmPackets()
        {
            // CRC-32 (poly 04C11DB7, init FFFFFFFF, no reflection) over the bytes taken in swapped
            // pairs: 02 01 04 03, worked out by hand.
            Assert.Equal(0x32A15E55u, new CRC().GetCrc32(new byte[] { 1, 2, 3, 4 }));
            // The static overload reads 4 bytes from offset 1, skipping the 9, and gives the same
            // CRC.
            Assert.Equal(0x32A15E55u, CRC.GetCrc32(new byte[] { 9, 1, 2, 3, 4 }, 1, 4));
            DtmPara para = new DtmPara();
            para.trans_freq = 5;
            // The packet is 01 1E 20 03, then the frequency 5, then the length and payload fields
            // taken from para.
            Assert.Equal(new byte[] { 0x01, 0x1E, 0x20, 0x03, 5, para.trans_len, para.trans_payload }, new DtmPro().BuildTrans(para));
        }
    }
}
