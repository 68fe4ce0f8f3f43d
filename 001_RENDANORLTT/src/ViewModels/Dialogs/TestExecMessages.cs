/*
 * Holds the messages of one test station in an ObservableRingBuffer created with capacity 100. Add
 * stores a message only while SelectedIndex is -1; any other value stops incoming messages from
 * being stored.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Services.TestExecution;


namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class TestExecMessages
    {
        private const int RING_BUFFER_SIZE = 100;

        // -1: tab data is always added
        // != -1: index is tab header index to select, data is not added
        private int selectedIndex = -1;

        public TestExecMessages(int testStation)
        {
            TestStationIndex = testStation;
            Messages = new ObservableRingBuffer<TestExecMessageData>(RING_BUFFER_SIZE);
        }

        public void Add(TestExecMessageData data)
        {
            // With SelectedIndex at its default of -1 every message is stored; any other value
            // drops it silently.
            if (SelectedIndex == -1)
            {
                Messages.Add(data);
            }
        }

        public int TestStationIndex { get; set; }

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                // Setting the same value again has no effect, and no change notification is raised
                // either way.
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                }
            }
        }

        public ObservableRingBuffer<TestExecMessageData> Messages { get; private set; }
    }
}
