/*
 * Runs a Windows Forms window that flashes a firmware image to a device over a serial port,
 * logging each frame and showing progress. Loading the window restores the last firmware path,
 * prints its trailer header and opens the port. Update pulses RTS, waits for device detection,
 * then on the UI thread recovers the chip, reads its type, sets the flash clock and reads its
 * encryption state. If all of these pass, a worker thread sends a start frame, the image in
 * fixed-size frames and an end frame. Every exchange resets Global.dtm_update.AckStation, sends,
 * and then polls it until the receive side stores the expected ack.
 */
using System;
using MeltaTec;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DTM
{
	/// <summary>
	/// The handshake helpers run inside the Update click on the UI thread, while FWUpdatePro runs
	/// on its own thread; both wait on the same shared ack state.
	/// </summary>
	public class DTM_UPDATE : Form
	{
		/// <summary>
		/// Delegate shapes handed to Invoke so that log, clear and progress calls made on other
		/// threads run on the UI thread.
		/// </summary>
		public delegate void UIString(string info);

		public delegate void UIVoid();

		public delegate void UIInt(int info);

		/// <summary>
		/// Set from the path box on each Update click and read again by FWUpdatePro, which reloads
		/// the file rather than using the bytes parsed for display.
		/// </summary>
		public static string BinFilePath = "";

		/// <summary>
		/// Header from the last successful ShowBinInfo(path) call; it is also published to
		/// Global.dfu.binInfo for the frame builders.
		/// </summary>
		private cImageInfo binInfo;

		/// <summary>
		/// 0 or 1 as set by get_chip_type; set_flash_clk picks its register routine from it.
		/// </summary>
		public byte chip_type;

		/// <summary>
		/// Filled by check_chip_enc; FWUpdatePro stops when the image's encryption state differs
		/// from this value.
		/// </summary>
		public byte chip_encrypted = Const.BIN_UNENCRYPTED;

		private string strMessage = "test";

		/// <summary>
		/// Held for the whole of FWUpdatePro, so a second Update started during a transfer waits
		/// for the first one to finish instead of interleaving frames.
		/// </summary>
		private object updatelock = new object();

		private IContainer components;

		private RichTextBox rtbLog;

		private GroupBox groupBox1;

		private Button btBrowse;

		private ProgressBar pbFirmwareUpdate;

		private Label label1;

		private Button btUpdate;

		private Label label2;

		private TextBox tbFirmWarePath;

		private TextBox tbCopyAddr;

		private Label label3;

		private CheckBox cbCopyMode;

		/// <summary>
		/// Setting the text appends it to the log from any thread through UIUpdateRev.
		/// </summary>
		public string StrMessage
		{
			get
			{
				return strMessage;
			}
			set
			{
				strMessage = value;
				UIUpdateRev();
			}
		}

		/// <summary>
		/// The subscription made here is removed in DfuForm_FormClosing; the title comes from the
		/// shared update port object.
		/// </summary>
		public DTM_UPDATE()
		{
			InitializeComponent();
			Global.eventAggregator.Subscribe(this);
			Text = Global.dtm_update.strDis;
		}

		/// <summary>
		/// An empty saved path skips header parsing; if the port cannot be opened the failure is
		/// only logged, and Update tries to open it again.
		/// </summary>
		private void DfuForm_Load(object sender, EventArgs e)
		{
			tbFirmWarePath.Text = Global.usersets.dtm_para.strFirmWarePath;
			if (Global.usersets.dtm_para.strFirmWarePath != "")
			{
				ShowBinInfo(Global.usersets.dtm_para.strFirmWarePath);
			}
			if (!Global.dtm_update.CheckPortIsOpen() && !Global.dtm_update.OpenSeriaPort())
			{
				FwUpdateInfo("Open seria port fail ! \r\n");
			}
		}

		/// <summary>
		/// Closing the window also closes the shared serial port, so the next window that loads
		/// must reopen it.
		/// </summary>
		private void DfuForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			Global.eventAggregator.Unsubscribe(this);
			Global.dtm_update.CloseSeriaPort();
		}

		/// <summary>
		/// Prints the shared Global.dfu.sysConfig and not the bytes passed in; those bytes only
		/// gate the call: the first byte must be 1, the low nibble of the second must be 0, and
		/// there must be more than 8 bytes.
		/// </summary>
		private void handleSysConfig(byte[] sysConfigInfo)
		{
			if (sysConfigInfo[0] == 1)
			{
				if ((sysConfigInfo[1] & 0xF) == 0 && sysConfigInfo.Length > 8)
				{
					ShowSysConfigInfo(Global.dfu.sysConfig);
				}
			}
		}

		/// <summary>
		/// Writes one log block per image entry. An entry whose pattern does not match is reported
		/// as invalid but still advances imageIdx, so each printed index equals the entry's list
		/// position. Addresses use X2 and are then padded to 8 digits, so 0x1000 prints as
		/// 00001000.
		/// </summary>
		public void ShowSysConfigInfo(cSysConfig ConfigInfo)
		{
			string info = "****************************** System Config ****************************** \r\n";
			info += "Config start addr:     " + ConfigInfo.addr.ToString("X2").PadLeft(8, '0') + "\r\n";
			info += "Config len(D):         " + ConfigInfo.len + "\r\n";
			FwUpdateInfo(info);
			int imageIdx = 0;
			foreach (cImageInfo imageInfo in ConfigInfo.ListImageInfo)
			{
				if (imageInfo.u16Pattern == Const.GOODIX_PATTERN)
				{
					info = "ImageInfo:  " + imageIdx;
					info += "          Start Addr:" + imageInfo.u32ImageInfoAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
					info += "Pattern:               " + imageInfo.u16Pattern.ToString("X2") + "\r\n";
					info += "Version:               " + imageInfo.u16Version.ToString("X2") + "\r\n";
					info += "App Size(D):           " + imageInfo.bootInfo.u32AppSize + "\r\n";
					info += "Check Sum:             " + imageInfo.bootInfo.u32CheckSum.ToString("X2").PadLeft(8, '0') + "\r\n";
					info += "Load Addr:             " + imageInfo.bootInfo.u32LoadAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
					info += "Run Addr:              " + imageInfo.bootInfo.u32RunAddr.ToString("X").PadLeft(8, '0') + "\r\n";
					info += "SPI Access Mode:       " + imageInfo.bootInfo.u32SpiAccessMode.ToString("X2") + "\r\n";
					info += "Boot Config:           " + imageInfo.bootInfo.u32BootConfig.ToString("X2") + "\r\n";
					info += "Comments:              " + Encoding.GetEncoding("gb2312").GetString(imageInfo.arrComments) + "\r\n";
					info += "\r\n";
				}
				else
				{
					info = "ImageInfo: " + imageIdx + "        Invalid !";
				}
				imageIdx++;
				FwUpdateInfo(info);
				FwUpdateInfo("\r\n");
				FwUpdateInfo("\r\n");
			}
		}

		/// <summary>
		/// Must run on the UI thread; after appending, the caret is moved to the end so the box
		/// scrolls to the newest text.
		/// </summary>
		public void UpdateInfo(string info)
		{
			rtbLog.AppendText(info);
			rtbLog.Select(rtbLog.Text.Length, 0);
			rtbLog.ScrollToCaret();
		}

		/// <summary>
		/// Invoke blocks the caller until the text is appended. Unlike FwClearInfo, any exception
		/// thrown by Invoke goes back to the caller.
		/// </summary>
		public void FwUpdateInfo(string info)
		{
			UIString method = UpdateInfo;
			Invoke(method, info);
		}

		public void ClearInfo()
		{
			rtbLog.Text = "";
		}

		public void FwClearInfo()
		{
			try
			{
				UIVoid method = ClearInfo;
				Invoke(method);
			}
			catch (Exception e)
			{
				DebugCheck.WriteErrLog("FwClearInfo", e);
			}
		}

		/// <summary>
		/// The bar keeps its default 0 to 100 range; FWUpdatePro clamps its value to 100 before
		/// calling here.
		/// </summary>
		public void ProgressPro(int info)
		{
			pbFirmwareUpdate.Value = info;
		}

		public void FwUpdateProgress(int info)
		{
			UIInt method = ProgressPro;
			Invoke(method, info);
		}

		/// <summary>
		/// When called from another thread, it re-invokes itself on the UI thread and returns. The
		/// text appended is whatever strMessage holds when the UI thread runs the call.
		/// </summary>
		public void UIUpdateRev()
		{
			try
			{
				if (InvokeRequired)
				{
					Invoke(new UIVoid(UIUpdateRev));
					return;
				}
				rtbLog.AppendText(strMessage);
				rtbLog.Select(rtbLog.Text.Length, 0);
				rtbLog.ScrollToCaret();
			}
			catch (Exception e)
			{
				DebugCheck.WriteErrLog("UIUpdateRev", e);
			}
		}

		/// <summary>
		/// Cancel returns silently. A path that does not exist only shows a message box. On success
		/// the log is cleared, the path is saved to user settings, and the file's header is parsed
		/// and shown.
		/// </summary>
		private void btBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			string filePath = "";
			openFileDialog.Multiselect = false;
			openFileDialog.Title = "请选择文件";
			openFileDialog.Filter = "所有文件(*.*)|*.*";
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				filePath = openFileDialog.FileName;
				if ("" == filePath)
				{
					MessageBox.Show("Please select a correct file!");
					return;
				}
			}
			else
			{
				return;
			}
			if (!File.Exists(filePath))
			{
				MessageBox.Show("Please select a correct file!");
				return;
			}
			// The log is cleared before parsing so that the new header output is not mixed with
			// older text.
			FwClearInfo();
			Global.usersets.dtm_para.strFirmWarePath = filePath;
			UserSetPro.SaveSettings(Global.usersets);
			ShowBinInfo(filePath);
			tbFirmWarePath.Text = filePath;
		}

		/// <summary>
		/// Polls the detection flag every 100 ms for up to 30 tries, about 3 s. The loop only
		/// leaves with i below 30 through the break; for example, a flag seen after the 5th sleep
		/// leaves i at 4 and returns true.
		/// </summary>
		private bool IspCheck()
		{
			bool result = false;
			int i;
			for (i = 0; i < 30; i++)
			{
				Thread.Sleep(100);
				if (Global.ispCheck.bFindDev)
				{
					break;
				}
			}
			if (i < 30)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Each step runs only after the previous one succeeds, and the first failure logs one line
		/// and ends the click. The settings are forced to the new protocol and to
		/// run-after-programming before anything is sent.
		/// </summary>
		private void btUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				Global.usersets.dfucfg.protocol = Const.DFU_PROTOCOL_NEW;
				Global.usersets.dfucfg.program_end_para = Const.PROGRAM_END_RUN;
				if (!Global.dtm_update.CheckPortIsOpen())
				{
					Global.dtm_update.OpenSeriaPort();
				}
				BinFilePath = tbFirmWarePath.Text;
				// RTS is driven high for 100 ms and then low again before device detection begins.
				SeriaUpdate.SerialPortUpdate.RtsEnable = true;
				Thread.Sleep(100);
				SeriaUpdate.SerialPortUpdate.RtsEnable = false;
				// The flag is cleared before detection starts so that IspCheck only accepts a
				// detection from this attempt.
				Global.ispCheck.bFindDev = false;
				Global.ispCheck.StartIspCheck();
				Global.ispCheck.ContinueSend();
				if (!IspCheck())
				{
					FwUpdateInfo("IspCheck fail,please check uart connnection ! \r\n");
				}
				else if (!recovery_chip())
				{
					FwUpdateInfo("Chip recorvery fail ! \r\n");
				}
				else if (!get_chip_type(ref chip_type))
				{
					FwUpdateInfo("Get chip type fail ! \r\n");
				}
				else if (!set_flash_clk(chip_type))
				{
					FwUpdateInfo("Set flash visit speed fail ! \r\n");
				}
				else if (!check_chip_enc(ref chip_encrypted))
				{
					FwUpdateInfo("Check chip enc station fail ! \r\n");
				}
				else if (!File.Exists(BinFilePath))
				{
					FwUpdateInfo("Firmware file not exist ! \r\n");
				}
				else
				{
					// The frame transfer runs off the UI thread; all log and progress output goes
					// through Invoke. The image sent is the one described to the frame builders.
					// Closing the window ends the transfer at its next output, whose Invoke then
					// fails.
					ShowBinInfo(BinFilePath);
					Thread thread = new Thread(() =>
					{
						try
						{
							FWUpdatePro();
						}
						catch (Exception ex)
						{
							DebugCheck.WriteErrLog("FWUpdatePro", ex);
						}
					});
					thread.Start();
				}
			}
			catch (Exception ex)
			{
				DebugCheck.WriteErrLog("btFW_Update_Click", ex);
			}
		}

		/// <summary>
		/// Reads the whole file and classifies it by where the header pattern sits. The matching
		/// header is then parsed and stored. When the pattern is unknown, the method returns before
		/// storing, so binInfo and Global.dfu.binInfo keep their earlier value.
		/// </summary>
		public void ShowBinInfo(string filePath)
		{
			if (!File.Exists(filePath))
			{
				return;
			}
			FileStream fileStream = new FileStream(filePath, FileMode.Open);
			BinaryReader binaryReader = new BinaryReader(fileStream);
			long length = fileStream.Length;
			byte[] binArray = binaryReader.ReadBytes((int)length);
			fileStream.Close();
			switch (BinEncryptedCheck(binArray))
			{
			case Const.BIN_ENCRYPTED:
				FwUpdateInfo("firmware encrypted \r\n");
				binInfo = GetBinInfo(binArray, bEncrypted: true);
				break;
			case Const.BIN_UNENCRYPTED:
				FwUpdateInfo("firmware unencrypted \r\n");
				binInfo = GetBinInfo(binArray, bEncrypted: false);
				break;
			default:
				FwUpdateInfo("unkown firmware , pattern error! \r\n");
				return;
			}
			// The frame builders in Global.dfu read this header, so it must be set before
			// FWUpdatePro builds any frames.
			Global.dfu.binInfo = binInfo;
			FwUpdateInfo(binInfo.ToString());
		}

		/// <summary>
		/// Formats a header only when its signature equals the pattern constant; otherwise a single
		/// error line is written. The output always ends with three blank lines.
		/// </summary>
		public void ShowBinInfo(cBinInfo binInfo)
		{
			string info = "";
			if (binInfo.u16Signature == Const.GOODIX_PATTERN)
			{
				info += "  Signature:          " + binInfo.u16Signature.ToString("X2") + "\r\n";
				info += "  Image Version:      " + binInfo.u16ImageVersion.ToString("X2").PadLeft(4, '0') + "\r\n";
				info += "  Image Size(D):      " + binInfo.u32ImageSize + "\r\n";
				info += "  Image Check Sum:    " + binInfo.u32ImageCheckSum.ToString("X2").PadLeft(8, '0') + "\r\n";
				info += "  Start Save Address: " + binInfo.u32SaveAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
				info += "  Start Run Address:  " + binInfo.u32RunAddr.ToString("X").PadLeft(8, '0') + "\r\n";
				info += "  Xip cmd:            " + binInfo.u32XipRun.ToString("X2").PadLeft(8, '0') + "\r\n";
				info += "  Misc Info:          " + binInfo.u32MiscInfo.ToString("X2").PadLeft(8, '0') + "\r\n";
				info += "  coments:            " + Encoding.GetEncoding("gb2312").GetString(binInfo.arrayComents);
			}
			else
			{
				info = "  BinInfo err,Pattern err! \r\n";
			}
			FwUpdateInfo(info);
			FwUpdateInfo("\r\n");
			FwUpdateInfo("\r\n");
			FwUpdateInfo("\r\n");
		}

		/// <summary>
		/// The header is taken from the end of the image. In a plain image it is the last
		/// BLE_IMG_INFO_LEN bytes. In an encrypted image it sits just before the trailing
		/// BLE_ENC_INFO_LEN bytes. All fields are little-endian: pattern at bytes 0-1, version at
		/// 2-3, six 32-bit words at 4-27, and 12 comment bytes at 28-39. The header length must
		/// therefore be at least 40.
		/// </summary>
		public cImageInfo GetBinInfo(byte[] binArray, bool bEncrypted)
		{
			cImageInfo imageInfo = new cImageInfo();
			byte[] infoArray = new byte[Const.BLE_IMG_INFO_LEN];
			int idx = 0;
			if (bEncrypted)
			{
				for (int i = 0; i < Const.BLE_IMG_INFO_LEN; i++)
				{
					infoArray[idx++] = binArray[binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN + i];
				}
			}
			else
			{
				for (int j = 0; j < Const.BLE_IMG_INFO_LEN; j++)
				{
					infoArray[idx++] = binArray[binArray.Length - Const.BLE_IMG_INFO_LEN + j];
				}
			}
			// Low byte first: bytes 0x34, 0x12 give 0x1234.
			imageInfo.u16Pattern = (ushort)(infoArray[0] | (infoArray[1] << 8));
			imageInfo.u16Version = (ushort)(infoArray[2] | (infoArray[3] << 8));
			// When byte 7 is 0x80 or more, the shift produces a negative int; the uint cast keeps
			// the same bits, so 00 00 00 80 gives 0x80000000.
			imageInfo.bootInfo.u32AppSize = (uint)(infoArray[4] | (infoArray[5] << 8) | (infoArray[6] << 16) | (infoArray[7] << 24));
			imageInfo.bootInfo.u32CheckSum = (uint)(infoArray[8] | (infoArray[9] << 8) | (infoArray[10] << 16) | (infoArray[11] << 24));
			imageInfo.bootInfo.u32LoadAddr = (uint)(infoArray[12] | (infoArray[13] << 8) | (infoArray[14] << 16) | (infoArray[15] << 24));
			imageInfo.bootInfo.u32RunAddr = (uint)(infoArray[16] | (infoArray[17] << 8) | (infoArray[18] << 16) | (infoArray[19] << 24));
			imageInfo.bootInfo.u32SpiAccessMode = (uint)(infoArray[20] | (infoArray[21] << 8) | (infoArray[22] << 16) | (infoArray[23] << 24));
			imageInfo.bootInfo.u32BootConfig = (uint)(infoArray[24] | (infoArray[25] << 8) | (infoArray[26] << 16) | (infoArray[27] << 24));
			idx = 0;
			while (idx < 12)
			{
				imageInfo.arrComments[idx] = infoArray[28 + idx];
				idx++;
			}
			return imageInfo;
		}

		/// <summary>
		/// The plain position is tested first, so a match there wins. The position shifted back by
		/// the encryption trailer is tested only after that. Each position must be greater than
		/// zero. Any failure dumps the whole file to the log and returns BIN_UNKOWN.
		/// </summary>
		public byte BinEncryptedCheck(byte[] binArray)
		{
			int infoPos = binArray.Length - Const.BLE_IMG_INFO_LEN;
			if (infoPos > 0)
			{
				if ((binArray[infoPos] | (binArray[infoPos + 1] << 8)) == Const.GOODIX_PATTERN)
				{
					return Const.BIN_UNENCRYPTED;
				}
				if (binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN > 0)
				{
					infoPos = binArray.Length - Const.BLE_IMG_INFO_LEN - Const.BLE_ENC_INFO_LEN;
					if ((binArray[infoPos] | (binArray[infoPos + 1] << 8)) == Const.GOODIX_PATTERN)
					{
						return Const.BIN_ENCRYPTED;
					}
					FwUpdateInfo("unkown firmware,pattern err: \r\n");
					FwUpdateInfo(StringPro.GetArrayLog(binArray));
					return Const.BIN_UNKOWN;
				}
				FwUpdateInfo("unkown firmware,pattern err: \r\n");
				FwUpdateInfo(StringPro.GetArrayLog(binArray));
				return Const.BIN_UNKOWN;
			}
			FwUpdateInfo("unkown firmware,pattern err: \r\n");
			FwUpdateInfo(StringPro.GetArrayLog(binArray));
			return Const.BIN_UNKOWN;
		}

		/// <summary>
		/// frameNum is the rounded-up quotient, and lastLen is the remainder, or a full frame when
		/// the length divides exactly. With a frame length of 1024, 2500 bytes give 3 frames of
		/// 1024, 1024 and 452 bytes.
		/// </summary>
		private void GetFrameInfo(long totalLen, ref uint frameNum, ref int firstLen, ref int lastLen)
		{
			if (totalLen % Const.BLE_DFU_FRMLEN == 0)
			{
				frameNum = (uint)(totalLen / Const.BLE_DFU_FRMLEN);
				firstLen = Const.BLE_DFU_FRMLEN;
				lastLen = Const.BLE_DFU_FRMLEN;
				return;
			}
			frameNum = (uint)(totalLen / Const.BLE_DFU_FRMLEN) + 1;
			firstLen = Const.BLE_DFU_FRMLEN;
			lastLen = (int)(totalLen % Const.BLE_DFU_FRMLEN);
		}

		/// <summary>
		/// Rejects images that fit in fewer than two frames, including empty ones. It sends the
		/// start frame and then checks the chip's encryption state, which must match the image's.
		/// Then it sends every flash frame in order and finally the end frame. Any failed ack stops
		/// the transfer and resets progress to 0.
		/// </summary>
		public void FWUpdatePro()
		{
			lock (updatelock)
			{
				byte[] binArray = FilePro.BinFileRead(BinFilePath);
				long totalLen = binArray.Length;
				byte[] frame = null;
				int firstLen = 0;
				int lastLen = 0;
				uint frameNum = 0;
				GetFrameInfo(totalLen, ref frameNum, ref firstLen, ref lastLen);
				if (frameNum < 2)
				{
					FwUpdateInfo("firmware size err !  bin size: " + totalLen + "\r\n");
					return;
				}
				FwUpdateInfo("ProgramStart...bin size : " + totalLen + "\r\n");
				Thread.Sleep(300);
				byte binType = BinEncryptedCheck(binArray);
				switch (binType)
				{
				case Const.BIN_ENCRYPTED:
					frame = Global.dfu.ProgramStartFrameBuild(binArray, bEncrypted: true);
					break;
				case Const.BIN_UNENCRYPTED:
					frame = Global.dfu.ProgramStartFrameBuild(binArray, bEncrypted: false);
					break;
				default:
					FwUpdateInfo("firmware update failed, pattern error ! \r\n");
					return;
				}
				if (chip_encrypted != binType)
				{
					FwUpdateInfo(string.Format("Firmware enc station {0} can not match chip enc station{1} ! \r\n", binType.ToString("X2"), chip_encrypted.ToString("X2")));
					return;
				}
				FwUpdateInfo("Send :" + StringPro.GetArrayLog(frame));
				// The ack state is cleared before each send so that an ack left over from the
				// previous frame is not taken as the reply to this one.
				Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
				Global.dtm_update.SendPureData(frame, 0, frame.Length);
				if (!WaitAckPro(Const.PROGRAM_START_ACK, frame, 100))
				{
					FwUpdateInfo("ProgramStart ack err !\r\n");
					return;
				}
				// WaitAckPro sets this flag when it had to resend the frame once before the ack
				// came.
				if (Global.reSendFlagA)
				{
					FwUpdateInfo("Send data twice !\r\n");
				}
				FwUpdateInfo("PROGRAM_FLASH... \r\n");
				for (int i = 0; i < frameNum; i++)
				{
					if (i != frameNum - 1)
					{
						// Frame i starts at byte offset i times the frame length; every frame but
						// the last carries a full frame length.
						frame = Global.dfu.ProgramFlashFrameBuild(binArray, (uint)(i * Const.BLE_DFU_FRMLEN), firstLen);
					}
					else
					{
						frame = Global.dfu.ProgramFlashFrameBuild(binArray, (uint)(i * Const.BLE_DFU_FRMLEN), lastLen);
					}
					FwUpdateInfo("Send :" + StringPro.GetArrayLog(frame));
					Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
					Global.dtm_update.SendPureData(frame, 0, frame.Length);
					if (!WaitAckPro(Const.PROGRAM_FLASH_ACK, frame, 100))
					{
						FwUpdateInfo("PROGRAM_FLASH ack err !\r\n");
						FwUpdateProgress(0);
						return;
					}
					// A 20 ms pause separates each acknowledged frame from the next send.
					Thread.Sleep(20);
					// With 3 frames, the progress values are 33, 66 and 100 after frames 1, 2 and
					// 3.
					int progress = (int)(100 * (i + 1) / frameNum);
					if (progress > 100)
					{
						progress = 100;
					}
					FwUpdateProgress(progress);
				}
				frame = Global.dfu.ProgramEndFrameBuild(binArray, Const.PROGRAM_END_RUN);
				FwUpdateInfo("Send :" + StringPro.GetArrayLog(frame));
				Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
				Global.dtm_update.SendPureData(frame, 0, frame.Length);
				if (!WaitAckPro(Const.PROGRAM_END_ACK, frame, 100))
				{
					FwUpdateInfo("GetProgramEnd ack err !\r\n");
					FwUpdateProgress(0);
				}
				else
				{
					if (Global.reSendFlagA)
					{
						FwUpdateInfo("Send data twice !\r\n");
					}
					FwUpdateInfo("FirmWarre update complete \r\n");
					// The bar is set back to 0 on success as well as on failure.
					FwUpdateProgress(0);
				}
			}
		}

		/// <summary>
		/// Polls for the register ack every 1 ms up to 1000 times, about 1 s or more because of
		/// sleep granularity. The value itself arrives through Global.RegValue, which is cleared
		/// before sending. On a null frame or a timeout the method returns false and reg_val keeps
		/// its old value.
		/// </summary>
		private bool read_reg(uint addr, ref uint reg_val)
		{
			Global.RegValue = 0;
			byte[] frame = Global.dfu.RegReadFrameBuild(addr);
			if (frame == null)
			{
				return false;
			}
			FwUpdateInfo("Read reg \r\nSend :" + StringPro.GetArrayLog(frame));
			Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
			Global.dtm_update.SendPureData(frame, 0, frame.Length);
			uint waitCnt = 0;
			while (Global.dtm_update.AckStation != Const.DFU_REG_ACK)
			{
				waitCnt++;
				Thread.Sleep(1);
				if (waitCnt >= 1000)
				{
					return false;
				}
			}
			reg_val = Global.RegValue;
			FwUpdateInfo("Recv:  " + Global.dtm_update.arrSync.CurMsg);
			return true;
		}

		/// <summary>
		/// Waits up to 1500 polls. If no ack comes, the result depends on bNeedAck: with false the
		/// timeout still counts as success.
		/// </summary>
		private bool write_reg(uint addr, uint reg_val, bool bNeedAck)
		{
			byte[] frame = Global.dfu.RegWriteFrameBuild(addr, reg_val);
			if (frame == null)
			{
				return false;
			}
			FwUpdateInfo("Write reg \r\nSend :" + StringPro.GetArrayLog(frame));
			Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
			Global.dtm_update.SendPureData(frame, 0, frame.Length);
			uint waitCnt = 0;
			while (Global.dtm_update.AckStation != Const.DFU_REG_ACK)
			{
				waitCnt++;
				Thread.Sleep(1);
				if (waitCnt >= 1500)
				{
					if (!bNeedAck)
					{
						return true;
					}
					return false;
				}
			}
			FwUpdateInfo("Recv:  " + Global.dtm_update.arrSync.CurMsg);
			return true;
		}

		/// <summary>
		/// Performs the same start exchange as FWUpdatePro, but with a single wait of about 1.5 s,
		/// no resend and no check against the chip's encryption state.
		/// </summary>
		public bool program_start(byte[] firmware)
		{
			byte[] frame = null;
			switch (BinEncryptedCheck(firmware))
			{
			case Const.BIN_ENCRYPTED:
				frame = Global.dfu.ProgramStartFrameBuild(firmware, bEncrypted: true);
				break;
			case Const.BIN_UNENCRYPTED:
				frame = Global.dfu.ProgramStartFrameBuild(firmware, bEncrypted: false);
				break;
			default:
				return false;
			}
			FwUpdateInfo("Send :" + StringPro.GetArrayLog(frame));
			Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
			Global.dtm_update.SendPureData(frame, 0, frame.Length);
			uint waitCnt = 0;
			while (Global.dtm_update.AckStation != Const.PROGRAM_START_ACK)
			{
				waitCnt++;
				Thread.Sleep(1);
				if (waitCnt >= 1500)
				{
					return false;
				}
			}
			FwUpdateInfo("Recv:  " + Global.dtm_update.arrSync.CurMsg);
			return true;
		}

		/// <summary>
		/// Sends one flash frame at the given byte offset and waits for its ack once, without
		/// resending.
		/// </summary>
		public bool program_flash(byte[] binArray, uint offset, int len)
		{
			byte[] frame = Global.dfu.ProgramFlashFrameBuild(binArray, offset, len);
			FwUpdateInfo("Send :" + StringPro.GetArrayLog(frame));
			Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
			Global.dtm_update.SendPureData(frame, 0, frame.Length);
			uint waitCnt = 0;
			while (Global.dtm_update.AckStation != Const.PROGRAM_FLASH_ACK)
			{
				waitCnt++;
				Thread.Sleep(1);
				if (waitCnt >= 1500)
				{
					return false;
				}
			}
			FwUpdateInfo("Recv:  " + Global.dtm_update.arrSync.CurMsg);
			return true;
		}

		/// <summary>
		/// end_para is passed straight to the end-frame builder; the method waits for the end ack
		/// once, without resending.
		/// </summary>
		public bool program_end(byte[] firmWareArr, byte end_para)
		{
			byte[] frame = Global.dfu.ProgramEndFrameBuild(firmWareArr, end_para);
			FwUpdateInfo("Send :" + StringPro.GetArrayLog(frame));
			Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
			Global.dtm_update.SendPureData(frame, 0, frame.Length);
			uint waitCnt = 0;
			while (Global.dtm_update.AckStation != Const.PROGRAM_END_ACK)
			{
				waitCnt++;
				Thread.Sleep(1);
				if (waitCnt >= 1500)
				{
					return false;
				}
			}
			FwUpdateInfo("Recv:  " + Global.dtm_update.arrSync.CurMsg);
			return true;
		}

		/// <summary>
		/// Requests 512 bytes starting at address 0; the builder takes both values as strings. The
		/// caller's array must be exactly 512 bytes long, but this is checked only after the ack,
		/// so the request is sent either way. The data is copied from the receive payload starting
		/// at index 6.
		/// </summary>
		public bool read_all_efuse(ref byte[] arr_efuse)
		{
			string addr = "0";
			string len = "512";
			byte[] frame = Global.dfu.EfuseReadFrameBuild(addr, len);
			if (frame == null)
			{
				return false;
			}
			FwUpdateInfo("Read Efuse \r\nSend :" + StringPro.GetArrayLog(frame));
			Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
			Global.dtm_update.SendPureData(frame, 0, frame.Length);
			uint waitCnt = 0;
			while (Global.dtm_update.AckStation != Const.PROGRAM_EFUSE_ACK)
			{
				waitCnt++;
				Thread.Sleep(1);
				if (waitCnt >= 1500)
				{
					return false;
				}
			}
			if (arr_efuse.Length != 512)
			{
				return false;
			}
			for (int i = 0; i < arr_efuse.Length; i++)
			{
				arr_efuse[i] = Global.dtm_update.arrSync.payloadbuf[i + 6];
			}
			FwUpdateInfo("Recv:  " + Global.dtm_update.arrSync.CurMsg);
			return true;
		}

		/// <summary>
		/// The first handshake after detection; the process stops here when no recovery ack comes
		/// within about 1.5 s.
		/// </summary>
		public bool recovery_chip()
		{
			byte[] frame = Global.dfu.DevResumeFrameBuild();
			if (frame == null)
			{
				return false;
			}
			FwUpdateInfo("Recorvery chip \r\nSend :" + StringPro.GetArrayLog(frame));
			Global.dtm_update.AckStation = Const.PROGRAM_ACK_NULL;
			Global.dtm_update.SendPureData(frame, 0, frame.Length);
			uint waitCnt = 0;
			while (Global.dtm_update.AckStation != Const.DFU_RECOVERY_ACK)
			{
				waitCnt++;
				Thread.Sleep(1);
				if (waitCnt >= 1500)
				{
					return false;
				}
			}
			FwUpdateInfo("Recv:  " + Global.dtm_update.arrSync.CurMsg);
			return true;
		}

		/// <summary>
		/// The chip counts as encrypted when eFuse bytes 338 and 339 are not both zero. The bytes
		/// are added as ints, so 200 + 100 gives 300 with no wraparound. A failed read reports
		/// BIN_UNKOWN and returns false.
		/// </summary>
		public bool check_chip_enc(ref byte Enc)
		{
			byte[] arr_efuse = new byte[512];
			if (!read_all_efuse(ref arr_efuse))
			{
				Enc = Const.BIN_UNKOWN;
				return false;
			}
			if (arr_efuse[338] + arr_efuse[339] > 0)
			{
				Enc = Const.BIN_ENCRYPTED;
			}
			else
			{
				Enc = Const.BIN_UNENCRYPTED;
			}
			return true;
		}

		/// <summary>
		/// Reads register 0x00045004 and maps two known values to types 0 and 1. Any other value,
		/// or a failed read, gives type 0 and false.
		/// </summary>
		public bool get_chip_type(ref byte chiptype)
		{
			bool result = false;
			uint reg_val = 0;
			if (!read_reg(0x00045004, ref reg_val))
			{
				chiptype = 0;
				return false;
			}
			switch (reg_val)
			{
			case MeltaTec.Const.ROM_VERSION_BALBOA:
				chiptype = 0;
				result = true;
				break;
			case 0xB00480FA:
				chiptype = 1;
				result = true;
				break;
			default:
				chiptype = 0;
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Types other than 0 and 1 return false, which stops the update click.
		/// </summary>
		public bool set_flash_clk(byte chip_type)
		{
			bool result = false;
			switch (chip_type)
			{
			case 0:
				result = set_flash_clk_c4();
				break;
			case 1:
				result = set_flash_clk_bali();
				break;
			}
			return result;
		}

		/// <summary>
		/// Read-modify-write that keeps every other bit. The mask clears bits 18-20, and 0x80000
		/// then sets only bit 19, so 0x001C0000 becomes 0x00080000.
		/// </summary>
		public bool set_flash_clk_c4()
		{
			uint reg_val = 0;
			if (!read_reg(0xA000C504, ref reg_val))
			{
				return false;
			}
			reg_val = (reg_val & 0xFFE3FFFF) | 0x80000;
			if (!write_reg(0xA000C504, reg_val, bNeedAck: true))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Read-modify-write of the low three bits only: they are set to 2, so 0xFF becomes 0xFA.
		/// </summary>
		public bool set_flash_clk_bali()
		{
			uint reg_val = 0;
			if (!read_reg(0xA000A00C, ref reg_val))
			{
				return false;
			}
			reg_val = (reg_val & 0xFFFFFFF8) | 2;
			if (!write_reg(0xA000A00C, reg_val, bNeedAck: true))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// waitCnt counts 100 ms sleeps and is raised to at least 5. With waitCnt 100, the method
		/// waits about 10 s, then resends the frame once and sets reSendFlagA. It then waits 20 ms
		/// and checks up to 4 more times 100 ms apart before returning false. If the ack is already
		/// present on entry, it returns true at once.
		/// </summary>
		private bool WaitAckPro(uint WantAckValue, byte[] ResendDataArr, uint waitCnt)
		{
			uint sleepCnt = 0;
			Global.reSendFlagA = false;
			uint maxCnt = (waitCnt >= 5) ? waitCnt : 5;
			while (Global.dtm_update.AckStation != WantAckValue)
			{
				Thread.Sleep(100);
				sleepCnt++;
				if (sleepCnt <= maxCnt)
				{
					continue;
				}
				Global.reSendFlagA = true;
				Global.dtm_update.SendPureData(ResendDataArr, 0, ResendDataArr.Length);
				sleepCnt = 0;
				Thread.Sleep(20);
				while (Global.dtm_update.AckStation != WantAckValue)
				{
					Thread.Sleep(100);
					sleepCnt++;
					if (sleepCnt > 3)
					{
						return false;
					}
				}
				break;
			}
			return true;
		}

		private void cbCopyMode_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Releases the designer's component container before the base form is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A log box fills the form above a bottom-docked group that holds the path, browse,
		/// update, progress and copy controls. The Load and FormClosing handlers are attached here,
		/// and the progress bar keeps its default 0 to 100 range.
		/// </summary>
		private void InitializeComponent()
		{
			this.rtbLog = new System.Windows.Forms.RichTextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btBrowse = new System.Windows.Forms.Button();
			this.pbFirmwareUpdate = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.btUpdate = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.tbFirmWarePath = new System.Windows.Forms.TextBox();
			this.cbCopyMode = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tbCopyAddr = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			this.rtbLog.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
			this.rtbLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtbLog.Location = new System.Drawing.Point(0, 0);
			this.rtbLog.Name = "rtbLog";
			this.rtbLog.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.rtbLog.Size = new System.Drawing.Size(599, 331);
			this.rtbLog.TabIndex = 9;
			this.rtbLog.Text = "";
			this.groupBox1.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
			this.groupBox1.Controls.Add(this.tbCopyAddr);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.cbCopyMode);
			this.groupBox1.Controls.Add(this.btBrowse);
			this.groupBox1.Controls.Add(this.pbFirmwareUpdate);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.btUpdate);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.tbFirmWarePath);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox1.Location = new System.Drawing.Point(0, 331);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(599, 126);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			this.btBrowse.Location = new System.Drawing.Point(512, 59);
			this.btBrowse.Name = "btBrowse";
			this.btBrowse.Size = new System.Drawing.Size(75, 23);
			this.btBrowse.TabIndex = 5;
			this.btBrowse.Text = "Browse";
			this.btBrowse.UseVisualStyleBackColor = true;
			this.btBrowse.Click += new System.EventHandler(btBrowse_Click);
			this.pbFirmwareUpdate.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
			this.pbFirmwareUpdate.Location = new System.Drawing.Point(94, 95);
			this.pbFirmwareUpdate.Name = "pbFirmwareUpdate";
			this.pbFirmwareUpdate.Size = new System.Drawing.Size(412, 23);
			this.pbFirmwareUpdate.TabIndex = 7;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(14, 66);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "FirmWarePath";
			this.btUpdate.Location = new System.Drawing.Point(512, 95);
			this.btUpdate.Name = "btUpdate";
			this.btUpdate.Size = new System.Drawing.Size(75, 23);
			this.btUpdate.TabIndex = 6;
			this.btUpdate.Text = "Update";
			this.btUpdate.UseVisualStyleBackColor = true;
			this.btUpdate.Click += new System.EventHandler(btUpdate_Click);
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(5, 102);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(89, 12);
			this.label2.TabIndex = 2;
			this.label2.Text = "UpdateProgress";
			this.tbFirmWarePath.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
			this.tbFirmWarePath.Location = new System.Drawing.Point(94, 60);
			this.tbFirmWarePath.Name = "tbFirmWarePath";
			this.tbFirmWarePath.Size = new System.Drawing.Size(412, 21);
			this.tbFirmWarePath.TabIndex = 3;
			this.cbCopyMode.AutoSize = true;
			this.cbCopyMode.Location = new System.Drawing.Point(94, 32);
			this.cbCopyMode.Name = "cbCopyMode";
			this.cbCopyMode.Size = new System.Drawing.Size(72, 16);
			this.cbCopyMode.TabIndex = 8;
			this.cbCopyMode.Text = "CopyMode";
			this.cbCopyMode.UseVisualStyleBackColor = true;
			this.cbCopyMode.CheckedChanged += new System.EventHandler(cbCopyMode_CheckedChanged);
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(245, 33);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(107, 12);
			this.label3.TabIndex = 9;
			this.label3.Text = "Copy Address(0x):";
			this.tbCopyAddr.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
			this.tbCopyAddr.Location = new System.Drawing.Point(358, 27);
			this.tbCopyAddr.Name = "tbCopyAddr";
			this.tbCopyAddr.Size = new System.Drawing.Size(100, 21);
			this.tbCopyAddr.TabIndex = 10;
			this.tbCopyAddr.Text = "01040000";
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
			this.ClientSize = new System.Drawing.Size(599, 457);
			this.Controls.Add(this.rtbLog);
			this.Controls.Add(this.groupBox1);
			this.DoubleBuffered = true;
			this.Name = "DTM_UPDATE";
			this.Text = "FirmWareUpdate";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(DfuForm_FormClosing);
			this.Load += new System.EventHandler(DfuForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
