// Stand-in for NI TestStand's SequenceContext (Interop.API): the context of a running sequence or
// step. Its property object holds "Step" (the step's own properties), "Parameters", "Locals" and
// "Runstate". The engine creates the context of each sequence it runs; a host that plays the
// engine's part creates the context of a step.
using System;

namespace NationalInstruments.TestStand.Interop.API
{
    public class SequenceContext : MarshalByRefObject
    {
        readonly PropertyObject properties = new PropertyObject();

        public SequenceContext(Execution execution, Step step)
        {
            Execution = execution;
            Thread = new Thread(execution);
            Step = step;
            Sequence = step.Sequence;
            properties.SetPropertyObject("Step", 0, step.AsPropertyObject());
            properties.GetPropertyObject("Locals", (int)PropertyOptions.PropOption_InsertIfMissing);
            properties.GetPropertyObject("Runstate", (int)PropertyOptions.PropOption_InsertIfMissing);
        }

        /// <summary>The context of a sequence a thread runs, with the arguments as its parameters.</summary>
        internal SequenceContext(Thread thread, Sequence sequence, PropertyObject sequenceArgs)
        {
            Execution = thread.Execution;
            Thread = thread;
            Sequence = sequence;
            properties.SetPropertyObject("Parameters", 0, sequenceArgs ?? new PropertyObject());
            properties.GetPropertyObject("Locals", (int)PropertyOptions.PropOption_InsertIfMissing);
            properties.GetPropertyObject("Runstate", (int)PropertyOptions.PropOption_InsertIfMissing);
        }

        public Execution Execution { get; private set; }
        public Thread Thread { get; private set; }
        public Step Step { get; private set; }
        public Sequence Sequence { get; private set; }

        /// <summary>The engine that runs the sequence; null for a context a host created.</summary>
        public Engine Engine { get { return Execution.Engine; } }

        public PropertyObject AsPropertyObject()
        {
            return properties;
        }
    }
}
