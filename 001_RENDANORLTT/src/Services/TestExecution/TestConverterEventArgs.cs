/*
 * Event payload holding progress bar text shown during sequence file conversion.
 */
using System;

namespace RENDANOR.LTT.Services.TestExecution
{
    public class TestConverterEventArgs : EventArgs
    {
        public string ProgressBarText { get; set; }
    }
}
