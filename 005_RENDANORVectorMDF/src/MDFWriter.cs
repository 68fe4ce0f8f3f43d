using System;
using System.Collections.Generic;
using System.Linq;
using Vector.Mdf4LibDotNet;

namespace RENDANOR.Vector.MDF
{
    /// <summary>
    /// write data to MDF files
    /// </summary>
    /// <remarks>
    /// Writing one or more files is recommended:
    ///     Call CreateFile(), then WriteData(), and finally CloseFile()
    /// </remarks>
    public class MDFWriter
    {
        /// <summary>
        /// Per channel group name, the library objects needed to write and later release that
        /// group. Group names act as keys, so duplicate names make Add throw.
        /// </summary>
        Dictionary<string, MdfWriteReferences> _objectRefs = new Dictionary<string, MdfWriteReferences>();

        /// <summary>
        /// the MDF file object
        /// </summary>
        IFile _file;

        /// <summary>
        /// time of file creation
        /// </summary>
        DateTime _startTime;

        /// <summary>
        /// the FileManager interface used to create files
        /// </summary>
        public IFileManager FileManager { get; set; }

        /// <summary>
        /// creates a file depending on the provided license
        /// </summary>
        /// <param name="filePath">file path of new file</param>
        /// <param name="header">description of the MDF file</param>
        /// <param name="channelGroups">describes all channel groups (i.e data to be stored) of the new file</param>
        /// <param name="startTime">recording start time of this file</param>
        /// <param name="logSink">a log sink used for logging (optional)</param>
        /// <exception cref="InvalidOperationException">thrown if creating a file failed</exception>
        ///
        /// <remarks>
        /// have a look at the ctors of MdfHeaderData and MdfChannelGrpDefinition for description of details about the MDF file to be
        /// written
        /// </remarks>
        public DateTime CreateFile(string filePath, MdfHeaderData header, IList<MdfChannelGrpDefinition> channelGroups, DateTime startTime, ILogSink logSink = null)
        {
            // Stored before validation so CreateFileInternal can return it as the effective start
            // time.
            _startTime = startTime;

            if (FileManager == null)
            {
                throw new InvalidOperationException("no FileManager set");
            }

            // Only one file per writer is supported; CloseFile must clear _file before another
            // file can be created.
            if (_file != null)
            {
                throw new InvalidOperationException("Multiple open files are currently not supported. Close the previously opened file first.");
            }

            // License levels below 4 are rejected before any file is touched.
            if (FileManager.GetLicenseLevel() < LicenseLevel.eWriteLicense)
            {
                throw new InvalidOperationException("no valid license for writing");
            }

            var errorCode = ErrorCode.eOK;

            _file = FileManager.CreateFile(filePath, 420 /* MDF 4.20 */,
                ref errorCode, CreateFileOptionFlags.eCreateFileOptionUnspecified, false);
            if (_file == null)
            {
                throw new InvalidOperationException($"Could not create MDF file {filePath}, error code: {errorCode}");
            }

            // Offset of the local zone at the start instant, so a DST date gets its own offset.
            // E.g. UTC+2 is passed as 120 minutes.
            TimeSpan utcOffset = TimeZoneInfo.Local.GetUtcOffset(startTime);
            // Sub-millisecond precision is dropped; milliseconds are scaled to nanoseconds, e.g.
            // 250 ms becomes 250000000. The returned error code is not checked.
            errorCode = _file.SetStartTime((uint)startTime.Year, (uint)startTime.Month, 
                (uint)startTime.Day, (uint)startTime.Hour, (uint)startTime.Minute, (uint)startTime.Second, (uint)(startTime.Millisecond * 1000000), 
                TimeStampType.eLocalTimeWithOffsets, (int)utcOffset.TotalMinutes, 0);

            if (logSink != null)
            {
                _file.RegisterLogSink(logSink, LogSinkLevel.eInfo);
            }
            // On failure part way through, _file remains set and the groups created so far stay
            // registered; CloseFile releases them.
            return CreateFileInternal(_file, header, channelGroups);
        }

