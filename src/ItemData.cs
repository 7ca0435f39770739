/*
 * Plain data holders for shell items: TreeItemData nests child nodes through its own collection to
 * form a tree of icon, path and name, while ItemData is a flat row of display strings plus a
 * numeric size, with every property starting empty, zero, null or at full opacity.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using Microsoft.WindowsAPICodePack.Shell;

namespace ORSM
{
    public sealed class TreeItemData
    {
        /// <summary>
        /// An ObservableCollection lets a bound view see added and removed children; it starts
        /// empty, so a new node is a leaf.
        /// </summary>
        public ObservableCollection<TreeItemData> TreeItemDatas { get; set; } = new ObservableCollection<TreeItemData>();

        public TreeItemData(ImageSource icon, string path, string name)
        {
            Icon = icon;
            Path = path;
            Name = name;
        }
        public ImageSource Icon { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
    }

    public class ItemData
    {
        public string ID { get; set; } = "";
        public ImageSource Icon { get; set; } = null;
        public double IconOpacity { get; set; } = 1d;
        public string Path { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string UpdateDateTime { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string StrSize { get; set; } = string.Empty;
        public long Size { get; set; } = 0L;

        public ItemData()
        {
        }
    }
}
