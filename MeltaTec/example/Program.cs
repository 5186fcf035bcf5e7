/*
 * Command-line example for MeltaTec.dll. Main picks a mode by the first argument together with the
 * argument count, after turning arguments that name existing files or folders into absolute paths.
 * The uart mode drives a chip's bootloader; the other modes parse or build files (Intel HEX,
 * firmware images, eFuse data, NVDS, CRC, DTM frames, offline programmer configs) and print what
 * they find. Exit code 0 means success, 1 failure and 2 the usage text. Show prints each step's
 * result and resets strErrInfo before the next call.
 */
using System;
using System.IO;
using MeltaTec;

namespace MeltaTecExample
{
    /// <summary>
    /// What a caller of MeltaTec.dll writes: "uart PORT IMAGE" drives the chip's bootloader
    /// through UartPro, one group of calls after the other, printing each result.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Returns ok unchanged, so it can sit inside a condition, as in the opening checks of
        /// Uart.
        /// </summary>
        private static bool Show(string name, bool ok, FunRetInfo info)
        {
            // A call that succeeds may leave the text of a step it passed in strErrInfo.
            Console.WriteLine(name + ": " + (ok ? "ok" : "FAIL  " + info.strErrInfo.Trim()));
            // Reset after printing, so the next call's result starts from an empty strErrInfo.
            info.strErrInfo = "";
            return ok;
        }

        public static int Main(string[] args)
        {
            // With no arguments cmd is empty, nothing matches, and Main ends with the usage text
            // and exit code 2.
            string cmd = args.Length > 0 ? args[0] : "";
            // The library joins paths with backslashes, which Mono's MONO_IOMAP=all maps on
            // absolute paths.
            for (int i = 1; i < args.Length; i++)
            {
                // Only arguments naming an existing path are rewritten; a port name such as COM3
                // or a channel number stays as typed.
                if (File.Exists(args[i]) || Directory.Exists(args[i]))
                {
                    args[i] = Path.GetFullPath(args[i]);
                }
            }
            // Each mode needs both its name and the exact argument count; a wrong count falls
            // through to the usage text.
            if (args.Length == 3 && cmd == "uart")
            {
                return Uart(args[1], File.ReadAllBytes(args[2]));
            }
            if (args.Length == 2 && cmd == "hex2bin")
            {
                return HexToBin(args[1]);
            }
            if (args.Length == 2 && cmd == "image")
            {
                FirmWareInfo fw = new FirmWareInfo(args[1]);
                Console.Write(fw.ToString());
                if (fw.imgInfo != null)
                {
                    Console.Write("Load address: 0x" + fw.loadAddr.ToString("X8") + "\r\n" + fw.imgInfo.ToString());
                }
                if (fw.signInfo != null)
                {
                    Console.Write(fw.signInfo.ToString());
                }
                // Exit code 1 only when the image type is not recognised.
                return fw.firmware_type == Const.FW_TYPE_UNKNOWN ? 1 : 0;
            }
            if (args.Length == 2 && cmd == "efuse")
            {
                EfuseInfo efuse = new EfuseInfo(File.ReadAllBytes(args[1]));
                Console.Write(efuse.ToString());
                Console.Write(new EfuseConfig((uint)efuse.Configuration).ToString());
                return 0;
            }
            if (args.Length == 3 && cmd == "efusedata")
            {
                EfuseDataInfo data = new EfuseDataInfo(true, args[1], args[2]);
                // A null arrEfuse means a file was missing or the wrong size, as the message
                // explains.
                if (data.arrEfuse == null)
                {
                    Console.WriteLine("key file (172 bytes) or control file (4 bytes) missing or of the wrong size");
                    return 1;
                }
                Console.WriteLine("SWD disable: " + data.swd_disable + "  encryption enable: " + data.enc_enable);
                Console.Write(new EfuseKeyInfo(File.ReadAllBytes(args[1])).ToString());
                Console.Write("eFuse data:\r\n" + StringPro.GetArrayLog(data.arrEfuse, 16));
                return 0;
            }
            if (args.Length == 2 && cmd == "nvds")
            {
                NvdsDataInfo nvds = new NvdsDataInfo(args[1], 0x010FF000, 1);
                // strErrInfo is always printed; the description is added only when the check
                // passes.
                Console.Write(nvds.strErrInfo + (nvds.bCheckPass ? nvds.ToString() : ""));
                return nvds.bCheckPass ? 0 : 1;
            }
            if (args.Length == 2 && cmd == "crc")
            {
                Console.WriteLine("CRC32: 0x" + new CRC().GetCrc32(File.ReadAllBytes(args[1])).ToString("X8"));
                return 0;
            }
            if (args.Length == 2 && cmd == "dtm")
            {
                DtmPara para = new DtmPara();
                // A channel that is not a number, or lies outside 0 to 255, makes Convert.ToByte
                // throw.
                para.trans_freq = Convert.ToByte(args[1]);
                DtmPro dtm = new DtmPro();
                // Only prints the transmit and test end frames; nothing is sent.
                Console.Write("transmit: " + StringPro.GetArrayLog(dtm.BuildTrans(para)) + "test end: " + StringPro.GetArrayLog(dtm.BuildTestEnd()));
                return 0;
            }
            if (args.Length == 4 && cmd == "offline")
            {
                // With three paths the config is built and written; with one, an existing config
                // is printed.
                return Offline(args[1], args[2], args[3]);
            }
            if (args.Length == 2 && cmd == "offline")
            {
                // ShowOffline returns null for an image that is too short, which gives exit code
                // 1.
                return ShowOffline(File.ReadAllBytes(args[1])) == null ? 1 : 0;
            }
            Console.WriteLine("usage: MeltaTecExample uart PORT IMAGE | offline FIRMWARE BTFIRMWARE OUT | offline CONFIG | hex2bin FILE.hex | image FILE | efuse FILE | efusedata KEYFILE CONTROLFILE | nvds FOLDER | crc FILE | dtm CHANNEL");
            return 2;
        }

