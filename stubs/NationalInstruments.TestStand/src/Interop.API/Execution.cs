// Stand-in for NI TestStand's Execution (Interop.API): an execution with its threads, its run-time
// variables, its copies of the file globals and its error. An execution the engine starts runs its
// sequence on a thread of its own and ends when its last thread has ended; a host that plays the
// engine's part may create an execution that runs nothing.
using System;
using System.Collections.Generic;

namespace NationalInstruments.TestStand.Interop.API
{
    public class Execution : MarshalByRefObject
    {
        static int lastId;
        readonly List<Thread> threads = new List<Thread>();
        readonly Dictionary<SequenceFile, PropertyObject> fileGlobals = new Dictionary<SequenceFile, PropertyObject>();
        volatile ExecutionTerminationStates terminationState = ExecutionTerminationStates.ExecTermState_Normal;
        volatile ExecutionRunStates runState = ExecutionRunStates.ExecRunState_Running;

        public Execution(string displayName = "")
        {
            DisplayName = displayName;
            Id = System.Threading.Interlocked.Increment(ref lastId);
            ErrorObject.SetValBoolean("Occurred", 1, false);
            ErrorObject.SetValNumber("Code", 1, 0);
            ErrorObject.SetValString("Msg", 1, "");
        }

        public int Id { get; private set; }

        public string DisplayName { get; internal set; }

        /// <summary>Variables the execution's sequences share while it runs (Execution.RunTimeVariables).</summary>
        public PropertyObject RunTimeVariables { get; } = new PropertyObject();

        /// <summary>Occurred, Code and Msg of the error that ended the execution.</summary>
        public PropertyObject ErrorObject { get; } = new PropertyObject();

        public bool TracingDisabled { get; set; }

        public RTEOptions RTEOptionForThisExecution { get; set; }

        /// <summary>The thread the execution started with; null for an execution that runs nothing.</summary>
        public Thread ForegroundThread { get; private set; }

        /// <summary>The engine that started the execution.</summary>
        internal Engine Engine { get; set; }

        public int NumThreads
        {
            get { lock (threads) { return threads.Count; } }
        }

        /// <summary>One of the threads still running.</summary>
        public Thread GetThread(int index)
        {
            lock (threads) { return threads[index]; }
        }

        /// <summary>The execution's file globals of the file, copied from its default values on first use.</summary>
        public PropertyObject GetFileGlobals(SequenceFile sequenceFile)
        {
            lock (fileGlobals)
            {
                PropertyObject globals;
                if (!fileGlobals.TryGetValue(sequenceFile, out globals))
                {
                    fileGlobals[sequenceFile] = globals = sequenceFile.FileGlobalsDefaultValues.Clone();
                }
                return globals;
            }
        }

        /// <summary>Runs the sequence of the file on a new thread of this execution with the arguments as its parameters.</summary>
        public Thread NewThread(SequenceFile sequenceFile, string sequenceName, int threadOptions, object callerSequenceContext, PropertyObject sequenceArgs)
        {
            return Run(Engine.FindSequence(sequenceFile, sequenceName), sequenceArgs);
        }

        /// <summary>The sequences see the request through GetStates and end.</summary>
        public void Terminate()
        {
            terminationState = ExecutionTerminationStates.ExecTermState_Terminating;
        }

        public void Abort()
        {
            terminationState = ExecutionTerminationStates.ExecTermState_Aborting;
        }

        public void Resume()
        {
            if (runState == ExecutionRunStates.ExecRunState_Paused)
            {
                runState = ExecutionRunStates.ExecRunState_Running;
            }
        }

        public void GetStates(out ExecutionRunStates runStateParam, out ExecutionTerminationStates termStateParam)
        {
            runStateParam = runState;
            termStateParam = terminationState;
        }

        /// <summary>Starts the sequence on the execution's foreground thread.</summary>
        internal void Start(Sequence sequence, PropertyObject sequenceArgs)
        {
            Engine.PostUIMessage(new UIMessage { Event = UIMessageCodes.UIMsg_StartExecution, Execution = this });
            ForegroundThread = Run(sequence, sequenceArgs);
        }

        Thread Run(Sequence sequence, PropertyObject sequenceArgs)
        {
            var thread = new Thread(this, sequence, sequenceArgs);
            lock (threads) { threads.Add(thread); }
            thread.Start();
            return thread;
        }

        /// <summary>The first error of a sequence is the execution's error.</summary>
        internal void SetError(Exception ex)
        {
            if (!ErrorObject.GetValBoolean("Occurred", 0))
            {
                ErrorObject.SetValNumber("Code", 0, ex.HResult);
                ErrorObject.SetValString("Msg", 0, ex.Message);
                ErrorObject.SetValBoolean("Occurred", 0, true);
            }
        }

        /// <summary>When the last thread has ended, the execution ends.</summary>
        internal void ThreadEnded(Thread thread)
        {
            lock (threads)
            {
                threads.Remove(thread);
                if (threads.Count > 0)
                {
                    return;
                }
            }
            runState = ExecutionRunStates.ExecRunState_Stopped;
            Engine.ExecutionEnded(this);
            Engine.PostUIMessage(new UIMessage { Event = UIMessageCodes.UIMsg_EndExecution, Execution = this, Thread = thread });
        }
    }
}
