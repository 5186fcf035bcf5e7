/*
 * Main window that ties buttons to the chip's port, the golden unit's port, the update, antenna
 * and hopping dialogs and three golden unit commands. It writes everything into one rich text box.
 * The constructor subscribes to Global.eventAggregator before StartLogView loads the log colours
 * and starts a 100 ms timer that pulls device log lines from Global.GlogPro. All output goes
 * through LogInfo, which moves the call onto the UI thread. Closing the form unsubscribes, closes
 * the golden unit port, stops the timer and saves the settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EventAggregator;

namespace DTM
{
    /// <summary>
    /// The main window: opens the firmware update, the antenna switch pattern dialogs and the
    /// hopping test, and shows in its log what the program publishes.
    /// </summary>
    public class FormMain : Form, IHandle<DTMANotifier>, IHandle<UiEventNotifier>, IHandle<string>
    {
        private FlowLayoutPanel panelButtons;
        private Button btUpdate;
        private Button btTxAntenna;
        private Button btRxAntenna;
        private Button btHoping;
        private Button btPort;
        private ComboBox cbGuPort;
        private Button btGuPort;
        /// <summary>
        /// Created in the constructor after InitializeComponent; its buttons already exist then,
        /// but clicks can only come once construction is done.
        /// </summary>
        private PltGuPro pltGu;
        public RichTextBox rtbLog;

        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread.
        /// </summary>
        private Timer logTimer;

        public FormMain()
        {
            InitializeComponent();
            // From here the aggregator delivers DTMANotifier, UiEventNotifier and string messages
            // to the three Handle methods below; FormClosing undoes it.
            Global.eventAggregator.Subscribe(this);
            StartLogView();
            pltGu = new PltGuPro();
        }

        /// <summary>
        /// Reads the log description file and the 64 log type colours (UserSetSeria.type0_color
        /// to type63_color, HTML names; empty is black), and shows the device log as it comes.
        /// </summary>
        private void StartLogView()
        {
            Global.log_cfg_data = new cUartLogSet();
            new XmlHelper(new cPath().UartLogXmlPath).ParseLogSet(Global.log_cfg_data);
            Global.GlogPro.listDisColor.Clear();
            // Colours are added in index order, so list position i holds the colour for log type
            // i; for example i = 5 reads the property type5_color.
            for (int i = 0; i < 64; i++)
            {
                string name = (string)typeof(UserSetSeria).GetProperty("type" + i + "_color").GetValue(Global.usersets.seriacfg, null);
                // ColorTranslator.FromHtml takes names such as "Red" or "#FF0000"; a null or empty
                // setting gives black.
                Global.GlogPro.listDisColor.Add(string.IsNullOrEmpty(name) ? Color.Black : ColorTranslator.FromHtml(name));
            }
            logTimer = new Timer();
            logTimer.Interval = 100;
            logTimer.Tick += new EventHandler(logTimer_Tick);
            logTimer.Start();
        }

        private void logTimer_Tick(object sender, EventArgs e)
        {
            // A null result means there is nothing new to show this tick.
            List<cDisplayInfo> listInfo = Global.GlogPro.UpdateLogInfo(false, null);
            if (listInfo != null)
            {
                foreach (cDisplayInfo info in listInfo)
                {
                    LogInfo(info.info, info.color);
                }
            }
        }

        void IHandle<DTMANotifier>.Handle(DTMANotifier message)
        {
            // Messages with any other opcode are ignored.
            if (message.Opcode == (ushort)UiMsgCcde.UiMessage)
            {
                LogInfo(message.Msg, Color.Black);
            }
        }

        void IHandle<UiEventNotifier>.Handle(UiEventNotifier message)
        {
            // A missing info text is replaced by one chosen from EventType: 2 gives the timeout
            // text, and any other value gives the stopped text; a name, when present, is put in
            // front as "name: ".
            string info = message.info ?? (message.EventType == 2 ? "ISP check time out !\r\n" : "ISP check stopped !\r\n");
            LogInfo((message.name == null ? "" : message.name + ": ") + info, Color.Black);
        }

        void IHandle<string>.Handle(string message)
        {
            LogInfo(message, Color.Black);
        }

        /// <summary>
        /// Appends text in a colour; safe from any thread.
        /// </summary>
        public void LogInfo(string info, Color color)
        {
            // BeginInvoke queues the call on the UI thread and returns at once, so worker threads
            // such as the one in GuCommand do not wait for the box.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string, Color>(LogInfo), info, color);
                return;
            }
            // Moving the selection to the end before setting SelectionColor colours only the text
            // appended next.
            rtbLog.SelectionStart = rtbLog.TextLength;
            rtbLog.SelectionColor = color;
            rtbLog.AppendText(info);
            rtbLog.ScrollToCaret();
        }

        /// <summary>
        /// Opens or closes the chip's port with the settings in UserSetSeria.
        /// </summary>
        private void btPort_Click(object sender, EventArgs e)
        {
            // One button toggles: an open port is closed, and a closed one is opened with the
            // current settings.
            if (Global.serialproc.CheckPortIsOpen())
            {
                Global.serialproc.CloseSeriaPort();
            }
            else if (!Global.serialproc.OpenSeriaPort())
            {
                LogInfo("Open seria port " + Global.usersets.seriacfg.strPortName + " fail ! \r\n", Color.Red);
            }
            ShowPortState();
        }

        private void ShowPortState()
        {
            // The label names the action the next click will take.
            btPort.Text = Global.serialproc.CheckPortIsOpen() ? "Close " + Global.usersets.seriacfg.strPortName : "Open " + Global.usersets.seriacfg.strPortName;
        }

        /// <summary>
        /// Opens or closes the golden unit's port, the one picked in the list, with the port
        /// settings in UserSetSeria.
        /// </summary>
        private void btGuPort_Click(object sender, EventArgs e)
        {
            if (pltGu.CheckPortIsOpen())
            {
                pltGu.CloseSeriaPort();
            }
            else
            {
                // Settings are applied just before opening, with the port name taken from the
                // combo box text.
                pltGu.SetSeriaPara(Global.usersets.seriacfg, cbGuPort.Text);
                if (!pltGu.OpenSeriaPort())
                {
                    LogInfo("Open golden unit port " + cbGuPort.Text + " fail ! \r\n", Color.Red);
                }
            }
            // Reflects the port's actual state after the attempt, whether it succeeded or not.
            btGuPort.Text = pltGu.CheckPortIsOpen() ? "Close GU" : "Open GU";
        }

        /// <summary>
        /// Hands a command to the golden unit (PltGuPro) and logs whether its reply came.
        /// </summary>
        private void GuCommand(string name, short cmd, byte para)
        {
            // The command goes out through the aggregator to the golden unit handler, with para as
            // its one payload byte.
            Global.eventAggregator.Publish(new GuNotifier { Cmd = cmd, para_arr = new byte[] { para } });
            // The wait runs on a pool thread so the UI stays responsive: it polls every 10 ms for
            // up to 1 s until AckStationGu equals AckStationWanted, then logs success in black or
            // failure in red.
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                System.Diagnostics.Stopwatch stw = System.Diagnostics.Stopwatch.StartNew();
                while (pltGu.AckStationGu != pltGu.AckStationWanted && stw.ElapsedMilliseconds < 1000)
                {
                    System.Threading.Thread.Sleep(10);
                }
                bool ok = pltGu.AckStationGu == pltGu.AckStationWanted;
                LogInfo(name + (ok ? " succ \r\n" : " fail \r\n"), ok ? Color.Black : Color.Red);
            });
        }

        private void btUpdate_Click(object sender, EventArgs e)
        {
            // Set before the modal dialog opens so the parse thread decodes bootloader frames for
            // as long as it is shown; it is cleared afterwards, and the port label is refreshed in
            // case the dialog changed the port.
            Global.dtm_update.bDfuMode = true;
            using (DTM_UPDATE form = new DTM_UPDATE())
            {
                form.ShowDialog(this);
            }
            Global.dtm_update.bDfuMode = false;
            ShowPortState();
        }

        private void btAntenna_Click(object sender, EventArgs e)
        {
            // Both antenna buttons share this handler: the TX button passes true and the RX button
            // passes false.
            using (AntennaPara form = new AntennaPara(sender == btTxAntenna))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // Settings are saved only when the dialog ends with OK.
                    UserSetPro.SaveSettings(Global.usersets);
                }
            }
        }

        private void btHoping_Click(object sender, EventArgs e)
        {
            using (FormHoping form = new FormHoping())
            {
                form.ShowDialog(this);
            }
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unsubscribing first stops handler calls from arriving while the form is being torn
            // down.
            Global.eventAggregator.Unsubscribe(this);
            Global.eventAggregator.Unsubscribe(pltGu);
            pltGu.CloseSeriaPort();
            logTimer.Stop();
            UserSetPro.SaveSettings(Global.usersets);
        }

        /// <summary>
        /// The flow panel lays buttons out in the order they are created.
        /// </summary>
        private Button NewButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.AutoSize = true;
            button.Text = text;
            button.Click += click;
            panelButtons.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.panelButtons = new FlowLayoutPanel();
            this.rtbLog = new RichTextBox();
            this.panelButtons.Dock = DockStyle.Top;
            this.panelButtons.AutoSize = true;
            this.btPort = NewButton("", btPort_Click);
            this.btUpdate = NewButton("Firmware Update", btUpdate_Click);
            this.btTxAntenna = NewButton("TX Antenna", btAntenna_Click);
            this.btRxAntenna = NewButton("RX Antenna", btAntenna_Click);
            this.btHoping = NewButton("Hoping Test", btHoping_Click);
            this.cbGuPort = new ComboBox();
            this.cbGuPort.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
            this.cbGuPort.SelectedIndex = this.cbGuPort.Items.Count > 0 ? 0 : -1;
            this.panelButtons.Controls.Add(this.cbGuPort);
            this.btGuPort = NewButton("Open GU", btGuPort_Click);
            NewButton("Read RSSI", (s, e) => GuCommand("Read RSSI", Global.TYPE_READ_RSSI, 0));
            NewButton("Crystal Cali", (s, e) => GuCommand("Crystal Cali", Global.TYPE_GRYSTAL_CALI, 0));
            NewButton("Reset DUT", (s, e) => GuCommand("Reset DUT", Global.TYPE_RESET_DUT, 1));
            this.rtbLog.BackColor = Color.FromArgb(194, 217, 247);
            this.rtbLog.Dock = DockStyle.Fill;
            this.Controls.Add(this.rtbLog);
            this.Controls.Add(this.panelButtons);
            this.ClientSize = new Size(640, 420);
            this.Name = "FormMain";
            this.Text = "DTM";
            this.FormClosing += new FormClosingEventHandler(FormMain_FormClosing);
            ShowPortState();
        }
    }
}
