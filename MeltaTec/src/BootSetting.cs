/*
 * Builds a 32-byte boot settings block. XIPsetting holds a flash range and writes its fields least
 * significant byte first into bytes 0–18. GpioSetting then writes its type, index and value as
 * 16-bit little-endian words over bytes 0–5 of the same array. As a result, the GPIO words replace
 * the start address and the low half of the end address, and only the end address's upper two
 * bytes survive. BootSetting.ToArr and ToString(int) both run that pair. ToArr keeps a start
 * address set earlier by SetXipSetInfo, while ToString(int) replaces it with a fixed start.
 */
using System;

namespace MeltaTec
{
    public class XIPsetting
    {
        public UInt32 flash_start_addr;
        public UInt32 flash_end_addr;
        public byte flash_start_offset_addr;
        public byte flash_end_offset_addr;
        public byte flash_start_select;
        public byte flash_end_select;
        public UInt32 reserved_addr;
        public byte timeout_count;
        public byte flash_attr;
        public byte userid;
        /// <summary>
        /// The end is start plus size, so a start of 0x1000 with size 0x2000 gives 0x3000; no other
        /// field is touched.
        /// </summary>
        public void setUserXIP(UInt32 flash_start_addr, UInt32 xip_size_from_zero)
        {
            this.flash_start_addr = flash_start_addr;
            this.flash_end_addr = flash_start_addr + xip_size_from_zero;
        }
        public byte[] setByteArray(Int32 sec_size, bool is_jlink)
        {
            // The J-Link path replaces any earlier start address with 0x110 before the end is
            // computed.
            if (is_jlink)
                flash_start_addr = 0x00000110;
            // The sum is computed as a 64-bit value and cut to 32 bits, e.g. 0x110 + 0x80000 =
            // 0x80110.
            flash_end_addr = (uint)(flash_start_addr + sec_size);
            flash_start_offset_addr=0;
            flash_end_offset_addr = 0;
            flash_start_select = 0;
            flash_end_select = 0;
            reserved_addr = 0xffffffff;
            timeout_count = 0;
            flash_attr = 0;
            userid = 0;
            // Bytes 19–25 are never written and stay zero from allocation, as do 26–31, so
            // everything after byte 18 reads zero.
            byte[] arr = new byte[32];
            // Each 32-bit field goes out least significant byte first.
            arr[0] = (byte)flash_start_addr;
            arr[1] = (byte)(flash_start_addr >> 8);
            arr[2] = (byte)(flash_start_addr >> 16);
            arr[3] = (byte)(flash_start_addr >> 24);
            arr[4] = (byte)(flash_end_addr);
            arr[5] = (byte)(flash_end_addr >> 8);
            arr[6] = (byte)(flash_end_addr >> 16);
            arr[7] = (byte)(flash_end_addr >> 24);
            arr[8] = flash_start_offset_addr;
            arr[9] = flash_end_offset_addr;
            arr[10] = flash_start_select;
            arr[11] = flash_end_select;
            arr[12] = (byte)reserved_addr;
            arr[13] = (byte)(reserved_addr >> 8);
            arr[14] = (byte)(reserved_addr >> 16);
            arr[15] = (byte)(reserved_addr >> 24);
            arr[16] = timeout_count;
            arr[17] = flash_attr;
            arr[18] = userid;
            arr[26] = 0;
            arr[27] = 0;
            arr[28] = 0;
            arr[29] = 0;
            arr[30] = 0;
            arr[31] = 0;
            return arr;
        }
    }
    /// <summary>
    /// One GPIO entry. setXipSetInfo only builds and returns a new XIPsetting and leaves this
    /// object unchanged.
    /// </summary>
    public class GpioSetting
    {
        public uint arc_Type;
        public uint arc_index;
        //1 aou1 pull up
        //2 aou0 pull down
        public uint arc_Value;
        public XIPsetting setXipSetInfo(uint start_addr, uint end_addr)
        {
            XIPsetting info = new XIPsetting();
            info.flash_start_addr = start_addr;
            info.flash_end_addr = end_addr;
            info.flash_start_offset_addr = 0x00;
            info.flash_end_offset_addr = 0x00;
            info.flash_start_select = 0x00;
            info.flash_end_select = 0x00;
            info.reserved_addr = 0xffffffff;
            info.timeout_count = 0x00;
            info.flash_attr = 0x00;
            info.userid = 0x00;
            return info;
        }
        /// <summary>
        /// Writes the low 16 bits of each field of gpioSet, not of this instance, little-endian
        /// into arr[0..5] in place and returns the same array. Values above 0xFFFF lose their upper
        /// bits.
        /// </summary>
        public byte[] setGpioArray(byte[] arr, GpioSetting gpioSet)
        {
            arr[0] = (byte) gpioSet.arc_Type;
            arr[1] = (byte)(gpioSet.arc_Type >> 8);
            arr[2] = (byte)gpioSet.arc_index;
            arr[3] = (byte)(gpioSet.arc_index >> 8);
            arr[4] = (byte)gpioSet.arc_Value;
            arr[5] = (byte)(gpioSet.arc_Value >> 8);
            return arr;
        }
        /// <summary>
        /// A pull-up selects type 1 with index 11, otherwise type 2 with index 32. The value is
        /// stored as given.
        /// </summary>
        public void SetSettingDefault(uint value, bool isPullup)
        {
            this.arc_Value = value;
            if (isPullup)
            {
                this.arc_Type = 1;
                this.arc_index = 11;
            }
            else
            {
                this.arc_Type = 2;
                this.arc_index = 32;
            }
        }
    }
    public partial class BootSetting
    {
        public XIPsetting xipSet;
        public GpioSetting gpioSet;
        /// <summary>
        /// Replaces xipSet with a new one holding the given range; ToArr later keeps the start but
        /// recomputes the end from a fixed size.
        /// </summary>
        public void SetXipSetInfo(uint start_addr, uint end_addr)
        {
            this.xipSet = new XIPsetting();
            xipSet.flash_start_addr = start_addr;
            xipSet.flash_end_addr = end_addr;
            xipSet.flash_start_offset_addr = 0x00;
            xipSet.flash_end_offset_addr = 0x00;
            xipSet.flash_start_select = 0x00;
            xipSet.flash_end_select = 0x00;
            xipSet.reserved_addr = 0xffffffff;
            xipSet.timeout_count = 0x00;
            xipSet.flash_attr = 0x00;
            xipSet.userid = 0x00;
        }
        /// <summary>
        /// Returns the block as bytes (the text form is ToString). It uses a 512 KiB XIP range from
        /// the current start address, with the reset pulled up.
        /// </summary>
        public byte[] ToArr()
        {
            // Keeps the start address that SetXipSetInfo set, if any.
            if (xipSet == null)
            {
                // A new XIPsetting starts at address 0, so the range becomes 0 to 0x80000.
                xipSet = new XIPsetting();
            }
            byte[] arrRet = xipSet.setByteArray(512 * 1024, false);
            GpioSetting gpioSet = new GpioSetting();
            //配置reset，默认玩定义拉高；
            gpioSet.SetSettingDefault(0, true);
            // Type 1, index 11 and value 0 overwrite the first six bytes, including the low
            // start-address bytes.
            gpioSet.setGpioArray(arrRet, gpioSet);
            return arrRet;
        }
        /// <summary>
        /// Despite the name, this returns bytes: a range of sec bytes from the fixed J-Link start
        /// with the same reset entry over the first six bytes. It also replaces xipSet.
        /// </summary>
        public byte[] ToString(int sec)
        {
            //配置xip 为jlink调试；
            xipSet = new XIPsetting();
            byte[] arrRet = xipSet.setByteArray(sec, true);
            GpioSetting gpioSet = new GpioSetting();
            //配置reset，默认玩定义拉高；
            gpioSet.SetSettingDefault(0, true);
            gpioSet.setGpioArray(arrRet, gpioSet);
            return arrRet;
        }
    }
}
