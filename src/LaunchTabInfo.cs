/*
 * Groups a named, indexed list of ItemInfo entries with an optional WPF tab and a visibility flag.
 */
using System;
using System.Collections.Generic;

namespace ORSM
{
    public class LaunchTabInfo
    {
        public string Name { get; set; } = string.Empty;
        public int Index { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until a list is assigned.
        /// </summary>
        public List<ItemInfo> ItemList { get; set; }
        public System.Windows.Controls.TabItem Tab { get; set; } = null;
        public bool IsVisibility { get; set; } = true;
    }
}