        /// <summary>
        /// Builds the offline programmer's config image with the DUT firmware, an erase range, the
        /// crystal and RSSI tests and the BT firmware, writes it to OUT and reads it back.
        /// </summary>
        private static int Offline(string firmware, string btFirmware, string outFile)
        {
            OffLineData cfg = new OffLineData();
            cfg.dut_fw = new DutFwInfo(0x01010000, firmware);
            cfg.erase_data.EraseCnt = 1;
            cfg.erase_data.EraseMode = 1;
            // EraseCnt 1 matches the single range filled at index 0.
            cfg.erase_data.ListEraseConfig[0] = new EraseItem(false, 0x01010000, 0x01020000);
            cfg.erase_data.EraseIntTimeout = 3000;
            cfg.erase_data.EraseExtTimeout = 5000;
            cfg.erase_data.UpdateArr();
            cfg.test_data.xo_enable = 1;
            cfg.test_data.xo_cnt_limit = 5;
            cfg.test_data.rssi_enable = 1;
            cfg.test_data.rssi_limit = -70;
            cfg.test_data.UpdateArr();
            cfg.bt_data = new BtFwCfg(1, 0, 2, 115200, 0x01080000, btFirmware);
            File.WriteAllBytes(outFile, cfg.ToArr());
            // Round trip: the description of the config in memory is compared with the one printed
            // after parsing the written file, and exit code 0 requires identical text.
            string built = cfg.GetDetailInfo() + cfg.bt_data.ToString();
            // If parsing fails this is null, the comparison is false and the exit code is 1.
            string read = ShowOffline(File.ReadAllBytes(outFile));
            Console.WriteLine("read back equals built: " + (built == read));
            return built == read ? 0 : 1;
        }

