// Stand-in for NI TestStand's UIMessage and Execution (Interop.API) as the application manager's
// events carry them.
namespace NationalInstruments.TestStand.Interop.API
{
    public class UIMessage
    {
        public UIMessageCodes Event { get; internal set; }
        public double NumericData { get; internal set; }
        public string StringData { get; internal set; }
    }

    public class Execution
    {
        public string DisplayName { get; internal set; }
    }
}
