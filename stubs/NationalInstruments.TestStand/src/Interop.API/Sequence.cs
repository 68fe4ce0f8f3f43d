// Stand-in for NI TestStand's Sequence (Interop.API): a sequence with its steps per step group.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.TestStand.Interop.API
{
    public class Sequence : MarshalByRefObject
    {
        readonly Dictionary<StepGroups, List<Step>> steps = new Dictionary<StepGroups, List<Step>>();

        internal Sequence()
        {
        }

        public string Name { get; set; } = "";

        /// <summary>
        /// What the sequence's steps do, as one .NET method: the engine runs it on the thread that
        /// runs the sequence; none does nothing. The stand-in loads no code modules of its own.
        /// </summary>
        public Action<SequenceContext> CodeModule { get; set; }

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

        /// <summary>The step becomes part of this sequence at the index of the group.</summary>
        public void InsertStep(Step stepToInsert, int index, StepGroups stepGroupParam)
        {
            Group(stepGroupParam).Insert(index, stepToInsert);
            stepToInsert.Sequence = this;
            stepToInsert.StepGroup = stepGroupParam;
        }

        public void RemoveStep(int index, StepGroups stepGroupParam)
        {
            Group(stepGroupParam)[index].Sequence = null;
            Group(stepGroupParam).RemoveAt(index);
        }

        /// <summary>The step with the id in any step group; null if there is none.</summary>
        public Step GetStepByUniqueId(string uniqueStepId)
        {
            return steps.Values.SelectMany(g => g).FirstOrDefault(s => s.UniqueStepId == uniqueStepId);
        }

        internal int IndexOf(Step step)
        {
            return Group(step.StepGroup).IndexOf(step);
        }
    }
}
