using System.IO;
using DTM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Points the program's settings file at a fresh temporary file before Global is first used.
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
    }
}
