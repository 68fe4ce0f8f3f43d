// Stand-in for NI TestStand's SequenceFile (Interop.API): a sequence file the engine holds in
// memory, with its sequences, its file globals and its process model.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NationalInstruments.TestStand.Interop.API
{
    public class SequenceFile
    {
        readonly Engine engine;
        readonly List<Sequence> sequences = new List<Sequence>();
        readonly PropertyObjectFile propertyObjectFile = new PropertyObjectFile();

        internal SequenceFile(Engine engine, string path)
        {
            this.engine = engine;
            Path = path;
        }

        public string Path { get; private set; }
        public int NumSequences { get { return sequences.Count; } }

        /// <summary>The values the file globals start with in each execution.</summary>
        public PropertyObject FileGlobalsDefaultValues { get; } = new PropertyObject();

        /// <summary>Path of the file's process model, rooted or relative to this file's folder; empty for none.</summary>
        public string ModelPath { get; set; } = "";

        public Sequence GetSequence(int index)
        {
            return sequences[index];
        }

        public void InsertSequenceEx(int index, Sequence sequenceToInsert)
        {
            sequences.Insert(index, sequenceToInsert);
        }

        internal Sequence GetSequenceByName(string name)
        {
            return sequences.FirstOrDefault(s => s.Name == name);
        }

        /// <summary>The process model file, loaded by the engine; null when the file has none.</summary>
        public SequenceFile GetModelSequenceFile(out string modelDescription)
        {
            modelDescription = "";
            if (ModelPath.Length == 0)
            {
                return null;
            }
            string path = System.IO.Path.IsPathRooted(ModelPath) ? ModelPath : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), ModelPath);
            return engine.GetSequenceFileEx(path, 0, TypeConflictHandlerTypes.TypeConflictHandlerType_ReplaceAll);
        }

        public PropertyObjectFile AsPropertyObjectFile()
        {
            propertyObjectFile.Path = Path;
            return propertyObjectFile;
        }

        /// <summary>The stand-in saves whenever asked; it keeps no count of unsaved changes.</summary>
        public void IncChangeCount()
        {
        }

        /// <summary>
        /// The engine keeps the file under the path it was saved to, and loads it from there again;
        /// a file is created on the disk if there is none.
        /// </summary>
        public void Save(string path)
        {
            engine.Save(this, path);
            Path = path;
            using (File.Open(path, FileMode.OpenOrCreate))
            {
            }
        }

        public void UnloadModules()
        {
            // The stand-in loads no code modules.
        }
    }
}
