/*
 * Holds one item's settings and display state as settable properties. Text fields default to empty
 * strings, the flags default to visible and non-admin, and the WPF icon and tab stay null until
 * assigned.
 */
namespace ORSM
{
    /// <summary>
    /// アイテム情報クラス
    /// </summary>
    public class ItemInfo
    {
        public string Path { get; set; } = "";
        public string Name { get; set; } = "";
        public string DispName { get; set; } = "";
        public string Param { get; set; } = "";
        public string Comment { get; set; } = "";
        public string CmdExec { get; set; } = "";
        public bool Admin { get; set; } = false;
        public bool QuickLauncherVisible { get; set; } = true;
        public bool IsVisibility { get; set; } = true;
        /// <summary>
        /// Lists the names of the eight string and bool settings only. IsVisibility, Icon,
        /// IconOpacity, Tooltip, IsBlank and Tab are left out.
        /// </summary>
        public string[] Keys = { "Path", "Name", "DispName", "Param", "Comment", "CmdExec", "Admin", "QuickLauncherVisible" };
        public System.Windows.Media.ImageSource Icon { get; set; } = null;
        /// <summary>
        /// WPF opacity runs from 0 to 1, so the default of 1 draws the icon fully opaque.
        /// </summary>
        public double IconOpacity { get; set; } = 1;
        public string Tooltip { get; set; } = "";
        public bool IsBlank { get; set; } = false;
        public System.Windows.Controls.TabItem Tab { get; set; } = null;
    }
}
