// Stand-in for NI TestStand's Sequence (Interop.API): a sequence with its steps per step group.
using System;
using System.Collections.Generic;

namespace NationalInstruments.TestStand.Interop.API
{
    public class Sequence : MarshalByRefObject
    {
        readonly Dictionary<StepGroups, List<Step>> steps = new Dictionary<StepGroups, List<Step>>();

        internal Sequence()
        {
        }

        public string Name { get; set; } = "";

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
        }
    }
}
