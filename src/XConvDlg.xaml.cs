/*
 * Backs a small always-on-top converter window whose tabs convert time, speed, length,
 * power/torque, Japanese era years and yen exchange rates for fiat and crypto units. Each
 * keystroke goes to TextChanged, which checks the character just typed and sends the edited box to
 * the converter for the selected tab; that converter recomputes and overwrites the tab's other
 * boxes. The currency tabs share the Currency rate table and beforeTarget:
 * TabControl_SelectionChanged fills the table through GetKawase or GetCrypt, and SetCurrencyText
 * then uses it on every edit. The constructor sets an open bit on the main window and
 * Window_Closed clears it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Net.Http;

namespace ORSM
{
	/// <summary>
	/// XConvDlg.xaml の相互作用ロジック
	/// </summary>
	public partial class XConvDlg : Window
	{
		/// <summary>
		/// Main window passed to the constructor; its OPEN_CONV value is the bit set in the shared
		/// open-child flags.
		/// </summary>
		private MainWindow mainWnd = null;
		/// <summary>
		/// Yen per one unit for the active currency tab, indexed like the tab's text boxes (1–6).
		/// It is rebuilt each time a currency tab is selected.
		/// </summary>
		private double[] Currency = null;
		/// <summary>
		/// Index of the non-yen currency box shown in bold; when the yen box is edited, the amount
		/// is converted into this unit.
		/// </summary>
		private int beforeTarget = -1;

		/// <summary>
		/// Positions the window 100 px left of and 10 px below the mouse pointer. It also marks the
		/// converter as open on the main window and starts on the time tab with its boxes cleared.
		/// </summary>
		public XConvDlg(MainWindow wnd)
		{
			InitializeComponent();
			mainWnd = wnd;
			CmnProc.MainWnd.OpenChildFlag |= mainWnd.OPEN_CONV;

			int x = System.Windows.Forms.Cursor.Position.X;
			int y = System.Windows.Forms.Cursor.Position.Y;
			this.Left = x - 100;
			this.Top = y + 10;
			tabConv.SelectedIndex = 0;
			InitTextBox();
		}
		/// <summary>
		/// Pins the window above other windows without moving or resizing it, then forces it
		/// active.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			CmnProc.SetWindowPos(this, CmnProc.HWND_TOPMOST, 0, 0, 0, 0, CmnProc.SWP_NOMOVE | CmnProc.SWP_NOSIZE);
			CmnProc.ForceActive(this, 0, 0, CmnProc.HWND_TOPMOST, false, 10);
		}

		/// <summary>
		/// Clears only the boxes of the selected tab, and -1 clears the boxes of several tabs. The
		/// era and currency tabs have no case, which matches the Clear button being hidden on them.
		/// </summary>
		private void InitTextBox()
		{
			switch(tabConv.SelectedIndex)
			{
				case -1:
					txtHMSHour.Text = "";
					txtHMSMin.Text = "";
					txtHMSSec.Text = "";
					txtMin.Text = "";
					txtSec.Text = "";
					txtKM.Text = "";
					txtMile.Text = "";
					txtKnot.Text = "";
					txtM.Text = "";
					txtF.Text = "";
					txtI.Text = "";
					txtY.Text = "";
					txtS.Text = "";
					txtPS.Text = "";
					txtKW.Text = "";
					break;
				case 0:
					txtHMSHour.Text = "";
					txtHMSMin.Text = "";
					txtHMSSec.Text = "";
					txtMin.Text = "";
					txtSec.Text = "";
					break;
				case 1:
					txtKM.Text = "";
					txtMile.Text = "";
					txtKnot.Text = "";
					break;
				case 2:
					txtM.Text = "";
					txtF.Text = "";
					txtI.Text = "";
					txtY.Text = "";
					txtS.Text = "";
					break;
				case 3:
					txtPS.Text = "";
					txtKW.Text = "";
					txtKGFM.Text = "";
					txtNM.Text = "";
					break;
			}
		}

		/// <summary>
		/// Validates and converts on each text change. The character checked is the one just before
		/// the caret, so a disallowed character empties the whole box instead of being removed. A
		/// box emptied or filled by code has its caret at 0 and returns at once, which stops the
		/// converters' own writes from cascading into further conversions.
		/// </summary>
		private void TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox txtBox = sender as TextBox;
			if (txtBox.CaretIndex <= 0) return;
			int pos = txtBox.CaretIndex;
			string strCheck = txtBox.Text.Substring(txtBox.CaretIndex - 1, 1);
			// A non-digit is accepted only if it is '.', except on the era tab (4), which takes
			// whole years and clears on any non-digit. On the time tab a '.' returns at once
			// without conversion.
			if (new Regex("[0-9]").IsMatch(strCheck) == false)
			{
				switch (tabConv.SelectedIndex)
				{
					case 0:
						if (strCheck != ".")
						{
							txtBox.Text = "";
							return;
						}
						else
						{
							return;
						}
					case 1:
						if (strCheck != ".")
						{
							txtBox.Text = "";
							return;
						}
						break;
					case 2:
						if (strCheck != ".")
						{
							txtBox.Text = "";
							return;
						}
						break;
					case 3:
						if (strCheck != ".")
						{
							txtBox.Text = "";
							return;
						}
						break;
					case 4:
						txtBox.Text = "";
						return;
					case 5:
						if (strCheck != ".")
						{
							txtBox.Text = "";
							return;
						}
						break;
					case 6:
						if (strCheck != ".")
						{
							txtBox.Text = "";
							return;
						}
						break;
				}
			}
			// 小数点が2つ以上ある場合は、数字以外と同じく消す
			if (txtBox.Text.Count(c => c == '.') > 1)
			{
				txtBox.Text = "";
				return;
			}
			// A trailing '.' such as "12." is left as typed until the next digit arrives, because
			// converting at this point would parse and rewrite the box.
			if (strCheck == ".")
				return;
			switch (tabConv.SelectedIndex)
			{
				case 0:
					HMDConv(txtBox);
					break;
				case 1:
					SpeedConv(txtBox);
					break;
				case 2:
					LengthConv(txtBox);
					break;
				case 3:
					PowerConv(txtBox);
					break;
				case 4:
					GengoConv(txtBox);
					break;
				case 5:
					CurrencyConv(0, txtBox);
					break;
				case 6:
					CurrencyConv(1, txtBox);
					break;
			}
		}

		/// <summary>
		/// Converts between hours:minutes:seconds, total minutes and total seconds. Example: 1, 30,
		/// 15 in the HMS boxes gives 5415 s and 90.25 min. Typing 90.25 in minutes gives H=1,
		/// M=30.25, a seconds field of "0" and 5415 s. Typing 5415 in seconds gives 1, 30, 15 and
		/// 90.25 min.
		/// </summary>
		private void HMDConv(TextBox txtBox)
		{
			double H = 0.0;
			double M = 0.0;
			double S = 0.0;

			// The prefix covers all three hour, minute and second boxes, so editing any of them
			// recomputes from all three.
			if (txtBox.Name.StartsWith("txtHMS"))
			{
				H = txtHMSHour.Text == "" ? 0 : System.Convert.ToDouble(txtHMSHour.Text);
				M = txtHMSMin.Text == "" ? 0 : System.Convert.ToDouble(txtHMSMin.Text);
				S = txtHMSSec.Text == "" ? 0 : System.Convert.ToDouble(txtHMSSec.Text);
				double sec = H * 3600 + M * 60 + S;
				M = sec / 60;
				S = sec;
				txtMin.Text = M.ToString();
				txtSec.Text = S.ToString();
			}
			else if (txtBox.Name == "txtMin")
			{
				M = txtMin.Text == "" ? 0 : System.Convert.ToDouble(txtMin.Text);
				// In the minutes branch the fractional minutes stay in the minute field (30.25),
				// and the HMS seconds field is set to 0, not derived.
				H = Math.Floor(M / 60);
				S = M * 60;
				M = M % 60;
				txtHMSHour.Text = H.ToString();
				txtHMSMin.Text = M.ToString();
				txtHMSSec.Text = "0";
				txtSec.Text = S.ToString();
			}
			else if (txtBox.Name == "txtSec")
			{
				S = txtSec.Text == "" ? 0 : System.Convert.ToDouble(txtSec.Text);
				M = S / 60;
				txtMin.Text = M.ToString();
				H = Math.Floor(M / 60);
				M = Math.Floor(M % 60);
				S = S % 60;
				txtHMSHour.Text = H.ToString();
				txtHMSMin.Text = M.ToString();
				txtHMSSec.Text = S.ToString();
			}
		}

		/// <summary>
		/// Converts speed using 1.6 km per mile and 1.852 km per knot. The mile and knot results
		/// always pass through km, so 100 km/h gives 62.5 mph and about 54.0 knots.
		/// </summary>
		private void SpeedConv(TextBox txtBox)
		{
			double KM = 0.0;
			double Mile = 0.0;
			double Knot = 0.0;

			if (txtBox.Name.StartsWith("txtKM"))
			{
				KM = txtKM.Text == "" ? 0 : System.Convert.ToDouble(txtKM.Text);
				Mile = KM / 1.6;
				Knot = KM / 1.852;
				txtMile.Text = Mile.ToString();
				txtKnot.Text = Knot.ToString();
			}
			else if (txtBox.Name == "txtMile")
			{
				Mile = txtMile.Text == "" ? 0 : System.Convert.ToDouble(txtMile.Text);
				KM = Mile * 1.6;
				Knot = KM / 1.852;
				txtKM.Text = KM.ToString();
				txtKnot.Text = Knot.ToString();
			}
			else if (txtBox.Name == "txtKnot")
			{
				Knot = txtKnot.Text == "" ? 0 : System.Convert.ToDouble(txtKnot.Text);
				KM = Knot * 1.852;
				Mile = KM / 1.6;
				txtKM.Text = KM.ToString();
				txtMile.Text = Mile.ToString();
			}
		}

		/// <summary>
		/// Converts length by first turning the edited value into metres and then multiplying out
		/// each other unit: feet, inches, yards, and the unit copied with the 尺 suffix at 3.3 per
		/// metre. Example: 2 m gives 6.56168 ft and 6.6 in the last box.
		/// </summary>
		private void LengthConv(TextBox txtBox)
		{
			double M = 0.0;
			double F = 0.0;
			double I = 0.0;
			double Y = 0.0;
			double S = 0.0;

			// Among this tab's boxes only txtM has this prefix; txtMile belongs to the speed tab
			// and never reaches here.
			if (txtBox.Name.StartsWith("txtM"))
			{
				M = txtM.Text == "" ? 0 : System.Convert.ToDouble(txtM.Text);
				F = M * 3.280840;
				I = M * 39.370100;
				Y = M * 1.093610;
				S = M * 3.3;
				txtF.Text = F.ToString();
				txtI.Text = I.ToString();
				txtY.Text = Y.ToString();
				txtS.Text = S.ToString();
			}
			else if (txtBox.Name == "txtF")
			{
				F = txtF.Text == "" ? 0 : System.Convert.ToDouble(txtF.Text);
				M = F / 3.280840;
				I = M * 39.370100;
				Y = M * 1.093610;
				S = M * 3.3;
				txtM.Text = M.ToString();
				txtI.Text = I.ToString();
				txtY.Text = Y.ToString();
				txtS.Text = S.ToString();
			}
			else if (txtBox.Name == "txtI")
			{
				I = txtI.Text == "" ? 0 : System.Convert.ToDouble(txtI.Text);
				M = I / 39.370100;
				F = M * 3.280840;
				Y = M * 1.093610;
				S = M * 3.3;
				txtM.Text = M.ToString();
				txtF.Text = F.ToString();
				txtY.Text = Y.ToString();
				txtS.Text = S.ToString();
			}
			else if (txtBox.Name == "txtY")
			{
				Y = txtY.Text == "" ? 0 : System.Convert.ToDouble(txtY.Text);
				M = Y / 1.093610;
				F = M * 3.280840;
				I = M * 39.370100;
				S = M * 3.3;
				txtM.Text = M.ToString();
				txtF.Text = F.ToString();
				txtI.Text = I.ToString();
				txtS.Text = S.ToString();
			}
			else if (txtBox.Name == "txtS")
			{
				S = txtS.Text == "" ? 0 : System.Convert.ToDouble(txtS.Text);
				M = S / 3.3;
				F = M * 3.280840;
				I = M * 39.370100;
				Y = M * 1.093610;
				txtM.Text = M.ToString();
				txtF.Text = F.ToString();
				txtI.Text = I.ToString();
				txtY.Text = Y.ToString();
			}
		}

		/// <summary>
		/// Handles two separate pairs: PS↔kW at 0.735499 kW per PS, and kgf·m↔N·m at 9.80665.
		/// Editing one box of a pair updates only its partner.
		/// </summary>
		private void PowerConv(TextBox txtBox)
		{
			double PS = 0.0;
			double KW = 0.0;
			double KGFM = 0.0;
			double NM = 0.0;

			if (txtBox.Name.StartsWith("txtPS"))
			{
				PS = txtPS.Text == "" ? 0 : System.Convert.ToDouble(txtPS.Text);
				KW = PS * 0.735499;
				txtKW.Text = KW.ToString();
			}
			else if (txtBox.Name == "txtKW")
			{
				KW = txtKW.Text == "" ? 0 : System.Convert.ToDouble(txtKW.Text);
				PS = KW / 0.735499;
				txtPS.Text = PS.ToString();
			}
			else if (txtBox.Name == "txtKGFM")
			{
				KGFM = txtKGFM.Text == "" ? 0 : System.Convert.ToDouble(txtKGFM.Text);
				NM = KGFM * 9.80665;
				txtNM.Text = NM.ToString();
			}
			else if (txtBox.Name == "txtNM")
			{
				NM = txtNM.Text == "" ? 0 : System.Convert.ToDouble(txtNM.Text);
				KGFM = NM / 9.80665;
				txtKGFM.Text = KGFM.ToString();
			}
		}

		/// <summary>
		/// Converts a Western year to and from Japanese era years. The edited value is turned into
		/// the Western year, and every era box is then recomputed from it, so the edited box is
		/// rewritten too. Era year 1 maps to the era's first year, e.g. Reiwa 1 = 1 + 2019 - 1 =
		/// 2019, and 2024 gives Reiwa 6 and Heisei 36. Eras are not range-limited, so years outside
		/// an era show zero or negative values. A null box means "recompute from the Western year",
		/// which the tab-selection code uses.
		/// </summary>
		private void GengoConv(TextBox txtBox)
		{
			int SEIREKI = 0;
			int REIWA = 0;
			int HEISEI = 0;
			int SHOWA = 0;
			int TAISYOU = 0;
			int MEIZI = 0;
			int offset = 1;

			if (txtBox == null || txtBox.Name.StartsWith("txtSeireki"))
			{
				SEIREKI = txtSeireki.Text == "" ? 0 : System.Convert.ToInt32(txtSeireki.Text);
			}
			else if (txtBox.Name == "txtReiwa")
			{
				REIWA = txtReiwa.Text == "" ? 0 : System.Convert.ToInt32(txtReiwa.Text);
				SEIREKI = REIWA + 2019 - offset;
			}
			else if (txtBox.Name == "txtHeisei")
			{
				HEISEI = txtHeisei.Text == "" ? 0 : System.Convert.ToInt32(txtHeisei.Text);
				SEIREKI = HEISEI + 1989 - offset;
			}
			else if (txtBox.Name == "txtShowa")
			{
				SHOWA = txtShowa.Text == "" ? 0 : System.Convert.ToInt32(txtShowa.Text);
				SEIREKI = SHOWA + 1926 - offset;
			}
			else if (txtBox.Name == "txtTaisho")
			{
				TAISYOU = txtTaisho.Text == "" ? 0 : System.Convert.ToInt32(txtTaisho.Text);
				SEIREKI = TAISYOU + 1912 - offset;
			}
			else if (txtBox.Name == "txtMeiji")
			{
				MEIZI = txtMeiji.Text == "" ? 0 : System.Convert.ToInt32(txtMeiji.Text);
				SEIREKI = MEIZI + 1868 - offset;
			}
			REIWA = SEIREKI - 2019 + offset;
			HEISEI = SEIREKI - 1989 + offset;
			SHOWA = SEIREKI - 1926 + offset;
			TAISYOU = SEIREKI - 1912 + offset;
			MEIZI = SEIREKI - 1868 + offset;

			txtSeireki.Text = SEIREKI.ToString();
			txtReiwa.Text = REIWA.ToString();
			txtHeisei.Text = HEISEI.ToString();
			txtShowa.Text = SHOWA.ToString();
			txtTaisho.Text = TAISYOU.ToString();
			txtMeiji.Text = MEIZI.ToString();
		}

		/// <summary>
		/// Fills a currency tab from Currency, where mode 0 is fiat and any other value is crypto,
		/// and index is the edited box. -1 means the tab was just opened, 0 means the yen box was
		/// edited, and 1–6 means a foreign unit was edited. Every foreign box except the edited one
		/// is cleared and redrawn in light weight, and the active unit is bolded. The yen box's
		/// label shows the active pair name.
		/// </summary>
		private void SetCurrencyText(int mode, int index)
		{
			double yen = 0;
			double check = 0;

			Label[] labels = null;
			TextBox[] txtBoxes = null;
			string[] names = null;
			Label[] lblTmpKawase = new Label[] { lblYEN, lblUSD, lblEUR, lblGBP, lblCHF, lblAUD, lblNZD };
			TextBox[] txtTmpKawase = new TextBox[] { txtYEN, txtUSD, txtEUR, txtGBP, txtCHF, txtAUD, txtNZD };
			string[] strTmpKawase = new string[] { "円：円", "円：米ドル", "円：ユーロ", "円：英ポンド", "円：スイスフラン", "円：豪ドル", "円：NZドル" };
			Label[] lblTmpCrypt = new Label[] { lblYEN_C, lblBTC, lblETH, lblLTC, lblXRP, lblXEM, lblMONA };
			TextBox[] txtTmpCrypt = new TextBox[] { txtYEN_C, txtBTC, txtETH, txtLTC, txtXRP, txtXEM, txtMONA };
			string[] strTmpCrypt = new string[] { "円：円", "円：ビットコイン", "円：イーサリアム", "円：ライトコイン", "円：リップル", "円：ネム", "円：モナコイン" };

			if (mode == 0)
			{
				labels = lblTmpKawase;
				txtBoxes = txtTmpKawase;
				names = strTmpKawase;
			}
			else
			{
				labels = lblTmpCrypt;
				txtBoxes = txtTmpCrypt;
				names = strTmpCrypt;
			}

			string tgtName = index == -1 ? string.Empty : txtBoxes[index].Name;
			for (int i = 1; i < labels.Count(); i++)
			{
				labels[i].FontWeight = FontWeights.Light;
			}
			for (int i = 1; i < txtBoxes.Count(); i++)
			{
				txtBoxes[i].FontWeight = FontWeights.Light;
				if (index != i)
					txtBoxes[i].Text = "";
			}
			// Initial display: 1 unit of box 1 in yen, plus each other unit's equivalent of that
			// yen amount. Example: with rates 150 and 160, yen shows 150 and box 2 shows 0.9375.
			if (tgtName == "")
			{
				beforeTarget = 1;
				labels[beforeTarget].FontWeight = FontWeights.Bold;
				txtBoxes[beforeTarget].FontWeight = FontWeights.Bold;
				labels[0].Content = names[beforeTarget];
				yen = Currency[beforeTarget];
				txtBoxes[0].Text = yen.ToString("#,0.####");
				txtBoxes[beforeTarget].Text = "1";
				for (int i = 2; i < txtBoxes.Count(); i++)
				{
					check = yen / Currency[i];
					txtBoxes[i].Text = check.ToString("#,0.####");
				}
				txtBoxes[beforeTarget].Select(txtBoxes[beforeTarget].Text.Length, 0);
			}
			else
			{
				double res = 0;
				// A yen edit converts into the previously bolded unit: 300 yen at 150 yen/unit
				// shows 2.
				if (index == 0)
				{
					labels[beforeTarget].FontWeight = FontWeights.Bold;
					txtBoxes[beforeTarget].FontWeight = FontWeights.Bold;
					yen = System.Convert.ToDouble(txtBoxes[0].Text);
					res = yen / Currency[beforeTarget];
					txtBoxes[0].Text = yen.ToString("#,0.####");
					txtBoxes[beforeTarget].Text = res.ToString("#,0.####");
					// Moving each caret to the end after reformatting keeps the next typed
					// character immediately before the caret, where TextChanged looks for it.
					txtBoxes[0].Select(txtBoxes[0].Text.Length, 0);
					txtBoxes[1].Select(txtBoxes[1].Text.Length, 0);
				}
				else
				{
					// A foreign-unit edit makes that unit the active one, so later yen edits
					// convert into it.
					beforeTarget = index;
					labels[index].FontWeight = FontWeights.Bold;
					txtBoxes[index].FontWeight = FontWeights.Bold;
					labels[0].Content = names[index];
					res = System.Convert.ToDouble(txtBoxes[index].Text);
					yen = res * Currency[index];
					txtBoxes[0].Text = yen.ToString("#,0.####");
					txtBoxes[index].Text = res.ToString("#,0.####");
					txtBoxes[0].Select(txtBoxes[0].Text.Length, 0);
					txtBoxes[index].Select(txtBoxes[index].Text.Length, 0);
				}
				// Every remaining unit is shown as the yen total divided by its own yen rate.
				for (int i = 1; i < txtBoxes.Count(); i++)
				{
					if (i == beforeTarget) continue;
					check = yen / Currency[i];
					txtBoxes[i].Text = check.ToString("#,0.####");
					txtBoxes[i].Select(txtBoxes[i].Text.Length, 0);
				}
			}
		}

		/// <summary>
		/// With a null box, a new rate table is fetched for the tab and the tab is shown in its
		/// initial state. If the first fetch fails, the method returns before anything is
		/// displayed. Otherwise the edited box is located by name in the tab's box list, and its
		/// position is passed on as the index.
		/// </summary>
		private void CurrencyConv(int mode, TextBox txtBox)
		{
			TextBox[] Tmps = null;
			TextBox[] txtTmpKawase = new TextBox[] { txtYEN, txtUSD, txtEUR, txtGBP, txtCHF, txtAUD, txtNZD };
			TextBox[] txtTmpCrypt = new TextBox[] { txtYEN_C, txtBTC, txtETH, txtLTC, txtXRP, txtXEM, txtMONA };

			if (mode == 0)
				Tmps = txtTmpKawase;
			else
				Tmps = txtTmpCrypt;

			if (txtBox == null)
			{
				Currency = new double[8];
				if (mode == 0)
				{
					if (GetKawase(Currency) == false) return;
				}
				else
				{
					if (GetCrypt(Currency) == false) return;
				}
			}

			if (txtBox == null)
			{
				SetCurrencyText(mode, -1);
			}
			else
			{
				for (int i = 0; i < Tmps.Count(); i++)
				{
					if (txtBox.Name == Tmps[i].Name)
					{
						SetCurrencyText(mode, i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Cancels paste so that all input arrives one typed character at a time through the
		/// TextChanged check.
		/// </summary>
		private void TextBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (e.Command == ApplicationCommands.Paste)
			{
				e.Handled = true;
			}
		}

		private void btnClear_Click(object sender, RoutedEventArgs e)
		{
			InitTextBox();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Sizes the window for the selected tab and hides Clear on the era and currency tabs. The
		/// era tab is filled from the current year only when its Western-year box is empty. The
		/// currency tabs fetch fresh rates on every selection.
		/// </summary>
		private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			btnClear.Visibility = Visibility.Visible;
			if (tabConv.SelectedIndex == 0)
			{
				this.Height = 300;
			}
			else if (tabConv.SelectedIndex == 1)
			{
				this.Height = 300;
			}
			else if (tabConv.SelectedIndex == 2)
			{
				this.Height = 400;
			}
			else if (tabConv.SelectedIndex == 3)
			{
				this.Height = 380;
			}
			else if (tabConv.SelectedIndex == 4)
			{
				this.Height = 450;
				btnClear.Visibility = Visibility.Collapsed;

				if(txtSeireki.Text.Length == 0)
				{
					txtSeireki.Text = DateTime.Now.Year.ToString();
					txtSeireki.Select(txtSeireki.Text.Length, 0);
					GengoConv(null);
				}
			}
			else if (tabConv.SelectedIndex == 5)
			{
				this.Height = 460;
				btnClear.Visibility = Visibility.Collapsed;
				CurrencyConv(0, null);
			}
			else if (tabConv.SelectedIndex == 6)
			{
				this.Height = 460;
				btnClear.Visibility = Visibility.Collapsed;
				CurrencyConv(1, null);
			}
		}

		/// <summary>
		/// Fetches yen rates for the fiat units into slots 1–6 in the order of the tab's boxes.
		/// Only an empty first response counts as failure: it shows a message and returns false. A
		/// later response that fails to parse stores 0 for that unit.
		/// </summary>
		public bool GetKawase(double[] currency)
		{
			string strResult = string.Empty;

			if(txtYEN.Text.Length == 0)	currency[1] = 1;
			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/currency/rate?pair=usd-jpy", false);
			if(strResult.Length == 0)
			{
				MessageDialog msgDlg = new MessageDialog(this, "ORSM", "情報が取得できませんでした", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, "");
				msgDlg.ShowDialog();
				msgDlg = null;
				return false;
			}
			double dValue = 0;
			double.TryParse(strResult, out dValue);
			currency[0] = 1 / dValue == 0 ? 1 : dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/currency/rate?pair=usd-jpy", false);
			double.TryParse(strResult, out dValue);
			currency[1] = dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/currency/rate?pair=eur-jpy", false);
			double.TryParse(strResult, out dValue);
			currency[2] = dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/currency/rate?pair=gbp-jpy", false);
			double.TryParse(strResult, out dValue);
			currency[3] = dValue;
			
			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/currency/rate?pair=chf-jpy", false);
			double.TryParse(strResult, out dValue);
			currency[4] = dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/currency/rate?pair=aud-jpy", false);
			double.TryParse(strResult, out dValue);
			currency[5] = dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/currency/rate?pair=nzd-jpy", false);
			double.TryParse(strResult, out dValue);
			currency[6] = dValue;

			return true;
		}

		/// <summary>
		/// Same flow as GetKawase, for the crypto units shown on the crypto tab.
		/// </summary>
		public bool GetCrypt(double[] crypt)
		{
			string strResult = string.Empty;

			if (txtYEN.Text.Length == 0) crypt[1] = 1;
			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/crypto/rate?pair=btc-jpy", false);
			if (strResult.Length == 0)
			{
				MessageDialog msgDlg = new MessageDialog(this, "ORSM", "情報が取得できませんでした", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, "");
				msgDlg.ShowDialog();
				msgDlg = null;
				return false;
			}
			double dValue = 0;
			double.TryParse(strResult, out dValue);
			crypt[0] = 1 / dValue == 0 ? 1 : dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/crypto/rate?pair=btc-jpy", false);
			double.TryParse(strResult, out dValue);
			crypt[1] = dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/crypto/rate?pair=eth-jpy", false);
			double.TryParse(strResult, out dValue);
			crypt[2] = dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/crypto/rate?pair=ltc-jpy", false);
			double.TryParse(strResult, out dValue);
			crypt[3] = dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/crypto/rate?pair=xrp-jpy", false);
			double.TryParse(strResult, out dValue);
			crypt[4] = dValue;

			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/crypto/rate?pair=xem-jpy", false);
			double.TryParse(strResult, out dValue);
			crypt[5] = dValue;
			
			strResult = CmnProc.GetHtmlText("https://api.excelapi.org/crypto/rate?pair=mona-jpy", false);
			double.TryParse(strResult, out dValue);
			crypt[6] = dValue;

			return true;
		}

		/// <summary>
		/// Copies the value behind a clicked label to the clipboard. Time is copied as H:M:S, and
		/// the other values get a unit suffix appended.
		/// </summary>
		private void Label_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			Label lbl = sender as Label;
			if (lbl == null) return;
			if(lbl.Name == "lblHMS")
			{
				Clipboard.SetText(txtHMSHour.Text + ":" + txtHMSMin.Text + ":" + txtHMSSec.Text);
			}
			else if (lbl.Name == "lblMin")
			{
				Clipboard.SetText(txtMin.Text);
			}
			else if (lbl.Name == "lblSec")
			{
				Clipboard.SetText(txtSec.Text);
			}
			else if (lbl.Name == "lblKM")
			{
				Clipboard.SetText(txtKM.Text + "km/h");
			}
			else if (lbl.Name == "lblMile")
			{
				Clipboard.SetText(txtMile.Text + "mile/h");
			}
			else if (lbl.Name == "lblKnot")
			{
				Clipboard.SetText(txtKnot.Text + "kt/h");
			}
			else if (lbl.Name == "lblM")
			{
				Clipboard.SetText(txtM.Text + "mmètre");
			}
			else if (lbl.Name == "lblF")
			{
				Clipboard.SetText(txtF.Text + "feet");
			}
			else if (lbl.Name == "lblI")
			{
				Clipboard.SetText(txtI.Text + "inch");
			}
			else if (lbl.Name == "lblY")
			{
				Clipboard.SetText(txtY.Text + "yard");
			}
			else if (lbl.Name == "lblS")
			{
				Clipboard.SetText(txtS.Text + "尺");
			}
			else if (lbl.Name == "lblPS")
			{
				Clipboard.SetText(txtPS.Text + "ps");
			}
			else if (lbl.Name == "lblKW")
			{
				Clipboard.SetText(txtKW.Text + "kw");
			}
			else if (lbl.Name == "lblKGFM")
			{
				Clipboard.SetText(txtKGFM.Text + "kgf・m");
			}
			else if (lbl.Name == "lblNM")
			{
				Clipboard.SetText(txtNM.Text + "n・m");
			}
		}

		/// <summary>
		/// Escape closes the window from any focused control because the key is caught in the
		/// preview phase.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Escape)
			{
				Close();
			}
		}

		/// <summary>
		/// Clears the open bit that the constructor set.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			CmnProc.MainWnd.OpenChildFlag &= ~CmnProc.MainWnd.OPEN_CONV;
		}
	}
}
