// Stand-in for NI TestStand's Thread (Interop.API): a thread of an execution, through which the
// running code posts UI messages to the application manager.
using System;

namespace NationalInstruments.TestStand.Interop.API
{
    public class Thread : MarshalByRefObject
    {
        internal Thread(Execution execution)
        {
            Execution = execution;
        }

        public Execution Execution { get; private set; }

        /// <summary>
        /// Hands the message to the engine's user interface, which handles it before this returns;
        /// without a user interface it is dropped.
        /// </summary>
        public void PostUIMessageEx(UIMessageCodes eventCode, double numericDataParam, string stringDataParam, object activeXDataParam, bool synchronous)
        {
            Engine.PostUIMessage(new UIMessage
            {
                Event = eventCode,
                NumericData = numericDataParam,
                StringData = stringDataParam,
                ActiveXData = activeXDataParam,
                Execution = Execution,
                Thread = this
            });
        }
    }
}
