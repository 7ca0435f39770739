/*
 * A WPF dialog that lets the user pick the hotkeys for three actions (launcher, quick launcher,
 * and "convert anything") and set the Ctrl and Shift flags. The constructor copies the key codes
 * from ConfigCommonData into private ints and shows their names through KeyConfigModel's
 * CodeName.Dic. Clicking a key field marks it as waiting for a key, and the next key press in the
 * window is assigned to it unless another action already uses that key. Changes go back into
 * ConfigCommonData only when OK is pressed.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace ORSM
{
	/// <summary>
	/// Holds the key-code-to-name table and the display names of the two launcher hotkeys; each
	/// stored code must be a key in CodeName.Dic.
	/// </summary>
	internal class KeyConfigModel
	{
		public keyCodeName CodeName { get; set; } = new keyCodeName();
		public KeyCodeKey Key { get; set; } = new KeyCodeKey();

		public KeyConfigModel(ConfigCommonData commonData)
		{
			KeyLaunch = CodeName.Dic[commonData.KeyLaunch];
			KeyLaunchFind = CodeName.Dic[commonData.KeyLaunchFind];
		}

		public string KeyLaunch { get; set; }
		public string KeyLaunchFind { get; set; }
	}

	/// <summary>
	/// KeyConfigDlg.xaml の相互作用ロジック
	/// </summary>
	public partial class KeyConfigDlg : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Text shown in a field that is waiting for a key, and the marker Window_KeyDown looks
		/// for.
		/// </summary>
		private const string WARIATETYU = "割り当てるキーを押下";
		private ConfigCommonData commonData;
		private KeyConfigModel keyConf;
		/// <summary>
		/// Working copies of the virtual key codes; 0 means no key is assigned.
		/// </summary>
		private int KeyLaunch;
		private int KeyLaunchFind;
		private int KeyConv;
		public Style TxtStyle { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			// 最小化ボックス非表示
			base.OnSourceInitialized(e);
			CmnProc.CreateCloseOnlyDialog(e, this);
		}

		public KeyConfigDlg(ConfigCommonData commonData, int top, int left)
		{
			InitializeComponent();

			this.commonData = commonData;
			keyConf = new KeyConfigModel(commonData);

			// 縦中央に移動
			CmnProc.MoveWindow(this);

			chkCtrl.IsChecked = commonData.CheckCtrl;
			chkShift.IsChecked = commonData.CheckShift;

			KeyLaunch = commonData.KeyLaunch;
			KeyLaunchFind = commonData.KeyLaunchFind;
			KeyConv = commonData.KeyConv;

			OnInitDlg();
			this.DataContext = this;
		}

		private void OnInitDlg()
		{
			// Redraws all three fields from the working codes, which also clears any waiting
			// prompt; every code must be a key in CodeName.Dic.
			txtKeyLaunch.Text = keyConf.CodeName.Dic[KeyLaunch];
			txtKeyLaunchFind.Text = keyConf.CodeName.Dic[KeyLaunchFind];
			txtKeyConv.Text = keyConf.CodeName.Dic[KeyConv];
		}

		//***********************************************************************
		//*
		//*			キー操作
		//*
		//***********************************************************************
		private void chkCtrl_Click(object sender, RoutedEventArgs e)
		{
			// OKで反映する
		}

		private void chkShift_Click(object sender, RoutedEventArgs e)
		{
			// OKで反映する
		}

		//***********************************************************************
		//*
		//*			ボタン操作
		//*
		//***********************************************************************
		private void Button_ClickOk(object sender, RoutedEventArgs e)
		{
			commonData.KeyLaunch = KeyLaunch;
			commonData.KeyLaunchFind = KeyLaunchFind;
			commonData.KeyConv = KeyConv;
			commonData.CheckCtrl = chkCtrl.IsChecked.Value;
			commonData.CheckShift = chkShift.IsChecked.Value;
			// Setting DialogResult closes a window opened with ShowDialog and reports true to the
			// caller.
			DialogResult = true;
		}

		private void Button_ClickCancel(object sender, RoutedEventArgs e)
		{
			Close();
		}

		//***********************************************************************
		//*
		//*			キーコンフィグ処理
		//*
		//***********************************************************************
		private void keyConfig_MouseDown(object sender, MouseButtonEventArgs e)
		{
			TextBlock obj = sender as TextBlock;
			// Resets every field first, so only the clicked field shows the prompt.
			OnInitDlg();
			obj.Text = WARIATETYU;
		}

		private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			int key = KeyInterop.VirtualKeyFromKey(e.Key);
			if (key == 0)
			{
				// If e.Key maps to no virtual key and F10 is down, use the F10 code 0x79.
				if (CmnProc.IsKeyDown(System.Windows.Input.Key.F10)) key = 0x79;
			}
			int place = 0;
			// Saved so that a conflicting key can be undone for all three slots.
			int[] prevKey = { KeyLaunch, KeyLaunchFind, KeyConv };

			// The fields are checked in order, and the first one showing the prompt gets the key;
			// with none waiting, the key is ignored.
			if (txtKeyLaunch.Text == WARIATETYU)
			{
				place = 0;
				KeyLaunch = key;
			}
			else if (txtKeyLaunchFind.Text == WARIATETYU)
			{
				place = 1;
				KeyLaunchFind = key;
			}
			else if (txtKeyConv.Text == WARIATETYU)
			{
				place = 2;
				KeyConv = key;
			}
			else
			{
				// 割り当て待ちでなければ何もしない
				return;
			}

			bool boDup = false;
			int[] keyBuffer = { KeyLaunch, KeyLaunchFind, KeyConv };
			string[] keyName = { "ランチャー表示", "クイックランチャー表示", "何でも変換表示" };
			int i;
			// Compares the new key with the other two slots and stops at the first match, so i
			// names the conflicting action, e.g. giving the quick-launcher slot the launcher's key
			// stops at i = 0.
			for (i = 0; i < keyBuffer.Count(); i++)
			{
				if (place == i) continue;
				if (key == keyBuffer[i])
				{
					boDup = true;
					break;
				}
			}

			// キー割り当て重複チェック
			if (boDup)
			{
				// 競合するキーは割り当てない
				KeyLaunch = prevKey[0];
				KeyLaunchFind = prevKey[1];
				KeyConv = prevKey[2];
				string msg = keyName[i];
				MessageDialog dlg = new MessageDialog(this, "ORSM", msg + "と競合しています。", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				dlg.ShowDialog();
				dlg = null;

			}
			// Redraws the fields, which also clears the prompt whether or not the key was kept.
			OnInitDlg();
		}

		//***********************************************************************
		//*
		//*			キーのクリア
		//*
		//***********************************************************************
		private void menu_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Controls.MenuItem obj = sender as System.Windows.Controls.MenuItem;
			WariateClear(obj.Name);
		}

		private void btnClear_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Controls.Button obj = sender as System.Windows.Controls.Button;
			WariateClear(obj.Name);
		}

		private void WariateClear(string name)
		{
			// Both the button and the menu item for a slot lead here; they are told apart by
			// control name, and any other name is ignored.
			if (name == "btnLaunchClear" || name == "menuLaunchClear")
			{
				KeyLaunch = 0;
				txtKeyLaunch.Text = "";
			}
			else if (name == "btnLaunchFindClear" || name == "menuLaunchFindClear")
			{
				KeyLaunchFind = 0;
				txtKeyLaunchFind.Text = "";
			}
			else if (name == "btnConvClear" || name == "menuConvClear")
			{
				KeyConv = 0;
				txtKeyConv.Text = "";
			}
		}
	}
}
