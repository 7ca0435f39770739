/*
 * Holds the state of one tab: its icon, index, name, path, a second path, memo, sort value,
 * image-mode and check flags, and its TabItem. TraceDir is a list of directories, and TraceIndex
 * is a position into that list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ORSM
{
  public class TabInfo
  {
    public ImageSource Icon { get; set; } = null;
    public int Index { get; set; } = -1;
    public string Name { get; set; } = "";
    public string Path { get; set; } = "";
    public string HoldPath { get; set; } = "";
    public string Memo { get; set; } = "";
    public int SortInfo { get; set; } = 0;
    public List<string> TraceDir { get; set; } = new List<string>();
    public int TraceIndex { get; set; } = 0;
    public bool IsImageMode { get; set; } = false;
    public bool IsCheck { get; set; } = true;

    public TabItem Tab { get;  set; } = null;
  }
}
