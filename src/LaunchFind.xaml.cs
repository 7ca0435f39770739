/*
 * A quick-launcher window that lists launcher items from the main window's visible tabs, filtered
 * by a typed word, or lists the system special folders instead. Three constructors pick the mode:
 * one with a key that seeds the search word, one with only the main window that lists every
 * quick-launcher item, and a parameterless one for special folders. Each constructor sets the
 * OPEN_QUICK_LAUNCHER bit in the main window's OpenChildFlag, and Window_Closed clears it. Key
 * presses and clicks launch the selection through CmnProc.ExecuteFile, then close or minimize
 * according to ConfigData. Edits and deletes change MainWnd.LaunchTabList, are saved through a
 * LauncherDialog, and the shown list is then rebuilt and filtered again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.WindowsAPICodePack.Shell;
using System.Windows.Threading;

namespace ORSM
{
    /// <summary>
    /// 独自ライブラリ起動
    /// </summary>
    public partial class LaunchFind : Window, INotifyPropertyChanged
    {
        //アイテムリストを保持するリスト
        private List<LaunchTabInfo> LaunchTabList;

        /// <summary>
        /// DataContext is set to this window, so bindings in the view can listen to this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the calling member's name when a handler is attached; the
        /// null check avoids invoking an empty delegate.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Backing list bound to LaunchFindList. It is cleared and refilled in place, and a
        /// List&lt;T&gt; raises no change notifications, so every rebuild is followed by
        /// Items.Refresh.
        /// </summary>
        private List<ItemInfo> FindList = new List<ItemInfo>();
        /// <summary>
        /// Initial search text taken from the key that opened the window.
        /// </summary>
        private string Word = string.Empty;
        /// <summary>
        /// Launcher dialog this window was opened from; it may be null, and ModifyItem, DeleteItem
        /// and RenameDisp create one on demand.
        /// </summary>
        public LauncherDialog LaunchWnd { get; set; } = null;
        private MainWindow MainWnd = null;
        /// <summary>
        /// True only in the parameterless constructor; it switches filtering to the folder list and
        /// disables edit, delete and F1 help.
        /// </summary>
        private bool isSpecialFolder = false;
        /// <summary>
        /// Set by the first timer tick; Enter does nothing until then, so it cannot launch anything
        /// during the first 100 ms after load.
        /// </summary>
        bool isInit = false;
        //非常駐ウィンドウ監視タイマー
        private DispatcherTimer LaunchTimer = null;
        /// <summary>
        /// Cleared around modal dialogs and launches so the polling timer does not push this window
        /// above them.
        /// </summary>
        private bool IsTopMost = true;
        /// <summary>
        /// Set while the rename dialog is open, which stops Polling from raising this window over
        /// it.
        /// </summary>
        public bool IsOpenChild = false;

        public LaunchFind(MainWindow mainWnd, LauncherDialog wnd, Key key = Key.None)
        {
            InitializeComponent();

            MainWnd = mainWnd;
            // A clone main window gets no context menu, and edit and delete are disabled;
            // ModifyItem and DeleteItem also return early on IsClone, so the keys do nothing
            // either.
            if (mainWnd.IsClone)
            {
                contextMenu.Visibility = Visibility.Collapsed;
                menuModifyLauncher.IsEnabled = false;
                menuDeleteItem.IsEnabled = false;
            }

            //カーソル位置にウィンドウを開く
            int X = System.Windows.Forms.Cursor.Position.X;
            int Y = System.Windows.Forms.Cursor.Position.Y;

            // Opens at the cursor; if the window would run past the display width it moves left,
            // leaving a 30 px margin. Example: DisplayWidth 1920, Width 400, X 1700 gives 2100 >
            // 1920, so Left = 1920 - 430 = 1490.
            Left = X;
            if (X + this.Width > CmnProc.DisplayWidth) Left = CmnProc.DisplayWidth - (this.Width + 30);

            Top = Y;
            // Same clamp for the bottom edge, with a 50 px margin instead.
            if (Y + this.Height > CmnProc.DisplayHeight) Top = CmnProc.DisplayHeight - (this.Height + 50);

            LaunchWnd = wnd;

            // OR sets only this window's bit and keeps any other child-window bits.
            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_QUICK_LAUNCHER;

            mainWnd.CommandLaunchWord = "";
            Word = CmnProc.GetKeyStr(key);

            // Shares the main window's list object, so items edited here are edited there too.
            LaunchTabList = MainWnd.LaunchTabList;

            foreach (var LaunchTab in LaunchTabList)
            {
                if (!LaunchTab.IsVisibility)
                {
                    continue;
                }

                foreach (var item in LaunchTab.ItemList)
                {
                    if (!item.QuickLauncherVisible)
                    {
                        continue;
                    }

                    // Stamps the owning tab on each item; DeleteItem uses it to find which tab's
                    // ItemList to remove from.
                    item.Tab = LaunchTab.Tab;

                    // Media files show a thumbnail and everything else shows an icon, both at 32
                    // px.
                    ShellThumbnailFormatOption format = ShellThumbnailFormatOption.IconOnly;
                    if (CmnProc.IsMediaFile(item.Path)) format = ShellThumbnailFormatOption.ThumbnailOnly;
                    item.Icon = CmnProc.GetIconImageSource(item.Path, format, 32);

                    // Case-insensitive substring match on Name, then DispName, then Comment;
                    // continue adds each item at most once. An empty Word matches every item,
                    // since IndexOf of an empty string returns 0.
                    if (item.Name.ToLower().IndexOf(Word.ToLower()) >= 0)
                    { FindList.Add(item); continue; }
                    if (item.DispName.ToLower().IndexOf(Word.ToLower()) >= 0)
                    { FindList.Add(item); continue; }
                    if (item.Comment.ToLower().IndexOf(Word.ToLower()) >= 0)
                    { FindList.Add(item); continue; }
                }
            }

            LaunchFindList.ItemsSource = FindList;

            DataContext = this;
            txtWord.Text = Word;

            txtWord.Focus();

        }

        /// <summary>
        /// Selects the first row, forces the window to the foreground as topmost, and only then
        /// starts the polling timer that enables Enter.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LaunchFindList.SelectedIndex = 0;

            //フォアグラウンドに移動
            CmnProc.ForceActive(this, 2, 30, CmnProc.HWND_TOPMOST, true);

            SetupTimer();
        }

        /// <summary>
        /// 常駐アプリから起動
        /// </summary>
        /// <param name="wnd"></param>
        public LaunchFind(MainWindow wnd)
        {
            InitializeComponent();

            MainWnd = wnd;

            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_QUICK_LAUNCHER;

            if (MainWnd.IsClone) contextMenu.Visibility = Visibility.Collapsed;

            //カーソル位置にウィンドウを開く
            int X = System.Windows.Forms.Cursor.Position.X;
            int Y = System.Windows.Forms.Cursor.Position.Y;

            Left = X;
            if (X + this.Width > CmnProc.DisplayWidth) Left = CmnProc.DisplayWidth - (this.Width + 30);

            Top = Y;
            if (Y + this.Height > CmnProc.DisplayHeight) Top = CmnProc.DisplayHeight - (this.Height + 50);

            LaunchTabList = MainWnd.LaunchTabList;

            foreach (var LaunchTab in LaunchTabList)
            {
                if (!LaunchTab.IsVisibility)
                {
                    continue;
                }

                foreach (var item in LaunchTab.ItemList)
                {
                    if (!item.QuickLauncherVisible)
                    {
                        continue;
                    }

                    ShellThumbnailFormatOption format = ShellThumbnailFormatOption.IconOnly;
                    if (CmnProc.IsMediaFile(item.Path)) format = ShellThumbnailFormatOption.ThumbnailOnly;
                    item.Icon = CmnProc.GetIconImageSource(item.Path, format, 32);

                    item.Tab = LaunchTab.Tab;
                    FindList.Add(item);
                }
            }

            LaunchFindList.ItemsSource = FindList;

            DataContext = this;
            txtWord.Focus();

        }

        /// <summary>
        /// 常駐アプリからシステムフォルダリストを起動
        /// </summary>
        public LaunchFind()
        {
            InitializeComponent();

            MainWnd = CmnProc.MainWnd;

            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_QUICK_LAUNCHER;

            isSpecialFolder = true;

            contextMenu.Visibility = Visibility.Collapsed;

            Title = "システムフォルダ一覧";

            //カーソル位置にウィンドウを開く
            int X = System.Windows.Forms.Cursor.Position.X;
            int Y = System.Windows.Forms.Cursor.Position.Y;

            Left = X;
            if (X + this.Width > CmnProc.DisplayWidth) Left = CmnProc.DisplayWidth - (this.Width + 30);

            Top = Y;
            if (Y + this.Height > CmnProc.DisplayHeight) Top = CmnProc.DisplayHeight - (this.Height + 50);

            CreateSpecialFolderList();

            LaunchFindList.ItemsSource = FindList;

            DataContext = this;
            txtWord.Focus();

        }

        /// <summary>
        /// Polls every 100 ms; Closing stops the timer so it no longer ticks after the window goes
        /// away.
        /// </summary>
        private void SetupTimer()
        {
            LaunchTimer = new DispatcherTimer();
            LaunchTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            LaunchTimer.Tick += new EventHandler(Polling);
            LaunchTimer.Start();
            Closing += new System.ComponentModel.CancelEventHandler(StopTimer);
        }

        /// <summary>
        /// While not minimized, each tick restores topmost order without moving or resizing, but
        /// only when OpenChildFlag is zero, no rename dialog is open and no modal dialog has
        /// cleared IsTopMost. The first such tick sets isInit.
        /// </summary>
        private void Polling(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized) return;

            
            //常駐ウィンドウが非表示なら最前面に移動
            if (CmnProc.MainWnd.OpenChildFlag == 0 && !IsOpenChild && IsTopMost) CmnProc.SetWindowPos(this, CmnProc.HWND_TOPMOST, 0, 0, 0, 0
                                                                        , CmnProc.SWP_NOMOVE | CmnProc.SWP_NOSIZE);

            isInit = true;
        }

        private void StopTimer(object sender, EventArgs e)
        {
            if (LaunchTimer != null) LaunchTimer.Stop();
        }

        /// <summary>
        /// Ctrl+R is checked before the modifier filters below, which would otherwise swallow it.
        /// Shift with any key is ignored, and Ctrl is ignored except with Enter, where Ctrl+Enter
        /// launches but keeps the window as it is.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.R)
            {
                if (CmnProc.IsKeyDown(Key.LeftCtrl) || CmnProc.IsKeyDown(Key.RightCtrl))
                {
                    RenameDisp();
                    e.Handled = true;
                    return;
                }
            }

            //Shiftキー
            if (CmnProc.IsKeyDown(Key.LeftShift) || CmnProc.IsKeyDown(Key.RightShift)) return;
            
            //Ctrlキー
            if ((CmnProc.IsKeyDown(Key.LeftCtrl) || CmnProc.IsKeyDown(Key.RightCtrl)) && e.Key != Key.Return) return;

            // Number of rows that Page Up and Page Down move.
            int pageOffset = 15;
            //ESCで閉じる
            if (e.Key == Key.Escape)
            {
                // With FindEscClose the window closes; otherwise it minimizes, clears the search
                // and goes back to the first row.
                if (MainWnd.ConfigData.FindEscClose)
                {
                    Close();
                }
                else
                {
                    WindowState = WindowState.Minimized;
                    txtWord.Text = string.Empty;
                    LaunchFindList.SelectedIndex = 0;
                }
            }
            else if (e.Key == Key.Up)
            {
                // Moves up one row and stops at 0; an index of -1 also becomes 0.
                LaunchFindList.SelectedIndex = LaunchFindList.SelectedIndex <= 0 ? 0 : --LaunchFindList.SelectedIndex;
                LaunchFindList.ScrollIntoView(LaunchFindList.SelectedItem);
            }
            else if (e.Key == Key.Down)
            {
                // Moves down one row and stops at the last index; with an empty list this sets -1.
                LaunchFindList.SelectedIndex = LaunchFindList.SelectedIndex >= LaunchFindList.Items.Count - 1 ? LaunchFindList.Items.Count - 1 : ++LaunchFindList.SelectedIndex;
                LaunchFindList.ScrollIntoView(LaunchFindList.SelectedItem);
            }
            else if (e.Key == Key.Home)
            {
                LaunchFindList.SelectedIndex = 0;
                LaunchFindList.ScrollIntoView(LaunchFindList.SelectedItem);
            }
            else if (e.Key == Key.End)
            {
                LaunchFindList.SelectedIndex = LaunchFindList.Items.Count - 1;
                LaunchFindList.ScrollIntoView(LaunchFindList.SelectedItem);
            }
            else if (e.Key == Key.Prior)
            {
                // Example: index 20 goes to 5, while index 10 goes to 0 because 10 - 15 is not
                // positive.
                LaunchFindList.SelectedIndex = (LaunchFindList.SelectedIndex - pageOffset) > 0 ? LaunchFindList.SelectedIndex - pageOffset : 0;
                LaunchFindList.ScrollIntoView(LaunchFindList.SelectedItem);
            }
            else if (e.Key == Key.Next)
            {
                // Example: index 10 in 20 rows gives 25, which is not below 20, so the last index,
                // 19, is selected.
                LaunchFindList.SelectedIndex = (LaunchFindList.SelectedIndex + pageOffset) < LaunchFindList.Items.Count ? LaunchFindList.SelectedIndex + pageOffset : LaunchFindList.Items.Count - 1;
                LaunchFindList.ScrollIntoView(LaunchFindList.SelectedItem);
            }
            //F2(編集)キー
            else if (e.Key == Key.F2)
            {
                ModifyItem();
            }
            //Deleteキー
            else if (e.Key == Key.Delete)
            {
                DeleteItem();
            }
            //F1キー
            else if (e.Key == Key.F1)
            {
                // Help is skipped when the F1Help setting is on or in special-folder mode;
                // otherwise the dialog is shown modally with IsTopMost off.
                if (MainWnd.ConfigData.F1Help || isSpecialFolder) return;
                string descript = CmnProc.GetInfoMessage("■クイックランチャー画面");
                InformationDialog wnd = new InformationDialog("操作方法", descript);
                IsTopMost = false;
                wnd.ShowDialog();
                wnd = null;
                IsTopMost = true;
                e.Handled = true;
            }
            //Enterキー
            else if (e.Key == Key.Return)
            {
                // Ignored before the first timer tick or when nothing is selected.
                if (!isInit || LaunchFindList.SelectedIndex == -1) return;

                bool isLaunchError = false;
                // Every selected item is attempted even after one fails; any failure leaves the
                // window open so the user can retry.
                foreach (var item in LaunchFindList.SelectedItems)
                {
                    bool fg = true;
                    IsTopMost = false;
                    if (item != null) fg = CmnProc.ExecuteFile(((ItemInfo)item).Path, ((ItemInfo)item).Param, this, true, ((ItemInfo)item).Admin);//起動できない場合は閉じない
                    IsTopMost = true;
                    if (!fg)
                    {
                        isLaunchError = true;
                    }
                }
                if (isLaunchError) return;

                // Ctrl held means keep the window open for further launches.
                if ((Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) > 0 || (Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) > 0)
                {
                    return;
                }
                // With FindClose the parent launcher closes as well; its FindDlg is cleared first
                // so it no longer refers to this closing window.
                if (MainWnd.ConfigData.FindClose)
                {
                    if (LaunchWnd != null)
                    {
                        LaunchWnd.FindDlg = null;
                        LaunchWnd.Close();
                    }
                    Close();
                }
                else
                {
                    WindowState = WindowState.Minimized;
                    txtWord.Text = string.Empty;
                    LaunchFindList.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Gathers the paths of all selected items in selection order and passes them to RenameDlg,
        /// shown modally with IsOpenChild set so polling leaves it on top.
        /// </summary>
        private void RenameDisp()
        {
            if (LaunchFindList.SelectedItems.Count > 0)
            {
                string[] selectPaths = new string[LaunchFindList.SelectedItems.Count];
                for (int i = 0; i < LaunchFindList.SelectedItems.Count; i++)
                {
                    selectPaths[i] = ((ItemInfo)LaunchFindList.SelectedItems[i]).Path;
                }
                RenameDlg wnd = new RenameDlg(CmnProc.MainWnd, selectPaths);
                IsOpenChild = true;
                wnd.ShowDialog();
                IsOpenChild = false;
                wnd = null;

                if (LaunchWnd == null) LaunchWnd = new LauncherDialog(CmnProc.MainWnd);
            }
        }


        /// <summary>
        /// Launches only the row at SelectedIndex, not the whole multi-selection, then closes or
        /// minimizes like Enter; a failed launch keeps the window.
        /// </summary>
        private void StackPanel_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (LaunchFindList.SelectedIndex == -1) return;

            ItemInfo item = LaunchFindList.Items[LaunchFindList.SelectedIndex] as ItemInfo;
            {
                bool fg = true;
                IsTopMost = false;
                if (item != null) fg = CmnProc.ExecuteFile(item.Path, item.Param, this, true, item.Admin);//起動できない場合は閉じない
                IsTopMost = true;
                if (!fg) return;

                if (MainWnd.ConfigData.FindClose)
                {
                    if (LaunchWnd != null)
                    {
                        LaunchWnd.FindDlg = null;
                        LaunchWnd.Close();
                    }
                    Close();
                }
                else
                {
                    WindowState = WindowState.Minimized;
                    txtWord.Text = string.Empty;
                    LaunchFindList.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Shift or Ctrl clicks are ignored here, so extending a multi-selection with the mouse
        /// launches nothing.
        /// </summary>
        private void Window_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //Shiftキー
            if (CmnProc.IsKeyDown(Key.LeftShift) || CmnProc.IsKeyDown(Key.RightShift)) return;

            //Ctrlキー
            if (CmnProc.IsKeyDown(Key.LeftCtrl) || CmnProc.IsKeyDown(Key.RightCtrl)) return;

            if (LaunchFindList.SelectedIndex == -1) return;

            ItemInfo item = LaunchFindList.Items[LaunchFindList.SelectedIndex] as ItemInfo;
            {
                bool fg = true;
                IsTopMost = false;
                if (item != null) fg = CmnProc.ExecuteFile(item.Path, item.Param, this, true, item.Admin);
                IsTopMost = true;
                if (!fg) return;

                if (MainWnd.ConfigData.FindClose)
                {
                    if (LaunchWnd != null)
                    {
                        LaunchWnd.FindDlg = null;
                        LaunchWnd.Close();
                    }
                    Close();
                }
                else
                {
                    WindowState = WindowState.Minimized;
                    txtWord.Text = string.Empty;
                    LaunchFindList.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Clears the back references held by the main and launcher windows; the AND with the
        /// complement removes only the OPEN_QUICK_LAUNCHER bit.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (MainWnd != null) MainWnd.FindDlg = null;

            if (LaunchWnd != null) LaunchWnd.FindDlg = null;
            MainWnd.CommandLaunchWord = "";
            CmnProc.MainWnd.OpenChildFlag &= ~(CmnProc.MainWnd.OPEN_QUICK_LAUNCHER);
            Close();
        }

        /// <summary>
        /// Dispatches on the MenuItem's Name, so these strings must match the names given in the
        /// view.
        /// </summary>
        private void menu_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null) return;

            if (item.Name == "menuModifyLauncher")
            {
                ModifyItem();
            }
            else if (item.Name == "menuRename")
            {
                RenameDisp();
            }
            else if (item.Name == "menuDeleteItem")
            {
                DeleteItem();
            }
        }

        /// <summary>
        /// Normal mode rebuilds from all visible tabs with the current text. Special-folder mode
        /// regenerates the folder list and filters it only when text is present.
        /// </summary>
        private void txtWord_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isSpecialFolder)
            {
                FindList.Clear();
                foreach (var LaunchTab in LaunchTabList)
                {
                    if (!LaunchTab.IsVisibility)
                    {
                        continue;
                    }

                    foreach (var item in LaunchTab.ItemList)
                    {
                        // Here Tab is stamped before the visibility check, so hidden items get
                        // their tab too.
                        item.Tab = LaunchTab.Tab;

                        if (!item.QuickLauncherVisible)
                        {
                            continue;
                        }
                        if (item.Name.ToLower().IndexOf(txtWord.Text.ToLower()) >= 0)
                        { FindList.Add(item); continue; }
                        if (item.DispName.ToLower().IndexOf(txtWord.Text.ToLower()) >= 0)
                        { FindList.Add(item); continue; }
                        if (item.Comment.ToLower().IndexOf(txtWord.Text.ToLower()) >= 0)
                        { FindList.Add(item); continue; }
                    }
                }
            }
            else
            {
                CreateSpecialFolderList();

                if (txtWord.Text.Length > 0)
                {
                    // Snapshot taken because FindList is cleared and refilled from these same
                    // items.
                    ItemInfo[] itemList = FindList.ToArray();
                    FindList.Clear();
                    foreach (var item in itemList)
                    {
                        if (item.Name.ToLower().IndexOf(txtWord.Text.ToLower()) >= 0)
                        { FindList.Add(item); continue; }
                        if (item.DispName.ToLower().IndexOf(txtWord.Text.ToLower()) >= 0)
                        { FindList.Add(item); continue; }
                        if (item.Comment.ToLower().IndexOf(txtWord.Text.ToLower()) >= 0)
                        { FindList.Add(item); continue; }
                    }
                }
            }
            LaunchFindList.ItemsSource = FindList;
            LaunchFindList.Items.Refresh();
            DataContext = this;
            // Puts the caret at the end so further typing appends to the word.
            txtWord.Select(txtWord.Text.Length, 0);

            LaunchFindList.SelectedIndex = 0;
        }

        /// <summary>
        /// 特殊フォルダリストの作成
        /// </summary>
        private void CreateSpecialFolderList()
        {
            FindList.Clear();
            // Folders with no path on this system are skipped. Paths are de-duplicated because
            // enum aliases share a value and different folders can resolve to the same path; the
            // first name seen is kept.
            foreach (Environment.SpecialFolder fol in Enum.GetValues(typeof(Environment.SpecialFolder)))
            {
                string name = Enum.GetName(typeof(Environment.SpecialFolder), fol);

                ShellThumbnailFormatOption format = ShellThumbnailFormatOption.IconOnly;

                var item = new ItemInfo()
                {
                    Path = Environment.GetFolderPath(fol)
                };
                if (item.Path == "") continue;

                //重複チェック
                ItemInfo chkItem = FindList.Where(x => x.Path == item.Path).FirstOrDefault();
                if (chkItem != null)
                {
                    //重複していたらスキップ
                    continue;
                }

                // Folders always use IconOnly, with no media-thumbnail check.
                item.Icon = CmnProc.GetIconImageSource(item.Path, format, 32);
                item.Name = name;

                FindList.Add(item);
            }
        }

        /// <summary>
        /// アイテムの編集
        /// </summary>
        private void ModifyItem()
        {
            // Writes the dialog's fields into the selected item, saves through LaunchWnd, then
            // rebuilds the list and reselects the same object.
            if (MainWnd.IsClone || isSpecialFolder) return;

            ItemInfo SelItem = LaunchFindList.SelectedItem as ItemInfo;
            if (SelItem == null) return;

            var wnd = new InputTextDialog(MainWnd, SelItem, 0, true);
            wnd.Title = "アイテムの編集";
            IsTopMost = false;
            wnd.ShowDialog();
            if (!wnd.IsCancel)
            {
                SetEditItem(wnd, SelItem);

                if (LaunchWnd == null) LaunchWnd = new LauncherDialog(MainWnd);
                // Assigns the shared list back to the main window before saving.
                MainWnd.LaunchTabList = LaunchTabList;
                LaunchWnd.SaveItemList();

                RefreshItemList();
                LaunchFindList.SelectedItem = SelItem;

            }
            wnd = null;
            IsTopMost = true;
        }

        /// <summary>
        /// アイテムの編集内容を反映する
        /// </summary>
        public static void SetEditItem(InputTextDialog wnd, ItemInfo SelItem)
        {
            SelItem.Path = wnd.txt1.Text;

            ShellThumbnailFormatOption format = ShellThumbnailFormatOption.IconOnly;
            if (CmnProc.IsMediaFile(SelItem.Path)) format = ShellThumbnailFormatOption.ThumbnailOnly;
            SelItem.Icon = CmnProc.GetIconImageSource(SelItem.Path, format, 32);

            SelItem.Name = wnd.txt2.Text;
            // An empty name falls back to the path, and DispName keeps the first 11 characters.
            // Example: "Visual Studio Code" becomes "Visual Stud".
            SelItem.Name = SelItem.Name.Length > 0 ? SelItem.Name : SelItem.Path;
            SelItem.DispName = SelItem.Name.Length > 11 ? SelItem.Name.Substring(0, 11) : SelItem.Name;
            SelItem.Param = wnd.txt3.Text;
            SelItem.Comment = wnd.txt4.Text;
            SelItem.CmdExec = wnd.txt5.Text;
            SelItem.Admin = wnd.chk10.IsChecked.Value;
            SelItem.QuickLauncherVisible = !wnd.chk11.IsChecked.Value;
            // The tooltip adds the comment on a second line only when the comment is non-empty.
            SelItem.Tooltip = SelItem.Comment.Length > 0 ? SelItem.Name + "\r\n" + SelItem.Comment : SelItem.Name;
        }

        /// <summary>
        /// アイテムを削除する
        /// </summary>
        private void DeleteItem()
        {
            // After OK in the confirmation, finds the owning tab through the Tab stamped on the
            // item, removes the item from the main window's list, then saves and refreshes both
            // this list and the launcher's.
            if (MainWnd.IsClone || isSpecialFolder) return;

            ItemInfo SelItem = LaunchFindList.SelectedItem as ItemInfo;
            if (SelItem == null) return;

            string mes = "「" + SelItem.Name + "」を削除します";
            var wnd = new MessageDialog(this, "ORSM", mes, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
            IsTopMost = false;
            wnd.ShowDialog();
            if (wnd.Result == System.Windows.Forms.DialogResult.OK)
            {
                LaunchTabInfo LaunchTab = LaunchTabList.Where(x => x.Tab == SelItem.Tab).FirstOrDefault();
                int idx = MainWnd.LaunchTabList.IndexOf(LaunchTab);
                MainWnd.LaunchTabList[idx].ItemList.Remove(SelItem);

                RefreshItemList();
                if (LaunchWnd == null) LaunchWnd = new LauncherDialog(MainWnd);
                LaunchWnd.SaveItemList();
                LaunchWnd.RefreshItemList();
            }
            wnd = null;
            IsTopMost = true;
        }

        /// <summary>
        /// Adds every item of every tab, hidden ones included, then runs the text-change filter,
        /// which rebuilds FindList with visibility and the current word applied.
        /// </summary>
        private void RefreshItemList()
        {
            FindList.Clear();

            LaunchTabList = MainWnd.LaunchTabList;

            foreach (var LaunchTab in LaunchTabList)
            {
                foreach (var item in LaunchTab.ItemList)
                {
                    item.Tab = LaunchTab.Tab;
                    FindList.Add(item);
                }
            }

            LaunchFindList.ItemsSource = FindList;
            LaunchFindList.Items.Refresh();
            DataContext = this;

            txtWord_TextChanged(null, null);
        }

        /// <summary>
        /// Minimizing resets the search text and the selection, as Esc does.
        /// </summary>
        private void menuMinimized_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
            txtWord.Text = string.Empty;
            LaunchFindList.SelectedIndex = 0;

        }

        private void menuClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns focus to the search box on any state change, such as a restore from minimized,
        /// so typing goes straight into the filter.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            txtWord.Focus();
        }

    }
}
