// Stand-in for NI TestStand's SequenceFile, Sequence, Step and Module (Interop.API): a sequence
// file the engine holds in memory, with its sequences and their steps per step group.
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

    public class Sequence
    {
        readonly Dictionary<StepGroups, List<Step>> steps = new Dictionary<StepGroups, List<Step>>();

        List<Step> Group(StepGroups group)
        {
            List<Step> list;
            if (!steps.TryGetValue(group, out list))
            {
                steps[group] = list = new List<Step>();
            }
            return list;
        }

        public int GetNumSteps(StepGroups group)
        {
            return Group(group).Count;
        }

        public Step GetStep(int index, StepGroups group)
        {
            return Group(group)[index];
        }
    }

    public class Step
    {
        readonly PropertyObject properties = new PropertyObject();

        public string Name { get; internal set; }
        public string AdapterKeyName { get; internal set; }
        public Module Module { get; } = new Module();

        public PropertyObject AsPropertyObject()
        {
            return properties;
        }
    }

    public class Module
    {
        public void LoadPrototype(int options)
        {
            // The stand-in has no code module prototypes to read.
        }
    }
}
