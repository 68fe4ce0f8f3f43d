// Stand-in for NI TestStand's ApplicationMgr ActiveX control (Interop.UI.Ax AxApplicationMgr): a
// plain control that starts an engine, opens and closes sequence files, raises the UI messages
// posted to the engine and shuts down.
using System;
using System.Windows.Forms;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.TestStand.Interop.UI.Ax
{
    public class AxApplicationMgr : Control, ApplicationMgr
    {
        Engine engine;

        public event _ApplicationMgrEvents_SequenceFileOpenedEventHandler SequenceFileOpened;
        public event _ApplicationMgrEvents_SequenceFileClosedEventHandler SequenceFileClosed;
        public event _ApplicationMgrEvents_UIMessageEventEventHandler UIMessageEvent;
        public event _ApplicationMgrEvents_StartExecutionEventHandler StartExecution;
        public event _ApplicationMgrEvents_EndExecutionEventHandler EndExecution;
        /// <summary>Raised once a shutdown has finished.</summary>
        public event EventHandler ExitApplication;

        public bool LoginOnStart { get; set; }
        public bool BreakOnFirstStep { get; set; }
        /// <summary>The stand-in's files change only through the engine, so there is nothing to reload.</summary>
        public AutomaticallyReloadModifiedFilesOptions AutomaticallyReloadModifiedFiles { get; set; }

        public void Start()
        {
            engine = new Engine();
            Engine.UIMessagePosted += OnUIMessagePosted;
        }

        void OnUIMessagePosted(UIMessage uiMsg)
        {
            UIMessageEvent?.Invoke(this, new _ApplicationMgrEvents_UIMessageEventEvent(uiMsg));
        }

        public Engine GetEngine()
        {
            return engine;
        }

        public SequenceFile OpenSequenceFile(string path)
        {
            var file = engine.GetSequenceFileEx(path, 0, TypeConflictHandlerTypes.TypeConflictHandlerType_ReplaceAll);
            SequenceFileOpened?.Invoke(this, new _ApplicationMgrEvents_SequenceFileOpenedEvent(file));
            return file;
        }

        public bool CloseSequenceFile(SequenceFile file)
        {
            bool closed = engine.ReleaseSequenceFileEx(file, (int)ReleaseSeqFileOptions.ReleaseSeqFileOption_Default);
            if (closed)
            {
                SequenceFileClosed?.Invoke(this, new _ApplicationMgrEvents_SequenceFileClosedEvent(file.Path));
            }
            return closed;
        }

        /// <summary>
        /// Returns true: the shutdown goes on through the control's message queue and ends with
        /// ExitApplication.
        /// </summary>
        public bool Shutdown()
        {
            BeginInvoke(new Action(() =>
            {
                Engine.UIMessagePosted -= OnUIMessagePosted;
                engine = null;
                ExitApplication?.Invoke(this, EventArgs.Empty);
            }));
            return true;
        }
    }
}
