/*
 * Unpacks a 32-bit boot configuration word into five bit fields and prints each one in binary with
 * its bit range. Only bits 0–9 are read, and higher bits are dropped.
 */
using System;

namespace MeltaTec
{
    public class BootConfig
    {

        public Byte xqspi_speed;
        public Byte code_copy_mode;
        public Byte system_clk;
        public Byte check_image;
        public Byte boot_delay;

        public BootConfig()
        {
            xqspi_speed = 0;
            code_copy_mode = 0;
            system_clk = 0;
            check_image = 0;
            boot_delay = 0;
        }

        /// <summary>
        /// Masks 15, 1, 7, 1 and 1 match the field widths. 0x1A3 decodes to xqspi_speed 3,
        /// code_copy_mode 0, system_clk 5, check_image 1 and boot_delay 0.
        /// </summary>
        public BootConfig(UInt32 bootcfg)
        {
            xqspi_speed = (Byte)(bootcfg & 15);
            code_copy_mode = (Byte)((bootcfg >> 4) & 1);
            system_clk = (Byte)((bootcfg >> 5) & 7);
            check_image = (Byte)((bootcfg >> 8) & 1);
            boot_delay = (Byte)((bootcfg >> 9) & 1);
        }


        /// <summary>
        /// Each field prints in binary, zero-padded to its width, so xqspi_speed 3 prints as 0011.
        /// The text ends with the End banner and a blank line.
        /// </summary>
        public override string ToString()
        {
            string strGet = "";
            string strSum = "";

            strSum = "                           xqspi_speed    :(bit: 0..3 )  :" + Convert.ToString(xqspi_speed, 2).PadLeft(4, '0');
            strGet = strGet + strSum + "\r\n";
            strSum = "                           code_copy_mode :(bit: 4    )  :" + Convert.ToString(code_copy_mode, 2).PadLeft(1, '0');
            strGet = strGet + strSum + "\r\n";
            // Values 4, 6 and 7 have no clock name.
            switch (system_clk)
            {
                case 0: strSum = "                           system_clk     :(bit: 5..7 )  :" + Convert.ToString(system_clk, 2).PadLeft(3, '0') + " 64M"; break;
                case 1: strSum = "                           system_clk     :(bit: 5..7 )  :" + Convert.ToString(system_clk, 2).PadLeft(3, '0') + " 48M"; break;
                case 2: strSum = "                           system_clk     :(bit: 5..7 )  :" + Convert.ToString(system_clk, 2).PadLeft(3, '0') + " 16M-XO"; break;
                case 3: strSum = "                           system_clk     :(bit: 5..7 )  :" + Convert.ToString(system_clk, 2).PadLeft(3, '0') + " 24M"; break;
                // system_clk 5 prints as 101 followed by its clock name.
                case 5: strSum = "                           system_clk  :   (bit: 5..7 )  :" + Convert.ToString(system_clk, 2).PadLeft(3, '0') + " 32M-CPLL"; break;
                default: strSum = "                           system_clk     :(bit: 5..7 )  :" + Convert.ToString(system_clk, 2).PadLeft(3, '0'); break;
            }
            strGet = strGet + strSum + "\r\n";
            strSum = "                           check_image    :(bit: 8    )  :" + Convert.ToString(check_image, 2).PadLeft(1, '0');
            strGet = strGet + strSum + "\r\n";
            strSum = "                           boot_delay     :(bit: 9    )  :" + Convert.ToString(boot_delay, 2).PadLeft(1, '0');
            strGet = strGet + strSum + "\r\n";
            strGet += "/**********************      End      ************************/\r\n\r\n";
            return strGet;
        }

    }
}
