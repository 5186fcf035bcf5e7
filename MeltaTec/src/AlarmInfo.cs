/*
 * Holds four alarm bytes (a pass and a fail enable flag, each with a duration) and packs them into
 * a 4-byte array that ToString dumps for display.
 */
using System;

namespace MeltaTec
{
    /// <summary>
    /// Alarm setting（存储了判断蜂鸣情况和鸣音时长）
    /// </summary>
    public class AlarmInfo
    {
        public byte alarm_fail_time;
        public byte alarm_fail_enable;
        public byte alarm_pass_time;
        public byte alarm_pass_enable;
        public byte[] arrAlarmData;

        /// <summary>
        /// Offset and Length place this block in the larger configuration image: 963 + 4 = 967,
        /// which is where ChipTypeInfo's block starts.
        /// </summary>
        public static UInt16 Offset = 963;
        public static UInt16 Length = 4;

        public AlarmInfo()
        {
            alarm_fail_time = 0;
            alarm_fail_enable = 0;

            alarm_pass_time = 0;
            alarm_pass_enable = 0;
            arrAlarmData = new byte[4];
            for (int i = 0; i < arrAlarmData.Length; i++)
                arrAlarmData[i] = 0;
        }

        public AlarmInfo(byte passEnable, byte passTime, byte failEnable, byte failTime)
        {
            alarm_fail_time = failTime;
            alarm_fail_enable = failEnable;

            alarm_pass_time = passTime;
            alarm_pass_enable = passEnable;
            arrAlarmData = new byte[4];
            for (int i = 0; i < arrAlarmData.Length; i++)
                arrAlarmData[i] = 0;

            uint offset = 0 ;
            // The packed order is fail time, fail enable, pass time, pass enable, unlike the
            // parameter order. For example, (1, 50, 1, 100) packs as 64 01 32 01.
            arrAlarmData[offset++] = alarm_fail_time;
            arrAlarmData[offset++] = alarm_fail_enable;
            arrAlarmData[offset++] = alarm_pass_time;
            arrAlarmData[offset++] = alarm_pass_enable;
        }

        public override string ToString()
        {
            return "AlarmInfo(4 Bytes): \r\n" + StringPro.GetArrayLog(arrAlarmData, 0x02);
        }
    }
}
