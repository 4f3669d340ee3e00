using System.IO;
using Xunit;

namespace Net05.Tests
{
    public class LogTests
    {
        [Fact]
        public void LogsBesideThePathUnlessMxTxtSilencesDetail()
        {
            string dir = Path.Combine(Path.GetTempPath(), "net05-log");
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            var log = new Log();
            // CheckLog takes a file path, and the logs go into that file's folder.
            log.CheckLog(dir + "\\Net05.dll");
            // The static WriteLog writes com.txt. WriteLogMx writes Log.txt.
            Log.WriteLog("com");
            log.WriteLogMx("detail");
            Assert.Equal("com", File.ReadAllText(Path.Combine(dir, "com.txt")).Trim());
            Assert.Equal("detail", File.ReadAllText(Path.Combine(dir, "Log.txt")).Trim());
            // An empty mx.txt is enough. CheckLog must run again before it takes effect.
            File.WriteAllText(Path.Combine(dir, "mx.txt"), string.Empty);
            File.Delete(Path.Combine(dir, "Log.txt"));
            log.CheckLog(dir + "\\Net05.dll");
            log.WriteLogMx("detail");
            Assert.False(File.Exists(Path.Combine(dir, "Log.txt")));
        }
    }
}
