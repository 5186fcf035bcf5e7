/*
 * Tests for the firmware update window that drive it through its private controls, which they
 * reach by name with TestEnv.Field. Each test writes an image file, types its path, clicks Update
 * and waits on the window's log or progress bar. The tests share global state: the bDfuMode flag,
 * the ISP check and the chip behind the update port. Whatever a test changes there it puts back,
 * so the next test starts from the same state.
 */
using System.IO;
using System.Windows.Forms;
using DTM;
using Xunit;

namespace Tests
{
    public class UpdateTests
    {
        public UpdateTests()
        {
            // xUnit builds a new instance for every test, so TestEnv.Init runs before each one.
            TestEnv.Init();
        }

        /// <summary>
        /// Opens the update window from the main window's mode, types the path and presses Update;
        /// returns the window's log once the update has ended.
        /// </summary>
        private static string RunUpdate(string path)
        {
            // The flag is set before the window is built and cleared after it closes, so other
            // tests start with it off.
            Global.dtm_update.bDfuMode = true;
            using (DTM_UPDATE form = new DTM_UPDATE())
            {
                form.Show();
                RichTextBox log = TestEnv.Field<RichTextBox>(form, "rtbLog");
                TestEnv.Field<TextBox>(form, "tbFirmWarePath").Text = path;
                TestEnv.Field<Button>(form, "btUpdate").PerformClick();
                // The wait ends on the first word that marks either success or failure. WaitFor's
                // result is ignored, so after 20000 ms the log is returned as it stands.
                TestEnv.WaitFor(() => log.Text.Contains("complete") || log.Text.Contains("err") || log.Text.Contains("fail") || log.Text.Contains("match"), 20000);
                string text = log.Text;
                form.Close();
                Global.dtm_update.bDfuMode = false;
                // A failed check keeps probing for its 10 s; later tests want a quiet chip.
                Global.ispCheck.PauseSend();
                return text;
            }
        }

        /// <summary>
        /// Opens and closes the update port once, which puts its chip stand-in behind it.
        /// </summary>
        private static void ReachTheChip()
        {
            Global.dtm_update.OpenSeriaPort();
            Global.dtm_update.CloseSeriaPort();
        }

        [Fact]
        public void UpdateWritesTheImageIntoTheChipsFlash()
        {
            byte[] image = TestEnv.Image(3000, 0x01002000, "test app");
            string path = Path.Combine(TestEnv.Dir, "app.bin");
            File.WriteAllBytes(path, image);

            string log = RunUpdate(path);

            Assert.Contains("FirmWarre update complete", log);
            // The image was built for address 0x01002000, so reading image.Length bytes back from
            // that address must return it byte for byte.
            Assert.Equal(image, SeriaUpdate.SerialPortUpdate.Chip.ReadFlash(0x01002000, image.Length));
        }

        [Fact]
        public void ClosingTheWindowDuringAnUpdateEndsTheTransfer()
        {
            string path = Path.Combine(TestEnv.Dir, "long.bin");
            // A 100000-byte image keeps the transfer running long enough to close the window
            // partway through.
            File.WriteAllBytes(path, TestEnv.Image(100000, 0x01020000, "long"));
            Global.dtm_update.bDfuMode = true;
            object unhandled = null;
            System.UnhandledExceptionEventHandler seen = (s, e) => unhandled = e.ExceptionObject;
            // This handler sees exceptions left unhandled on any thread, including the transfer
            // thread after the form is gone.
            System.AppDomain.CurrentDomain.UnhandledException += seen;
            object updating;
            using (DTM_UPDATE form = new DTM_UPDATE())
            {
                form.Show();
                // The lock object is fetched while the form still exists, so it can be probed
                // after disposal.
                updating = TestEnv.Field<object>(form, "updatelock");
                TestEnv.Field<TextBox>(form, "tbFirmWarePath").Text = path;
                TestEnv.Field<Button>(form, "btUpdate").PerformClick();
                Assert.True(TestEnv.WaitFor(() => TestEnv.Field<ProgressBar>(form, "pbFirmwareUpdate").Value > 0, 20000));
                form.Close();
            }
            Global.dtm_update.bDfuMode = false;
            Global.ispCheck.PauseSend();
            // The transfer thread ends (and the program goes on) once the window is gone.
            Assert.True(TestEnv.WaitFor(() =>
            {
                // TryEnter succeeds only once no other thread holds the lock. It is released at
                // once so the test never keeps it.
                bool free = System.Threading.Monitor.TryEnter(updating);
                if (free)
                {
                    System.Threading.Monitor.Exit(updating);
                }
                return free;
            }, 15000));
            // The handler is detached before the assert, so a failing assert does not leave it
            // attached.
            System.AppDomain.CurrentDomain.UnhandledException -= seen;
            Assert.Null(unhandled);
        }

        [Fact]
        public void UpdateRefusesAnUnencryptedImageForAnEncryptedChip()
        {
            string path = Path.Combine(TestEnv.Dir, "plain.bin");
            File.WriteAllBytes(path, TestEnv.Image(2000, 0x01004000, "plain"));
            // The port is opened once first, so that SerialPortUpdate.Chip exists and can be
            // changed.
            ReachTheChip();
            var chip = SeriaUpdate.SerialPortUpdate.Chip;
            chip.Efuse[339] = 1;
            try
            {
                Assert.Contains("can not match chip enc station01", RunUpdate(path));
            }
            finally
            {
                // The finally block restores the value even when the assert fails, so later tests
                // see it cleared.
                chip.Efuse[339] = 0;
            }
        }

        [Fact]
        public void UpdateReportsAChipThatDoesNotAnswer()
        {
            string path = Path.Combine(TestEnv.Dir, "app2.bin");
            File.WriteAllBytes(path, TestEnv.Image(2000, 0x01004000, "x"));
            ReachTheChip();
            var chip = SeriaUpdate.SerialPortUpdate.Chip;
            chip.ReplyDelayMs = 0;
            try
            {
                Assert.Contains("IspCheck fail", RunUpdate(path));
            }
            finally
            {
                // The value is set back to 5 whether or not the assert passes.
                chip.ReplyDelayMs = 5;
            }
        }
    }
}
