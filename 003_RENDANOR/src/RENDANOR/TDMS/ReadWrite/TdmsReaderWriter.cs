using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments;
using NationalInstruments.Tdms;

namespace RENDANOR.TDMS.ReadWrite
{
    /// <summary>
    /// This class modifies the built in Tdms classes, offering a simplified and more generic way to read/write files. It implements no additional funcionality,
    /// it is meant as a shorthand.
    /// </summary>
    public class TdmsReaderWriter
    {
        TdmsFile tdmsFile;
        /// <summary>
        /// Scaling information is kept here, keyed by group name and then by channel name, and
        /// never read back from the file. It is replaced with an empty dictionary on every OpenFile
        /// and CreateFile, so gains and offsets must be added again for each file.
        /// </summary>
        Dictionary<string, Dictionary<string, TdmsChannelScalingInformation>> tdmsFileScalingInformation;
        TdmsFileOptions fileOptions;
        /// <summary>
        /// The same lock object guards every public call, and Monitor locks are re-entrant. That is
        /// why CreateProperty can call CreateFileProperty, and CreateFile can call SaveFile and
        /// CloseFile, while already holding the lock.
        /// </summary>
        private readonly object syncCallsLock = new object();

        #region File Handling

        /// <summary>
        /// Constructs the tdms reader writer
        /// </summary>
        public TdmsReaderWriter()
        {
        }

        /// <summary>
        /// Opens an existing file.
        /// </summary>
        /// <param name="path"></param>
        public void OpenFile(string path)
        {
            lock (syncCallsLock)
            {
                // A file still held is closed first; a read-only one cannot be saved.
                if (tdmsFile != null)
                {
                    if (fileOptions.Access != TdmsFileAccess.Read)
                    {
                        SaveFile();
                    }
                    CloseFile();
                }

                fileOptions = new TdmsFileOptions();
                fileOptions.Access = TdmsFileAccess.Read;
                // Scaling information of any earlier file is dropped. A file that is only read
                // needs none.
                tdmsFileScalingInformation = new Dictionary<string, Dictionary<string, TdmsChannelScalingInformation>>();
                fileOptions.FileFormat = TdmsFileFormat.Internal;

                // The file is opened read-only, so writes and property changes on it are refused
                // by the library until CreateFile replaces it.
                tdmsFile = new TdmsFile(path, fileOptions);
            }
        }

        /// <summary>
        /// Creates a new file at the given path.
        /// </summary>
        /// <param name="path">Path to the tdms file.</param>
        /// <param name="bufferingDisabled">If this is false, write operations to not happen immediatly, and have to be manually saved also a call to CloseFile will destroy all data that still lies in the buffer.</param>
        /// <param name="autoSave">Whether data and changes to the tdms file should be written to the disk immediatly after any change is made.</param>
        /// <param name="createIndexFile">File will be creates with a companion .tdmsindex file</param>
        public void CreateFile(string path, bool bufferingDisabled, bool autoSave, bool createIndexFile)
        {
            // Closing the previous file happens under the same lock as creating the new one. No
            // other thread can append to the old file between its final save and the switch to the
            // new one.
            lock (syncCallsLock)
            {

                // Any file still open is saved before it is closed. When buffering is enabled,
                // CloseFile would otherwise drop data still in the buffer. A read-only one cannot be
                // saved.
                if (tdmsFile != null)
                {
                    if (fileOptions.Access != TdmsFileAccess.Read)
                    {
                        SaveFile();
                    }
                    CloseFile();
                }

                fileOptions = new TdmsFileOptions();
                // The scaling map is reset here, so channels of the new file start unscaled even
                // if a group or channel has the same name as one in the previous file.
                tdmsFileScalingInformation = new Dictionary<string, Dictionary<string, TdmsChannelScalingInformation>>();
                fileOptions.FileFormat = TdmsFileFormat.Internal;
                fileOptions.BufferingDisabled = bufferingDisabled;
                fileOptions.CreateIndexFile = createIndexFile;


                tdmsFile = new TdmsFile(path, fileOptions);
                // AutoSave is set on the open TdmsFile instance rather than in fileOptions.
                tdmsFile.AutoSave = autoSave;
            }
        }

        /// <summary>
        /// Sets the "standard" properties of the currently opened/created tdms file.
        /// Note that the datatype for all properties is "string", changing the display type in LabView allows for different datatypes.
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Title"></param>
        /// <param name="Author"></param>
        /// <param name="Description"></param>
        public void SetStandardFileProperties(string Name, string Title, string Author, string Description)
        {
            lock (syncCallsLock)
            {
                // All four standard properties are written as strings. A file must be open; these
                // members are used without a check.
                tdmsFile.Name = Name;
                tdmsFile.Title = Title;
                tdmsFile.Author = Author;
                tdmsFile.Description = Description;
            }
        }

        /// <summary>
        /// Gets the "standard" properties of the currently opened/created tdms file.
        /// All values are saved as strings, but the return types should be datatypes to support this library and LabView.
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Title"></param>
        /// <param name="Author"></param>
        /// <param name="Description"></param>
        public void GetStandardFileProperties(out string Name, out string Title, out string Author, out string Description)
        {
            lock (syncCallsLock)
            {
                Name = tdmsFile.Name;
                Title = tdmsFile.Title;
                Author = tdmsFile.Author;
                Description = tdmsFile.Description;
            }
        }

