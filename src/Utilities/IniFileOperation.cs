/*
 * Holds an INI file in memory as an ordered list of sections, each with its bracketed header line
 * and a dictionary of key/value strings, and offers typed reads, writes, renames and deletes on
 * that model. The constructor first rewrites a Shift-JIS file as UTF-8 and then parses it. After
 * that, the write, add, delete and rename methods change only the in-memory list. The file changes
 * when SaveINI runs, either called directly or reached through one of those methods called with
 * flash set to true. Lookups compare upper-cased names, so letter case never has to match.
 * Exceptions are caught and logged, and the method then returns its default, false, or nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Utilities
{
    // [SectionName]情報を保持するクラス
    public class SectionInfo
    {
        /// <summary>
        /// Holds the whole header text including the square brackets, such as "[Window]". SaveINI
        /// writes a header line only when this starts with '['.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Keys keep the spelling they were stored with. The dictionary itself compares
        /// case-sensitively, so every method here finds keys with an upper-cased search instead of
        /// indexing the dictionary directly.
        /// </summary>
        public Dictionary<string, string> Items { get; set; } = new Dictionary<string,string>();
    }

    public class IniFileOperation
    {
        private const string CRLF = "\r\n";

        public string IniFileName { get; set; } = "";
        /// <summary>
        /// Sections are kept in file order. A search returns the first section whose upper-cased
        /// name matches.
        /// </summary>
        public List<SectionInfo> SecInfoList { get; set; } = new List<SectionInfo>();

        // 読み込みに失敗した場合は、ファイルの内容を失わないように保存しない
        private bool isLoadError = false;

        public IniFileOperation(string fileName)
        {
            this.IniFileName = fileName;
            // This must run before LoadINI, because LoadINI always decodes as UTF-8 and would turn
            // Shift-JIS Japanese text into replacement characters.
            ConvertSjisToUTF8();
            LoadINI();
        }

        /// <summary>
        /// Matches both the section and the key case-insensitively, so ("window", "POS") finds
        /// "Pos" under "[Window]". A missing section or key returns the default. A key that exists
        /// with an empty value returns "", not the default.
        /// </summary>
        public string ReadValue(string section, string key, string value = "")
        {
            try
            {
                var secName = "[" + section + "]";
                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                // 見つからない場合ここで終わり
                if (secInfo == null) return value;

                var itemInfo = secInfo.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();

                // When nothing matches, FirstOrDefault over a dictionary yields a default
                // KeyValuePair whose Key is null. That null Key is how a missing key is detected
                // here.
                if ((itemInfo.Key == null) || (itemInfo.Key == ""))
                    return value;
                else
                    return itemInfo.Value;
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__,"ReadValue() error {0}", ex.Message);
                return value;
            }
        }

        /// <summary>
        /// The default is passed in as "True" or "False", so a missing key still compares
        /// correctly. Any stored text other than "true" in some letter case, such as "1" or "yes",
        /// reads as false.
        /// </summary>
        public bool ReadBoolValue(string section, string key, bool value = true, bool flash = false)
        {
            var returnVal = ReadValue(section, key, value.ToString());
            return returnVal.ToUpper() == "TRUE";
        }

        /// <summary>
        /// Stored text that int.TryParse rejects, such as "0x10" or "", gives the default. TryParse
        /// sets returnVal to 0 when it fails, so the default has to be assigned again.
        /// </summary>
        public int ReadIntValue(string section, string key, int value = 0, bool flash = false)
        {
            int returnVal = value;
            var tmpVal = ReadValue(section, key, value.ToString());
            if (!int.TryParse(tmpVal, out returnVal)) returnVal = value;
            return returnVal;
        }
        /// <summary>
        /// Follows the same pattern as ReadIntValue. Both the default's ToString and
        /// double.TryParse use the current culture's number format.
        /// </summary>
        public double ReadDoubleValue(string section, string key, double value = 0.0, bool flash = false)
        {
            double returnVal = value;
            var tmpVal = ReadValue(section, key, value.ToString());
            if (!double.TryParse(tmpVal, out returnVal)) returnVal = value;
            return returnVal;
        }

        /// <summary>
        /// Repeats the lookup from ReadValue and parses the text as base 16. Convert.ToInt32 with
        /// base 16 accepts an optional "0x" prefix, so "0x1F" and "1F" both give 31. Text that
        /// fails to parse throws, is logged, and the default is returned.
        /// </summary>
        public int ReadHexValue(string section, string key, int value = 0, bool flash = false)
        {
            int returnVal = value;
            try
            {
                var secName = "[" + section + "]";
                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                // 見つからない場合ここで終わり
                if (secInfo == null) return value;

                var itemInfo = secInfo.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();

                if ((itemInfo.Key == null) || (itemInfo.Key == ""))
                    return value;
                else
                    returnVal = Convert.ToInt32(itemInfo.Value, 16);
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "ReadHexValue() error {0}", ex.Message);
                return returnVal;
            }
            return returnVal;
        }

        /// <summary>
        /// Creates the section if it is missing, then sets the key. A missing key is first added
        /// with an empty value, and the method calls itself, which then finds the key and stores
        /// the value. When overwriting, the dictionary is indexed with the stored key, so the key
        /// keeps its existing spelling.
        /// </summary>
        public bool WriteValue(string section, string key, string value, bool flash = false)
        {
            try
            {
                var secName = "[" + section + "]";
                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                if (secInfo == null)
                {
                    AddSection(section);
                    secInfo = SecInfoList[SecInfoList.Count - 1];
                }

                var itemInfo = secInfo.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();

                if (itemInfo.Key == null)
                {
                    AddKey(section, key);
                    WriteValue(section, key, value, flash);
                }
                else
                {
                    secInfo.Items[itemInfo.Key] = value;
                }

                if (flash)
                    SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "WriteValue() error {0}", ex.Message);
                return false;
            }

            return true;
        }

        public bool WriteBoolValue(string section, string key, bool value, bool flash = false)
        {
            return WriteValue(section, key, value ? "true" : "false", flash);
        }

        public bool WriteIntValue(string section, string key, int value, bool flash = false)
        {
            return WriteValue(section, key, value.ToString(), flash);
        }

        public bool WriteDoubleValue(string section, string key, double value, bool flash = false)
        {
            return WriteValue(section, key, value.ToString(), flash);
        }

        /// <summary>
        /// Digit counts of 2, 4 and 8 zero-pad to that width, so 10 with digit 4 writes "0x000A";
        /// any other count writes "0xA". Negative values come out in two's complement, so -1 writes
        /// "0xFFFFFFFF" at any width. ReadHexValue can read every one of these forms back.
        /// </summary>
        public bool WriteHexValue(string section, string key, int value, int digit = 2, bool flash = false)
        {
            switch (digit)
            {
                case 2:
                    return WriteValue(section, key, string.Format("0x{0:X2}", value), flash);
                case 4:
                    return WriteValue(section, key, string.Format("0x{0:X4}", value), flash);
                case 8:
                    return WriteValue(section, key, string.Format("0x{0:X8}", value), flash);
                default:
                    return WriteValue(section, key, "0x" + value.ToString("X"), flash);
            }
        }

        /// <summary>
        /// Does nothing if a section with that upper-cased name already exists. Otherwise it
        /// appends a new empty section at the end of the list, and WriteValue and AddKey rely on
        /// this when they take the last entry.
        /// </summary>
        public void AddSection(string section, bool flash = false)
        {
            try
            {
                var secName = "[" + section + "]";
                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                // 見つかった場合ここで終わり
                if (secInfo != null) return;

                SectionInfo secInfoNew = new SectionInfo();
                secInfoNew.Name = secName;

                SecInfoList.Add(secInfoNew);

                if (flash)
                    SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "AddSection() error {0}", ex.Message);
                return;
            }

            return;
        }
        /// <summary>
        /// Returns the number of keys in the section when the given key is present there. Returns 0
        /// when the section or the key is missing; for example, a section with keys A, B and C and
        /// the key "b" gives 3.
        /// </summary>
        public int GetNextKeyNumber(string section, string key)
        {
            int count = 0;
            try
            {
                var secName = "[" + section + "]";
                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                // 見つからない場合ここで終わり
                if (secInfo == null) return count;
                var itemInfo = secInfo.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();
                if (itemInfo.Key != null) count = secInfo.Items.Count;
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "GetNextKeyNumber() error {0}", ex.Message);
            }
            return count;
        }

        /// <summary>
        /// Adds the key with an empty value, creating the section if needed. A key that already
        /// exists in an existing section keeps its value.
        /// </summary>
        public void AddKey(string section, string key, bool flash = false)
        {
            try
            {
                var secName = "[" + section + "]";
                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                if (secInfo == null)
                {
                    AddSection(section);
                    secInfo = SecInfoList[SecInfoList.Count - 1];
                }
                else
                {
                    var itemInfo = secInfo.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();

                    // 見つかった場合ここで終わり
                    if (itemInfo.Key != null)
                        return;
                }
                // Add throws on an exact duplicate. For an existing section, any case-insensitive
                // match has already returned above, and a newly created section has no items yet.
                secInfo.Items.Add(key, "");

                if (flash)
                    SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "AddKey() error {0}", ex.Message);
                return;
            }
        }

        /// <summary>
        /// Removes only the first section whose name matches case-insensitively.
        /// </summary>
        public void DeleteSection(string section, bool flash = false)
        {
            try
            {
                var secName = "[" + section + "]";
                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                // 見つからない場合ここで終わり
                if (secInfo == null) return;

                SecInfoList.Remove(secInfo);

                if (flash)
                    SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "DeleteSection() error {0}", ex.Message);
                return;
            }
        }

        /// <summary>
        /// Removes the key by the spelling found in the search, because Remove itself is
        /// case-sensitive.
        /// </summary>
        public void DeleteKey(string section, string key, bool flash = false)
        {
            try
            {
                var secName = "[" + section + "]";
                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                // 見つからない場合ここで終わり
                if (secInfo == null) return;

                var itemInfo = secInfo.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();

                // 見つからない場合ここで終わり
                if (itemInfo.Key == null) return;

                secInfo.Items.Remove(itemInfo.Key);

                if (flash)
                    SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "DeleteKey() error {0}", ex.Message);
                return;
            }
        }

        /// <summary>
        /// Renames the section in place, keeping its position and its items. Returns false only
        /// when oldSection is missing or an exception occurs.
        /// </summary>
        public bool ModifySectionName(string oldSection, string newSection, bool flash = false)
        {
            try
            {
                var oldSecName = "[" + oldSection + "]";
                newSection = "[" + newSection + "]";

                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == oldSecName.ToUpper()).FirstOrDefault();

                // 見つからない場合ここで終わり
                if (secInfo == null) return false;

                secInfo.Name = newSection;

                if (flash)
                    SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "ModifySectionName() error {0}", ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The value is copied before DeleteKey removes the old entry, and then WriteValue stores
        /// it under newKey, replacing the value if newKey already exists. Neither inner call saves,
        /// so the file changes only through the flash check below.
        /// </summary>
        public void ModifyKeyName(string section, string oldKey, string newKey, bool flash = false)
        {
            try
            {
                var SecName = "[" + section + "]";
                var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == SecName.ToUpper()).FirstOrDefault();

                // 見つからない場合ここで終わり
                if (secInfo == null) return;

                var itemInfo = secInfo.Items.Where(x => x.Key.ToUpper() == oldKey.ToUpper()).FirstOrDefault();

                if ((itemInfo.Key == null) || (itemInfo.Key == ""))
                    return;

                var v = itemInfo.Value;

                DeleteKey(section, oldKey);
                WriteValue(section, newKey, v);

                if (flash)
                    SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "ModifyKeyName() error {0}", ex.Message);
                return;
            }
        }

        /// <summary>
        /// Visits numbered sections named section plus a three-digit index, starting at 000, and
        /// removes each one it finds. The walk stops after skipInterval + 1 missing numbers in a
        /// row. With the default of 3, Item000 and Item004 are both removed, but Item005 following
        /// only Item000 is not reached.
        /// </summary>
        public void DeleteSectionGroup(string section, int skipInterval = 3, bool flash = false)
        {
            try
            {
                int nullCount = 0;
                string secName = "";
                int i = 0;
                // The 1000 limit ends the walk even when skipInterval is 1000 or more.
                while ((nullCount <= skipInterval) && (nullCount < 1000))
                {
                    secName = "[" + section + i.ToString("000") + "]";
                    var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                    // 見つからない場合ここで終わり
                    if (secInfo == null)
                    {
                        nullCount++;
                    }
                    else
                    {
                        nullCount = 0;
                        SecInfoList.Remove(secInfo);
                    }
                    ++i;
                }
                if (flash)
                    SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "DeleteSection() error {0}", ex.Message);
                return;
            }
        }

        /// <summary>
        /// Walks the same way as DeleteSectionGroup but renames the sections it finds so their
        /// indexes run consecutively from 000. i is the old index and effectingCount the next free
        /// index; for example, Item000, Item002 and Item003 become Item000, Item001 and Item002.
        /// Every existing section below i has already been packed below effectingCount, so each
        /// target name is free. The result comes from the last rename, or is false when no rename
        /// was needed.
        /// </summary>
        public bool RenumberingSectionGroup(string section, int skipInterval = 3, bool flash = false)
        {
            bool result = false;
            try
            {
                int nullCount = 0, effectingCount = 0;
                for (int i = 0; (nullCount <= skipInterval) && (nullCount < 1000); ++i)
                {
                    var oldSection = section + i.ToString("000");
                    var newSection = section + effectingCount.ToString("000");
                    var secName = "[" + oldSection + "]";
                    var secInfo = SecInfoList.Where(x => x.Name.ToUpper() == secName.ToUpper()).FirstOrDefault();

                    // 見つからない場合ここで終わり
                    if (secInfo == null)
                    {
                        nullCount++;
                    }
                    else
                    {
                        if (i != effectingCount)
                        {
                            result = ModifySectionName(oldSection, newSection);
                        }
                        ++effectingCount;
                        nullCount = 0;
                    }
                }
                if (flash)
                    SaveINI();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "DeleteSection() error {0}", ex.Message);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Clears the list and rebuilds it from the file, creating an empty file if none exists.
        /// The text is read as UTF-8. Lines before the first header, lines without '=', and lines
        /// inside a skipped duplicate header are all dropped.
        /// </summary>
        public void LoadINI(int skipInterval = 3)
        {
            try
            {
                SecInfoList.Clear();
                isLoadError = false;

                // 存在しない場合作成する
                if (!File.Exists(IniFileName))
                {
                    File.Create(IniFileName).Close();
                }

                bool duplicateSection = false;

                // 重複チェック用リスト
                List<string> secNameList = new List<string>();

                using FileStream fs = File.OpenRead(IniFileName);
                using StreamReader sr = new StreamReader(fs, Encoding.UTF8);
                string iniData = sr.ReadToEnd();
                sr.Close();
                // Splitting on both characters would turn each CRLF into an extra empty entry.
                // Replacing CRLF first keeps one entry per line, while a lone '\r' still splits a
                // line.
                string[] iniLines = iniData.Replace(CRLF, "\n").Split('\n', '\r');

                SectionInfo secInfo = null;

                foreach (var line in iniLines)
                {
                    // セクション
                    if (line.StartsWith("["))
                    {
                        // 重複している場合はスルーする
                        if (secNameList.Contains(line))
                        {
                            // Headers are compared as exact text, so "[a]" and "[A]" load as two
                            // separate sections. An exact repeat sets this flag, and the key lines
                            // after it are skipped until the next header.
                            duplicateSection = true;
                        }
                        else
                        {
                            duplicateSection = false;
                            secNameList.Add(line);

                            secInfo = new SectionInfo();
                            secInfo.Name = line;
                            SecInfoList.Add(secInfo);
                        }
                    }
                    // 値
                    else
                    {
                        if (secInfo != null && !duplicateSection)
                        {
                            // The line is split at the first '=', so "Path=a=b" gives key "Path"
                            // and value "a=b". No whitespace is trimmed.
                            int delimiterPos = line.IndexOf('=');

                            if (delimiterPos < 0)
                                continue;

                            string key = line.Substring(0, delimiterPos);
                            string val = line.Substring(delimiterPos + 1);
                            var itemInfo = secInfo.Items.Where(x => x.Key.ToUpper() == key.ToUpper()).FirstOrDefault();

                            // Within one section, the first occurrence of a key, in any letter
                            // case, is kept.
                            if (itemInfo.Key == null)
                                secInfo.Items.Add(key, val);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "LoadINI() error {0}", ex.Message);
                isLoadError = true;
                return;
            }
        }

        /// <summary>
        /// Rebuilds the whole file text from the list, writing each header and then one key=value
        /// line per non-empty key, every line ending in CRLF, and replaces the file. Encoding.UTF8
        /// writes a byte-order mark, which the StreamReader in LoadINI recognises and skips.
        /// </summary>
        public bool SaveINI()
        {
            if (isLoadError) return false;
            try
            {
                string allData = "";
                foreach (var section in SecInfoList)
                {
                    // 空のセクションはセクション行は出力しない
                    if (section.Name.StartsWith("["))
                    {
                        allData += section.Name + CRLF;
                    }

                    foreach (var item in section.Items)
                    {
                        // Entries with an empty key are not written, so they are gone after the
                        // next load.
                        if ((item.Key == null) || (item.Key == ""))
                        {
                        }
                        else
                        {
                            allData += item.Key + "=";
                            allData += item.Value;
                            allData += CRLF;
                        }
                    }
                }
                using StreamWriter sw = new StreamWriter(IniFileName, false, Encoding.UTF8);
                sw.Write(allData);
                sw.Close();
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "SaveINI() error {0}", ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shift-JIS(CP932)のINIファイルをUTF-8に変換する
        /// </summary>
        private void ConvertSjisToUTF8()
        {
            try
            {
                if (!File.Exists(IniFileName))
                    return;

                Encoding sjisEnc = Encoding.GetEncoding(932);
                Encoding utf8Enc = Encoding.UTF8;

                byte[] sjisBytes = File.ReadAllBytes(IniFileName);
                // Each decode-then-encode round trip gives back the original bytes only when those
                // bytes are valid in that encoding. Invalid sequences decode to replacement
                // characters, which encode differently. Pure ASCII passes both tests and is left
                // alone, while Shift-JIS multibyte text is generally not valid UTF-8.
                var onlySjisBytes = sjisEnc.GetBytes(sjisEnc.GetString(sjisBytes));
                var onlyUtf8Bytes = utf8Enc.GetBytes(utf8Enc.GetString(sjisBytes));

                // SJISとして正しく読めて、UTF-8としては読めない場合にUTF-8に変換する
                if (sjisBytes.SequenceEqual(onlySjisBytes)
                    && !sjisBytes.SequenceEqual(onlyUtf8Bytes))
                {
                    // After this rewrite the file is valid UTF-8, so it passes the UTF-8 round
                    // trip on later runs and is not converted again.
                    File.WriteAllText(IniFileName, sjisEnc.GetString(sjisBytes), utf8Enc);
                }
            }
            catch (Exception ex)
            {
                Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "ConvertSjisToUTF8() error {0}", ex.Message);
                return;
            }
        }
    }
}
