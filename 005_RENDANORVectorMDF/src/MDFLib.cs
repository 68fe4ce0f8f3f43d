/*
 * Wraps the Vector MDF4 library. OpenLib initialises a single VMdf4Lib instance with registration
 * strings, takes its file manager and hands that same manager to the public MdfWriter and
 * MdfReader, so OpenLib must succeed before either of them is used. SortMdf passes sorting on to
 * the manager. The static helpers turn library timestamps into DateTime values and map between
 * ChannelDataType and MdfSimpleDataType. Dispose releases the writer's file, then the manager,
 * then the library, and resets the fields so that OpenLib can run again.
 */
using System;

using Vector.Mdf4LibDotNet;

namespace RENDANOR.Vector.MDF
{
    /// <summary>
    /// Main MDF entry point
    /// </summary>
    public class MDFLib : IDisposable
    {
        public const string ERROR_FILENAME_POSTFIX = "_error";

        public const string FINISHED_FILENAME_POSTFIX = "_finished";

        public const string MERGED_FILENAME_POSTFIX = "_final";

        /// <summary>
        /// These three strings are passed, in this order, as the registration arguments of
        /// VMdf4Lib.Init in OpenLib.
        /// </summary>
        private readonly string MDF4LIB_CUSTOMER_NAME = "<MDF4LIB_CUSTOMER_NAME>";

        private readonly string MDF4LIB_SERIAL_NUMBER = "<MDF4LIB_SERIAL_NUMBER>";

        private readonly string MDF4LIB_REG_KEY = "<MDF4LIB_REG_KEY>";
        /// <summary>
        /// Created once by OpenLib and released by Dispose. fileManager is taken from this
        /// instance, and both stay null until OpenLib succeeds.
        /// </summary>
        private VMdf4Lib mdf4Lib;
        private IFileManager fileManager;

        /// <summary>
        /// Both are given the shared file manager in OpenLib. Until then the reader's FileManager
        /// is unset, and its GetFileInfo and GetChannelGroups throw InvalidOperationException.
        /// </summary>
        public MDFWriter MdfWriter = new MDFWriter();
        public MDFReader MdfReader = new MDFReader();

        /// <summary>
        /// Each step runs only while its field is still null, so repeated calls reuse the same
        /// library and manager. A logSink passed on a later call is never registered. Returns true
        /// once a file manager is available.
        /// </summary>
        public bool OpenLib(ILogSink logSink = null)
        {

            // Init Mdf4Lib
            if (this.mdf4Lib == null)
            {
                this.mdf4Lib = new VMdf4Lib();
                ErrorCode errorCode = this.mdf4Lib.Init(this.MDF4LIB_CUSTOMER_NAME, this.MDF4LIB_SERIAL_NUMBER, this.MDF4LIB_REG_KEY, null, true, true);
                // When Init fails, the half-built instance is disposed and the field is reset
                // before the throw, so a later OpenLib call starts over and does not reuse it.
                if (errorCode != ErrorCode.eOK)
                {
                    this.mdf4Lib.Dispose();
                    this.mdf4Lib = null;
                    throw new Exception(string.Format("Error initializing MDF lib: {0}", errorCode));
                }
            }
            if (this.fileManager == null && this.mdf4Lib != null)
            {
                this.fileManager = this.mdf4Lib.GetFileManager();

                if (logSink != null)
                {
                    this.fileManager.RegisterLogSink(logSink, LogSinkLevel.eInfo);
                }
            }

            if (this.fileManager != null)
            {
                this.MdfWriter.FileManager = this.fileManager;
                this.MdfReader.FileManager = this.fileManager;
            }

            return this.fileManager != null;
        }

        /// <summary>
        /// When OpenLib has not supplied a file manager, nothing is sorted and eOK is returned.
        /// Otherwise the manager's result code is passed through unchanged.
        /// </summary>
        public ErrorCode SortMdf(string filePath, string sortedFilePath)
        {
            if (this.fileManager == null)
            {
                return ErrorCode.eOK;
            }

            return this.fileManager.SortFile(filePath, sortedFilePath);
        }


        #region non-class related helpers

        /// <summary>
        /// Builds a local-time DateTime from the timestamp's local parts. Sub-millisecond precision
        /// is dropped: ns 123456789 becomes msec 123. A year, month or day of zero makes the
        /// DateTime constructor throw.
        /// </summary>
        public static DateTime ToDateTime(ITimeStamp timeStamp)
        {
                //Get Time Zone Offsets
                int dstOffset = timeStamp.GetDaylightSavingTimeOffset();
                int tzOffset = timeStamp.GetTimeZoneOffset();

                uint year = 0;
                uint month = 0;
                uint day = 0;
                uint hour = 0;

                uint minute = 0;
                uint second = 0;
                uint ns = 0; //ns 0..999999999
                int msec = 0;

                bool getLocal = true;

                timeStamp.GetTimeParts(getLocal, ref year, ref month, ref day, ref hour, ref minute, ref second, ref ns);

                //msec ranges from 0-999
                msec = (int)(ns / 1000000.0);

                var kind = DateTimeKind.Local;
                // The int cast truncates, so 999999999 ns gives 999.999999 and then 999 ms, which
                // keeps msec inside the 0..999 range that the constructor accepts.
                return new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, (int)second, (int)msec, kind);
        }

        /// <summary>
        /// Only the four little-endian types listed are recognised. Every other ChannelDataType
        /// becomes UNKOWN.
        /// </summary>
        public static MdfSimpleDataType ToMdfSimpleDataType(ChannelDataType dataType)
        {
            MdfSimpleDataType result;
            switch (dataType)
            {
                case ChannelDataType.eReal_LE:
                    result = MdfSimpleDataType.DOUBLE;
                    break;
                case ChannelDataType.eInteger_Unsigned_LE:
                    result = MdfSimpleDataType.UINT;
                    break;
                case ChannelDataType.eInteger_Signed_LE:
                    result = MdfSimpleDataType.INT;
                    break;
                case ChannelDataType.eString_UTF8:
                    result = MdfSimpleDataType.STRING;
                    break;
                default:
                    result = MdfSimpleDataType.UNKOWN;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Inverse of ToMdfSimpleDataType for the four recognised types. UNKOWN, MIXED and any
        /// other value map to eChannelDataTypeUnspec.
        /// </summary>
        public static ChannelDataType ToMdfChannelDataType(MdfSimpleDataType dataType)
        {
            ChannelDataType result;
            switch (dataType)
            {
                case MdfSimpleDataType.DOUBLE:
                    result = ChannelDataType.eReal_LE;
                    break;
                case MdfSimpleDataType.UINT:
                    result = ChannelDataType.eInteger_Unsigned_LE;
                    break;
                case MdfSimpleDataType.INT:
                    result = ChannelDataType.eInteger_Signed_LE;
                    break;
                case MdfSimpleDataType.STRING:
                    result = ChannelDataType.eString_UTF8;
                    break;
                default:
                    result = ChannelDataType.eChannelDataTypeUnspec;
                    break;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Releases in reverse order of creation: the writer's CloseFile first, then the file
        /// manager, then the library. Nulling the fields lets a later OpenLib build new instances,
        /// and a second Dispose only repeats CloseFile.
        /// </summary>
        public void Dispose()
        {
            this.MdfWriter.CloseFile();
            if (this.fileManager != null)
            {
                this.fileManager.Dispose();
                this.fileManager = null;
            }
            if (this.mdf4Lib != null)
            {
                this.mdf4Lib.Dispose();
                this.mdf4Lib = null;
            }
        }       
    }
}
