/*
 * Builds Bluetooth LE Direct Test Mode commands as HCI command packets for UART. Each test builder
 * starts its array with the 0x01 command packet indicator, then the two-byte opcode low byte
 * first, then the parameter length and the parameters.
 */
using System.Windows.Forms;


namespace DTM
{
    public class cDTM
    {

        public byte[] BuildDTMReset()
        {
            byte[] sendHci = new byte[10];
            return sendHci;
        }

        public byte[] BuildTestEnd()
        {
            // Opcode 0x201F, LE Test End, which takes no parameters, hence length 0.
            byte[] sendHci = new byte[] { 0x01,0x1F,0x20,0x00 };
            return sendHci;
        }

        public byte[] BuildTrans(byte freq, byte len = 0, byte payload = 0)
        {
            // freq is passed through unchanged as the channel byte; Direct Test Mode channels run
            // 0 to 39, 2402 + 2×N MHz. Then the payload length and the payload pattern.
            byte[] sendHci = new byte[] { 0x01, 0x1e, 0x20, 0x03, freq, len, payload };
            return sendHci;
        }

        public void HandleTrans(byte[] freq)
        {

        }

        public byte[] BuildEnhancedTrans(byte freq, byte len = 0, byte payload = 0, byte phy = 1)
        {
            // Opcode 0x2034, LE Enhanced Transmitter Test: the same three parameters as BuildTrans
            // plus phy, whose default of 1 selects the LE 1M PHY.
            byte[] sendHci = new byte[] { 0x01, 0x34, 0x20, 0x04, freq, len, payload, phy };
            return sendHci;
        }

        public void HandleEnhancedTrans(byte[] freq)
        {
            
        }

        public byte[] BuildRev(byte freq)
        {
            // Opcode 0x201D, LE Receiver Test, with the channel as its only parameter.
            byte[] sendHci = new byte[] { 0x01, 0x1d, 0x20, 0x01, freq};
            return sendHci;
        }

        public void HandleRev(byte[] freq)
        {
           
        }

        public byte[] BuildEnhancedRev( byte freq,byte phy,byte mod_idx)
        {
            // Opcode 0x2033, LE Enhanced Receiver Test: channel, PHY and modulation index.
            byte[] sendHci = new byte[] { 0x01, 0x33, 0x20,0x03, freq, phy, mod_idx  };
            return sendHci;
        }

        public void HandleEnhancedRev(byte[] freq)
        {
         
        }

        public void HandleTestEnd(byte[] data)
        {

        }

        public void HandleStatusEvent()
        {

        }

        public void HandleReportEvent()
        {
            
        }
        public void SendHciCmd(byte header, ushort opcode, byte[] para)
        {

        }
    }

}
