/*
 * Sends a fixed frame repeatedly over the shared update link until a time limit runs out, and
 * reports through the global event aggregator. StartIspCheck creates a thread that schedules one
 * looping task. The loop blocks on a manual-reset event, so nothing is sent until ContinueSend
 * opens it, and PauseSend closes it again. Each pass past the 15 ms interval sends the frame and
 * counts it, and once the count passes the limit the loop pauses itself and publishes the end
 * event. CancelSend wakes and ends the loop, which publishes type 0 and disposes the event.
 */
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using EventAggregator;
using System.Resources;

using System.Threading.Tasks;
using System.Threading;


namespace DTM
{
    public class IspCheckAutoPro
    {
        private CancellationTokenSource tokenSource;
        private CancellationToken token;
        private ManualResetEvent resetEvent;
        public bool bFindDev;

        private int time_ms;
        private int send_idx;

        private int _interval;


        private Thread loop_send_thread;
        public UartEventNotifier SendEvent = new UartEventNotifier();
        public UiEventNotifier UiEvent = new UiEventNotifier();
        private readonly object _objLock = new object();
        /// <summary>
        /// Execute sends this frame unchanged on every tick.
        /// </summary>
        private byte[] arrSingle = { 0x44, 0x47, 0x00, 0x00, 0x06, 0x00, 0x47, 0x52, 0x35, 0x35, 0x31, 0x78, 0xB2, 0x01 };

        private Stopwatch stw = new Stopwatch();

        public IspCheckAutoPro(byte t_s)
        {
            tokenSource = new CancellationTokenSource();
            // The event starts closed, so after StartIspCheck the loop waits at WaitOne until
            // ContinueSend is called.
            resetEvent = new ManualResetEvent(false);
            token = tokenSource.Token;
            _interval = 15;
            // t_s is in seconds. A value of 0 selects 10 s, and the byte type caps the limit at
            // 255 s.
            if (t_s == 0)
            {
                time_ms = 10 * 1000;
            }
            else
            {
                time_ms = t_s * 1000;
            }
        }

        /// <summary>
        /// Starts the loop once; later calls leave it to PauseSend and ContinueSend.
        /// </summary>
        public void StartIspCheck()
        {
            if (loop_send_thread != null)
            {
                return;
            }
            loop_send_thread = new Thread(() =>
            {
                StartTask();
            });
            loop_send_thread.Start();
            stw.Start();
        }

        public void PauseSend()
        {
            stw.Stop();
            resetEvent.Reset();
        }

        public void IspCheckEnable()
        {       
            // The same notifier instance is changed and then published, so subscribers receive
            // that shared object each time.
            UiEvent.EventType = 0;
            Global.eventAggregator.Publish(UiEvent);
        }

        public void IspCheckEnd()
        {
            UiEvent.EventType = 2;
            Global.eventAggregator.Publish(UiEvent);
        }

        public void ContinueSend()
        {
            // Restart zeroes the elapsed time, so the first frame after resuming goes out one full
            // interval later.
            stw.Restart();
            resetEvent.Set();
        }

        /// <summary>
        /// Opens the event before cancelling, so a paused loop wakes and sees the cancellation.
        /// </summary>
        public void CancelSend()
        {
            stw.Stop();
            resetEvent.Set();
            tokenSource.Cancel();
            // StartIspCheck must have run first, because loop_send_thread is assigned only there.
            loop_send_thread.Abort();
        }

        public bool Execute()
        {
            Global.dtm_update.SendPureData(arrSingle, 0, arrSingle.Length);
            return true;
        }

        public void StartTask()
        {
            lock (_objLock)
            {
                Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        if (token.IsCancellationRequested)
                        {
                            IspCheckEnable();
                            // Once the event is disposed it can't be paused or resumed, and
                            // StartIspCheck won't start a second loop, so a cancelled instance is
                            // finished.
                            resetEvent.Dispose();
                            break;
                        }

                        // Blocks while paused. The check below catches a cancellation that arrived
                        // during the wait.
                        resetEvent.WaitOne();

                        if (token.IsCancellationRequested)
                        {
                            IspCheckEnable();
                            resetEvent.Dispose();
                            break;
                        }
                        if (stw.ElapsedMilliseconds >= _interval)
                        {
                            stw.Restart();
                            if (!Execute())
                            {
                                send_idx = 0;
                                PauseSend();
                                IspCheckEnable();                        
                            }

                            send_idx++;
                            // With the defaults, 10000 / 15 = 666, so the limit is hit on the
                            // 667th frame, after about 10 s of sending. The count then resets for
                            // the next ContinueSend.
                            if (send_idx > (time_ms / _interval))
                            {
                                send_idx = 0;
                                PauseSend();
                                IspCheckEnd();
                            }
                        }
                        // Yields between checks so the loop doesn't spin a core while it waits for
                        // the next interval.
                        Thread.Sleep(1);
                    }
                }, token);
            }
        }
    }
}
