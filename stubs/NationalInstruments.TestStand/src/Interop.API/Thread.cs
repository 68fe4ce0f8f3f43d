// Stand-in for NI TestStand's Thread (Interop.API): a thread of an execution that runs a sequence
// (its code module, on a .NET thread of its own), and through which the running code posts UI
// messages to the application manager.
using System;
using System.Threading;

namespace NationalInstruments.TestStand.Interop.API
{
    public class Thread : MarshalByRefObject
    {
        readonly ManualResetEvent ended = new ManualResetEvent(false);
        readonly SequenceContext context;

        internal Thread(Execution execution)
        {
            Execution = execution;
            DisplayName = "";
        }

        internal Thread(Execution execution, Sequence sequence, PropertyObject sequenceArgs) : this(execution)
        {
            DisplayName = sequence.Name;
            context = new SequenceContext(this, sequence, sequenceArgs);
        }

        public Execution Execution { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>The context of the sequence the thread runs; the stand-in has one frame.</summary>
        public SequenceContext GetSequenceContext(int callStackIndex, out int frameId)
        {
            frameId = 0;
            return context;
        }

        /// <summary>True when the thread has ended within the time (-1 waits for ever).</summary>
        public bool WaitForEnd(int timeoutInMs, bool processWindowsMsgs, object callingSequenceContext, object reserved)
        {
            return ended.WaitOne(timeoutInMs);
        }

        internal void Start()
        {
            new System.Threading.Thread(() =>
            {
                try
                {
                    context.Sequence.CodeModule?.Invoke(context);
                }
                catch (Exception ex)
                {
                    Execution.SetError(ex);
                }
                finally
                {
                    ended.Set();
                    Execution.ThreadEnded(this);
                }
            }) { IsBackground = true, Name = DisplayName }.Start();
        }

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
