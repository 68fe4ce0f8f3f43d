/*
 * Builds the TDMS writing chain for one subscription: a TdmsFileWriterAdapter set up from the
 * subscription and file description, wrapped in a SlowFileIoProxy. Opening, closing and writes are
 * forwarded to that proxy. An optional converter, supplied through the second constructor,
 * transforms each message before it is written; without one, messages pass through unchanged.
 */
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class TdmsFileTypeStrategy : IFileTypeStrategy
    {
        private volatile SlowFileIoProxy tdmsFileHandler;
        private ITdmsConverter converter;

        public TdmsFileTypeStrategy(ISubscription SubscriptionDetails, TdmsFileDescription tdmsFileDescription)
        {
            CheckAndAddSubsription(SubscriptionDetails, tdmsFileDescription);
        }

        public TdmsFileTypeStrategy(ISubscription SubscriptionDetails, TdmsFileDescription tdmsFileDescription, ITdmsConverter converter)
        {
            CheckAndAddSubsription(SubscriptionDetails, tdmsFileDescription);
            this.converter = converter;
        }

        private void CheckAndAddSubsription(ISubscription SubscriptionDetails, TdmsFileDescription tdmsFileDescription)
        {
            // Called only from the constructors, so each instance keeps one proxy and one adapter
            // for its whole lifetime.
            tdmsFileHandler = new SlowFileIoProxy(new TdmsFileWriterAdapter(SubscriptionDetails, tdmsFileDescription));
        }

        public void CloseFile()
        {
            tdmsFileHandler.CloseFile();
        }

        public void NewFile()
        {
            tdmsFileHandler.NewFile();
        }

        public void WriteToFile(EventAggregatorMessage Message)
        {
            if (converter != null)
            {
                tdmsFileHandler.WriteToFile(converter.Convert(Message));
            }
            else
            {
                tdmsFileHandler.WriteToFile(Message);
            }
        }
    }
}
