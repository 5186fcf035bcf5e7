/*
 * Sends one HCI command to the chip over the shared serial port and waits for that command's
 * Command Complete event. Each public method builds a frame with cDtmPro and passes it to
 * SendHciCmd. SendHciCmd holds a lock and sets bDtmMode on Global.serialproc, so the port's parse
 * thread leaves received bytes queued. It then drains stale bytes, writes the command and polls
 * the queue until a whole event arrives or TimeoutMs runs out. FunRetInfo returns the sent and
 * received bytes in strRet and the failure reason in strErrInfo.
 */
using System.Diagnostics;
using System.Threading;
using MeltaTec;

namespace DTM
{
    /// <summary>
    /// Runs the chip's Direct Test Mode (Global.dtm_seria): each call sends one HCI command from
    /// cDtmPro on the chip's port and waits for the Command Complete event of its opcode
    /// (04 0E len n opcode status, Const.DTM_HCI_EVENT, DTM_HCI_EVENT_CODE).
    /// </summary>
    public class DtmSeria
    {
        /// <summary>
        /// How long SendHciCmd keeps polling after the write, in milliseconds; it is read on every
        /// pass of the loop.
        /// </summary>
        public int TimeoutMs = 500;
        private readonly cDtmPro dtmPro = new cDtmPro();
        /// <summary>
        /// Serialises SendHciCmd across threads, so one call cannot drain or read the reply meant
        /// for another.
        /// </summary>
        private readonly object _sendLock = new object();

        public bool TestEnd()
        {
            FunRetInfo retInfo = new FunRetInfo();
            // The result text is dropped; only success or failure reaches the caller.
            return TestEnd(ref retInfo);
        }

        public bool TestEnd(ref FunRetInfo retInfo)
        {
            return SendHciCmd(dtmPro.BuildTestEnd(), ref retInfo);
        }

        public bool TransmitV2(cTransPara para, ref FunRetInfo retInfo)
        {
            return SendHciCmd(dtmPro.BuildEnhancedTrans(para), ref retInfo);
        }

        public bool TransmitV4(cTransPara para, cAntennaPara antenna_para, ref FunRetInfo retInfo)
        {
            return SendHciCmd(dtmPro.BuildTransBali(para, antenna_para), ref retInfo);
        }

        public bool SetTxPower(byte tx_power, ref FunRetInfo retInfo)
        {
            return SendHciCmd(dtmPro.BuildTxPower(tx_power), ref retInfo);
        }

        /// <summary>
        /// True when the event for cmd's opcode comes back with status 0; strErrInfo tells why not.
        /// </summary>
        private bool SendHciCmd(byte[] cmd, ref FunRetInfo retInfo)
        {
            lock (_sendLock)
            {
                SeriaUpdate port = Global.serialproc;
                // Preset so that the early return below reports a closed port; each later stage
                // overwrites it.
                retInfo.strErrInfo = "Port is closed ! \r\n";
                if (!port.CheckPortIsOpen())
                {
                    return false;
                }
                // While this is set, SeriaDataProc reads nothing, so the event stays in the queue
                // for this method; the finally block clears it on every exit.
                port.bDtmMode = true;
                try
                {
                    byte[] evt = new byte[64];
                    // Empties bytes left from earlier traffic, so the first bytes read after the
                    // write belong to this reply.
                    while (port.GetDataFromSerial(evt, 0) > 0)
                    {
                    }
                    port.SendPureData(cmd, 0, cmd.Length);
                    retInfo.strRet = "Send :  " + StringPro.GetArrayLog(cmd);
                    retInfo.strErrInfo = "No response ! \r\n";
                    int len = 0;
                    Stopwatch stw = Stopwatch.StartNew();
                    while (stw.ElapsedMilliseconds < TimeoutMs)
                    {
                        // Appends at len, so each poll adds to what earlier polls collected.
                        len += port.GetDataFromSerial(evt, len);
                        // evt[2] is the parameter length, and the whole event is that plus the 3
                        // header bytes; for example 04 0E 04 01 opL opH 00 has evt[2] = 4 and is
                        // complete at 7 bytes.
                        if (len >= Const.DTM_REVPKG_MINLEN && len >= evt[2] + 3)
                        {
                            byte[] arrEvt = new byte[evt[2] + 3];
                            System.Array.Copy(evt, arrEvt, arrEvt.Length);
                            retInfo.strRet += "Recv :  " + StringPro.GetArrayLog(arrEvt);
                            // Bytes 4 and 5 must match the opcode at cmd[1] and cmd[2] (cmd[0] is
                            // the HCI packet indicator), and byte 6, the status, must be 0.
                            if (evt[0] != Const.DTM_HCI_EVENT || evt[1] != Const.DTM_HCI_EVENT_CODE || evt[4] != cmd[1] || evt[5] != cmd[2] || evt[6] != 0)
                            {
                                retInfo.strErrInfo = "Response error ! \r\n";
                                return false;
                            }
                            retInfo.strErrInfo = "";
                            return true;
                        }
                        // Yields between polls instead of spinning while the bytes arrive.
                        Thread.Sleep(1);
                    }
                    // The timeout keeps the "No response" text set before the loop.
                    return false;
                }
                finally
                {
                    port.bDtmMode = false;
                }
            }
        }
    }
}