        /// <summary>
        /// creates a file 
        /// </summary>
        /// <param name="filePath">file path of new file</param>
        /// <param name="header">description of the MDF file</param>
        /// <param name="channelGroups">describes all channel groups (i.e data to be stored) of the new file</param>
        /// <param name="logSink">a log sink used for logging (optional)</param>
        /// <exception cref="InvalidOperationException">thrown if creating a file failed</exception>
        ///
        /// <remarks>
        /// have a look at the ctors of MdfHeaderData and MdfChannelGrpDefinition for description of details about the MDF file to be
        /// written
        /// </remarks>
        public DateTime CreateFile(string filePath, MdfHeaderData header, IList<MdfChannelGrpDefinition> channelGroups, ILogSink logSink = null)
        {
            // Uses local wall-clock time as the recording start.
            return CreateFile(filePath, header, channelGroups, DateTime.Now, logSink);
        }

        /// <summary>
        /// closes a file opened for reading or writing
        /// </summary>
        public void CloseFile()
        {
            // Every group's pending record is flushed before its writer and channels are released,
            // and the groups are released before the file.
            if (_file != null)
            {
                foreach (var objref in _objectRefs)
                {
                    objref.Value.DataWriter.FlushRecord();
                    objref.Value.DataWriter.Dispose();
                    objref.Value.TimeChannel.Dispose();
                    foreach (var valueChannel in objref.Value.ValueChannels)
                    {
                        valueChannel.Dispose();
                    }
                    objref.Value.ChannelGroup.Dispose();
                }
                _objectRefs.Clear();

                _file.Dispose();
                // Cleared so CreateFile can open a new file and repeated CloseFile calls do
                // nothing.
                _file = null;
            }
        }

        /// <summary>
        /// write measurement data to a file (call CreateFile() first)
        /// </summary>
        /// <param name="channelGroupName">name of the channel group to write data to</param>
        /// <param name="data">data records to be written</param>
        /// <exception cref="System.Exception">thrown if writing failed</exception>
        public void WriteData(string channelGroupName, IList<MdfDataRecord> data)
        {
            MdfWriteReferences objectRefs;
            ErrorCode res = ErrorCode.eErrorCodeUnspec;
            // Names are looked up exactly as given to the group definitions; an unknown name fails
            // before anything is written.
            if (!_objectRefs.TryGetValue(channelGroupName, out objectRefs))
                throw new Exception("unknown channel group name '" + channelGroupName + "'");

            MdfSimpleDataType groupDataType = objectRefs.GroupDefinition.GroupDataType;

            foreach (var record in data)
            {
                // The time is set first so the values written next belong to this record.
                res = objectRefs.DataWriter.SetTimeSec(record.Timestamp);
                if (res != ErrorCode.eOK) throw new Exception($"error calling SetTimeSec: {res}");

                int i = 0;
                // Values map to value channels by position; more values than channels throws
                // ArgumentOutOfRangeException.
                foreach (var value in record.Values)
                {
                    IChannel channel = objectRefs.ValueChannels[i++];

                    var datatype = groupDataType;
                    //special type handling
                    if (groupDataType == MdfSimpleDataType.MIXED)
                    {
                        // i was already incremented when the channel was taken, so i - 1 is this
                        // value's index.
                        datatype = objectRefs.GroupDefinition.ChannelTypes[i - 1];
                    }

                    switch (datatype)
                    {
                        case MdfSimpleDataType.DOUBLE:
                            // Unboxing cast: the value must be a boxed double. An int or a float
                            // throws InvalidCastException.
                            res = objectRefs.DataWriter.WriteRawValue(channel, (double)value, true);
                            break;
                        case MdfSimpleDataType.STRING:
                            // Null is written as an empty string; any other object is written
                            // through its ToString().
                            res = objectRefs.DataWriter.WriteRawValue(channel, value != null ? value.ToString() : "", true);
                            break;
                        // UINT and INT groups can be created but cannot be written.
                        default:
                            throw new NotImplementedException("not supported data type");
                        
                    }

                    if (res != ErrorCode.eOK)
                        throw new Exception($"error calling WriteRawValue: {res}");
                }

                // Each record is flushed on its own, so every input record becomes exactly one
                // row.
                res = objectRefs.DataWriter.FlushRecord();
                if (res != ErrorCode.eOK) throw new Exception($"error calling FlushRecord: {res}");
            }
        }

