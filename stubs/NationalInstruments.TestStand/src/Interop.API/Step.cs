// Stand-in for NI TestStand's Step, StepType and Module (Interop.API): a step keeps its properties
// (Result.Status, Result.Error, and whatever its type adds) in its property object.
using System;

namespace NationalInstruments.TestStand.Interop.API
{
    public class Step : MarshalByRefObject
    {
        readonly PropertyObject properties = new PropertyObject();

        /// <summary>A new step has the result properties every step has.</summary>
        internal Step(string adapterKeyName, string stepTypeName)
        {
            AdapterKeyName = adapterKeyName;
            StepType = new StepType(stepTypeName);
            UniqueStepId = "ID#:" + Guid.NewGuid().ToString("N");
            int insert = (int)PropertyOptions.PropOption_InsertIfMissing;
            properties.SetValString("Result.Status", insert, "");
            properties.SetValBoolean("Result.Error.Occurred", insert, false);
            properties.SetValNumber("Result.Error.Code", insert, 0);
            properties.SetValString("Result.Error.Msg", insert, "");
        }

        public string Name { get; set; } = "";
        public string AdapterKeyName { get; internal set; }
        public Module Module { get; } = new Module();
        public StepType StepType { get; private set; }
        public string UniqueStepId { get; private set; }

        /// <summary>The sequence the step was inserted in; null before.</summary>
        public Sequence Sequence { get; internal set; }

        internal StepGroups StepGroup { get; set; }

        /// <summary>The index of the step in its step group.</summary>
        public int StepIndex { get { return Sequence.IndexOf(this); } }

        /// <summary>"Normal", "Skip", "ForcePass" or "ForceFail".</summary>
        public string RunMode { get; set; } = "Normal";

        /// <summary>The step's Result.Status.</summary>
        public string ResultStatus
        {
            get { return properties.GetValString("Result.Status", 0); }
            set { properties.SetValString("Result.Status", 0, value); }
        }

        public PropertyObject AsPropertyObject()
        {
            return properties;
        }

        /// <summary>The run mode in effect; the stand-in has no per-execution overrides.</summary>
        public object GetRunModeEx(object execution)
        {
            return RunMode;
        }
    }

    public class StepType : MarshalByRefObject
    {
        internal StepType(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Module
    {
        public void LoadPrototype(int options)
        {
            // The stand-in has no code module prototypes to read.
        }
    }
}
