/*
 * Appends timestamped diagnostic lines to a text file. Static switches set through Init decide
 * whether anything is written and whether the caller's file name appears in each line, and callers
 * pass that file name and line number from __FILE__ and __LINE__, which read the calling frame's
 * debug information.
 */
using System;

namespace ORSM
{
    class Logger
    {
        // ログ出力用グローバル変数
        private static bool logOut = true;
        /// <summary>
        /// Defaults to ORSM.log in the working directory as it is when the type initializes;
        /// LogFile can point it elsewhere before anything is written.
        /// </summary>
        private static string logFile = Environment.CurrentDirectory + "\\ORSM.log";
        public static bool logOutPutFileName { get; set; } = false;

        // 現在の行番号を取得
        public static int __LINE__
        {
            get
            {
                // Frame 1 is the getter's caller, so the number is the line in the calling method;
                // it is 0 when no symbol information is available.
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);  //現在の行を基準にする場合は、indexを0, 1つ前の行を基準にする場合は、indexを1
                return stackFrame.GetFileLineNumber();
            }
        }

        // 現在のファイル名を取得
        [Obsolete]
#pragma warning disable IDE1006 // 命名スタイル
        public static string __FILE__
#pragma warning restore IDE1006 // 命名スタイル
        {
            get
            {
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(1, true);  //現在の行を基準にする場合は、indexを0, 1つ前の行を基準にする場合は、indexを1
                if (stackFrame != null)
                {
                    // FileNameが未設定の場合は null が返ってくるため、空文字をつける
                    String fileName = stackFrame.GetFileName() ?? "";
                    if (!String.IsNullOrEmpty(fileName))
                        return fileName;
                    return "";
                }
                return "";
            }
        }

        public static string LogFile
        {
            get 
            { 
                return logFile; 
            }
            set  
            {
                logFile = value; 
            }
        }

        // 設定初期化
        public static void Init(bool logOutput, bool outPutFileName = false)
        {
            logOut = logOutput;
            logOutPutFileName = outPutFileName;
        }

        // ログをテキスト出力
        public static void LogWrite(string fileName, int line, string format, params Object[] args)
        {
            // With output switched off, nothing is formatted and the file is never touched.
            if (!logOut)
            {
                return;
            }
            // 置換後の文字列を再度置換しないように、1回で置換する
            format = System.Text.RegularExpressions.Regex.Replace(format, @"\{(\d+)\}", m =>
            {
                int i = int.Parse(m.Groups[1].Value);
                // Example: format "a {0} {2}" with args ("x", null) gives "a x {2}", because index
                // 2 is out of range and its token is kept, as a null argument's token would be.
                return (i < args.Length && args[i] != null) ? args[i].ToString() : m.Value;
            });
            format += Environment.NewLine;

            if (!logOutPutFileName)
            {
                // The line number is still written, so the prefix becomes just "(line):".
                fileName = "";
            }

            // Each entry is date, tab, time with milliseconds, tab, file name, then the line
            // number in parentheses, a colon, a tab and the message.
            var logData = DateTime.Now.ToString("yyyy/MM/dd\tHH:mm:ss.fff\t") + fileName +
                            "(" + line.ToString() + "):\t" +
                            format;
            // AppendAllText creates the file if it is absent and opens and closes it on every
            // call.
            System.IO.File.AppendAllText(logFile, logData);
        }
    }
}
