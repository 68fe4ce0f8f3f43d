/*
 * Event payload reporting whether a load or unload left a sequence loaded, and the exception
 * behind a failure.
 */
using System;

namespace RENDANOR.LTT.Services.TestExecution
{
    public class TestExecLoadEventData : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Both values stay writable after construction, so a handler can change them.
        /// </summary>
        public TestExecLoadEventData(bool isLoaded, Exception error)
        {
            IsLoaded = isLoaded;
            Error = error;
        }

        #endregion Constructors

        #region Properties

        public bool IsLoaded { get; set; }

        public Exception Error { get; set; }

        #endregion Properties
    }
}
