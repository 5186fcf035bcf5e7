/*
 * Lets the user edit a pattern length and up to sixteen antenna IDs for either the transPara or
 * the revPara side of Global.usersets.dtm_para, chosen by the constructor flag. On Load the stored
 * length is clamped, the first that-many ID boxes are filled and enabled, and the rest are blanked
 * and disabled. Changes to the length control enable or disable boxes through ValueChanged and
 * KeyUp. OK reads the enabled boxes into curAntennaPara through GetAntennaPara and writes the
 * length and IDs back to the shared settings only when b_valid was set, then closes with
 * DialogResult.OK. Cancel closes without writing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DTM
{
	public class AntennaPara : System.Windows.Forms.Form
	{	
		/// <summary>
		/// Slot i holds AntennaPara{i}, so index i matches arr_antenna_id[i]. The array stays null
		/// until Load builds it, so the length handlers must not run before that.
		/// </summary>
		private System.Windows.Forms.TextBox[] antennaIDTextBox;

		/// <summary>
		/// True edits transPara and false edits revPara; every read and write of the shared
		/// settings branches on it.
		/// </summary>
		private bool bTxClick;
		/// <summary>
		/// Scratch copy filled by GetAntennaPara. Its b_valid flag decides whether OK writes back
		/// to the shared settings.
		/// </summary>
		private cAntennaPara curAntennaPara;


		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numPatternLen;
		private System.Windows.Forms.GroupBox groupBox1;
        private Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox AntennaPara15;
		private System.Windows.Forms.TextBox AntennaPara14;
		private System.Windows.Forms.TextBox AntennaPara13;
		private System.Windows.Forms.TextBox AntennaPara12;
		private System.Windows.Forms.TextBox AntennaPara11;
		private System.Windows.Forms.TextBox AntennaPara10;
		private System.Windows.Forms.TextBox AntennaPara9;
		private System.Windows.Forms.TextBox AntennaPara8;
		private System.Windows.Forms.TextBox AntennaPara7;
		private System.Windows.Forms.TextBox AntennaPara6;
		private System.Windows.Forms.TextBox AntennaPara5;
		private System.Windows.Forms.TextBox AntennaPara4;
		private System.Windows.Forms.TextBox AntennaPara3;
		private System.Windows.Forms.TextBox AntennaPara2;
		private System.Windows.Forms.TextBox AntennaPara1;
		private System.Windows.Forms.TextBox AntennaPara0;
        private Button btAntennaParaCancle;
        private Button btAntennaParaOK;

		/// <summary>
		/// Only stores the side flag; the shared settings are not read until Load.
		/// </summary>
		public AntennaPara(bool bTx)
		{
			curAntennaPara = new cAntennaPara();
			bTxClick = bTx;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			
		}

		private void AntennaPara_Load(object sender, System.EventArgs e)
		{
			// Number of boxes to fill and enable, from 2 to 16 after the clamps below.
			byte num = 0;
			
			/*装填控制器件组*/
			this.antennaIDTextBox = new TextBox[] {AntennaPara0,
												   AntennaPara1,
												   AntennaPara2,
												   AntennaPara3,
												   AntennaPara4,
												   AntennaPara5,
												   AntennaPara6,
												   AntennaPara7,
												   AntennaPara8,
				                                   AntennaPara9,
				                                   AntennaPara10,
				                                   AntennaPara11,
				                                   AntennaPara12,
				                                   AntennaPara13,
				                                   AntennaPara14,
				                                   AntennaPara15};
			

			// The box array above must exist before numPatternLen.Value is set here, since that
			// set can raise ValueChanged, which indexes the array.
			if(bTxClick)
			{
				// A stored length above 16 is written back to the shared settings as 16, so the
				// settings change even if the dialog is later cancelled.
				if (Global.usersets.dtm_para.transPara.antenna_para.sw_pattern_len > 16)
				{
					Global.usersets.dtm_para.transPara.antenna_para.sw_pattern_len =  16;
				}

				// Lengths 0, 1 and 2 all show as 2, matching the control's Minimum. For example, a
				// stored 1 gives num 2, so two IDs are read from arr_antenna_id while the stored
				// length itself stays 1.
				if (Global.usersets.dtm_para.transPara.antenna_para.sw_pattern_len > 2)
				{
					this.numPatternLen.Value = Global.usersets.dtm_para.transPara.antenna_para.sw_pattern_len;
					num = Global.usersets.dtm_para.transPara.antenna_para.sw_pattern_len;
				}
				else
				{
					this.numPatternLen.Value = 2;
					num = 2;
				}
			}
			else
			{
				if (Global.usersets.dtm_para.revPara.antenna_para.sw_pattern_len > 16)
				{
					Global.usersets.dtm_para.revPara.antenna_para.sw_pattern_len =  16;
				}

				if (Global.usersets.dtm_para.revPara.antenna_para.sw_pattern_len > 2)
				{
					this.numPatternLen.Value = Global.usersets.dtm_para.revPara.antenna_para.sw_pattern_len;
					num = Global.usersets.dtm_para.revPara.antenna_para.sw_pattern_len;
				}
				else
				{
					this.numPatternLen.Value = 2;
					num = 2;
				}
			}

			// Text comes from the stored ID array, which must hold at least num entries.
			for (byte i = 0; i < num; i++)
			{
				this.antennaIDTextBox[i].Enabled = true;
				if(bTxClick)
				{
					this.antennaIDTextBox[i].Text = Global.usersets.dtm_para.transPara.antenna_para.arr_antenna_id[i].ToString();
				}
				else
				{
					this.antennaIDTextBox[i].Text = Global.usersets.dtm_para.revPara.antenna_para.arr_antenna_id[i].ToString();
				}
			}

			// Slots past the length are cleared, so raising the length later shows empty boxes
			// that OK refuses until they are filled.
			for (byte i = num; i < 16; i++)
			{
				this.antennaIDTextBox[i].Enabled = false;

				this.antennaIDTextBox[i].Text = "";
			}
		}

		/// <summary>
		/// Enables exactly the first Value boxes and disables the rest. The clamp at 16 matches
		/// both the control's Maximum and the sixteen array slots.
		/// </summary>
		private void numPatternLen_ValueChanged(object sender, System.EventArgs e)
		{
			//antenna num
			byte num = (byte)this.numPatternLen.Value;
			if (num > 16)
			{
				this.numPatternLen.Value = 16;
				num = 16;
			}
			for (byte i = 0; i < num; i++)
			{
				this.antennaIDTextBox[i].Enabled = true;
			}
			for (byte j = num; j < 16; j++)
			{
				this.antennaIDTextBox[j].Enabled = false;
			}

		}

		/// <summary>
		/// Reads the enabled boxes into curAntennaPara. An empty box shows a message and returns
		/// early without setting b_valid.
		/// </summary>
		private void GetAntennaPara()
		{
			// Reads the committed Value; the clamp mirrors the control's Maximum.
			curAntennaPara.sw_pattern_len = (byte)(this.numPatternLen.Value);
			if (curAntennaPara.sw_pattern_len > 16)
			{
				curAntennaPara.sw_pattern_len = 16;
				this.numPatternLen.Value = 16;
			}

			// Every enabled slot is checked before any is converted, so an empty box leaves
			// curAntennaPara's array untouched.
			for (byte i=0; i < curAntennaPara.sw_pattern_len; i++)
			{
				if(antennaIDTextBox[i].Text=="")
				{
					MessageBox.Show("Antenna para error，please reinput！");
					return;
				}
			}

			for (byte i=0; i < curAntennaPara.sw_pattern_len; i++)
			{						
				// Convert.ToByte throws on text that is not a number in byte range. The throw
				// escapes to the caller's catch before b_valid is set.
				curAntennaPara.arr_antenna_id[i]=Convert.ToByte(antennaIDTextBox[i].Text);
			}

			curAntennaPara.b_valid = true ;
		}

        // OK
        private void btAntennaParaOK_Click(object sender, EventArgs e)
        {
            try
            {
                GetAntennaPara();
                // False when GetAntennaPara found an empty box. The form then stays open, since
                // the OK button's DialogResult is None.
                if (curAntennaPara.b_valid)
                {
                    if (bTxClick)
                    {
                        // The length is taken from the control again, not from curAntennaPara.
                        Global.usersets.dtm_para.transPara.antenna_para.sw_pattern_len = (byte)this.numPatternLen.Value;
                        // CopyTo copies every slot of curAntennaPara's array, including slots past
                        // the pattern length.
                        curAntennaPara.arr_antenna_id.CopyTo(Global.usersets.dtm_para.transPara.antenna_para.arr_antenna_id, 0);
                    }
                    else
                    {
                        Global.usersets.dtm_para.revPara.antenna_para.sw_pattern_len = (byte)this.numPatternLen.Value;
                        curAntennaPara.arr_antenna_id.CopyTo(Global.usersets.dtm_para.revPara.antenna_para.arr_antenna_id, 0);
                    }

                    // Setting DialogResult on a modal dialog also closes it; Close covers the case
                    // where the form is shown modelessly.
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // A box that is not a number is refused as an empty one is. The shared settings may
                // already hold the new length if the copy after it threw.
                MessageBox.Show("Antenna para error，please reinput！");
                DebugCheck.WriteErrLog("btAntennaParaOK_Click", ex);
            }
        }

        // Cancle
        private void btAntennaParaCancle_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is Cancel, so the caller sees Cancel, and nothing is
            // written to the shared settings here.
            curAntennaPara.b_valid = false;
            Close();
        }

        /// <summary>
        /// Backspace passes; any other key that is not a digit 0-9 is marked Handled, so the box
        /// drops it. With MaxLength 2, a typed ID lies between 0 and 99. The fifteen handlers below
        /// do the same for their own boxes.
        /// </summary>
        private void AntennaPara0_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }

        }

        private void AntennaPara1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara3_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara4_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara5_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara6_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara7_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara8_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara9_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara10_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara11_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara12_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara13_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        private void AntennaPara14_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        /// <summary>
        /// Last of the per-box digit filters; InitializeComponent wires it to AntennaPara15.
        /// </summary>
        private void AntennaPara15_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
            {
                e.Handled = ("0123456789".IndexOf(char.ToUpper(e.KeyChar)) < 0);
            }
        }

        /// <summary>
        /// Runs on each key release, so typed text takes effect before the control commits Value.
        /// Text that does not parse as an int leaves the boxes as they are.
        /// </summary>
        private void numPatternLen_KeyUp(object sender, KeyEventArgs e)
        {
            //antenna num
            int value;
            if (!int.TryParse(this.numPatternLen.Text, out value))
            {
                return;
            }
            // A typed 20 becomes 16. It also sets Value, which raises ValueChanged with 16.
            byte num = (byte)value;
            if (num > 16)
            {
                this.numPatternLen.Value = 16;
                num = 16;
            }
            for (byte i = 0; i < num; i++)
            {
                this.antennaIDTextBox[i].Enabled = true;
            }
            for (byte j = num; j < 16; j++)
            {
                this.antennaIDTextBox[j].Enabled = false;
            }
        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the components container; base.Dispose runs in both
			// cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

#endregion



		/// <summary>
		/// Builds the layout and wires every handler. Load is attached last, so AntennaPara_Load
		/// runs only when the form is first shown. Value is set to 2 before ValueChanged is
		/// attached, so no handler runs here while antennaIDTextBox is still null. The box texts 0
		/// to 15 are designer defaults that Load overwrites or blanks.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.numPatternLen = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.AntennaPara15 = new System.Windows.Forms.TextBox();
            this.AntennaPara14 = new System.Windows.Forms.TextBox();
            this.AntennaPara13 = new System.Windows.Forms.TextBox();
            this.AntennaPara12 = new System.Windows.Forms.TextBox();
            this.AntennaPara11 = new System.Windows.Forms.TextBox();
            this.AntennaPara10 = new System.Windows.Forms.TextBox();
            this.AntennaPara9 = new System.Windows.Forms.TextBox();
            this.AntennaPara8 = new System.Windows.Forms.TextBox();
            this.AntennaPara7 = new System.Windows.Forms.TextBox();
            this.AntennaPara6 = new System.Windows.Forms.TextBox();
            this.AntennaPara5 = new System.Windows.Forms.TextBox();
            this.AntennaPara4 = new System.Windows.Forms.TextBox();
            this.AntennaPara3 = new System.Windows.Forms.TextBox();
            this.AntennaPara2 = new System.Windows.Forms.TextBox();
            this.AntennaPara1 = new System.Windows.Forms.TextBox();
            this.AntennaPara0 = new System.Windows.Forms.TextBox();
            this.btAntennaParaCancle = new System.Windows.Forms.Button();
            this.btAntennaParaOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numPatternLen)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "PatternLength";
            // 
            // numPatternLen
            // 
            this.numPatternLen.Location = new System.Drawing.Point(120, 34);
            this.numPatternLen.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.numPatternLen.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numPatternLen.Name = "numPatternLen";
            this.numPatternLen.Size = new System.Drawing.Size(82, 21);
            this.numPatternLen.TabIndex = 2;
            this.numPatternLen.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numPatternLen.ValueChanged += new System.EventHandler(this.numPatternLen_ValueChanged);
            this.numPatternLen.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numPatternLen_KeyUp);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.AntennaPara15);
            this.groupBox1.Controls.Add(this.AntennaPara14);
            this.groupBox1.Controls.Add(this.AntennaPara13);
            this.groupBox1.Controls.Add(this.AntennaPara12);
            this.groupBox1.Controls.Add(this.AntennaPara11);
            this.groupBox1.Controls.Add(this.AntennaPara10);
            this.groupBox1.Controls.Add(this.AntennaPara9);
            this.groupBox1.Controls.Add(this.AntennaPara8);
            this.groupBox1.Controls.Add(this.AntennaPara7);
            this.groupBox1.Controls.Add(this.AntennaPara6);
            this.groupBox1.Controls.Add(this.AntennaPara5);
            this.groupBox1.Controls.Add(this.AntennaPara4);
            this.groupBox1.Controls.Add(this.AntennaPara3);
            this.groupBox1.Controls.Add(this.AntennaPara2);
            this.groupBox1.Controls.Add(this.AntennaPara1);
            this.groupBox1.Controls.Add(this.AntennaPara0);
            this.groupBox1.Location = new System.Drawing.Point(12, 59);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(468, 92);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "AntennaId";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 61);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(95, 12);
            this.label4.TabIndex = 38;
            this.label4.Text = "AntennaId 8-15:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 12);
            this.label3.TabIndex = 37;
            this.label3.Text = "AntennaId 0-7:";
            // 
            // AntennaPara15
            // 
            this.AntennaPara15.Location = new System.Drawing.Point(416, 52);
            this.AntennaPara15.MaxLength = 2;
            this.AntennaPara15.Name = "AntennaPara15";
            this.AntennaPara15.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara15.TabIndex = 36;
            this.AntennaPara15.Text = "15";
            this.AntennaPara15.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara15_KeyPress);
            // 
            // AntennaPara14
            // 
            this.AntennaPara14.Location = new System.Drawing.Point(372, 52);
            this.AntennaPara14.MaxLength = 2;
            this.AntennaPara14.Name = "AntennaPara14";
            this.AntennaPara14.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara14.TabIndex = 35;
            this.AntennaPara14.Text = "14";
            this.AntennaPara14.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara14_KeyPress);
            // 
            // AntennaPara13
            // 
            this.AntennaPara13.Location = new System.Drawing.Point(328, 52);
            this.AntennaPara13.MaxLength = 2;
            this.AntennaPara13.Name = "AntennaPara13";
            this.AntennaPara13.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara13.TabIndex = 34;
            this.AntennaPara13.Text = "13";
            this.AntennaPara13.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara13_KeyPress);
            // 
            // AntennaPara12
            // 
            this.AntennaPara12.Location = new System.Drawing.Point(284, 52);
            this.AntennaPara12.MaxLength = 2;
            this.AntennaPara12.Name = "AntennaPara12";
            this.AntennaPara12.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara12.TabIndex = 33;
            this.AntennaPara12.Text = "12";
            this.AntennaPara12.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara12_KeyPress);
            // 
            // AntennaPara11
            // 
            this.AntennaPara11.Location = new System.Drawing.Point(240, 52);
            this.AntennaPara11.MaxLength = 2;
            this.AntennaPara11.Name = "AntennaPara11";
            this.AntennaPara11.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara11.TabIndex = 32;
            this.AntennaPara11.Text = "11";
            this.AntennaPara11.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara11_KeyPress);
            // 
            // AntennaPara10
            // 
            this.AntennaPara10.Location = new System.Drawing.Point(196, 52);
            this.AntennaPara10.MaxLength = 2;
            this.AntennaPara10.Name = "AntennaPara10";
            this.AntennaPara10.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara10.TabIndex = 31;
            this.AntennaPara10.Text = "10";
            this.AntennaPara10.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara10_KeyPress);
            // 
            // AntennaPara9
            // 
            this.AntennaPara9.Location = new System.Drawing.Point(152, 52);
            this.AntennaPara9.MaxLength = 2;
            this.AntennaPara9.Name = "AntennaPara9";
            this.AntennaPara9.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara9.TabIndex = 30;
            this.AntennaPara9.Text = "9";
            this.AntennaPara9.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara9_KeyPress);
            // 
            // AntennaPara8
            // 
            this.AntennaPara8.Location = new System.Drawing.Point(108, 52);
            this.AntennaPara8.MaxLength = 2;
            this.AntennaPara8.Name = "AntennaPara8";
            this.AntennaPara8.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara8.TabIndex = 29;
            this.AntennaPara8.Text = "8";
            this.AntennaPara8.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara8_KeyPress);
            // 
            // AntennaPara7
            // 
            this.AntennaPara7.Location = new System.Drawing.Point(416, 20);
            this.AntennaPara7.MaxLength = 2;
            this.AntennaPara7.Name = "AntennaPara7";
            this.AntennaPara7.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara7.TabIndex = 28;
            this.AntennaPara7.Text = "7";
            this.AntennaPara7.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara7_KeyPress);
            // 
            // AntennaPara6
            // 
            this.AntennaPara6.Location = new System.Drawing.Point(372, 20);
            this.AntennaPara6.MaxLength = 2;
            this.AntennaPara6.Name = "AntennaPara6";
            this.AntennaPara6.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara6.TabIndex = 27;
            this.AntennaPara6.Text = "6";
            this.AntennaPara6.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara6_KeyPress);
            // 
            // AntennaPara5
            // 
            this.AntennaPara5.Location = new System.Drawing.Point(328, 20);
            this.AntennaPara5.MaxLength = 2;
            this.AntennaPara5.Name = "AntennaPara5";
            this.AntennaPara5.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara5.TabIndex = 26;
            this.AntennaPara5.Text = "5";
            this.AntennaPara5.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara5_KeyPress);
            // 
            // AntennaPara4
            // 
            this.AntennaPara4.Location = new System.Drawing.Point(284, 20);
            this.AntennaPara4.MaxLength = 2;
            this.AntennaPara4.Name = "AntennaPara4";
            this.AntennaPara4.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara4.TabIndex = 25;
            this.AntennaPara4.Text = "4";
            this.AntennaPara4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara4_KeyPress);
            // 
            // AntennaPara3
            // 
            this.AntennaPara3.Location = new System.Drawing.Point(240, 20);
            this.AntennaPara3.MaxLength = 2;
            this.AntennaPara3.Name = "AntennaPara3";
            this.AntennaPara3.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara3.TabIndex = 24;
            this.AntennaPara3.Text = "3";
            this.AntennaPara3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara3_KeyPress);
            // 
            // AntennaPara2
            // 
            this.AntennaPara2.Location = new System.Drawing.Point(196, 20);
            this.AntennaPara2.MaxLength = 2;
            this.AntennaPara2.Name = "AntennaPara2";
            this.AntennaPara2.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara2.TabIndex = 23;
            this.AntennaPara2.Text = "2";
            this.AntennaPara2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara2_KeyPress);
            // 
            // AntennaPara1
            // 
            this.AntennaPara1.Location = new System.Drawing.Point(152, 20);
            this.AntennaPara1.MaxLength = 2;
            this.AntennaPara1.Name = "AntennaPara1";
            this.AntennaPara1.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara1.TabIndex = 22;
            this.AntennaPara1.Text = "1";
            this.AntennaPara1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara1_KeyPress);
            // 
            // AntennaPara0
            // 
            this.AntennaPara0.Location = new System.Drawing.Point(108, 20);
            this.AntennaPara0.MaxLength = 2;
            this.AntennaPara0.Name = "AntennaPara0";
            this.AntennaPara0.Size = new System.Drawing.Size(38, 21);
            this.AntennaPara0.TabIndex = 21;
            this.AntennaPara0.Text = "0";
            this.AntennaPara0.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AntennaPara0_KeyPress);
            // 
            // btAntennaParaCancle
            // 
            this.btAntennaParaCancle.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btAntennaParaCancle.Location = new System.Drawing.Point(286, 175);
            this.btAntennaParaCancle.Name = "btAntennaParaCancle";
            this.btAntennaParaCancle.Size = new System.Drawing.Size(75, 23);
            this.btAntennaParaCancle.TabIndex = 23;
            this.btAntennaParaCancle.Text = "Cancle";
            this.btAntennaParaCancle.UseVisualStyleBackColor = true;
            this.btAntennaParaCancle.Click += new System.EventHandler(this.btAntennaParaCancle_Click);
            // 
            // btAntennaParaOK
            // 
            this.btAntennaParaOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btAntennaParaOK.Location = new System.Drawing.Point(134, 175);
            this.btAntennaParaOK.Name = "btAntennaParaOK";
            this.btAntennaParaOK.Size = new System.Drawing.Size(75, 23);
            this.btAntennaParaOK.TabIndex = 22;
            this.btAntennaParaOK.Text = "OK";
            this.btAntennaParaOK.UseVisualStyleBackColor = true;
            this.btAntennaParaOK.Click += new System.EventHandler(this.btAntennaParaOK_Click);
            // 
            // AntennaPara
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
            this.ClientSize = new System.Drawing.Size(492, 210);
            this.Controls.Add(this.btAntennaParaCancle);
            this.Controls.Add(this.btAntennaParaOK);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.numPatternLen);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.Name = "AntennaPara";
            this.Text = "AntennaPara";
            this.Load += new System.EventHandler(this.AntennaPara_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numPatternLen)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
