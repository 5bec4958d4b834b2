/*
 * Runs two desktop checks. AutoClosingMessageBox must close by itself after its timeout and return
 * DialogResult.None. PrintToPrinter must send a text file to the printer named PDF. Its output is
 * found as new PDF files and turned back into text with pdftotext. The test then prints the same
 * file after it was deleted and checks the error text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Utils.Tests
{
    public class DesktopTests
    {
        [Fact]
        public void MessageBoxClosesItself()
        {
            Stopwatch watch = Stopwatch.StartNew();
            DialogResult result = AutoClosingMessageBox.Show(null, "hello", "Auto closing " + Guid.NewGuid(), 1500);
            watch.Stop();
            Assert.Equal(DialogResult.None, result);
            // The box was given 1500 ms; the lower bound allows for timer slack, and the upper
            // bound fails the test if the box never closed.
            Assert.InRange(watch.ElapsedMilliseconds, 1400, 10000);
        }

        // The cups-pdf queue PDF, set up by .ci/run, writes what it prints into ~/PDF.
        [Fact]
        public void PrintsTextFileToNamedPrinter()
        {
            String pdfDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(pdfDir);
            // PDFs already present are excluded with Except below, so only this run's output is
            // read.
            String[] before = Directory.GetFiles(pdfDir, "*.pdf");
            String file = Path.GetTempFileName();
            // Digits only: the printed font joins "ff" into one ligature, which pdftotext keeps.
            String line = "Printed line " + DateTime.Now.Ticks;
            File.WriteAllLines(file, new[] { "First line", line });
            String err;
            try
            {
                new PrintToPrinter(file, "PDF").Print(out err);
                Assert.Equal("", err);
            }
            finally
            {
                File.Delete(file);
            }

            String text = "";
            // Polls up to 60 times at 500 ms, about 30 seconds, and rereads every new PDF on each
            // pass because the printed file may still be incomplete.
            for (int i = 0; i < 60 && !text.Contains(line); i++)
            {
                System.Threading.Thread.Sleep(500);
                text = "";
                foreach (String pdf in Directory.GetFiles(pdfDir, "*.pdf").Except(before))
                {
                    Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -")
                        { UseShellExecute = false, RedirectStandardOutput = true });
                    text += pdftotext.StandardOutput.ReadToEnd();
                    pdftotext.WaitForExit();
                }
            }
            Assert.Contains("First line", text);
            Assert.Contains(line, text);

            // The finally block has deleted the file, so this print with the default printer must
            // fail with the exact not-found message.
            new PrintToPrinter(file).Print(out err);
            Assert.Equal("File Not found '" + file + "'", err);
        }
    }
}
