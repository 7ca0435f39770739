/*
 * Shows a WPF window in place of a Windows Forms message box, taking Forms button and icon enums
 * and reporting a Forms DialogResult through Result. The constructor measures the message text to
 * size dlgMessage, then labels and positions the buttons and loads a system icon. It sets the
 * OPEN_OTHER bit in CmnProc.MainWnd.OpenChildFlag, and Window_Closed clears that bit again. On
 * load the window may be moved and is then forced active through CmnProc. Button clicks map
 * Buttons to a Result and close the window, while clicking the text copies the message to the
 * clipboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Windows.Input;
using System.Windows.Forms;

namespace ORSM
{
    /// <summary>
    /// MessageDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageDialog : Window
    {
        public const int MODE_ALM = 0;    // 0:アラーム
        public const int MODE_MESSAGE = 1;    // 1:メッセージボックス

        System.Windows.Window Wnd;

        /// <summary>
        /// When false, the first OK click only resets this to true and leaves the dialog open, so a
        /// second click is needed to set Result and close.
        /// </summary>
        public bool IsInit = true;      // MenuInitで複数回表示されため、1回実行かどうかの判定用
        /// <summary>
        /// Read by SetButton to decide whether OK takes focus, so it must be assigned before
        /// SetButton runs.
        /// </summary>
        private bool IsSetFocus = true;

        // コンストラクタ
        public MessageDialog(System.Windows.Window wnd, string title, string mes,
          System.Windows.Forms.MessageBoxButtons btn = System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon icon = System.Windows.Forms.MessageBoxIcon.Asterisk, string subMes = "", int moveMode = 0, bool isSetFocus = true)
        {
            InitializeComponent();

            Wnd = wnd;

            // Read later by Window_Loaded, so it must be set here in the constructor.
            MoveMode = moveMode;

            // OR sets only this bit and keeps the other bits; Window_Closed removes it with AND
            // NOT.
            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;    // 他画面が開いていることを示すフラグ設定

            this.Buttons = btn;
            // Stays None if the window closes by Escape or the title bar, or if Buttons is
            // AbortRetryIgnore or YesNoCancel.
            this.Result = System.Windows.Forms.DialogResult.None;

            this.Title = this.TitleTxt = title;
            Message = mes;
            SubMessage = subMes;

            txtMessage.FontSize = 16;
            // With the 16-point body, the sub-message is drawn at 12.
            txtSubMessage.FontSize = txtMessage.FontSize - 4;

            // 副題が空の場合は副題は非表示
            if (SubMessage == "")
                txtSubMessage.Visibility = System.Windows.Visibility.Collapsed;

            // Must precede SetButton below, which reads IsSetFocus.
            IsSetFocus = isSetFocus;

            // Measures the text in the same typeface and size as txtMessage at 1 pixel per DIP;
            // the size drives the dlgMessage dimensions below.
            FormattedText text = new FormattedText(Message, System.Globalization.CultureInfo.CurrentCulture,
              System.Windows.FlowDirection.LeftToRight, new Typeface(txtMessage.FontFamily, txtMessage.FontStyle, txtMessage.FontWeight, txtMessage.FontStretch), txtMessage.FontSize, Brushes.Green,1);
            FormattedText subText = new FormattedText(SubMessage, System.Globalization.CultureInfo.CurrentCulture,
              System.Windows.FlowDirection.LeftToRight, new Typeface(txtSubMessage.FontFamily, txtSubMessage.FontStyle, txtSubMessage.FontWeight, txtSubMessage.FontStretch), txtSubMessage.FontSize, Brushes.Green,1);

            // Example: a 230×22 text gives 270×142; 270 is over 250, so the window grows by 60;
            // 270 is under 300, so the width is then raised to 300.
            dlgMessage.Width = text.Width + 40;
            dlgMessage.Height = text.Height + 120;

            // The sub-message adds its own height plus a 20 gap.
            if (subMes != "")
                dlgMessage.Height += subText.Height + 20;
            // メッセージが短い場合はここの中の表示が少ないので、短い長さでは増やす
            if (dlgMessage.Width > 250)
                this.Width += 60.0;
            if (dlgMessage.Width < 300)
                dlgMessage.Width = 300;

            pnlButton.Visibility = Visibility.Visible;

            // The margins in SetButton assume these 70-wide buttons: with two buttons, OK at Width
            // − 160 plus 70 + 10 + 70 ends 10 short of dlgMessage.Width.
            btnOK.Width = 70;
            btnCancel.Width = 70;
            btnOK.Height = 30;
            btnCancel.Height = 30;
            // Runs after dlgMessage.Width is final, because the button margins are computed from
            // it.
            SetButton(btn);

            SetIconImage(icon);

            this.DataContext = this;
        }


        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // MoveMode 2 skips CmnProc.MoveWindow; every mode still reaches ForceActive, which
            // receives MoveMode.
            if (MoveMode != 2)  // 画面を移動しない
                CmnProc.MoveWindow(this);
            CmnProc.ForceActive(this, MoveMode, 0, CmnProc.HWND_TOPMOST, true, 10);
        }


        /// <summary>
        /// ボタンの設定
        /// </summary>
        /// <param name="btn"></param>
        private void SetButton(System.Windows.Forms.MessageBoxButtons btn)
        {
            // The top margin for the buttons grows from 15 to 35 when a sub-message is present.
            double upper = SubMessage == "" ? 15 : 35;

            switch (btn)
            {
                case MessageBoxButtons.OK:
                    btnOK.Content = "OK";
                    btnCancel.Visibility = Visibility.Collapsed;
                    // A lone OK button gets a left margin of Width − 70, so its right edge lines
                    // up with dlgMessage.Width.
                    btnOK.Margin = new Thickness(dlgMessage.Width - 70, upper, 0,10);
                    if (IsSetFocus) btnOK.Focus();
                    break;
                case MessageBoxButtons.OKCancel:
                    btnOK.Content = "OK";
                    btnCancel.Content = "キャンセル";
                    btnOK.Margin = new Thickness(dlgMessage.Width - 160, upper, 0,10);
                    btnCancel.Margin = new Thickness(10, upper, 0,10);
                    if (IsSetFocus) btnOK.Focus();
                    break;
                // These two button sets leave labels, margins and visibility as the XAML defines
                // them.
                case MessageBoxButtons.AbortRetryIgnore:
                    break;
                case MessageBoxButtons.YesNoCancel:
                    break;
                case MessageBoxButtons.YesNo:
                    btnOK.Content = "はい";
                    btnCancel.Content = "いいえ";
                    btnOK.Margin = new Thickness(dlgMessage.Width - 160, upper, 0, 10);
                    btnCancel.Margin = new Thickness(10, upper, 0, 10);
                    if (IsSetFocus) btnOK.Focus();
                    break;
                case MessageBoxButtons.RetryCancel:
                    btnOK.Content = "再試行";
                    btnCancel.Content = "キャンセル";
                    btnOK.Margin = new Thickness(dlgMessage.Width - 160, upper, 0, 10);
                    btnCancel.Margin = new Thickness(10, upper, 0, 10);
                    if (IsSetFocus) btnOK.Focus();
                    break;
                // Matches the OK case except for a bottom margin of 0 instead of 10.
                default:
                    btnOK.Content = "OK";
                    btnCancel.Visibility = Visibility.Collapsed;
                    btnOK.Margin = new Thickness(dlgMessage.Width - 70, upper, 0, 0);
                    if (IsSetFocus) btnOK.Focus();
                    break;
            }
        }


        /// <summary>
        /// アイコン指定
        /// </summary>
        /// <param name="icon"></param>
        private void SetIconImage(System.Windows.Forms.MessageBoxIcon icon)
        {
            BitmapSource bitmap = null;
            // Stays IntPtr.Zero for None or any value not listed, which leads to a null image
            // below.
            IntPtr handle = new IntPtr();

            switch (icon)
            {
                case System.Windows.Forms.MessageBoxIcon.None:
                    break;
                case MessageBoxIcon.Hand:        // = MessageBoxIcon.Stop = MessageBoxIcon.Error はエラーアイコン表示
                    // Each icon case widens the window by 32 and moves the message 70 from the
                    // left to make room for the image.
                    this.Width += 32;
                    txtMessage.Margin = new Thickness(70, 10, 0, 0);
                    handle = System.Drawing.SystemIcons.Error.Handle;
                    break;
                case MessageBoxIcon.Question:    // ？アイコン表示
                    this.Width += 32;
                    txtMessage.Margin = new Thickness(70, 10, 0, 0);
                    handle = System.Drawing.SystemIcons.Question.Handle;
                    break;
                case MessageBoxIcon.Exclamation: // ！アイコン表示 = MessageBoxIcon.Warning
                    this.Width += 32;
                    txtMessage.Margin = new Thickness(70, 10, 0, 0);
                    handle = System.Drawing.SystemIcons.Warning.Handle;
                    break;
                case MessageBoxIcon.Asterisk:    // = MessageBoxIcon.Information // i アイコン表示
                    this.Width += 32;
                    txtMessage.Margin = new Thickness(70, 10, 0, 0);
                    handle = System.Drawing.SystemIcons.Information.Handle;
                    break;
            }

            // HANDLEが存在していたら、ビットマップに変更
            if (handle != IntPtr.Zero)
            {
                // Converts the HICON into a BitmapSource at its own size, since no source
                // rectangle or sizing is given.
                bitmap = Imaging.CreateBitmapSourceFromHIcon(handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            imgIcon.Source = bitmap;    // アイコンがなくても、nullが入るので、落ちることはない。
        }


        /// <summary>
        /// タイトル
        /// </summary>
        public string TitleTxt
        {
            get { return titleTxt; }
            set { titleTxt = value; }
        }
        private string titleTxt = "";


        /// <summary>
        /// 本文
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        private string message = "";


        /// <summary>
        /// 副題文
        /// </summary>
        public string SubMessage
        {
            get { return subMessage; }
            set { subMessage = value; }
        }
        private string subMessage = "";


        /// <summary>
        /// 停止事項
        /// </summary>
        public string StopMessage
        {
            get { return stopMessage; }
            set { stopMessage = value; }
        }
        private string stopMessage = "";


        /// <summary>
        /// 画面移動モード
        /// </summary>
        private int MoveMode = 0;


        /// <summary>
        /// モード
        /// </summary>
        public int Mode
        {
            get { return mode; }
            set { mode = value; }
        }
        private int mode = 0;


        /// <summary>
        /// Message.xamlのボタンドロップ
        /// </summary>
        public MessageBoxButtons Buttons { get; set; } = MessageBoxButtons.OK;  // MessageBox.xamlのボタンドロップ


        /// <summary>
        /// DialogResult
        /// </summary>
        public System.Windows.Forms.DialogResult
          Result { get; set; }


        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public void CloseDlg()
        {
            // Close raises Window_Closed, which clears the OPEN_OTHER flag.
            this.Close();
        }


        /// <summary>
        /// OKボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (IsInit == false)
            {   // 1回目の起動が、MenuInit後に閉じられると、メッセージが再度表示されるので、起動した後の処理を行わない
                IsInit = true;
            }
            else
            {
                // OK, OKCancel and any unlisted value give OK, YesNo gives Yes, and RetryCancel
                // gives Retry; AbortRetryIgnore and YesNoCancel close with Result still None.
                switch (Buttons)
                {
                    case System.Windows.Forms.MessageBoxButtons.OK:
                        this.Result = System.Windows.Forms.DialogResult.OK;
                        break;
                    case MessageBoxButtons.OKCancel:
                        this.Result = System.Windows.Forms.DialogResult.OK;
                        break;
                    case MessageBoxButtons.AbortRetryIgnore:
                        break;
                    case MessageBoxButtons.YesNoCancel:
                        break;
                    case MessageBoxButtons.YesNo:
                        this.Result = System.Windows.Forms.DialogResult.Yes;
                        break;
                    case MessageBoxButtons.RetryCancel:
                        this.Result = System.Windows.Forms.DialogResult.Retry;
                        break;
                    default:
                        this.Result = System.Windows.Forms.DialogResult.OK;
                        break;
                }
                CloseDlg();
            }
        }


        /// <summary>
        /// CANCELボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // YesNo gives No, and every other listed or unlisted set gives Cancel except
            // AbortRetryIgnore and YesNoCancel, which close with None.
            switch (Buttons)
            {
                case System.Windows.Forms.MessageBoxButtons.OK:
                    // For the OK set the Cancel button is collapsed by SetButton, so reaching this
                    // line is logged with the title and message before Cancel is returned.
                    Utilities.Logger.LogWrite(Utilities.Logger.__FILE__, Utilities.Logger.__LINE__, "ここには来ないはず", TitleTxt, Message);

                    this.Result = System.Windows.Forms.DialogResult.Cancel;
                    break;
                case MessageBoxButtons.OKCancel:
                    this.Result = System.Windows.Forms.DialogResult.Cancel;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    break;
                case MessageBoxButtons.YesNoCancel:
                    break;
                case MessageBoxButtons.YesNo:
                    this.Result = System.Windows.Forms.DialogResult.No;
                    break;
                case MessageBoxButtons.RetryCancel:
                    this.Result = System.Windows.Forms.DialogResult.Cancel;
                    break;
                default:
                    this.Result = System.Windows.Forms.DialogResult.Cancel;
                    break;
            }
            CloseDlg();
        }


        /// <summary>
        /// メンニューのコピー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuMesCopy_Click(object sender, RoutedEventArgs e)
        {
            // Joins the body and a non-empty sub-message with CRLF, so the copy keeps them on
            // separate lines.
            String all = Message;
            if (SubMessage.Length > 0)
                all += "\r\n" + SubMessage;
            System.Windows.Clipboard.SetText(all);
        }


        /// ESCで終了させる
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape closes without touching Result, so the caller sees None.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// テキストボックスをクリックすると、メニュー「コピー」が動作
        private void txt_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button pressed on the text copies it; the copy handler ignores its
            // arguments, so nulls are passed.
            menuMesCopy_Click(null, null);
        }


        /// <summary>
        /// 終了時に他画面が開いていることを示すフラグをクリア
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // 他画面が開いていることを示すフラグクリア
            CmnProc.MainWnd.OpenChildFlag &= ~CmnProc.MainWnd.OPEN_OTHER;
        }
    }
}
