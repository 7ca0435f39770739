/*
 * Gives each test a fresh temporary folder for the ini file and log, and points the static logger
 * at that log. OpenIni optionally writes ini text and then sets the shared static ini object, and
 * Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

// CmnProc.IniFile・Country・Logger は静的なので順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ORSM.Tests
{
    /// <summary>
    /// 一時フォルダの ORSM.ini とログを使うテストの基底
    /// </summary>
    public abstract class IniTestBase : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder.
        /// </summary>
        protected readonly string Dir = Directory.CreateTempSubdirectory("orsm").FullName;

        protected string IniPath
        {
            get { return Path.Combine(Dir, "ORSM.ini"); }
        }

        protected IniTestBase()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Utilities.Logger.LogFile = Path.Combine(Dir, "ORSM.log");
            Utilities.Logger.Init(true);
        }

        /// <summary>
        /// ini を(内容を書いてから)開き、CmnProc.IniFile にする
        /// </summary>
        protected Utilities.IniFileOperation OpenIni(string text = null)
        {
            // When text is null, the file at IniPath is opened as it is, whether or not it exists.
            if (text != null) File.WriteAllText(IniPath, text);
            CmnProc.IniFile = new Utilities.IniFileOperation(IniPath);
            return CmnProc.IniFile;
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }
}
