using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ORSM
{
    /// <summary>
    /// About.xaml の相互作用ロジック
    /// </summary>
    public partial class About : Window
    {
        public MainWindow MainWindow { get; set; }
        public About(MainWindow mainWindow)
        {
            InitializeComponent();

            MainWindow = mainWindow;

            Width = 400;
            Height = 200;

            // The window is centred horizontally, and centred vertically and then raised 200
            // pixels. On a primary screen 1080 pixels high, Top is (1080 - 200) / 2 - 200 = 240.
            Top = (SystemParameters.PrimaryScreenHeight - Height) / 2 - 200;
            Left = (SystemParameters.PrimaryScreenWidth - Width) / 2;

            lblVersion.Content = "ORSM Ver" + CmnProc.Version;
            lblCopyRight.Content = "Copyright 2023 - 2025 Example Works";
        }

        /// <summary>
        /// 「更新確認」ボタン押下時のイベントメソッド。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">ルーティングイベントデータ</param>
        public void btnCheckVer_Click(object sender, RoutedEventArgs e)
        {
            // The second check runs only when the first one returns false.
            if (!CmnProc.CheckVersionVector(true))
            {
                CmnProc.CheckVersionBlog(false);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                MainWindow.CommandLaunchWord = "";
                this.Close();
            }
        }

        private void btnSendMail_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
