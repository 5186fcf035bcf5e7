/*
 * Decides how to read image information from a firmware byte array: BinEncryptedCheck looks for a
 * marker near the end, and GetBinInfo passes the array to the encrypted or the unencrypted reader
 * accordingly.
 */
using System.Windows.Forms;

namespace DTM
{
    //不同BIN文件的加解密算法处理
    public class cBinPro
    {     
        private bool BinEncryptedCheck(byte[] binArray)
        {

            bool bEncryFlag = false;
            // The marker sits 0x30 (48) bytes before the end, so the array must hold at least 48
            // bytes or indexing throws. For a 1024-byte image the marker is read at indexes 976
            // and 977.
            int offset = binArray.Length - 0x30;

            //未加密
            if ((0x4744 == ((ushort)(binArray[offset] | (binArray[offset + 1] << 8))))) //"GD" // 加密位于固件末尾 “GD”表示非加密固件
            {
                // The first byte is the low byte: 0x44 followed by 0x47 gives 0x4744 and marks the
                // image as not encrypted, and any other pair counts as encrypted.
                bEncryFlag = false;
            }
            else
            {
                bEncryFlag = true;
            }
            return bEncryFlag;
        }
        //加密bin
        private cImageInfo GetEncryptedBinInfo(byte[] binArray)
        {
           return new cImageInfo();
        }
       //未加密bin
        private cImageInfo GetNormalBinInfo(byte[] binArray)
        {
           return new cImageInfo();
        }
      
        public cImageInfo GetBinInfo(byte[] binArray)
        {

            cImageInfo cImageInfo = new cImageInfo();
            if (BinEncryptedCheck(binArray))
            {
              return   GetEncryptedBinInfo(binArray);
            }
            else
            {
               return  GetNormalBinInfo(binArray);
            }
        }

    
    }
}
