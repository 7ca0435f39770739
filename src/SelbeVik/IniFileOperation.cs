/*
 * Keeps an INI file in memory as an ordered list of sections, each holding a dictionary of
 * key/value strings, and writes it back on request. The constructor first rewrites a Shift-JIS
 * file as UTF-8 and then parses it with LoadINI. After that, all reads and writes work on
 * SecInfoList, and changes reach disk only through SaveINI, called directly or when a method's
 * flash argument is true. Section names are stored with their brackets, and lookups compare
 * upper-cased strings, so matching ignores case. Exceptions are caught and logged through Logger,
 * and the method then returns its default or false.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System;
using ORSM;

namespace SelbeVik
{
    /// <summary>
    /// セクション
    /// </summary>
    public class SectionInfo
    {
        /// <summary>
        /// Holds the header line as read, brackets included, e.g. "[Main]"; lookups add brackets to
        /// the requested name before comparing.
        /// </summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// The dictionary itself compares keys with exact case; case-variant duplicates are avoided
        /// because every add is preceded by an upper-cased search.
        /// </summary>
        public Dictionary<string, string> Items { get; set; } = new Dictionary<string, string>();
    }

    public class IniFileOperation
    {
        /// <summary>
        /// Used as the line separator on save; on load CRLF is first reduced to LF, so lone CR or
        /// LF endings also split lines.
        /// </summary>
        private const string CRLF = "\r\n";
        private string iniFileName = "";

        // 読み込みに失敗した場合は、ファイルの内容を失わないように保存しない
        private bool isLoadError = false;

        /// <summary>
        /// Public and settable, so callers can edit sections directly; SaveINI writes whatever this
        /// list holds, in list order.
        /// </summary>
        public List<SectionInfo> SecInfoList { get; set; } = new List<SectionInfo>();

        public IniFileOperation(string fileName)
        {
            // Conversion must come before loading because LoadINI decodes the file as UTF-8; a
            // missing file is skipped by the conversion and then created empty by LoadINI.
            iniFileName = fileName;
            ConvertSjisToUTF8();
            LoadINI();
        }

        /// <summary>
        /// INIファイルから文字列取得
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value">キーが見つからなかった場合の戻り値</param>
        /// <returns></returns>
        public string ReadValue(string section, string key, string value = "")
        {
            try
            {
                string SecName = "[" + section + "]";
                // Comparing upper-cased strings makes "[main]" match a stored "[MAIN]"; with
                // several matches, the first in list order wins.
                var items = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();
                if (items == null) return value;
                var keydata = items.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();
                // FirstOrDefault over a dictionary yields a default KeyValuePair whose Key is null
                // when nothing matches; a stored empty key is treated the same as a missing one.
                if (keydata.Key == null || keydata.Key == "")
                {
                    return value;
                }
                // items is already known to be non-null here, so the stored value is returned,
                // which may itself be an empty string.
                return items == null ? "" : keydata.Value;
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "ReadValue() error {0}", ex.Message);
                return value;
            }
        }

        /// <summary>
        /// INIファイルからブール値取得
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value">key無しの場合の値</param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public bool ReadBoolValue(string section, string key, bool value = true, bool flash = false)
        {
            // The default goes through bool.ToString as "True" or "False", so a missing key
            // returns the default; any stored text other than true in some letter case reads as
            // false, e.g. "1" or "yes".
            return this.ReadValue(section, key, value.ToString()).ToUpper() == "TRUE";
        }

        /// <summary>
        /// INIファイルから値取得
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value">キーが見つからなかった場合の戻り値</param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public int ReadIntValue(string section, string key, int value = 0, bool flash = false)
        {
            var ret = value;
            // TryParse sets ret to 0 on failure, hence the reassignment; e.g. stored "12a" with
            // default 5 returns 5.
            if (!int.TryParse(this.ReadValue(section, key, value.ToString()), out ret)) ret = value;
            return ret;
        }

        /// <summary>
        /// INIファイルから値取得
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value">キーが見つからなかった場合の戻り値</param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public double ReadDoubleValue(string section, string key, double value = 0, bool flash = false)
        {
            var ret = value;
            // Both the default's ToString and TryParse use the current culture, so a missing key
            // round-trips to the default; unparsable text such as "abc" also returns the default.
            if (!double.TryParse(this.ReadValue(section, key, value.ToString()), out ret)) ret = value;
            return ret;
        }

        /// <summary>
        /// INIファイルから16進数データ取得
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value">キーが見つからなかった場合の戻り値</param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public int ReadHexValue(string section, string key, int value = 0, bool flash = false)
        {
            var ret = value;

            try
            {
                // The lookup is repeated here instead of calling ReadValue, so only text actually
                // stored under the key is parsed as hexadecimal.
                string SecName = "[" + section + "]";
                var items = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();
                if (items == null) return value;
                var keydata = items.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();
                if (keydata.Key == null || keydata.Key == "")
                {
                    return value;
                }
                // Convert.ToInt32 with base 16 accepts an optional 0x prefix; e.g. "1F" gives 31
                // and "FFFFFFFF" gives -1, while non-hex text throws and ends in the catch.
                ret = Convert.ToInt32(keydata.Value, 16);

            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "ReadHexValue() error {0}", ex.Message);
                // ret still holds the default, because the parse above did not complete.
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// INIファイルに文字列値出力
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public bool WriteValue(string section, string key, string value, bool flash = false)
        {
            try
            {
                string SecName = "[" + section + "]";
                var items = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();
                if (items == null)
                {
                    AddSection(section);
                    // AddSection appends to the end of SecInfoList, so the new section is the last
                    // element.
                    items = SecInfoList[SecInfoList.Count - 1];
                }
                var keydata = items.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();
                // Unlike ReadValue, an existing key with an empty name counts as present here.
                if (keydata.Key == null)
                {
                    AddKey(section, key);
                    // AddKey has inserted the key with an empty value, so this recursive call
                    // finds it and stores the value through the else branch.
                    WriteValue(section, key, value, flash);
                }
                else
                {
                    // Writes under the stored spelling of the key, so a request for "KEY" updates
                    // an existing "Key" instead of adding a second entry.
                    items.Items[keydata.Key] = value;
                }

                if (flash) SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "WriteValue() error {0}", ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// INIファイルにブール値出力
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public bool WriteBoolValue(string section, string key, bool value, bool flash = false)
        {
            // Lowercase text; ReadBoolValue compares case-insensitively, so it reads back as true.
            return this.WriteValue(section, key, (value) ? "true" : "false", flash);
        }

        /// <summary>
        /// INIファイルに値出力
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public bool WriteIntValue(string section, string key, int value, bool flash = false)
        {
            return this.WriteValue(section, key, value.ToString(), flash);
        }

        /// <summary>
        /// INIファイルに値出力
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public bool WriteDoubleValue(string section, string key, double value, bool flash = false)
        {
            return this.WriteValue(section, key, value.ToString(), flash);
        }

        /// <summary>
        /// INIファイルに16進数データ出力
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public bool WriteHexValue(string section, string key, int value, bool flash = false)
        {
            // Uppercase hex with no prefix or padding, e.g. 255 becomes "FF" and -1 becomes
            // "FFFFFFFF", and ReadHexValue parses both back to the same int.
            return this.WriteValue(section, key, String.Format("{0:X}", value), flash);
        }

        /// <summary>
        /// セクションを追加
        /// </summary>
        /// <param name="section"></param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public void AddSection(string section, bool flash = false)
        {
            try
            {
                string SecName = "[" + section + "]";
                var items = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();
                // A section that already exists in any letter case is left alone, so no duplicate
                // header is created and flash causes no save.
                if (items == null)
                {
                    SectionInfo info = new SectionInfo();
                    // Stored with brackets, in the same form as the header lines LoadINI reads and
                    // SaveINI writes back unchanged.
                    info.Name = SecName;

                    SecInfoList.Add(info);

                    if (flash) SaveINI();
                }
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "AddIniSection() error {0}", ex.Message);
            }
        }

        /// <summary>
        /// 次のキーの番号を取得
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetNextKeyNumber(string section, string key)
        {
            int nRetData = 0;
            try
            {
                string SecName = "[" + section + "]";
                var items = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();
                if (items == null)  return nRetData;
                var keydata = items.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();
                if (keydata.Key != null)
                {
                    // Returns the section's current key count when the key exists, else 0; e.g.
                    // with keys A, B and C, asking for "b" returns 3 and asking for "D" returns 0.
                    nRetData = items.Items.Count;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "AddIniKey() error {0}", ex.Message);
                return nRetData;
            }

            return nRetData;
        }

        /// <summary>
        /// キーを追加(存在しない場合は、セクション追加されます
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="flash">その他の表示データにも影響する場合はTrue</param>
        /// <returns></returns>
        public void AddKey(string section, string key, bool flash = false)
        {
            try
            {
                string SecName = "[" + section + "]";
                var items = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();
                if (items == null)
                {
                    AddSection(section);
                    items = SecInfoList[SecInfoList.Count - 1];
                }
                var keydata = items.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();
                // A key that already exists in any letter case keeps its current value.
                if (keydata.Key != null)
                {
                    return;
                }

                // The new key starts with an empty value; WriteValue relies on this to fill it in
                // afterwards.
                items.Items.Add(key, "");

                if (flash) SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "AddIniKey() error {0}", ex.Message);
            }
        }

        /// <summary>
        /// セクションを削除
        /// </summary>
        /// <param name="section"></param>
        /// <param name="flash">その他の表示データにも影響する場合はTrue</param>
        /// <returns></returns>
        public void DeleteSection(string section, bool flash = false)
        {
            try
            {
                string SecName = "[" + section + "]";
                var items = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();
                if (items == null) return;
                // Removes the section together with all its keys.
                SecInfoList.Remove(items);
                if (flash) SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "DeleteIniSection() error {0}", ex.Message);
            }
        }

        /// <summary>
        /// 指定したキーを削除
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="flash">am0調整欄の値更新表示対応(変更すると更新)</param>
        /// <returns></returns>
        public void DeleteKey(string section, string key, bool flash = false)
        {
            try
            {
                string SecName = "[" + section + "]";
                var items = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();
                if (items == null)
                {
                    return;
                }
                var keydata = items.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();
                if (keydata.Key == null) return;

                // Removes by the stored spelling found above, because the dictionary's own key
                // match uses exact case.
                items.Items.Remove(keydata.Key);

                if (flash) SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "DeleteIniKey() error {0}", ex.Message);
            }
        }

        /// <summary>
        /// セクション名を変更する
        /// </summary>
        /// <param name="oldSection">古いセクション名</param>
        /// <param name="newSection">新しいセクション名</param>
        /// <param name="flash">その他の表示データにも影響する場合はTrue</param>
        /// <returns></returns>
        public bool ModifySectionName(string oldSection, string newSection, bool flash = false)
        {
            try
            {
                string oldSecName = "[" + oldSection + "]";
                // Brackets are added so the new name matches the stored form of section names.
                newSection = "[" + newSection + "]";
                var items = SecInfoList.Where(x => x.Name.ToUpper() == oldSecName.ToUpper()).FirstOrDefault();
                if (items == null)
                {
                    return false;
                }

                // Renamed in place, so the section keeps its position in the list and all its
                // keys.
                items.Name = newSection;

                if (flash) SaveINI();
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "ModifyIniSection() error {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// キー名を変更する
        /// </summary>
        /// <param name="section">対象セクション名</param>
        /// <param name="oldKey">古いキー名</param>
        /// <param name="newKey">新しいキー名</param>
        /// <param name="flash">その他の表示データにも影響する場合はTrue</param>
        /// <returns></returns>
        public void ModifyKeyName(string section, string oldKey, string newKey, bool flash = false)
        {
            try
            {

                string SecName = "[" + section + "]";
                var items = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();
                if (items == null)
                {
                    return;
                }
                var keydata = items.Items.Where(x => x.Key.ToUpper() == oldKey.ToUpper()).FirstOrDefault();
                if (keydata.Key == null || keydata.Key == "")
                {
                    return;
                }
                // The value is captured before deletion so it can be written under the new name.
                string sValue = keydata.Value;

                DeleteKey(section, oldKey);
                // WriteValue runs without flash, so the only save is the one below.
                this.WriteValue(section, newKey, sValue);
                if (flash) SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "ModifyIniSection() error {0}", ex.Message);
            }
        }

        /// <summary>
        /// INIファイルをメモリに読み込む
        /// </summary>
        public void LoadINI()
        {
            try
            {
                // Reloading discards any in-memory edits that have not been saved.
                SecInfoList.Clear();
                isLoadError = false;
                if (!System.IO.File.Exists(iniFileName))
                {
                    // Create returns an open stream, which is closed at once so the file can be
                    // opened for reading below.
                    System.IO.File.Create(iniFileName).Close();
                }
                bool bErrSection = false;
                List<string> sListSection = new List<string>();
                using StreamReader sr = new StreamReader(File.OpenRead(iniFileName), Encoding.UTF8);
                string sLoadData = sr.ReadToEnd();
                sr.Close();
                // Reducing CRLF to LF first stops the split on both characters from leaving an
                // empty entry between them; e.g. "a\r\nb\rc" gives "a", "b", "c".
                string[] sArrIniFileData = sLoadData.Replace(CRLF, "\n").Split('\n', '\r');
                SectionInfo currentSection = null;

                foreach (var sLine in sArrIniFileData)
                {
                    // Any line starting with "[" is a header and is kept verbatim, trailing text
                    // and spaces included; a line with leading spaces is not a header.
                    if (sLine.StartsWith("["))
                    {
                        //セクションまたは変数名かどうか調べる
                        if (sListSection.Contains(sLine))
                        {
                            // A repeated header, compared with exact case, turns on skipping, so
                            // every line up to the next new header is ignored and the earlier
                            // section keeps what it first read.
                            bErrSection = true;
                        }
                        else
                        {
                            bErrSection = false;
                            sListSection.Add(sLine);
                            currentSection = new SectionInfo();
                            currentSection.Name = sLine;
                            SecInfoList.Add(currentSection);
                        }
                    }
                    else
                    {
                        // Lines before the first header are dropped, as are lines without "="
                        // below, such as blank lines and comments, so none of them survive a
                        // SaveINI.
                        if (currentSection == null || bErrSection == true)
                        {
                            continue;
                        }
                        string sKey = "";
                        int idx = sLine.IndexOf('=');
                        if (idx >= 0)
                        {
                            // Only the first "=" splits, so "k=a=b" gives key "k" and value "a=b";
                            // spaces around either part are kept.
                            sKey = sLine.Substring(0, idx);
                            string sValue = sLine.Substring(idx + 1);
                            var data = currentSection.Items.Where(x => x.Key.ToUpper() == sKey.ToUpper()).FirstOrDefault();
                            // When a key repeats within a section in any letter case, the first
                            // value wins.
                            if (data.Key == null)
                            {
                                currentSection.Items.Add(sKey, sValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "LoadIniFile() error {0}", ex.Message);
                // A failed load leaves whatever was parsed so far in SecInfoList and blocks
                // SaveINI.
                isLoadError = true;
            }
        }

        /// <summary>
        /// INI情報(Dic)の内容をファイルに保存
        /// </summary>
        /// <returns></returns>
        public bool SaveINI()
        {
            if (isLoadError) return false;
            try
            {
                string sIniFileData = "";
                foreach (var section in SecInfoList)
                {
                    //セクション行の出力
                    if (section.Name.StartsWith("["))
                    {
                        // Sections created by AddSection, ModifySectionName or LoadINI all start
                        // with "["; a SectionInfo added directly with a bare name has no header
                        // line, and its keys are written under the previous header.
                        sIniFileData += section.Name + CRLF;
                    }
                    foreach (var data in section.Items)
                    {
                        if (data.Key == null) continue;
                        // Entries whose key is an empty string are never written.
                        if (data.Key == "") continue;
                        sIniFileData += data.Key + "=";
                        sIniFileData += data.Value;
                        sIniFileData += CRLF;
                    }
                }

                using StreamWriter writer = new StreamWriter(iniFileName, false, System.Text.Encoding.UTF8);
                // The whole file is rewritten on every save; Encoding.UTF8 writes a byte order
                // mark, which the UTF-8 reader in LoadINI skips.
                writer.Write(sIniFileData);
                writer.Close();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "SaveIniFile() error {0}", ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// INIファイルをSJIS→UTF8に変換する
        /// このアプリは、INIファイルは、UTF8とする
        /// </summary>
        private void ConvertSjisToUTF8()
        {
            try
            {
                if (!System.IO.File.Exists(iniFileName)) return;
                // Code page 932 is Shift-JIS.
                Encoding sjis = Encoding.GetEncoding(932);
                Encoding utf8 = Encoding.UTF8;

                byte[] data = File.ReadAllBytes(iniFileName);

                // SJISとして読み込めるかをチェック
                byte[] sjisCheck = sjis.GetBytes(sjis.GetString(data));

                // 同じ内容なら SJIS として解釈してUTF-8に変換
                if (data.SequenceEqual(sjisCheck) && !data.SequenceEqual(utf8.GetBytes(utf8.GetString(data))))
                {
                    // Converts only when the bytes survive a Shift-JIS decode and encode round
                    // trip unchanged but not a UTF-8 round trip; pure ASCII survives both and is
                    // left alone, as is valid multibyte UTF-8.
                    File.WriteAllText(iniFileName, sjis.GetString(data), utf8);
                }
            }
            catch (Exception ex)
            {
                // A failure leaves the file as it was, and the constructor still goes on to load
                // it.
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "ConvertUTF8() error {0}", ex.Message);
            }
        }

    }
}
