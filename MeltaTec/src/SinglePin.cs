/*
 * Stores one pin's type, index and mux bytes, plus a Reserved byte.
 */
namespace MeltaTec
{
    public class SinglePin
    {
        public byte ioType;
        public byte ioPinIdx;
        public byte ioPinMux;
        /// <summary>
        /// Both constructors set Reserved to zero.
        /// </summary>
        public byte Reserved;
        public SinglePin()
        {
            ioType = 0x00;
            ioPinIdx = 0x00;
            ioPinMux = 0x00;
            Reserved = 0x00;
        }
        public SinglePin(byte type, byte indx, byte mux)
        {
            ioType = type;
            ioPinIdx = indx;
            ioPinMux = mux;
            Reserved = 0x00;
        }
    }
}
