using RENDANOR.EventMessaging.GenericSubscriber;

namespace MesSyStreaming.TestStandInterface
{
    /// <summary>
    /// Defines properties as the filepath and the fileformat of an ascii file.
    /// </summary>
    public sealed class AsciiFileProperties
    {
        internal string FilePath { get; }

        /// <summary>
        /// Megabytes, per the constructor documentation.
        /// </summary>
        internal int MaxFileSize { get; }

        internal AsciiFileFormat FileFormat { get; }

        /// <summary>
        /// Inititalizes the fileConfiguration.
        /// </summary>
        /// <param name="FilePath">Filepath of the file.</param>
        /// <param name="MaxFileSize">The maxmium filesize in mb. The filen will be splitted, if this size is exceed.</param>
        /// <param name="FileFormat">Format of the file.</param>
        public AsciiFileProperties(string FilePath, int MaxFileSize, int FileFormat)
        {
            this.FilePath = FilePath;
            this.MaxFileSize = MaxFileSize;
            // The int is cast to AsciiFileFormat without a range check, so any number is accepted,
            // including one that matches no named member.
            this.FileFormat = (AsciiFileFormat)FileFormat;
        }
    }
}