        /// <summary>
        /// internal version of CreateFile
        /// </summary>
        /// <param name="file"></param>
        /// <param name="header"></param>
        /// <param name="grpDefinitions"> </param>
        DateTime CreateFileInternal(IFile file, MdfHeaderData header, IList<MdfChannelGrpDefinition> grpDefinitions)
        {
            // Sentinel value until the first library call sets a real result.
            var res = ErrorCode.eErrorCodeUnspec;

            // header:

            // comment must be set before adding measurements
            res = file.SetCommentTextAndFields(header.Comment, header.Author, header.Department, header.Project, header.Subject, null);
            if (res != ErrorCode.eOK)
                throw new Exception($"Could not set file comment. error code: {res}");

            // groups:

            if (grpDefinitions.Distinct().Count() < grpDefinitions.Count)
            {
                throw new Exception("Measurement definitions must be unique!");
            }

            for (int i = 0; i < grpDefinitions.Count; i++)
            {

                MdfWriteReferences objectRefs = new MdfWriteReferences();

                objectRefs.GroupDefinition = grpDefinitions[i];
                var g = file.CreateChannelGroup(grpDefinitions[i].Name, null, null, ref res);
                if (g == null)
                    throw new Exception($"Failed to create channel group '{grpDefinitions[i].Name}'. error code: {res}");

                // The master channel is created before the value channels, so it is placed first
                // in the record.
                var timeChannel = g.CreateMasterChannel(grpDefinitions[i].MasterChannelName);

                objectRefs.ChannelGroup = g;
                objectRefs.TimeChannel = timeChannel;

                ChannelDataType dataType = ChannelDataType.eChannelDataTypeUnspec;

                // For MIXED this value is replaced per channel inside the loop below.
                dataType = MDFLib.ToMdfChannelDataType(grpDefinitions[i].GroupDataType);

                // For MIXED, ChannelNames and ChannelTypes must have the same length.
                if (grpDefinitions[i].GroupDataType == MdfSimpleDataType.MIXED && grpDefinitions[i].ChannelNames.Length != grpDefinitions[i].ChannelTypes.Length)
                {
                    throw new System.InvalidOperationException("data group '" + grpDefinitions[i].Name + "' has 'MIXED' data type the number of channels do not match the number of provided data types.");
                }

                int k = 0;
                foreach (var channelName in grpDefinitions[i].ChannelNames)
                {
                    if (grpDefinitions[i].GroupDataType == MdfSimpleDataType.MIXED)
                    {
                        dataType = MDFLib.ToMdfChannelDataType(grpDefinitions[i].ChannelTypes[k++]);
                    }

                    IChannel valueChannel;
                    // Variable-length types such as strings get a VLSD channel; everything else
                    // gets a fixed 64-bit channel.
                    if (dataType == ChannelDataType.eString_UTF8) 
                    {
                        // GetDataByteCount gives the current record size, which is used as this
                        // channel's byte offset, so channels are placed one after another in
                        // creation order.
                        valueChannel = g.CreateVLSDChannel(channelName, g.GetDataByteCount(), dataType);
                    }
                    else
                    {
                        valueChannel = g.CreateDataChannel(channelName, g.GetDataByteCount(), 64, dataType);
                    }
              
                    objectRefs.ValueChannels.Add(valueChannel);
                }

                // Its result code is not checked, unlike the other calls here.
                var dataWriter = g.CreateDataWriter(ref res, 0, ZipTypeAndLevel.eNoCompression
                    );
                objectRefs.DataWriter = dataWriter;

                _objectRefs.Add(grpDefinitions[i].Name, objectRefs);
            }

            return _startTime;

        }
    }

}
