/*
 * Tests the golden unit through the main window. With its port open, Reset DUT must be logged as a
 * success, the chip must count one more DUT reset, and the acknowledged station must become
 * RVD_RESET_CHIP. After the port is closed, Read RSSI must be logged as a failure. DTM_CHIP_OUTPUT
 * is set only while the port opens, so the chip prints the header before its replies.
 */
using System.Windows.Forms;
using DTM;
using Xunit;

namespace Tests
{
    public class GoldenUnitTests
    {
        public GoldenUnitTests()
        {
            TestEnv.Init();
        }

        private static void Press(FormMain main, string text)
        {
            // Finds the button by its text among btGuPort's siblings and clicks every control
            // whose text matches.
            foreach (Control c in TestEnv.Field<Button>(main, "btGuPort").Parent.Controls)
            {
                if (c.Text == text)
                {
                    ((Button)c).PerformClick();
                }
            }
        }

        [Fact]
        public void ResetDutIsAnsweredAndLoggedAndFailsWhileThePortIsClosed()
        {
            // Before the reply the unit sends a header whose length no package can have.
            string noise = System.IO.Path.Combine(TestEnv.Dir, "gu-noise.bin");
            System.IO.File.WriteAllBytes(noise, new byte[] { 0x44, 0x47, 0x01, 0x00, 0xFF, 0xFF });
            System.Environment.SetEnvironmentVariable("DTM_CHIP_OUTPUT", noise);
            using (FormMain main = new FormMain())
            {
                main.Show();
                PltGuPro gu = TestEnv.Field<PltGuPro>(main, "pltGu");
                TestEnv.Field<Button>(main, "btGuPort").PerformClick();
                // Cleared right after opening so that ports opened later do not print the header.
                System.Environment.SetEnvironmentVariable("DTM_CHIP_OUTPUT", null);
                Assert.True(gu.CheckPortIsOpen());
                var chip = gu.SerialPortMain.Chip;
                // Taken as a baseline, so the check below needs exactly one more reset whatever
                // the count was before.
                int resets = chip.DutResets;

                Press(main, "Reset DUT");
                Assert.True(TestEnv.WaitFor(() => main.rtbLog.Text.Contains("Reset DUT succ"), 3000));
                Assert.Equal(resets + 1, chip.DutResets);
                // The station the unit acknowledged must be the reset command.
                Assert.Equal((uint)Global.StationIdx.RVD_RESET_CHIP, gu.AckStationGu);

                // A second click on the same button closes the port.
                TestEnv.Field<Button>(main, "btGuPort").PerformClick();
                Assert.False(gu.CheckPortIsOpen());
                Press(main, "Read RSSI");
                // With the port closed the command still runs and is logged as a failure instead
                // of being sent.
                Assert.True(TestEnv.WaitFor(() => main.rtbLog.Text.Contains("Read RSSI fail"), 3000));
                main.Close();
            }
        }
    }
}
