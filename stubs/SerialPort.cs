// Stand-in for System.dll's System.IO.Ports.SerialPort, compiled into the program and the library
// when the build is not on Windows: under Mono on Linux a serial port cannot reach a device that is
// not there, and DataReceived is never raised. Each port name leads to a ChipStandIn (Chip.cs), a
// stand-in for the BLE chip, which answers what is written and raises DataReceived for its replies
// on the port's own thread. Only the members the project calls are here.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace System.IO.Ports
{
    public class SerialPort
    {
        public string PortName { get; set; } = "COM1";
        public int BaudRate { get; set; } = 9600;
        public int DataBits { get; set; } = 8;
        public Parity Parity { get; set; } = Parity.None;
        public StopBits StopBits { get; set; } = StopBits.One;
        public int ReadTimeout { get; set; } = -1;
        public int ReadBufferSize { get; set; } = 4096;
        public int WriteBufferSize { get; set; } = 2048;
        public bool RtsEnable { get; set; }
        public bool IsOpen { get; private set; }
        /// <summary>
        /// The chip behind the port while it is open.
        /// </summary>
        public ChipStandIn Chip { get; private set; }

        public event SerialDataReceivedEventHandler DataReceived;

        private readonly Queue<byte> rx = new Queue<byte>();
        private readonly BlockingCollection<KeyValuePair<byte[], int>> pending = new BlockingCollection<KeyValuePair<byte[], int>>();
        private Thread deliverer;

        /// <summary>
        /// The ports that have a chip behind them: COM5 by default, or the names in the
        /// environment variable DTM_CHIP_PORTS (comma-separated).
        /// </summary>
        public static string[] GetPortNames()
        {
            string names = Environment.GetEnvironmentVariable("DTM_CHIP_PORTS");
            return string.IsNullOrEmpty(names) ? new[] { "COM5" } : names.Split(',');
        }

        public int BytesToRead
        {
            get { lock (rx) { return rx.Count; } }
        }

        public void Open()
        {
            if (IsOpen)
            {
                throw new InvalidOperationException("The port is already open.");
            }
            if (Array.IndexOf(GetPortNames(), PortName) < 0)
            {
                throw new IOException("The port '" + PortName + "' does not exist.");
            }
            lock (rx)
            {
                rx.Clear();
            }
            Chip = ChipStandIn.Get(PortName);
            IsOpen = true;
            Chip.Opened(this);
        }

        public void Close()
        {
            IsOpen = false;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            Chip.Receive(this, data);
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (rx)
            {
                int n = 0;
                while (n < count && rx.Count > 0)
                {
                    buffer[offset + n++] = rx.Dequeue();
                }
                return n;
            }
        }

        /// <summary>
        /// Hands data from the chip to the port a few milliseconds later, in order, and raises
        /// DataReceived on the port's own delivery thread, which no worker-pool wait can hold up.
        /// </summary>
        public void Deliver(byte[] data, int delayMs)
        {
            lock (pending)
            {
                if (deliverer == null)
                {
                    deliverer = new Thread(DeliverLoop) { IsBackground = true };
                    deliverer.Start();
                }
            }
            pending.Add(new KeyValuePair<byte[], int>(data, delayMs));
        }

        private void DeliverLoop()
        {
            foreach (KeyValuePair<byte[], int> item in pending.GetConsumingEnumerable())
            {
                Thread.Sleep(item.Value);
                if (!IsOpen)
                {
                    continue;
                }
                lock (rx)
                {
                    foreach (byte b in item.Key)
                    {
                        rx.Enqueue(b);
                    }
                }
                SerialDataReceivedEventHandler handler = DataReceived;
                if (handler != null)
                {
                    handler(this, null);
                }
            }
        }
    }
}
