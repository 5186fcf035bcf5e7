/*
 * Inspects and patches firmware images held as byte arrays, and runs a cancellable timing loop for
 * an update. The static methods find a 48-byte trailer block by its two marker bytes, either at
 * the very end of the image or directly before an 856-byte block, and write a new load address
 * into it. An instance gets its image from a path through FilePro.BinFileRead or takes an array
 * directly. FirmWareUpdate starts a thread that schedules a background task, and CancelUpdate
 * stops the stopwatch, cancels the shared token and aborts the thread.
 */
using System;
using MeltaTec;


using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Resources;

using System.Threading.Tasks;

using System.Threading;

namespace DTM
{
    public class FirmWarePro
    {
        private const int FirmSignSize = 48;
        private const int EncFirmSignSize = 856;

        public string strFirmWarePath;
        public byte[] arrFirmWareData;
        public Boolean bFlashBin;
        public int SendIdx;
        //timer
        private CancellationToken token;
        private CancellationTokenSource tokenSource;
        private Thread UpdateThread;
        private int _interval;
        public int Interval
        {
            set { _interval = value; }
            get { return _interval; }
        }
        private readonly object _objLock = new object();
        private Stopwatch stw = new Stopwatch();

        public FirmWarePro(String str_firmware_path, Boolean b_flash_bin)
        {
            strFirmWarePath = str_firmware_path;
            bFlashBin = b_flash_bin;
            arrFirmWareData = FilePro.BinFileRead(str_firmware_path);
            SendIdx = 0;
            // Only this constructor sets the interval. The array constructor leaves it at 0, so
            // that loop restarts the stopwatch on every pass.
            _interval = 100;
            tokenSource = new CancellationTokenSource();
            token = tokenSource.Token;
        }
        public FirmWarePro(Byte[] arr_firmware, Boolean b_flash_bin)
        {
            arrFirmWareData = arr_firmware;
            bFlashBin = b_flash_bin;
            SendIdx = 0;
            tokenSource = new CancellationTokenSource();
            token = tokenSource.Token;
        }

        public void FirmWareUpdate()
        {
            // The thread only schedules the task and then ends. The loop itself runs on the task
            // and watches the token created in the constructor.
            UpdateThread = new Thread(() => { StartTask(); });
            UpdateThread.Start();
            stw.Start();
        }
        public void StartTask()
        {
            lock (_objLock)
            {
                Task.Factory.StartNew(() =>
                {
                    while (true)
                    {                       
                        // A cancellation from CancelUpdate ends the loop here. Passing the token
                        // to StartNew also keeps the task from starting if it was cancelled first.
                        if (token.IsCancellationRequested)
                        {
                            return;
                        }

                        if (stw.ElapsedMilliseconds >= _interval)
                        {
                            stw.Restart();
                            
                        }
                    }
                }, token);
            }
        }

        public void CancelUpdate()
        {
            stw.Stop();
            tokenSource.Cancel();
            // The null-conditional call lets CancelUpdate run before FirmWareUpdate has ever
            // created the thread.
            UpdateThread?.Abort();
        }



        public uint get_firmware_checksum()
        {
            return 0;
        }
        /// <summary>
        /// Returns 1 when the marker starts the last 48 bytes and 2 when it sits 904 bytes from the
        /// end; otherwise it returns 0, and the end position is tried first. Example: for a
        /// 1000-byte image, bytes 952-953 are read little-endian, and if they don't match, bytes
        /// 96-97 are read. A 100-byte image fails the first test and, being shorter than 904 bytes,
        /// returns 0.
        /// </summary>
        public static Byte firmware_check(Byte[] firmware_arr)
        {
            if (firmware_arr.Length < FirmSignSize)
            {
                return 0;
            }

            int index = firmware_arr.Length - FirmSignSize;
            if ((UInt16)((firmware_arr[index] & 0xFF) | (firmware_arr[index + 1] << 8)) == 0x4744) //'DG'
            {
                return 1;
            }

            if (firmware_arr.Length < FirmSignSize + EncFirmSignSize)
            {
                return 0;
            }
            index = firmware_arr.Length - (FirmSignSize + EncFirmSignSize);
            if ((UInt16)((firmware_arr[index] & 0xFF) | (firmware_arr[index + 1] << 8)) == 0x4744) //'DG'
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Dispatches on firmware_check's result. Null means no marker was found; otherwise the
        /// chosen helper edits the caller's array in place.
        /// </summary>
        public static byte[] change_firmware_loadaddr(byte[] firmware_arr, int firmware_loadaddr)
        {
            byte type = firmware_check(firmware_arr);
            if (type == 0)
            {
                return null;
            }
            else if (type == 1)
            {
                return change_firmware_loadaddr_unenc(firmware_arr, firmware_loadaddr);
            }
            else
            {
                return change_firmware_loadaddr_enc(firmware_arr, firmware_loadaddr);
            }
        }
        public static byte[] change_firmware_loadaddr_enc(byte[] firmware_arr, int firmware_loadaddr)
        {
            // This is the same array reference, not a copy, so the caller's image is modified and
            // returned.
            byte[] firmware_arr_changed = firmware_arr;
            if (firmware_arr.Length < FirmSignSize + EncFirmSignSize)
            {
                return null;
            }

            // The address goes 12 bytes into the trailer that precedes the 856-byte block, least
            // significant byte first. Example: a 2000-byte image and address 0x08004000 give bytes
            // 00 40 00 08 at offsets 1108-1111.
            int index = firmware_arr.Length - (FirmSignSize + EncFirmSignSize) + 12; //FirmSign.load_addr,offset 12

            firmware_arr_changed[index++] = (byte)(firmware_loadaddr & 0xFF);
            firmware_arr_changed[index++] = (byte)((firmware_loadaddr >> 8) & 0xFF);
            firmware_arr_changed[index++] = (byte)((firmware_loadaddr >> 16) & 0xFF);
            firmware_arr_changed[index++] = (byte)((firmware_loadaddr >> 24) & 0xFF);
            return firmware_arr_changed;
        }
        public static byte[] change_firmware_loadaddr_unenc(byte[] firmware_arr, int firmware_loadaddr)
        {
            byte[] firmware_arr_changed = firmware_arr;
            if (firmware_arr.Length < FirmSignSize)
            {
                return null;
            }

            // For a 1000-byte image the four address bytes land at offsets 964-967, least
            // significant first, again in the caller's array.
            int index = firmware_arr.Length - FirmSignSize + 12; //FirmSign.load_addr,offset 12

            firmware_arr_changed[index++] = (byte)(firmware_loadaddr & 0xFF);
            firmware_arr_changed[index++] = (byte)((firmware_loadaddr >> 8) & 0xFF);
            firmware_arr_changed[index++] = (byte)((firmware_loadaddr >> 16) & 0xFF);
            firmware_arr_changed[index++] = (byte)((firmware_loadaddr >> 24) & 0xFF);
            return firmware_arr_changed;
        }
    } //	end of unit
}
