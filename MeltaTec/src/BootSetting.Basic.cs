/*
 * Models a 64-byte boot setting block. It holds five little-endian 32-bit words (pattern, load
 * address, run address, app size, app sum), then five control bytes at 20..24, 20 comment bytes at
 * 25..44, 15 reserved bytes at 45..59, and a 32-bit sum of bytes 0..59 at 60..63. One constructor
 * lifts the block out of a whole firmware image and refreshes its size and sum from that image.
 * Another parses a bare 64-byte block. UpdateArr rebuilds arrData from the fields after they are
 * edited. ToString renders the fields and decodes the comment and reserved bytes as GB2312 text.
 */
using System;
using System.Collections.Generic;
using System.Text;


/// <summary>
/// boot program info
/// </summary>
namespace MeltaTec
{
    /// <summary>
    /// Basic setting structure, the length must be 64 bytes.
    /// </summary>
    public partial class BootSetting
    {
        public UInt32 Pattern;
        public UInt32 LoadAddr;	// boot application load to ram address
        public UInt32 RunAddr;		// boot application run address
        public UInt32 AppSize;		// boot application length
        public UInt32 AppSum;		// boot application checksum
        public byte BootCheck;
        public byte BootDelay;		// boot delays
        public byte SwdControl;
        public byte CheckSec;
        public byte PadSize;
        public byte[] arrComments;	// 20 byte version comments
        public string strComments;	// version comments
        public byte[] arrReserved;
        public UInt32 BootSetSum;	// sum of bytes 0..59
        public byte[] arrData;

        /// <summary>
        /// Only Pattern and the zeroed arrays are set here, so arrData stays zero until UpdateArr
        /// fills it.
        /// </summary>
        public BootSetting()
        {
            Pattern = 0x474F4F44;
            arrComments = new byte[20];
            arrReserved = new byte[15];
            arrData = new byte[64];
        }

        /// <param name="IamgeInfo">all app firmware</param>
        /// <param name="indx">BootSetting String Index in app firmware</param>
        public BootSetting(byte[] IamgeInfo,int indx)
        {
            // An image too short for the block returns with every field at its default and
            // arrData, arrComments and arrReserved all null.
            if (IamgeInfo.Length < indx + 64)
                return ;

            // AppSize is the whole image length. AppSum adds bytes 0..511 and 576 onward, skipping
            // the 64 bytes from 512 to 575.
            AppSize  = (UInt32) IamgeInfo.Length;
            AppSum = 0;
            for (int i = 0; i < 512; i++)
                AppSum += IamgeInfo[i];

            for (int i = 576; i < IamgeInfo.Length; i++)
                AppSum += IamgeInfo[i];

            arrData = new byte[64];

            System.Array.Copy(IamgeInfo, indx, arrData, 0, 64);

            int offset = 0;
            Pattern = (UInt32)
                (arrData[offset++]
                | (arrData[offset++] << 8)
                | (arrData[offset++] << 16)
                | (arrData[offset++] << 24)
                );

            LoadAddr = (UInt32)
                (arrData[offset++]
                | (arrData[offset++] << 8)
                | (arrData[offset++] << 16)
                | (arrData[offset++] << 24)
                );

            RunAddr = (UInt32)
                (arrData[offset++]
                | (arrData[offset++] << 8)
                | (arrData[offset++] << 16)
                | (arrData[offset++] << 24)
                );

            // The writes continue at offset 12, replacing bytes 12..19 of the copied block with
            // the size and sum computed from the image instead of keeping the stored values.
            arrData[offset++] = (byte)(AppSize & 0xFF);
            arrData[offset++] = (byte)((AppSize >> 8) & 0xFF);
            arrData[offset++] = (byte)((AppSize >> 16) & 0xFF);
            arrData[offset++] = (byte)((AppSize >> 24) & 0xFF);
            arrData[offset++] = (byte)(AppSum & 0xFF);
            arrData[offset++] = (byte)((AppSum >> 8) & 0xFF);
            arrData[offset++] = (byte)((AppSum >> 16) & 0xFF);
            arrData[offset++] = (byte)((AppSum >> 24) & 0xFF);

            BootCheck = arrData[offset++];
            BootDelay = arrData[offset++];
            SwdControl = arrData[offset++];
            CheckSec = arrData[offset++];
            PadSize = arrData[offset++];

            arrComments = new byte[20];
            // Array.Copy does not move offset, so it is advanced by hand. This leaves it at 60,
            // ready for the checksum.
            System.Array.Copy(arrData, 25, arrComments, 0, 20);
            offset += 20;
            arrReserved = new byte[15]; 
            System.Array.Copy(arrData, 45, arrReserved, 0, 15);
            offset += 15;

            // The sum includes the refreshed size and sum bytes, so it matches what is now in
            // arrData. For example, bytes totalling 0x1234 are stored as 34 12 00 00 at 60..63.
            UInt32 u32Sum = 0;
            for (int i = 0; i < 60; i++)
            {
                u32Sum += arrData[i];
            }
            BootSetSum = u32Sum;
            arrData[offset++] = (byte)(u32Sum & 0xFF);
            arrData[offset++] = (byte)((u32Sum >> 8) & 0xFF);
            arrData[offset++] = (byte)((u32Sum >> 16) & 0xFF);
            arrData[offset++] = (byte)((u32Sum >> 24) & 0xFF);

            strComments = System.Text.Encoding.GetEncoding("gb2312").GetString(arrComments);
        }

