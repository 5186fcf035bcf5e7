// Stand-in for the BLE chip behind a serial port (see SerialPort.cs). It keeps its own state --
// flash, registers, a 512-byte eFuse block and its Direct Test Mode state -- and answers from it:
// bootloader frames ('D' 'G', id, length, payload, sum) and HCI commands (01, opcode, length,
// parameters). It is not the chip's firmware; it does what the program's calls need to run.
using System.Collections.Generic;

namespace System.IO.Ports
{
    public class ChipStandIn
    {
        private static readonly Dictionary<string, ChipStandIn> chips = new Dictionary<string, ChipStandIn>();

        /// <summary>
        /// The chip behind a port name; one per name.
        /// </summary>
        public static ChipStandIn Get(string portName)
        {
            lock (chips)
            {
                ChipStandIn chip;
                if (!chips.TryGetValue(portName, out chip))
                {
                    chip = new ChipStandIn();
                    chips[portName] = chip;
                }
                return chip;
            }
        }

        /// <summary>
        /// Milliseconds between a write and the reply; 0 leaves every request unanswered, as a
        /// chip that is off.
        /// </summary>
        public int ReplyDelayMs = 5;

        public readonly Dictionary<uint, byte> Flash = new Dictionary<uint, byte>();
        public readonly Dictionary<uint, uint> Registers = new Dictionary<uint, uint> { { 0x00045004, 0x00000B88 } };
        public readonly byte[] Efuse = new byte[512];
        /// <summary>
        /// Each request the chip took, in order: a bootloader frame or an HCI command, whole.
        /// </summary>
        public readonly List<byte[]> Requests = new List<byte[]>();

        /// <summary>
        /// Production test state: the RSSI it reports and how often it was told to reset the DUT.
        /// </summary>
        public sbyte Rssi = -60;
        public int DutResets;

        private readonly List<byte> input = new List<byte>();
        private uint programSum;

        public byte[] ReadFlash(uint addr, int len)
        {
            byte[] data = new byte[len];
            lock (Flash)
            {
                for (int i = 0; i < len; i++)
                {
                    byte b;
                    data[i] = Flash.TryGetValue(addr + (uint)i, out b) ? b : (byte)0xFF;
                }
            }
            return data;
        }

        /// <summary>
        /// When the port opens, the chip prints its log: the bytes of the file named by the
        /// environment variable DTM_CHIP_OUTPUT, if there is one.
        /// </summary>
        public void Opened(SerialPort port)
        {
            lock (input)
            {
                input.Clear();
            }
            string path = Environment.GetEnvironmentVariable("DTM_CHIP_OUTPUT");
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                port.Deliver(File.ReadAllBytes(path), 100);
            }
        }

        /// <summary>
        /// Takes bytes the host wrote and answers each whole request in them.
        /// </summary>
        public void Receive(SerialPort port, byte[] data)
        {
            lock (input)
            {
                input.AddRange(data);
                while (input.Count > 0)
                {
                    int used = input[0] == 'D' ? TakeFrame(port) : input[0] == 0x01 ? TakeHci(port) : 1;
                    if (used == 0)
                    {
                        break;
                    }
                    input.RemoveRange(0, used);
                }
            }
        }

        private void Reply(SerialPort port, byte[] data)
        {
            if (ReplyDelayMs > 0 && data != null)
            {
                port.Deliver(data, ReplyDelayMs);
            }
        }

        private void Record(int count)
        {
            lock (Requests)
            {
                Requests.Add(input.GetRange(0, count).ToArray());
            }
        }

        #region bootloader
        /// <summary>
        /// Bytes used by the frame at the start of the input (0 while it is incomplete).
        /// </summary>
        private int TakeFrame(SerialPort port)
        {
            if (input.Count < 8)
            {
                return 0;
            }
            if (input[1] != 'G')
            {
                return 1;
            }
            int id = input[2] | input[3] << 8;
            int len = input[4] | input[5] << 8;
            if (input.Count < len + 8)
            {
                return 0;
            }
            int sum = 0;
            for (int i = 2; i < len + 6; i++)
            {
                sum += input[i];
            }
            if ((sum & 0xFFFF) != (input[len + 6] | input[len + 7] << 8))
            {
                return 2;
            }
            Record(len + 8);
            byte[] payload = input.GetRange(6, len).ToArray();
            if (id == 0)
            {
                // The probe's answer: status and the probe's text, with a length field one short.
                byte[] res = new byte[len + 1];
                res[0] = 1;
                payload.CopyTo(res, 1);
                Reply(port, Frame(0, res, len));
            }
            else
            {
                byte[] res = Answer(id, payload);
                if (res != null)
                {
                    Reply(port, Frame(id, res, res.Length));
                }
            }
            return len + 8;
        }

        private static byte[] Frame(int id, byte[] payload, int lenField)
        {
            byte[] frame = new byte[payload.Length + 8];
            frame[0] = (byte)'D';
            frame[1] = (byte)'G';
            frame[2] = (byte)id;
            frame[3] = (byte)(id >> 8);
            frame[4] = (byte)lenField;
            frame[5] = (byte)(lenField >> 8);
            payload.CopyTo(frame, 6);
            int sum = 0;
            for (int i = 2; i < frame.Length - 2; i++)
            {
                sum += frame[i];
            }
            frame[frame.Length - 2] = (byte)sum;
            frame[frame.Length - 1] = (byte)(sum >> 8);
            return frame;
        }

