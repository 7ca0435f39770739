// Windows API Code Pack の代替（スタブ）。
// パッケージレジストリに Windows API Code Pack が無いため、ORSM が使う列挙型だけを置く。
namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary>
    /// シェルのサムネイル取得方法
    /// </summary>
    public enum ShellThumbnailFormatOption
    {
        ThumbnailOnly,
        IconOnly,
    }
}
