/*
 * Runs the channel-hopping window against the chip behind the update port and checks the commands
 * recorded in the chip's Requests. A single pass must start with the 0xFC31 command, send one
 * 0x2034 command for each channel 0 to 39 in order, and have 0x201F as its second and last
 * command. With the loop box checked, transmitting goes past one pass until Stop ends it. A chip
 * that does not answer makes a command fail with "No response", and a closed port gives "Port is
 * closed".
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DTM;
using MeltaTec;
using Xunit;

namespace Tests
{
    public class HopingTests
    {
        public HopingTests()
        {
            TestEnv.Init();
        }

        /// <summary>
        /// Opens the chip's port from the main window, clears what the chip has seen, runs the
        /// hopping window through the steps and closes both again.
        /// </summary>
        private static void WithHoping(System.Action<FormMain, FormHoping> steps)
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                TestEnv.Field<Button>(main, "btPort").PerformClick();
                // Cleared after the port opens, so only the hopping window's commands are counted.
                SeriaUpdate.SerialPortUpdate.Chip.Requests.Clear();
                using (FormHoping form = new FormHoping())
                {
                    form.Show();
                    steps(main, form);
                }
                // A second click closes the port before the main window closes.
                TestEnv.Field<Button>(main, "btPort").PerformClick();
                main.Close();
            }
        }

        [Fact]
        public void OnePassSetsThePowerThenTransmitsOnChannels0To39AndEnds()
        {
            string log = null;
            WithHoping((main, form) =>
            {
                TestEnv.Field<Button>(form, "btStart").PerformClick();
                // Waits up to 10 s for the window to log the end of the test.
                Assert.True(TestEnv.WaitFor(() => main.rtbLog.Text.Contains("Stop transmitter loop test."), 10000));
                // Not asserted; it gives the window time to re-enable Start before the window is
                // disposed.
                TestEnv.WaitFor(() => TestEnv.Field<Button>(form, "btStart").Enabled, 2000);
                log = main.rtbLog.Text;
            });
            Assert.Contains("Now start transmitter loop test...", log);

            var chip = SeriaUpdate.SerialPortUpdate.Chip;
            // Keeps requests whose first byte is 0x01; bytes 1 and 2 hold the opcode low byte
            // first, so 0x31, 0xFC reads as 0xFC31.
            List<byte[]> seen = chip.Requests.Where(r => r[0] == 0x01).ToList();
            Assert.Equal(0xFC31, seen[0][1] | seen[0][2] << 8);
            // Byte 4 of each 0x2034 request is the channel; the list must be exactly 0, 1, ...,
            // 39, so no channel is skipped, repeated or out of order.
            List<int> channels = seen.Where(r => (r[1] | r[2] << 8) == 0x2034).Select(r => (int)r[4]).ToList();
            Assert.Equal(Enumerable.Range(0, 40), channels);
            // The second request already has opcode 0x201F, before the first channel.
            Assert.Equal(0x201F, seen[1][1] | seen[1][2] << 8);
            Assert.Equal(0x201F, seen.Last()[1] | seen.Last()[2] << 8);
            Assert.False(chip.Transmitting);
        }

        [Fact]
        public void WithLoopTheTestGoesOnUntilStopEndsItOnTheChip()
        {
            WithHoping((main, form) =>
            {
                var chip = SeriaUpdate.SerialPortUpdate.Chip;
                TestEnv.Field<CheckBox>(form, "cbLoopFreq").Checked = true;
                TestEnv.Field<Button>(form, "btStart").PerformClick();
                // One pass sends 40 requests with byte 1 equal to 0x34, the low byte of 0x2034, so
                // more than 45 shows the sweep has started again.
                Assert.True(TestEnv.WaitFor(() => chip.Requests.Count(r => r[0] == 0x01 && r[1] == 0x34) > 45, 10000), "looping");
                TestEnv.Field<Button>(form, "btStop").PerformClick();
                // Start is enabled again once the stop has been handled.
                Assert.True(TestEnv.WaitFor(() => TestEnv.Field<Button>(form, "btStart").Enabled, 3000), "start enabled");
                Assert.True(TestEnv.WaitFor(() => !chip.Transmitting, 3000), "stopped");
            });
        }

        [Fact]
        public void AChipThatDoesNotAnswerFailsTheCommand()
        {
            // Opened directly through Global.serialproc, without any window.
            Global.serialproc.OpenSeriaPort();
            var chip = SeriaUpdate.SerialPortUpdate.Chip;
            // With a delay of 0 the chip gives no reply; the finally block sets the delay back to
            // 5 so later tests get replies.
            chip.ReplyDelayMs = 0;
            FunRetInfo info = new FunRetInfo();
            try
            {
                Assert.False(Global.dtm_seria.SetTxPower(3, ref info));
                Assert.Equal("No response ! \r\n", info.strErrInfo);
                Global.serialproc.CloseSeriaPort();
                // With the port closed, TestEnd fails before any wait for a reply.
                Assert.False(Global.dtm_seria.TestEnd(ref info));
                Assert.Equal("Port is closed ! \r\n", info.strErrInfo);
            }
            finally
            {
                chip.ReplyDelayMs = 5;
                Global.serialproc.CloseSeriaPort();
            }
        }
    }
}
