/*
 * Shows a message in a dialog that is made topmost and closes on OK, Enter or Escape. The
 * constructor sets the OPEN_OTHER bit of the main window's OpenChildFlag and the Closed handler
 * clears it, leaving other bits alone, so the bit is set while the dialog is open.
 */
using System.Windows;
using System.Windows.Input;

namespace ORSM
{
    /// <summary>
    /// InformationDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class InformationDialog
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InformationDialog(string title, string infoStr)
        {
            InitializeComponent();

            CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;
            CmnProc.MainWnd.CommandLaunchWord = "";

            Title = title;
            Top = 10;
            txtInfo.Text = infoStr;

            CmnProc.MoveWindow(this);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The flags keep the current position and size, so only the Z-order changes, to
            // topmost.
            CmnProc.SetWindowPos(this, CmnProc.HWND_TOPMOST, 0, 0, 0, 0, CmnProc.SWP_NOMOVE | CmnProc.SWP_NOSIZE);
        }

        /// <summary>
        /// OKボタン押下
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Runs whichever way the window closes: button, key or otherwise.
            CmnProc.MainWnd.OpenChildFlag &= ~CmnProc.MainWnd.OPEN_OTHER;
        }
    }
}
