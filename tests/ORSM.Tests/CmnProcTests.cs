/*
 * Tests CmnProc's help-text lookup, ini path replacement, file-name check and HTTP text fetch,
 * using IniTestBase's OpenIni and IniPath for an ini file on disk. The HTTP cases use a loopback
 * port, so no outside network is touched.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace ORSM.Tests
{
    public class CmnProcTests : IniTestBase
    {
        [Fact]
        public void GetInfoMessageGivesOnlyTheQuickLauncherBlock()
        {
            // Reads the help file next to the test binaries; the block has to stop before the next
            // ■ heading.
            string message = CmnProc.GetInfoMessage("■クイックランチャー画面");
            Assert.StartsWith("■クイックランチャー画面", message);
            Assert.Contains("Ctrl+R", message);
            Assert.DoesNotContain("■スライドショー", message);
        }

        [Fact]
        public void ReplaceIniFileStringTurnsOldPathsIntoNewAndSaves()
        {
            OpenIni("[Tab000]\r\nPath=C:\\pic\r\n[LaunchTab000]\r\nPath000=C:\\pic\\a.jpg\r\nName000=C:\\pic\\a.jpg.txt\r\nPath001=C:\\pic\\b.jpg\r\n");
            CmnProc.ReplaceIniFileString(new List<string> { @"C:\pic\a.jpg", @"C:\pic\b.jpg" }, new List<string> { @"C:\pic\x.jpg", @"C:\pic\y.jpg" });

            // A new instance rereads the file, proving the change was saved; Name000 only contains
            // a src path and stays as it was, like the Tab000 path.
            var saved = new Utilities.IniFileOperation(IniPath);
            Assert.Equal(@"C:\pic\x.jpg", saved.ReadValue("LaunchTab000", "Path000"));
            Assert.Equal(@"C:\pic\y.jpg", saved.ReadValue("LaunchTab000", "Path001"));
            Assert.Equal(@"C:\pic\a.jpg.txt", saved.ReadValue("LaunchTab000", "Name000"));
            Assert.Equal(@"C:\pic", saved.ReadValue("Tab000", "Path"));
        }

        [Theory]
        [InlineData("写真 2026.jpg", false)]
        [InlineData("a:b.jpg", true)]
        public void IsInvalidFileNameRefusesForbiddenCharacter(string name, bool expected)
        {
            Assert.Equal(expected, CmnProc.IsInvalidFileName(name));
        }

        [Fact]
        public async Task GetHtmlTextReturnsBodyOfLocalServer()
        {
            int port = FreePort();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // Serves one request with a fixed body; this server ignores the path and query in
                // the URL.
                Task serve = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("153.25"));
                    context.Response.Close();
                });

                Assert.Equal("153.25", CmnProc.GetHtmlText("http://127.0.0.1:" + port + "/currency/rate?pair=usd-jpy", false));
                await serve;
            }
        }

        [Fact]
        public void GetHtmlTextIsEmptyWhenNothingAnswers()
        {
            // Nothing listens on a port that was just freed, so the connection fails and
            // GetHtmlText returns an empty string.
            Assert.Equal("", CmnProc.GetHtmlText("http://127.0.0.1:" + FreePort() + "/", false));
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port, which is released again for the caller
            // to use.
            TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }
    }
}
