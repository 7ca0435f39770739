/*
 * A static logger that appends timestamped lines to one text file. Callers pass their own source
 * position, usually through __FILE__ and __LINE__, which read the caller's stack frame. Init
 * switches output on or off and chooses whether the file name is printed. LogWrite lets write
 * errors reach its caller, while LogWriteByFileName catches them and passes them to LogDebug.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace Utilities
{
    class Logger
    {
        private static bool logOut = true;
        /// <summary>
        /// This is evaluated once, when the class is first used, from the working directory at that
        /// moment. LogFile can replace it.
        /// </summary>
        private static string logFile = Environment.CurrentDirectory + "\\ORSM.log";

        /// <summary>
        /// Frame 1 is the code that read this property. The line number is 0 when no debug symbols
        /// are available.
        /// </summary>
        public static int __LINE__ {
            get {
                var log = new System.Diagnostics.StackFrame(1, true);
                return log.GetFileLineNumber();
            }
        }

        /// <summary>
        /// Returns the caller's source path, or "" when no symbol information is available.
        /// </summary>
        public static string __FILE__ {
            get {
                var log = new System.Diagnostics.StackFrame(1, true);
                if (log != null) {
                    string fileName = log.GetFileName();
                    return (string.IsNullOrEmpty(fileName)) ? "" : fileName;
                } else {
                    return "";
                }
            }
        }

        /// <summary>
        /// When this is false, LogWrite blanks the file name, so a line shows only "(line):".
        /// </summary>
        public static bool logOutPutFileName { get; set; } = false;

        public static string LogFile {
            get { return logFile; }
            set { logFile = value;  }
        }

        /// <summary>
        /// ログファイル初期化
        /// </summary>
        /// <param name="logOutput">ログ出力フラグ</param>
        public static void Init (bool logOutput, bool outPutFileName = false) {
            logOut = logOutput;
            logOutPutFileName = outPutFileName;
        }

        /// <summary>
        /// Only plain {n} placeholders are filled, with args[n].ToString(). An index past the end
        /// or a null argument leaves the placeholder as it is, "{0:X}" stays literal, and a stray
        /// brace cannot make formatting throw. For example, ("ReadValue() error {0}", "x") logs the
        /// date, a tab, the time with milliseconds, a tab, the file name, "(line):", a tab and
        /// "ReadValue() error x".
        /// </summary>
        public static void LogWrite (string fileName, int line, string format, params object[] args) {
            if (!logOut) { return; }

            // 置換後の文字列を再度置換しないように、1回で置換する
            format = Regex.Replace(format, @"\{(\d+)\}", m => {
                int i = int.Parse(m.Groups[1].Value);
                return (i < args.Length && args[i] != null) ? args[i].ToString() : m.Value;
            });

            format += Environment.NewLine;

            if (!logOutPutFileName)
                fileName = "";

            String outputMsg = DateTime.Now.ToString("yyyy/MM/dd\tHH:mm:ss.fff\t") + fileName + "(" + line.ToString() + "):\t" + format;

            File.AppendAllText(logFile, outputMsg);
        }

        /// <summary>
        /// Produces the same output as LogWrite, but it always prints fileName, ignoring
        /// logOutPutFileName, and catches any exception raised while formatting or writing.
        /// </summary>
        public static void LogWriteByFileName(string fileName, int line, string format, params object[] args)
        {
            if (!logOut) { return; }

            try
            {
                // 置換後の文字列を再度置換しないように、1回で置換する
                format = Regex.Replace(format, @"\{(\d+)\}", m =>
                {
                    int i = int.Parse(m.Groups[1].Value);
                    return (i < args.Length && args[i] != null) ? args[i].ToString() : m.Value;
                });

                format += Environment.NewLine;

                String outputMsg = DateTime.Now.ToString("yyyy/MM/dd\tHH:mm:ss.fff\t") + fileName + "(" + line.ToString() + "):\t" + format;
                File.AppendAllText(logFile, outputMsg);
            }
            catch
            {
                LogDebug(fileName, line, format, args);
            }
        }

        /// <summary>
        /// Returns immediately, so a write that fails in LogWriteByFileName leaves no trace.
        /// </summary>
        public static void LogDebug (string fileName = "", int line = 0, string format = "", params object[] args) {
            return;
        }
    }
}
