/*
 * Checks how ApplicationArgs reads a command line. A line built by BuildSessionNumCmdLine, with
 * extra options appended, is parsed back into its values. Malformed or partial session arguments
 * are refused. Options that are absent give false and leave their out values at set defaults.
 */
using System;
using Xunit;

namespace Utils.Tests
{
    public class ApplicationArgsTests
    {
        [Fact]
        public void SessionCommandLineIsReadBack()
        {
            DateTime date = new DateTime(2026, 12, 13);
            // The first parser is built from an empty line and only formats the session options;
            // the second parser reads them back together with the extra options.
            String cmdLine = new ApplicationArgs("").BuildSessionNumCmdLine(42, date, "work");
            // The lower-case ts= and the single-quoted 'TD=dst' are still read, and the quotes do
            // not end up in TranDest.
            ApplicationArgs args = new ApplicationArgs(cmdLine + " /AshraitWS TR=tran.dat ts=src 'TD=dst'");

            long sessionNumber = 0;
            DateTime dt = DateTime.MinValue;
            String wd = null;
            String tranFile = "";
            Assert.True(args.IsSessionNumberReq(ref sessionNumber, ref dt));
            Assert.Equal(42, sessionNumber);
            Assert.Equal(date, dt);
            Assert.True(args.isWorkingDirectory(ref wd));
            Assert.Equal("work", wd);
            Assert.True(args.AshraitWS);
            Assert.True(args.isTranFileName(ref tranFile));
            Assert.Equal("tran.dat", tranFile);
            Assert.Equal("src", args.TranSource);
            Assert.Equal("dst", args.TranDest);
        }

        /// <summary>
        /// Covers a dashed date, a non-numeric number and each of the two options missing alone.
        /// </summary>
        [Theory]
        [InlineData("A=7 ADT=2026-12-13")]
        [InlineData("A=seven ADT=20261213")]
        [InlineData("ADT=20261213")]
        [InlineData("A=7")]
        public void BadOrMissingSessionIsRefused(String cmdLine)
        {
            long sessionNumber = 0;
            DateTime dt = DateTime.MinValue;
            Assert.False(new ApplicationArgs(cmdLine).IsSessionNumberReq(ref sessionNumber, ref dt));
        }

        [Fact]
        public void AbsentOptions()
        {
            ApplicationArgs args = new ApplicationArgs("A=1");
            String wd = null;
            String tranFile = "";
            // The out values are set even when the option is missing: wd goes from null to "", and
            // tranFile goes from "" to null.
            Assert.False(args.isWorkingDirectory(ref wd));
            Assert.Equal("", wd);
            Assert.False(args.isTranFileName(ref tranFile));
            Assert.Null(tranFile);
            Assert.False(args.AshraitWS);
            Assert.Equal("", args.TranSource);
            Assert.Equal("", args.TranDest);
        }
    }
}
