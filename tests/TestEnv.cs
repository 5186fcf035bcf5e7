using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DTM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Points the program's settings file at a fresh temporary file before Global is first used,
    /// and reaches into forms as a user would.
    /// </summary>
    public static class TestEnv
    {
        public static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dtm-tests-" + Path.GetRandomFileName())).FullName;

        static TestEnv()
        {
            UserSetPro.FileName = Path.Combine(Dir, "DTM.xml");
        }

        public static void Init()
        {
        }

        public static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        /// <summary>
        /// Runs the window's messages until the condition holds or the time is up.
        /// </summary>
        public static bool WaitFor(Func<bool> done, int ms)
        {
            Stopwatch stw = Stopwatch.StartNew();
            while (!done() && stw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        /// <summary>
        /// An unencrypted image: code bytes, then the 48-byte info block (pattern 0x4744, version,
        /// size, sum, load and run address, SPI mode, boot config, comments).
        /// </summary>
        public static byte[] Image(int codeLen, uint loadAddr, string comments)
        {
            byte[] image = new byte[codeLen + 48];
            new Random(codeLen).NextBytes(image);
            uint sum = 0;
            for (int i = 0; i < codeLen; i++) sum += image[i];
            byte[] info = new byte[48];
            BitConverter.GetBytes((ushort)0x4744).CopyTo(info, 0);
            BitConverter.GetBytes((ushort)0x0102).CopyTo(info, 2);
            uint[] words = { (uint)codeLen, sum, loadAddr, loadAddr + 0x100, 2, 0 };
            for (int i = 0; i < words.Length; i++) BitConverter.GetBytes(words[i]).CopyTo(info, 4 + 4 * i);
            System.Text.Encoding.ASCII.GetBytes(comments).CopyTo(info, 28);
            info.CopyTo(image, codeLen);
            return image;
        }
    }
}
