namespace DTM
{
    partial class FormHoping
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.numHopeInterval = new System.Windows.Forms.NumericUpDown();
            this.label21 = new System.Windows.Forms.Label();
            this.btStart = new System.Windows.Forms.Button();
            this.btStop = new System.Windows.Forms.Button();
            this.cbLoopFreq = new System.Windows.Forms.CheckBox();
            this.cbEnhance = new System.Windows.Forms.CheckBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.numHopeInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // numHopeInterval
            // 
            this.numHopeInterval.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.numHopeInterval.Location = new System.Drawing.Point(97, 33);
            this.numHopeInterval.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numHopeInterval.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numHopeInterval.Name = "numHopeInterval";
            this.numHopeInterval.Size = new System.Drawing.Size(60, 21);
            this.numHopeInterval.TabIndex = 103;
            this.numHopeInterval.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(8, 42);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(83, 12);
            this.label21.TabIndex = 102;
            this.label21.Text = "Interval(ms):";
            // 
            // btStart
            // 
            this.btStart.Location = new System.Drawing.Point(193, 177);
            this.btStart.Name = "btStart";
            this.btStart.Size = new System.Drawing.Size(60, 23);
            this.btStart.TabIndex = 104;
            this.btStart.Text = "Start";
            this.btStart.UseVisualStyleBackColor = true;
            this.btStart.Click += new System.EventHandler(this.btStart_Click);
            // 
            // btStop
            // 
            this.btStop.Location = new System.Drawing.Point(305, 177);
            this.btStop.Name = "btStop";
            this.btStop.Size = new System.Drawing.Size(60, 23);
            this.btStop.TabIndex = 105;
            this.btStop.Text = "Stop";
            this.btStop.UseVisualStyleBackColor = true;
            this.btStop.Click += new System.EventHandler(this.btStop_Click);
            // 
            // cbLoopFreq
            // 
            this.cbLoopFreq.AutoSize = true;
            this.cbLoopFreq.Location = new System.Drawing.Point(305, 34);
            this.cbLoopFreq.Name = "cbLoopFreq";
            this.cbLoopFreq.Size = new System.Drawing.Size(48, 16);
            this.cbLoopFreq.TabIndex = 106;
            this.cbLoopFreq.Text = "Loop";
            this.cbLoopFreq.UseVisualStyleBackColor = true;
            this.cbLoopFreq.CheckedChanged += new System.EventHandler(this.cbLoopFreq_CheckedChanged);
            // 
            // cbEnhance
            // 
            this.cbEnhance.AutoSize = true;
            this.cbEnhance.Location = new System.Drawing.Point(193, 34);
            this.cbEnhance.Name = "cbEnhance";
            this.cbEnhance.Size = new System.Drawing.Size(78, 16);
            this.cbEnhance.TabIndex = 107;
            this.cbEnhance.Text = "Enh_Trans";
            this.cbEnhance.UseVisualStyleBackColor = true;
            this.cbEnhance.Visible = false;
            this.cbEnhance.CheckedChanged += new System.EventHandler(this.cbEnhance_CheckedChanged);
            // 
            // textBox1
            // 
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(97, 60);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(416, 90);
            this.textBox1.TabIndex = 108;
            this.textBox1.Text = "Make transmitter test from channel 0 to 39 automatically.\r\n\r\n1. Interval(ms): the TX duration on each channel (10ms at least).\r\n\r\n2. loop: loop test or not";
            // 
            // FormHoping
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
            this.ClientSize = new System.Drawing.Size(525, 237);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.cbEnhance);
            this.Controls.Add(this.cbLoopFreq);
            this.Controls.Add(this.btStop);
            this.Controls.Add(this.btStart);
            this.Controls.Add(this.numHopeInterval);
            this.Controls.Add(this.label21);
            this.Name = "FormHoping";
            this.Text = "Transmitter Loop Test";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormHoping_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.numHopeInterval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.NumericUpDown numHopeInterval;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Button btStart;
        private System.Windows.Forms.Button btStop;
        private System.Windows.Forms.CheckBox cbLoopFreq;
        private System.Windows.Forms.CheckBox cbEnhance;
        private System.Windows.Forms.TextBox textBox1;
    }
}
