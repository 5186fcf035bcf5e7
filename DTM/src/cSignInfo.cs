/*
 * Splits an 856-byte signature block into fixed-size byte arrays and three little-endian numbers,
 * and renders them as a text report through StringPro.GetArrayLog. Both constructors allocate
 * every array at its full size, so ToString works even when parsing was skipped.
 */
using System;
using MeltaTec;

namespace DTM
{
    public class cSignInfo
    {
        public Byte[] deadbeef;
        public UInt32 dbeef;
        public Byte[] productid;
        public UInt16 pid;
        public Byte[] deadbeef2;
        public UInt16 dbeef2;
        public Byte[] ecies;
        public Byte[] reserved;
        public Byte[] rsa;
        public Byte[] sign;

        public cSignInfo()
        {
            deadbeef = new Byte[4];
            productid = new Byte[2];
            deadbeef2 = new Byte[2];
            ecies = new Byte[64];
            reserved = new Byte[8];
            rsa = new Byte[520];
            sign = new Byte[256];
            dbeef = 0;
            pid = 0;
            dbeef2 = 0;
        }

        /// <summary>
        /// Only an input of exactly 856 bytes (4 + 2 + 2 + 64 + 8 + 520 + 256) is parsed. Any other
        /// length, longer ones included, leaves every array zero-filled and every number 0, without
        /// an exception. A null array throws at the Length check.
        /// </summary>
        public cSignInfo(Byte[] arrSign)
        {
            deadbeef = new Byte[4];
            productid = new Byte[2];
            deadbeef2 = new Byte[2];
            ecies = new Byte[64];
            reserved = new Byte[8];
            rsa = new Byte[520];
            sign = new Byte[256];
            if (arrSign.Length == 856)
            {
                // The read order differs from the field declaration order. deadbeef takes bytes
                // 0–3, then deadbeef2 takes 4–5, productid 6–7, ecies 8–71, reserved 72–79, rsa
                // 80–599 and sign 600–855.
                Int32 idx = 0;
                for (Int32 i = 0; i < deadbeef.Length; i++)
                {
                    deadbeef[i] = arrSign[idx++];
                }

                // Bytes are read little-endian, so 01 02 03 04 gives 0x04030201.
                dbeef = (UInt32)(deadbeef[0] | (UInt32)(deadbeef[1] << 8) | (UInt32)(deadbeef[2] << 16) | (UInt32)(deadbeef[3] << 24));
                for (Int32 i = 0; i < deadbeef2.Length; i++)
                {
                    deadbeef2[i] = arrSign[idx++];
                }
                dbeef2 = (UInt16)((UInt16)deadbeef2[0] | (UInt16)(deadbeef2[1] << 8));
                for (Int32 i = 0; i < productid.Length; i++)
                {
                    productid[i] = arrSign[idx++];
                }
                // Bytes 2A 00 give pid 42.
                pid = (UInt16)((UInt16)productid[0] | (UInt16)(productid[1] << 8));

                for (Int32 i = 0; i < ecies.Length; i++)
                {
                    ecies[i] = arrSign[idx++];
                }

                for (Int32 i = 0; i < reserved.Length; i++)
                {
                    reserved[i] = arrSign[idx++];
                }

                for (Int32 i = 0; i < rsa.Length; i++)
                {
                    rsa[i] = arrSign[idx++];
                }

                for (Int32 i = 0; i < sign.Length; i++)
                {
                    sign[i] = arrSign[idx++];
                }
            }
        }

        /// <summary>
        /// The numbers print next to their raw bytes, padded to 8 hex digits for dbeef and 4 for
        /// dbeef2, while pid prints in decimal. ecies and sign go through the GetArrayLog overload
        /// that takes 32.
        /// </summary>
        public override string ToString()
        {
            string strGet = "";
            string strADD = "/**********************************************   Sign Info   ************************************************/\r\n";
            strGet = "DeadBeef:           " + StringPro.GetArrayLog(deadbeef, false) + "(0x" 
                                            + dbeef.ToString("X2").PadLeft(8, '0') + ")\r\n";
            strADD += strGet;
            strGet = "DeadBeef2:          " + StringPro.GetArrayLog(deadbeef2, false) + "(0x" 
                                            + dbeef2.ToString("X2").PadLeft(4, '0') + ")\r\n";
            strADD += strGet;
            strGet = "ProductID:          " + StringPro.GetArrayLog(productid, false) + "(" 
                                            + pid.ToString() + ")\r\n";
            strADD += strGet;
            strGet = "ECIES:              \r\n" + StringPro.GetArrayLog(ecies, 32);
            strADD += strGet;
            strGet = "Reserved:           " + StringPro.GetArrayLog(reserved) + "\r\n";
            strADD += strGet;
            strGet = "RSA:                \r\n" + StringPro.GetArrayLog(rsa) + "\r\n";
            strADD += strGet;

            strGet = "Sign:               \r\n" + StringPro.GetArrayLog(sign, 32);
            strADD += strGet;
            strADD += "/**********************************************      End      ************************************************/\r\n\r\n";
            return strADD;
        }

    }
}