        /// <param name="IamgeInfo">boot setting: 64 bytes</param>
        public BootSetting(byte[] IamgeInfo)
        {
            // Any length other than exactly 64 returns with all fields at their defaults and
            // arrData null.
            if (IamgeInfo.Length != 64)
                return;


            arrData = new byte[64];
            IamgeInfo.CopyTo(arrData, 0);

            int offset = 0;
            Pattern = (UInt32)
                (IamgeInfo[offset++]
                | (IamgeInfo[offset++] << 8)
                | (IamgeInfo[offset++] << 16)
                | (IamgeInfo[offset++] << 24)
                );

            LoadAddr = (UInt32)
                (IamgeInfo[offset++]
                | (IamgeInfo[offset++] << 8)
                | (IamgeInfo[offset++] << 16)
                | (IamgeInfo[offset++] << 24)
                );

            RunAddr = (UInt32)
                (IamgeInfo[offset++]
                | (IamgeInfo[offset++] << 8)
                | (IamgeInfo[offset++] << 16)
                | (IamgeInfo[offset++] << 24)
                );

            AppSize = (UInt32)
                (IamgeInfo[offset++]
                | (IamgeInfo[offset++] << 8)
                | (IamgeInfo[offset++] << 16)
                | (IamgeInfo[offset++] << 24)
                );
            AppSum = (UInt32)
                (IamgeInfo[offset++]
                | (IamgeInfo[offset++] << 8)
                | (IamgeInfo[offset++] << 16)
                | (IamgeInfo[offset++] << 24)
                );

            BootCheck = IamgeInfo[offset++];
            BootDelay = IamgeInfo[offset++];
            SwdControl = IamgeInfo[offset++];
            CheckSec = IamgeInfo[offset++];
            PadSize = IamgeInfo[offset++];

            arrComments = new byte[20];
            System.Array.Copy(IamgeInfo, 25, arrComments, 0, 20);
            offset += 20;
            arrReserved = new byte[15];
            System.Array.Copy(IamgeInfo, 45, arrReserved, 0, 15);
            offset += 15;

            BootSetSum = (UInt32)
                (IamgeInfo[offset++]
                | (IamgeInfo[offset++] << 8)
                | (IamgeInfo[offset++] << 16)
                | (IamgeInfo[offset++] << 24))
                ;

            // BootSetSum ends up as the sum of bytes 0..59 computed from the input, not the value
            // stored at 60..63.
            BootSetSum = 0;
            for (int i = 0; i < 60; i++)
            {
                BootSetSum += IamgeInfo[i];
            }

            strComments = System.Text.Encoding.GetEncoding("gb2312").GetString(arrComments);
        }