        private static uint U32(byte[] p, int i)
        {
            return (uint)(p[i] | p[i + 1] << 8 | p[i + 2] << 16 | p[i + 3] << 24);
        }

        private static int U16(byte[] p, int i)
        {
            return p[i] | p[i + 1] << 8;
        }

        private static byte[] Join(params object[] parts)
        {
            List<byte> all = new List<byte>();
            foreach (object part in parts)
            {
                if (part is byte[])
                {
                    all.AddRange((byte[])part);
                }
                else if (part is uint)
                {
                    all.AddRange(BitConverter.GetBytes((uint)part));
                }
                else if (part is int)
                {
                    all.AddRange(BitConverter.GetBytes((ushort)(int)part));
                }
                else
                {
                    all.Add((byte)part);
                }
            }
            return all.ToArray();
        }

        private void WriteFlash(uint addr, byte[] data, int offset, int len)
        {
            lock (Flash)
            {
                for (int i = 0; i < len; i++)
                {
                    Flash[addr + (uint)i] = data[offset + i];
                }
            }
        }

        /// <summary>
        /// The reply payload to a bootloader command, its first byte the status (1 success).
        /// </summary>
        private byte[] Answer(int id, byte[] p)
        {
            const byte OK = 1;
            switch (id)
            {
                case 0x2E: // recover from a previous session
                    return new byte[] { OK };
                case 0x2C: // register: [1, addr] reads, [0, addr, value] writes
                    {
                        uint addr = U32(p, 1);
                        lock (Registers)
                        {
                            if (p[0] == 1)
                            {
                                uint val;
                                Registers.TryGetValue(addr, out val);
                                return Join(OK, val);
                            }
                            Registers[addr] = U32(p, 5);
                            return new byte[] { OK };
                        }
                    }
                case 0x29: // eFuse: [1, offset, len] reads, [0, offset, len, data] writes
                    {
                        int off = U16(p, 1);
                        int len = U16(p, 3);
                        if (off + len > Efuse.Length)
                        {
                            return new byte[] { 0, p[0] };
                        }
                        if (p[0] == 1)
                        {
                            byte[] data = new byte[len];
                            Array.Copy(Efuse, off, data, 0, len);
                            return Join(OK, p[0], off, len, data);
                        }
                        Array.Copy(p, 5, Efuse, off, len);
                        return Join(OK, p[0], off, len);
                    }
                case 0x23: // program start: the image's info block
                    programSum = 0;
                    return new byte[] { OK };
                case 0x24: // program flash: [type, addr, len, data]
                    {
                        int len = U16(p, 5);
                        WriteFlash(U32(p, 1), p, 7, len);
                        for (int i = 0; i < len; i++)
                        {
                            programSum += p[7 + i];
                        }
                        return new byte[] { OK };
                    }
                case 0x25: // program end: [reset type, sum of the image]
                    return new byte[] { U32(p, 1) == programSum ? OK : (byte)0 };
                case 0x201: // RSSI test: status twice, then the RSSI
                    return new byte[] { OK, OK, (byte)Rssi };
                case 0x202: // crystal calibration
                    return new byte[] { OK, OK };
                case 0x203: // reset the DUT
                    DutResets++;
                    return new byte[] { OK };
                default:
                    return null;
            }
        }
        #endregion

        #region hci
        /// <summary>
        /// Direct Test Mode state: what the chip was last told.
        /// </summary>
        public bool Transmitting;
        public bool Receiving;
        public int Channel = -1;
        public byte TxPower;

        /// <summary>
        /// Bytes used by the HCI command at the start of the input (0 while it is incomplete); the
        /// answer is the Command Complete event for its opcode.
        /// </summary>
        private int TakeHci(SerialPort port)
        {
            if (input.Count < 4 || input.Count < input[3] + 4)
            {
                return 0;
            }
            int used = input[3] + 4;
            Record(used);
            int opcode = input[1] | input[2] << 8;
            byte[] p = input.GetRange(4, input[3]).ToArray();
            byte status = 0;
            byte[] extra = new byte[0];
            switch (opcode)
            {
                case 0x201E: // transmitter test: channel first
                case 0x2034:
                case 0x207B:
                    Transmitting = true;
                    Channel = p[0];
                    break;
                case 0x201D: // receiver test
                case 0x2033:
                case 0x204F:
                    Receiving = true;
                    Channel = p[0];
                    break;
                case 0x201F: // test end, with the count of packets received
                    Transmitting = false;
                    Receiving = false;
                    extra = new byte[2];
                    break;
                case 0xFC31: // vendor command; sub-command 2 sets the TX power
                    if (p[2] == 0x02)
                    {
                        TxPower = p[4];
                    }
                    break;
                default:
                    status = 0x01; // unknown command
                    break;
            }
            Reply(port, Join((byte)0x04, (byte)0x0E, (byte)(4 + extra.Length), (byte)0x05, (byte)opcode, (byte)(opcode >> 8), status, extra));
            return used;
        }
        #endregion
    }
}
