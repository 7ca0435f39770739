/*
 * Runs a settings dialog over the shared mainWnd.ConfigData. The constructor copies each stored
 * value into a control, marks the dialog as open on the main window and sizes itself by language.
 * btnOK_Click writes the controls back, applies the side effects (command window, mouse hook) and
 * saves. Changing the language combo writes CountryLanguage at once. SelectLangIndex remembers the
 * committed language so that Cancel and Window_Closed can restore it. The three numeric text boxes
 * share PrevTxt, which holds a box's text just before an input is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO.Compression;

namespace ORSM
{
    // コンフィグダイアログを処理するクラス
    public partial class ConfigDialog : Window
    {
        // メインウィンドウ
        MainWindow mainWnd;

        /// <summary>
        /// Language index as of opening. It is updated only in btnOK_Click, so the restore in
        /// Window_Closed keeps an OK'd choice and undoes any other.
        /// </summary>
        public int SelectLangIndex = 0;
        /// <summary>
        /// Each label text is looked up through Country.GetWord once, when the dialog is
        /// constructed. The XAML reaches it by binding, since the constructor sets DataContext to
        /// this dialog.
        /// </summary>
        public string Settings { get; set; } = Country.GetWord("設定");
        public string Basic { get; set; } = Country.GetWord("基本");
        public string VersionCheckAtStartup { get; set; } = Country.GetWord("起動時にバージョンチェックを行う");
        public string AllowMultipleStartups { get; set; } = Country.GetWord("多重起動を許可する");
        public string DoNotDisplayInstructionsWithF1Key { get; set; } = Country.GetWord("F1キーで操作説明を表示しない");
        public string VersionInformation { get; set; } = Country.GetWord("バージョン情報");
        public string ShortcutKeySettings { get; set; } = Country.GetWord("ショートカットキー設定");
        public string OpenInstallationFolder { get; set; } = Country.GetWord("インストールフォルダを開く");
        public string Slideshow { get; set; } = Country.GetWord("スライドショー");
        public string SwitchingTimeDuringAutomaticUpdate { get; set; } = Country.GetWord("自動更新時の切替時間");
        public string Milliseconds1Second { get; set; } = Country.GetWord("ミリ秒　(1000ミリ秒 = 1秒)");
        public string Seconds { get; set; } = Country.GetWord("秒");
        public string MaintainZoom { get; set; } = Country.GetWord("拡大縮小を維持する");
        public string Launcher { get; set; } = Country.GetWord("ランチャー");
        public string DisplayLauncherByMovingMousePointerToCornerOfScreen { get; set; } = Country.GetWord("マウスポインタの画面隅移動でランチャー表示");
        public string DisplayLauncherByPressingAndHoldingLeftMouseButton { get; set; } = Country.GetWord("マウス左ボタンの長押しでランチャー表示");
        public string DisplayQuickLauncherByPressingAndHoldingRightMouseButton { get; set; } = Country.GetWord("マウス右ボタンの長押しでクイックランチャー表示");
        public string LongPressTime { get; set; } = Country.GetWord("長押し時間                      ミリ秒 (1000ミリ秒 = 1秒)");
        public string RequireShiftKeyToBePressedAtTheSameTime { get; set; } = Country.GetWord("同時にShiftキーの押下を必要とする");
        public string RequireCtrlKeyToBePressedAtTheSameTime { get; set; } = Country.GetWord("同時にCtrlキーの押下を必要とする");
        public string StartFasterWithOutChecking { get; set; } = Country.GetWord("チェックなしでより高速で起動します");
        public string LauncherEndsWhenItemIsActivated { get; set; } = Country.GetWord("アイテム起動でランチャー終了");
        public string QuickLauncherEndsWhenItemIsActivated { get; set; } = Country.GetWord("アイテム起動でクイックランチャー終了");
        public string ESCKeyToExitLauncher { get; set; } = Country.GetWord("[ESC]キーでランチャー終了");
        public string ESCKeyToExitQuickLauncher { get; set; } = Country.GetWord("[ESC]キーでクイックランチャー終了");
        public string DisplayCommands { get; set; } = Country.GetWord("コマンドを表示する");
        public string DisplayConfirmationScreenWhenCommandIsLaunched { get; set; } = Country.GetWord("コマンド起動時に確認画面を表示する");
        public string CommandDisplayDisappearanceTime { get; set; } = Country.GetWord("コマンド表示の消滅時間");
        public string CommandTextSize { get; set; } = Country.GetWord("コマンドの文字サイズ");
        public string Cancel { get; set; } = Country.GetWord("キャンセル");

        public ConfigDialog(MainWindow mainWnd)
        {
            InitializeComponent();
            this.mainWnd = mainWnd;

            // Sets the OPEN_CONFIG bit in the main window's open-child flags. Window_Closed clears
            // it again however the dialog is closed.
            CmnProc.MainWnd.OpenChildFlag |= mainWnd.OPEN_CONFIG;
            mainWnd.CommandLaunchWord = "";

            // The position of each item is its index. That index is stored in CountryLanguage and
            // cast to Country.Language, so this order must follow that enumeration.
            cmbLang.Items.Add("Japanese");
            cmbLang.Items.Add("English");
            cmbLang.Items.Add("Italian");
            cmbLang.Items.Add("Korean");
            cmbLang.Items.Add("Portuguese");
            cmbLang.Items.Add("Spanish");
            cmbLang.SelectedIndex = mainWnd.ConfigData.CountryLanguage;
            SelectLangIndex = cmbLang.SelectedIndex;
            // Japanese, Korean and any unlisted value get a 700-wide window. The other four
            // languages get 1000.
            switch ((Country.Language)SelectLangIndex)
            {
                case Country.Language.Jp:
                    this.Width = 700;
                    break;
                case Country.Language.Eng:
                    this.Width = 1000;
                    break;
                case Country.Language.Italian:
                    this.Width = 1000;
                    break;
                case Country.Language.Kor:
                    this.Width = 700;
                    break;
                case Country.Language.Portuguese:
                    this.Width = 1000;
                    break;
                case Country.Language.Spanish:
                    this.Width = 1000;
                    break;
                default:
                    this.Width = 700;
                    break;
            }
            chkVersionCheck.IsChecked = mainWnd.ConfigData.VersionCheck;
            chkMultipleBoot.IsChecked = mainWnd.ConfigData.MultipleBoot;
            chkF1Help.IsChecked = mainWnd.ConfigData.F1Help;
            chkCornerDisp.IsChecked = mainWnd.ConfigData.CornerDisp;
            chkMouseLaunch.IsChecked = mainWnd.ConfigData.MouseLaunch;
            chkMouseQuickLaunch.IsChecked = mainWnd.ConfigData.MouseQuickLaunch;
            // Called with null arguments to set the enabled state of the long-press time and the
            // Shift/Ctrl boxes. It must come after both mouse-launch check boxes are loaded,
            // because it reads them.
            chkMouseLaunch_Click(null, null);
            txtMouseLaunch.Text = mainWnd.ConfigData.MouseLaunchTime.ToString();
            chkShiftMouseLaunch.IsChecked = mainWnd.ConfigData.ShiftMouseLaunch;
            chkCtrlMouseLaunch.IsChecked = mainWnd.ConfigData.CtrlMouseLaunch;
            txtSlideInterval.Text = mainWnd.ConfigData.SlideInterval.ToString();
            chkHoldScaling.IsChecked = mainWnd.ConfigData.IsHoldScaling;
            chkLaunchClose.IsChecked = mainWnd.ConfigData.LaunchClose;
            chkFindClose.IsChecked = mainWnd.ConfigData.FindClose;
            chkLaunchEscClose.IsChecked = mainWnd.ConfigData.LaunchEscClose;
            chkFindEscClose.IsChecked = mainWnd.ConfigData.FindEscClose;
            chkCmdDlg.IsChecked = mainWnd.ConfigData.CmdDisp;
            chkTypingDlg.IsChecked = mainWnd.ConfigData.CmdConfirmDlg;
            sliderHiddenTime.Value = mainWnd.ConfigData.CmdHiddenTime;
            txtCmdFontSize.Text = mainWnd.ConfigData.CmdFontSize.ToString();

            // Set after the controls are filled so the XAML bindings to the label properties
            // resolve against this dialog.
            DataContext = this;
            CmnProc.MoveWindow(this);
        }

        private void OnPropertyChanged()
        {
        }

        private void btnVersion_Click(object sender, RoutedEventArgs e)
        {
            About about = new About(mainWnd);
            about.ShowDialog();
        }

        private void btnKeyConfig_Click(object sender, RoutedEventArgs e)
        {
            // The window position is truncated to int before it is passed on.
            KeyConfigDlg keyConfigDlg = new KeyConfigDlg(mainWnd.ConfigData, (int)Top, (int)Left);
            keyConfigDlg.ShowDialog();
            keyConfigDlg = null;
        }

        private void btnOpenInstallDir_Click(object sender, RoutedEventArgs e)
        {
            // The relative path ".\" resolves against the process's current working directory.
            CmnProc.ExecuteFile(@".\", null, null, true, false);
        }

        private void btnUpdateORSM_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Extracts the archive over the working directory, overwriting files that already
                // exist (third argument true). A missing archive or any other exception is caught
                // and shown with its message as detail.
                ZipFile.ExtractToDirectory("ORSM_new.zip", @".\", true);
            }
            catch (Exception ex)
            {
                MessageDialog dlg = new MessageDialog(this, "ORSM", "更新できませんでした。", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, ex.Message);
                dlg.ShowDialog();
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Control values are copied back in the same field order the constructor loaded them.
            mainWnd.ConfigData.VersionCheck = (bool)chkVersionCheck.IsChecked;
            mainWnd.ConfigData.MultipleBoot = (bool)chkMultipleBoot.IsChecked;
            mainWnd.ConfigData.F1Help = (bool)chkF1Help.IsChecked;
            mainWnd.ConfigData.CornerDisp = (bool)chkCornerDisp.IsChecked;
            // Both the stored index and the global Country.Lang are updated, so the new language
            // takes effect as soon as OK is pressed.
            mainWnd.ConfigData.CountryLanguage = cmbLang.SelectedIndex;
            Country.Lang = (Country.Language)cmbLang.SelectedIndex;
            mainWnd.ConfigData.MouseLaunch = (bool)chkMouseLaunch.IsChecked;
            // Empty or non-numeric text makes Parse throw here, before the later fields are
            // written and before saving.
            mainWnd.ConfigData.MouseLaunchTime = int.Parse(txtMouseLaunch.Text);
            mainWnd.ConfigData.MouseQuickLaunch = (bool)chkMouseQuickLaunch.IsChecked;
            // Quick-launch long-press time has no control of its own and always takes the
            // launcher's value.
            mainWnd.ConfigData.MouseQuickLaunchTime = mainWnd.ConfigData.MouseLaunchTime;
            mainWnd.ConfigData.ShiftMouseLaunch = (bool)chkShiftMouseLaunch.IsChecked;
            mainWnd.ConfigData.CtrlMouseLaunch = (bool)chkCtrlMouseLaunch.IsChecked;
            mainWnd.ConfigData.SlideInterval = Int32.Parse(txtSlideInterval.Text);
            mainWnd.ConfigData.CmdFontSize = Int32.Parse(txtCmdFontSize.Text);
            // Runs after CmdFontSize is assigned, so the command window is resized for the new
            // font size.
            mainWnd.CmdDlg.ChangeWindowSize();
            mainWnd.ConfigData.IsHoldScaling = (bool)chkHoldScaling.IsChecked;
            mainWnd.ConfigData.LaunchClose = (bool)chkLaunchClose.IsChecked;
            mainWnd.ConfigData.FindClose = (bool)chkFindClose.IsChecked;
            mainWnd.ConfigData.LaunchEscClose = (bool)chkLaunchEscClose.IsChecked;
            mainWnd.ConfigData.FindEscClose = (bool)chkFindEscClose.IsChecked;
            mainWnd.ConfigData.CmdConfirmDlg = (bool)chkTypingDlg.IsChecked;
            // Slider value rounded to 5 decimal places, e.g. 2.3456789 becomes 2.34568.
            mainWnd.ConfigData.CmdHiddenTime = Math.Round(sliderHiddenTime.Value, 5);
            mainWnd.ConfigData.CmdDisp = (bool)chkCmdDlg.IsChecked;
            // Shows or hides the command window to match the new setting. When it is hidden, the
            // pending command word is also cleared.
            if (mainWnd.ConfigData.CmdDisp)
            {
                mainWnd.CmdDlg.Show();
            }
            else
            {
                mainWnd.CommandLaunchWord = "";
                mainWnd.CmdDlg.Hide();
            }
            // The mouse hook is needed when any of the three mouse-driven features is on: left
            // long-press, right long-press or screen corner. With all three off it is removed.
            if (mainWnd.ConfigData.MouseLaunch || mainWnd.ConfigData.MouseQuickLaunch || mainWnd.ConfigData.CornerDisp)
            {
                mainWnd.Hook(false, true);
            }
            else
            {
                mainWnd.UnHook(false, true);
            }
            // Saved only after every field above has been assigned, so the file gets the complete
            // new settings.
            mainWnd.ConfigData.SaveCommondata();
            mainWnd.CommandLaunchWord = "";
            // Notifies the main window that its settings may have changed.
            mainWnd.OnPropertyChanged("btnOK_Click");

            // Makes Window_Closed restore the newly chosen language rather than the one from
            // opening.
            SelectLangIndex = cmbLang.SelectedIndex;
            Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Puts back the language from opening, which undoes any live change made by
            // cmbSelect_SelectionChanged.
            mainWnd.CommandLaunchWord = "";
            mainWnd.ConfigData.CountryLanguage = SelectLangIndex;
            Close();
        }

        /// <summary>
        /// Shared by the slide-interval, mouse-launch and font-size boxes. Each PreviewTextInput
        /// stores the box's current text, and the following TextChanged passes it to
        /// CmnProc.textBoxTextChanged.
        /// </summary>
        public string PrevTxt { get; set; }

        private void txtSlideInterval_TextChanged(object sender, TextChangedEventArgs e)
        {
            CmnProc.textBoxTextChanged(sender, e, PrevTxt);
        }

        private void txtSlideInterval_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            PrevTxt = ((TextBox)sender).Text;
        }

        /// <summary>
        /// Enter acts as OK and Escape as Cancel, calling the button handlers directly with null
        /// arguments.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnOK_Click(null, null);
            }
            else if (e.Key == Key.Escape)
            {
                btnCancel_Click(null, null);
            }
        }

        /// <summary>
        /// Disables the three dependent controls first, then enables them if either long-press
        /// option is checked. A null IsChecked counts as unchecked. For example, left unchecked and
        /// right checked leaves them enabled.
        /// </summary>
        private void chkMouseLaunch_Click(object sender, RoutedEventArgs e)
        {
            txtMouseLaunch.IsEnabled = false;
            chkShiftMouseLaunch.IsEnabled = false;
            chkCtrlMouseLaunch.IsEnabled = false;
            if (chkMouseLaunch.IsChecked.GetValueOrDefault() || chkMouseQuickLaunch.IsChecked.GetValueOrDefault())
            {
                txtMouseLaunch.IsEnabled = true;
                chkShiftMouseLaunch.IsEnabled = true;
                chkCtrlMouseLaunch.IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs on every close, including after OK and Cancel.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Clears only the OPEN_CONFIG bit and leaves other open-child bits unchanged.
            CmnProc.MainWnd.OpenChildFlag &= ~CmnProc.MainWnd.OPEN_CONFIG;

            // OK以外で閉じた場合は、選択した言語を元に戻す
            mainWnd.ConfigData.CountryLanguage = SelectLangIndex;
        }

        private void txtMouseLaunch_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            PrevTxt = ((TextBox)sender).Text;
        }

        private void txtMouseLaunch_TextChanged(object sender, TextChangedEventArgs e)
        {
            CmnProc.textBoxTextChanged(sender, e, PrevTxt);
        }

        private void cmbFontSize__SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void txtFontSize_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            PrevTxt = ((TextBox)sender).Text;
        }

        private void txtFontSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            CmnProc.textBoxTextChanged(sender, e, PrevTxt);
        }

        /// <summary>
        /// Writes the selected index into the shared configuration immediately while the dialog is
        /// open. Cancel and Window_Closed revert it unless OK was pressed.
        /// </summary>
        private void cmbSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox o = sender as ComboBox;
            mainWnd.ConfigData.CountryLanguage = o.SelectedIndex;
        }
    }
}
