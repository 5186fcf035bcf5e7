namespace MeltaTec
{
    /// <summary>
    /// One update-protocol frame with its header fields, payload and two checksums.
    /// </summary>
    public class DfuPackage
    {
        public int FrameType;         // package type 
        public int FrameLen;          // package length 
        public byte[] payloadbuf;     // valid payload buffer   
        public byte CheckSumH;        // package header checksum
        public byte CheckSumL;        // the sum of  class+sn+lenth+payload
        public string CurMsg;         /* The currently parsed data, at the protocol level, 
                                       *  if a package message is not fully obtained, then the data is decoded by bytes */
        public DfuPackage()
        {
            FrameType = 0;
            FrameLen = 0;
            // The payload buffer is fixed at 10000 bytes; FrameLen, not the buffer length, tells
            // how much is used.
            payloadbuf = new byte[10000];
            CheckSumH = 0;
            CheckSumL = 0;
            CurMsg = "";
        }
    }
}
