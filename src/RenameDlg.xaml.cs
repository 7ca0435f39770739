/*
 * Renames the files passed in by the caller, sets or clears their read-only and hidden attributes,
 * or rewrites their timestamps, depending on the selected tab. The constructor stores the path
 * list, sets an open-child bit on the main window and fills every date box with the current time.
 * OK dispatches on the tab. Rename asks GetRenameFileName for each target name, and that method
 * runs its edits through GetRenameFileNameByOption. Rename then moves the files, patches the ini
 * file and the launch tab items, and writes an undo batch that btnUndo_Click later runs.
 * Window_Closed clears the bit that the constructor set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using Utilities;

namespace ORSM
{
	/// <summary>
	/// RenameDlg.xaml の相互作用ロジック
	/// </summary>
	public partial class RenameDlg : Window
	{
		/// <summary>
		/// Only the Cancel button sets this; closing with OK, Enter, Escape or a successful undo
		/// leaves it false.
		/// </summary>
		public bool IsCancel { get; private set; } = false;
		private MainWindow mainWnd = null;
		/// <summary>
		/// The text a box held before the latest keystroke, captured by the PreviewTextInput
		/// handlers and restored by the TextChanged handlers when the new text is rejected; one
		/// field is shared by all boxes.
		/// </summary>
		private string PrevTxt = "";

		private string[] pathList = null;

		public RenameDlg(MainWindow wnd, string[] pathList)
		{
			InitializeComponent();

			this.mainWnd = wnd;
			// This bit stays set while the dialog is open and is cleared in Window_Closed.
			CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;
			mainWnd.CommandLaunchWord = "";
			this.pathList = pathList;

			this.Top = wnd.Top + 50;
			this.Left = wnd.Left + 50;

			// All three date groups start at the current local time, so each group is valid and
			// not in the future unless the user edits it.
			txtNewYear.Text = DateTime.Now.Year.ToString();
			txtNewMonth.Text = DateTime.Now.Month.ToString();
			txtNewDay.Text = DateTime.Now.Day.ToString();
			txtNewHour.Text = DateTime.Now.Hour.ToString();
			txtNewMin.Text = DateTime.Now.Minute.ToString();
			txtNewSec.Text = DateTime.Now.Second.ToString();

			txtUpdateYear.Text = DateTime.Now.Year.ToString();
			txtUpdateMonth.Text = DateTime.Now.Month.ToString();
			txtUpdateDay.Text = DateTime.Now.Day.ToString();
			txtUpdateHour.Text = DateTime.Now.Hour.ToString();
			txtUpdateMin.Text = DateTime.Now.Minute.ToString();
			txtUpdateSec.Text = DateTime.Now.Second.ToString();

			txtAccessYear.Text = DateTime.Now.Year.ToString();
			txtAccessMonth.Text = DateTime.Now.Month.ToString();
			txtAccessDay.Text = DateTime.Now.Day.ToString();
			txtAccessHour.Text = DateTime.Now.Hour.ToString();
			txtAccessMin.Text = DateTime.Now.Minute.ToString();
			txtAccessSec.Text = DateTime.Now.Second.ToString();

			// Undo is offered only when a batch left by an earlier rename exists.
			btnUndo.IsEnabled = File.Exists(CmnProc.UNDO_TEXT_FILENAME);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Keeps the dialog topmost; NOMOVE and NOSIZE make the zero position and size
			// arguments ignored.
			CmnProc.SetWindowPos(this, CmnProc.HWND_TOPMOST, 0, 0, 0, 0, CmnProc.SWP_NOMOVE | CmnProc.SWP_NOSIZE);
			CmnProc.ForceActive(this, 0, 0, CmnProc.HWND_TOPMOST, true, 10);
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// Tab 0 renames and tab 1 sets timestamps; the dialog stays open only when timestamp
			// input fails validation, so the user can correct it.
			if (tabRename.SelectedIndex == 0)
			{
				Rename();
			}
			else if (tabRename.SelectedIndex == 1)
			{
				if (!UpdateTimeStamp()) return;
			}

			mainWnd.CommandLaunchWord = "";
			Close();
		}

		private void Rename()
		{
			bool ret = false;
			List<string> srcPathList = new List<string>();
			List<string> dstPathList = new List<string>();

			string logText = string.Empty;

			// Folders are skipped, so they are neither renamed nor given attributes.
			foreach (string srcPath in pathList)
			{
				//フォルダは除外
				if (Directory.Exists(srcPath))
				{
					continue;
				}

				string dstPath = GetRenameFileName(srcPath);

				// An unchanged name skips the move, but the file still gets the attribute changes
				// below.
				if (srcPath != dstPath)
				{
					try
					{
						File.Move(srcPath, dstPath);
					}
					catch (Exception ex)
					{
						// リネームできないファイルは飛ばして、残りを続ける
						MessageDialog err = new MessageDialog(this, "ORSM", Path.GetFileName(srcPath) + "をリネームできませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning, ex.Message, 0, true);
						err.ShowDialog();
						// A file that failed to move is left out of the undo log, the ini update
						// and the attribute changes.
						continue;
					}
					srcPathList.Add(srcPath);
					dstPathList.Add(dstPath);

					// Each undo line renames the new full path back to the old bare name; % is
					// doubled so the batch does not expand it, e.g. "50%.txt" becomes "50%%.txt".
					logText += "ren \"" + dstPath.Replace("%", "%%") + "\" \"" + Path.GetFileName(srcPath).Replace("%", "%%") + "\"\r\n";
					ret = true;
				}

				// ファイル属性の設定
				FileAttributes fa = File.GetAttributes(dstPath);

				// fa is read once, so the hidden step below writes back the read-only change too;
				// when neither radio in a pair is checked, that bit is left alone.
				if (rdoReadOnly.IsChecked.Value)
				{
					//読み取り専用を設定
					fa |= FileAttributes.ReadOnly;
					File.SetAttributes(dstPath, fa);
					ret = true;
				}
				else if (rdoReadWrite.IsChecked.Value)
				{
					//読み取り専用を削除ビット
					fa &= ~FileAttributes.ReadOnly;
					File.SetAttributes(dstPath, fa);
					ret = true;
				}

				if (rdoHidden.IsChecked.Value)
				{
					//非表示を設定
					fa |= FileAttributes.Hidden;
					File.SetAttributes(dstPath, fa);
					ret = true;
				}
				else if (rdoHiddenOff.IsChecked.Value)
				{
					//非表示を削除ビット
					fa &= ~FileAttributes.Hidden;
					File.SetAttributes(dstPath, fa);
					ret = true;
				}
			}

			// The two lists are parallel by index and hold only files that were actually moved.
			if (srcPathList.Count > 0)
			{
				CmnProc.ReplaceIniFileString(srcPathList, dstPathList);
				UpdateItem(srcPathList, dstPathList);
			}

			if (logText != "")
			{
				// The log replaces any earlier one, so only the latest rename can be undone; chcp
				// 65001 switches the console to UTF-8, matching the encoding File.WriteAllText
				// uses by default.
				File.Create(CmnProc.UNDO_TEXT_FILENAME).Close();
				logText = "chcp 65001\r\n" + logText;
				File.WriteAllText(CmnProc.UNDO_TEXT_FILENAME, logText);
			}
			// ret is true if any file was moved or had an attribute written.
			string caption = ret ? "リネームが完了しました。" : "リネーム対象がありませんでした。";
			string body = ret ? "「前回のリネームを元に戻す」ボタンで元に戻せます。" : "リネームするファイルを選択してください。";
			MessageDialog md = new MessageDialog(this, "ORSM", caption, MessageBoxButtons.OK, MessageBoxIcon.Information,
								   body, 2, true);
			md.Top = Top + 30;
			md.Left = Left + 30;
			md.ShowDialog();
			md = null;
		}

		/// <summary>
		/// 置換したファイルパスを起動タブリストに反映する
		/// </summary>
		/// <param name="srcPathList">変換前のパスリスト</param>
		/// <param name="dstPathList">変換後のパスリスト</param>
		public void UpdateItem(List<string> srcPathList, List<string> dstPathList)
		{
			// Paths are compared exactly and case-sensitively; every item in every tab that
			// matches a renamed source takes the new path.
			foreach (LaunchTabInfo info in CmnProc.MainWnd.LaunchTabList)
			{
				for (int i = 0; i < srcPathList.Count; ++i)
				{
					foreach (ItemInfo item in info.ItemList)
					{
						if (item.Path == srcPathList[i])
						{
							item.Path = dstPathList[i];
						}
					}
				}
			}
		}

		/// <summary>
		/// 更新, アクセス日時の設定
		/// </summary>
		private bool UpdateTimeStamp()
		{
			bool ret = false;
			DateTime dt = DateTime.Now;

			foreach (string path in pathList)
			{
				// フォルダの場合は作成日時のみの設定
				if (Directory.Exists(path))
				{
					// A folder gets only a creation time, taken from the creation fields whether
					// or not its checkbox is ticked.
					dt = CreateDateTime(0, out ret);
					if (!ret) return ret;

					Directory.SetCreationTime(path, dt);
				}
				else
				{

					if (chkNewStamp.IsChecked.Value)
					{
						// The fields are parsed again for each path, so a future-date question
						// appears once per path, and paths processed before a failure keep their
						// new times.
						dt = CreateDateTime(0, out ret);
						if (!ret) return ret;

						File.SetCreationTime(path, dt);
					}

					if (chkUpdateStamp.IsChecked.Value)
					{
						dt = CreateDateTime(1, out ret);
						if (!ret) return ret;

						File.SetLastWriteTime(path, dt);
					}

					if (chkAccessStamp.IsChecked.Value)
					{
						dt = CreateDateTime(2, out ret);
						if (!ret) return ret;

						File.SetLastAccessTime(path, dt);
					}
				}
			}

			// Returns true even when no checkbox is ticked and no file time was set.
			return true;
		}

		/// <summary>
		/// 画面の指定をDateTimeに変換する
		/// </summary>
		/// <param name="mode">0=作成日時, 1=更新日時, 2=アクセス日時</param>
		/// <param name="ret">true=正常, false=入力エラー</param>
		private DateTime CreateDateTime(int mode, out bool ret)
		{
			// ret stays false until parsing and the future-date check both pass; a mode other than
			// 0 to 2 returns the current time with ret true.
			ret = false;
			DateTime dt = DateTime.Now;
			string modeText = string.Empty;

			try
			{
				switch (mode)
				{
					case 0:
						modeText = "作成日時";
						dt = new DateTime(int.Parse(txtNewYear.Text), int.Parse(txtNewMonth.Text), int.Parse(txtNewDay.Text),
										  int.Parse(txtNewHour.Text), int.Parse(txtNewMin.Text), int.Parse(txtNewSec.Text));
						break;
					case 1:
						modeText = "更新日時";
						dt = new DateTime(int.Parse(txtUpdateYear.Text), int.Parse(txtUpdateMonth.Text), int.Parse(txtUpdateDay.Text),
										  int.Parse(txtUpdateHour.Text), int.Parse(txtUpdateMin.Text), int.Parse(txtUpdateSec.Text));
						break;
					case 2:
						modeText = "アクセス日時";
						dt = new DateTime(int.Parse(txtAccessYear.Text), int.Parse(txtAccessMonth.Text), int.Parse(txtAccessDay.Text),
										  int.Parse(txtAccessHour.Text), int.Parse(txtAccessMin.Text), int.Parse(txtAccessSec.Text));
						break;
				}
			}
			catch
			{
				MessageDialog md = new MessageDialog(this, "ORSM", modeText + "の日付指定が不正です。", MessageBoxButtons.OK, MessageBoxIcon.Warning, "", 0, true);
				md.ShowDialog();
				md = null;
				return dt;
			}

			TimeSpan ts = DateTime.Now - dt;

			// A negative span means dt is later than now; any answer other than Yes returns with
			// ret false.
			if (ts.TotalMilliseconds < 0)
			{
				MessageDialog md = new MessageDialog(this, "ORSM", modeText + "の日付指定が未来ですがよろしいですか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, "", 0, true);
				md.ShowDialog();
				if (md.Result != System.Windows.Forms.DialogResult.Yes)
				{
					return dt;
				}
			}

			ret = true;
			return dt;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			IsCancel = true;

			mainWnd.CommandLaunchWord = "";
			Close();
		}

		private string GetRenameFileName(string filePath)
		{
			string strdst = "";
			string ext = Path.GetExtension(filePath);
			string body = Path.GetFileNameWithoutExtension(filePath);
			// sw true edits the name without its extension; false edits the extension, which
			// includes its leading dot.
			bool sw = (bool)rdoFileName.IsChecked;
			int pos;


			if ((bool)rdoOptOnly.IsChecked)
			{
				strdst = GetRenameFileNameByOption(filePath);
				// In option-only mode the option edits are applied to the original name, and an
				// empty result means no change.
				return (strdst == "") ? filePath : strdst;
			}

			if ((bool)rdoNewName.IsChecked)
			{
				if (sw)
				{
					body = txtNewName.Text;
					strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
				}
				else
				{
					ext = "." + txtNewName.Text;
					strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
				}
			}
			else if ((bool)rdoStrLength.IsChecked)
			{
				int no = 0;
				// Unparsable text leaves no at 0, which trims the name to nothing. In extension
				// mode no+1 counts the dot: ".html" with 3 becomes ".htm".
				int.TryParse(txtStrLength.Text, out no);
				if (sw)
				{
					no = (no > body.Length) ? body.Length : no;
					body = body.Substring(0, no);
					strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
				}
				else
				{
					no = (no + 1 > ext.Length) ? ext.Length : no + 1;
					ext = ext.Substring(0, no);
					strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
				}
			}
			else if ((bool)rdoConv.IsChecked)
			{
				if (sw)
				{
					// When the search text is absent, strdst stays empty and the file keeps its
					// name.
					if (txtBefore.Text != "" && body.IndexOf(txtBefore.Text) >= 0)
					{
						body = body.Replace(txtBefore.Text, txtAfter.Text);
						strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
					}
				}
				else
				{
					if (txtBefore.Text != "" && ext.IndexOf(txtBefore.Text) >= 0)
					{
						ext = ext.Replace(txtBefore.Text, txtAfter.Text);
						strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
					}
				}
			}
			else if ((bool)rdoUpper.IsChecked || (bool)rdoLower.IsChecked)
			{
				if (sw)
				{
					body = (bool)rdoUpper.IsChecked ? body.ToUpper() : body.ToLower();
					strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
				}
				else
				{
					ext = (bool)rdoUpper.IsChecked ? ext.ToUpper() : ext.ToLower();
					strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
				}
			}
			// The option edits stack on the main edit's result, and they are skipped when the main
			// edit produced nothing.
			if (strdst != "") strdst = GetRenameFileNameByOption(strdst);
			pos = 1;
			string s;
			// While another file holds the target, tries body_001, body_002 and so on; the
			// case-insensitive self check lets a case-only rename such as a.txt to A.txt pass.
			for (s = strdst; File.Exists(s) && string.Compare(s, filePath, true) != 0; )
			{
				string count = "_" + string.Format("{0:000}", pos);
				s = Path.GetDirectoryName(filePath) + "\\" + body + count + ext;
				++pos;
			}
			strdst = s;
			// An empty result, from no matching edit, maps back to the source path, which Rename
			// treats as unchanged.
			if (strdst == "") strdst = filePath;

			return strdst;
		}

		private string GetRenameFileNameByOption(string filePath)
		{
			// Returns "" when no option applies or a position lies outside the name; otherwise
			// each ticked option edits body and ext in turn.
			string strdst = "";
			string ext = Path.GetExtension(filePath);
			string body = Path.GetFileNameWithoutExtension(filePath);
			bool sw = (bool)rdoFileName.IsChecked;
			int pos = 0;

			if ((bool)rdoExtDelete.IsChecked) //指定位置の文字削除
			{
				int.TryParse(txtStartPos.Text, out pos);
				// The start position is 1-based in the UI. "abcdef" with start 2 and length 3
				// becomes "aef". For extensions the +1 skips the dot, so ".abcd" with start 1 and
				// length 2 becomes ".cd".
				int start = pos - 1;
				int.TryParse(txtDeleteLength.Text, out pos);
				int length = pos;
				if (length > 0)
				{
					if (sw)
					{
						if (start + 1 > body.Length) return "";
						if (start + length > body.Length) return "";
						string body1 = body.Substring(0, start);
						string body2 = body.Substring(start + length);
						body = body1 + body2;
					}
					else
					{
						if (start + 1 > ext.Length) return "";
						if (start + length + 1 > ext.Length) return "";
						string body1 = ext.Substring(0, start + 1);
						string body2 = ext.Substring(start + length + 1);
						ext = body1 + body2;
					}
					strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
				}
			}
			else if ((bool)rdoEndDelete.IsChecked) //末尾文字削除
			{
				int.TryParse(txtEndDeleteLength.Text, out pos);
				int length = pos;
				if (length > 0)
				{
					if (sw)
					{
						// At least one character must remain: "abc" with 2 becomes "a", but 3 is
						// rejected.
						if (length + 1 > body.Length) return "";
						body = body.Substring(0, body.Length - length);
					}
					else
					{
						if (length + 1 > ext.Length) return "";
						ext = ext.Substring(0, ext.Length - length);
					}
					strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
				}
			}
			else if ((bool)rdoExtAdd.IsChecked && txtAddString.Text.Length > 0)
			{
				// mid counts the characters kept before the inserted text, so 0 inserts at the
				// front; for extensions it counts after the dot.
				int.TryParse(txtMidPos.Text, out pos);
				int mid = pos;
				if (sw)
				{
					if (mid > body.Length) return "";
					string body1 = body.Substring(0, mid);
					string body2 = body.Substring(mid);
					body = body1 + txtAddString.Text + body2;
				}
				else
				{
					if (mid + 1 > ext.Length) return "";
					string body1 = ext.Substring(0, mid + 1);
					string body2 = ext.Substring(mid + 1);
					ext = body1 + txtAddString.Text + body2;
				}
				strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
			}
			// Appending runs after any of the branches above, not instead of them.
			if (txtEndAddString.Text.Length > 0) //文字追加
			{
				if (sw)
				{
					body = body + txtEndAddString.Text;
				}
				else
				{
					ext = ext + txtEndAddString.Text;
				}
				strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
			}
			if ((bool)chkUpdateStart.IsChecked) //更新日時(開始時)
			{
				if (sw)
				{
					body = DateTime.Now.ToString("[yyyyMMdd]") + body;
				}
				else
				{
					// In extension mode the date goes right after the dot, so ".txt" becomes
					// ".[yyyyMMdd]txt"; Math.Min keeps an empty extension from throwing.
					ext = DateTime.Now.ToString(".[yyyyMMdd]") + ext.Substring(Math.Min(1, ext.Length));
				}
				strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
			}
			if ((bool)chkUpdateEnd.IsChecked) //更新日時(終了時)
			{
				if (sw)
				{
					body += DateTime.Now.ToString("[yyyyMMdd]");
				}
				else
				{
					ext += DateTime.Now.ToString("[yyyyMMdd]");
				}
				strdst = Path.GetDirectoryName(filePath) + "\\" + body + ext;
			}

			pos = 1;
			string str;
			// Unlike the caller's loop, this one has no exception for the source file itself;
			// File.Exists("") is false, so an empty result passes through.
			for (str = strdst; File.Exists(str);)
			{
				string count = "_" + string.Format("{0:000}", pos);
				str = Path.GetDirectoryName(filePath) + "\\" + body + count + ext;
				++pos;
			}
			strdst = str;
			if (strdst == "") strdst = filePath;

			return strdst;
		}

		private void txtNewName_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			PrevTxt = ((TextBox)sender).Text;
		}

		private void txtNewName_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox txtbox = sender as TextBox;

			// Text with characters not allowed in a file name is reverted to the snapshot taken
			// before the keystroke.
			if (CmnProc.IsInvalidFileName(txtbox.Text)) txtbox.Text = PrevTxt;
		}

		private void txtStartPos_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			PrevTxt = ((TextBox)sender).Text;
		}

		private void txtStartPos_TextChanged(object sender, TextChangedEventArgs e)
		{
			CmnProc.textBoxTextChanged(sender, e, PrevTxt);
		}

		private void txtStartPos_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox txtbox = sender as TextBox;

			// On leaving the box the text is normalised to an integer; the start position is
			// 1-based, so 0 is raised to 1.
			txtbox.Text = CmnProc.toInt(txtbox.Text, true).ToString();
			if (txtbox.Name == "txtStartPos")
			{
				txtbox.Text = txtbox.Text == "0" ? "1" : txtbox.Text;
			}
		}

		private void btnUndo_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Assembly myAssembly = Assembly.GetEntryAssembly();
				// The batch is looked up beside the entry assembly, started through the shell in a
				// hidden window and waited on; exit code 0 counts as success.
				string logPath = Path.GetDirectoryName(myAssembly.Location) + "\\" + CmnProc.UNDO_TEXT_FILENAME;

				ProcessStartInfo psInfo = new ProcessStartInfo();
				psInfo.UseShellExecute = true;
				psInfo.FileName = logPath;
				psInfo.WindowStyle = ProcessWindowStyle.Hidden;
				using Process process = Process.Start(psInfo);
				process.WaitForExit();

				if (process.ExitCode == 0)
				{
					MessageDialog md = new MessageDialog(this, "ORSM", "前回のリネームを元に戻しました。", MessageBoxButtons.OK, MessageBoxIcon.Information, "", 0, true);
					md.ShowDialog();
					md = null;

					// Deleting the batch after success prevents the same undo from running twice.
					File.Delete(logPath);

					mainWnd.CommandLaunchWord = "";
					Close();
				}
				else
				{
					MessageDialog md = new MessageDialog(this, "ORSM", "前回のリネームを元に戻せませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning, "", 0, true);
					md.ShowDialog();
					md = null;
				}

				// Refreshes the Undo button, so it becomes disabled once the batch is gone.
				btnUndo.IsEnabled = File.Exists(CmnProc.UNDO_TEXT_FILENAME);
			}
			catch (Exception er)
			{
				// Failures such as a missing batch are only logged; the user sees no message.
				Logger.LogWrite(Logger.__FILE__, Logger.__LINE__,
								"{0}", er.Message);
			}
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{

			if (e.Key == Key.Return)
			{
				// Enter runs the same path as OK, including keeping the dialog open on bad
				// timestamp input.
				btnOK_Click(null, null);
			}
			else if (e.Key == Key.Escape)
			{

				mainWnd.CommandLaunchWord = "";
				Close();
			}
		}

		private void txt_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox txtbox = sender as TextBox;
			int min = 0;
			int max = 0;

			// Limits are chosen by the box's name suffix. Day allows up to 31 for any month; the
			// DateTime constructor in CreateDateTime rejects real impossibilities. The year cannot
			// be later than the current year.
			if (txtbox.Name.EndsWith("Year"))
			{
				min = 1968;
				max = DateTime.Now.Year;
			}
			else if (txtbox.Name.EndsWith("Month"))
			{
				min = 1;
				max = 12;
			}
			else if (txtbox.Name.EndsWith("Day"))
			{
				min = 1;
				max = 31;
			}
			else if (txtbox.Name.EndsWith("Hour"))
			{
				min = 0;
				max = 23;
			}
			else if (txtbox.Name.EndsWith("Min"))
			{
				min = 0;
				max = 59;
			}
			else if (txtbox.Name.EndsWith("Sec"))
			{
				min = 0;
				max = 59;
			}

			CmnProc.textBoxTextChanged(sender, e, PrevTxt, min, max);
		}

		private void tabRename_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The window is resized to fit the contents of each tab.
			switch (tabRename.SelectedIndex)
			{
				case 0:
					Width = 820;
					Height = 500;
					break;
				case 1:
					Width = 640;
					Height = 330;
					break;
				default:
					break;
			}
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			CmnProc.MainWnd.OpenChildFlag &= ~CmnProc.MainWnd.OPEN_OTHER;
		}
	}
}