        /// <summary>
        /// Gets the properties of the tdms file, channel groups or channels. To retrieve the general file properties, both ChannelGroupName and ChannelName shuld be set to "". To retrieve channel group properties set ChannelGroupName and leave ChannelName empty.
        /// </summary>
        /// <typeparam name="T">The type of the property you are fetching.</typeparam>
        /// <param name="ChannelGroupName">The name of the channel group. If empty: the file propety is targeted.</param>
        /// <param name="ChannelName">The name of the channel. If empty: the channel group is targeted.</param>
        /// <param name="propertyName">The name of the alues the property you are fetching.</param>
        /// <param name="propertyValue">the fetched property wil be stored in this variable.</param>
        /// <returns>True if the property exists, false otherwise. If the property does not exist, the propertyValue variable will be empty.</returns>
        public bool GetProperty<T>(string ChannelGroupName, string ChannelName, string propertyName, out T propertyValue)
        {
            lock (syncCallsLock)
            {
                // The result is false only when GetValue throws NullReferenceException. A property
                // that exists but holds a value of another type still returns true, with
                // propertyValue set to default(T).
                bool propertyExists = true;
                object temp = null;

                TdmsProperty property;
                // Which object is targeted: empty channel with a non-empty group targets the
                // group; both empty targets the file; every other combination is looked up as a
                // channel.
                if (ChannelName == "" & ChannelGroupName != "")
                {
                    property = tdmsFile.GetChannelGroups()[ChannelGroupName].GetProperty(propertyName);
                }
                else if (ChannelGroupName == "" & ChannelName == "")
                {
                    property = tdmsFile.GetProperty(propertyName);
                }
                else
                {
                    property = tdmsFile.GetChannelGroups()[ChannelGroupName].GetChannels()[ChannelName].GetProperty(propertyName);
                }

                // temp stays null if the lookup produced no property. Null is never "is T", so
                // propertyValue becomes default(T) on that path as well.
                try
                {
                    temp = property.GetValue();
                }
                catch (NullReferenceException)
                {
                    propertyExists = false;
                }

                // No conversion is attempted. Asking for long when an I32 was stored yields
                // default(long), so T must match the stored type exactly.
                if (temp is T)
                {
                    propertyValue = (T)((object)temp);
                }
                else
                {
                    propertyValue = default(T);
                }

                return propertyExists;
            }
        }


        /// <summary>
        /// Reads all the data within a channel and returns it as a list in this class
        /// </summary>
        /// <typeparam name="T">The type of the underlying data. Currently supported types are:int8,int16.int32. int64, uint8, uint16, uint32, uint64, float, double, bool, string, datetime. Check the tdms library for up to date documentation 
        /// </typeparam>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <returns></returns>
        public T[] GetChannelData<T>(string ChannelGroupName, string ChannelName)
        {
            lock (syncCallsLock)
            {
                // T has to match the channel's stored type as the TDMS library requires. Unknown
                // group or channel names fail at the collection lookup.
                return tdmsFile.GetChannelGroups()[ChannelGroupName].GetChannels()[ChannelName].GetData<T>();
            }
        }

        /// <summary>
        /// Convenience function for creating any property. A property can be targeted at the file, channel group or channel by supplying the correct names. For general file properties use ChannelGroupName="" and ChannelName="",
        /// for channel group properties use ChannelName="", for channel properties supply non empty strings in ChannelGroupName and ChannelName. All datatypes available to the library are supported.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="PropertyName"></param>
        /// <param name="PropertyValue"></param>
        public void CreateProperty(string ChannelGroupName, string ChannelName, string PropertyName, object PropertyValue)
        {
            lock (syncCallsLock)
            {
                // An empty group name with a non-empty channel name matches none of the branches,
                // and the call then writes nothing and raises nothing.
                if (ChannelGroupName == "" && ChannelName == "")
                {
                    CreateFileProperty(PropertyName, PropertyValue);
                }
                else if (ChannelGroupName != "" && ChannelName == "")
                {
                    CreateChannelGroupProperty(ChannelGroupName, PropertyName, PropertyValue);
                }
                else if (ChannelGroupName != "" && ChannelName != "")
                {
                    CreateChannelProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
                }
            }
        }

