using System;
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

        public FormMain()
        {
            InitializeComponent();
            Global.eventAggregator.Subscribe(this);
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
