/*
 * Update settings and results. UpdateInfo splits a firmware image into frames of a given number of
 * KiB, and UpdatePara carries programming options with their defaults. VersionInfo decodes a
 * version reply that starts with an ack byte, followed by stack and SDK version fields
 * little-endian, and formats it as a report.
 */
using System;


namespace MeltaTec
{
    public class UpdateInfo
    {
        public Byte[] arrFirmWare;
        public Int32 iFirstFrameLen;
        public Int32 iLastFrameLen;
        public UInt32 FrmNum;

        public UpdateInfo()
        {
            iFirstFrameLen = 0;
            iLastFrameLen = 0;
            FrmNum = 0;
        }

        /// <summary>
        /// FrmNum is the length divided by the frame size, rounded up; e.g. 2500 bytes with lenK 1
        /// give 3 frames, the first 1024 bytes and the last 452. Null or empty input leaves FrmNum
        /// 0 and arrFirmWare null, and lenK 0 throws DivideByZeroException.
        /// </summary>
        public UpdateInfo(Byte[] arrFirmWare, Int32 lenK)
        {
            if (arrFirmWare == null)
            {
                this.FrmNum = 0;
                return;
            }

            if (arrFirmWare.Length == 0)
            {
                this.FrmNum = 0;
                return;
            }

            this.arrFirmWare = arrFirmWare;

            Int32 frameLen = lenK * 1024;

            //帧数
            if (arrFirmWare.Length % frameLen == 0)
            {
                this.FrmNum = (UInt32)(arrFirmWare.Length / frameLen);
                // For an exact multiple, the last frame is also a full frame.
                this.iFirstFrameLen = frameLen;
                this.iLastFrameLen = frameLen;
            }
            else
            {
                this.FrmNum = (UInt32)(arrFirmWare.Length / frameLen + 1);
                this.iFirstFrameLen = frameLen;
                this.iLastFrameLen = arrFirmWare.Length % frameLen;
            }
        }
    }

    public class UpdatePara
    {
        public bool bProgramEndRun;
        public bool bAutoEnterDfu;
        public bool bExFlash;
        public bool bLoopTest;
        public bool bWdtReset;
        public bool bJump;

        public byte FrameMaxLenK;

        //0 内存 1 内存+flash 2flash
        public byte ProgramType;

        //外部flash
        public byte ExFlash;
        public byte ChipType;

        //flash地址
        public UInt32 FlashAddr;

        //固件路径
        public String strBinPathBLE;
        public String strBinPathBT;
        public String strBinPath;

        public String strBtDutPath;

        //波特率
        public Int32 BaudRate;

        //拷贝模式flag和地址
        public Boolean bCopyMode;
        public UInt32 CopyAddr;

        //boot bk3296
        public Boolean bBk3296;

        public Boolean bNoFlashErase;

        /// <summary>
        /// bExFlash, ExFlash and ChipType are not set here and keep their defaults of false and 0.
        /// </summary>
        public UpdatePara()
        {
            bProgramEndRun = false;
            bAutoEnterDfu = false;
            bLoopTest = false;

            strBinPathBT = "";
            strBinPathBLE = "";
            strBinPath = "";

            bWdtReset = false;

            bCopyMode = false;

            bBk3296 = false;

            FrameMaxLenK = 1;

            // 2 is the flash-only mode in the field's mode list.
            ProgramType = 2;

            FlashAddr = 0;
            CopyAddr = 0;

            strBtDutPath = "";
            BaudRate = 115200;
            bJump = false;

            bNoFlashErase = false;
        }
    }

    //DFU返回的信息
    public class VersionInfo
    {
        public Byte ack;

        public Byte StackMajor;
        public Byte StackMinor;
        public UInt16 StackBuild;
        public UInt32 RomVersion;
        public UInt32 DateVersion;

        public Byte SdkMajor;
        public Byte SdkMinor;
        public UInt16 SdkBuild;
        public UInt32 SdkSVN;
        public Byte[] arr_version;

        public VersionInfo()
        {
            ack = 0;
            StackMajor = 0;
            StackMinor = 0;
            StackBuild = 0;
            RomVersion = 0;
            DateVersion = 0;
            SdkMajor = 0;
            SdkMinor = 0;
            SdkBuild = 0;
            SdkSVN = 0;

            arr_version = new Byte[16];
            for (Int32 i = 0; i < arr_version.Length; i++)
            {
                arr_version[i] = 0;
            }
        }

