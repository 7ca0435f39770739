/*
 * Base for change-notifying data objects: OnPropertyChanged raises PropertyChanged with the given
 * name or the calling member's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ORSM
{
    public class DrvDirFileData:INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the caller's name when the argument is left out.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
