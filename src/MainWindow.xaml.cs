/*
 * Resident main window that lists a folder's contents in tabs, which are read from and written
 * back to ORSM.ini, and opens the launcher, quick launcher and other screens from its menu. The
 * constructor loads settings and refuses a second instance unless multiple boot is allowed. It
 * then builds folder and launcher tabs from ini sections and installs the low-level keyboard and
 * mouse hooks the settings require. Hook callbacks turn launch keys, mouse long presses,
 * screen-corner entry and typed command words into OpenScreen calls or item execution, posted
 * through the Dispatcher. OpenChildFlag blocks these resident triggers while a child screen is
 * open, and closing removes the hooks and saves the command display position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.WindowsAPICodePack.Shell;

namespace ORSM
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック(常駐ウィンドウ)
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        private const string INI_FILENAME = "ORSM.ini";
        private const int WH_KEYBOARD_LL = 13;
        private const int WH_MOUSE_LL = 14;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_RBUTTONUP = 0x205;

        /// <summary>
        /// Signature shared by the low-level keyboard and mouse callbacks passed to
        /// SetWindowsHookEx.
        /// </summary>
        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc proc, IntPtr hMod, uint threadId);
        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hHook);
        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, IntPtr lParam);
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string moduleName);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the calling member's name when no name is given, so bindings
        /// to this window refresh.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // 他画面が開いていることを示すフラグ
        public int OpenChildFlag = 0;
        /// <summary>
        /// Bit values combined in OpenChildFlag; OpenByResident refuses to open while any bit is
        /// set (except the quick launcher bit when that window is minimized), and command input
        /// runs only when the flag is 0.
        /// </summary>
        public readonly int OPEN_QUICK_LAUNCHER = 1;
        public readonly int OPEN_OTHER = 2;
        public readonly int OPEN_CONFIG = 4;
        public readonly int OPEN_CONV = 8;

        // 多重起動された2つ目以降(設定を保存しない)
        public bool IsClone { get; set; } = false;
        public ConfigCommonData ConfigData { get; set; }
        // フォルダタブ
        public List<TabInfo> TabInfoList { get; set; } = new List<TabInfo>();
        // ランチャーのタブとアイテム
        public List<LaunchTabInfo> LaunchTabList { get; set; } = new List<LaunchTabInfo>();
        // 表示中のフォルダ
        public string CurrentPath { get; set; } = "";
        public LaunchFind FindDlg { get; set; } = null;
        public CommandDispDlg CmdDlg { get; set; } = null;

        private LauncherDialog LaunchDlg = null;
        private List<ItemData> FileList = new List<ItemData>();
        private KeyCodeKey KeyCode = new KeyCodeKey();
        private Mutex BootMutex = null;
        /// <summary>
        /// The delegates are kept in fields so the garbage collector does not free them while the
        /// native hooks still call them.
        /// </summary>
        private HookProc KeyHookDelegate = null;
        private HookProc MouseHookDelegate = null;
        /// <summary>
        /// Zero means the hook is not installed; Hook and UnHook test and reset these handles.
        /// </summary>
        private IntPtr KeyHookHandle = IntPtr.Zero;
        private IntPtr MouseHookHandle = IntPtr.Zero;
        // マウスボタン長押しタイマー
        private DispatcherTimer PressTimer = new DispatcherTimer();
        /// <summary>
        /// Which button-down message started PressTimer, so the tick knows whether the left or the
        /// right button was held.
        /// </summary>
        private int PressButton = 0;
        /// <summary>
        /// Whether the last mouse move was in a screen corner, so the launcher opens only on
        /// entering a corner, not on every move inside it.
        /// </summary>
        private bool IsInCorner = false;

        private string commandLaunchWord = "";

        /// <summary>
        /// コマンド起動の入力文字列(コマンド表示画面に表示して徐々に消す)
        /// </summary>
        public string CommandLaunchWord
        {
            get { return commandLaunchWord; }
            set
            {
                commandLaunchWord = value;
                // CmdDlg is still null while the constructor runs and after a cancelled start, so
                // only the backing field is updated then.
                if (CmdDlg == null) return;
                CmdDlg.lblCommand.Content = value;
                // An empty word just clears the label; a nonempty one is shown fully opaque and
                // the timer then fades it out.
                if (value == "") return;
                CmdDlg.lblCommand.Opacity = 1;
                CmdDlg.OpacityTimer.Start();
            }
        }

        public MainWindow()
        {
            InitializeComponent();

            // Registers code-page encodings, which .NET does not provide by default, before
            // anything reads the ini file.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // The ini file name is relative, so the current directory is set to the program folder
            // first.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            CmnProc.MainWnd = this;
            CmnProc.IniFile = new Utilities.IniFileOperation(INI_FILENAME);
            // Settings are loaded before the mutex check because MultipleBoot decides whether a
            // second instance may stay.
            ConfigData = new ConfigCommonData(this);

            // 多重起動の確認
            bool isFirst;
            // isFirst is false when another process already created the named mutex; such an
            // instance is marked as a clone.
            BootMutex = new Mutex(true, "ORSM", out isFirst);
            IsClone = !isFirst;
            if (IsClone && !ConfigData.MultipleBoot)
            {
                // CmdDlg stays null here, which Window_Closing uses to skip saving settings.
                Application.Current.Shutdown();
                return;
            }

            LoadTabInfoList();
            LoadLaunchTabList();

            CmdDlg = new CommandDispDlg();
            CmdDlg.Left = ConfigData.CmdDlgLeft;
            CmdDlg.Top = ConfigData.CmdDlgTop;
            if (ConfigData.CmdDisp) CmdDlg.Show();

            PressTimer.Tick += PressTimer_Tick;
            // The keyboard hook is needed for key-launch or command mode, the mouse hook for
            // long-press launches or corner display.
            Hook(ConfigData.IsKeyInputMode || ConfigData.IsCommandMode, ConfigData.MouseLaunch || ConfigData.MouseQuickLaunch || ConfigData.CornerDisp);

            SetMenuText();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (ConfigData.VersionCheck) CmnProc.CheckVersionVector(false);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Hooks are removed first, before any settings are saved or windows closed.
            UnHook(true, true);
            // 起動を中止した場合
            if (CmdDlg == null) return;

            ConfigData.CmdDlgLeft = (int)CmdDlg.Left;
            ConfigData.CmdDlgTop = (int)CmdDlg.Top;
            ConfigData.SaveCommondata();
            CmdDlg.Close();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// メニューの文字列を設定した言語にする
        /// </summary>
        private void SetMenuText()
        {
            foreach (MenuItem item in mainMenu.Items)
            {
                if (item.Tag != null) item.Header = Country.GetWord(item.Tag.ToString());
            }
        }

        /// <summary>
        /// iniファイルのセクション群(名前+3桁の番号)の一覧
        /// </summary>
        private List<string> GetSectionGroup(string section)
        {
            // Section names are stripped of brackets and must be the prefix plus exactly three
            // digits: for "Tab", "Tab007" matches, while "LaunchTab001" and "Tab07" do not.
            return CmnProc.IniFile.SecInfoList.Select(x => x.Name.Trim('[', ']')).Where(x => Regex.IsMatch(x, "^" + section + "[0-9]{3}$")).ToList();
        }

        /// <summary>
        /// フォルダタブをiniファイルから読み込む
        /// </summary>
        private void LoadTabInfoList()
        {
            foreach (string sec in GetSectionGroup("Tab"))
            {
                // Index comes from the digits after "Tab", e.g. "Tab012" gives 12, and is later
                // used to name the section written back.
                AddTabItem(new TabInfo()
                {
                    Index = int.Parse(sec.Substring(3)),
                    Name = CmnProc.IniFile.ReadValue(sec, "Name"),
                    Path = CmnProc.IniFile.ReadValue(sec, "Path"),
                    IsCheck = CmnProc.IniFile.ReadBoolValue(sec, "Visibility", true)
                });
            }

            // タブがなければプログラムのフォルダ
            if (TabInfoList.Count == 0) AddTab(AppContext.BaseDirectory);
            // With no tab sections, AddTab above creates and saves a tab for the program folder;
            // then a visible tab is made the selection.
            SelectVisibleTab();
        }

        /// <summary>
        /// ランチャーのタブとアイテムをiniファイルから読み込む
        /// </summary>
        private void LoadLaunchTabList()
        {
            foreach (string sec in GetSectionGroup("LaunchTab"))
            {
                LaunchTabInfo tab = new LaunchTabInfo()
                {
                    Name = CmnProc.IniFile.ReadValue(sec, "Name"),
                    IsVisibility = CmnProc.IniFile.ReadBoolValue(sec, "Visibility", true),
                    ItemList = new List<ItemInfo>()
                };
                // The TabItem is created here for the items to reference; this method does not add
                // it to any control.
                tab.Tab = new TabItem() { Header = tab.Name };

                // Items are read in number order while a PathNNN key exists, so a gap stops
                // reading: with Path000, Path001 and Path003, only two items load.
                for (int i = 0; CmnProc.IniFile.ReadValue(sec, "Path" + i.ToString("000"), null) != null; i++)
                {
                    ItemInfo item = new ItemInfo() { Tab = tab.Tab };
                    // Each name in item.Keys is used as an ItemInfo property; its ini key is the
                    // name plus the item number, and the property's current value is the default
                    // when the key is absent.
                    foreach (string key in item.Keys)
                    {
                        var prop = typeof(ItemInfo).GetProperty(key);
                        string value = CmnProc.IniFile.ReadValue(sec, key + i.ToString("000"), Convert.ToString(prop.GetValue(item)));
                        // bool properties become true only for "TRUE" in any letter case, and any
                        // other text gives false; every other property receives the raw string.
                        prop.SetValue(item, prop.PropertyType == typeof(bool) ? (object)(value.ToUpper() == "TRUE") : value);
                    }
                    item.Tooltip = item.Comment.Length > 0 ? item.Name + "\r\n" + item.Comment : item.Name;
                    tab.ItemList.Add(item);
                }
                LaunchTabList.Add(tab);
            }
        }

        /// <summary>
        /// フォルダタブを画面に追加する(非表示のタブは隠す)
        /// </summary>
        private void AddTabItem(TabInfo info)
        {
            info.Tab = new TabItem() { Header = info.Name, Visibility = info.IsCheck ? Visibility.Visible : Visibility.Collapsed };
            // The TabInfo and its TabItem are added together so TabInfoList can be searched by the
            // selected TabItem.
            TabInfoList.Add(info);
            tabFolder.Items.Add(info.Tab);
        }

        /// <summary>
        /// フォルダのタブを追加する
        /// </summary>
        private void AddTab(string path)
        {
            // The new index is one past the highest existing index, not the count, so a gap left
            // by a deleted tab cannot collide: indices 0 and 2 give 3.
            TabInfo info = new TabInfo()
            {
                Index = TabInfoList.Count == 0 ? 0 : TabInfoList.Max(x => x.Index) + 1,
                Name = Path.GetFileName(path.TrimEnd('\\')),
                Path = path
            };
            // Trailing backslashes are trimmed so "C:\Work\" is named "Work"; a drive root such as
            // "C:\" yields an empty name, so the full path is used instead.
            if (info.Name == "") info.Name = path;

            // The tab is saved to the ini file at once under its zero-padded section, e.g. index 3
            // writes "Tab003".
            string sec = "Tab" + info.Index.ToString("000");
            CmnProc.IniFile.WriteValue(sec, "Name", info.Name);
            CmnProc.IniFile.WriteValue(sec, "Path", info.Path);
            CmnProc.IniFile.WriteBoolValue(sec, "Visibility", true);

            AddTabItem(info);
            tabFolder.SelectedItem = info.Tab;
        }

        /// <summary>
        /// 選択中のタブが非表示なら表示中の先頭のタブを選択する
        /// </summary>
        private void SelectVisibleTab()
        {
            TabItem tab = tabFolder.SelectedItem as TabItem;
            if (tab == null || tab.Visibility != Visibility.Visible)
            {
                // If no tab is marked visible, FirstOrDefault gives null and the selection is
                // cleared.
                tabFolder.SelectedItem = TabInfoList.Where(x => x.IsCheck).Select(x => x.Tab).FirstOrDefault();
            }
        }

        private void tabFolder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tabs are matched by reference to their TabItem; a cleared selection finds nothing
            // and the list is left as it is.
            TabInfo info = TabInfoList.FirstOrDefault(x => x.Tab == tabFolder.SelectedItem);
            if (info == null) return;

            CurrentPath = info.Path;
            ReadFileList();
        }

        /// <summary>
        /// 選択中のタブでフォルダを開く
        /// </summary>
        private void OpenFolder(string path)
        {
            TabInfo info = TabInfoList.FirstOrDefault(x => x.Tab == tabFolder.SelectedItem);
            if (info != null)
            {
                // Navigating inside a tab changes that tab's stored folder, both in memory and in
                // the ini file.
                info.Path = path;
                CmnProc.IniFile.WriteValue("Tab" + info.Index.ToString("000"), "Path", path);
            }
            CurrentPath = path;
            ReadFileList();
        }

        /// <summary>
        /// 表示中のフォルダのファイル一覧を読み込む
        /// </summary>
        private void ReadFileList()
        {
            FileList.Clear();
            try
            {
                // Folders are listed before files; any exception, such as a missing or
                // inaccessible folder, is logged and leaves the entries read up to that point.
                foreach (string path in Directory.GetDirectories(CurrentPath).Concat(Directory.GetFiles(CurrentPath)))
                {
                    bool isDir = Directory.Exists(path);
                    // StrSize rounds up to whole KB: 1 byte and 1024 bytes both show "1 KB", 1025
                    // shows "2 KB", an empty file "0 KB"; folders show no size.
                    long size = isDir ? 0 : new FileInfo(path).Length;
                    FileList.Add(new ItemData()
                    {
                        Icon = CmnProc.GetIconImageSource(path, ShellThumbnailFormatOption.IconOnly, 16),
                        Path = path,
                        Name = Path.GetFileName(path),
                        UpdateDateTime = File.GetLastWriteTime(path).ToString("yyyy/MM/dd HH:mm"),
                        Type = isDir ? Country.GetWord("フォルダ") : Path.GetExtension(path),
                        Size = size,
                        StrSize = isDir ? "" : ((size + 1023) / 1024).ToString("#,0") + " KB"
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.Logger.LogWrite(Utilities.Logger.__FILE__, Utilities.Logger.__LINE__, "ReadFileList() error {0}", ex.Message);
            }
            // The same list object is assigned each time, so Refresh is needed for the view to
            // show its new contents.
            lstFile.ItemsSource = FileList;
            lstFile.Items.Refresh();
        }

        private void lstFile_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ItemData item = lstFile.SelectedItem as ItemData;
            if (item == null) return;

            // Folders open in the current tab; anything else is executed.
            if (Directory.Exists(item.Path))
            {
                OpenFolder(item.Path);
            }
            else
            {
                CmnProc.ExecuteFile(item.Path, "", this, true, false);
            }
        }

        private void menu_Click(object sender, RoutedEventArgs e)
        {
            // The clicked MenuItem's Name selects the screen, so menu item names must match the
            // names tested in OpenScreen.
            OpenScreen(((MenuItem)sender).Name);
        }

        /// <summary>
        /// メニューの画面を開く
        /// </summary>
        /// <param name="name">メニュー名</param>
        private void OpenScreen(string name)
        {
            if (name == "menuUp")
            {
                // At a drive root GetDirectoryName gives null, so nothing happens.
                string parent = Path.GetDirectoryName(CurrentPath);
                if (!string.IsNullOrEmpty(parent)) OpenFolder(parent);
            }
            else if (name == "menuSlideShow")
            {
                SlideShow wnd = new SlideShow(this, lstFile, FileList, lstFile.SelectedIndex);
                // The slide show is shown only when its constructor set Result; the list is reread
                // afterwards either way.
                if (wnd.Result) wnd.ShowDialog();
                ReadFileList();
            }
            else if (name == "menuRename")
            {
                RenameDlg wnd = new RenameDlg(this, lstFile.SelectedItems.Cast<ItemData>().Select(x => x.Path).ToArray());
                wnd.ShowDialog();
                ReadFileList();
            }
            else if (name == "menuConv")
            {
                new XConvDlg(this).Show();
            }
            else if (name == "menuLauncher")
            {
                // Only one launcher dialog exists at a time; the Closed handler clears the field
                // so the next request creates a new one.
                if (LaunchDlg == null)
                {
                    LaunchDlg = new LauncherDialog(this);
                    LaunchDlg.Closed += (s, e) => LaunchDlg = null;
                }
                LaunchDlg.Show();
                LaunchDlg.WindowState = WindowState.Normal;
                LaunchDlg.Activate();
            }
            else if (name == "menuQuickLauncher")
            {
                // FindDlg is created once and then reused; nothing in this method clears it.
                if (FindDlg == null) FindDlg = new LaunchFind(this);
                FindDlg.Show();
                FindDlg.WindowState = WindowState.Normal;
                FindDlg.Activate();
            }
            else if (name == "menuSystemFolder")
            {
                new LaunchFind().Show();
            }
            else if (name == "menuAddTab")
            {
                AddTab(CurrentPath);
            }
            else if (name == "menuTabList")
            {
                ItemListDialog wnd = new ItemListDialog(this);
                wnd.ShowDialog();
                // A cancelled dialog leaves the tabs unchanged.
                if (!wnd.IsOK) return;

                // 削除したタブと表示・非表示を反映
                foreach (TabItem tab in wnd.DeleteTabList) tabFolder.Items.Remove(tab);
                foreach (TabInfo info in TabInfoList)
                {
                    // Visibility is taken back from the ini file rather than from the dialog, then
                    // the selection moves off any tab that became hidden.
                    info.IsCheck = CmnProc.IniFile.ReadBoolValue("Tab" + info.Index.ToString("000"), "Visibility", true);
                    info.Tab.Visibility = info.IsCheck ? Visibility.Visible : Visibility.Collapsed;
                }
                SelectVisibleTab();
            }
            else if (name == "menuConfig")
            {
                new ConfigDialog(this).ShowDialog();
                // Menu words are reapplied so a changed language setting takes effect.
                SetMenuText();
            }
        }

        /// <summary>
        /// キーボード・マウスのフックを開始する
        /// </summary>
        public void Hook(bool keyboard, bool mouse)
        {
            // Each hook is installed only if not already present, so repeated calls add nothing;
            // thread id 0 hooks input for all threads on the desktop.
            if (keyboard && KeyHookHandle == IntPtr.Zero)
            {
                KeyHookDelegate = KeyboardHookProc;
                KeyHookHandle = SetWindowsHookEx(WH_KEYBOARD_LL, KeyHookDelegate, GetModuleHandle(null), 0);
            }
            if (mouse && MouseHookHandle == IntPtr.Zero)
            {
                MouseHookDelegate = MouseHookProc;
                MouseHookHandle = SetWindowsHookEx(WH_MOUSE_LL, MouseHookDelegate, GetModuleHandle(null), 0);
            }
        }

        /// <summary>
        /// キーボード・マウスのフックを終了する
        /// </summary>
        public void UnHook(bool keyboard, bool mouse)
        {
            // Handles are reset to zero so a later Hook call can install the hook again.
            if (keyboard && KeyHookHandle != IntPtr.Zero)
            {
                UnhookWindowsHookEx(KeyHookHandle);
                KeyHookHandle = IntPtr.Zero;
            }
            if (mouse && MouseHookHandle != IntPtr.Zero)
            {
                UnhookWindowsHookEx(MouseHookHandle);
                MouseHookHandle = IntPtr.Zero;
            }
        }

        private IntPtr KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // A negative nCode must be passed on unprocessed; the first field of the low-level
            // keyboard structure is the virtual-key code.
            if (nCode >= 0 && ((int)wParam == WM_KEYDOWN || (int)wParam == WM_SYSKEYDOWN) && HookKeyDown(Marshal.ReadInt32(lParam)))
            {
                // 起動キーは他のプログラムに渡さない
                return (IntPtr)1;
            }
            return CallNextHookEx(KeyHookHandle, nCode, wParam, lParam);
        }

        private IntPtr MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // The first two fields of the low-level mouse structure are the cursor's screen x and
            // y; the event is always passed on, so mouse input is observed but never blocked.
            if (nCode >= 0) HookMouse((int)wParam, Marshal.ReadInt32(lParam), Marshal.ReadInt32(lParam, 4));
            return CallNextHookEx(MouseHookHandle, nCode, wParam, lParam);
        }

        /// <summary>
        /// キー入力(起動キー・コマンド入力)
        /// </summary>
        /// <returns>true:起動キーとして処理した</returns>
        private bool HookKeyDown(int code)
        {
            // Code 0 never launches; if one code is set for several screens, the launcher wins
            // over the quick launcher, then the conversion screen.
            string name = code == 0 ? "" : code == ConfigData.KeyLaunch ? "menuLauncher"
                        : code == ConfigData.KeyLaunchFind ? "menuQuickLauncher" : code == ConfigData.KeyConv ? "menuConv" : "";
            // When a launch key matches with the required modifiers, the result of OpenByResident
            // decides whether the key is swallowed, and command input is skipped for that key.
            if (ConfigData.IsKeyInputMode && name != "" && IsModifierDown(ConfigData.CheckCtrl, ConfigData.CheckShift))
            {
                return OpenByResident(name);
            }
            // Command typing collects keys only while no child screen is open.
            if (ConfigData.IsCommandMode && OpenChildFlag == 0) InputCommand(code);
            return false;
        }

        /// <summary>
        /// コマンド入力：入力文字列がアイテムの実行コマンドと一致したら起動する
        /// </summary>
        private void InputCommand(int code)
        {
            string str;
            // Codes missing from the table or mapped to an empty string are ignored.
            if (!KeyCode.Dic.TryGetValue(code, out str) || str == "") return;

            // BACKSPACE on an empty word leaves it empty; without a match or the clear key the
            // word keeps growing.
            if (str == KeyCodeKey.COMMAND_CLEAR) CommandLaunchWord = "";
            else if (str == "BACKSPACE") CommandLaunchWord = CommandLaunchWord.Substring(0, Math.Max(0, CommandLaunchWord.Length - 1));
            else CommandLaunchWord += str;

            // The whole word is compared, ignoring case, with each item's CmdExec across all
            // launcher tabs in order, and the first match wins: keys giving n, o, t, e match an
            // item whose CmdExec is "Note".
            ItemInfo item = LaunchTabList.SelectMany(x => x.ItemList).FirstOrDefault(x => x.CmdExec != "" && string.Equals(x.CmdExec, CommandLaunchWord, StringComparison.OrdinalIgnoreCase));
            if (item == null) return;

            CommandLaunchWord = "";
            // Execution is posted to the Dispatcher so the hook callback returns at once instead
            // of waiting on a dialog or process start.
            Dispatcher.BeginInvoke(new Action(() => ExecuteCommand(item)));
        }

        /// <summary>
        /// コマンドに一致したアイテムを起動する(設定により確認する)
        /// </summary>
        private void ExecuteCommand(ItemInfo item)
        {
            if (ConfigData.CmdConfirmDlg)
            {
                MessageDialog dlg = new MessageDialog(this, "ORSM", "「" + item.Name + "」を起動します。", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                dlg.ShowDialog();
                if (dlg.Result != System.Windows.Forms.DialogResult.OK) return;
            }
            CmnProc.ExecuteFile(item.Path, item.Param, this, true, item.Admin);
        }

        /// <summary>
        /// マウス操作(ボタン長押し・画面の隅)
        /// </summary>
        private void HookMouse(int message, int x, int y)
        {
            // A new press records its button and restarts the timer with the configured
            // milliseconds; releasing either button stops it, so only a button held until the tick
            // counts.
            if (message == WM_LBUTTONDOWN || message == WM_RBUTTONDOWN)
            {
                PressButton = message;
                PressTimer.Interval = TimeSpan.FromMilliseconds(ConfigData.MouseLaunchTime);
                PressTimer.Start();
            }
            else if (message == WM_LBUTTONUP || message == WM_RBUTTONUP)
            {
                PressTimer.Stop();
            }
            else if (message == WM_MOUSEMOVE && ConfigData.CornerDisp)
            {
                // Both x and y must be at an edge: on a 1920 by 1080 display, (1919, 0) is a
                // corner, while (1919, 500) is not.
                bool isCorner = (x <= 0 || x >= CmnProc.DisplayWidth - 1) && (y <= 0 || y >= CmnProc.DisplayHeight - 1);
                // Opens only when the cursor enters a corner; IsInCorner is updated even when
                // opening is refused.
                if (isCorner && !IsInCorner) OpenByResident("menuLauncher");
                IsInCorner = isCorner;
            }
        }

        private void PressTimer_Tick(object sender, EventArgs e)
        {
            // The timer fires once per press; modifiers are checked when it fires, not when the
            // button went down.
            PressTimer.Stop();
            if (!IsModifierDown(ConfigData.CtrlMouseLaunch, ConfigData.ShiftMouseLaunch)) return;

            if (PressButton == WM_LBUTTONDOWN && ConfigData.MouseLaunch) OpenByResident("menuLauncher");
            else if (PressButton == WM_RBUTTONDOWN && ConfigData.MouseQuickLaunch) OpenByResident("menuQuickLauncher");
        }

        /// <summary>
        /// Ctrl・Shiftの同時押しが条件を満たすか
        /// </summary>
        private static bool IsModifierDown(bool needCtrl, bool needShift)
        {
            // A modifier that is not required passes in any state; either the left or the right
            // key satisfies one that is.
            return (!needCtrl || CmnProc.IsKeyDown(Key.LeftCtrl) || CmnProc.IsKeyDown(Key.RightCtrl))
                && (!needShift || CmnProc.IsKeyDown(Key.LeftShift) || CmnProc.IsKeyDown(Key.RightShift));
        }

        /// <summary>
        /// 常駐操作(キー・マウス)から画面を開く
        /// 入力画面が開いているときは開かない(最小化したクイックランチャーは戻す)
        /// </summary>
        /// <returns>true:開いた</returns>
        private bool OpenByResident(string name)
        {
            // A minimized quick launcher does not block: with OpenChildFlag 1 (only the quick
            // launcher open) the masked value is 0 and the screen opens, while with 3 the masked
            // value is 2 and it does not.
            bool isFindMinimized = FindDlg != null && FindDlg.WindowState == WindowState.Minimized;
            if ((isFindMinimized ? OpenChildFlag & ~OPEN_QUICK_LAUNCHER : OpenChildFlag) != 0) return false;

            // Opening is posted so it runs after the hook callback returns; true only means the
            // request was accepted.
            Dispatcher.BeginInvoke(new Action(() => OpenScreen(name)));
            return true;
        }
    }
}
