/*
 * Runs the library's UartPro and the example's uart command against the chip behind a port. The
 * example, given COM5 and a generated image, must exit 0, print no FAIL and report each driver
 * group's result. ResetDut must succeed while the chip replies and return false within six seconds
 * once it stops. An empty port name must still open a port on which EnterDfu and ReadReg work.
 */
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
            // Console output is captured for the checks below and put back in finally.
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
            // A single FAIL anywhere in the output fails the test.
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
        public void AResetDutThatIsNotAnsweredTimesOutAfterOneThatWas()
        {
            // Both arguments are empty; the last test shows that an empty port name takes the
            // first port.
            UartPro uart = new UartPro("", "");
            FunRetInfo info = new FunRetInfo();
            Assert.True(uart.UartOpen(ref info), info.strErrInfo);
            // The chip stand-in behind the library's port (its type is in both assemblies).
            object port = TestEnv.Field<object>(uart, "CommSerialPort");
            // The port is read as object and reached through reflection, because its type in the
            // library is not the one compiled into the tests, so a cast would fail.
            object chip = port.GetType().GetProperty("Chip").GetValue(port);
            System.Reflection.FieldInfo delay = chip.GetType().GetField("ReplyDelayMs");
            try
            {
                // The first reset is answered.
                Assert.True(uart.ResetDut(1, ref info), info.strErrInfo);
                // A delay of 0 makes the chip stop replying.
                delay.SetValue(chip, 0);
                // Run on a task so that a wait that never ends cannot hang the test; Wait(6000)
                // bounds it.
                System.Threading.Tasks.Task<bool> again = System.Threading.Tasks.Task.Run(() => uart.ResetDut(1));
                Assert.True(again.Wait(6000), "the reset waits forever");
                // False means the unanswered reset timed out.
                Assert.False(again.Result);
            }
            finally
            {
                // Set back to 5 so later tests using this chip get replies.
                delay.SetValue(chip, 5);
                uart.CloseSeriaPort();
            }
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
                // The chip answers register 0x00045004 with 0x00000B88.
                Assert.Equal(0x00000B88u, reg);
            }
            finally
            {
                uart.CloseSeriaPort();
            }
        }
    }
}
