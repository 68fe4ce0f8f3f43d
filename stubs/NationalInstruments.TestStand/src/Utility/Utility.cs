// Stand-in for NI TestStand's .NET Utility helpers (LaunchTestStandApplicationInNewDomain,
// ApplicationWrapper, TSHelper) that start a TestStand user interface.
using System;
using System.Windows.Forms;

namespace NationalInstruments.TestStand.Utility
{
    public static class LaunchTestStandApplicationInNewDomain
    {
        public delegate void MainEntryPointDelegateWithArgs(string[] args);
        public delegate void DisplayErrorMessageDelegate(string caption, string message);

        /// <summary>
        /// Runs the entry point in the current domain; an exception it throws is passed to the
        /// error display with the caption.
        /// </summary>
        public static void LaunchProtected(MainEntryPointDelegateWithArgs entryPoint, string[] args, string caption, DisplayErrorMessageDelegate displayError)
        {
            try
            {
                entryPoint(args);
            }
            catch (Exception ex)
            {
                displayError(caption, ex.Message);
            }
        }
    }

    public static class ApplicationWrapper
    {
        public static void Run(Form mainForm)
        {
            Application.Run(mainForm);
        }
    }

    public static class TSHelper
    {
        public static void DoSynchronousGCForCOMObjectDestruction()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
