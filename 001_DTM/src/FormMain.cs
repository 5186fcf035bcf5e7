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
        public RichTextBox rtbLog;

        private Timer logTimer;

        public FormMain()
        {
            InitializeComponent();
            Global.eventAggregator.Subscribe(this);
            StartLogView();
        }

        /// <summary>
        /// Reads the log description file and the 64 log type colours (UserSetSeria.type0_color
        /// to type63_color, HTML names; empty is black), and shows the device log as it comes.
        /// </summary>
        private void StartLogView()
        {
            Global.log_cfg_data = new cUartLogSet();
            new XmlHelper(new cPath().UartLogXmlPath).ParseLogSet(Global.log_cfg_data);
            Global.GlogPro.listDisCorlor.Clear();
            for (int i = 0; i < 64; i++)
            {
                string name = (string)typeof(UserSetSeria).GetProperty("type" + i + "_color").GetValue(Global.usersets.seriacfg, null);
                Global.GlogPro.listDisCorlor.Add(string.IsNullOrEmpty(name) ? Color.Black : ColorTranslator.FromHtml(name));
            }
            logTimer = new Timer();
            logTimer.Interval = 100;
            logTimer.Tick += new EventHandler(logTimer_Tick);
            logTimer.Start();
        }

        private void logTimer_Tick(object sender, EventArgs e)
        {
            List<cDisplayInfo> listInfo = Global.GlogPro.UpodataLogInfo(false, null);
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
            if (message.Opcode == (ushort)UiMsgCcde.UiMessage)
            {
                LogInfo(message.Msg, Color.Black);
            }
        }

        void IHandle<UiEventNotifier>.Handle(UiEventNotifier message)
        {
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
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string, Color>(LogInfo), info, color);
                return;
            }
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
            btPort.Text = Global.serialproc.CheckPortIsOpen() ? "Close " + Global.usersets.seriacfg.strPortName : "Open " + Global.usersets.seriacfg.strPortName;
        }

        private void btUpdate_Click(object sender, EventArgs e)
        {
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
            using (AntennaPara form = new AntennaPara(sender == btTxAntenna))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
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
            Global.eventAggregator.Unsubscribe(this);
            logTimer.Stop();
            UserSetPro.SaveSettings(Global.usersets);
        }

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