        /// <summary>
        /// For acks 1, 3, 4 or 5, reads 17 bytes from offset. Any other ack leaves every field 0
        /// and arr_version null, and ToString then prints the failure line.
        /// </summary>
        public VersionInfo(Byte[] arrDfuInfo, UInt32 offset)
        {
            ack = arrDfuInfo[offset];

            if ((ack == 0x01) || (ack == 0x03) || (ack == 0x04) || (ack == 0x05))
            {
                StackMajor = arrDfuInfo[offset + 1];
                StackMinor = arrDfuInfo[offset + 2];
                StackBuild = (UInt16)((arrDfuInfo[offset + 3]) | (arrDfuInfo[offset + 4] << 8));
                // Reuses bytes 1–4 with the first two swapped; bytes 01 02 03 04 give 0x04030102.
                DateVersion = (UInt32)(arrDfuInfo[offset + 2] | (arrDfuInfo[offset + 1] << 8) | (arrDfuInfo[offset + 3] << 16) | (arrDfuInfo[offset + 4] << 24));
                RomVersion = (UInt32)(arrDfuInfo[offset + 5] | (arrDfuInfo[offset + 6] << 8) | (arrDfuInfo[offset + 7] << 16) | (arrDfuInfo[offset + 8] << 24));

                SdkMajor = arrDfuInfo[offset + 9];
                SdkMinor = arrDfuInfo[offset + 10];
                SdkBuild = (UInt16)((arrDfuInfo[offset + 11]) | (arrDfuInfo[offset + 12] << 8));
                SdkSVN = (UInt32)(arrDfuInfo[offset + 13] | (arrDfuInfo[offset + 14] << 8) | (arrDfuInfo[offset + 15] << 16) | (arrDfuInfo[offset + 16] << 24));

                // Exactly 17 bytes, the ack included.
                arr_version = new Byte[17];

                for (int i = 0; i < arr_version.Length; i++)
                {
                    arr_version[i] = arrDfuInfo[(UInt32)i + offset];
                }
            }
        }

        /// <summary>
        /// Same layout at offset 0, but arr_version copies the whole input. An input shorter than
        /// 17 bytes throws on the field reads, and a longer one keeps its extra bytes.
        /// </summary>
        public VersionInfo(Byte[] arrDfuInfo)
        {
            ack = arrDfuInfo[0];

            if ((ack == 0x01) || (ack == 0x03) || (ack == 0x04) || (ack == 0x05))
            {
                StackMajor = arrDfuInfo[1];
                StackMinor = arrDfuInfo[2];
                StackBuild = (UInt16)((arrDfuInfo[3]) | (arrDfuInfo[4] << 8));
                DateVersion = (UInt32)(arrDfuInfo[2] | (arrDfuInfo[1] << 8) | (arrDfuInfo[3] << 16) | (arrDfuInfo[4] << 24));
                RomVersion = (UInt32)(arrDfuInfo[5] | (arrDfuInfo[6] << 8) | (arrDfuInfo[7] << 16) | (arrDfuInfo[8] << 24));

                SdkMajor = arrDfuInfo[9];
                SdkMinor = arrDfuInfo[10];
                SdkBuild = (UInt16)((arrDfuInfo[11]) | (arrDfuInfo[12] << 8));
                SdkSVN = (UInt32)(arrDfuInfo[13] | (arrDfuInfo[14] << 8) | (arrDfuInfo[15] << 16) | (arrDfuInfo[16] << 24));

                arr_version = new Byte[arrDfuInfo.Length];

                for (Int32 i = 0; i < arr_version.Length; i++)
                {
                    arr_version[i] = arrDfuInfo[i];
                }
            }
        }

        public override String ToString()
        {
            String strVer = "";
            String szTmp = "";

            // Builds get four hex digits and ROM version and SVN get eight. DateVersion is not
            // printed.
            if ((ack == 0x01) || (ack == 0x03) || (ack == 0x04) || (ack == 0x05))
            {
                strVer += "/************************   Get ver info   **********************/\r\n";

                szTmp = "Stack Major:     " + StackMajor.ToString("X2") + "\r\n";
                strVer += szTmp;

                szTmp = "Stack Minor:     " + StackMinor.ToString("X2") + "\r\n";
                strVer += szTmp;

                szTmp = "Stack Build:     " + StackBuild.ToString("X2").PadLeft(4, '0') + "\r\n";
                strVer += szTmp;

                szTmp = "Rom Version:     " + RomVersion.ToString("X2").PadLeft(8, '0') + "\r\n";
                strVer += szTmp;

                szTmp = "Sdk Major:       " + SdkMajor.ToString("X2") + "\r\n";
                strVer += szTmp;

                szTmp = "Sdk Minor:       " + SdkMinor.ToString("X2") + "\r\n";
                strVer += szTmp;

                szTmp = "Sdk Build:       " + SdkBuild.ToString("X2").PadLeft(4, '0') + "\r\n";
                strVer += szTmp;

                szTmp = "Sdk SVN:         " + SdkSVN.ToString("X2").PadLeft(8, '0') + "\r\n";
                strVer += szTmp;

                strVer += "/************************        end       **********************/\r\n";
            }
            else
            {
                strVer += "/************************   Get info fail  **********************/\r\n";
            }

            return strVer;
        }
    }
}
