/*
 * Tests Utilities.IniFileOperation through IniTestBase's OpenIni: typed values survive a save and
 * reload, missing or malformed values give the default, a file locked at load is not overwritten,
 * Shift-JIS files are converted to UTF-8, and numbered section groups are deleted together. One
 * case covers SelbeVik.IniFileOperation, whose write calls take an extra flag.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace ORSM.Tests
{
    public class IniFileOperationTests : IniTestBase
    {
        [Fact]
        public void SavedValuesAreReadBackByNewInstance()
        {
            var ini = OpenIni();
            ini.WriteBoolValue("COMMON", "CmdDisp", false);
            ini.WriteIntValue("COMMON", "CmdFontSize", 48);
            ini.WriteDoubleValue("COMMON", "CmdHiddenTime", 0.25);
            // Written with two hex digits, it reads back as the text "0x7A", and ReadHexValue
            // parses it to the number.
            ini.WriteHexValue("COMMON", "KeyLaunch", 0x7A, 2);
            ini.WriteValue("LaunchTab000", "Name", "ツール");
            Assert.True(ini.WriteValue("COMMON", "", "空のキー"));
            Assert.True(ini.SaveINI());

            var read = OpenIni();
            read.LoadINI();
            // Section names keep their brackets and the order in which they were first written.
            Assert.Equal(new[] { "[COMMON]", "[LaunchTab000]" }, read.SecInfoList.Select(x => x.Name));
            Assert.False(read.ReadBoolValue("COMMON", "CmdDisp", true));
            Assert.Equal(48, read.ReadIntValue("COMMON", "CmdFontSize", 36));
            Assert.Equal(0.25, read.ReadDoubleValue("COMMON", "CmdHiddenTime", 0.004));
            Assert.Equal("0x7A", read.ReadValue("COMMON", "KeyLaunch"));
            Assert.Equal(0x7A, read.ReadHexValue("COMMON", "KeyLaunch", 0));
            // Lookups ignore the case of section and key names.
            Assert.Equal("ツール", read.ReadValue("launchtab000", "name"));
        }

        [Fact]
        public void MissingSectionOrKeyGivesDefault()
        {
            // CmdFontSize is empty and CmdHiddenTime is not a number; both fall back to the given
            // default, as missing keys and sections do.
            var ini = OpenIni("[COMMON]\r\nLogOut=true\r\nCmdFontSize=\r\nCmdHiddenTime=abc\r\n");
            Assert.Equal("def", ini.ReadValue("NONE", "Key", "def"));
            Assert.True(ini.ReadBoolValue("COMMON", "MultipleBoot", true));
            Assert.Equal(1000, ini.ReadIntValue("COMMON", "MouseLaunchTime", 1000));
            Assert.Equal(0x7B, ini.ReadHexValue("COMMON", "KeyLaunchFind", 0x7B));
            Assert.Null(ini.ReadValue("LaunchTab000", "Path000", null));
            Assert.Equal(0.004, ini.ReadDoubleValue("COMMON", "CmdHiddenTime", 0.004));
            Assert.Equal(36, ini.ReadIntValue("COMMON", "CmdFontSize", 36));
        }

        [Fact]
        public void FileThatCouldNotBeReadIsNotOverwritten()
        {
            File.WriteAllText(IniPath, "[COMMON]\r\nCmdDisp=false\r\n");
            Utilities.IniFileOperation ini;
            // The exclusive lock makes the load fail while it is held; SaveINI then returns false
            // and the file keeps its text.
            using (new FileStream(IniPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                ini = OpenIni();
            }
            ini.WriteIntValue("COMMON", "CmdFontSize", 48);
            Assert.False(ini.SaveINI());
            Assert.Equal("[COMMON]\r\nCmdDisp=false\r\n", File.ReadAllText(IniPath));
        }

        [Fact]
        public void SelbeVikWriteWithFlashSavesFile()
        {
            var ini = new SelbeVik.IniFileOperation(IniPath);
            // The final true makes each write reach the file, since no SaveINI call comes before a
            // new instance reads it.
            ini.WriteBoolValue("COMMON", "CmdDisp", false, true);
            ini.WriteIntValue("COMMON", "CmdFontSize", 48, true);

            var read = new SelbeVik.IniFileOperation(IniPath);
            Assert.False(read.ReadBoolValue("COMMON", "CmdDisp", true));
            Assert.Equal(48, read.ReadIntValue("COMMON", "CmdFontSize", 36));
        }

        [Fact]
        public void ShiftJisFileIsConvertedToUtf8WhenOpened()
        {
            File.WriteAllBytes(IniPath, Encoding.GetEncoding(932).GetBytes("[Tab000]\r\nName=画像\r\n"));

            var ini = OpenIni();
            Assert.Equal("画像", ini.ReadValue("Tab000", "Name"));
            // The strict UTF-8 decoder would throw on leftover Shift-JIS bytes, so this proves the
            // file was rewritten as UTF-8.
            Assert.Equal("[Tab000]\r\nName=画像\r\n", File.ReadAllText(IniPath, new UTF8Encoding(false, true)));
        }

        [Fact]
        public void DeleteSectionGroupRemovesNumberedSections()
        {
            var ini = OpenIni("[Tab000]\r\nName=a\r\n[LaunchTab000]\r\nName=b\r\n[LaunchTab001]\r\nName=c\r\n[LaunchTab003]\r\nName=d\r\n");
            // LaunchTab000, 001 and 003 go despite the gap in numbers, while Tab000, whose name
            // does not start with LaunchTab, stays.
            ini.DeleteSectionGroup("LaunchTab");
            Assert.Equal(new[] { "[Tab000]" }, ini.SecInfoList.Select(x => x.Name));
        }
    }
}
