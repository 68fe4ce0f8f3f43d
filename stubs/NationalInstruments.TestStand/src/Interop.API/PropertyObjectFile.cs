// Stand-in for NI TestStand's PropertyObjectFile (Interop.API), here a type palette file.
using System.IO;

namespace NationalInstruments.TestStand.Interop.API
{
    public class PropertyObjectFile
    {
        internal PropertyObjectFile()
        {
        }

        public string Path { get; set; }

        /// <summary>The file's own properties (its comment).</summary>
        public PropertyObject Data { get; } = new PropertyObject();

        /// <summary>The file must exist; the stand-in does not parse its types.</summary>
        public void ReadFile(TypeConflictHandlerTypes handler)
        {
            if (!File.Exists(Path))
            {
                throw new FileNotFoundException("File not found.", Path);
            }
        }
    }
}
