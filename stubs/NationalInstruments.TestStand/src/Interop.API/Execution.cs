// Stand-in for NI TestStand's Execution (Interop.API): an execution with its run-time variables.
// The stand-in runs no sequences; a host that plays the engine's part creates the execution.
using System;

namespace NationalInstruments.TestStand.Interop.API
{
    public class Execution : MarshalByRefObject
    {
        public Execution(string displayName = "")
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; internal set; }

        /// <summary>Variables the execution's sequences share while it runs (Execution.RunTimeVariables).</summary>
        public PropertyObject RunTimeVariables { get; } = new PropertyObject();
    }
}
