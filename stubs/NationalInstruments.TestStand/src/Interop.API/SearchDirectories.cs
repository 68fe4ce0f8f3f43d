// Stand-in for NI TestStand's SearchDirectories and SearchDirectory (Interop.API): the engine's
// ordered list of search directories, held in memory.
using System.Collections;
using System.Collections.Generic;

namespace NationalInstruments.TestStand.Interop.API
{
    public class SearchDirectories : IEnumerable
    {
        readonly List<SearchDirectory> items = new List<SearchDirectory>();

        /// <summary>Index -1 appends at the bottom.</summary>
        public void Insert(string path, int index, bool searchSubdirectories, string syncVersion, bool exclusive, bool disabled)
        {
            var sd = new SearchDirectory { Path = path, SearchSubdirectories = searchSubdirectories, Disabled = disabled,
                                           Type = SearchDirectoryTypes.SearchDirectoryType_ModuleInsertPaths };
            if (index < 0) { items.Add(sd); } else { items.Insert(index, sd); }
        }

        public void Remove(int index)
        {
            items.RemoveAt(index);
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToArray().GetEnumerator();
        }
    }

    public class SearchDirectory
    {
        public string Path { get; internal set; }
        public SearchDirectoryTypes Type { get; internal set; }
        public bool SearchSubdirectories { get; internal set; }
        public bool Disabled { get; set; }
    }
}
