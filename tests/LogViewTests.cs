/*
 * Has the chip print given bytes when the port opens and checks how the main window's log box
 * shows them. Packet builds log packets. ShowDeviceLog writes the bytes to the file named by
 * DTM_CHIP_OUTPUT, loads the shipped log description file, opens and closes the port, and returns
 * the log text. One test checks named log packets and a rejected corrupt one; the other checks
 * timestamped text lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DTM;
using Xunit;

namespace Tests
{
    public class LogViewTests
    {
        public LogViewTests()
        {
            TestEnv.Init();
        }

        private static byte[] Packet(int type, int info, params byte[] data)
        {
            // The type goes above bit 10 and the info code into the low 10 bits: type 1, info
            // 0x001 gives 0x0401, so the head is C7 D8 04 01.
            int ti = type << 10 | info;
            // A packet without data has head C7 D8 and no length byte; a packet with data has head
            // C7 D9 followed by a length byte.
            byte[] head = data.Length == 0 ? new byte[] { 0xC7, 0xD8, (byte)(ti >> 8), (byte)ti } : new byte[] { 0xC7, 0xD9, (byte)(ti >> 8), (byte)ti, (byte)data.Length };
            byte[] packet = head.Concat(data).ToArray();
            // The last byte makes all the bytes sum to 0 modulo 256: C7 D8 04 01 sums to 0x1A4, so
            // the packet ends with 0x5C.
            return packet.Concat(new[] { (byte)-packet.Sum(b => b) }).ToArray();
        }

        /// <summary>
        /// Opens the chip's port from the main window while the chip prints the given bytes and
        /// returns what the log box shows once it has shown the expected text.
        /// </summary>
        private static string ShowDeviceLog(byte[] output, string expected)
        {
            string file = Path.Combine(TestEnv.Dir, "chip-output.bin");
            File.WriteAllBytes(file, output);
            // Set before the form opens the port, and cleared in finally so that ports opened
            // later print nothing.
            Environment.SetEnvironmentVariable("DTM_CHIP_OUTPUT", file);
            try
            {
                using (FormMain main = new FormMain())
                {
                    main.Show();
                    // The description file ships beside DTM.exe, which is not the test host's folder.
                    string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "ble_uplink_log_descript.xml");
                    // The shipped file's path is made relative to Application.StartupPath and
                    // given a leading slash; its log settings are parsed into Global.log_cfg_data
                    // before the port opens.
                    new XmlHelper("/" + new Uri(Application.StartupPath + "/").MakeRelativeUri(new Uri(shipped))).ParseLogSet(Global.log_cfg_data);
                    TestEnv.Field<Button>(main, "btPort").PerformClick();
                    // Not asserted here; the caller checks the returned text.
                    TestEnv.WaitFor(() => main.rtbLog.Text.Contains(expected), 3000);
                    TestEnv.Field<Button>(main, "btPort").PerformClick();
                    string text = main.rtbLog.Text;
                    main.Close();
                    return text;
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("DTM_CHIP_OUTPUT", null);
            }
        }

        [Fact]
        public void LogPacketsAreShownWithTheNamesOfTheDescriptionFile()
        {
            // bGLog turns on packet decoding for this test, and the finally block turns it off
            // again.
            Global.usersets.seriacfg.bGLog = true;
            // A corrupt length byte makes the rejected packet reach into the next one.
            byte[] bad = Packet(2, 0x010, 9);
            // Packet(2, 0x010, 9) is C7 D9 08 10 01 09 plus the sum byte; setting the length to 5
            // makes it claim four more bytes than it has.
            bad[4] = 5;
            byte[] output = Packet(1, 0x001).Concat(bad).Concat(Packet(2, 0x011, 3, 0x18, 0x00, 1)).Concat(Packet(2, 0x011, 4, 0x20, 0x00, 7)).ToArray();
            try
            {
                string text = ShowDeviceLog(output, "interval:0032");
                Assert.Contains("[SYS][POWER_ON][raw data: C7D80401]\n", text);
                // 0x18 is shown as decimal 0024 and then in hex, and role 1 is named slave.
                Assert.Contains("[BLE][CONNECTED][conn_idx:3( 0x03)interval:0024( 0x18)role:slave;][raw data: C7D908110403180001]", text);
                // Role 7 has no name: the field adds nothing.
                Assert.Contains("[conn_idx:4( 0x04)interval:0032( 0x20)][raw data: C7D908110404200007]", text);
                // The corrupt packet must leave no trace in the log.
                Assert.DoesNotContain("ADV_START", text);
                Assert.DoesNotContain("0x010", text);
            }
            finally
            {
                Global.usersets.seriacfg.bGLog = false;
            }
        }

        [Fact]
        public void TextLinesAreShownWithATimeStampWhenTimeLogIsSet()
        {
            // With bTimeLog set, each text line is prefixed with a stamp of the form [yyyy-MM-dd
            // HH:mm:ss fff], which the pattern below matches.
            Global.usersets.seriacfg.bTimeLog = true;
            try
            {
                string text = ShowDeviceLog(System.Text.Encoding.ASCII.GetBytes("boot ok\r\nadv started\r\n"), "adv started");
                Assert.Matches(@"\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d \d{3}\]boot ok\r?\n\[[^\]]+\]adv started", text);
            }
            finally
            {
                Global.usersets.seriacfg.bTimeLog = false;
            }
        }
    }
}
