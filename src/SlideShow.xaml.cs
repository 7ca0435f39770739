/*
 * Runs a full-screen, topmost slide show over the paths taken from the main window's item list,
 * starting at the selected item. Every way of moving (keys, mouse buttons, wheel, auto-advance
 * timer, edge sliders) ends in one of the two ShowPics overloads. Each overload prunes unreadable
 * files from FilePathList, loads the current file into ImgSource and raises PropertyChanged so the
 * bound image refreshes. IsSliderCancel is shared state: code that moves the sliders sets it so
 * the slider's ValueChanged does not navigate a second time, and only a mouse press on a slider
 * clears it. SlideShowEnd records LastFilePath and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.CompilerServices;

using Utilities;

namespace ORSM
{
  /// <summary>
  /// SlideShow.xaml の相互作用ロジック
  /// </summary>
  public partial class SlideShow : Window, INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raises PropertyChanged for the window's bindings; ImgSource is an auto-property, so ShowPics
    /// must call this with "ImgSource" after each load or the displayed image would not change.
    /// </summary>
    public void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// A null value means auto-advance is off; the M key tests for null to decide whether to start
    /// or stop the timer.
    /// </summary>
    private System.Windows.Threading.DispatcherTimer NextTimer = null;

    public double ImgOpacity { get; set; } = 1;
    /// <summary>
    /// Primary screen size, captured in the constructor; SetDefaultSize restores imgPic to these
    /// after zooming.
    /// </summary>
    private int DefaultWidth;
    private int DefaultHeight;

    // 開始・終了ディレクトリ
    private string CurrentPath = string.Empty;

    /// <summary>
    /// Paths in the order of the list passed in. Unreadable or deleted entries are removed, so
    /// indexes shift, and selImgIndex must be kept inside the current count.
    /// </summary>
    public List<string> FilePathList { get; set; } = new List<string>();
    /// <summary>
    /// Index saved before a Home or End jump so that Z can return to it.
    /// </summary>
    private int BeforeListIndex = 0;
    /// <summary>
    /// Paths that CmnProc.DeleteFile reported as deleted (return value 0), gathered for the caller.
    /// </summary>
    public List<string> DeletePathList { get; set; } = new List<string>();

    /// <summary>
    /// Set true only when the constructor reaches its end, that is when CurrentPath is non-empty
    /// and at least one image was found.
    /// </summary>
    public bool Result { get; set; } = false;

    public List<string> DeleteFileList { get; set; } = new List<string>();

    MainWindow mainWnd;
    /// <summary>
    /// Index into FilePathList of the picture on screen; CreateFileList briefly uses -1 as "not
    /// found yet".
    /// </summary>
    private int selImgIndex = 0;

    /// <summary>
    /// True while code, not the user, is moving the sliders; ShowPics(int) returns at once while it
    /// is set.
    /// </summary>
    private bool IsSliderCancel = false;
    /// <summary>
    /// Last whole-number slider value seen by sliderPos_ValueChanged, used to detect a step of at
    /// least one.
    /// </summary>
    private int befVal = 0;
    private bool IsSlider = false;
    private bool IsSliderUp = false;
    private bool IsSliderDown = false;
    private bool IsSliderLeft = false;
    private bool IsSliderRight = false;
    /// <summary>
    /// One flag toggled by each Ctrl+arrow press, whichever arrow it was; while it is true,
    /// Window_MouseMove does not hide the sliders.
    /// </summary>
    private bool IsSliderStatus = false;
    /// <summary>
    /// Bit values for slider positions; VisibleSlider only acts on the four single values.
    /// </summary>
    public enum VISIBLE_POS : uint
    {
      NONE = 0,
      UP = 1,
      DOWN = 2,
      LEFT = 4,
      RIGHT = 8,
      ALL = 15,
    }
    /// <summary>
    /// Running zoom size, where 0 means "not yet taken from ImgSource"; it is reset on each slider
    /// load and by SetDefaultSize.
    /// </summary>
    double ImageWidth = 0;
    double ImageHeight = 0;

    /// <summary>
    /// The order matters: the path list is built first so the slider maxima (Count - 1) equal the
    /// last list index. An empty list yields a maximum of -1.
    /// </summary>
    public SlideShow(MainWindow wnd, ListView fileList, List<ItemData> fileDataList, int selIndex)
    {
      InitializeComponent();

      mainWnd = wnd;

      // Sets the OPEN_OTHER bit on the main window's flags; SlideShowEnd clears the same bit.
      CmnProc.MainWnd.OpenChildFlag |= CmnProc.MainWnd.OPEN_OTHER;

      CreateFileList(fileDataList, selIndex);

      sliderPos.Maximum = FilePathList.Count - 1;
      sliderPosVertical.Maximum = FilePathList.Count - 1;

      this.WindowState = System.Windows.WindowState.Maximized;

      CurrentPath = wnd.CurrentPath;
      // With an empty CurrentPath, or when no image is found, setup stops here and Result stays
      // false.
      if (CurrentPath.Length > 0)
      {
        if (!IsExistImageFile())
        {
          return;
        }

        // The chained assignment sizes the image to the primary screen and also stores that size
        // as the default used by SetDefaultSize.
        imgPic.Width = DefaultWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
        imgPic.Height = DefaultHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

        // isHold true shows selImgIndex as found by CreateFileList without moving first.
        ShowPics(true);

        this.Cursor = System.Windows.Input.Cursors.None;

        // 常に表示
        CmnProc.SetWindowPos(this, CmnProc.HWND_TOPMOST, 0, 0, 0, 0,
                       CmnProc.SWP_NOMOVE | CmnProc.SWP_NOSIZE);

        // Lets bindings on this window resolve against its own properties, such as ImgSource.
        this.DataContext = this;

        Result = true;
      }
    }

    //タイマーの初期化
    private void SetupTimer()
    {
      // タイマーの作成
      NextTimer = new System.Windows.Threading.DispatcherTimer();

      // Intervalプロパティで時間を間隔を指定
      NextTimer.Interval = new TimeSpan(0, 0, 0, 0, mainWnd.ConfigData.SlideInterval * 1000);

      // Tickイベントにタイマーが発動した時の処理を記述したメソッドを登録
      NextTimer.Tick += new EventHandler(NextPic);

      // 作ったタイマーを起動させるにはStartメソッド
      NextTimer.Start();

      // Windowが終了するときにはタイマーを止める
      Closing += new System.ComponentModel.CancelEventHandler(StopTimer);
    }

    /// <summary>
    /// Each timer tick moves one picture forward, wrapping from the last back to the first.
    /// </summary>
    private void NextPic(object sender, EventArgs e)
    {
      ShowPics(false);
    }
    // 終了時のタイマー停止処理
    private void StopTimer(object sender, EventArgs e)
    {
      // Nulls the field after stopping so the M key sees the timer as off; calling this again when
      // it is already null does nothing.
      if (NextTimer != null) NextTimer.Stop();
      NextTimer = null;
    }
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
    }

    // ファイル一覧作成
    private void CreateFileList(List<ItemData> fileDataList, int selIndex)
    {
      // A negative selection is treated as the first item; selIndex must still be below
      // fileDataList.Count or the lookup below throws.
      selIndex = selIndex < 0 ? 0 : selIndex;
      int i = 0;

      // With an empty list nothing is added and selImgIndex stays at its initial 0.
      if (fileDataList.Count > 0)
      {
        // The start index is the first entry with the same path, so duplicates resolve to the
        // earliest. Example: paths [a, b, a] with selIndex 2 give selImgIndex 0.
        string selPath = fileDataList[selIndex].Path;
        selImgIndex = -1;

        // ファイル一覧プルダウン作成
        foreach (var item in fileDataList)
        {
          FilePathList.Add(item.Path);

          if (selImgIndex == -1 && item.Path == selPath) selImgIndex = i;
          i++;
        }
      }
    }

    public BitmapImage ImgSource { get; set; }
    public string LastFilePath { get; set; }

    protected override void OnSourceInitialized(EventArgs e)
    {
      base.OnSourceInitialized(e);
      // OnSourceInitialized runs once the native window handle exists, so handle-based changes
      // made by CmnProc.CreateNoButtonDialog can apply here.
      CmnProc.CreateNoButtonDialog(e, this);
    }

    /// <summary>
    /// Returns true at the first readable image. The post-increment makes the question appear after
    /// 101 consecutive misses (count 0 through 100), and then after every further 101. Answering No
    /// returns false with no closing message. Reaching the end of the list shows the message if
    /// showMessage is set and returns false.
    /// </summary>
    private bool IsExistImageFile(bool showMessage = true)
    {
      int count = 0;

      foreach (var item in FilePathList)
      {
        if (IsImageFile(item))
        {
          return true;
        }

        // 100回トライ
        if (count++ == 100)
        {
          MessageDialog md = new MessageDialog(mainWnd, "ORSM", "イメージファイルが見つかりません。\r\nこのまま続けますか？", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
          md.ShowDialog();
          if (md.Result == System.Windows.Forms.DialogResult.No)
          {
            return false;
          }
          md = null;

          // 次の100回トライ
          count = 0;
        }
      }

      if (showMessage)
      {
        MessageDialog md = new MessageDialog(mainWnd, "ORSM", "イメージファイルが見つかりませんでした。", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        md.ShowDialog();
        md = null;
      }

      return false;
    }

    /// <summary>
    /// Returns false for directories and missing files, and for files that have all three of
    /// Hidden, System and Archive set, because HasFlag with a combined mask needs every bit. It
    /// then decodes the file with System.Drawing and accepts only the listed formats. Any
    /// exception, for example from a file that cannot be decoded or opened, gives false. Each
    /// successful decode also clears mainWnd.CommandLaunchWord.
    /// </summary>
    private bool IsImageFile(string imgPath)
    {
      try
      {
        bool result = true;

        if (System.IO.Directory.Exists(imgPath)) return false;

        // 指定したファイルが存在しない場合
        if (!System.IO.File.Exists(imgPath)) return false;

        FileAttributes fileAtt = System.IO.File.GetAttributes(imgPath);
        if (fileAtt.HasFlag(FileAttributes.Hidden | FileAttributes.System | FileAttributes.Archive))
        {
          return false;
        }

        // 画像形式かどうか判定
        using FileStream fs = new FileStream(imgPath, FileMode.Open, FileAccess.Read);
        using System.Drawing.Image img = System.Drawing.Image.FromStream(fs);

        // RawFormat reports the decoded container format, so the file extension plays no part in
        // this check.
        if (
          img.RawFormat.Equals(ImageFormat.Jpeg) || img.RawFormat.Equals(ImageFormat.Bmp) || img.RawFormat.Equals(ImageFormat.Png) ||
          img.RawFormat.Equals(ImageFormat.Gif) || img.RawFormat.Equals(ImageFormat.Exif) ||
          img.RawFormat.Equals(ImageFormat.Tiff) ||
          img.RawFormat.Equals(ImageFormat.Icon) ||
          img.RawFormat.Equals(ImageFormat.Emf) ||
          img.RawFormat.Equals(ImageFormat.Wmf) ||
          img.RawFormat.Equals(ImageFormat.MemoryBmp))
        {
          result = true;
        }
        else
        {
          result = false;
        }

        mainWnd.CommandLaunchWord = "";
        fs.Close();
        return result;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// LastFilePath is read before Close so the caller can see where the show stopped; an empty
    /// list gives "". The AND with the complement clears only the OPEN_OTHER bit.
    /// </summary>
    private void SlideShowEnd()
    {
      LastFilePath = (FilePathList.Count > 0 ? FilePathList[selImgIndex] : "");
      mainWnd.CommandLaunchWord = "";
      CmnProc.MainWnd.OpenChildFlag &= (~CmnProc.MainWnd.OPEN_OTHER);
      Close();
    }

    /// <summary>
    /// With isHold true the current index is shown as is and isNext is ignored. Otherwise the index
    /// steps with wrap-around; for example, with 5 files, next from 4 gives 0 and previous from 0
    /// gives 4. The return value is 0 on every path.
    /// </summary>
    private int ShowPics(bool isHold, bool isNext = true)
    {
      try
      {
        // Set before the slider values below change, so the ValueChanged handler does not also
        // call ShowPics(int).
        IsSliderCancel = true;

        string padding = "  ";
        if (!isHold)
        {
          if (isNext)
          {
            selImgIndex = ((selImgIndex + 1 >= FilePathList.Count) ? 0 : (selImgIndex + 1));
          }
          else
          {
            selImgIndex = ((selImgIndex == 0) ? FilePathList.Count - 1 : selImgIndex - 1);
          }
        }
        sliderPos.Value = selImgIndex;
        sliderPosVertical.Value = selImgIndex;

        // 開けないファイルは削除する
        int tryCount = FilePathList.Count;
        // After RemoveAt, the next entry moves into the same index and is tested on the next pass;
        // past the end the index wraps to 0. tryCount caps the passes at the original count.
        // Example: [bad, b] at index 0 removes bad, then shows b at index 0.
        while (tryCount-- > 0 && !IsImageFile(FilePathList[selImgIndex]))
        {
          FilePathList.RemoveAt(selImgIndex);
          if (selImgIndex >= FilePathList.Count) selImgIndex = 0;
        }
        if (FilePathList.Count <= 0)
        {
          MessageDialog md = new MessageDialog(mainWnd, "ORSM", "表示するイメージファイルがないため終了します。", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
          md.ShowDialog();
          SlideShowEnd();
          return 0;
        }

        // OnLoad decodes the whole stream during EndInit, so the stream can be closed and the file
        // is not held open while it is displayed.
        ImgSource = new BitmapImage();
        using (var stream = File.OpenRead(FilePathList[selImgIndex]))
        {
          ImgSource.BeginInit();
          ImgSource.CacheOption = BitmapCacheOption.OnLoad;
          ImgSource.StreamSource = stream;
          ImgSource.EndInit();
          stream.Close();

          txtFileName.Text = padding + FilePathList[selImgIndex] + padding;
          // The progress text is 1-based, for example "  3 / 10  " for index 2 of 10 files.
          txtProgress.Text = padding + (selImgIndex + 1).ToString() + " / " + FilePathList.Count.ToString() + padding;

          sliderPos.Maximum = FilePathList.Count - 1;
          sliderPosVertical.Maximum = FilePathList.Count - 1;

          // Unless the configuration keeps the scaling, each new picture resets zoom and pan.
          if (!mainWnd.ConfigData.IsHoldScaling) SetDefaultSize();

          OnPropertyChanged("ImgSource");
        }
      }
      catch (Exception e)
      {
        // On failure only a log entry is written; the previous image stays on screen and 0 is
        // still returned.
        Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "btnCheckVer_Click error {0}", e.Message);
      }
      return 0;
    }

    //--------------------------------------------------------------------
    //  関 数 名：ShowPics(int pos)
    //
    //  機   能：イメージを表示する
    //
    //  入   力：pos イメージpos
    //
    //  出   力：なし
    //
    //  備   考：ないです。
    //--------------------------------------------------------------------
    private void ShowPics(int pos)
    {
      try
      {
        // Acts only after a mouse press on a slider has cleared IsSliderCancel, so slider moves
        // caused by code or keys do not navigate.
        if (IsSliderCancel) return;

        string padding = "  ";

        // 開けないファイルは削除する
        int tryCount = FilePathList.Count;
        while (tryCount-- > 0 && !IsImageFile(FilePathList[pos]))
        {
          FilePathList.RemoveAt(pos);
          if (pos >= FilePathList.Count) pos = 0;
        }
        if (FilePathList.Count <= 0)
        {
          MessageDialog md = new MessageDialog(mainWnd, "ORSM", "表示するイメージファイルがないため終了します。", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
          md.ShowDialog();
          SlideShowEnd();
          return;
        }

        ImgSource = new BitmapImage();
        using (var stream = File.OpenRead(FilePathList[pos]))
        {
          ImgSource.BeginInit();
          ImgSource.CacheOption = BitmapCacheOption.OnLoad;
          ImgSource.StreamSource = stream;
          ImgSource.EndInit();
          // The zoom baseline is cleared for the new picture, but unlike ShowPics(bool, bool)
          // imgPic's size and margins are left as they are.
          ImageWidth = 0;
          ImageHeight = 0;
          stream.Close();

          txtFileName.Text = padding + FilePathList[pos] + padding;
          txtProgress.Text = padding + (pos + 1).ToString() + " / " + FilePathList.Count.ToString() + padding;

          sliderPos.Maximum = FilePathList.Count - 1;
          sliderPos.Value = pos;
          sliderPosVertical.Maximum = FilePathList.Count - 1;
          sliderPosVertical.Value = pos;
          // Stored last, so later relative moves continue from the slider's choice, including any
          // shift caused by pruning.
          selImgIndex = pos;
          OnPropertyChanged("ImgSource");
        }
      }
      catch (Exception e)
      {
        Logger.LogWrite(Logger.__FILE__, Logger.__LINE__, "btnCheckVer_Click error {0}", e.Message);
      }

      // Hands keyboard focus back to the window after slider use.
      this.Focus();
    }

    private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // Holding both buttons ends the show.
      if (System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed &&
        System.Windows.Input.Mouse.RightButton == System.Windows.Input.MouseButtonState.Pressed)
      {
        SlideShowEnd();
        e.Handled = true;
      }

      this.Cursor = System.Windows.Input.Cursors.None;

      bool isLeft = (e.ChangedButton == System.Windows.Input.MouseButton.Left);
      bool isRight = (e.ChangedButton == System.Windows.Input.MouseButton.Right);

      if (isLeft && isRight) return;

      // A left-button press shows the next picture; any other changed button (right, middle and so
      // on) shows the previous one.
      ShowPics(false, isLeft);
    }

    private void Window_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
    {
      // A negative Delta (wheel rolled toward the user) moves forward; a zero or positive Delta
      // moves back.
      if (e.Delta < 0)
      {
        ShowPics(false);
      }
      else
      {
        ShowPics(false, false);
      }
    }

    private void sliderPos_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      System.Windows.Controls.Slider slider = (System.Windows.Controls.Slider)sender;

      int incVal = 1;

      // ミリ秒の都合で±1ずつしか取れない
      if (slider.Value >= befVal + incVal || slider.Value < befVal)
      {
        if (!IsSliderCancel) ShowPics((int)slider.Value);
      }
      befVal = (int)slider.Value;
    }

    private void sliderPos_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // A press on a slider lets the ValueChanged that follows navigate; the next key press or
      // ShowPics(bool, bool) call sets the flag again.
      IsSliderCancel = false;
    }

    private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      // 移動、拡縮量
      int val = 70;

      // Key-driven slider updates must not also trigger ShowPics(int).
      IsSliderCancel = true;
      // With Ctrl held, the arrows toggle the edge sliders instead of navigating. Because
      // IsSliderStatus is shared, pressing any arrow alternates between showing and hiding.
      if (CmnProc.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || CmnProc.IsKeyDown(System.Windows.Input.Key.RightCtrl))
      {
        if (e.Key == System.Windows.Input.Key.Up)
        {
          IsSliderStatus = !IsSliderStatus;
          IsSliderUp = !IsSliderUp;
          if (!IsSliderStatus)
          {
            sliderPosVertical.Visibility = System.Windows.Visibility.Hidden;
          }
          else
          {
            // force shows the top slider regardless of the mouse; the other positions never check
            // the mouse.
            VisibleSlider(VISIBLE_POS.UP, true);
          }
        }
        else if (e.Key == System.Windows.Input.Key.Down)
        {
          IsSliderStatus = !IsSliderStatus;
          IsSliderDown = !IsSliderDown;
          if (!IsSliderStatus)
          {
            sliderPosVertical.Visibility = System.Windows.Visibility.Hidden;
          }
          else
          {

            VisibleSlider(VISIBLE_POS.DOWN);
          }
        }
        else if (e.Key == System.Windows.Input.Key.Left)
        {
          IsSliderStatus = !IsSliderStatus;
          IsSliderLeft = !IsSliderLeft;
          if (!IsSliderStatus)
          {
            sliderPos.Visibility = System.Windows.Visibility.Hidden;
          }
          else
          {

            VisibleSlider(VISIBLE_POS.LEFT);
          }
        }
        else if (e.Key == System.Windows.Input.Key.Right)
        {
          IsSliderStatus = !IsSliderStatus;
          IsSliderRight = !IsSliderRight;
          if (!IsSliderStatus)
          {
            sliderPos.Visibility = System.Windows.Visibility.Hidden;
          }
          else
          {

            VisibleSlider(VISIBLE_POS.RIGHT);
          }
        }
        this.Cursor = System.Windows.Input.Cursors.None;
        // Every Ctrl combination except Ctrl+C ends here, so Ctrl plus Delete or S, for example,
        // does nothing.
        if (e.Key != System.Windows.Input.Key.C) return;
      }

      if (e.Key == System.Windows.Input.Key.Right || e.Key == System.Windows.Input.Key.Space ||
        e.Key == System.Windows.Input.Key.Down ||
        e.Key == System.Windows.Input.Key.Left || e.Key == System.Windows.Input.Key.Up)
      {
        // Right, Space and Down move forward; Left and Up move back.
        if (e.Key == System.Windows.Input.Key.Right || e.Key == System.Windows.Input.Key.Space || e.Key == System.Windows.Input.Key.Down)
        {
          // 画像表示
          ShowPics(false);
        }
        else if (e.Key == System.Windows.Input.Key.Left || e.Key == System.Windows.Input.Key.Up)
        {
          // 前画像表示
          ShowPics(false, false);
        }
      }

      if (e.Key == System.Windows.Input.Key.Escape)
      {
        SlideShowEnd();
      }

      if (e.Key == System.Windows.Input.Key.F1)
      {
        // メッセージ表示しない場合
        if (mainWnd.ConfigData.F1Help)
        {
          return;
        }

        // かんたん操作ガイド付きでインフォメーションダイアログ表示させてみる
        string message = CmnProc.GetInfoMessage("■スライドショー");

        InformationDialog id = new InformationDialog("操作方法", message);
        id.ShowDialog();
        id = null;
        e.Handled = true;
        return;
      }

      if (e.Key == System.Windows.Input.Key.M)
      {
        // Auto-advance interval is SlideInterval seconds converted to milliseconds; for example, 5
        // gives 5000 ms.
        if (NextTimer == null)
        {
          SetupTimer();
        }
        else
        {
          StopTimer(null, null);
        }
        return;
      }

      if (e.Key == System.Windows.Input.Key.H)
      {
        // Both labels follow txtFileName's state, so they are always shown or hidden together;
        // their text is refreshed because the labels may have been hidden across several moves.
        txtFileName.Visibility = txtProgress.Visibility = 
          (txtFileName.Visibility == System.Windows.Visibility.Collapsed ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);

        string padding = "  ";

        txtFileName.Text = padding + FilePathList[selImgIndex] + padding;
        txtProgress.Text = padding + (selImgIndex + 1).ToString() + " / " + FilePathList.Count.ToString() + padding;
        return;
      }

      if (e.Key == System.Windows.Input.Key.Delete)
      {
        int _delImgIndex = selImgIndex;
        // A non-zero return leaves the list and display unchanged.
        int ret = CmnProc.DeleteFile(this, FilePathList[_delImgIndex]);
        if (ret != 0)
        {
          return;
        }
        DeletePathList.Add(FilePathList[_delImgIndex]);

        FilePathList.RemoveAt(_delImgIndex);

        if (FilePathList.Count <= 0)
        {
          MessageDialog md = new MessageDialog(mainWnd, "ORSM", "表示するイメージファイルがないため終了します。", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
          md.ShowDialog();
          md = null;
          SlideShowEnd();
          return;
        }
        else
        {

          // At index 0, the entry that moved into position 0 is shown. Otherwise the show steps
          // back one. Example: deleting b from [a, b, c] leaves [a, c] and shows a; deleting a
          // leaves [b, c] and shows b.
          ret = (selImgIndex == 0 ? ShowPics(true, true) : ShowPics(false, false));

          sliderPos.Maximum = FilePathList.Count - 1;
          sliderPos.Value = selImgIndex;
          sliderPosVertical.Maximum = FilePathList.Count - 1;
          sliderPosVertical.Value = selImgIndex;
        }
      }
      else if (e.Key == System.Windows.Input.Key.C)
      {
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || CmnProc.IsKeyDown(System.Windows.Input.Key.RightCtrl))
        {
          // Ctrlキーが押されている場合ファイル自体をコピー
          System.Collections.Specialized.StringCollection data = new System.Collections.Specialized.StringCollection();
          data.Add(FilePathList[selImgIndex]);
          Clipboard.SetFileDropList(data);
        }
        else if (CmnProc.IsKeyDown(System.Windows.Input.Key.LeftShift) || CmnProc.IsKeyDown(System.Windows.Input.Key.RightShift))
        {
          // Shiftキーが押されている場合イメージをコピー
          Clipboard.SetImage(ImgSource);
        }
        else
        {
          // ファイルパスをコピー
          Clipboard.SetText(FilePathList[selImgIndex]);
        }
      }
      else if (e.Key == System.Windows.Input.Key.P)
      {
        // 最小化
        this.WindowState = System.Windows.WindowState.Minimized;
        // Minimizing also turns off auto-advance.
        StopTimer(null, null);
      }
      else if (e.Key == System.Windows.Input.Key.O)
      {
        // エクスプローラ
        CmnProc.ExplorerOpen(CmnProc.IMAGE_COLLECTION_DIR);
      }
      else if (e.Key == System.Windows.Input.Key.S)
      {
        // The folder is created when missing before the copy.
        if (!System.IO.Directory.Exists(CmnProc.IMAGE_COLLECTION_DIR))
          System.IO.Directory.CreateDirectory(CmnProc.IMAGE_COLLECTION_DIR);

        // ファイルのコピー(ダイアログは出さない)
        string srcPath = FilePathList[selImgIndex];
        // Only the file name is kept, so same-named files from different folders map to the same
        // target path.
        string destPath = CmnProc.IMAGE_COLLECTION_DIR + "\\" + System.IO.Path.GetFileName(srcPath);
        srcPath += "\0";	// コピー元FileName
        srcPath += "\0";	// 2つ以上のFileNameを指定できるので、終端は0x0000の2バイトで区切る
        destPath += "\0";	// コピー先FileName
        CmnProc.CopyFile(this, srcPath, destPath, false);
      }
      else if (e.Key == System.Windows.Input.Key.Home)
      {
        // Home and End save the current index first, and Z jumps back to it. Z does not save the
        // index it leaves, so pressing Z twice stays put.
        BeforeListIndex = selImgIndex;
        selImgIndex = 0;
        ShowPics(true);
      }

      else if (e.Key == System.Windows.Input.Key.End)
      {
        BeforeListIndex = selImgIndex;
        selImgIndex = FilePathList.Count - 1;
        // isHold is true here, so the false isNext argument has no effect.
        ShowPics(true, false);
      }

      else if (e.Key == System.Windows.Input.Key.Z)
      {
        selImgIndex = BeforeListIndex;
        ShowPics(true);
      }
      else if (e.Key == System.Windows.Input.Key.Subtract || e.Key == System.Windows.Input.Key.OemMinus)
      {
        // 縮小
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.LeftShift) || CmnProc.IsKeyDown(System.Windows.Input.Key.RightShift))
        {
          val = val * 10;
        }

        // Zoom-out stops when the height would fall below 0. Each step shrinks width and height by
        // val and adds half of val to the top and bottom margins; for example, a height of 1080
        // becomes 1010 with both margins up by 35.
        if (imgPic.Height - val < 0) return;

        imgPic.Width -= val;
        imgPic.Height -= val;

        Thickness bakupMargin = imgPic.Margin;
        imgPic.Margin = new Thickness(bakupMargin.Left, bakupMargin.Top + (val / 2),
          bakupMargin.Right, bakupMargin.Bottom + (val / 2));
      }
      else if (e.Key == System.Windows.Input.Key.Add || e.Key == System.Windows.Input.Key.OemPlus)
      {
        // 拡大
        if (ImageWidth == 0) ImageWidth = ImgSource.Width;
        // The zoom baseline is seeded from the bitmap's size in device-independent units the first
        // time, then grows in step with imgPic.
        if (ImageHeight == 0) ImageHeight = ImgSource.Height;

        if (CmnProc.IsKeyDown(System.Windows.Input.Key.LeftShift) || CmnProc.IsKeyDown(System.Windows.Input.Key.RightShift))
        {
          val = val * 10;
        }
        imgPic.Width += val;
        imgPic.Height += val;
        ImageWidth += val;
        ImageHeight += val;

        int wideWidth = 0;

        Thickness bakupMargin = imgPic.Margin;
        // wideWidth stays 0, so zooming in only changes the top and bottom margins, each reduced
        // by half of val.
        imgPic.Margin = new Thickness(bakupMargin.Left - wideWidth, bakupMargin.Top - (val / 2),
          bakupMargin.Right, bakupMargin.Bottom - (val / 2));
      }
      else if (e.Key == System.Windows.Input.Key.NumPad5 || e.Key == System.Windows.Input.Key.Return)
      {
        // 原寸
        SetDefaultSize();
      }
      else if (e.Key == System.Windows.Input.Key.NumPad8)
      {
        // 上へ
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.LeftShift) || CmnProc.IsKeyDown(System.Windows.Input.Key.RightShift))
        {
          val = val * 10;
        }

        int wideWidth = 0;
        // While NumPad4 or NumPad6 is also held, the move goes diagonally: NumPad4 moves left
        // (negative) and NumPad6 moves right, through the left margin.
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad4) || CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad6))
        {
          wideWidth = (CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad4) ? val * -1 : val);
        }

        Thickness bakupMargin = imgPic.Margin;
        imgPic.Margin = new Thickness(bakupMargin.Left + wideWidth, bakupMargin.Top - val,
          bakupMargin.Right, bakupMargin.Bottom);
      }
      else if (e.Key == System.Windows.Input.Key.NumPad2)
      {
        // 下へ
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.LeftShift) || CmnProc.IsKeyDown(System.Windows.Input.Key.RightShift))
        {
          val = val * 10;
        }

        int wideWidth = 0;
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad4) || CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad6))
        {
          wideWidth = (CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad4) ? val * -1 : val);
        }

        Thickness bakupMargin = imgPic.Margin;
        // Moving down also sets the bottom margin to 0.
        imgPic.Margin = new Thickness(bakupMargin.Left + wideWidth,
          bakupMargin.Top + val, bakupMargin.Right, 0);
      }
      else if (e.Key == System.Windows.Input.Key.NumPad4)
      {
        // 左へ
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.LeftShift) || CmnProc.IsKeyDown(System.Windows.Input.Key.RightShift))
        {
          val = val * 10;
        }

        int wideHight = 0;
        // While NumPad8 or NumPad2 is also held, NumPad8 moves up and NumPad2 moves down through
        // the top margin.
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad8) || CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad2))
        {
          wideHight = (CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad8) ? val * -1 : val);
        }

        Thickness bakupMargin = imgPic.Margin;
        imgPic.Margin = new Thickness(bakupMargin.Left - val,
          bakupMargin.Top + wideHight, bakupMargin.Right, bakupMargin.Bottom);
      }
      else if (e.Key == System.Windows.Input.Key.NumPad6)
      {
        // 右へ
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.LeftShift) || CmnProc.IsKeyDown(System.Windows.Input.Key.RightShift))
        {
          val = val * 10;
        }

        int wideHight = 0;
        if (CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad8) || CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad2))
        {
          wideHight = (CmnProc.IsKeyDown(System.Windows.Input.Key.NumPad8) ? val * -1 : val);
        }

        Thickness bakupMargin = imgPic.Margin;
        imgPic.Margin = new Thickness(bakupMargin.Left + val,
          bakupMargin.Top + wideHight, bakupMargin.Right, bakupMargin.Bottom);
      }
      // Keys that did not return earlier end with the cursor hidden again.
      this.Cursor = System.Windows.Input.Cursors.None;
    }

    private void SetDefaultSize()
    {
      // Clears the zoom baseline and restores the screen size with no pan offset.
      ImageWidth = 0;
      ImageHeight = 0;
      imgPic.Width = DefaultWidth;
      imgPic.Height = DefaultHeight;
      imgPic.Margin = new Thickness(0, 0, 0, 0);
    }

    /// <summary>
    /// Hides both sliders, then shows one. sliderPosVertical is laid out horizontally at the top or
    /// bottom, and sliderPos vertically at the left or right. UP needs force or a mouse Y above 30
    /// (zone 80 minus 50); the other positions show unconditionally. The arrow cursor is shown with
    /// the slider.
    /// </summary>
    private void VisibleSlider(VISIBLE_POS pos, bool force = false)
    {
      int mouseY = System.Windows.Forms.Cursor.Position.Y;
      int zone = 80;

      sliderPos.Visibility = System.Windows.Visibility.Hidden;
      sliderPosVertical.Visibility = System.Windows.Visibility.Hidden;
      switch (pos)
      {
        case VISIBLE_POS.UP:
          if (force || zone - 50 > mouseY)
          {
            sliderPosVertical.Orientation = System.Windows.Controls.Orientation.Horizontal;
            sliderPosVertical.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            sliderPosVertical.Visibility = System.Windows.Visibility.Visible;
          }
          break;
        case VISIBLE_POS.DOWN:
          sliderPosVertical.Orientation = System.Windows.Controls.Orientation.Horizontal;
          sliderPosVertical.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
          this.Cursor = System.Windows.Input.Cursors.Arrow;
          sliderPosVertical.Visibility = System.Windows.Visibility.Visible;
          break;
        case VISIBLE_POS.LEFT:
          sliderPos.Orientation = System.Windows.Controls.Orientation.Vertical;
          sliderPos.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
          this.Cursor = System.Windows.Input.Cursors.Arrow;
          sliderPos.Visibility = System.Windows.Visibility.Visible;
          break;
        case VISIBLE_POS.RIGHT:
          sliderPos.Orientation = System.Windows.Controls.Orientation.Vertical;
          sliderPos.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
          this.Cursor = System.Windows.Input.Cursors.Arrow;
          sliderPos.Visibility = System.Windows.Visibility.Visible;
          break;
        default:
          break;
      }

      this.Focus();
    }

    // マウス移動
    private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
    {
      // スライダーを表示する範囲
      int dispWith = CmnProc.DisplayWidth;
      // Edge zones: top below Y 30, then bottom within 80 px of DisplayHeight, then left X below
      // 80, then right within 80 px, checked in that order. Example: with a height of 1080, Y 1010
      // gives 1010 + 80 > 1080, so the bottom slider shows.
      int dispHight = CmnProc.DisplayHeight;
      int mouseX = System.Windows.Forms.Cursor.Position.X;
      int mouseY = System.Windows.Forms.Cursor.Position.Y;
      int zone = 80;

      if (zone - 50 > mouseY)
      {
        VisibleSlider(VISIBLE_POS.UP);
      }
      else
      if (dispHight < mouseY + zone)
      {
        VisibleSlider(VISIBLE_POS.DOWN);
      }
      else
      if (zone > mouseX)
      {
        VisibleSlider(VISIBLE_POS.LEFT);
      }
      else
      if (dispWith < mouseX + zone)
      {
        VisibleSlider(VISIBLE_POS.RIGHT);
      }
      else
      {
        // Outside the edges, the sliders and cursor are hidden unless a Ctrl+arrow toggle or
        // IsSlider keeps them.
        if (!IsSliderStatus && !IsSlider)
        {
          this.Cursor = System.Windows.Input.Cursors.None;
          sliderPos.Visibility = System.Windows.Visibility.Hidden;
          sliderPosVertical.Visibility = System.Windows.Visibility.Hidden;
        }
      }
    }
  }
}
