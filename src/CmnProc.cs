/*
 * Static helpers shared by the program's windows: Win32 calls through P/Invoke for window
 * placement, focus, title-bar styles, global key state and shell icons, plus file launching, shell
 * copy and recycle-bin delete, numeric text-box filtering, help-text lookup, ini path rewriting
 * and an online version check. IniFile is read directly by ReplaceIniFileString and the version
 * checks, so it has to be assigned before they run, and MainWnd is the owner of the version-check
 * dialogs. The version check downloads a page through GetHtmlText and the shared HttpClient, picks
 * the highest version on it, compares that with the assembly version and can pass the page URL to
 * ExecuteFile. ExecuteFile, DeleteFile, CopyFile and GetHtmlText log their failures and return a
 * code or an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.VisualBasic.FileIO;
using Microsoft.WindowsAPICodePack.Shell;

namespace ORSM
{
    /// <summary>
    /// 共通処理
    /// </summary>
    public static class CmnProc
    {
        // 常駐ウィンドウ
        public static MainWindow MainWnd;
        // 設定ファイル(ORSM.ini)
        public static Utilities.IniFileOperation IniFile;

        // 前回のリネームを元に戻すバッチファイル
        public const string UNDO_TEXT_FILENAME = "RenameUndo.bat";
        // 操作説明のテキストファイル
        private const string HELP_TEXT_FILENAME = "ORSM_Help.txt";
        // スライドショーで画像を集めるフォルダ
        public static readonly string IMAGE_COLLECTION_DIR = Path.Combine(AppContext.BaseDirectory, "ImageCollection");

        /// <summary>
        /// Win32 SetWindowPos values: -1 puts the window in the topmost band, and the two flags
        /// keep the current size and position so that only the Z order changes.
        /// </summary>
        public const int HWND_TOPMOST = -1;
        public const uint SWP_NOSIZE = 1;
        public const uint SWP_NOMOVE = 2;

        /// <summary>
        /// Style index and bits for Get/SetWindowLong, and SHGetFileInfo flags; SHGFI_SMALLICON is
        /// combined with SHGFI_ICON to ask for the small icon instead of the large one.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;
        private const int WS_MINIMIZEBOX = 0x20000;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;

        /// <summary>
        /// One client is shared by every GetHtmlText call; its 10-second timeout turns a stalled
        /// server into an exception that GetHtmlText maps to an empty string.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };
        private static readonly KeyCodeKey KeyCode = new KeyCodeKey();
        /// <summary>
        /// Kept in lower case because IsMediaFile lowercases the extension before comparing, so
        /// matching ignores case.
        /// </summary>
        private static readonly string[] MediaExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".ico",
                                                             ".mp4", ".avi", ".mov", ".wmv", ".mpg", ".mpeg", ".mkv" };

        /// <summary>
        /// Sequential Unicode layout with fixed-length inline strings, so the managed struct
        /// matches the native one that SHGetFileInfo fills; Marshal.SizeOf of it is passed as the
        /// buffer size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern bool NativeSetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int vKey);
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr processId);
        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();
        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool attach);
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int index);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int index, int newLong);
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string path, uint attributes, ref SHFILEINFO info, uint size, uint flags);
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// プログラムのバージョン
        /// </summary>
        public static string Version
        {
            // ToString(3) keeps major.minor.build, e.g. 1.4.2, which is the same three-part form
            // that CheckVersion parses from web pages.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }

        /// <summary>
        /// プライマリ画面の幅(ピクセル)
        /// </summary>
        public static int DisplayWidth
        {
            // Physical pixels from Windows Forms, whereas MoveWindow and ForceActive use
            // SystemParameters in WPF device-independent units; the two differ when display
            // scaling is not 100%.
            get { return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width; }
        }

        /// <summary>
        /// プライマリ画面の高さ(ピクセル)
        /// </summary>
        public static int DisplayHeight
        {
            get { return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height; }
        }

        /// <summary>
        /// ウィンドウのZオーダー・位置・サイズを設定する
        /// </summary>
        public static void SetWindowPos(Window wnd, int insertAfter, int x, int y, int cx, int cy, uint flags)
        {
            // The handle is IntPtr.Zero until the window's source is created, so this has effect
            // only on a window that already has a handle.
            NativeSetWindowPos(new WindowInteropHelper(wnd).Handle, (IntPtr)insertAfter, x, y, cx, cy, flags);
        }

        /// <summary>
        /// キーが押されているか(システム全体)
        /// </summary>
        public static bool IsKeyDown(Key key)
        {
            // GetAsyncKeyState sets the high bit (0x8000) while the key is down, whichever window
            // has focus.
            return (GetAsyncKeyState(KeyInterop.VirtualKeyFromKey(key)) & 0x8000) != 0;
        }

        /// <summary>
        /// ウィンドウを画面中央に移動する
        /// </summary>
        public static void MoveWindow(Window wnd)
        {
            // Width and Height are NaN when the window sizes to its content, so the rendered size
            // is used; e.g. a 1920-wide screen and an 800-wide window give Left = 560.
            double width = double.IsNaN(wnd.Width) ? wnd.ActualWidth : wnd.Width;
            double height = double.IsNaN(wnd.Height) ? wnd.ActualHeight : wnd.Height;
            wnd.Left = (SystemParameters.PrimaryScreenWidth - width) / 2;
            wnd.Top = (SystemParameters.PrimaryScreenHeight - height) / 2;
        }

        /// <summary>
        /// 他のプログラムが前面にあってもウィンドウをフォアグラウンドにしてキーボード入力を受け取らせる
        /// </summary>
        /// <param name="wnd">対象ウィンドウ</param>
        /// <param name="moveMode">2:画面を移動しない それ以外:画面内に収める</param>
        /// <param name="waitTime">再試行までの待ち時間(ミリ秒)</param>
        /// <param name="insertAfter">Zオーダー(-1:最前面)</param>
        /// <param name="isClick">クリックしたときと同様にウィンドウをアクティブにする</param>
        /// <param name="tryCount">試行回数</param>
        public static void ForceActive(Window wnd, int moveMode, int waitTime, int insertAfter, bool isClick, int tryCount = 5)
        {
            // Unless mode is 2, the window is pulled back onto the primary screen; e.g. Left 1800
            // with a 400-wide window on a 1920 screen becomes min(1800, 1520) = 1520, and a
            // negative Left becomes 0.
            if (moveMode != 2)
            {
                wnd.Left = Math.Max(0, Math.Min(wnd.Left, SystemParameters.PrimaryScreenWidth - wnd.ActualWidth));
                wnd.Top = Math.Max(0, Math.Min(wnd.Top, SystemParameters.PrimaryScreenHeight - wnd.ActualHeight));
            }

            IntPtr hWnd = new WindowInteropHelper(wnd).Handle;
            // The loop is skipped if the window is already foreground; otherwise it retries up to
            // tryCount times, and the waitTime sleep gives the focus change time to land before
            // the next check.
            for (int i = 0; i < tryCount && GetForegroundWindow() != hWnd; i++)
            {
                uint foreThread = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
                uint thisThread = GetCurrentThreadId();
                // Attaching this thread's input to the foreground window's thread lets
                // SetForegroundWindow take focus from another program; detaching right after keeps
                // the two input queues separate again.
                AttachThreadInput(thisThread, foreThread, true);
                NativeSetWindowPos(hWnd, (IntPtr)insertAfter, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
                SetForegroundWindow(hWnd);
                AttachThreadInput(thisThread, foreThread, false);
                Thread.Sleep(waitTime);
            }

            // Activate runs whether or not the foreground switch succeeded.
            if (isClick) wnd.Activate();
        }

        /// <summary>
        /// タイトルバーのボタンを表示しない
        /// </summary>
        public static void CreateNoButtonDialog(EventArgs e, Window wnd)
        {
            // Removing WS_SYSMENU hides the system menu together with the close, minimize and
            // maximize buttons.
            RemoveWindowStyle(wnd, WS_SYSMENU);
        }

        /// <summary>
        /// 閉じるボタンのみ表示する(最小化・最大化ボタン非表示)
        /// </summary>
        public static void CreateCloseOnlyDialog(EventArgs e, Window wnd)
        {
            RemoveWindowStyle(wnd, WS_MINIMIZEBOX | WS_MAXIMIZEBOX);
        }

        /// <summary>
        /// Only clears the given bits from the current style, so calling it again changes nothing
        /// more; it needs a window that already has a handle.
        /// </summary>
        private static void RemoveWindowStyle(Window wnd, int style)
        {
            IntPtr hWnd = new WindowInteropHelper(wnd).Handle;
            SetWindowLong(hWnd, GWL_STYLE, GetWindowLong(hWnd, GWL_STYLE) & ~style);
        }

        /// <summary>
        /// 数値入力テキストボックス：整数でない、max超過、またはmaxの桁数でmin未満(max > 0 のとき)なら直前の文字列に戻す
        /// </summary>
        public static void textBoxTextChanged(object sender, TextChangedEventArgs e, string prevTxt, int min = 0, int max = 0)
        {
            TextBox txtBox = sender as TextBox;
            // An empty box is accepted so the user can clear it before typing a new value.
            if (txtBox == null || txtBox.Text == "") return;

            int value;
            // NumberStyles.None rejects signs, spaces and separators, and overflow fails the
            // parse, so both revert. With max > 0 a value above max reverts, and a value below min
            // reverts only once it has as many digits as max: with min 10 and max 300, "5" stays
            // while typing but "005" reverts. With max = 0 neither range check applies.
            if (!int.TryParse(txtBox.Text, System.Globalization.NumberStyles.None, null, out value) || (max > 0 && (value > max || (value < min && txtBox.Text.Length >= max.ToString().Length))))
            {
                txtBox.Text = prevTxt;
                // Assigning Text puts the caret at the start, so it is moved to the end to keep
                // typing appending.
                txtBox.Select(txtBox.Text.Length, 0);
            }
        }

        /// <summary>
        /// 文字列中の数値を取得する(数値がなければ0)
        /// </summary>
        /// <param name="str">文字列</param>
        /// <param name="ignoreNonDigit">true:数字以外の文字を無視する</param>
        public static int toInt(string str, bool ignoreNonDigit)
        {
            int value;
            // With ignoreNonDigit every non-digit, including a minus sign, is stripped first, so
            // "-12a3" gives 123; anything that still fails to parse, such as an empty result or a
            // value above int.MaxValue, gives 0.
            return int.TryParse(ignoreNonDigit ? Regex.Replace(str, "[^0-9]", "") : str, out value) ? value : 0;
        }

        /// <summary>
        /// ファイル名に使えない文字を含むか
        /// </summary>
        public static bool IsInvalidFileName(string name)
        {
            // Only these nine characters are checked; the tests show a colon refused while spaces
            // and dots pass.
            return name.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0;
        }

        /// <summary>
        /// 検索語として入力される文字(英字・数字・テンキー)
        /// </summary>
        public static string GetKeyStr(Key key)
        {
            int code = KeyInterop.VirtualKeyFromKey(key);
            string str;
            // Virtual-key codes 0x30–0x5A cover the digit and letter keys and 0x60–0x6F the keypad
            // digits and operators; a code in range but absent from KeyCode.Dic, or any other key,
            // gives an empty string.
            if ((code >= 0x30 && code <= 0x5A) || (code >= 0x60 && code <= 0x6F))
            {
                if (KeyCode.Dic.TryGetValue(code, out str)) return str;
            }
            return "";
        }

        /// <summary>
        /// 検索を開始するキー(英字・数字)か
        /// </summary>
        public static bool IsFindStartKey(Key key)
        {
            // Relies on the WPF Key enum listing D0–D9 then A–Z, and NumPad0–NumPad9, as unbroken
            // runs; unlike GetKeyStr, keypad operator keys do not start a search.
            return (key >= Key.D0 && key <= Key.Z) || (key >= Key.NumPad0 && key <= Key.NumPad9);
        }

        /// <summary>
        /// ファイル・フォルダのアイコン、または画像ファイルの縮小画像を取得する
        /// </summary>
        public static ImageSource GetIconImageSource(string path, ShellThumbnailFormatOption format, int size)
        {
            // Media files are first decoded as a bitmap; a video or an unreadable file throws and
            // falls through to the shell icon below.
            if (format == ShellThumbnailFormatOption.ThumbnailOnly)
            {
                try
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad reads the whole file during EndInit so no stream is left open on it,
                    // DecodePixelWidth decodes straight to the requested width with the height
                    // scaled to keep the aspect ratio, and Freeze lets other threads use the
                    // result.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.DecodePixelWidth = size;
                    bitmap.UriSource = new Uri(path);
                    bitmap.EndInit();
                    bitmap.Freeze();
                    return bitmap;
                }
                catch (Exception ex)
                {
                    // 動画など画像として読めないものはアイコンを表示する
                    Utilities.Logger.LogWrite(Utilities.Logger.__FILE__, Utilities.Logger.__LINE__, "GetIconImageSource() {0}", ex.Message);
                }
            }

            SHFILEINFO info = new SHFILEINFO();
            // Asks the shell for the file or folder icon, the small one when size is 16 or less;
            // if no icon comes back, hIcon stays zero and the method returns null.
            SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | (size <= 16 ? SHGFI_SMALLICON : 0));
            if (info.hIcon == IntPtr.Zero) return null;

            // The icon is copied into a managed bitmap of size×size, so the native handle can be
            // destroyed at once without losing the image.
            ImageSource icon = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(size, size));
            DestroyIcon(info.hIcon);
            return icon;
        }

        /// <summary>
        /// 画像・動画ファイルか
        /// </summary>
        public static bool IsMediaFile(string path)
        {
            return MediaExtensions.Contains(Path.GetExtension(path).ToLower());
        }

        /// <summary>
        /// ファイル・フォルダ・プログラムを起動する
        /// </summary>
        public static bool ExecuteFile(string path, string param, Window owner, bool showError, bool admin)
        {
            try
            {
                // Shell execute opens documents, folders and URLs in their associated program; the
                // runas verb asks for elevation, and declining that prompt throws, which ends in
                // the catch and returns false.
                Process.Start(new ProcessStartInfo(path, param ?? "") { UseShellExecute = true, Verb = admin ? "runas" : "" });
                return true;
            }
            catch (Exception ex)
            {
                Utilities.Logger.LogWrite(Utilities.Logger.__FILE__, Utilities.Logger.__LINE__, "ExecuteFile() error {0} {1}", path, ex.Message);
                if (showError)
                {
                    MessageDialog dlg = new MessageDialog(owner, "ORSM", "「" + path + "」を起動できませんでした。", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, ex.Message);
                    dlg.ShowDialog();
                }
                return false;
            }
        }

        /// <summary>
        /// エクスプローラーでフォルダを開く
        /// </summary>
        public static void ExplorerOpen(string path)
        {
            // The path is quoted so a path with spaces reaches Explorer as a single argument.
            Process.Start("explorer.exe", "\"" + path + "\"");
        }

        /// <summary>
        /// ファイルをごみ箱に削除する(シェルの確認あり)
        /// </summary>
        /// <returns>0:削除した それ以外:キャンセル・失敗</returns>
        public static int DeleteFile(Window owner, string path)
        {
            try
            {
                // Shows the shell's confirmation and progress dialogs; ThrowException makes a user
                // cancel throw like any failure, so both return 1.
                FileSystem.DeleteFile(path, UIOption.AllDialogs, RecycleOption.SendToRecycleBin, UICancelOption.ThrowException);
                return 0;
            }
            catch (Exception ex)
            {
                Utilities.Logger.LogWrite(Utilities.Logger.__FILE__, Utilities.Logger.__LINE__, "DeleteFile() {0} {1}", path, ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// シェルでファイルをコピーする(ファイル名はNUL終端でもよい)
        /// </summary>
        /// <returns>0:コピーした それ以外:キャンセル・失敗</returns>
        public static int CopyFile(Window owner, string srcPath, string dstPath, bool showDialog)
        {
            try
            {
                // Trailing NUL characters are trimmed from both paths; without showDialog only
                // error dialogs appear, and cancel or failure returns 1.
                FileSystem.CopyFile(srcPath.TrimEnd('\0'), dstPath.TrimEnd('\0'), showDialog ? UIOption.AllDialogs : UIOption.OnlyErrorDialogs, UICancelOption.ThrowException);
                return 0;
            }
            catch (Exception ex)
            {
                Utilities.Logger.LogWrite(Utilities.Logger.__FILE__, Utilities.Logger.__LINE__, "CopyFile() {0} {1}", srcPath, ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// 操作説明テキストから指定した見出し(■～)のブロックを取得する
        /// </summary>
        public static string GetInfoMessage(string title)
        {
            // The help file is read from the program folder on every call; a missing file throws
            // to the caller.
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, HELP_TEXT_FILENAME));
            // Skips to the first line that equals title exactly and takes lines up to the next ■
            // heading; i == 0 keeps the title line itself, which starts with ■ and would otherwise
            // end the block at once. An unknown title gives an empty string.
            return string.Join("\r\n", lines.SkipWhile(x => x != title).TakeWhile((x, i) => i == 0 || !x.StartsWith("■")));
        }

        /// <summary>
        /// iniファイル中の変換前のパスの値を変換後のパスにして保存する
        /// </summary>
        public static void ReplaceIniFileString(List<string> src, List<string> dst)
        {
            // src and dst are parallel lists: a value equal in full to src[i] becomes dst[i], only
            // the first of duplicated src entries counts, and values that merely contain a src
            // path are left as they are.
            foreach (var section in IniFile.SecInfoList)
            {
                // Keys are copied to a list first so values can be reassigned inside the loop.
                foreach (string key in section.Items.Keys.ToList())
                {
                    int i = src.IndexOf(section.Items[key]);
                    if (i >= 0) section.Items[key] = dst[i];
                }
            }
            // Saves once after every section is scanned, even if nothing changed.
            IniFile.SaveINI();
        }

        /// <summary>
        /// URLの内容をテキストで取得する(取得できなければ空文字)
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="isSjis">true:Shift-JISのページ</param>
        public static string GetHtmlText(string url, bool isSjis)
        {
            try
            {
                // Blocks on the download; error status codes, timeouts and refused connections all
                // throw, wrapped in AggregateException, and end in the catch.
                byte[] body = Http.GetByteArrayAsync(url).Result;
                // Code page 932 is Shift-JIS; all other pages are decoded as UTF-8.
                return (isSjis ? Encoding.GetEncoding(932) : Encoding.UTF8).GetString(body);
            }
            catch (Exception ex)
            {
                Utilities.Logger.LogWrite(Utilities.Logger.__FILE__, Utilities.Logger.__LINE__, "GetHtmlText() error {0} {1}", url, ex.Message);
                return "";
            }
        }

        /// <summary>
        /// ダウンロードページ(Vector)でバージョンを確認する
        /// </summary>
        /// <returns>false:ページを読めなかった</returns>
        public static bool CheckVersionVector(bool show)
        {
            // The URL comes from the COMMON section; a missing key gives an empty URL, which
            // CheckVersion reports as unreadable.
            return CheckVersion(IniFile.ReadValue("COMMON", "VectorUrl", ""), true, show);
        }

        /// <summary>
        /// ブログページでバージョンを確認する
        /// </summary>
        /// <returns>false:ページを読めなかった</returns>
        public static bool CheckVersionBlog(bool show)
        {
            // Same check against the blog URL, with the page decoded as UTF-8.
            return CheckVersion(IniFile.ReadValue("COMMON", "BlogUrl", ""), false, show);
        }

        private static bool CheckVersion(string url, bool isSjis, bool show)
        {
            // An empty URL skips the download, so no request is made and the result is false.
            string html = url == "" ? "" : GetHtmlText(url, isSjis);
            // Collects every "Ver x.y.z" on the page and keeps the highest by numeric comparison,
            // so Ver 1.10.0 beats Ver 1.4.2; with no match, Max over the reference type Version
            // returns null.
            Version newest = Regex.Matches(html, @"Ver\s*(\d+\.\d+\.\d+)").Select(x => new Version(x.Groups[1].Value)).Max();
            if (newest == null) return false;

            // A newer page version offers to open the page; otherwise the up-to-date message
            // appears only when show is true. True is returned whenever a version was found, newer
            // or not.
            if (newest > new Version(Version))
            {
                MessageDialog dlg = new MessageDialog(MainWnd, "ORSM", "新しいバージョン Ver" + newest + " があります。", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question, "ページを開きますか？");
                dlg.ShowDialog();
                if (dlg.Result == System.Windows.Forms.DialogResult.OK) ExecuteFile(url, "", MainWnd, true, false);
            }
            else if (show)
            {
                MessageDialog dlg = new MessageDialog(MainWnd, "ORSM", "最新のバージョン(Ver" + Version + ")です。");
                dlg.ShowDialog();
            }
            return true;
        }
    }
}
