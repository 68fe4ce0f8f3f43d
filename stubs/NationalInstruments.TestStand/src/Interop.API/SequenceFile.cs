// Stand-in for NI TestStand's SequenceFile (Interop.API): a sequence file the engine holds in
// memory, with its sequences.
using System.Collections.Generic;

namespace NationalInstruments.TestStand.Interop.API
{
    public class SequenceFile
    {
        readonly Engine engine;
        readonly List<Sequence> sequences = new List<Sequence>();

        internal SequenceFile(Engine engine, string path)
        {
            this.engine = engine;
            Path = path;
        }

        public string Path { get; private set; }
        public int NumSequences { get { return sequences.Count; } }

        public Sequence GetSequence(int index)
        {
            return sequences[index];
        }

        /// <summary>The engine keeps the file under the path it was saved to.</summary>
        public void Save(string path)
        {
            engine.Rename(this, path);
            Path = path;
        }

        public void UnloadModules()
        {
            // The stand-in loads no code modules.
        }
    }
}
