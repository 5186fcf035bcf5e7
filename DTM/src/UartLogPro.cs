/*
 * Declares only the delegate used to append coloured text to the log.
 */
using System.Drawing;

namespace DTM
{
    public class UartLogPro
    {
        public delegate void LogAppendDelegate(Color color, string text);
    }

}
