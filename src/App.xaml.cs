/*
 * At startup, if any command-line argument is present, an information box says the update has
 * completed. The values of the arguments are never read.
 */
using System.Windows;

namespace ORSM
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>

    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length > 0)
            {
                System.Windows.Forms.MessageBox.Show("アップデートが完了しました。", "ORSM", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }
    }
}
