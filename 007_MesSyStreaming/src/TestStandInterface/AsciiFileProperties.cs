/*
 * Holds the path, size limit and ASCII format for an output file; the int format is cast to
 * AsciiFileFormat without a check, so an undefined value is stored as it is.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    public sealed class AsciiFileProperties
    {
        internal string FilePath { get; }

        internal int MaxFileSize { get; }

        internal AsciiFileFormat FileFormat { get; }

        public AsciiFileProperties(string FilePath, int MaxFileSize, int FileFormat)
        {
            this.FilePath = FilePath;
            this.MaxFileSize = MaxFileSize;
            this.FileFormat = (AsciiFileFormat)FileFormat;
        }
    }
}
