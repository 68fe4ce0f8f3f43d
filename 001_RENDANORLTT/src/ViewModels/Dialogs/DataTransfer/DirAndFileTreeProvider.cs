using System.Collections.Generic;
using System.IO;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    /// <summary>
    /// Reads a folder into the data transfer tree: its subfolders (with everything below them)
    /// and files, folders first, each in name order.
    /// </summary>
    public static class DirAndFileTreeProvider
    {
        public static List<PathItem> GetItems(string path)
        {
            var items = new List<PathItem>();
            var dir = new DirectoryInfo(path);
            var subDirs = dir.GetDirectories();
            System.Array.Sort(subDirs, (a, b) => string.CompareOrdinal(a.Name, b.Name));
            foreach (var subDir in subDirs)
            {
                var item = new DirectoryItem { Name = subDir.Name, DisplayName = subDir.Name, Path = subDir.FullName };
                foreach (var child in GetItems(subDir.FullName))
                {
                    item.Items.Add(child);
                }
                items.Add(item);
            }
            var files = dir.GetFiles();
            System.Array.Sort(files, (a, b) => string.CompareOrdinal(a.Name, b.Name));
            foreach (var file in files)
            {
                items.Add(new FileItem { Name = file.Name, DisplayName = file.Name, Path = file.FullName });
            }
            return items;
        }
    }
}
