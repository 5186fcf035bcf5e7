/*
 * Holds UART log display settings and a lock-guarded buffer of display entries. Producers push
 * entries and a consumer drains them in batches, both through UpdateLogInfo. The event notifiers,
 * colour list and rich text box are public so outside code can set and use them.
 */
using EventAggregator;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Drawing;

namespace DTM
{
    public class UartLogDisplayPro
    {
        public UartEventNotifier SendEvent = new UartEventNotifier();
        public UiEventNotifier UiEvent = new UiEventNotifier();
        public List<cDisplayInfo> GLogInfo;
        


        CancellationTokenSource tokenSource;
        CancellationToken token;
        private readonly object _objLock = new object();
        
        public List<Color> listDisColor;
        public RichTextBox userRichBox;
        public int idx_pro;
        public bool bUserLogHex;

        private int _interval;

        public int Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }
        private bool _glog;

        public bool GLog
        {
            get { return _glog; }
            set { _glog = value; }
        }
        private Thread loop_send_thread;
        Stopwatch stw = new Stopwatch();

        public UartLogDisplayPro()
        {
            GLogInfo = new List<cDisplayInfo>();
            // 64 is only the initial capacity; the list starts empty.
            listDisColor = new List<Color>(64);
            bUserLogHex = true;
        }

        /// <summary>
        /// Serves both producer and consumer under one lock. With update true it appends info and
        /// returns null. With update false it copies the buffered entries into a new list, empties
        /// the buffer and returns the copy, or returns null if the buffer is empty. Example: after
        /// three true calls, a false call returns those three in order, and the next false call
        /// returns null.
        /// </summary>
        public List<cDisplayInfo> UpdateLogInfo( bool update, cDisplayInfo info)
        {
          List<cDisplayInfo> tmp = new List<cDisplayInfo>();

            lock (_objLock)
            {
                if(update == true)
                {
                    GLogInfo.Add(info);
                    return null;
                }
                else
                {
                    if(GLogInfo.Count == 0)
                    {
                        return null;
                    }
                    tmp = new List<cDisplayInfo>(GLogInfo);
                    GLogInfo.Clear();
                }
            }
          return tmp;
        }
      
    }
}
