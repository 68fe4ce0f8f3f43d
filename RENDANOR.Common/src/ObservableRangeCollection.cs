using System.Collections.ObjectModel;

namespace RENDANOR.Common
{
    /// <summary>
    /// Observable collection; the command registry keeps its menus and sub menus in it.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
    }
}
