/*
 * Reads MDF4 files through the file manager that MDFLib.OpenLib assigns. GetFileInfo and
 * GetChannelGroups open a file, read its header or build one definition per channel group, and
 * close it again. ReadData opens the file for each call, finds the group named by a definition,
 * and reads the time master channel and each data channel in chunks. It then joins these into
 * MdfDataRecord rows, optionally shifted to a reference time. PrepareForReading, ReadDataPrepared
 * and DisposeReadReferences split that work so that one open file and its groups serve many reads
 * and are released together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Vector.Mdf4LibDotNet;

namespace RENDANOR.Vector.MDF
{
    /// <summary>
    /// A log sink that discards each entry it receives and holds nothing to release on Dispose.
    /// </summary>
    public class DefaultLogSink : ILogSink
    {
        public string GetIdentifier()
        {
            return "DefaultLogSink";
        }

        public void OnLogEntry(LogSinkLevel level, string msg)
        {
            
        }

        public void Dispose()
        {
           
        }
    }


    public class MDFReader
    {
        /// <summary>
        /// Must be set, normally by MDFLib.OpenLib, before any read method is called; the methods
        /// below use it to open every file.
        /// </summary>
        public IFileManager FileManager { get; set; }

        /// <summary>
        /// Opens the file with shared read access only for this call. header receives department,
        /// author, project, subject and plain comment text. Throws when the file can't be opened.
        /// </summary>
        public void GetFileInfo(string filePath, out ITimeStamp startTime, out MdfHeaderData header)
        {
            var error = ErrorCode.eErrorCodeUnspec;
            
            if (this.FileManager == null)
            {
                throw new InvalidOperationException("no FileManager set");
            }

            header = new MdfHeaderData();
            // The using block closes the file both on a normal return and when the check below
            // throws.
            using (var file = this.FileManager.OpenFile(filePath, ref error, OpenFileMode.eReadShare, true))
            {
                if (file == null || error != ErrorCode.eOK)
                {
                    throw new Exception(string.Format("Could not read MDF file {0}, error code: {1}", filePath, error));
                }



                startTime = file.GetStartTime();

                header.Department = file.GetDepartment();
                header.Author = file.GetAuthor();
                header.Project = file.GetProject();
                header.Subject = file.GetSubject();
                header.Comment = file.GetPlainCommentText();

                
            }
        }


        /// <summary>
        /// Builds one definition per channel group, in file order. Returns an empty list for a file
        /// without groups. Throws if any group can't be retrieved, so a partial list is never
        /// returned.
        /// </summary>
        public IList<MdfChannelGrpDefinition> GetChannelGroups(string filePath)
        {
            var error = ErrorCode.eErrorCodeUnspec;

            if (this.FileManager == null)
            {
                throw new InvalidOperationException("no FileManager set");
            }

            IList<MdfChannelGrpDefinition> grps = new List<MdfChannelGrpDefinition>();
            using (var file = this.FileManager.OpenFile(filePath, ref error, OpenFileMode.eReadShare, true))
            {
                if (file == null || error != ErrorCode.eOK)
                {
                    throw new Exception(string.Format("Could not read MDF file '{0}': {1}", filePath, error));
                }

                ulong numGrps = file.GetChannelGroupCount();
                if (numGrps < 1)
                {
                    return grps;
                }

                for (ulong iGrp = 0; iGrp < numGrps; iGrp++)
                {
                    IChannelGroup channelGroup = file.GetChannelGroup(iGrp, ref error);
                    if (channelGroup == null || error != ErrorCode.eOK)
                    {
                        throw new Exception(string.Format("Could not get channel group object {0} from MDF file '{1}': {2}", iGrp, filePath, error));
                    }

                    MdfChannelGrpDefinition grpDefinition = this.GetChannelGroupDefinition(channelGroup);
                    grps.Add(grpDefinition);
                    // The group is disposed as soon as its definition is built; the definition
                    // keeps only names and types.
                    channelGroup.Dispose();
                }

                
            }

            return grps;
        }


        /// <summary>
        /// Reads the first group whose acquisition name equals grpDefinition.Name. Returns an empty
        /// list when there is no such group, when it has no data channels, or when it holds no
        /// records. Throws when the group has no time master channel, when the data pointer can't
        /// be created, or when a channel yields a different number of values than the master. It
        /// also throws when a channel is neither DOUBLE nor STRING, so UINT and INT channels are
        /// rejected.
        /// </summary>
        public IList<MdfDataRecord> ReadData(string filePath, MdfChannelGrpDefinition grpDefinition, DateTime? startTimeCorrection = null)
        {
            var rList = new List<MdfDataRecord>();

            var error = ErrorCode.eErrorCodeUnspec;
            using (var file = this.FileManager.OpenFile(filePath, ref error, OpenFileMode.eReadShare, false))
            {
                if (file == null || error != ErrorCode.eOK)
                {
                    throw new Exception(string.Format("Could not read MDF file '{0}': {1}", filePath, error));
                }

                IList<IChannel> channels = null;
                IChannel masterChannel = null;
                IDataPointer dpr = null;

                // find channel group
                IChannelGroup group = this.FindChannelGroup(file, grpDefinition);
                if (group == null)
                {
                    Cleanup(group, channels, masterChannel, dpr);
                    return rList;
                }

                // retrieve channels
                IList<string> chNames;
                // channels and chNames share one order, and that order fixes the column order of
                // every record's Values.
                channels = this.GetChannels(group, ChannelFilterFlags.eAllDataChannels, out chNames);
                
                // master channel
                masterChannel = group.GetMasterChannel(SyncType.eTimeSync, ref error);
                // Record timestamps come from the time-sync master channel, so a group without one
                // can't be turned into records.
                if (masterChannel == null || error != ErrorCode.eOK)
                {
                    Cleanup(group, channels, masterChannel, dpr);
                    throw new Exception(string.Format("Channel group '{0}' has no master channel, which is not supported: {1}", grpDefinition.Name, error));
                }


                // there's no reason to continue without channels to read
                if (channels.Count == 0)
                {
                    Cleanup(group, channels, masterChannel, dpr);
                    return rList;
                }

                // create datapointer
                dpr = group.CreateDataPointerEx(DataPointerOptionsFlags.eDataPointerOptionsFlagsDefault, ref error);
                if (dpr == null || error != ErrorCode.eOK)
                {
                    Cleanup(group, channels, masterChannel, dpr);
                    throw new Exception(string.Format("Could not create data pointer object for channel group '{0}': {1}", grpDefinition.Name, error));
                }

                dpr.SeekFirst();
                ulong recCount = dpr.GetRecordCount();
                if (recCount == 0)
                {
                    Cleanup(group, channels, masterChannel, dpr);
                    return rList;
                }


                // The offset is the file start minus the given reference, in seconds, and it is
                // added to every raw master value. For example, a file starting at 10:00:05 read
                // with a reference of 10:00:00 gives 5.0, so a raw time of 1.25 becomes 6.25.
                // Without a reference the raw values are used unchanged.
                double timestampOffset = 0;
                if (startTimeCorrection != null)
                {
                    var mdfStartDateTime = MDFLib.ToDateTime(file.GetStartTime());
                    var fileTimeDiff = mdfStartDateTime - (DateTime) startTimeCorrection;
                    timestampOffset = fileTimeDiff.TotalSeconds;
                }

                // Records are requested in chunks of at most uint.MaxValue, because the read count
                // is a uint. For example, 5,000,000,000 records are requested as 4,294,967,295 and
                // then 705,032,705.
                ulong left = recCount;
                while (left > 0)
                {
                    var numReads = (uint) ((left < uint.MaxValue) ? left : uint.MaxValue);

                    // One array per data channel, in channel order, boxed as object so that double
                    // and string columns can share the list.
                    var dValues = new List<object[]>(channels.Count);

                    // first read master channel, since all other channels must match in size
                    var masterChannelValues = dpr.MultiReadRawValueDouble(masterChannel, numReads);
                    // Each channel has to yield exactly as many values as the master channel. The
                    // checks below throw with the group name before CreateMdfRecords would reject
                    // the mismatch.
                    foreach (IChannel channel in channels)
                    {
                        // convert data according to data type?
                        var mdfType = MDFLib.ToMdfSimpleDataType(channel.GetDataType());
                        switch (mdfType)
                        {
                            case MdfSimpleDataType.DOUBLE:
                                var vd = dpr.MultiReadRawValueDouble(channel, numReads).Cast<object>().ToArray();

                                // sanity checks
                                if (masterChannelValues.Length != vd.Length)
                                {
                                    Cleanup(group, channels, masterChannel, dpr);
                                    throw new Exception("Record length mismatch in channel group '" + grpDefinition.Name + "'");
                                }

                                dValues.Add(vd);
                                break;
                            case MdfSimpleDataType.STRING:
                                var vs = dpr.MultiReadRawValueString(channel, numReads).Cast<object>().ToArray();

                                // sanity checks
                                if (masterChannelValues.Length != vs.Length)
                                {
                                    Cleanup(group, channels, masterChannel, dpr);
                                    throw new Exception("Record length mismatch in channel group '" + grpDefinition.Name + "'");
                                }

                                dValues.Add(vs);
                                break;
                            default:
                                Cleanup(group, channels, masterChannel, dpr);
                                throw new NotSupportedException("not supported data type");
                        }
                    }
                    // Appends one record per master value read in this chunk.
                    rList.AddRange(CreateMdfRecords(timestampOffset, masterChannelValues, dValues));
                    // Subtracts the same amount that numReads was set to, so the loop ends after
                    // the last partial chunk.
                    left -= (left < uint.MaxValue) ? left : uint.MaxValue;
                }
                // Releases the group, master channel, data pointer and data channels before the
                // using block closes the file they came from.
                Cleanup(group, channels, masterChannel, dpr);
            }
            return rList;
        }



        /// <summary>
        /// Opens the file and keeps it and the matching channel groups open so that several
        /// ReadDataPrepared calls can share them. The caller owns the result and must release it
        /// with DisposeReadReferences. Returns null when the file has no groups. Groups whose names
        /// match no definition, or whose name was already mapped, are neither mapped nor disposed
        /// here.
        /// </summary>
        public MdfReadReferences PrepareForReading(MdfFileInfo fileInfo, IList<MdfChannelGrpDefinition> grpDefinitions)
        {
            MdfReadReferences rRef = new MdfReadReferences();

            var error = ErrorCode.eErrorCodeUnspec;
            // Not wrapped in using, because the file has to stay open in rRef.MdfFile after this
            // method returns.
            IFile file = this.FileManager.OpenFile(fileInfo.FilePath, ref error, OpenFileMode.eReadShare, false);
            if (file == null || error != ErrorCode.eOK)
            {
                throw new Exception(string.Format("Could not read MDF file '{0}': {1}", fileInfo.FilePath, error));
            }

            ulong grpNum = file.GetChannelGroupCount();
            if (grpNum < 1)
            {
                // Returns null rather than empty references; ReadDataPrepared treats null as
                // nothing to read.
                file.Dispose();
                return null;
            }

            for (ulong iGrp = 0; iGrp < grpNum; iGrp++)
            {
                IChannelGroup channelGroup = file.GetChannelGroup(iGrp, ref error);
                if (channelGroup == null || error != ErrorCode.eOK)
                {
                    file.Dispose();
                    throw new Exception(string.Format("Could not get channel group object {0} from MDF file '{1}': {2}", iGrp, fileInfo.FilePath, error));
                }

                var cgName = channelGroup.GetAcquisitionName();
                // With duplicate definition names, only the first one is mapped. Of two file groups
                // with the same name only the first is mapped, as ReadData reads the first.
                var grpDef = grpDefinitions.FirstOrDefault(x => x.Name == cgName);
                if (grpDef != null && !rRef.Mapping.ContainsKey(grpDef))
                {
                    rRef.Mapping.Add(grpDef, channelGroup);
                }
            }

            rRef.MdfFile = file;
            // The creation date comes from fileInfo, not from the file header. ReadDataPrepared
            // uses it as the file start when it shifts timestamps.
            rRef.MdfCreationDate = fileInfo.MdfCreationDate;

            return rRef;
        }


        /// <summary>
        /// Reads one mapped group from references built by PrepareForReading, with the same chunked
        /// read, checks and record layout as ReadData. Returns an empty list for null references or
        /// for a definition that is not in Mapping. Channels, master channel and data pointer are
        /// created anew on each call and disposed before it returns or throws.
        /// </summary>
        public IList<MdfDataRecord> ReadDataPrepared(MdfReadReferences mdfReadReferences, MdfChannelGrpDefinition grpDefinition, DateTime? startTimeCorrection = null)
        {
            var rList = new List<MdfDataRecord>();
            var error = ErrorCode.eErrorCodeUnspec;

            if(mdfReadReferences == null)
            {
                return rList;
            }

            // The lookup uses the dictionary's key equality for MdfChannelGrpDefinition, so the
            // definition passed here has to match one given to PrepareForReading under that
            // equality.
            if(mdfReadReferences.Mapping.ContainsKey(grpDefinition) == false)
            {
                return rList;
            }


            IList<IChannel> channels = null;
            IChannel masterChannel = null;
            IDataPointer dpr = null;

            // find channel group; it stays with the references, which DisposeReadReferences
            // releases, so Cleanup is not given it here
            IChannelGroup group = mdfReadReferences.Mapping[grpDefinition];
            if (group == null)
            {
                Cleanup(group, channels, masterChannel, dpr);
                return rList;
            }

            

            // retrieve channels
            IList<string> chNames;
            channels = this.GetChannels(group, ChannelFilterFlags.eAllDataChannels, out chNames);

            // master channel
            masterChannel = group.GetMasterChannel(SyncType.eTimeSync, ref error);
            if (masterChannel == null || error != ErrorCode.eOK)
            {
                Cleanup(null, channels, masterChannel, dpr);
                throw new Exception(string.Format("Channel group '{0}' has no master channel, which is not supported: {1}", grpDefinition.Name, error));
            }


            // there's no reason to continue without channels to read
            if (channels.Count == 0)
            {
                Cleanup(null, channels, masterChannel, dpr);
                return rList;
            }

            // create datapointer
            dpr = group.CreateDataPointerEx(DataPointerOptionsFlags.eDataPointerOptionsFlagsDefault, ref error);
            if (dpr == null || error != ErrorCode.eOK)
            {
                Cleanup(null, channels, masterChannel, dpr);
                throw new Exception(string.Format("Could not create data pointer object for channel group '{0}': {1}", grpDefinition.Name, error));
            }

            dpr.SeekFirst();
            ulong recCount = dpr.GetRecordCount();
            if (recCount == 0)
            {
                Cleanup(null, channels, masterChannel, dpr);
                return rList;
            }


            double timestampOffset = 0;
            if (startTimeCorrection != null)
            {
                // Unlike ReadData, the shift is measured from the MdfCreationDate copied from
                // MdfFileInfo. For example, a creation date of 12:00:10 and a reference of
                // 12:00:00 add 10.0 s to every master value.
                var mdfStartDateTime = mdfReadReferences.MdfCreationDate;
                var fileTimeDiff = mdfStartDateTime - (DateTime)startTimeCorrection;
                timestampOffset = fileTimeDiff.TotalSeconds;
            }



            ulong left = recCount;
            while (left > 0)
            {
                var numReads = (uint)((left < uint.MaxValue) ? left : uint.MaxValue);

                var dValues = new List<object[]>(channels.Count);

                // first read master channel, since all other channels must match in size
                var masterChannelValues = dpr.MultiReadRawValueDouble(masterChannel, numReads);
                foreach (IChannel channel in channels)
                {
                    // convert data according to data type?
                    var mdfType = MDFLib.ToMdfSimpleDataType(channel.GetDataType());
                    switch (mdfType)
                    {
                        case MdfSimpleDataType.DOUBLE:
                            var vd = dpr.MultiReadRawValueDouble(channel, numReads).Cast<object>().ToArray();

                            // sanity checks
                            if (masterChannelValues.Length != vd.Length)
                            {
                                Cleanup(null, channels, masterChannel, dpr);
                                throw new Exception("Record length mismatch in channel group '" + grpDefinition.Name + "'");
                            }

                            dValues.Add(vd);
                            break;
                        case MdfSimpleDataType.STRING:
                            var vs = dpr.MultiReadRawValueString(channel, numReads).Cast<object>().ToArray();

                            // sanity checks
                            if (masterChannelValues.Length != vs.Length)
                            {
                                Cleanup(null, channels, masterChannel, dpr);
                                throw new Exception("Record length mismatch in channel group '" + grpDefinition.Name + "'");
                            }

                            dValues.Add(vs);
                            break;
                        default:
                            Cleanup(null, channels, masterChannel, dpr);
                            throw new NotSupportedException("not supported data type");
                    }
                }
                rList.AddRange(CreateMdfRecords(timestampOffset, masterChannelValues, dValues));
                left -= (left < uint.MaxValue) ? left : uint.MaxValue;
            }
            // The group is left open, so later ReadDataPrepared calls for the same definition can
            // reuse it.
            Cleanup(null, channels, masterChannel, dpr);


            return rList;
        }

        private DateTime TryGetMdfStartTime(IFile mdfFile)
        {
            ErrorCode error1 = ErrorCode.eErrorCodeUnspec;
            ErrorCode error2 = ErrorCode.eErrorCodeUnspec;

            ITimeStamp result = mdfFile.GetStartTime(ref error1);
            
            uint year = 0;
            uint month = 0;
            uint day = 0;
            uint hour = 0;
            uint minute = 0;

            uint second = 0;
            uint usec = 0;

            error2 = result.GetTimeParts(true, ref year, ref month, ref day, ref hour, ref minute, ref second, ref usec);

            bool logged = false;
            if (error2 != ErrorCode.eOK || year == 0)
            {
                logged = true;
                FileManager.LogMessage(LogSinkLevel.eWarning, $"{mdfFile.GetFileName()}: GetStartTime() failed. Error1 {error1}. Error2 {error2}. Year={year}");

                // retry a few times
                for (int i = 0; i < 5; i++)
                {
                    result = mdfFile.GetStartTime(ref error1);
                    error2 = result.GetTimeParts(true, ref year, ref month, ref day, ref hour, ref minute, ref second, ref usec);

                    if (error2 == ErrorCode.eOK && year != 0)
                    {
                        FileManager.LogMessage(LogSinkLevel.eWarning, $"{mdfFile.GetFileName()}: GetStartTime() failed. Retry OK");
                        // success
                       break;
                    }
                    FileManager.LogMessage(LogSinkLevel.eWarning, $"{mdfFile.GetFileName()}: GetStartTime() failed. Error1 {error1}. Error2 {error2}. Year={year}");
                    Thread.Sleep(100);
                }
            }

            if (logged)
            {
                FileManager.LogMessage(LogSinkLevel.eWarning, $"{mdfFile.GetFileName()}: after retry");
            }

            DateTime mdfStartDateTimeX = MDFLib.ToDateTime(result);

            if (logged)
            {
                FileManager.LogMessage(LogSinkLevel.eWarning, $"{mdfFile.GetFileName()}: mdfStartDateTime after error = {mdfStartDateTimeX}");
            }

            return mdfStartDateTimeX;
        }

        /// <summary>
        /// For each non-null entry, disposes every mapped group before the file they came from,
        /// then clears the entry and finally the dictionary. Any MdfReadReferences still held
        /// elsewhere is left with no file and an empty Mapping, and ReadDataPrepared returns empty
        /// lists for it.
        /// </summary>
        public void DisposeReadReferences(Dictionary<string, MdfReadReferences> references)
        {
            foreach(var refKvp in references)
            {
                var mdfRef = refKvp.Value;
                if(mdfRef == null)
                {
                    continue;
                }

                foreach (var mapping in mdfRef.Mapping)
                {
                    mapping.Value?.Dispose();
                }
                mdfRef.MdfFile?.Dispose();
                mdfRef.MdfFile = null;
                mdfRef.Mapping.Clear();
            }

            references.Clear();
        }

        #region "private helpers for reader"

        /// <summary>
        /// Walks the groups in file order and returns the first whose acquisition name equals the
        /// definition's name; that group is still open and the caller must dispose it. Every group
        /// checked before it is disposed. Returns null for a file without groups or without a
        /// match, and throws if a group can't be retrieved.
        /// </summary>
        IChannelGroup FindChannelGroup(IFile file, MdfChannelGrpDefinition grpDefinition)
        {
            IChannelGroup group = null;
            var error = ErrorCode.eErrorCodeUnspec;

            bool groupFound = false;
            ulong numGrps = file.GetChannelGroupCount();
            if (numGrps < 1)
            {
                return group;
            }

            for (ulong iGrp = 0; iGrp < numGrps; iGrp++)
            {
                group = file.GetChannelGroup(iGrp, ref error);
                if (group == null || error != ErrorCode.eOK)
                {
                    throw new Exception(string.Format("Could not get channel group object {0} from MDF file '{1}': {2}", iGrp, file.GetFilePath(), error));
                }

                if (group.GetAcquisitionName() == grpDefinition.Name)
                {
                    groupFound = true;
                    break;
                }
                group.Dispose();
            }

            // Needed because, after a full loop without a match, group still refers to the last
            // group, which has already been disposed.
            if (!groupFound)
            {
                return null;
            }

            return group;
        }

        /// <summary>
        /// Reads each data channel's type in channel order, so channelNames and dataTypes line up
        /// index by index in the returned definition.
        /// </summary>
        MdfChannelGrpDefinition GetChannelGroupDefinition(IChannelGroup channelGroup)
        {
            var channelGroupName = channelGroup.GetAcquisitionName();
            
            IList<string> channelNames;
            IList<MdfSimpleDataType> dataTypes = new List<MdfSimpleDataType>();
            
            var channels = this.GetChannels(channelGroup, ChannelFilterFlags.eAllDataChannels, out channelNames);
            if (channels != null)
            {
                foreach (var channel in channels)
                {
                    var dt = channel.GetDataType();
                    dataTypes.Add(MDFLib.ToMdfSimpleDataType(dt));
                    // Each channel is disposed right after its type is read; only names and types
                    // outlive this method.
                    channel.Dispose();
                }
            }

            // general type for whole channel group; a group without value channels has none
            MdfSimpleDataType channelGroupType = (dataTypes.Distinct().Count() > 1) ? MdfSimpleDataType.MIXED : dataTypes.DefaultIfEmpty(MdfSimpleDataType.UNKOWN).First();

            // For example, types [DOUBLE, DOUBLE] give the group type DOUBLE, [DOUBLE, STRING]
            // gives MIXED, and an empty list gives UNKOWN.
            return new MdfChannelGrpDefinition(channelGroupName, channelGroupType, channelNames.ToArray(), dataTypes.ToArray());
        }

        /// <summary>
        /// Channels that the set returns as null are skipped, which keeps names and channels
        /// aligned by index. The set is disposed here but the returned channels are not, so the
        /// caller must dispose them, as Cleanup and GetChannelGroupDefinition do.
        /// </summary>
        IList<IChannel> GetChannels(IChannelGroup channelGroup, ChannelFilterFlags flags, out IList<string> channelNames)
        {
            IChannelSet chSet = channelGroup.GetChannelSet(flags);
            ulong numChannels = chSet.GetCount();

            var channels = new List<IChannel>();
            channelNames = new List<string>();

            for (ulong iChannel = 0; iChannel < numChannels; iChannel++)
            {
                IChannel channel = chSet.GetChannelByIndex(iChannel);
                if (channel != null)
                {
                    channels.Add(channel);
                    channelNames.Add(channel.GetName());
                }
            }
            chSet.Dispose();

            return channels;
        }

        /// <summary>
        /// Disposes each non-null argument. Passing null for group keeps a group owned elsewhere,
        /// such as one held in MdfReadReferences, open.
        /// </summary>
        void Cleanup(IChannelGroup group, IList<IChannel> channels, IChannel masterChannel, IDataPointer dataPointer)
        {
            if (group != null)
            {
                group.Dispose();
            }
            if (masterChannel != null)
            {
                masterChannel.Dispose();
            }
            if (dataPointer != null)
            {
                dataPointer.Dispose();
            }
            if (channels != null)
            {
                foreach (var channel in channels)
                {
                    channel?.Dispose();
                }
            }
        }

        /// <summary>
        /// Pairs the i-th master value with the i-th value of every data channel. For example,
        /// times [0.0, 0.5], channels [[1.0, 2.0], ["a", "b"]] and offset 5.0 give the records
        /// (5.0, [1.0, "a"]) and (5.5, [2.0, "b"]). Throws ArgumentException when any channel array
        /// has a different length from the time values.
        /// </summary>
        private static IList<MdfDataRecord> CreateMdfRecords(double timeOffset, double[] timeChannelValues, List<object[]> dataChannelValues)
        {

            IList<MdfDataRecord> records = new List<MdfDataRecord>(timeChannelValues.Length);
            var numRecords = timeChannelValues.Length;

            if (dataChannelValues.Any(x => x.Length != numRecords))
            {
                throw new ArgumentException("timeChannelValues and dataChannelValues must have the same size");
            }
            if (numRecords == 0)
            {
                return records;
            }

            for (int i = 0; i < timeChannelValues.Length; i++)
            {
                var record = new MdfDataRecord()
                {
                    Timestamp = timeOffset + timeChannelValues[i],
                    Values =  dataChannelValues.Select(x => x[i]).ToArray(),
                };
                records.Add(record);
            }

            return records;
        }
        #endregion "private helpers for reader"

    }
}
