/*
 * Checks BleDfu's info frame: four fixed header bytes, a payload length stored low byte first, and
 * a trailing 16-bit sum.
 */
using MeltaTec;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void GetInfoFrameIsDgIdLengthAndSum()
        {
            byte[] frame = new BleDfu().GetInfoFrameBuild();

            Assert.Equal(new byte[] { 0x44, 0x47, 0x01, 0x00 }, new[] { frame[0], frame[1], frame[2], frame[3] });
            // Six header bytes plus two sum bytes make a frame of len + 8 bytes.
            int len = frame[4] | frame[5] << 8;
            Assert.Equal(len + 8, frame.Length);
            int sum = 0;
            // The sum starts at byte 2, so the first two header bytes are left out; only its low
            // 16 bits are stored, low byte first.
            for (int i = 2; i < frame.Length - 2; i++) sum += frame[i];
            Assert.Equal(sum & 0xFFFF, frame[frame.Length - 2] | frame[frame.Length - 1] << 8);
        }
    }
}
