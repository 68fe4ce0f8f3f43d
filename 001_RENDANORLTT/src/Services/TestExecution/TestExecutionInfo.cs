/*
 * Pairs an execution object with the socket index and execution id it was created with, and
 * carries flags for termination and restart.
 */
using System;

namespace RENDANOR.LTT.Services.TestExecution
{
    public class TestExecutionInfo
    {        

        public TestExecutionInfo(object exec,int socketIndex,int execID)
        {
            ExecutionID = execID;
            SocketIndex = socketIndex;
            Execution = exec;
        }
        /// <summary>
        /// Id and socket index can only be set in the constructor.
        /// </summary>
        public int ExecutionID { get; private set; }
        public int SocketIndex { get; private set; }

        /// <summary>
        /// Typed as object, so consumers must cast it to the concrete execution type.
        /// </summary>
        public Object Execution { get; set; }

        public bool IsTerminating { get; set; }

        public bool RestartRequested { get; set; }
    }

}
