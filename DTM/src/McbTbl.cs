/*
 * Declares a lookup table that pairs a class id byte with an array of message entries, each
 * pairing a message id byte with a ProtocolDelegate handler. The single table entry maps class
 * 0x03 to an empty message array, and both test handlers have empty bodies.
 */
using System.Timers;

namespace DTM
{
    public class CID_Entry
    {
        private byte cid;
        private MID_Entry[] midEntry;


        public CID_Entry(byte para_cid, MID_Entry[] midTbl)
        {
            this.cid = para_cid;
            this.midEntry = midTbl;
        
        }
    }

    public class MID_Entry
    {
        private byte mid;
        private ProtocolDelegate mcbHandle;

        public MID_Entry(byte para_mid,ProtocolDelegate paraDelegate)
        {
            this.mid = para_mid;
            this.mcbHandle = paraDelegate;
        }
    }

    public class McbTbl
    {
        public static MID_Entry[] Car_SYSMsgTbl = { };
        public static CID_Entry[] MCB_ENTRY_TBL = { new CID_Entry(0x03, Car_SYSMsgTbl)};




        public static void Handle_Sys_Test1(byte[] pData, int len)
        {
        }

        public static void Handle_Sys_Test2(byte[] pData, int len)
        {
        }


       
    }
}
