/*
 * Parses and prints the 856-byte sign block that ends an encrypted firmware image. The block is
 * cut into consecutive fields of 4, 2, 2, 64, 8, 520 and 256 bytes, and the first three are also
 * decoded as little-endian numbers. ToString renders all the fields as a labelled hex report
 * through StringPro.GetArrayLog.
 */
using System;

namespace MeltaTec
{
    public class SignInfo
    {
        public Byte[] deadbeef;
        public Byte[] productid;
        public Byte[] deadbeef2;
        public Byte[] ecies;
        public Byte[] reserved;
        public Byte[] rsa;
        public Byte[] sign;

        public UInt32 dbeef;
        public UInt16 pid;
        public UInt16 dbeef2;

        /// <summary>
        /// Empty instance with arrays sized like a parsed block and zero numbers.
        /// </summary>
        public SignInfo()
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

        //解析sign信息
        public SignInfo(Byte[] arrSign)
        {
            deadbeef = new Byte[4];
            productid = new Byte[2];
            deadbeef2 = new Byte[2];
            ecies = new Byte[64];
            reserved = new Byte[8];
            rsa = new Byte[520];
            sign = new Byte[256];

            // Any other length leaves every array zero-filled and every number 0 rather than
            // failing.
            if (arrSign.Length == 856)
            {
                //索引
                Int32 idx = 0;

                for (int i = 0; i < deadbeef.Length; i++)
                {
                    deadbeef[i] = arrSign[idx++];
                }
                // Little-endian, e.g. bytes 01 02 03 04 give 0x04030201.
                dbeef = (UInt32)(deadbeef[0] | (deadbeef[1] << 8) | (deadbeef[2] << 16) | (deadbeef[3] << 24));

                // The second 2-byte field is read before productid, so bytes 4–5 go to deadbeef2
                // and 6–7 to productid, unlike the declaration order.
                for (int i = 0; i < deadbeef2.Length; i++)
                {
                    deadbeef2[i] = arrSign[idx++];
                }
                dbeef2 = (UInt16)((deadbeef2[0]) | deadbeef2[1] << 8);

                for (int i = 0; i < productid.Length; i++)
                {
                    productid[i] = arrSign[idx++];
                }
                pid = (UInt16)((productid[0]) | (productid[1] << 8));

                for (int i = 0; i < ecies.Length; i++)
                {
                    ecies[i] = arrSign[idx++];
                }

                for (int i = 0; i < reserved.Length; i++)
                {
                    reserved[i] = arrSign[idx++];
                }

                for (int i = 0; i < rsa.Length; i++)
                {
                    rsa[i] = arrSign[idx++];
                }

                for (int i = 0; i < sign.Length; i++)
                {
                    sign[i] = arrSign[idx++];
                }
                
            }
        }

        public override String ToString()
        {
            String szInfo = "";

            String szContext = "/**********************************************   Sign Info   ************************************************/\r\n";

            // Each numeric field is shown as raw bytes and then as a number: hex padded to the
            // field width, or decimal for the product id. ECIES and Sign use a GetArrayLog
            // overload that takes 32.
            szInfo = "DeadBeef:           " + StringPro.GetArrayLog(deadbeef, false) + "(0x" + dbeef.ToString("X2").PadLeft(8, '0') + ")\r\n";

            szContext += szInfo;

            szInfo = "DeadBeef2:          " + StringPro.GetArrayLog(deadbeef2, false) + "(0x" + dbeef2.ToString("X2").PadLeft(4, '0') + ")\r\n";
                
            szContext += szInfo;

            szInfo = "ProductID:          " + StringPro.GetArrayLog(productid, false) + "(" + pid.ToString() + ")\r\n";

            szContext += szInfo;

            szInfo = "ECIES:              \r\n" + StringPro.GetArrayLog(ecies, 32);

            szContext += szInfo;

            szInfo = "Reserved:           " + StringPro.GetArrayLog(reserved) + "\r\n";

            szContext += szInfo;

            szInfo = "RSA:                \r\n" + StringPro.GetArrayLog(rsa) + "\r\n";

            szContext += szInfo;

            szInfo = "Sign:               \r\n" + StringPro.GetArrayLog(sign, 32);

            szContext += szInfo;

            szContext += "/**********************************************      End      ************************************************/\r\n\r\n";

            return szContext;
        }
    }
}