        /// <summary>
        /// Adds a global file property to the tdms file.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void CreateFileProperty(string propertyName, object propertyValue)
        {
            lock (syncCallsLock)
            {
                // Each branch tests the exact boxed type. An int passed where a long was meant is
                // stored as I32, and a null value matches nothing and reaches the
                // NotSupportedException.
                if (propertyValue is bool)
                {
                    bool boolValue = (bool)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Boolean, boolValue));
                }
                else if (propertyValue is PrecisionDateTime)
                {
                    PrecisionDateTime boolValue = (PrecisionDateTime)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Timestamp, boolValue));
                }
                else if (propertyValue is DateTime)
                {
                    DateTime boolValue = (DateTime)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Timestamp, new PrecisionDateTime(boolValue)));
                }
                else if (propertyValue is double)
                {
                    double doubleValue = (double)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.DoubleFloat, doubleValue));
                }
                else if (propertyValue is float)
                {
                    float floatValue = (float)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.SingleFloat, floatValue));
                }
                else if (propertyValue is short)
                {
                    short shortValue = (short)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I16, shortValue));
                }
                else if (propertyValue is int)
                {
                    int intValue = (int)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I32, intValue));
                }
                else if (propertyValue is long)
                {
                    long longValue = (long)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I64, longValue));
                }
                else if (propertyValue is sbyte)
                {
                    sbyte int8Value = (sbyte)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I8, int8Value));
                }
                else if (propertyValue is string)
                {
                    string stringValue = (string)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.String, stringValue));
                }
                else if (propertyValue is ushort)
                {
                    ushort ushortValue = (ushort)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U16, ushortValue));
                }
                else if (propertyValue is uint)
                {
                    uint uintValue = (uint)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U32, uintValue));
                }
                else if (propertyValue is ulong)
                {
                    ulong ulongValue = (ulong)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U64, ulongValue));
                }
                else if (propertyValue is byte)
                {
                    byte uint8Value = (byte)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U8, uint8Value));
                }
                else
                {
                    throw new NotSupportedException("Datatype not supported by TDMS Libraray.");
                }
            }
        }

        /// <summary>
        /// Returns the path to the currently opened/created tdms file.
        /// </summary>
        /// <returns></returns>
        public string GetPath()
        {
            lock (syncCallsLock)
            {
                // Returns the path of the file currently held. This needs an open or created file,
                // since the field is null after CloseFile.
                return tdmsFile.Path;
            }
        }

        /// <summary>
        /// Saves the currently opened tdms file to disk. Only used when buffering is disabled, or autosave is not enabled.
        /// </summary>
        public void SaveFile()
        {
            lock (syncCallsLock)
            {
                // An explicit Flush is needed only when neither AutoSave nor disabled buffering
                // has already pushed the data out. Save then runs in every case.
                if (!tdmsFile.AutoSave && !fileOptions.BufferingDisabled)
                {
                    tdmsFile.Flush();
                }
                tdmsFile.Save();
            }
        }

        /// <summary>
        /// Closes the currently openend/created file, flushing internal file buffers.
        /// </summary>
        public void CloseFile()
        {
            lock (syncCallsLock)
            {
                // When no file is held this does nothing, so CloseFile may be called repeatedly,
                // or before any file was opened.
                if (tdmsFile != null)
                {
                    // An ObjectDisposedException from Close is ignored, so Dispose still runs and
                    // the field is still cleared. A handle that was already disposed does not
                    // block opening or creating the next file.
                    try
                    {
                        tdmsFile.Close();
                    }
                    catch (ObjectDisposedException)
                    {

                    }
                    tdmsFile.Dispose();
                    // Clearing the field is what lets CreateFile tell that no file is open.
                    tdmsFile = null;
                }
            }
        }

        #endregion

        #region Channel and ChannelGroup handling

        /// <summary>
        /// Adds a channel group to the currently opened/created tdms file.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        public void CreateChannelGroup(string ChannelGroupName)
        {
            lock (syncCallsLock)
            {
                AddChannelGroup(ChannelGroupName, "");
            }
        }

        /// <summary>
        /// Adds a channel group to the currently opened/created tdms file.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="Description"></param>
        public void CreateChannelGroup(string ChannelGroupName, string Description)
        {
            lock (syncCallsLock)
            {
                AddChannelGroup(ChannelGroupName, Description);
            }
        }

        /// <summary>
        /// Layout options for channel groups.
        /// NoTimeChannel: data is saved and read as SAMPLE BASED.
        /// SingleTimeChannel: data is saved and read as TIME BASED with the time given as a timestamp in seconds as 64bit floats The first value in the TIME channel is the real (milli-second resolution) timestamp of the following data.
        /// PairedTimeAndSampleChannels: data is saved and read as WAVEFORM. In the TIME channel, the first vaue is the absolute start time of the waveform. Each TIME value after that is the time interval since the start time (as a singe 32bit float value). The first timestamp is the real timestamp of the first sample (start) point.
        /// </summary>
        public enum ChannelGroupWaveformLayout : int
        {
            /// <summary>
            /// The numeric values are fixed explicitly, so code that stores or compares them as int
            /// keeps working if the members are reordered.
            /// </summary>
            NoTimeChannel = 0,
            SingleTimeChannel = 1,
            PairedTimeAndSampleChannels = 2
        }

        /// <summary>
        /// Sets the waveform layout for the channel group.
        /// This function must be called before data is written to the group. Changes the layout of the target channel group from "no time", to "single channel" time or "paired timechannel and data channels".
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="layout"></param>
        public void SetChannelGroupTiming(string ChannelGroupName, ChannelGroupWaveformLayout layout)
        {
            // A missing group is skipped silently. The layout is changed only on groups that
            // already exist.
            if (ChannelGroupExists(ChannelGroupName))
            {
                // Per the layout notes above, the layout has to be set before any data is written
                // to the group.
                GetChannelGroup(ChannelGroupName).WaveformLayout = (TdmsWaveformLayout)layout;
            }
        }

        /// <summary>
        /// Adds a data channel to a given channel in the currently opened/created tdms file.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="tdmsChannelDataType"></param>
        public void CreateChannel(string ChannelGroupName, string ChannelName, TdmsSupportedDataTypes tdmsChannelDataType)
        {
            lock (syncCallsLock)
            {
                // The channel type is mapped from TdmsSupportedDataTypes. A type with no mapping
                // throws NotImplementedException before the channel is created.
                GetChannelGroup(ChannelGroupName).AddChannel(new TdmsChannel(ChannelName, GetNiTdmsDataType(tdmsChannelDataType)));
            }
        }

        /// <summary>
        /// Adds a timestamp channel to a given channel in the currently opened/created tdms file. 
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        public void CreateTimestampChannel(string ChannelGroupName, string ChannelName)
        {
            lock (syncCallsLock)
            {
                // Timestamp channels are plain channels of type Timestamp. Data appended without
                // scaling must then be DateTime values.
                GetChannelGroup(ChannelGroupName).AddChannel(new TdmsChannel(ChannelName, GetNiTdmsDataType(TdmsSupportedDataTypes.DateTime)));
            }
        }

        /// <summary>
        /// Creates the correct waveform object out of the given datetimes. 
        /// </summary>
        /// <param name="dateTimes"></param>
        /// <returns></returns>
        public AnalogWaveform<DateTime> GetTimestampWaveform(DateTime[] dateTimes)
        {
            // The timing is built from the same timestamps that become the samples, so the timing
            // and the sample count always match.
            NationalInstruments.WaveformTiming timing = NationalInstruments.WaveformTiming.CreateWithIrregularInterval(dateTimes);

            // Starting from zero samples, the waveform holds exactly the given dateTimes after the
            // Append. This method takes no lock and uses no field of the class.
            AnalogWaveform<DateTime> waveform = new AnalogWaveform<DateTime>(0);
            waveform.Timing = timing;
            waveform.Append(dateTimes);

            return waveform;
        }

        /// <summary>
        /// Adds a data channel to a given channel in the currently opened/created tdms file.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="tdmsChannelDataType"></param>
        /// <param name="Description"></param>
        /// <param name="UnitString"></param>
        public void CreateChannel(string ChannelGroupName, string ChannelName, TdmsSupportedDataTypes tdmsChannelDataType, string Description, string UnitString)
        {
            lock (syncCallsLock)
            {
                GetChannelGroup(ChannelGroupName).AddChannel(new TdmsChannel(ChannelName, GetNiTdmsDataType(tdmsChannelDataType), Description, UnitString));
            }
        }

        /// <summary>
        /// Adds scaling information to the given channel in the given channel group. If scaling information was already given, it is recalculated.
        /// If scaling information has been added to a channel, all datatypes are accepted but converted to a double when written to the tdms file.
        /// The file should be opened/created in SINGLE or DOUBLE precision mode, older versions/versions from government institutions might not accept ither data types, however for general uses, scaled channels should use DOUBLE as datatype.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="scalingInformation"></param>
        public void AddScalingInformation(string ChannelGroupName, string ChannelName, TdmsChannelScalingInformation scalingInformation)
        {
            lock (syncCallsLock)
            {
                // The inner dictionary for a group is created on first use, so the lookups that
                // follow can index it directly.
                if (!TdmsChannelGroupHasScalingInformation(ChannelGroupName))
                {
                    tdmsFileScalingInformation.Add(ChannelGroupName, new Dictionary<string, TdmsChannelScalingInformation>());
                }

                // A second call for the same channel keeps the stored object and has it
                // recalculate with the new gain and offset, rather than replacing it. On the first
                // call the caller's object itself is stored.
                if (TdmsChannelHasScalingInformation(ChannelGroupName, ChannelName))
                {
                    GetTdmsChannelScalingInformation(ChannelGroupName, ChannelName).RecalculateScalingInformation(scalingInformation.gain, scalingInformation.offset);
                }
                else
                {
                    tdmsFileScalingInformation[ChannelGroupName].Add(ChannelName, scalingInformation);
                }
            }
        }

        /// <summary>
        /// Writes data to a channel. Only correctly types data than can be converted to the channel type will be written, otherwise an exception will be thrown.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="Data">Pass the original typed data to this function. The .net framework system will take care of casting it correctly.</param>
        /// <param name="DataType"></param>
        public void AppendDataToChannel(string ChannelGroupName, string ChannelName, object Data, TdmsSupportedDataTypes DataType)
        {
            lock (syncCallsLock)
            {
                // Channels with scaling information go through the waveform path, which needs the
                // element type passed in DataType. Unscaled channels take the element type from
                // the channel's own TDMS data type.
                if (TdmsChannelHasScalingInformation(ChannelGroupName, ChannelName))
                {
                    AppendToChannelWithScaling(ChannelGroupName, ChannelName, Data, DataType);
                }
                else
                {
                    AppendDataWithoutScaling(ChannelGroupName, ChannelName, Data);
                }
            }
        }

        /// <summary>
        /// Checks if the given channel in te given channel group has scaling information.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        private bool TdmsChannelHasScalingInformation(string ChannelGroupName, string ChannelName)
        {
            return tdmsFileScalingInformation.ContainsKey(ChannelGroupName) && tdmsFileScalingInformation[ChannelGroupName].ContainsKey(ChannelName);
        }

        /// <summary>
        /// Checks if the given channel group has scaling information on any of its channels.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        private bool TdmsChannelGroupHasScalingInformation(string ChannelGroupName)
        {
            return tdmsFileScalingInformation.ContainsKey(ChannelGroupName);
        }

        /// <summary>
        /// Gets the scaling information of the given channel.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <returns></returns>
        private TdmsChannelScalingInformation GetTdmsChannelScalingInformation(string ChannelGroupName, string ChannelName)
        {
            return tdmsFileScalingInformation[ChannelGroupName][ChannelName];
        }

        /// <summary>
        /// Gets the waveform scaling information for a given channel. If the channel has no scaling information, scale mode NONE is given.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <returns></returns>
        private WaveformScaleMode GetTdmsChannelScaleMode(string ChannelGroupName, string ChannelName)
        {
            // Linear mode means scaled = raw × gain + offset. For example, gain 2 and offset 0.5
            // turn a raw 10 into 20.5.
            WaveformScaleMode waveformScaleInformation;
            if (TdmsChannelHasScalingInformation(ChannelGroupName, ChannelName))
            {
                TdmsChannelScalingInformation scalingInformation = GetTdmsChannelScalingInformation(ChannelGroupName, ChannelName);
                waveformScaleInformation = WaveformScaleMode.CreateLinearMode(scalingInformation.gain, scalingInformation.offset);
            }
            else
            {
                waveformScaleInformation = WaveformScaleMode.None;
            }

            return waveformScaleInformation;
        }

        /// <summary>
        /// Writes the scaled data with the element type given by DataType.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="Data"></param>
        /// <param name="DataType"></param>
        private void AppendToChannelWithScaling(string ChannelGroupName, string ChannelName, object Data, TdmsSupportedDataTypes DataType)
        {
            #region Data Type Reflection

            // There is no DateTime case, so appending to a scaled timestamp channel ends in the
            // NotSupportedException below.
            switch (DataType)
            {
                case TdmsSupportedDataTypes.Boolean:

                    AppendWaveformToChannelWithScaling<bool>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.Double:

                    AppendWaveformToChannelWithScaling<double>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.Float:

                    AppendWaveformToChannelWithScaling<float>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.Int16:

                    AppendWaveformToChannelWithScaling<short>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.Int32:

                    AppendWaveformToChannelWithScaling<int>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.Int64:

                    AppendWaveformToChannelWithScaling<long>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.Int8:

                    AppendWaveformToChannelWithScaling<sbyte>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.String:

                    AppendWaveformToChannelWithScaling<string>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.UInt16:

                    AppendWaveformToChannelWithScaling<ushort>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.UInt32:

                    AppendWaveformToChannelWithScaling<uint>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.UInt64:

                    AppendWaveformToChannelWithScaling<ulong>(ChannelGroupName, ChannelName, Data);
                    break;
                case TdmsSupportedDataTypes.UInt8:

                    AppendWaveformToChannelWithScaling<byte>(ChannelGroupName, ChannelName, Data);

                    break;

                default:

                    throw new NotSupportedException("Data type is not suported.");
            }
            #endregion
        }


        /// <summary>
        /// Generic helper function to push scaled data down to the correct channel without changing its internal representations.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="Data"></param>
        private void AppendWaveformToChannelWithScaling<T>(string ChannelGroupName, string ChannelName, object Data)
        {
            // The List<T> and T[] checks are independent, not else-if. A List<T> is never a T[],
            // so only one of the two writes can happen for the same data. Data that is neither
            // throws.
            List<T> list = Data as List<T>;
            if (list != null)
            {
                AnalogWaveform<T> waveForm = new AnalogWaveform<T>(0);
                waveForm.ScaleMode = GetTdmsChannelScaleMode(ChannelGroupName, ChannelName);
                waveForm.Append(list.ToArray());
                // Scaled data is written with linear timing and an empty timing axis name. The
                // second argument of the write options, true, asks for the scale mode to be stored
                // with the data.
                AppendWaveformToChannel<T>(ChannelGroupName, ChannelName, waveForm, TdmsSaveFile.Main, true, "", TdmsWaveformTimingType.Linear);

            }

            T[] array = Data as T[];
            if (array != null)
            {
                AnalogWaveform<T> waveForm = new AnalogWaveform<T>(0);
                waveForm.ScaleMode = GetTdmsChannelScaleMode(ChannelGroupName, ChannelName);
                waveForm.Append(array);
                AppendWaveformToChannel<T>(ChannelGroupName, ChannelName, waveForm, TdmsSaveFile.Main, true, "", TdmsWaveformTimingType.Linear);
            }
            else if (Data is T)
            {
                throw new NotSupportedException("Scalar data is not supported for scaled channels.");
            }
            else if (list == null)
            {
                throw new NotSupportedException("Data does not match the given data type.");
            }
        }


        /// <summary>
        /// Mid-level access helper.
        /// Appends a single waveform to the given channel in the given channel group with the specified options.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="waveform"></param>
        /// <param name="tdmsSaveFile"></param>
        /// <param name="writeScaledData"></param>
        /// <param name="TimingAxisName"></param>
        /// <param name="tdmsWaveformTimingType"></param>
        private void AppendWaveformToChannel<T>(string ChannelGroupName, string ChannelName, AnalogWaveform<T> waveform, TdmsSaveFile tdmsSaveFile, bool writeScaledData, string TimingAxisName, TdmsWaveformTimingType tdmsWaveformTimingType)
        {
            // Group and channel are looked up by name on every call. Nothing is cached between
            // appends.
            TdmsChannelGroup group = GetChannelGroup(ChannelGroupName);
            TdmsChannel tdmsChannel = GetChannel(ChannelGroupName, ChannelName);
            TdmsAnalogWaveformWriteOptions tdmsAnalogWaveformWriteOptions = new TdmsAnalogWaveformWriteOptions(tdmsSaveFile, writeScaledData, TimingAxisName, tdmsWaveformTimingType);
            group.AppendAnalogWaveform<T>(tdmsChannel, waveform, tdmsAnalogWaveformWriteOptions);
        }


        /// <summary>
        /// Appends a list of waveforms to a given channel in the given channelGroup of the open tdms file.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="waveforms"></param>
        public void AppendWaveforms<T>(List<Waveform> waveforms)
        {
            lock (syncCallsLock)
            {
                // Waveforms are written group by group, each group in a single
                // AppendAnalogWaveforms call on that group.
                foreach (string groupName in Waveform.GetDistinctChannelGroupNames(waveforms))
                {
                    TdmsChannelGroup group = GetChannelGroup(groupName);
                    List<Waveform> currentWaveforms = Waveform.GetWaveformsMatchingChannelGroup(waveforms, groupName);
                    // The channel array, the waveform array and the options array are all built in
                    // the order of currentWaveforms. Index i in each refers to the same waveform,
                    // which AppendAnalogWaveforms relies on.
                    TdmsChannel[] channels = GetChannelsMatchingWaveforms(group, currentWaveforms);
                    AnalogWaveform<T>[] analogWaveforms = GetAnalogWaveforms<T>(currentWaveforms);
                    TdmsAnalogWaveformWriteOptions[] tdmsAnalogWaveformWriteOptions = GetTdmsWriteOptions(analogWaveforms);
                    group.AppendAnalogWaveforms<T>(channels, analogWaveforms, tdmsAnalogWaveformWriteOptions);
                }
            }
        }


        private TdmsAnalogWaveformWriteOptions[] GetTdmsWriteOptions<T>(AnalogWaveform<T>[] waveforms)
        {
            TdmsAnalogWaveformWriteOptions[] tdmsAnalogWaveformWriteOptions = new TdmsAnalogWaveformWriteOptions[waveforms.Count()];
            for (int i = 0; i < waveforms.Count(); i++)
            {
                // Scaled data is written only for waveforms whose channel has scaling information,
                // that is, whose ScaleMode is not None.
                tdmsAnalogWaveformWriteOptions[i] = new TdmsAnalogWaveformWriteOptions(TdmsSaveFile.Main, waveforms[i].ScaleMode != WaveformScaleMode.None, "", TdmsWaveformTimingType.Linear);
            }

            return tdmsAnalogWaveformWriteOptions;
        }

        private TdmsChannel[] GetChannelsMatchingWaveforms(TdmsChannelGroup group, List<Waveform> waveforms)
        {
            TdmsChannelCollection ChannelCol = group.GetChannels();
            List<TdmsChannel> channelsToWriteTo = new List<TdmsChannel>();

            foreach (Waveform wave in waveforms)
            {
                // First throws InvalidOperationException when no channel in the group has the
                // waveform's channel name.
                channelsToWriteTo.Add(ChannelCol.Where(item => item.Name == wave.ChannelName).First() as TdmsChannel);
            }

            return channelsToWriteTo.ToArray();
        }

        private AnalogWaveform<T>[] GetAnalogWaveforms<T>(List<Waveform> waveforms)
        {
            AnalogWaveform<T>[] aWaveforms = new AnalogWaveform<T>[waveforms.Count];
            for (int i = 0; i < waveforms.Count; i++)
            {
                AnalogWaveform<T> aWaveform = new AnalogWaveform<T>(0);
                // Data that is not exactly T[] turns into null here. The element type of every
                // waveform in the list must therefore be T.
                aWaveform.Append(waveforms[i].Data as T[]);
                // The scale mode comes from the map kept in this class, not from the waveform.
                // Unscaled channels get None.
                aWaveform.ScaleMode = GetTdmsChannelScaleMode(waveforms[i].ChannelGroupName, waveforms[i].ChannelName);
                aWaveforms[i] = aWaveform;
            }


            return aWaveforms;
        }

        /// <summary>
        /// Returns all the channels that are in the given group.
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        private TdmsChannel[] GetAllChannelsFromGroup(TdmsChannelGroup group)
        {
            TdmsChannelCollection tdmsChannels = group.GetChannels();
            // The result has one slot for every channel in the group, in the group's own order.
            TdmsChannel[] returnChannels = new TdmsChannel[tdmsChannels.Count()];

            for (int i = 0; i < tdmsChannels.Count; i++)
            {
                returnChannels[i] = tdmsChannels[i];
            }
            return returnChannels;
        }

        private TdmsChannel[] GetAllChannelsFromGroup(TdmsChannelGroup group, string[] ChannelNames)
        {
            TdmsChannelCollection tdmsChannels = group.GetChannels();
            // The array is sized by the group's channel count and indexed into ChannelNames with
            // the same i. ChannelNames needs at least as many entries as the group has channels,
            // or the indexing throws.
            TdmsChannel[] returnChannels = new TdmsChannel[tdmsChannels.Count()];

            for (int i = 0; i < tdmsChannels.Count(); i++)
            {
                returnChannels[i] = tdmsChannels[tdmsChannels.IndexOf(GetChannel(group.Name, ChannelNames[i]))];
            }
            return returnChannels;
        }

        /// <summary>
        /// Appends a list of waveforms to the channels in the group. Only the channels with the given names are written to, so the datatype and size of the data array given must match the selection. 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Groupname">The channelGroup to write to.</param>
        /// <param name="ChannelNames">The channels withing the group to write to.</param>
        /// <param name="waveforms">The data in Waveform format.</param>
        public void AppendAnalogWaveforms<T>(string Groupname, string[] ChannelNames, AnalogWaveform<T>[] waveforms)
        {
            lock (syncCallsLock)
            {
                TdmsChannelGroup group = GetChannelGroup(Groupname);
                List<TdmsChannel> tdmsChannels = new List<TdmsChannel>();

                // Channels are collected in the order of ChannelNames. That order has to match the
                // waveforms array element for element, because the two arrays are paired by
                // position.
                foreach (string channelName in ChannelNames)
                {
                    tdmsChannels.Add(GetChannel(Groupname, channelName));
                }

                // No write options are passed here, and the scaling map of this class is not
                // consulted. Any scale mode must already be set on the waveforms, for example with
                // GetAnalogWaveformWithScaling.
                group.AppendAnalogWaveforms<T>(tdmsChannels.ToArray(), waveforms);
            }

        }

        /// <summary>
        /// Writes scaling information to data that is too be written to a channel.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public AnalogWaveform<T> GetAnalogWaveformWithScaling<T>(string ChannelGroupName, string ChannelName, object Data)
        {
            lock (syncCallsLock)
            {
                // Only a T[] is accepted. A List<T> or a single value throws, with a different
                // message for each case.
                T[] array = Data as T[];
                if (array != null)
                {
                    AnalogWaveform<T> waveform = new AnalogWaveform<T>(0);
                    // The scale mode is set before the samples are appended. The channel name is
                    // copied onto the waveform so it can be matched to a channel later.
                    SetScaleMode<T>(ChannelGroupName, ChannelName, ref waveform);
                    waveform.Append(array);
                    waveform.ChannelName = ChannelName;
                    return waveform;
                }
                else
                {
                    if (Data is T)
                    {
                        throw new NotSupportedException("Scalar data is not supported for waveforms.");
                    }
                    else
                    {
                        throw new NotSupportedException("Unknown data type.");
                    }
                }
            }
        }

        /// <summary>
        /// for internal use only. FOR INTERNAL USE ONLY. Gets the correct scaling information for the given channel.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="AnalogWaveform"></param>
        private void SetScaleMode<T>(string ChannelGroupName, string ChannelName, ref AnalogWaveform<T> AnalogWaveform)
        {
            // Unscaled channels get the identity linear mode here instead of None, unlike
            // GetTdmsChannelScaleMode. Every waveform built through this path carries a linear
            // scale.
            if (TdmsChannelHasScalingInformation(ChannelGroupName, ChannelName))
            {
                AnalogWaveform.ScaleMode = GetTdmsChannelScaleMode(ChannelGroupName, ChannelName);
            }
            else
            {
                AnalogWaveform.ScaleMode = GetDefaultScaleMode();
            }
        }

        /// <summary>
        /// for internal use only. Gets the correct scale mode (no scaling) for a given channel if no scaling information is available.
        /// </summary>
        private WaveformScaleMode GetDefaultScaleMode()
        {
            // Gain 1 and offset 0 leave every value unchanged, for example raw 5 stays 5.
            WaveformScaleMode defaultScaleMode = WaveformScaleMode.CreateLinearMode(1.0, 0.0);
            return defaultScaleMode;
        }

        /// <summary>
        /// for internal use only. Appends data to the given channel, checking if the right datatype is being given retrieving the channel by its id.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="Data"></param>
        private void AppendDataWithoutScaling(string ChannelGroupName, string ChannelName, object Data)
        {
            TdmsChannel tdmsChannel = GetChannel(ChannelGroupName, ChannelName);
            // Fails here with a named exception instead of at the first member access on the
            // channel.
            if (tdmsChannel == null)
            {
                throw new NullReferenceException("tdmsChannel");
            }
            else
            {
                // The channel's stored data type chooses T, so Data has to carry exactly that
                // element type. Timestamp channels take DateTime, not PrecisionDateTime.
                TdmsDataType dataType = tdmsChannel.TdmsDataType;
                if (dataType == TdmsDataType.Boolean)
                {
                    AppendDataToChannel<bool>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.DoubleFloat)
                {
                    AppendDataToChannel<double>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.SingleFloat)
                {
                    AppendDataToChannel<float>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.I16)
                {
                    AppendDataToChannel<short>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.I32)
                {
                    AppendDataToChannel<int>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.I64)
                {
                    AppendDataToChannel<long>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.I8)
                {
                    AppendDataToChannel<sbyte>(tdmsChannel, Data);

                }
                else if (dataType == TdmsDataType.String)
                {
                    AppendDataToChannel<string>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.U16)
                {
                    AppendDataToChannel<ushort>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.U32)
                {
                    AppendDataToChannel<uint>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.U64)
                {
                    AppendDataToChannel<ulong>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.U8)
                {
                    AppendDataToChannel<byte>(tdmsChannel, Data);
                }
                else if (dataType == TdmsDataType.Timestamp)
                {
                    AppendDataToChannel<DateTime>(tdmsChannel, Data);
                }
                else
                {
                    throw new NotSupportedException("Datatype is not supportes");
                }
            }
        }

        /// <summary>
        /// FOR INTERNAL USE ONLY. Helper method to write to a channel with native API functions.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tdmsChannel"></param>
        /// <param name="values"></param>
        private void AppendDataToChannel<T>(TdmsChannel tdmsChannel, object values)
        {
            // The order is array first, then a single value, then List<T>. For string channels a
            // single string matches the value branch, because a string is not a string[].
            T[] valueArray = values as T[];
            if (valueArray != null)
            {
                tdmsChannel.AppendData<T>(valueArray);
            }
            else
            {
                if (values is T)
                {
                    T value = (T)values;
                    tdmsChannel.AppendData<T>(value);
                }
                else
                {
                    List<T> valueList = values as List<T>;
                    if (valueList != null)
                    {
                        tdmsChannel.AppendData<T>(valueList.ToArray());
                    }
                    else
                    {
                        // Anything that is not a T[], a single T or a List<T> is rejected without
                        // writing.
                        throw new ArgumentException();
                    }
                }
            }
        }

        /// <summary>
        /// Creates a property for a pre-existing channel in a pre-existing channel group. For general group properties use: ChannelName = "" and ChannelGroupName = "". For channel group properties use: ChannelName = "".
        /// Usually this call is not supported and a property is given with: CreateProperty(ChannelGroup, Channel, propertyName, propertyValue)
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void CreateChannelProperty(string ChannelGroupName, string ChannelName, string propertyName, object propertyValue)
        {

            lock (syncCallsLock)
            {
                TdmsChannel tdmsChannel = GetChannel(ChannelGroupName, ChannelName);
                if (tdmsChannel == null)
                {
                    throw new NullReferenceException("tdmsChannel");
                }
                else
                {
                    // The accepted value types match CreateChannelGroupProperty. DateTime values
                    // are stored as Timestamp through a PrecisionDateTime.
                    if (propertyValue is bool)
                    {
                        bool boolValue = (bool)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Boolean, boolValue));
                    }
                    else if (propertyValue is DateTime)
                    {
                        DateTime boolValue = (DateTime)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Timestamp, new PrecisionDateTime(boolValue)));
                    }
                    else if (propertyValue is double)
                    {
                        double doubleValue = (double)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.DoubleFloat, doubleValue));
                    }
                    else if (propertyValue is float)
                    {
                        float floatValue = (float)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.SingleFloat, floatValue));
                    }
                    else if (propertyValue is short)
                    {
                        short shortValue = (short)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I16, shortValue));
                    }
                    else if (propertyValue is int)
                    {
                        int intValue = (int)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I32, intValue));
                    }
                    else if (propertyValue is long)
                    {
                        long longValue = (long)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I64, longValue));
                    }
                    else if (propertyValue is sbyte)
                    {
                        sbyte int8Value = (sbyte)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I8, int8Value));
                    }
                    else if (propertyValue is string)
                    {
                        string stringValue = (string)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.String, stringValue));
                    }
                    else if (propertyValue is ushort)
                    {
                        ushort ushortValue = (ushort)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U16, ushortValue));
                    }
                    else if (propertyValue is uint)
                    {
                        uint uintValue = (uint)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U32, uintValue));
                    }
                    else if (propertyValue is ulong)
                    {
                        ulong ulongValue = (ulong)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U64, ulongValue));
                    }
                    else if (propertyValue is byte)
                    {
                        byte uint8Value = (byte)propertyValue;
                        tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U8, uint8Value));
                    }
                    else
                    {
                        throw new NotSupportedException("Datatype not supported by TDMS Libraray.");
                    }
                }
            }
        }


        /// <summary>
        /// Adds a property to an existing channel group.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void CreateChannelGroupProperty(string ChannelGroupName, string propertyName, object propertyValue)
        {

            lock (syncCallsLock)
            {
                TdmsChannelGroup tdmsChannelGroup = GetChannelGroup(ChannelGroupName);
                if (tdmsChannelGroup == null)
                {
                    throw new NullReferenceException("tdmsChannelGroup");
                }
                else
                {
                    // Same type mapping as for channel properties. A value of any other type,
                    // including null, throws NotSupportedException.
                    if (propertyValue is bool)
                    {
                        bool boolValue = (bool)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Boolean, boolValue));
                    }
                    else if (propertyValue is DateTime)
                    {
                        DateTime boolValue = (DateTime)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Timestamp, new PrecisionDateTime(boolValue)));
                    }
                    else if (propertyValue is double)
                    {
                        double doubleValue = (double)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.DoubleFloat, doubleValue));
                    }
                    else if (propertyValue is float)
                    {
                        float floatValue = (float)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.SingleFloat, floatValue));
                    }
                    else if (propertyValue is short)
                    {
                        short shortValue = (short)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I16, shortValue));
                    }
                    else if (propertyValue is int)
                    {
                        int intValue = (int)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I32, intValue));
                    }
                    else if (propertyValue is long)
                    {
                        long longValue = (long)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I64, longValue));
                    }
                    else if (propertyValue is sbyte)
                    {
                        sbyte int8Value = (sbyte)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I8, int8Value));
                    }
                    else if (propertyValue is string)
                    {
                        string stringValue = (string)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.String, stringValue));
                    }
                    else if (propertyValue is ushort)
                    {
                        ushort ushortValue = (ushort)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U16, ushortValue));
                    }
                    else if (propertyValue is uint)
                    {
                        uint uintValue = (uint)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U32, uintValue));
                    }
                    else if (propertyValue is ulong)
                    {
                        ulong ulongValue = (ulong)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U64, ulongValue));
                    }
                    else if (propertyValue is byte)
                    {
                        byte uint8Value = (byte)propertyValue;
                        tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U8, uint8Value));
                    }
                    else
                    {
                        throw new NotSupportedException("Datatype not supported by TDMS Libraray.");
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the given channel exists in the given channel group.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <param name="ChannelName"></param>
        /// <returns></returns>
        public bool ChannelExists(string ChannelGroupName, string ChannelName)
        {
            lock (syncCallsLock)
            {
                // The group is checked first, so a missing group gives false instead of going to
                // the group lookup.
                if (ChannelGroupExists(ChannelGroupName))
                {
                    return GetChannelGroup(ChannelGroupName).GetChannels().Contains(ChannelName);
                }
                else
                {
                    return false;
                }
            }
        }

        private TdmsChannel GetChannel(string ChannelGroupName, string ChannelName)
        {
            return GetChannelGroup(ChannelGroupName).GetChannels()[ChannelName];
        }

        /// <summary>
        /// Checks if the given channel group exists in the tdms file.
        /// </summary>
        /// <param name="ChannelGroupName"></param>
        /// <returns></returns>
        public bool ChannelGroupExists(string ChannelGroupName)
        {
            lock (syncCallsLock)
            {
                return tdmsFile.GetChannelGroups().Contains(ChannelGroupName);
            }
        }

        private void AddChannelGroup(string ChannelGroupName, string Description)
        {
            // The channel group starts empty, and channels are added afterwards with
            // CreateChannel.
            tdmsFile.GetChannelGroups().Add(new TdmsChannelGroup(ChannelGroupName, Description));
        }

        private TdmsChannelGroup GetChannelGroup(string ChannelGroupName)
        {
            return tdmsFile.GetChannelGroups()[ChannelGroupName];
        }

        #endregion

        #region Private Helper Functions

        /// <summary>
        /// Gets the correct internal NI datatypes for the tdmsdatatype given.
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private TdmsDataType GetNiTdmsDataType(TdmsSupportedDataTypes dataType)
        {
            // This is the only mapping from the public type enum to the library's data types. A
            // type added to TdmsSupportedDataTypes needs a case here, or channel creation throws
            // NotImplementedException.
            switch (dataType)
            {
                case TdmsSupportedDataTypes.Boolean: return TdmsDataType.Boolean;
                case TdmsSupportedDataTypes.Double: return TdmsDataType.DoubleFloat;
                case TdmsSupportedDataTypes.Float: return TdmsDataType.SingleFloat;
                case TdmsSupportedDataTypes.Int16: return TdmsDataType.I16;
                case TdmsSupportedDataTypes.Int32: return TdmsDataType.I32;
                case TdmsSupportedDataTypes.Int64: return TdmsDataType.I64;
                case TdmsSupportedDataTypes.Int8: return TdmsDataType.I8;
                case TdmsSupportedDataTypes.String: return TdmsDataType.String;
                case TdmsSupportedDataTypes.UInt16: return TdmsDataType.U16;
                case TdmsSupportedDataTypes.UInt32: return TdmsDataType.U32;
                case TdmsSupportedDataTypes.UInt64: return TdmsDataType.U64;
                case TdmsSupportedDataTypes.UInt8: return TdmsDataType.U8;
                // DateTime is the only type mapped here that the scaled append path does not
                // accept.
                case TdmsSupportedDataTypes.DateTime: return TdmsDataType.Timestamp;
                default: throw new NotImplementedException("Unknown Type.");
            }
        }

        #endregion
    }
}
