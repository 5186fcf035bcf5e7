// Stand-in for the BLE chip behind a serial port (see SerialPort.cs). It keeps its own state --
// flash, registers, a 512-byte eFuse block and its Direct Test Mode state -- and answers from it:
// bootloader frames ('D' 'G', id, length, payload, sum) and HCI commands (01, opcode, length,
// parameters). It is not the chip's firmware; it does what the program's calls need to run.
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>
        /// Internal flash starts at FlashBase, in 4 KB pages; blank flash and OTP read 0xFF.
        /// </summary>
        public const uint FlashBase = 0x01000000;
        public uint FlashId = 0x001540C8;
        public uint FlashSize = 0x00100000;
        public readonly Dictionary<uint, byte> Flash = new Dictionary<uint, byte>();
        public readonly Dictionary<uint, byte> Ram = new Dictionary<uint, byte>();
        public readonly Dictionary<uint, byte> Otp = new Dictionary<uint, byte>();
        public readonly Dictionary<int, byte[]> Nvds = new Dictionary<int, byte[]>();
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
        private bool booted;
        private byte[] probeText = new byte[6];

        public byte[] ReadFlash(uint addr, int len)
        {
            return Read(Flash, addr, len, 0xFF);
        }

        private static byte[] Read(Dictionary<uint, byte> memory, uint addr, int len, byte blank)
        {
            byte[] data = new byte[len];
            lock (memory)
            {
                for (int i = 0; i < len; i++)
                {
                    byte b;
                    data[i] = memory.TryGetValue(addr + (uint)i, out b) ? b : blank;
                }
            }
            return data;
        }

        private static byte[] Read(byte[] data, int offset, int len)
        {
            byte[] part = new byte[len];
            Array.Copy(data, offset, part, 0, len);
            return part;
        }

        private static void Write(Dictionary<uint, byte> memory, uint addr, byte[] data, int offset, int len)
        {
            lock (memory)
            {
                for (int i = 0; i < len; i++)
                {
                    memory[addr + (uint)i] = data[offset + i];
                }
            }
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
            if ((Sum(input, len + 6) & 0xFFFF) != (input[len + 6] | input[len + 7] << 8))
            {
                return 2;
            }
            Record(len + 8);
            byte[] payload = input.GetRange(6, len).ToArray();
            if (id == 0)
            {
                // The probe's answer: status and the probe's text, with a length field one short.
                probeText = payload;
                Reply(port, Frame(0, Join((byte)1, payload), len));
            }
            else
            {
                byte[] res = Answer(id, payload);
                if (res != null)
                {
                    Reply(port, Frame(id, res, res.Length));
                }
                if (booted)
                {
                    booted = false;
                    Reply(port, Frame(0, Join((byte)1, probeText), probeText.Length));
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
            int sum = Sum(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)sum;
            frame[frame.Length - 1] = (byte)(sum >> 8);
            return frame;
        }

        /// <summary>
        /// The frame's checksum: the sum of its bytes from the id up to end.
        /// </summary>
        private static int Sum(IList<byte> frame, int end)
        {
            int sum = 0;
            for (int i = 2; i < end; i++)
            {
                sum += frame[i];
            }
            return sum;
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
            Write(Flash, addr, data, offset, len);
        }

        /// <summary>
        /// The reply payload to a bootloader command, its first byte the status (1 success).
        /// </summary>
        private byte[] Answer(int id, byte[] p)
        {
            const byte OK = 1;
            switch (id)
            {
                case 0x01: // version: status, stack, ROM and SDK versions (17 bytes)
                    return Join(OK, (byte)1, (byte)0, 0x0102, 0x20260101u, (byte)2, (byte)1, 0x0304, 0x00001234u);
                case 0x02: // reset
                case 0x03: // baud rate
                case 0x2A: // external flash pins
                case 0x2F: // jump
                case 0x204: // SRAM test
                    return new byte[] { OK };
                case 0x11: // RAM write: [addr, len, data]
                    Write(Ram, U32(p, 0), p, 6, U16(p, 4));
                    return new byte[] { OK };
                case 0x12: // RAM read: [addr, len]
                    return Join(OK, U32(p, 0), U16(p, 4), Read(Ram, U32(p, 0), U16(p, 4), 0));
                case 0x21: // flash dump: [type, addr, len]
                    return Join(OK, U32(p, 1), U16(p, 5), ReadFlash(U32(p, 1), U16(p, 5)));
                case 0x22: // flash erase: [type, page]; type 0x10/0x11 erases the whole flash
                    lock (Flash)
                    {
                        uint start = FlashBase + (uint)U16(p, 1) * 0x1000;
                        foreach (uint a in new List<uint>(Flash.Keys))
                        {
                            if ((p[0] & 0x10) != 0 || (a >= start && a < start + 0x1000))
                            {
                                Flash.Remove(a);
                            }
                        }
                    }
                    return new byte[] { OK };
                case 0x26: // flash update: [type, addr, len, data]
                    WriteFlash(U32(p, 1), p, 7, U16(p, 5));
                    return new byte[] { OK };
                case 0x27: // system config area in flash: [0, addr, len] reads, [1, addr, len, data] writes
                    if (p[0] == 0)
                    {
                        return Join(OK, p[0], U32(p, 1), U16(p, 5), ReadFlash(U32(p, 1), U16(p, 5)));
                    }
                    WriteFlash(U32(p, 1), p, 7, U16(p, 5));
                    return new byte[] { OK };
                case 0x28: // NVDS: [op, tag, len, data]; 0 write, 1 read, 2 delete, 3 set area
                    {
                        int tag = U16(p, 1);
                        lock (Nvds)
                        {
                            byte[] value;
                            switch (p[0])
                            {
                                case 0:
                                    Nvds[tag] = Read(p, 5, U16(p, 3));
                                    break;
                                case 1:
                                    return Nvds.TryGetValue(tag, out value) ? Join(OK, p[0], tag, value.Length, value) : new byte[] { 3 };
                                case 2:
                                    Nvds.Remove(tag);
                                    break;
                            }
                        }
                        return Join(OK, p[0], tag);
                    }
                case 0x2B: // flash ID: [type]
                    return Join(OK, FlashId, FlashSize);
                case 0x2D: // flash copy: [dest, src, len]
                    {
                        byte[] data = ReadFlash(U32(p, 4), (int)U32(p, 8));
                        WriteFlash(U32(p, 0), data, 0, data.Length);
                        return new byte[] { OK };
                    }
                case 0x31: // OTP: [op, addr, len, data]; 0 write, 1 read, 2 delete
                    {
                        uint addr = U32(p, 1);
                        int len = U16(p, 5);
                        if (p[0] == 1)
                        {
                            return Join(OK, addr, len, Read(Otp, addr, len, 0xFF));
                        }
                        if (p[0] == 0)
                        {
                            Write(Otp, addr, p, 7, len);
                        }
                        else
                        {
                            Write(Otp, addr, Enumerable.Repeat((byte)0xFF, len).ToArray(), 0, len);
                        }
                        return new byte[] { OK };
                    }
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
                            uint before;
                            Registers.TryGetValue(addr, out before);
                            Registers[addr] = U32(p, 5);
                            // Bit 24 of 0xA000C558 lets the core run: the chip starts and
                            // announces itself as it answers a probe.
                            booted = addr == 0xA000C558 && (before & 0x01000000) == 0 && (U32(p, 5) & 0x01000000) != 0;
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
