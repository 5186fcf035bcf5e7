/*
 * Reads a firmware binary, pads it with zeros to a multiple of 4 KB, and packs its download
 * settings into a 16-byte block. The block holds enable, power type, power IO type and pin, then
 * baud rate, firmware length and save address as little-endian 32-bit words. nextAddr is the first
 * address after the padded image.
 */
using System;
using System.Collections.Generic;

namespace MeltaTec
{
    public class BtFwCfg
    {
        public byte[] arrBtFirmWare;

        public byte[] arrBtData;
        public byte DownloadEnable;
        public byte PowerType;
        public byte PowerIoType;
        public byte PowerIoPin;
        public UInt32 Baudrate;
        public UInt32 FwLen;
        public UInt32 SaveAddr;

        public UInt32 nextAddr;
        public UInt32 curLoadAddr;

        /// <summary>
        /// Offset and Length place this 16-byte block in the larger configuration image.
        /// </summary>
        public static UInt16 Offset = 986;
        public static UInt16 Length = 16;

        public BtFwCfg()
        {
            arrBtData = new byte[16];
            for (int i = 0; i < arrBtData.Length; i++)
                arrBtData[i] = 0;
        }

        /// <summary>
        /// This constructor uses neither argument, so it yields a zero block like the empty
        /// constructor.
        /// </summary>
        public BtFwCfg(UInt32 addrSave, string strDutPath)
        {
            arrBtData = new byte[16];
        }

        public BtFwCfg(byte pType, byte pIoType, byte pIoPin, UInt32 baudrate, UInt32 addrSave, string strBtFwPath)
        {
            arrBtData = new byte[16];
            DownloadEnable = 1;
            PowerType = pType;
            PowerIoType = pIoType;
            PowerIoPin = pIoPin;
            Baudrate = baudrate;
            FwLen = 0;
            curLoadAddr = addrSave;

            byte[] arrTmep = StringPro.BinFileRead(strBtFwPath);

            // Rounds up to a 4 KB multiple. A 5000-byte file becomes (5000 + 4095) & ~4095 = 8192,
            // a 4096-byte file stays 4096, and an empty file stays 0.
            int nLen = (arrTmep.Length + 0xFFF) & (~0xFFF);
            arrBtFirmWare = new byte[nLen];

            arrTmep.CopyTo(arrBtFirmWare, 0);

            // The sum is taken in 64 bits and then truncated to 32.
            nextAddr = (UInt32)((UInt64)curLoadAddr + (UInt32)arrBtFirmWare.Length);

            int offset = 0;
            arrBtData[offset++] = DownloadEnable;
            arrBtData[offset++] = PowerType;
            arrBtData[offset++] = PowerIoType;
            arrBtData[offset++] = PowerIoPin;

            arrBtData[offset++] = (byte)(Baudrate);
            arrBtData[offset++] = (byte)(Baudrate >> 8);
            arrBtData[offset++] = (byte)(Baudrate >> 16);
            arrBtData[offset++] = (byte)(Baudrate >> 24);

            // FwLen is set to zero above, so bytes 8..11 hold zero. Bytes 12..15 hold the save
            // address.
            arrBtData[offset++] = (byte)(FwLen);
            arrBtData[offset++] = (byte)(FwLen >> 8);
            arrBtData[offset++] = (byte)(FwLen >> 16);
            arrBtData[offset++] = (byte)(FwLen >> 24);

            arrBtData[offset++] = (byte)(curLoadAddr);
            arrBtData[offset++] = (byte)(curLoadAddr >> 8);
            arrBtData[offset++] = (byte)(curLoadAddr >> 16);
            arrBtData[offset++] = (byte)(curLoadAddr >> 24);
        }

        /// <returns>标签，文本框显示</returns>
        public override string ToString()
        {
            String strLog = "";
            String strOut = "";

            strLog = StringPro.GetArrayLog(arrBtData);
            strOut = "BtFwCfg(16 Bytes):   \r\n" + strLog;

            return strOut;
        }
    }
}
