/*
 * Collects messages from the test executive into one group per test station for display. The
 * constructor subscribes to TestExec.MessageReceived; each message goes to the group with its
 * station index, created on first use. The groups are exposed sorted by station index, and a clear
 * command empties every group's buffer but keeps the groups.
 */
using RENDANOR.LTT.Services.TestExecution;
using RENDANOR.LTT.ViewModels.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RENDANOR.LTT.Commands;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class TestExecMessageViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Unordered store of the groups; the bound property sorts on each read.
        /// </summary>
        private ObservableCollection<TestExecMessages> msgsPerExecution = new ObservableCollection<TestExecMessages>();

        public TestExecMessageViewModel()
        {
            DisplayName = Resources.Resources.TXT_TEST_EXEC_MESSAGES;
            TestExec.MessageReceived += TestExecMessageReceived;
        }

        /// <summary>
        /// A message with an empty ExecName is dropped before any group is looked up or created.
        /// </summary>
        private void TestExecMessageReceived(object sender, TestExecMessageData e)
        {
            // ignore initial message from testexec
            if (e.ExecName.Equals(""))
            {
                return;
            }
            TestExecMessages msgs = msgsPerExecution.FirstOrDefault(x => x.TestStationIndex == e.TestStationIndex);
            if (msgs == null)
            {
                msgs = new TestExecMessages(e.TestStationIndex);
                msgsPerExecution.Add(msgs);
                // MsgsPerExecution returns a fresh sorted sequence rather than the observable
                // collection, so the UI only sees a new group through this notification.
                OnPropertyChanged("MsgsPerExecution");
            }
            // Messages for an existing group go straight into its buffer without a notification
            // from this class.
            msgs.Add(e);
        }

        public IEnumerable<TestExecMessages> MsgsPerExecution
        {
            get
            {
                return msgsPerExecution.OrderBy(x => x.TestStationIndex);
            }
        }

        private UiCommand clearMessagesCommand;

        /// <summary>
        /// Command that is wired to the 'ClearMessages' button
        /// </summary>
        public UiCommand ClearMessagesCommand
        {
            get
            {
                if (clearMessagesCommand == null)
                {
                    clearMessagesCommand = new UiCommand(
                        Resources.Resources.TXT_CLEAR,
                        Resources.Resources.TXT_CLEAR,
                        new Commands.DelegateCommand(param =>
                        {
                            ClearMessages();
                        })
                        );
                }

                return clearMessagesCommand;
            }
        }

        /// <summary>
        /// Method called from ClearMessages command
        /// </summary>
        private void ClearMessages()
        {
            // Only the buffers are cleared; the groups and their order stay, so later messages
            // reuse the existing groups.
            foreach (TestExecMessages testExecMessages in msgsPerExecution)
            {
                testExecMessages.Messages.Clear();
            }
        }
    }
}
