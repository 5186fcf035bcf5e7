using System;
using System.IO;
using MeltaTec;
using Xunit;

namespace Tests
{
    public class UartTests
    {
        [Fact]
        public void TheExampleRunsEveryDriverGroupOnTheChip()
        {
            string image = Path.Combine(TestEnv.Dir, "uart.bin");
            File.WriteAllBytes(image, TestEnv.Image(3000, 0x01002000, "uart"));
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            int code;
            try
            {
                code = MeltaTecExample.Program.Main(new[] { "uart", "COM5", image });
            }
            finally
            {
                Console.SetOut(console);
            }
            string text = output.ToString();

            Assert.Equal(0, code);
            Assert.DoesNotContain("FAIL", text);
            Assert.Contains("program image at 0x01002000: ok", text);
            Assert.Contains("read back equals image: True", text);
            Assert.Contains("register 0xA000C504 = 0x12345678", text);
            Assert.Contains("NVDS C001 = 01 02 03", text);
            Assert.Contains("OTP 0x100 = 12 34", text);
            Assert.Contains("eFuse[16..17] = 5A A5", text);
            Assert.Contains("reset chip: True", text);
        }

        [Fact]
        public void AnEmptyPortNameTakesTheFirstPortAndTheDriverWorks()
        {
            UartPro uart = new UartPro("", "");
            FunRetInfo info = new FunRetInfo();
            Assert.True(uart.UartOpen(ref info), info.strErrInfo);
            try
            {
                Assert.True(uart.EnterDfu(false, ref info), info.strErrInfo);
                uint reg = 0;
                Assert.True(uart.ReadReg(0x00045004, ref reg, ref info), info.strErrInfo);
                Assert.Equal(0x00000B88u, reg);
            }
            finally
            {
                uart.CloseSeriaPort();
            }
        }
    }
}
