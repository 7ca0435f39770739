/*
 * Shows the current command in a window as wide as the display, lets the user drag it with the
 * left button, and fades the label out afterwards. The constructor sizes the window from the
 * configured font and creates a 10 ms timer. Releasing the left button starts the timer, and each
 * tick lowers the label's opacity. The timer stops when the opacity reaches zero, when the button
 * is pressed again or when the window closes, and each stop clears the main window's
 * CommandLaunchWord.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ORSM
{
    /// <summary>
    /// CommandDispDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class CommandDispDlg : Window
    {
        public CommandDispDlg()
        {
            InitializeComponent();

            // ChangeWindowSize reads lblCommand, so it must run after InitializeComponent has
            // created the label.
            ChangeWindowSize();
            SetupTimer();
        }

        public DispatcherTimer OpacityTimer = null;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.PreviewMouseLeftButtonDown += (x, i) =>
            {
                try
                {
                    if (this.IsMouseOver)
                    {
                        // Stopping the fade and restoring full opacity keeps the label visible
                        // while it is being dragged.
                        StopTimer(null, null);
                        lblCommand.Opacity = 1;
                        // DragMove throws InvalidOperationException if the left button is no
                        // longer down; the catch logs it instead of letting it escape the handler.
                        this.DragMove();
                    }
                }
                catch (Exception ex)
                {
                    Utilities.Logger.LogWrite(Utilities.Logger.__FILE__, Utilities.Logger.__LINE__, ex.Message);
                }
            };
        }

        /// <summary>
        /// ウィンドウサイズを変更する
        /// </summary>
        public void ChangeWindowSize()
        {
            lblCommand.FontSize = CmnProc.MainWnd.ConfigData.CmdFontSize;

            System.Windows.Media.FormattedText txt = new System.Windows.Media.FormattedText(
                "W",
                System.Globalization.CultureInfo.CurrentCulture,
                System.Windows.FlowDirection.LeftToRight,
                new System.Windows.Media.Typeface(
                    lblCommand.FontFamily,
                    lblCommand.FontStyle,
                    lblCommand.FontWeight,
                    lblCommand.FontStretch),
                lblCommand.FontSize,
                System.Windows.Media.Brushes.Green,
                1.0
                );

            Width = CmnProc.DisplayWidth;
            // The height is the measured height of one "W" at CmdFontSize plus a 10-pixel margin,
            // so a larger font gives a taller window.
            Height = txt.Height + 10;
        }

        /// <summary>
        /// タイマーのセットアップを行う
        /// </summary>
        private void SetupTimer()
        {
            // オパシータイマーの設定
            OpacityTimer = new System.Windows.Threading.DispatcherTimer();
            OpacityTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            OpacityTimer.Tick += new EventHandler(OpacityMethod);
            Closing += new System.ComponentModel.CancelEventHandler(StopTimer);
        }

        /// <summary>
        /// タイマーを停止する
        /// </summary>
        public void StopTimer(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (OpacityTimer != null) OpacityTimer.Stop();
            CmnProc.MainWnd.CommandLaunchWord = "";
        }

        /// <summary>
        /// 不透明度タイマー呼出し用メソッド
        /// </summary>
        private void OpacityMethod(object sender, EventArgs e)
        {
            // With the default step of 0.004 per 10 ms tick, opacity goes from 1 to 0 in 250
            // ticks, about 2.5 s. If a step lands just below zero, the next tick fails the >= 0
            // test, sets exactly 0, and the check below stops the timer.
            lblCommand.Opacity = lblCommand.Opacity >= 0 ? lblCommand.Opacity - CmnProc.MainWnd.ConfigData.CmdHiddenTime : 0;

            if (lblCommand.Opacity == 0) StopTimer(null, null);
        }

        private void Window_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpacityTimer.Start();
        }
    }
}
