/*
 * Checks that log lines are appended only while logging is on, and that the source file name
 * appears only when Init's second flag is true.
 */
using System.IO;
using Xunit;

namespace ORSM.Tests
{
    public class LoggerTests : IniTestBase
    {
        [Fact]
        public void LogWriteAppendsLineWithFileNameOnlyWhenAsked()
        {
            Utilities.Logger.Init(true, false);
            Utilities.Logger.LogWrite("CmnProc.cs", 12, "GetHtmlText() error {0}", "timeout");
            Utilities.Logger.Init(true, true);
            Utilities.Logger.LogWrite("CmnProc.cs", 34, "second");
            Utilities.Logger.Init(false);
            Utilities.Logger.LogWrite("CmnProc.cs", 56, "not written");

            string[] lines = File.ReadAllLines(Utilities.Logger.LogFile);
            // The third write comes after Init(false), so it must not reach the file.
            Assert.Equal(2, lines.Length);
            // The format argument is filled into the message, and no file name comes before the
            // line number.
            Assert.EndsWith("\t(12):\tGetHtmlText() error timeout", lines[0]);
            Assert.EndsWith("\tCmnProc.cs(34):\tsecond", lines[1]);
        }
    }
}
