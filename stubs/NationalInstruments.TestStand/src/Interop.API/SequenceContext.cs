// Stand-in for NI TestStand's SequenceContext (Interop.API): the context of a running step. Its
// property object holds "Step" (the step's own properties), "Locals" and "Runstate". The stand-in
// runs no sequences; a host that plays the engine's part creates the context for a step.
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
            properties.SetPropertyObject("Step", 0, step.AsPropertyObject());
            properties.GetPropertyObject("Locals", (int)PropertyOptions.PropOption_InsertIfMissing);
            properties.GetPropertyObject("Runstate", (int)PropertyOptions.PropOption_InsertIfMissing);
        }

        public Execution Execution { get; private set; }
        public Thread Thread { get; private set; }
        public Step Step { get; private set; }

        public PropertyObject AsPropertyObject()
        {
            return properties;
        }
    }
}
