/*
 * Runs the example program's offline command, which builds a config image from a firmware image
 * and a 5000-byte zero file. The test checks that OffLineData parses the image and writes it back
 * byte for byte, and that fixed sections hold the expected values. Given only a 500-byte image,
 * the command must return 1.
 */
using System;
using System.IO;
using MeltaTec;
using Xunit;

namespace Tests
{
    public class OfflineTests
    {
        private static int Run(params string[] args)
        {
            // Console output is discarded while Main runs and put back in finally, even if Main
            // throws.
            TextWriter console = Console.Out;
            Console.SetOut(new StringWriter());
            try
            {
                return MeltaTecExample.Program.Main(args);
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void AConfigImageReadsBackToTheSameSectionsAndAShortOneIsReported()
        {
            string fw = Path.Combine(TestEnv.Dir, "dut.bin");
            string bt = Path.Combine(TestEnv.Dir, "bt.bin");
            string cfg = Path.Combine(TestEnv.Dir, "cfg.bin");
            File.WriteAllBytes(fw, TestEnv.Image(3000, 0x01002000, "dut"));
            File.WriteAllBytes(bt, new byte[5000]);

            Assert.Equal(0, Run("offline", fw, bt, cfg));

            byte[] image = File.ReadAllBytes(cfg);
            OffLineData back = new OffLineData(image);
            // ToArr must rebuild the exact bytes it was parsed from.
            Assert.Equal(image, back.ToArr());
            Assert.Equal(new byte[] { 1, 1, 0, 0, 0, 0, 1, 1, 0, 0, 2, 1 }, new ArraySegment<byte>(image, OffLineData.ERASE_DATA_INFO_OFFSET, 12));
            // Byte 13 of the test-data section is read as signed, so 0xBA reads as -70.
            Assert.Equal(-70, (sbyte)image[OffLineData.TEST_DATA_INFO_OFFSET + 13]);
            Assert.Equal(new byte[] { 1, 1, 0, 2, 0x00, 0xC2, 0x01, 0x00 }, new ArraySegment<byte>(image, OffLineData.BT_INFO_OFFSET, 8));

            // A 500-byte image is too short to parse, so the command reports failure.
            File.WriteAllBytes(cfg, new byte[500]);
            Assert.Equal(1, Run("offline", cfg));
        }
    }
}
