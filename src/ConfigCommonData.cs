/*
 * Holds the application's common settings, reading each one from the COMMON section through
 * CmnProc.IniFile when constructed and writing them back on request. The constructor loads the
 * values first and only then initialises the logger, so logging uses the loaded flags. Loading
 * fills this instance, but saving takes most values from the main window's ConfigData and then
 * calls SaveINI. The written file therefore reflects this object only when it is that shared
 * instance. Saving is skipped entirely when the main window is a clone.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ORSM
{
    /// <summary>
    /// Change notifications are raised only through explicit OnPropertyChanged calls; the
    /// auto-properties below do not raise them when set.
    /// </summary>
    public class ConfigCommonData : INotifyPropertyChanged
    {
        public const string NOTE_PAD = @"C:\Windows\System32\notepad.exe";

        /// <summary>
        /// Main window whose ConfigData and IsClone flag SaveCommondata consults; Clone passes it
        /// on to the copy.
        /// </summary>
        private MainWindow mainWindow;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when the argument is
        /// omitted, so a setter can call OnPropertyChanged() with no arguments.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // [Properties] ////

        public bool LogOutPutFileName = false;
        /// <summary>
        /// Loaded with CmnProc.Version as the fallback when the key is absent; it is the one value
        /// Clone copies across explicitly.
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// LoadCommonData reads this with a fixed fallback of true, so a missing key turns logging
        /// on even though the initializer is false.
        /// </summary>
        public bool LogOut { get; set; }
        // 起動時にバージョンチェック
        public bool VersionCheck { get; set; } = true;
        // 複数起動を許可
        public bool MultipleBoot { get; set; } = true;
        // F1キー押下でマニュアル表示
        public bool F1Help { get; set; } = true;
        // 国別言語
        public int CountryLanguage { get; set; } = 0; // 0:日本 1:日本以外
        // 四隅起動
        public bool CornerDisp { get; set; } = true;
        // キー入力起動
        public bool MouseLaunch { get; set; } = true;
        // キー入力クイック起動
        public bool MouseQuickLaunch { get; set; } = true;
        // Shiftキーと同時押しでマウス入力起動時対象
        public bool ShiftMouseLaunch { get; set; } = true;
        // Ctrlキーと同時押しでマウス入力起動時対象
        public bool CtrlMouseLaunch { get; set; } = true;
        // 起動窓遷移（Esc）
        public int SlideInterval { get; set; } = 3;
        // スライド割合の記憶
        public bool IsHoldScaling { get; set; } = true;
        // 起動Click
        public bool LaunchClose { get; set; } = true;
        // 検索Click
        public bool FindClose { get; set; } = true;
        // 起動Esc
        public bool LaunchEscClose { get; set; } = true;
        // 検索Esc
        public bool FindEscClose { get; set; } = true;
        // [コマンド]
        public double CmdHiddenTime { get; set; } = 0.004D;
        // コマンド表示
        public bool CmdDisp { get; set; } = true;
        // フルスクリーンのコマンド実行確認
        public bool CmdConfirmDlg { get; set; } = true; 
        // マウス入力起動時間
        public int MouseLaunchTime { get; set; } = 1000; 
        // マウス入力クイック起動時間
        public int MouseQuickLaunchTime { get; set; } = 1000; 
        //////////////////////////////////////////
        // コマンド選択キー
        public bool CheckCtrl { get; set; } = false; 
        public bool CheckShift { get; set; } = false; 
        /// <summary>
        /// The 0 initializers of KeyLaunch, KeyLaunchFind and KeyConv are replaced on every load,
        /// because LoadCommonData passes its own hex fallbacks instead of these values.
        /// </summary>
        public int KeyLaunch { get; set; } = 0; 
        public bool LaunchCtrl { get; set; } = false; 
        public bool LaunchShift { get; set; } = false; 
        public int KeyLaunchFind { get; set; } = 0; 
        public bool LaunchFindCtrl { get; set; } = false; 
        public bool LaunchFindShift { get; set; } = false; 
        // コマンド変換キー
        public int KeyConv { get; set; } = 0; 
        public bool ConvCtrl { get; set; } = false; 
        public bool ConvShift { get; set; } = false;  
        // コンマンド表示の文字サイズ
        public int CmdFontSize { get; set; } = 36;
        // Web検索
        public bool WebSearch1 { get; set; } = true; 
        public bool WebSearch2 { get; set; } = true; 
        public bool WebSearch3 { get; set; } = true; 
        public bool WebSearch4 { get; set; } = true; 
        public bool WebSearch5 { get; set; } = true;
        // 最後に保存したコマンド表示位置
        public int CmdDlgLeft { get; set; } = 0;
        /// <summary>
        /// CmdDlgLeft and CmdDlgTop are read and written under keys of the same names, with 0 as
        /// the fallback for a missing key.
        /// </summary>
        public int CmdDlgTop { get; set; } = 0;
        // 動作モード
        public bool IsCommandMode { get; set; } = true;
        // キー入力モード
        public bool IsKeyInputMode { get; set; } = true;

        //////////////////////////////////////////////////////////////////

        public ConfigCommonData(MainWindow mainWindow)
        {
            this.mainWindow = mainWindow;

            LoadCommonData();
            
            // Runs after LoadCommonData so that Init receives the LogOut and LogOutPutFileName
            // values from the file rather than the initializers.
            Utilities.Logger.Init(LogOut, LogOutPutFileName);
        }

        /// <summary>
        /// 複製処理
        /// </summary>
        public ConfigCommonData Clone()
        {
            // The new instance runs its own constructor, so its settings are reloaded from the ini
            // file and Logger.Init runs again. Its values do not come from this object's in-memory
            // state; only Version is copied over afterwards.
            ConfigCommonData copy = new ConfigCommonData(mainWindow);

            copy.Version = Version;

            return copy;
        }


        /// <summary>
        /// iniファイルからデータを読み込む
        /// </summary>
        public void LoadCommonData()
        {
            // Fallback for keys that should read as false when absent. F1Help, MouseLaunch and
            // MouseQuickLaunch have true initializers, yet end up false when their keys are
            // missing.
            bool def = false;

            // Most reads pass the current property as the fallback, so an absent key keeps the
            // value set by the initializer, which has already run.
            Version = CmnProc.IniFile.ReadValue("COMMON", "Version", CmnProc.Version);
            VersionCheck = CmnProc.IniFile.ReadBoolValue("COMMON", "VersionCheck", VersionCheck);
            MultipleBoot = CmnProc.IniFile.ReadBoolValue("COMMON", "MultipleBoot", MultipleBoot);
            F1Help = CmnProc.IniFile.ReadBoolValue("COMMON", "F1Help", def);
            CountryLanguage = CmnProc.IniFile.ReadIntValue("COMMON", "CountryLanguage", CountryLanguage);
            CornerDisp = CmnProc.IniFile.ReadBoolValue("COMMON", "CornerDisp", CornerDisp);
            MouseLaunch = CmnProc.IniFile.ReadBoolValue("COMMON", "MouseLaunch", def);
            MouseQuickLaunch = CmnProc.IniFile.ReadBoolValue("COMMON", "MouseQuickLaunch", def);
            MouseLaunchTime = CmnProc.IniFile.ReadIntValue("COMMON", "MouseLaunchTime", MouseLaunchTime);
            // This value is not read from the file but always copied from MouseLaunchTime, even
            // though SaveCommondata writes a separate MouseQuickLaunchTime key.
            MouseQuickLaunchTime = MouseLaunchTime;
            ShiftMouseLaunch = CmnProc.IniFile.ReadBoolValue("COMMON", "ShiftMouseLaunch", ShiftMouseLaunch);
            CtrlMouseLaunch = CmnProc.IniFile.ReadBoolValue("COMMON", "CtrlMouseLaunch", CtrlMouseLaunch);
            SlideInterval = CmnProc.IniFile.ReadIntValue("COMMON", "SlideInterval", SlideInterval);
            IsHoldScaling = CmnProc.IniFile.ReadBoolValue("COMMON", "IsHoldScaling", IsHoldScaling);
            LaunchClose = CmnProc.IniFile.ReadBoolValue("COMMON", "LaunchClose", LaunchClose);
            FindClose = CmnProc.IniFile.ReadBoolValue("COMMON", "FindClose", FindClose);
            LaunchEscClose = CmnProc.IniFile.ReadBoolValue("COMMON", "LaunchEscClose", LaunchEscClose);
            FindEscClose = CmnProc.IniFile.ReadBoolValue("COMMON", "FindEscClose", FindEscClose);
            // CmdHiddenTime is the opacity subtracted on each fade tick, not a duration, so a
            // larger value makes the fade shorter.
            CmdHiddenTime = CmnProc.IniFile.ReadDoubleValue("COMMON", "CmdHiddenTime", CmdHiddenTime);
            LogOut = CmnProc.IniFile.ReadBoolValue("COMMON", "LogOut", true);
            // The key spelling "LogOutPutFilenNme" must stay identical to the one in
            // SaveCommondata, or the setting will not survive a save and reload.
            LogOutPutFileName = CmnProc.IniFile.ReadBoolValue("COMMON", "LogOutPutFilenNme", def);
            // These hex fallbacks apply only when a key is absent; the saved values go out through
            // WriteHexValue, matching this ReadHexValue.
            KeyConv = CmnProc.IniFile.ReadHexValue("COMMON", "KeyConv", 0x79);
            KeyLaunch = CmnProc.IniFile.ReadHexValue("COMMON", "KeyLaunch", 0x7A);
            KeyLaunchFind = CmnProc.IniFile.ReadHexValue("COMMON", "KeyLaunchFind", 0x7B);
            CheckShift = CmnProc.IniFile.ReadBoolValue("COMMON", "CheckShift", def);
            CheckCtrl = CmnProc.IniFile.ReadBoolValue("COMMON", "CheckCtrl", def);
            LaunchCtrl = CmnProc.IniFile.ReadBoolValue("COMMON", "LaunchCtrl", def);
            LaunchShift = CmnProc.IniFile.ReadBoolValue("COMMON", "LaunchShift", def);
            LaunchFindCtrl = CmnProc.IniFile.ReadBoolValue("COMMON", "LaunchFindCtrl", def);
            LaunchFindShift = CmnProc.IniFile.ReadBoolValue("COMMON", "LaunchFindShift", def);
            CmdFontSize = CmnProc.IniFile.ReadIntValue("COMMON", "CmdFontSize", CmdFontSize);
            ConvCtrl = CmnProc.IniFile.ReadBoolValue("COMMON", "ConvCtrl", def);
            ConvShift = CmnProc.IniFile.ReadBoolValue("COMMON", "ConvShift", def);
            CmdDisp = CmnProc.IniFile.ReadBoolValue("COMMON", "CmdDisp", CmdDisp);
            CmdConfirmDlg = CmnProc.IniFile.ReadBoolValue("COMMON", "CmdConfirmDlg", CmdConfirmDlg);
            WebSearch1 = CmnProc.IniFile.ReadBoolValue("COMMON", "WebSearch1", WebSearch1);
            WebSearch2 = CmnProc.IniFile.ReadBoolValue("COMMON", "WebSearch2", WebSearch2);
            WebSearch3 = CmnProc.IniFile.ReadBoolValue("COMMON", "WebSearch3", WebSearch3);
            WebSearch4 = CmnProc.IniFile.ReadBoolValue("COMMON", "WebSearch4", WebSearch4);
            WebSearch5 = CmnProc.IniFile.ReadBoolValue("COMMON", "WebSearch5", WebSearch5);
            CmdDlgLeft = CmnProc.IniFile.ReadIntValue("COMMON", "CmdDlgLeft", CmdDlgLeft);
            CmdDlgTop = CmnProc.IniFile.ReadIntValue("COMMON", "CmdDlgTop", CmdDlgTop);
            IsCommandMode = CmnProc.IniFile.ReadBoolValue("COMMON", "IsCommandMode", IsCommandMode);
            IsKeyInputMode = CmnProc.IniFile.ReadBoolValue("COMMON", "IsKeyInputMode", IsKeyInputMode);

        }

        /// <summary>
        /// iniファイルにデータを保存する
        /// </summary>

        public void SaveCommondata()
        {
            // When the main window is a clone, nothing is written, and SaveINI is not called.
            if (mainWindow.IsClone) return;

            // Version, MouseLaunchTime, MouseQuickLaunchTime, SlideInterval, CmdHiddenTime, the
            // three key codes and the two mode flags come from this instance. Every other value
            // comes from mainWindow.ConfigData.
            CmnProc.IniFile.WriteValue("COMMON", "Version", Version);
            CmnProc.IniFile.WriteBoolValue("COMMON", "VersionCheck", mainWindow.ConfigData.VersionCheck);
            CmnProc.IniFile.WriteBoolValue("COMMON", "MultipleBoot", mainWindow.ConfigData.MultipleBoot);
            CmnProc.IniFile.WriteBoolValue("COMMON", "F1Help", mainWindow.ConfigData.F1Help);

            // countryLanguage は、　ConfigDlgで設定処理
            CmnProc.IniFile.WriteIntValue("COMMON", "CountryLanguage", mainWindow.ConfigData.CountryLanguage);
            CmnProc.IniFile.WriteBoolValue("COMMON", "CornerDisp", mainWindow.ConfigData.CornerDisp);
            CmnProc.IniFile.WriteBoolValue("COMMON", "MouseLaunch", mainWindow.ConfigData.MouseLaunch);
            CmnProc.IniFile.WriteBoolValue("COMMON", "MouseQuickLaunch", mainWindow.ConfigData.MouseQuickLaunch);

            CmnProc.IniFile.WriteDoubleValue("COMMON", "MouseLaunchTime", MouseLaunchTime);
            CmnProc.IniFile.WriteDoubleValue("COMMON", "MouseQuickLaunchTime", MouseQuickLaunchTime);

            CmnProc.IniFile.WriteBoolValue("COMMON", "ShiftMouseLaunch", mainWindow.ConfigData.ShiftMouseLaunch);
            CmnProc.IniFile.WriteBoolValue("COMMON", "CtrlMouseLaunch", mainWindow.ConfigData.CtrlMouseLaunch);
            CmnProc.IniFile.WriteIntValue("COMMON", "SlideInterval", SlideInterval);
            CmnProc.IniFile.WriteBoolValue("COMMON", "IsHoldScaling", mainWindow.ConfigData.IsHoldScaling);

            CmnProc.IniFile.WriteBoolValue("COMMON", "LaunchClose", mainWindow.ConfigData.LaunchClose);
            CmnProc.IniFile.WriteBoolValue("COMMON", "FindClose", mainWindow.ConfigData.FindClose);
            CmnProc.IniFile.WriteBoolValue("COMMON", "LaunchEscClose", mainWindow.ConfigData.LaunchEscClose);
            CmnProc.IniFile.WriteBoolValue("COMMON", "FindEscClose", mainWindow.ConfigData.FindEscClose);

            CmnProc.IniFile.WriteDoubleValue("COMMON", "CmdHiddenTime", CmdHiddenTime);
            CmnProc.IniFile.WriteBoolValue("COMMON", "LogOut", mainWindow.ConfigData.LogOut);
            CmnProc.IniFile.WriteBoolValue("COMMON", "LogOutPutFilenNme", mainWindow.ConfigData.LogOutPutFileName);
            CmnProc.IniFile.WriteIntValue("COMMON", "CmdFontSize", mainWindow.ConfigData.CmdFontSize);

            // キーセット
            CmnProc.IniFile.WriteBoolValue("COMMON", "CheckCtrl", mainWindow.ConfigData.CheckCtrl);
            CmnProc.IniFile.WriteBoolValue("COMMON", "CheckShift", mainWindow.ConfigData.CheckShift);
            CmnProc.IniFile.WriteHexValue("COMMON", "KeyLaunch", KeyLaunch, 2);
            CmnProc.IniFile.WriteBoolValue("COMMON", "LaunchCtrl", mainWindow.ConfigData.LaunchCtrl);
            CmnProc.IniFile.WriteBoolValue("COMMON", "LaunchShift", mainWindow.ConfigData.LaunchShift);
            CmnProc.IniFile.WriteHexValue("COMMON", "KeyLaunchFind", KeyLaunchFind, 2);
            CmnProc.IniFile.WriteBoolValue("COMMON", "LaunchFindCtrl", mainWindow.ConfigData.LaunchFindCtrl);
            CmnProc.IniFile.WriteBoolValue("COMMON", "LaunchFindShift", mainWindow.ConfigData.LaunchFindShift);
            CmnProc.IniFile.WriteHexValue("COMMON", "KeyConv", KeyConv, 2);
            CmnProc.IniFile.WriteBoolValue("COMMON", "ConvCtrl", mainWindow.ConfigData.ConvCtrl);
            CmnProc.IniFile.WriteBoolValue("COMMON", "ConvShift", mainWindow.ConfigData.ConvShift);

            CmnProc.IniFile.WriteBoolValue("COMMON", "CmdDisp", mainWindow.ConfigData.CmdDisp);
            CmnProc.IniFile.WriteBoolValue("COMMON", "CmdConfirmDlg", mainWindow.ConfigData.CmdConfirmDlg);
            CmnProc.IniFile.WriteIntValue("COMMON", "CmdDlgLeft", mainWindow.ConfigData.CmdDlgLeft);
            CmnProc.IniFile.WriteIntValue("COMMON", "CmdDlgTop", mainWindow.ConfigData.CmdDlgTop);

            CmnProc.IniFile.WriteBoolValue("COMMON", "IsCommandMode", IsCommandMode);
            CmnProc.IniFile.WriteBoolValue("COMMON", "IsKeyInputMode", IsKeyInputMode);

            // Called last, after every key above has been set through IniFile.
            CmnProc.IniFile.SaveINI();
        }
    }
}
