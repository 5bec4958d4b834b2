/*
 * Reads a session number and date from the command line and builds a one-sheet report in the
 * working directory: a title row, a header row and a two-row block of values. Each outcome is
 * logged. The working directory is read first because the log path is built from it. If the
 * session arguments are refused, or the workbook cannot be created, the error goes to the log and
 * to standard error, and the exit code is 1.
 */
using System;
using System.IO;
using Utils;

namespace Example
{
    /// <summary>
    /// Example: Example.exe A=7 ADT=20261213 WD=folder
    /// writes a small report and a log line into WD and prints the report's path.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            ApplicationArgs appArgs = new ApplicationArgs();
            long sessionNumber = 0;
            DateTime sessionDate = DateTime.MinValue;
            String wd = "";
            // Without a WD argument, wd is set to "", as AbsentOptions shows, so the log and the
            // report end up relative to the current directory.
            appArgs.isWorkingDirectory(ref wd);
            // As FileTests shows for app.log, this LogInfo writes to example followed by today's
            // yyyyMMdd and then .log.
            LogInfo log = new LogInfo(Path.Combine(wd, "example.log"), true);

            // Both A and ADT are needed, A must be a number and ADT must be exactly yyyyMMdd; a
            // dashed date is refused.
            if (!appArgs.IsSessionNumberReq(ref sessionNumber, ref sessionDate))
            {
                Utils.Utils.FileWriteToLog(log, "no session: A and ADT=yyyyMMdd are needed");
                Console.Error.WriteLine("A session number (A) and its date (ADT=yyyyMMdd) are needed.");
                return 1;
            }

            String err;
            ExcelBuilder excel = new ExcelBuilder();
            // For A=7 the file is named session7_ followed by fourteen digits and .xlsx, inside
            // wd, as ExcelTests checks for its own prefix.
            excel.Create(12, out err, wd, "session" + sessionNumber + "_");
            if (err != "")
            {
                Utils.Utils.FileWriteToLog(log, err);
                Console.Error.WriteLine(err);
                return 1;
            }
            // A second argument of true ends the row, so the title stands alone in row 1 and the
            // three headers below form row 2.
            excel.AddElement("Session " + sessionNumber + " of " + sessionDate.ToString("dd/MM/yyyy"), true, 3, true, true);
            excel.AddElement("Item", false, 1, false, true);
            excel.AddElement("Count", false, 1, false, true);
            excel.AddElement("Amount", true, 1, false, true);
            // Each inner row of the array becomes one sheet row; ExcelTests shows numeric-looking
            // strings such as "12" stay text cells here.
            excel.AddElement(new object[,] { { "Paper", "12", "1,234.50" }, { "Ink", "3", "99.90" } });
            excel.Active();

            Utils.Utils.FileWriteToLog(log, "report " + excel.GetFilePathOpenXml());
            Console.WriteLine(excel.GetFilePathOpenXml());
            return 0;
        }
    }
}
