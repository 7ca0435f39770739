/*
 * Maps every virtual-key code from 0 to 255 to its WPF Key name, with an empty string where WPF
 * has no key, for display on the key-setting screen.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace ORSM
{
    /// <summary>
    /// 仮想キーコードとキー名の対応(キー設定画面の表示用)
    /// </summary>
    public class keyCodeName
    {
        public Dictionary<int, string> Dic { get; } = new Dictionary<int, string>();

        public keyCodeName()
        {
            // 0～255のすべてのキーコード(割り当てなしは空文字)
            for (int code = 0; code < 256; code++)
            {
                Key key = KeyInterop.KeyFromVirtualKey(code);
                Dic.Add(code, key == Key.None ? "" : key.ToString());
            }
        }
    }
}
