/*
 * Checks two system helpers. GetWindowsUserDetailes must return the current user name, and
 * "Administrator" only for root. AutoSetDateTime must pass a local time on as UTC.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Utils.Tests
{
    public class SystemTests
    {
        [Fact]
        public void WindowsUser()
        {
            String userName;
            String admin;
            Utils.GetWindowsUserDetailes(out userName, out admin);
            Assert.Equal(Environment.UserName, userName);
            Assert.Equal(Environment.UserName == "root" ? "Administrator" : null, admin);
        }

        [Fact]
        public void ClockIsAskedForUtc()
        {
            String log = Path.GetTempFileName();
            // The clock request is read back from the file named by SETSYSTEMTIME_LOG as a single
            // line.
            Environment.SetEnvironmentVariable("SETSYSTEMTIME_LOG", log);
            try
            {
                DateTime local = new DateTime(2026, 12, 13, 10, 20, 30, 400, DateTimeKind.Local);
                Utils.AutoSetDateTime(local);
                // The input has 400 ms, yet the expected text ends in .000, so milliseconds are
                // not passed on.
                Assert.Equal(local.ToUniversalTime().ToString("'SetSystemTime 'yyyy-MM-dd HH:mm:ss'.000 UTC'"),
                    File.ReadAllLines(log).Single());
            }
            finally
            {
                // Clearing the variable keeps later tests from writing to the deleted file.
                Environment.SetEnvironmentVariable("SETSYSTEMTIME_LOG", null);
                File.Delete(log);
            }
        }
    }
}
