// Stand-in for the enumerations of NI TestStand's Interop.UI that the project names.
namespace NationalInstruments.TestStand.Interop.UI
{
    // The project passes the option as a number.
    public enum AutomaticallyReloadModifiedFilesOptions { }
}
