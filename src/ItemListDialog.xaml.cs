/*
 * A WPF checklist dialog for two kinds of lists: the main window's folder tabs, or the launcher's
 * tabs when a LauncherDialog is passed in. The constructor copies the chosen list into
 * TabItemList, so checking and deleting rows only edits these copies. OK then writes each row's
 * visibility to CmnProc.IniFile and applies the deletions. A 100 ms DispatcherTimer turns a held
 * mouse button over the list into the same action as the "open" menu item. The constructor sets
 * the OPEN_QUICK_LAUNCHER bit in OpenChildFlag and Window_Closed clears it.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Utilities;

namespace ORSM
{
	/// <summary>
	/// ItemListDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class ItemListDialog : Window, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		private DispatcherTimer PollingTimer;

		private MainWindow MainWnd = null;
		private LauncherDialog LauncherWnd = null;
		/// <summary>
		/// Rows bound to ItemList, in the same order as the list, so SelectedIndex indexes straight
		/// into this list.
		/// </summary>
		private List<TabInfo> TabItemList = new List<TabInfo>();
		public Visibility MenuTabOpenVisibility { get; set; } = Visibility.Visible;
		public List<System.Windows.Controls.TabItem> DeleteTabList { get; set; } = new List<System.Windows.Controls.TabItem>();
		public List<int> DeleteIndexList { get; set; } = new List<int>();
		/// <summary>
		/// Becomes true only in btnOK_Click, so a caller can tell OK from Cancel after the window
		/// closes.
		/// </summary>
		public bool IsOK = false;

		public ItemListDialog(MainWindow mainWnd, LauncherDialog launcherWnd = null)
		{
			InitializeComponent();

			this.MainWnd = mainWnd;
			this.LauncherWnd = launcherWnd;
			CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_QUICK_LAUNCHER;

			if (launcherWnd == null)
			{
				// 座標セット
				int xpos = System.Windows.Forms.Cursor.Position.X;
				int ypos = System.Windows.Forms.Cursor.Position.Y;
				Left = xpos;
				// Keeps the window on screen near the cursor, e.g. display 1920, Width 400, cursor
				// X 1700: 2100 > 1920, so Left = 1920 - 430 = 1490.
				if (xpos + Width > CmnProc.DisplayWidth) Left = CmnProc.DisplayWidth - (Width + 30);
				Top = ypos;
				if (ypos + Height > CmnProc.DisplayHeight) Top = CmnProc.DisplayHeight - (Height + 60);

				menuOpenTab.Header = "エクスプローラーで開く";

				foreach (TabInfo tabInfo in MainWnd.TabInfoList)
				{
					// A new TabInfo per tab, so toggling IsCheck here leaves MainWnd.TabInfoList
					// unchanged until OK; Tab keeps a reference to the same TabItem, which
					// btnOK_Click uses to find the source entry.
					TabInfo item = new TabInfo();
					item.Index = tabInfo.Index;
					item.IsCheck = tabInfo.IsCheck;
					item.Name = tabInfo.Name;
					item.Path = tabInfo.Path;

					if (!Directory.Exists(item.Path))
					{
						item.Memo = "存在しないフォルダ";
					}

					item.Tab = tabInfo.Tab;
					TabItemList.Add(item);
				}
			}
			else
			{
				Left = launcherWnd.Left;
				Top = launcherWnd.Top + 80;
				itemPath.Header = "情報";
				menuPathCopy.Header = "情報をコピー";

				foreach (LaunchTabInfo tab in mainWnd.LaunchTabList)
				{
					TabInfo item = new TabInfo();
					// LaunchTabList の位置(リストから削除しても変わらない)
					item.Index = TabItemList.Count;
					item.IsCheck = tab.IsVisibility;
					item.Name = tab.Name;
					// Shows the item count as three digits, e.g. 5 items gives "005" followed by
					// the suffix.
					item.Path = tab.ItemList.Count.ToString("000") + "個のアイテム";
					TabItemList.Add(item);
				}
			}

			SetupTimer();
			ItemList.ItemsSource = TabItemList;
			this.DataContext = this;
		}

		#region ロード＆クローズ

		//***********************************************************************
		//*
		//*		ロード＆クローズ
		//*
		//***********************************************************************
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Zオーダー最前面へ
			CmnProc.SetWindowPos(this, CmnProc.HWND_TOPMOST, 0, 0, 0, 0, CmnProc.SWP_NOMOVE | CmnProc.SWP_NOSIZE);

		}

		private void Window_Closed(object sender, EventArgs e)
		{
			// タイマー破棄
			PollingTimer.Stop();

			CmnProc.MainWnd.OpenChildFlag &= ~CmnProc.MainWnd.OPEN_QUICK_LAUNCHER;
			// Called by the OK and Cancel handlers as well as by the Closed event, so closing from
			// a button also stops the timer and clears the flag.
			this.Close();
		}
		#endregion

		#region ボタン処理

		//***********************************************************************
		//*
		//*		ボタン処理
		//*
		//***********************************************************************
		private void btnAllSelect_Click(object sender, RoutedEventArgs e)
		{
			for (int i = 0; i < TabItemList.Count; i++)
			{
				TabItemList[i].IsCheck = true;
			}
			// TabInfo raises no change notices here, so the list must be redrawn for the
			// checkboxes to update.
			ItemList.Items.Refresh();
		}

		private void btnAllCancel_Click(object sender, RoutedEventArgs e)
		{
			for (int i = 0; i < TabItemList.Count; i++)
			{
				TabItemList[i].IsCheck = false;
			}
			ItemList.Items.Refresh();
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			if (LauncherWnd == null)
			{
				string sec = "";
				foreach (System.Windows.Controls.TabItem tabItem in DeleteTabList)
				{
					// Finds the main window's entry by TabItem reference; its Index names the ini
					// section, e.g. Index 7 gives "Tab007".
					TabInfo tabInfo = MainWnd.TabInfoList.Where(x => x.Tab == tabItem).FirstOrDefault();
					sec = "Tab" + tabInfo.Index.ToString("000");
					CmnProc.IniFile.DeleteSection(sec);
					MainWnd.TabInfoList.Remove(tabInfo);
				}
				foreach (TabInfo tabInfo in TabItemList)
				{
					try
					{
						sec = "Tab" + tabInfo.Index.ToString("000");
						CmnProc.IniFile.WriteBoolValue(sec, "Visibility", tabInfo.IsCheck);
					}
					catch (Exception ex)
					{
						Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "btnOK_Click error {0}", ex.Message);
					}
				}
			}
			else
			{
				string sec = "";
				int i = 0;
				// Each index is the row's position in TabItemList at the moment it was deleted.
				foreach (int index in DeleteIndexList) MainWnd.LaunchTabList.RemoveAt(index);
				foreach (LaunchTabInfo returnTab in MainWnd.LaunchTabList)
				{
					// Pairs the remaining launcher tabs with the displayed rows by position, and
					// saves each tab's visibility under "LaunchTab" plus the running position,
					// e.g. "LaunchTab002".
					TabInfo item = ItemList.Items[i] as TabInfo;
					returnTab.IsVisibility = item.IsCheck;
					sec = "LaunchTab" + i.ToString("000");
					CmnProc.IniFile.WriteBoolValue(sec, "Visibility", returnTab.IsVisibility);
					i++;
				}
			}

			IsOK = true;
			Window_Closed(null, null);
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			Window_Closed(null, null);
		}

		#endregion

		#region CheckBoxのON/OFF操作

		//*************************************************************************************
		//*
		//*		CheckBoxのON/OFF操作
		//*
		//*************************************************************************************
		private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// 選択アイテムが2つ以上あればON/OFFを入れ替える
			if (ItemList.SelectedItems.Count > 1)
			{
				foreach (TabInfo tabInfo in ItemList.SelectedItems)
				{
					tabInfo.IsCheck = !tabInfo.IsCheck;
				}
				ItemList.Items.Refresh();
				// Marking the event handled stops the clicked checkbox from flipping itself once
				// more; with one row or none selected, the checkbox toggles normally.
				e.Handled = true;
			}
		}
		#endregion

		#region パスコピー＆開く

		//***********************************************************************
		//*
		//*		パスコピー＆開く
		//*
		//***********************************************************************
		private void menuPathCopy_Click(object sender, RoutedEventArgs e)
		{
			int i = ItemList.SelectedIndex;
			if (i < 0) return;

			if (LauncherWnd == null)
			{
				System.Windows.Clipboard.SetText(TabItemList[i].Path);
			}
			else
			{
				// Index holds the tab's position in LaunchTabList, which can differ from the row
				// position after deletions.
				i = TabItemList[i].Index;
				string strBuffer = "タブ名：" + MainWnd.LaunchTabList[i].Name + " (" + MainWnd.LaunchTabList[i].ItemList.Count.ToString() + "個のアイテム)\r\n";
				strBuffer += "アイテム名\tパス\r\n";
				// Builds tab-separated text: a header line with the tab name and item count, a
				// column header, then one line per item with name and path.
				foreach (ItemInfo itemInfo in MainWnd.LaunchTabList[i].ItemList)
				{
					strBuffer += (itemInfo.Name + "\t");
					strBuffer += (itemInfo.Path + "\t\r\n");
				}
				System.Windows.Clipboard.SetText(strBuffer);
			}
		}

		private void ItemList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			int i = ItemList.SelectedIndex;
			if (i < 0) return;
			TabInfo item = TabItemList[i];
			item.IsCheck = !item.IsCheck;
			ItemList.Items.Refresh();

		}

		private void menuOpenTab_Click(object sender, RoutedEventArgs e)
		{
			int i = ItemList.SelectedIndex;
			if (i < 0) return;

			if (LauncherWnd == null)
			{
				string tabPath = TabItemList[i].Path;
				// フォルダが無くなってないかチェック！！
				if (System.IO.Directory.Exists(tabPath) == false)
				{
					string msg = tabPath + " が見つかりません。";
					MessageDialog dlg = new MessageDialog(this, "ORSM", msg, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					dlg.ShowDialog();
				}
				else CmnProc.ExplorerOpen(tabPath);
			}
			else
			{
				// Opens another launcher window on the selected tab; the 2 is passed through
				// unchanged.
				LauncherDialog ld = new LauncherDialog(MainWnd, LauncherWnd, 2, TabItemList[i].Index);
				ld.ShowDialog();
				ld = null;
			}

		}
		#endregion

		#region リスト削除

		//*************************************************************************************
		//*
		//*		リスト削除
		//*
		//*************************************************************************************
		private void menuDeleteList_Click(object sender, RoutedEventArgs e)
		{
			int i = ItemList.SelectedIndex;
			if (i < 0) return;

			// Records the row for both modes; btnOK_Click uses DeleteTabList only for folder tabs
			// and DeleteIndexList only for launcher tabs.
			DeleteTabList.Add(TabItemList[i].Tab);
			DeleteIndexList.Add(i);
			TabItemList.Remove(TabItemList[i]);
			ItemList.Items.Refresh();

		}
		#endregion

		#region Rボタン長押し処理

		//*************************************************************************************
		//*
		//*		Rボタン長押し処理
		//*
		//*************************************************************************************
		private void SetupTimer()
		{
			this.PollingTimer = new DispatcherTimer();
			// 100 ms ticks, so the count in LongPressed measures hold time in tenths of a second.
			this.PollingTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
			this.PollingTimer.Tick += new EventHandler(Polling);
			this.PollingTimer.Start();
		}

		private void Polling(object sender, EventArgs e)
		{
			LongPressed();
		}

		private int RPressCount = 0;
		private bool LongPressed()
		{
			// RPressCount is 0 until ItemList_PreviewMouseDown sets it to 1, so ticks do nothing
			// while no press is being timed.
			if (RPressCount > 0)
			{
				if (System.Windows.Input.Mouse.LeftButton == MouseButtonState.Pressed ||
					System.Windows.Input.Mouse.RightButton == MouseButtonState.Pressed)
				{
					RPressCount++;

					// Starting from 1, six held ticks bring the count to 7, so a hold of about 600
					// ms opens the selected row once and resets the count.
					if (RPressCount > 6)
					{
						menuOpenTab_Click(null, null);
						RPressCount = 0;
						return true;
					}
				}
				else
				{
					// Releasing both buttons before the limit cancels the long press.
					RPressCount = 0;
				}
			}
			return false;
		}

		private void ItemList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// ボタンが押されたらカウント開始
			if (e.ButtonState == MouseButtonState.Pressed)
			{
				RPressCount = 1;
			}
		}
		#endregion
	}
}
