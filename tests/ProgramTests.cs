/*
 * Checks that the main window logs messages published on Global.eventAggregator, both a
 * DTMANotifier with the UiMessage opcode and a plain string. It also checks that closing the
 * window saves the settings, so that UserSetPro.GetSettings returns the changed firmware path.
 */
using System.Reflection;
using System.Windows.Forms;
using DTM;
using EventAggregator;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        public ProgramTests()
        {
            TestEnv.Init();
        }

        [Fact]
        public void MainWindowLogsPublishedMessagesAndSavesSettingsOnClose()
        {
            Assert.NotNull(Global.usersets);
            using (FormMain form = new FormMain())
            {
                form.Show();
                Global.eventAggregator.Publish(new DTMANotifier { Opcode = (ushort)UiMsgCcde.UiMessage, Msg = "hoping started\r\n" });
                Global.eventAggregator.Publish("chip says hi\r\n");
                // Runs the window's pending messages before the log text is read.
                Application.DoEvents();
                Assert.Contains("hoping started", form.rtbLog.Text);
                Assert.Contains("chip says hi", form.rtbLog.Text);

                Global.usersets.dtm_para.strFirmWarePath = "/tmp/app.bin";
                // Closing the form is what saves the settings; the assertion after the using block
                // reads them back.
                form.Close();
            }
            Assert.Equal("/tmp/app.bin", UserSetPro.GetSettings().dtm_para.strFirmWarePath);
        }
    }
}