        /// <summary>
        /// Prints the description of a config image, or says why it cannot.
        /// </summary>
        private static string ShowOffline(byte[] image)
        {
            OffLineData cfg = new OffLineData(image);
            // A null efuse_data means the image was shorter than cfg.len.
            if (cfg.efuse_data == null)
            {
                Console.WriteLine("config image too short: " + image.Length + " bytes, " + cfg.len + " needed");
                return null;
            }
            string text = cfg.GetDetailInfo() + cfg.bt_data.ToString();
            Console.Write(text);
            return text;
        }

        /// <summary>
        /// Parses an Intel HEX file, prints the bytes it holds and writes them to a .bin beside it.
        /// </summary>
        private static int HexToBin(string path)
        {
            System.Collections.Generic.List<Hex2BinUnit> units = new System.Collections.Generic.List<Hex2BinUnit>();
            // HexParse fills units; on false nothing is written and the exit code is 1.
            if (!Hex2Bin.HexParse(path, ref units))
            {
                Console.WriteLine("hex file refused: " + path);
                return 1;
            }
            byte[] bin = Hex2Bin.GetBinArr(units);
            Console.Write("bin: " + StringPro.GetArrayLog(bin));
            string log = "";
            // SaveBin takes the hex path; the printed name is the .bin beside it, followed by the
            // log text it returned.
            bool saved = Hex2Bin.SaveBin(path, ref log);
            Console.WriteLine("saved " + Path.ChangeExtension(path, ".bin") + ": " + saved + " " + log);
            return saved ? 0 : 1;
        }

