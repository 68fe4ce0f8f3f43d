/*
 * Pairs a channel group name with a channel name to address one channel of a TDMS file; both are
 * fixed at construction.
 */
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class TdmsFileDestination
    {
        public string GroupName { get; }
        public string ChannelName { get; }

        public TdmsFileDestination(string GroupName, string ChannelName)
        {
            this.GroupName = GroupName;
            this.ChannelName = ChannelName;
        }
    }
}
