/*
 * Builds file-type strategies for outside callers and returns them inside FileType. Its value and
 * constructor are internal, so code outside this assembly can hold and pass back a FileType but
 * can neither create one nor read its strategy.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;

namespace MesSyStreaming.TestStandInterface
{
    public static class LvFileTypeHelper
    {
        public class FileType { internal readonly IFileTypeStrategy value; internal FileType(IFileTypeStrategy fileType) { value = fileType; } }

        public static FileType GetTdmsFileTypeStrategy(AnalogSubscriptionList subscription, TdmsFileDefinitionWrapper tdmsFileDescription)
        {
            return new FileType(new TdmsFileTypeStrategy(new AnalogChannelSubscription(subscription.subscribedSources), tdmsFileDescription.fileDescription));
        }

        /// <summary>
        /// The CAN converter wraps the plain analog TDMS strategy directly, with no downsampling
        /// stage, unlike the chain built by AnalogStreamApiCore.StartMixedStream.
        /// </summary>
        public static FileType GetTdmsFileTypeStrategy(AnalogSubscriptionList analogSubscription, MesSyCanLinSubscriptionDetails canSubscription, TdmsFileDefinitionWrapper tdmsFileDescription, TdmsMapping mapping, XnetFileWrapper xnetFile)
        {
            var basicTdmsTypeStrategy = new TdmsFileTypeStrategy(new AnalogChannelSubscription(analogSubscription.subscribedSources), tdmsFileDescription.fileDescription);
            return new FileType(new CanTdmsConverterProxy(xnetFile, mapping, canSubscription, basicTdmsTypeStrategy));
        }

        /// <summary>
        /// The file path and maximum file size come from the ASCII file properties, and the Xnet
        /// file is handed to the converter.
        /// </summary>
        public static FileType GetAsciiFileTypeStrategy(XnetFileWrapper xnetFile, MesSyCanLinSubscriptionDetails subscriptionDetails, AsciiFileProperties fileProperties)
        {
            return new FileType(new AsciiFileTypeStrategy(new AsciiConverter(fileProperties.FileFormat, xnetFile), subscriptionDetails, fileProperties.FilePath, fileProperties.MaxFileSize));
        }
    }
}
