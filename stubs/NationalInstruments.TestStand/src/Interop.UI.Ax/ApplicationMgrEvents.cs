// Stand-in for the event arguments and handlers of NI TestStand's ApplicationMgr ActiveX control
// (Interop.UI.Ax).
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.TestStand.Interop.UI.Ax
{
    public delegate void _ApplicationMgrEvents_SequenceFileOpenedEventHandler(object sender, _ApplicationMgrEvents_SequenceFileOpenedEvent e);
    public delegate void _ApplicationMgrEvents_SequenceFileClosedEventHandler(object sender, _ApplicationMgrEvents_SequenceFileClosedEvent e);
    public delegate void _ApplicationMgrEvents_UIMessageEventEventHandler(object sender, _ApplicationMgrEvents_UIMessageEventEvent e);
    public delegate void _ApplicationMgrEvents_StartExecutionEventHandler(object sender, _ApplicationMgrEvents_StartExecutionEvent e);
    public delegate void _ApplicationMgrEvents_EndExecutionEventHandler(object sender, _ApplicationMgrEvents_EndExecutionEvent e);

    public class _ApplicationMgrEvents_SequenceFileOpenedEvent
    {
        public SequenceFile file;
        public _ApplicationMgrEvents_SequenceFileOpenedEvent(SequenceFile file) { this.file = file; }
    }

    public class _ApplicationMgrEvents_SequenceFileClosedEvent
    {
        public string pathName;
        public _ApplicationMgrEvents_SequenceFileClosedEvent(string pathName) { this.pathName = pathName; }
    }

    public class _ApplicationMgrEvents_UIMessageEventEvent
    {
        public UIMessage uiMsg;
        public _ApplicationMgrEvents_UIMessageEventEvent(UIMessage uiMsg) { this.uiMsg = uiMsg; }
    }

    public class _ApplicationMgrEvents_StartExecutionEvent
    {
        public Execution exec;
        public _ApplicationMgrEvents_StartExecutionEvent(Execution exec) { this.exec = exec; }
    }

    public class _ApplicationMgrEvents_EndExecutionEvent
    {
        public Execution exec;
        public _ApplicationMgrEvents_EndExecutionEvent(Execution exec) { this.exec = exec; }
    }
}
