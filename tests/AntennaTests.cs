/*
 * Drives the antenna-pattern dialog from the main window. A WinForms timer runs the given steps
 * one per tick inside the dialog's modal loop, because the click that opens the dialog does not
 * return until the dialog closes. One test stores a pattern with OK and checks it both in the
 * settings from UserSetPro.GetSettings and in a reopened dialog. The other checks that an empty ID
 * brings up a message box, keeps the dialog open and leaves the receive pattern length as it was.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DTM;
using Xunit;

namespace Tests
{
    public class AntennaTests
    {
        public AntennaTests()
        {
            // Init is empty; calling it runs TestEnv's static constructor, which points the
            // settings file at the temporary folder before Global is first used.
            TestEnv.Init();
        }

        private static Form OpenForm(string typeName)
        {
            // Takes the last open form with that type name, so a dialog opened a second time is
            // found; returns null when none is open.
            return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == typeName);
        }

        /// <summary>
        /// Clicks a main window button that opens a modal dialog, and runs the steps one a tick
        /// while the dialog is up.
        /// </summary>
        private static void WithDialog(string button, params Action[] steps)
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                int step = 0;
                // This is the Windows Forms timer, so Tick runs on the UI thread while the modal
                // dialog's loop is pumping messages; 200 ms gives the dialog time to appear before
                // the first step.
                Timer timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    // Ticks keep arriving until the timer stops, so this guard makes each step run
                    // exactly once.
                    if (step < steps.Length)
                    {
                        steps[step++]();
                    }
                };
                timer.Start();
                // Blocks inside the dialog until a step closes it, so the last step must close the
                // dialog or this call does not return.
                TestEnv.Field<Button>(main, button).PerformClick();
                timer.Stop();
                // Fails when the dialog closed before every step had run.
                Assert.Equal(steps.Length, step);
                main.Close();
            }
        }

        private static TextBox IdBox(Form dialog, int i)
        {
            // The ID boxes are fields named AntennaPara0, AntennaPara1 and so on, in pattern
            // order.
            return TestEnv.Field<TextBox>(dialog, "AntennaPara" + i);
        }

        [Fact]
        public void OkStoresThePatternAndItSurvivesARestart()
        {
            // The transmit button edits transPara, which is read back below.
            WithDialog("btTxAntenna", () =>
            {
                Form dialog = OpenForm("AntennaPara");
                // A pattern length of 3 means only boxes 0 to 2 are part of the pattern.
                TestEnv.Field<NumericUpDown>(dialog, "numPatternLen").Value = 3;
                IdBox(dialog, 0).Text = "7";
                IdBox(dialog, 1).Text = "8";
                IdBox(dialog, 2).Text = "9";
                TestEnv.Field<Button>(dialog, "btAntennaParaOK").PerformClick();
            });

            // The saved settings come from GetSettings, not from the live Global copy, so the
            // values must have been stored.
            cAntennaPara saved = UserSetPro.GetSettings().dtm_para.transPara.antenna_para;
            Assert.Equal(3, saved.sw_pattern_len);
            // Only the first three IDs are compared because arr_antenna_id can be longer than the
            // pattern.
            Assert.Equal(new byte[] { 7, 8, 9 }, saved.arr_antenna_id.Take(3).ToArray());

            string shown = null;
            WithDialog("btTxAntenna", () =>
            {
                Form dialog = OpenForm("AntennaPara");
                // Produces "length:ids"; for length 3 and boxes "7", "8", "9" that gives "3:789".
                shown = TestEnv.Field<NumericUpDown>(dialog, "numPatternLen").Value + ":" + IdBox(dialog, 0).Text + IdBox(dialog, 1).Text + IdBox(dialog, 2).Text;
                // Cancel closes the dialog so that WithDialog's click returns.
                TestEnv.Field<Button>(dialog, "btAntennaParaCancle").PerformClick();
            });
            Assert.Equal("3:789", shown);
        }

        [Fact]
        public void AnEmptyIdIsRefusedAndTheDialogStaysOpen()
        {
            // The receive pattern length is recorded so the end of the test can show that the
            // refused OK stored nothing.
            byte before = Global.usersets.dtm_para.revPara.antenna_para.sw_pattern_len;
            Form dialog = null;
            bool refused = false;
            bool stayedOpen = false;
            // The receive button edits revPara, which matches the value recorded above.
            WithDialog("btRxAntenna",
                () =>
                {
                    dialog = OpenForm("AntennaPara");
                    TestEnv.Field<NumericUpDown>(dialog, "numPatternLen").Value = 4;
                    // Box 3 is the fourth ID, which lies inside the length of 4, so the dialog has
                    // to check it.
                    IdBox(dialog, 3).Text = "";
                    // Posted, so the message box's own loop runs after this step and the next
                    // steps still tick.
                    dialog.BeginInvoke(new Action(TestEnv.Field<Button>(dialog, "btAntennaParaOK").PerformClick));
                },
                () =>
                {
                    // The refusal shows up as an open MessageBoxForm; closing it ends the box's
                    // own loop so the third step can tick.
                    Form box = OpenForm("MessageBoxForm");
                    refused = box != null;
                    box?.Close();
                },
                () =>
                {
                    // The dialog is still visible after the box has closed, which means OK did not
                    // close it.
                    stayedOpen = dialog.Visible;
                    TestEnv.Field<Button>(dialog, "btAntennaParaCancle").PerformClick();
                });

            Assert.True(refused);
            Assert.True(stayedOpen);
            // An unchanged length shows that the refused OK did not store the new length of 4.
            Assert.Equal(before, Global.usersets.dtm_para.revPara.antenna_para.sw_pattern_len);
        }
    }
}
