/*
 * Quick-launcher window that shows the main window's LaunchTabList as tabs of items, and lets the
 * user launch items, add them by drag and drop, and edit, delete, hide or rename items and tabs.
 * The list on MainWindow is the shared model: every change mutates it, then SaveItemList rewrites
 * all LaunchTab sections of the ini and RefreshItemList rebuilds the visible tabs and icons, in
 * that order. When the main window is a clone the menus are hidden and drops and saves are
 * ignored. A letter or digit key opens a LaunchFind search window, and Enter or a click runs an
 * item through CmnProc.ExecuteFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.WindowsAPICodePack.Shell;

namespace ORSM
{
    /// <summary>
    /// LauncherDialog.xaml の相互作用ロジック(ランチャー)
    /// </summary>
    public partial class LauncherDialog : Window
    {
        private MainWindow MainWnd = null;
        // 非表示でも開くタブ
        private LaunchTabInfo ShowTab = null;
        // 選択中のアイテム
        private ItemInfo SelItem = null;
        /// <summary>
        /// A search window is created only while this is null, and it is set here when one opens.
        /// </summary>
        public LaunchFind FindDlg { get; set; } = null;

        public LauncherDialog(MainWindow mainWnd)
        {
            InitializeComponent();

            MainWnd = mainWnd;
            ContextMenu itemMenu = (ContextMenu)Resources["itemMenu"];
            // Headers of both the tab menu and the item context-menu resource are translated
            // through Country.GetWord.
            foreach (MenuItem item in tabMenu.Items.Cast<MenuItem>().Concat(itemMenu.Items.Cast<MenuItem>()))
            {
                item.Header = Country.GetWord(item.Header.ToString());
            }
            if (mainWnd.IsClone)
            {
                tabMenu.Visibility = Visibility.Collapsed;
                itemMenu.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// タブを指定して開く
        /// </summary>
        /// <param name="mode">2:indexのタブを非表示でも開く</param>
        public LauncherDialog(MainWindow mainWnd, LauncherDialog parentWnd, int mode, int index) : this(mainWnd)
        {
            Owner = parentWnd;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // index points into the full LaunchTabList, not the visible tabs, so a hidden tab can
            // be opened; RefreshItemList keeps ShowTab in view and Window_Loaded selects it.
            if (mode == 2) ShowTab = mainWnd.LaunchTabList[index];
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Tabs have to be built before ShowTab can be selected; mode 2 leaves the window where
            // CenterOwner placed it while forcing it to the foreground and topmost.
            RefreshItemList();
            if (ShowTab != null) tabLaunch.SelectedItem = ShowTab;

            //フォアグラウンドに移動
            CmnProc.ForceActive(this, 2, 30, CmnProc.HWND_TOPMOST, true);
        }

        /// <summary>
        /// ランチャーのタブとアイテムをiniファイルに保存する
        /// </summary>
        public void SaveItemList()
        {
            if (MainWnd.IsClone) return;

            // All LaunchTab sections are deleted first so that tabs removed or shifted since the
            // last save leave no stale numbered sections.
            CmnProc.IniFile.DeleteSectionGroup("LaunchTab");
            for (int i = 0; i < MainWnd.LaunchTabList.Count; i++)
            {
                LaunchTabInfo tab = MainWnd.LaunchTabList[i];
                // Sections and keys are numbered by position, e.g. the third tab's sixth item's
                // Path goes to section LaunchTab002 as key Path005; each key has to name a public
                // property of ItemInfo, read by reflection, and a null value is written as an
                // empty string.
                string sec = "LaunchTab" + i.ToString("000");
                CmnProc.IniFile.WriteValue(sec, "Name", tab.Name);
                CmnProc.IniFile.WriteBoolValue(sec, "Visibility", tab.IsVisibility);
                for (int j = 0; j < tab.ItemList.Count; j++)
                {
                    foreach (string key in tab.ItemList[j].Keys)
                    {
                        CmnProc.IniFile.WriteValue(sec, key + j.ToString("000"), Convert.ToString(typeof(ItemInfo).GetProperty(key).GetValue(tab.ItemList[j])));
                    }
                }
            }
            CmnProc.IniFile.SaveINI();
        }

        /// <summary>
        /// ランチャーのタブとアイテムを表示し直す
        /// </summary>
        public void RefreshItemList()
        {
            // The index is remembered because replacing ItemsSource below resets the selection.
            int index = tabLaunch.SelectedIndex;
            // Visible tabs, plus ShowTab even if it is hidden.
            List<LaunchTabInfo> tabList = MainWnd.LaunchTabList.Where(x => x.IsVisibility || x == ShowTab).ToList();
            foreach (LaunchTabInfo tab in tabList)
            {
                foreach (ItemInfo item in tab.ItemList)
                {
                    // Each item gets its tab's TabItem, which menuDeleteItem later uses to find
                    // the owning tab, and a fresh 32-pixel icon, a thumbnail for media files, on
                    // every refresh.
                    item.Tab = tab.Tab;
                    item.Icon = CmnProc.GetIconImageSource(item.Path, CmnProc.IsMediaFile(item.Path) ? ShellThumbnailFormatOption.ThumbnailOnly : ShellThumbnailFormatOption.IconOnly, 32);
                }
                // Refreshing the default view makes the bound list show items that were added,
                // removed or edited.
                CollectionViewSource.GetDefaultView(tab.ItemList).Refresh();
            }
            tabLaunch.ItemsSource = tabList;
            // The old index is clamped to the new tab count: index 3 with two tabs gives 1, no
            // previous selection gives 0, and no tabs gives -1.
            tabLaunch.SelectedIndex = Math.Min(Math.Max(index, 0), tabList.Count - 1);
        }

        /// <summary>
        /// アイテムを起動する
        /// </summary>
        private void RunItem(ItemInfo item)
        {
            // With no item nothing happens; a failed launch keeps the window open after
            // ExecuteFile's error dialog, and a successful one closes it only when LaunchClose is
            // set.
            if (item == null || !CmnProc.ExecuteFile(item.Path, item.Param, this, true, item.Admin)) return;
            if (MainWnd.ConfigData.LaunchClose) Close();
        }

        /// <summary>
        /// 削除の確認
        /// </summary>
        private bool ConfirmDelete(string name)
        {
            var wnd = new MessageDialog(this, "ORSM", "「" + name + "」を削除します", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
            wnd.ShowDialog();
            return wnd.Result == System.Windows.Forms.DialogResult.OK;
        }

        private void ItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelItem is what Enter and the item menu act on.
            SelItem = ((ListBox)sender).SelectedItem as ItemInfo;
        }

        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RunItem(((FrameworkElement)sender).DataContext as ItemInfo);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                RunItem(SelItem);
            }
            else if (e.Key == Key.Escape)
            {
                // LaunchEscClose decides whether Escape closes the window or only minimizes it.
                if (MainWnd.ConfigData.LaunchEscClose) Close();
                else WindowState = WindowState.Minimized;
            }
            else if (CmnProc.IsFindStartKey(e.Key) && FindDlg == null)
            {
                // The pressed key is handed to the search window, and the event is marked handled
                // so the key does not also act in this window.
                FindDlg = new LaunchFind(MainWnd, this, e.Key);
                FindDlg.Show();
                e.Handled = true;
            }
        }

        /// <summary>
        /// ドロップしたファイルをタブのアイテムにする
        /// </summary>
        private void tabLaunch_Drop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            // The target is the tab whose element received the drop, or else the selected tab.
            LaunchTabInfo tab = (e.OriginalSource as FrameworkElement)?.DataContext as LaunchTabInfo ?? tabLaunch.SelectedItem as LaunchTabInfo;
            if (MainWnd.IsClone || files == null || tab == null) return;

            foreach (string file in files)
            {
                ItemInfo item = new ItemInfo() { Path = file, Name = Path.GetFileName(file), Tab = tab.Tab };
                // A path with no file-name part, such as a drive root, uses the whole path as its
                // name.
                if (item.Name == "") item.Name = file;
                // The display name is cut to 11 characters, e.g. "LongFileName.exe" shows as
                // "LongFileNam", while the tooltip keeps the full name.
                item.DispName = item.Name.Length > 11 ? item.Name.Substring(0, 11) : item.Name;
                item.Tooltip = item.Name;
                tab.ItemList.Add(item);
            }
            SaveItemList();
            RefreshItemList();
        }

        private void menuEditItem_Click(object sender, RoutedEventArgs e)
        {
            ItemInfo item = SelItem;
            if (item == null) return;

            var wnd = new InputTextDialog(MainWnd, item, 0, true);
            wnd.Title = "アイテムの編集";
            wnd.ShowDialog();
            if (wnd.IsCancel) return;

            LaunchFind.SetEditItem(wnd, item);
            SaveItemList();
            RefreshItemList();
        }

        private void menuDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            ItemInfo item = SelItem;
            if (item == null || !ConfirmDelete(item.Name)) return;

            // The owning tab is found by the TabItem that RefreshItemList assigned to the item.
            MainWnd.LaunchTabList.First(x => x.Tab == item.Tab).ItemList.Remove(item);
            SaveItemList();
            RefreshItemList();
        }

        private void menuAddTab_Click(object sender, RoutedEventArgs e)
        {
            string name = "新しいタブ";
            // A new TabItem is created with the tab so its items can be matched to it.
            LaunchTabInfo tab = new LaunchTabInfo() { Name = name, ItemList = new List<ItemInfo>(), Tab = new TabItem() { Header = name } };
            MainWnd.LaunchTabList.Add(tab);
            SaveItemList();
            RefreshItemList();
            // Selected after RefreshItemList because that call replaces ItemsSource; the new tab
            // is the last one.
            tabLaunch.SelectedItem = tab;
        }

        private void menuEditTab_Click(object sender, RoutedEventArgs e)
        {
            LaunchTabInfo tab = tabLaunch.SelectedItem as LaunchTabInfo;
            if (tab == null) return;

            var wnd = new InputTextDialog(MainWnd, tab.Tab);
            wnd.ShowDialog();
            // An empty name is refused, and the header is set to the name so the two stay the
            // same.
            if (wnd.IsCancel || wnd.txt1.Text == "") return;

            tab.Name = wnd.txt1.Text;
            tab.Tab.Header = tab.Name;
            SaveItemList();
            RefreshItemList();
        }

        private void menuDeleteTab_Click(object sender, RoutedEventArgs e)
        {
            LaunchTabInfo tab = tabLaunch.SelectedItem as LaunchTabInfo;
            if (tab == null || !ConfirmDelete(tab.Name)) return;

            MainWnd.LaunchTabList.Remove(tab);
            SaveItemList();
            RefreshItemList();
        }

        private void menuHideTab_Click(object sender, RoutedEventArgs e)
        {
            LaunchTabInfo tab = tabLaunch.SelectedItem as LaunchTabInfo;
            if (tab == null) return;

            tab.IsVisibility = false;
            // ShowTab is cleared so the tab just hidden is not kept on screen as the shown hidden
            // tab.
            ShowTab = null;
            SaveItemList();
            RefreshItemList();
        }

        private void menuTabList_Click(object sender, RoutedEventArgs e)
        {
            ItemListDialog wnd = new ItemListDialog(MainWnd, this);
            wnd.ShowDialog();
            // Saves only when the list dialog ends with OK, but redraws either way.
            if (wnd.IsOK) SaveItemList();
            RefreshItemList();
        }
    }
}
