using System.Collections.ObjectModel;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    /// <summary>
    /// A file or folder in the data transfer tree. Selected items are transferred; all start
    /// selected.
    /// </summary>
    public abstract class PathItem : PropertyChangedBase
    {
        private bool? selected = true;

        public string Name { get; set; }

        public string Path { get; set; }

        public string DisplayName { get; set; }

        public virtual bool? Selected
        {
            get => selected;
            set => SetProperty(ref selected, value);
        }
    }

    public class FileItem : PathItem
    {
    }

    /// <summary>
    /// A folder with its files and subfolders; selecting or deselecting it does the same to
    /// everything below.
    /// </summary>
    public class DirectoryItem : PathItem
    {
        public ObservableCollection<PathItem> Items { get; } = new ObservableCollection<PathItem>();

        public override bool? Selected
        {
            get => base.Selected;
            set
            {
                base.Selected = value;
                if (value.HasValue)
                {
                    foreach (var item in Items)
                    {
                        item.Selected = value;
                    }
                }
            }
        }
    }
}
