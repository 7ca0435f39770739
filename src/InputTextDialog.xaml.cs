/*
 * A reusable WPF input window with up to five labelled text fields, a tab header and checkboxes,
 * which each constructor reshapes for a different use: command entry, web search, item editing,
 * tab renaming or naming. Every constructor sets the OPEN_OTHER bit of the main window's
 * OpenChildFlag and clears its CommandLaunchWord, and Window_Closed clears that bit again.
 * IsCancel starts true and only btnOK_Click sets it false, so callers can read it after the window
 * closes to learn whether the input was accepted. SetHeight sizes the window from whichever
 * controls are visible, so it has to run after a constructor changes visibility.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ORSM
{
    /// <summary>
    /// InputTextDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class InputTextDialog : Window
    {
        /// <summary>
        /// Passed to ForceActive when the window loads. When it is 1, OK also saves the web-search
        /// checkbox states. Only the edit-mode constructor assigns it; otherwise it stays 0 unless
        /// a caller sets it.
        /// </summary>
        public int RunMode { get; set; } = 0;

        /// <summary>
        /// Set by every constructor and used afterwards to reach CommandLaunchWord and ConfigData.
        /// </summary>
        private MainWindow mainWnd = null;

        /// <summary>
        /// Forwarded to ForceActive on load. Only the edit-mode constructor changes it from true.
        /// </summary>
        private bool isClick = true;

        /// <summary>
        /// Collects the key strings of keys that CmnProc.IsFindStartKey accepts while the window
        /// has focus. It is reset to empty whenever a field wired to txt_GotFocus receives focus.
        /// </summary>
        public string KeyRireki { get; set; } = string.Empty;

        /// <summary>
        /// 入力Window位置決め
        /// </summary>
        private void SetPosition()
        {
            // Puts the window's top-left corner 200 left of and 100 above the mouse cursor in
            // screen coordinates. For example, a cursor at (150, 80) gives Left -50 and Top -20,
            // which are then clamped to 0.
            var px = System.Windows.Forms.Cursor.Position.X;
            var py = System.Windows.Forms.Cursor.Position.Y;
            this.Left = px - 200;
            this.Top = py - 100;
            // Only negative coordinates are clamped; the right and bottom edges are not checked.
            this.Left = (this.Left < 0) ? 0 : Left;
            this.Top = (this.Top < 0) ? 0 : Top;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes the window topmost without moving or resizing it, then activates it with the
            // mode and click flag chosen by the constructor.
            CmnProc.SetWindowPos(this, CmnProc.HWND_TOPMOST, 0, 0, 0, 0, CmnProc.SWP_NOMOVE | CmnProc.SWP_NOSIZE);
            CmnProc.ForceActive(this, this.RunMode, 0, CmnProc.HWND_TOPMOST, isClick, 10);
        }

        public void SetHeight()
        {
            // The height is built up from a base of 10, adding a fixed amount per visible label
            // row and checkbox row plus 25 at the end. A visible tab header subtracts 10. With
            // only lblTxt1 visible and no checkbox rows this gives 10+75+25 = 110, which the floor
            // below raises to 135.
            Height = 10;
            if (tabHead.Visibility == System.Windows.Visibility.Visible) Height -= 10;
            if (lblTxt1.Visibility == Visibility.Visible) Height += 75;
            if ( lblTxt2.Visibility == Visibility.Visible ) Height += 60;
            if (lblTxt3.Visibility == Visibility.Visible) Height += 60;
            if (lblTxt4.Visibility == Visibility.Visible) Height += 60;
            if (lblTxt5.Visibility == Visibility.Visible) Height += 60;
            if (chk1.Visibility == Visibility.Visible) Height += 50;
            if (chk10.Visibility == Visibility.Visible) Height += 40;
            Height += 25;
            // The minimum height keeps room for the buttons when few rows are shown.
            if (Height < 135) Height = 135;
        }

        /// <summary>
        /// キャンセルかどうか
        /// </summary>
        public bool IsCancel { get; set; } = true;

        /// <summary>
        /// 入力モード
        /// </summary>
        /// <param name="mainwnd"></param>
        /// <param name="str"></param>
        public InputTextDialog(MainWindow mainwnd, string str)
        {
            // Command mode: no tab header and only the first field visible. The window is centred
            // horizontally, e.g. a DisplayWidth of 1920 gives Left = 960 - 360 = 600, with a fixed
            // Top of 200.
            this.InitializeComponent();
            mainWnd = mainwnd;
            // The OR keeps the other bits of OpenChildFlag intact; Window_Closed removes only this
            // bit.
            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;
            mainWnd.CommandLaunchWord = "";
            this.Width = 720;
            tabHead.Visibility = Visibility.Collapsed;
            lblTxt1.Content = "コマンド設定";
            lblTxt2.Visibility = Visibility.Collapsed;
            lblTxt3.Visibility = Visibility.Collapsed;
            lblTxt4.Visibility = Visibility.Collapsed;
            lblTxt5.Visibility = Visibility.Collapsed;
            txt2.Visibility = Visibility.Collapsed;
            txt3.Visibility = Visibility.Collapsed;
            txt4.Visibility = Visibility.Collapsed;
            txt5.Visibility = Visibility.Collapsed;
            // Must come after the collapses above, because SetHeight reads visibility.
            SetHeight();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            txt1.Text = str;
            txt1.Focus();
            Left = CmnProc.DisplayWidth / 2 - Width / 2;
            Top = 200;
            this.DataContext = this;
        }

        /// <summary>
        /// WEB検索モード
        /// </summary>
        /// <param name="mainwnd"></param>
        public InputTextDialog(MainWindow mainwnd)
        {
            this.InitializeComponent();
            mainWnd = mainwnd;
            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;
            mainWnd.CommandLaunchWord = "";
            this.Width = 720;
            tabHead    .Visibility = Visibility.Collapsed;
            lblTxt1.Content = "検索ワード";
            lblTxt2.Content = "除外ワード";
            lblTxt3.Visibility = Visibility.Collapsed;
            txt3   .Visibility = Visibility.Collapsed;
            lblTxt4.Visibility = Visibility.Collapsed;
            txt4   .Visibility = Visibility.Collapsed;
            chk1.Visibility = Visibility.Visible;
            chk2.Visibility = Visibility.Visible;
            chk3.Visibility = Visibility.Visible;
            chk4.Visibility = Visibility.Visible;
            chk5.Visibility = Visibility.Visible;
            SetHeight();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            // The checkboxes start from the saved config. OK writes them back only when RunMode is
            // 1.
            chk1.IsChecked = mainwnd.ConfigData.WebSearch1;
            chk2.IsChecked = mainwnd.ConfigData.WebSearch2;
            chk3.IsChecked = mainwnd.ConfigData.WebSearch3;
            chk4.IsChecked = mainwnd.ConfigData.WebSearch4;
            chk5.IsChecked = mainwnd.ConfigData.WebSearch5;
            // The field is prefilled from the clipboard with CRLF pairs turned into spaces, e.g.
            // "foo\r\nbar" becomes "foo bar". The text is fully selected so that typing replaces
            // it.
            txt1.Text = Clipboard.GetText();
            txt1.Text = txt1.Text.Replace("\r\n", " ");
            txt1.Select(0, txt1.Text.Length);
            txt1.Focus();
            Left = CmnProc.DisplayWidth / 2 - Width / 2;
            Top = 200;
            this.DataContext = this;
        }

        /// <summary>
        /// 編集モード
        /// </summary>
        /// <param name="mainwnd"></param>
        /// <param name="item"></param>
        public InputTextDialog(MainWindow mainwnd, ItemInfo item, int mode = 0, bool isClick = true)
        {
            // Edit mode shows the tab header and the fifth field and fills all five fields from
            // the item.
            this.InitializeComponent();
            mainWnd = mainwnd;
            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;
            this.RunMode = mode;
            this.isClick = isClick;
            mainWnd.CommandLaunchWord = "";
            this.Width = 720;
            tabHead.Visibility = Visibility.Visible;
            tabItemName.Header = item.Tab.Header;
            lblTxt5.Visibility = Visibility.Visible;
            txt5.Visibility = Visibility.Visible;
            chk10.Visibility = Visibility.Visible;
            chk10.Content = "管理者として実行";
            chk11.Visibility = Visibility.Visible;
            chk11.Content = "クイックランチャーに表示しない";
            SetHeight();
            txt1.Text = item.Path;
            txt2.Text = item.Name;
            txt3.Text = item.Param;
            txt4.Text = item.Comment;
            txt5.Text = item.CmdExec;
            // Puts the caret at the end of the name so the user can append to it.
            txt2.Select(txt2.Text.Length, 0);
            txt2.Focus();
            chk10.IsChecked = item.Admin;
            // Inverted: a checked box means the item is hidden from the quick launcher.
            chk11.IsChecked = !item.QuickLauncherVisible;
            this.DataContext = this;
        }

        /// <summary>
        /// タブ名変更モード
        /// </summary>
        /// <param name="mainwnd"></param>
        /// <param name="item"></param>
        public InputTextDialog(MainWindow mainwnd, TabItem item)
        {
            this.InitializeComponent();
            mainWnd = mainwnd;
            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;
            mainWnd.CommandLaunchWord = "";
            // When the item is null, the constructor returns after only the flag and word updates,
            // so the XAML layout stays unchanged and SetHeight is not run. Window_Closed still
            // clears the flag.
            if (item == null) return;
            this.Width = 720;
            CmnProc.MoveWindow(this);
            txt1.Text = item.Header.ToString();
            lblTxt2.Visibility = Visibility.Collapsed;
            txt2   .Visibility = Visibility.Collapsed;
            lblTxt3.Visibility = Visibility.Collapsed;
            txt3   .Visibility = Visibility.Collapsed;
            lblTxt4.Visibility = Visibility.Collapsed;
            txt4   .Visibility = Visibility.Collapsed;
            SetHeight();
            lblTxt1.Content = "表示名";
            txt1.Text = item.Header.ToString();
            txt1.Select(txt1.Text.Length, 0);
            txt1.Focus();
            this.DataContext = this;
        }


        public InputTextDialog(MainWindow mainwnd, TabInfo item)
        {
            this.InitializeComponent();
            mainWnd = mainwnd;
            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;
            mainWnd.CommandLaunchWord = "";
            // As above, a null item leaves the XAML defaults. Here txt1, labelled as the path, is
            // not filled; only the name goes into txt2.
            if (item == null) return;
            this.Width = 720;
            CmnProc.MoveWindow(this);
            lblTxt3.Visibility = Visibility.Collapsed;
            txt3   .Visibility = Visibility.Collapsed;
            lblTxt4.Visibility = Visibility.Collapsed;
            txt4   .Visibility = Visibility.Collapsed;
            SetHeight();
            lblTxt1.Content = "パス";
            lblTxt2.Content = "表示名";
            txt2.Text = item.Name;
            txt2.Select(txt2.Text.Length, 0);
            txt2.Focus();
            this.DataContext = this;
        }

        public InputTextDialog(MainWindow mainwnd, string path, string name)
        {
            this.InitializeComponent();
            mainWnd = mainwnd;
            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;
            mainWnd.CommandLaunchWord = "";
            Width = 720;
            this.ResizeMode = ResizeMode.NoResize;
            lblTxt2.Visibility = Visibility.Collapsed;
            txt2.Visibility = Visibility.Collapsed;
            lblTxt3.Visibility = Visibility.Collapsed;
            txt3.Visibility = Visibility.Collapsed;
            lblTxt4.Visibility = Visibility.Collapsed;
            txt4.Visibility = Visibility.Collapsed;
            SetHeight();
            lblTxt1.Content = "名前";
            txt1.Text = name;
            // The path goes into txt2, which is collapsed above, so it is not shown while the name
            // is edited in txt1.
            txt2.Text = path;
            txt1.Select(txt1.Text.Length, 0);
            txt1.Focus();
            this.DataContext = this;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // In mode 1 each checkbox is copied into ConfigData and written to the COMMON section
            // of the ini file as the string "true" or "false".
            if ( RunMode == 1)
            {
                mainWnd.ConfigData.WebSearch1 = chk1.IsChecked.Value;
                mainWnd.ConfigData.WebSearch2 = chk2.IsChecked.Value;
                mainWnd.ConfigData.WebSearch3 = chk3.IsChecked.Value;
                mainWnd.ConfigData.WebSearch4 = chk4.IsChecked.Value;
                mainWnd.ConfigData.WebSearch5 = chk5.IsChecked.Value;
                CmnProc.IniFile.WriteValue("COMMON", "WebSearch1", mainWnd.ConfigData.WebSearch1 ? "true" : "false", false);
                CmnProc.IniFile.WriteValue("COMMON", "WebSearch2", mainWnd.ConfigData.WebSearch2 ? "true" : "false", false);
                CmnProc.IniFile.WriteValue("COMMON", "WebSearch3", mainWnd.ConfigData.WebSearch3 ? "true" : "false", false);
                CmnProc.IniFile.WriteValue("COMMON", "WebSearch4", mainWnd.ConfigData.WebSearch4 ? "true" : "false", false);
                CmnProc.IniFile.WriteValue("COMMON", "WebSearch5", mainWnd.ConfigData.WebSearch5 ? "true" : "false", false);
            }
            // This is the only place IsCancel becomes false, so every other way of closing reports
            // a cancel.
            IsCancel = false;
            mainWnd.CommandLaunchWord = "";
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves IsCancel at its initial true.
            mainWnd.CommandLaunchWord = "";
            this.Close();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The handler runs at window level during the preview pass, so Escape and Return act
            // from any field. Escape behaves like Cancel.
            if (e.Key == Key.Escape)
            {
                mainWnd.CommandLaunchWord = "";
                this.Close();
            }
            else if (e.Key == Key.Return)
            {
                // Return submits as OK would. The null arguments are harmless because btnOK_Click
                // does not read them.
                btnOK_Click(null, null);
            }
            else if (CmnProc.IsFindStartKey(e.Key))
            {
                this.KeyRireki += CmnProc.GetKeyStr(e.Key);
            }
        }

        private void txt3_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Accepts only file drops and shows the copy cursor. Marking the event handled stops
            // the TextBox's own drag handling from overriding the effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        private void txt3_PreviewDrop(object sender, DragEventArgs e)
        {
            // Each dropped path is appended to txt3, separated by single spaces, e.g. "-a" plus
            // files a and b gives "-a a b". Paths are not quoted.
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null) return;
            foreach (string file in files)
            {
                if (txt3.Text.Length > 0) txt3.Text += " ";
                txt3.Text += file;
            }
        }

        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Starts a fresh key history each time focus moves into a field.
            KeyRireki = "";
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            // Clears only the OPEN_OTHER bit and leaves the other bits set.
            CmnProc.MainWnd.OpenChildFlag &= ~CmnProc.MainWnd.OPEN_OTHER;
        }
    }
}
