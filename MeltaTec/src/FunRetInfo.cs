namespace MeltaTec
{
    /// <summary>
    /// What a driver call reports beside its bool result: the frames sent and received
    /// (strRet) and, when it fails, why (strErrInfo).
    /// </summary>
    public class FunRetInfo
    {
        public string strErrInfo = "";
        public string strRet = "";
    }

    /// <summary>
    /// Parameters of the RSSI production test; the frame carries none of them yet.
    /// </summary>
    public class RssiInfo
    {
    }
}
