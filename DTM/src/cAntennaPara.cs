/*
 * Antenna switching settings: a pattern length, a fixed 16-byte antenna id array and a validity
 * flag that starts false.
 */
using System;

namespace DTM
{
    public class cAntennaPara
    {
        public byte sw_pattern_len;
        public byte[] arr_antenna_id;
        public Boolean b_valid;

        public cAntennaPara()
        {
            sw_pattern_len = 0;
            arr_antenna_id = new byte[16];
            b_valid = false;
        }
    }
}
