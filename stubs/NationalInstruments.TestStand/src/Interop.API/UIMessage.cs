// Stand-in for NI TestStand's UIMessage (Interop.API) as the application manager's events carry it.
using System;

namespace NationalInstruments.TestStand.Interop.API
{
    public class UIMessage : MarshalByRefObject
    {
        public UIMessageCodes Event { get; internal set; }
        public double NumericData { get; internal set; }
        public string StringData { get; internal set; }
        public object ActiveXData { get; internal set; }
        public Execution Execution { get; internal set; }
        public Thread Thread { get; internal set; }

        /// <summary>
        /// The user interface has handled the message before PostUIMessageEx returns, so a
        /// synchronous poster waits for nothing further.
        /// </summary>
        public void Acknowledge()
        {
        }
    }
}
