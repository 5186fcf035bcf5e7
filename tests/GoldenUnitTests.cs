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
            using (FormMain main = new FormMain())
            {
                main.Show();
                PltGuPro gu = TestEnv.Field<PltGuPro>(main, "pltGu");
                TestEnv.Field<Button>(main, "btGuPort").PerformClick();
                Assert.True(gu.CheckPortIsOpen());
                var chip = gu.SerialPortMain.Chip;
                int resets = chip.DutResets;

                Press(main, "Reset DUT");
                Assert.True(TestEnv.WaitFor(() => main.rtbLog.Text.Contains("Reset DUT succ"), 3000));
                Assert.Equal(resets + 1, chip.DutResets);
                Assert.Equal((uint)Global.StationIdx.RVD_RESET_CHIP, gu.AckStationGu);

                TestEnv.Field<Button>(main, "btGuPort").PerformClick();
                Assert.False(gu.CheckPortIsOpen());
                Press(main, "Read RSSI");
                Assert.True(TestEnv.WaitFor(() => main.rtbLog.Text.Contains("Read RSSI fail"), 3000));
                main.Close();
            }
        }
    }
}
