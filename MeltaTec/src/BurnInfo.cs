/*
 * Holds three burn settings; the empty constructor leaves every field zero.
 */
using System;

namespace MeltaTec
{
    //烧录参数
    public class BurnInfo
    {
        public UInt32 RepeatCount;
        public UInt32 LimitCount;
        public byte EncDutData;

        public BurnInfo()
        {

        }
    }
}