        private static int Uart(string port, byte[] image)
        {
            FunRetInfo info = new FunRetInfo();
            // The library's base folder is the current directory; the baud rate is passed as text.
            UartPro uart = new UartPro(Directory.GetCurrentDirectory(), port, "921600");
            // Because || short-circuits, entering the bootloader is tried only after the port
            // opened; either failure ends the run with exit code 1. Every later step is printed,
            // but its result does not change the exit code.
            if (!Show("open " + port, uart.UartOpen(ref info), info) || !Show("enter bootloader", uart.EnterDfu(false, ref info), info))
            {
                return 1;
            }
            VersionInfo version = new VersionInfo();
            Show("version", uart.GetInfo(ref version, ref info), info);
            byte chipType = 0;
            // chipType, filled by ChipTypeGet, is what FlashClkSet receives, so these two calls
            // must stay in this order.
            Console.WriteLine("chip type: " + uart.ChipTypeGet(ref chipType) + " " + chipType);
            Console.WriteLine("flash clock: " + uart.FlashClkSet(chipType));

            uint reg = 0;
            // Writes, then reads back, the same register; the value printed is whatever the read
            // left in reg.
            Show("write register", uart.WriteReg(0xA000C504, 0x12345678, true, ref info), info);
            Show("read register", uart.ReadReg(0xA000C504, ref reg, ref info), info);
            Console.WriteLine("  register 0xA000C504 = 0x" + reg.ToString("X8"));

            byte[] ram = null;
            Show("write RAM", uart.WriteRam("20000000", "11 22 33 44", "4", ref info), info);
            Show("read RAM", uart.ReadRam("20000000", "4", ref ram, ref info), info);
            Console.WriteLine("  RAM: " + StringPro.GetArrayLog(ram).Trim());

            // Program the image at its load address, then read it back.
            uint load = new FirmWareInfo(image).loadAddr;
            Show("erase flash page 2", uart.EraseFlash("2", 0, ref info), info);
            // Once programmed turns false, the loop stops and the && below skips ProgramEndPro.
            bool programmed = uart.ProgramStart(image);
            uint frames = 0;
            int first = 0, last = 0;
            uart.GetFrameInfo(image.Length, ref frames, ref first, ref last);
            for (uint i = 0; programmed && i < frames; i++)
            {
                // Frames are placed at 1024-byte steps; with frames = 3, i runs 0, 1, 2 at offsets
                // 0, 1024 and 2048, and only i = 2 uses the length last.
                programmed = uart.ProgramFlash(image, load, i * 1024, i == frames - 1 ? last : first);
            }
            programmed = programmed && uart.ProgramEndPro(image, 1);
            Console.WriteLine("program image at 0x" + load.ToString("X8") + ": " + (programmed ? "ok" : "FAIL"));
            // Rounds up to whole kilobytes: a 2500-byte image gives (2500 + 1023) / 1024 = 3, so a
            // 3072-byte buffer.
            int kb = (image.Length + 1023) / 1024;
            byte[] dump = new byte[kb * 1024];
            Show("dump flash (" + kb + " KB)", uart.DumpFlash(load.ToString("X"), kb.ToString(), 0, ref dump, ref info), info);
            // Trimmed to the image length, so the padding of the last kilobyte does not take part
            // in the comparison.
            Array.Resize(ref dump, image.Length);
            // Comparing the Base64 texts of the two equal-length arrays compares their bytes.
            Console.WriteLine("  read back equals image: " + (Convert.ToBase64String(dump) == Convert.ToBase64String(image)));
            Show("dump flash to file", uart.SaveBin(load.ToString("X"), "1", 0, ref info), info);
            Show("update flash", uart.UpdateFlash("01080000", "4", "AA BB CC DD", 0, ref info), info);
            Show("copy flash", uart.FlashCopy("01090000", "01080000", "4", ref info), info);

            Show("boot info", uart.GetBootInfo(ref info), info);
            SysConfig sysConfig = null;
            Show("system config", uart.GetSystemConfig(ref sysConfig, ref info), info);

            // Sized to the 3 bytes written under key C0 01 below.
            byte[] nvds = new byte[3];
            Show("NVDS write", uart.NvdsWrite("C0 01", "3", "01 02 03", ref info), info);
            Show("NVDS read", uart.NvdsRead("C0 01", ref nvds, ref info), info);
            Console.WriteLine("  NVDS C001 = " + StringPro.GetArrayLog(nvds).Trim());
            Show("NVDS delete", uart.NvdsDelete("C0 01", ref info), info);

            // The printed indices 16 and 17 are offset "10" read as hex, where the two bytes 5A A5
            // were written.
            byte[] efuse = new byte[512];
            Show("eFuse write", uart.WriteEfuse("10", "5A A5", "2", ref info), info);
            Show("eFuse read", uart.read_all_efuse(ref efuse, ref info), info);
            Console.WriteLine("  eFuse[16..17] = " + efuse[16].ToString("X2") + " " + efuse[17].ToString("X2"));
            byte enc = 0;
            Console.WriteLine("chip encrypted: " + uart.CheckChipEnc(ref enc) + " " + enc);

            uint id = 0, size = 0;
            Show("external flash config", uart.ExFlashConfig(new UserSetDfu(), ref info), info);
            Show("flash ID", uart.GetFlashID(0, ref id, ref size, ref info), info);

            // Sized to the 2 bytes written at 100 below.
            byte[] otp = new byte[2];
            Show("OTP write", uart.OtpWrite("100", "2", "12 34", ref info), info);
            Show("OTP read", uart.OtpRead("100", ref otp, ref info), info);
            Console.WriteLine("  OTP 0x100 = " + StringPro.GetArrayLog(otp).Trim());
            Show("OTP delete", uart.OtpDel("100", "2", ref info), info);

            Show("RSSI test", uart.RssiTest(ref info), info);
            Show("XO calibration", uart.XoTest(false, false, 0, 2, ref info), info);
            Show("SRAM test", uart.SramTest(ref info), info);
            Show("baud rate", uart.SetBaudrate(921600, ref info), info);
            Show("recovery", uart.DevRecovery(ref info), info);
            // Jump gets the image's load address, the address it was programmed to above.
            Show("jump", uart.Jump(ref info, load), info);
            Show("reset", uart.Reset(null, ref info), info);
            Console.WriteLine("reset chip: " + uart.reset_chip());
            // Closing is reached only when the opening two steps succeeded.
            uart.CloseSeriaPort();
            return 0;
        }
    }
}
