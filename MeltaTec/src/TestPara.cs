/*
 * Counters for a repeated test run (total, failed, succeeded and target), all starting at zero.
 */
using System;

namespace MeltaTec
{
    public class TestPara
    {
        //总体测试次数
        public UInt32 TotalTestCnt;
        public UInt32 FailCnt;
        public UInt32 SuccCnt;
        public UInt32 TargetCnt;

        public TestPara()
        {
            TotalTestCnt = 0;
            FailCnt = 0;
            SuccCnt = 0;
            TargetCnt = 0;
        }
    } 
}