        /// <returns>标签，文本框显示</returns>
        public override string ToString()
        {
            String strLog = "";
            String strOut = "";

            strOut += ("/************************   Boot Setting   **********************/\r\n");
            strLog = ("Pattern:          " + Pattern.ToString("X2") + "\r\n");
            strOut += strLog;

            strLog = "LoadAddr:         " + LoadAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            strLog = "RunAddr:          " + RunAddr.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            strLog = "AppSize(D):       " + AppSize.ToString("") + "\r\n";
            strOut += strLog;

            strLog = "AppSum:           " + AppSum.ToString("X2").PadLeft(8, '0') + "\r\n";
            strOut += strLog;

            strLog = "BootCheck:        " + BootCheck.ToString("X2") + "\r\n";
            strOut += strLog;

            strLog = "BootDelay:        " + BootDelay.ToString("X2") + "\r\n";
            strOut += strLog;

            strLog = "SwdControl:       " + SwdControl.ToString("X2") + "\r\n";
            strOut += strLog;

            strLog = "CheckSec:         " + CheckSec.ToString("X2") + "\r\n";
            strOut += strLog;

            strLog = "PadSize:          " + PadSize.ToString("X2") + "\r\n";
            strOut += strLog;

            strLog = System.Text.Encoding.GetEncoding("gb2312").GetString(arrComments);
            strLog = "coments:          " + strLog;
            strOut += (strLog + "\r\n");

            strLog = System.Text.Encoding.GetEncoding("gb2312").GetString(arrReserved);
            strLog = "reserved:         " + strLog;
            strOut += (strLog + "\r\n");

            strOut += ("/************************      End      **********************/\r\n\r\n");
 
            return strOut;
        }

        /// <summary>
        /// Rebuilds all 64 bytes from the fields and refreshes BootSetSum. It returns false if any
        /// step throws, for example when arrComments or arrReserved is null.
        /// </summary>
        public bool UpdateArr()
        {
            try
            {
                int offset = 0;

                arrData = new byte[64];
                // BitConverter uses the machine's byte order, which on little-endian hosts matches
                // the manual packing in the constructors.
                BitConverter.GetBytes(Pattern).CopyTo(arrData, offset);
                offset += 4;

                BitConverter.GetBytes(LoadAddr).CopyTo(arrData, offset);
                offset += 4;

                BitConverter.GetBytes(RunAddr).CopyTo(arrData, offset);
                offset += 4;

                BitConverter.GetBytes(AppSize).CopyTo(arrData, offset);
                offset += 4;

                BitConverter.GetBytes(AppSum).CopyTo(arrData, offset);
                offset += 4;

                arrData[offset++] = BootCheck;
                arrData[offset++] = BootDelay;
                arrData[offset++] = SwdControl;
                arrData[offset++] = CheckSec;
                arrData[offset++] = PadSize;

                // Comments fill bytes 25..44 and reserved fills 45..59, leaving offset at 60 for
                // the sum.
                arrComments.CopyTo(arrData, offset);
                offset += 20;
                arrReserved.CopyTo(arrData, offset);
                offset += 15;

                UInt32 u32Sum = 0;
                for (int i = 0; i < 60; i++)
                {
                    u32Sum += arrData[i];
                }

                BootSetSum = u32Sum;
                arrData[offset++] = (byte)(u32Sum & 0xFF);
                arrData[offset++] = (byte)((u32Sum >> 8) & 0xFF);
                arrData[offset++] = (byte)((u32Sum >> 16) & 0xFF);
                arrData[offset++] = (byte)((u32Sum >> 24) & 0xFF);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
