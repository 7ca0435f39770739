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
            ini.WriteHexValue("COMMON", "KeyLaunch", 0x7A, 2);
            ini.WriteValue("LaunchTab000", "Name", "ツール");
            Assert.True(ini.SaveINI());

            var read = OpenIni();
            Assert.False(read.ReadBoolValue("COMMON", "CmdDisp", true));
            Assert.Equal(48, read.ReadIntValue("COMMON", "CmdFontSize", 36));
            Assert.Equal(0.25, read.ReadDoubleValue("COMMON", "CmdHiddenTime", 0.004));
            Assert.Equal("0x7A", read.ReadValue("COMMON", "KeyLaunch"));
            Assert.Equal(0x7A, read.ReadHexValue("COMMON", "KeyLaunch", 0));
            Assert.Equal("ツール", read.ReadValue("launchtab000", "name"));
        }

        [Fact]
        public void MissingSectionOrKeyGivesDefault()
        {
            var ini = OpenIni("[COMMON]\r\nLogOut=true\r\n");
            Assert.Equal("def", ini.ReadValue("NONE", "Key", "def"));
            Assert.True(ini.ReadBoolValue("COMMON", "MultipleBoot", true));
            Assert.Equal(1000, ini.ReadIntValue("COMMON", "MouseLaunchTime", 1000));
            Assert.Equal(0x7B, ini.ReadHexValue("COMMON", "KeyLaunchFind", 0x7B));
            Assert.Null(ini.ReadValue("LaunchTab000", "Path000", null));
        }

        [Fact]
        public void ShiftJisFileIsConvertedToUtf8WhenOpened()
        {
            File.WriteAllBytes(IniPath, Encoding.GetEncoding(932).GetBytes("[Tab000]\r\nName=画像\r\n"));

            var ini = OpenIni();
            Assert.Equal("画像", ini.ReadValue("Tab000", "Name"));
            Assert.Equal("[Tab000]\r\nName=画像\r\n", File.ReadAllText(IniPath, new UTF8Encoding(false, true)));
        }

        [Fact]
        public void DeleteSectionGroupRemovesNumberedSections()
        {
            var ini = OpenIni("[Tab000]\r\nName=a\r\n[LaunchTab000]\r\nName=b\r\n[LaunchTab001]\r\nName=c\r\n[LaunchTab003]\r\nName=d\r\n");
            ini.DeleteSectionGroup("LaunchTab");
            Assert.Equal(new[] { "[Tab000]" }, ini.SecInfoList.Select(x => x.Name));
        }
    }
}
