// Stand-in for NI TestStand's SearchDirectories and SearchDirectory (Interop.API): the engine's
// ordered list of search directories; the engine writes it to its settings file on each change.
using System.Collections;
using System.Collections.Generic;

namespace NationalInstruments.TestStand.Interop.API
{
    public class SearchDirectories : IEnumerable
    {
        internal readonly List<SearchDirectory> items = new List<SearchDirectory>();

        /// <summary>Index -1 appends at the bottom.</summary>
        public void Insert(string path, int index, bool searchSubdirectories, string syncVersion, bool exclusive, bool disabled)
        {
            var sd = new SearchDirectory { Path = path, SearchSubdirectories = searchSubdirectories, disabled = disabled,
                                           Type = SearchDirectoryTypes.SearchDirectoryType_ModuleInsertPaths };
            if (index < 0) { items.Add(sd); } else { items.Insert(index, sd); }
            Engine.SaveSettings();
        }

        public void Remove(int index)
        {
            items.RemoveAt(index);
            Engine.SaveSettings();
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
        internal bool disabled;
        public bool Disabled { get { return disabled; } set { disabled = value; Engine.SaveSettings(); } }
    }
}
