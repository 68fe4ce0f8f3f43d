// Stand-in for NI TestStand's ApplicationMgr (Interop.UI): the application manager's interface,
// implemented by the AxApplicationMgr control.
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.TestStand.Interop.UI
{
    public interface ApplicationMgr
    {
        bool LoginOnStart { get; set; }
        void Start();
        Engine GetEngine();
        SequenceFile OpenSequenceFile(string path);
        bool CloseSequenceFile(SequenceFile file);
        bool Shutdown();
    }
}
