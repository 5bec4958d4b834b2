/*
 * Exercises the file helpers in Utils: text and binary writers that can reuse an open writer,
 * reading and sizing, deletion over a size limit, and unique and wiped files. It also covers
 * logging to a plain file and through LogInfo, date-based pruning of log files, and the LockApp
 * lock file with its expiry. TempDirTests gives each test a new folder and deletes it with its
 * contents afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Utils.Tests
{
    // A new folder for each test, deleted after it.
    public abstract class TempDirTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own Guid folder; xUnit creates a new instance per test and calls
        /// Dispose after it.
        /// </summary>
        protected readonly String dir = Path.Combine(Path.GetTempPath(), "utils-tests-" + Guid.NewGuid().ToString("N"));

        protected TempDirTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }
    }

    public class FileTests : TempDirTests
    {
        [Fact]
        public void TextWritersUseTheConfiguredCodePage()
        {
            String file = Path.Combine(dir, "text.txt");
            String err;
            StreamWriter sw = null;
            // Code page 1255 stores each of the four Hebrew letters as one byte, so the first four
            // file bytes are checked directly.
            Assert.Equal(1255, Utils.encoding);
            Assert.True(Utils.FileWrite(file, false, "שלום ", out err));
            Assert.True(Utils.FileWriteLine(file, true, "one", out err));
            // The first call with a null writer opens one and hands it back through ref; the next
            // call reuses it, and the test must close it.
            Assert.True(Utils.FileWrite(file, true, "two ", ref sw, out err));
            Assert.True(Utils.FileWriteLine(file, true, "three", ref sw, out err));
            sw.Close();

            byte[] bytes = File.ReadAllBytes(file);
            Assert.Equal(new byte[] { 0xF9, 0xEC, 0xE5, 0xED }, bytes.Take(4).ToArray());
            // FileWrite adds no line break, while FileWriteLine adds Environment.NewLine.
            Assert.Equal("שלום one" + Environment.NewLine + "two three" + Environment.NewLine,
                Encoding.GetEncoding(1255).GetString(bytes));
            Assert.Equal(bytes.Length, Utils.GetFileSize(file));

            String data;
            // A missing file gives false and sets data to "" rather than throwing.
            Assert.False(Utils.FileRead(Path.Combine(dir, "missing.txt"), out data));
            Assert.Equal("", data);
            Assert.False(Utils.FileWrite(Path.Combine(dir, "missing", "x.txt"), false, "x", out err));
            Assert.StartsWith("Write To File failed", err);
        }

        [Fact]
        public void BinaryWritersSizeWipeAndUniqueFiles()
        {
            String file = Path.Combine(dir, "bin.dat");
            String err;
            BinaryWriter bw = null;
            Assert.True(Utils.FileWrite(file, false, new byte[] { 1, 2, 3 }, out err));
            // The binary writer is shared through ref bw; after the final call with true, all five
            // bytes can be read from the file.
            Assert.True(Utils.FileWrite(file, true, new byte[] { 4 }, out err, ref bw, false));
            Assert.True(Utils.FileWrite(file, true, new byte[] { 5 }, out err, ref bw, true));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(file));

            String data;
            Assert.True(Utils.FileRead(file, out data));
            Assert.Equal(5, Utils.GetFileSize(file));
            // A missing file reports size 0 instead of throwing.
            Assert.Equal(0, Utils.GetFileSize(Path.Combine(dir, "missing.dat")));

            // A file exactly at the limit is kept; at a limit of 4, the 5-byte file is deleted.
            Utils.CheckMaxFileSize(file, 5);
            Assert.True(File.Exists(file));
            Utils.CheckMaxFileSize(file, 4);
            Assert.False(File.Exists(file));

            // CreateUniqFile creates the file itself, so two calls give two existing files; a
            // missing folder gives "".
            String first = Utils.CreateUniqFile(dir, "u");
            String second = Utils.CreateUniqFile(dir, "u");
            Assert.StartsWith(Path.Combine(dir, "u"), first);
            Assert.True(File.Exists(first) && File.Exists(second));
            Assert.NotEqual(first, second);
            Assert.Equal("", Utils.CreateUniqFile(Path.Combine(dir, "missing"), "u"));

            File.WriteAllText(first, "secret");
            Utils.WipeFile(first, out err);
            Assert.Equal("", err);
            Assert.False(File.Exists(first));
        }

        [Fact]
        public void LogsToFileAndToLogInfo()
        {
            String file = Path.Combine(dir, "plain.log");
            Assert.True(Utils.FileWriteToLog(file, "hello"));
            // Each plain log line is a date, a time with milliseconds after a third colon, and
            // then the text.
            Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d:\d{3} hello$", File.ReadAllLines(file).Single());

            LogInfo log = new LogInfo(Path.Combine(dir, "app.log"), true);
            // The log name gets today's yyyyMMdd inserted before .log.
            Assert.Equal(Path.Combine(dir, "app" + DateTime.Now.ToString("yyyyMMdd") + ".log"), log.LogFile);
            // With true, the text is also kept in m_InfoText followed by \r\n; the second call
            // writes only to the file.
            Assert.True(Utils.FileWriteToLog(log, "first", true));
            Assert.True(Utils.FileWriteToLog(log, "second"));
            Assert.Equal("first\r\n", log.m_InfoText);
            String[] lines = File.ReadAllLines(log.LogFile);
            Assert.Equal(2, lines.Length);
            // Lines written through LogInfo carry the thread id in parentheses before the text.
            Assert.EndsWith(" (" + log.m_ThreadID + ") second", lines[1]);

            LogInfo noFile = new LogInfo("");
            // Without a file, the write reports false, but the text is still collected.
            Assert.False(Utils.FileWriteToLog(noFile, "lost", true));
            Assert.Equal("lost\r\n", noFile.m_InfoText);
            Assert.False(Utils.FileWriteToLog((LogInfo)null, "lost"));
            String err;
            Assert.False(Utils.FileWriteLineToLog(Path.Combine(dir, "missing", "x.log"), true, "x", out err));
            Assert.StartsWith("Write To LOG File failed", err);
        }

        [Fact]
        public void DeleteOldFilesByDateKeepsTheNewest()
        {
            // Creates four log files aged 30 days, one newer log named by its date, and an old
            // file that does not match the log pattern.
            foreach (int day in new[] { 1, 2, 3, 4 })
            {
                String old = Path.Combine(dir, "app2026010" + day + ".log");
                File.WriteAllText(old, "");
                File.SetLastWriteTimeUtc(old, DateTime.UtcNow.AddDays(-30));
            }
            File.WriteAllText(Path.Combine(dir, "app20261213.log"), "");
            File.WriteAllText(Path.Combine(dir, "other.txt"), "");
            File.SetLastWriteTimeUtc(Path.Combine(dir, "other.txt"), DateTime.UtcNow.AddDays(-30));

            // Keeping 2 leaves two of the five app*.log files, the newest-named among them;
            // other.txt survives despite its age because its name does not match.
            LogInfo.DeleteOldFilesByDate(Path.Combine(dir, "app.log"), "app.log", 2);

            Assert.Equal(2, Directory.GetFiles(dir, "app*.log").Length);
            Assert.True(File.Exists(Path.Combine(dir, "app20261213.log")));
            Assert.True(File.Exists(Path.Combine(dir, "other.txt")));
        }

        [Fact]
        public void LockFile()
        {
            String path = Path.Combine(dir, "app.lock");
            String err;
            // Open creates the lock file; a second Open on the same path fails with the exact
            // message, and CheckExpire reports false for a fresh lock.
            Assert.True(new LockApp(path).Open(out err));
            Assert.True(File.Exists(path));

            Assert.False(new LockApp(path).Open(out err));
            Assert.Equal("File - '" + path + "'  Exists", err);
            Assert.False(new LockApp(path).CheckExpire(out err));

            // An expired lock opens again.
            Assert.True(new LockApp(path, -1).CheckExpire(out err));
            Assert.True(new LockApp(path, -1).Open(out err));

            Assert.True(new LockApp(path).Delete(out err));
            Assert.False(File.Exists(path));
            Assert.False(new LockApp(Path.Combine(dir, "missing", "app.lock")).Open(out err));
            Assert.NotEqual("", err);
        }
    }
}
