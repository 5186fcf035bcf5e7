/*
 * Carries a firmware image for an update along with frame bookkeeping, all starting at zero. The
 * second constructor keeps the caller's array itself, not a copy.
 */
namespace DTM
{
    public class cUpdateInfo
    {
        public byte[] arrFirmWare;
        public int iFirstFrameLen;
        public int iLastFrameLen;
        public uint FrmNum;

        public cUpdateInfo()
        {
            iFirstFrameLen = 0;
            iLastFrameLen = 0;
            FrmNum = 0;

        }

        public cUpdateInfo(byte[] arrFirmWareData)
        {
            iFirstFrameLen = 0;
            iLastFrameLen = 0;
            FrmNum = 0;
            arrFirmWare = arrFirmWareData;
        }

    }
}
