/*
 * Wraps one TDMS file object so that callers can open or create a file, build channel groups and
 * channels, attach properties at file, group or channel level, and append data. Most methods take
 * syncCallsLock. C# Monitor locks are reentrant, so helpers that call each other inside the lock
 * do not block themselves. An in-memory dictionary of scaling information, keyed by group and then
 * by channel, decides how AppendDataToChannel writes. Channels with an entry go through an
 * AnalogWaveform that carries a linear scale mode. All other channels are written straight through
 * TdmsChannel.AppendData, with the element type chosen from the channel's stored data type.
 * OpenFile or CreateFile must run before anything else, because every other path dereferences
 * tdmsFile and the scaling dictionary without a null check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NationalInstruments;
using NationalInstruments.Tdms;
using System.Diagnostics;

namespace RENDANOR.TDMS.ReadWrite
{
    public class TdmsReaderWriter
    {
        /// <summary>
        /// SetChannelGroupTiming casts these values straight to TdmsWaveformLayout. Their numbers
        /// (0, 1, 2) must therefore line up with that library enum's members, so reordering or
        /// inserting values here changes which layout a group gets.
        /// </summary>
        public enum ChannelGroupWaveformLayout
        {
            NoTimeChannel = 0,
            SingleTimeChannel,
            PairedTimeAndSampleChannels
        }

        /// <summary>
        /// The single file this instance works on. It is null before the first OpenFile or
        /// CreateFile and again after CloseFile. Almost every method dereferences it without
        /// checking, so calls in those states throw NullReferenceException.
        /// </summary>
        private TdmsFile tdmsFile;

        /// <summary>
        /// Scaling entries, keyed by group name and then by channel name. The dictionary is
        /// replaced by a new empty one on each OpenFile or CreateFile, so scaling added for one
        /// file never carries over to the next. Entries are kept only in memory and are not read
        /// back from an opened file.
        /// </summary>
        Dictionary<String, Dictionary<String, TdmsChannelScalingInformation>> tdmsFileScalingInformation;

        /// <summary>
        /// Options of the current file. SaveFile reads BufferingDisabled from here when deciding
        /// whether to flush. The field is not cleared by CloseFile.
        /// </summary>
        TdmsFileOptions fileOptions;

        /// <summary>
        /// Shared by every locked method. Nested helper calls take it again on the same thread,
        /// which Monitor allows.
        /// </summary>
        private readonly object syncCallsLock = new object();

        public TdmsReaderWriter()
        {
        }

        /// <summary>
        /// Opens an existing file for read-write access in streaming-optimized format. If a file is
        /// already open, it is first saved and then closed, so its buffered data is written before
        /// the handle is released.
        /// </summary>
        public void OpenFile(String path)
        {
            lock (syncCallsLock)
            {
                if (tdmsFile != null)
                {
                    SaveFile();
                    CloseFile();
                }

                // A fresh options object is built here, so BufferingDisabled or CreateIndexFile
                // set by an earlier CreateFile do not leak into this file. SaveFile therefore sees
                // the default value of BufferingDisabled.
                fileOptions = new TdmsFileOptions();
                fileOptions.Access = TdmsFileAccess.ReadWrite;

                // Resetting here means scaling must be added again with AddScalingInformation
                // after each open, even for a file that was written with scaling before.
                tdmsFileScalingInformation = new Dictionary<string, Dictionary<string, TdmsChannelScalingInformation>>();

                fileOptions.FileFormat = TdmsFileFormat.StreamingOptimized;
                tdmsFile = new TdmsFile(path, fileOptions);
            }
        }

        /// <summary>
        /// Creates a new file and applies the buffering, index-file and auto-save choices. A
        /// previously open file is saved and closed first, just as in OpenFile.
        /// </summary>
        public void CreateFile(String path, Boolean bufferingDisabled, Boolean autoSave, bool createIndexFile)
        {
            lock (syncCallsLock)
            {
                if (tdmsFile != null)
                {
                    SaveFile();
                    CloseFile();
                }

                fileOptions = new TdmsFileOptions();
                tdmsFileScalingInformation = new Dictionary<string, Dictionary<string, TdmsChannelScalingInformation>>();

                fileOptions.FileFormat = TdmsFileFormat.StreamingOptimized;
                fileOptions.BufferingDisabled = bufferingDisabled;
                fileOptions.CreateIndexFile = createIndexFile;

                tdmsFile = new TdmsFile(path, fileOptions);

                // AutoSave is set on the file object after construction. SaveFile checks it,
                // together with BufferingDisabled, to decide whether an explicit Flush is needed.
                tdmsFile.AutoSave = autoSave;
            }
        }


        /// <summary>
        /// Overwrites the four standard file-level properties. A file must be open.
        /// </summary>
        public void SetStandardFileProperties(string Name, string Title, string Author, string Description)
        {
            lock (syncCallsLock)
            {
                tdmsFile.Name = Name;
                tdmsFile.Title = Title;
                tdmsFile.Author = Author;
                tdmsFile.Description = Description;
            }
        }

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
        /// The level is chosen from which names are empty. A group name with an empty channel name
        /// reads a group property, two empty names read a file property, and anything else reads a
        /// channel property. The return value is false only when the lookup gave a null property
        /// object. A type mismatch still returns true, with default(T) as the value.
        /// </summary>
        public Boolean GetProperty<T>(String ChannelGroupName, String ChannelName, String propertyName, out T propertyValue)
        {
            lock (syncCallsLock)
            {
                Boolean returnVal = true;

                Object niPV = null;
                TdmsProperty niProp;

                //If the Channel name is "", and the group name is not blank, then return the group property.
                if (ChannelName == "" & ChannelGroupName != "")
                {
                    niProp = tdmsFile.GetChannelGroup(ChannelGroupName).GetProperty(propertyName);
                }//If both the channel and the group name are "" then return the file layer propertie.
                else if (ChannelGroupName == "" & ChannelName == "")
                {
                    niProp = tdmsFile.GetProperty(propertyName);
                }//Else return the channel property.
                else
                {
                    // This branch is also taken when ChannelGroupName is empty but ChannelName is
                    // not.
                    niProp = tdmsFile.GetChannelGroup(ChannelGroupName).GetChannel(ChannelName).GetProperty(propertyName);
                }

                // When niProp is null, calling GetValue on it throws NullReferenceException. That
                // exception is turned into a false return instead of escaping.
                try
                {
                    niPV = niProp.GetValue();
                }
                catch (NullReferenceException)
                {
                    returnVal = false;
                }

                // There is no numeric conversion here: a boxed value matches only its exact type.
                // For example, a stored double 2.5 read with T = int fails the test, so
                // propertyValue becomes 0 while the method still returns true. A null value also
                // yields default(T).
                if (niPV is T)
                {
                    propertyValue = (T)niPV;
                }
                else
                {
                    propertyValue = default(T);
                }

                return returnVal;
            }
        }

        /// <summary>
        /// Reads every sample of the channel through the library's typed reader. Unlike most
        /// helpers, the group and channel are looked up directly on tdmsFile, not through the
        /// null-returning GetChannelGroup and GetChannel.
        /// </summary>
        public T[] GetChannelData<T>(string ChannelGroupName, string ChannelName)
        {
            lock (syncCallsLock)
            {
                return tdmsFile.GetChannelGroup(ChannelGroupName).GetChannel(ChannelName).GetData<T>();
            }
        }


        /// <summary>
        /// Routes to the file, group or channel variant from which names are empty. An empty group
        /// name with a non-empty channel name matches no branch, so nothing is added and no error
        /// is raised.
        /// </summary>
        public void CreateProperty(string ChannelGroupName, string ChannelName, string PropertyName, Object PropertyValue)
        {
            lock (syncCallsLock)
            {
                //If Channel and group name are "" then add property to file
                if (ChannelGroupName == "" && ChannelName == "")
                {
                    CreateFileProperty(PropertyName, PropertyValue);
                }//If the channel name is blank, and the group name is not add property to group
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
        /// Chooses the TDMS property type by testing the boxed value's runtime type in order, and
        /// the first match wins. The test is exact: a boxed int becomes I32 and is never narrowed
        /// to I16. A DateTime is wrapped in a PrecisionDateTime. A null value or an unlisted type,
        /// such as decimal or char, reaches the NotSupportedException at the end.
        /// </summary>
        public void CreateFileProperty(string propertyName, object propertyValue)
        {
            lock (syncCallsLock)
            {
                if (propertyValue is bool)
                {
                    var value = (bool)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Boolean, value));
                    return;
                }

                // Only this file-level variant accepts a PrecisionDateTime as is. The channel and
                // group variants test only for DateTime, so a PrecisionDateTime reaches their
                // NotSupportedException.
                if (propertyValue is PrecisionDateTime)
                {
                    var value = (PrecisionDateTime)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.DateTime, value));
                    return;
                }

                if (propertyValue is DateTime)
                {
                    var value = (DateTime)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.DateTime, new PrecisionDateTime(value)));
                    return;
                }

                if (propertyValue is double)
                {
                    var value = (double)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Double, value));
                    return;
                }

                if (propertyValue is float)
                {
                    var value = (float)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Float, value));
                    return;
                }

                if (propertyValue is short)
                {
                    var value = (short)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I16, value));
                    return;
                }

                if (propertyValue is int)
                {
                    var value = (int)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I32, value));
                    return;
                }

                if (propertyValue is long)
                {
                    var value = (long)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I64, value));
                    return;
                }

                if (propertyValue is sbyte)
                {
                    var value = (sbyte)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I8, value));
                    return;
                }

                // Strings are matched with as rather than is, so a null propertyValue fails this
                // check too and falls through to the final throw.
                var stringProp = propertyValue as string;
                if (stringProp != null)
                {
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.String, stringProp));
                    return;
                }

                if (propertyValue is ushort)
                {
                    var value = (ushort)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U16, value));
                    return;
                }

                if (propertyValue is uint)
                {
                    var value = (uint)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U32, value));
                    return;
                }

                if (propertyValue is ulong)
                {
                    var value = (ulong)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U64, value));
                    return;
                }

                if (propertyValue is byte)
                {
                    var value = (byte)propertyValue;
                    tdmsFile.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U8, value));
                    return;
                }

                throw new NotSupportedException("Datatype not supported by TDMS Libraray.");
            }
        }

        public String GetPath()
        {
            lock (syncCallsLock)
            {
                return tdmsFile.Path;
            }
        }

        /// <summary>
        /// Writes the current file. OpenFile and CreateFile call it before switching files, so it
        /// must be called while tdmsFile is still set.
        /// </summary>
        public void SaveFile()
        {
            lock (syncCallsLock)
            {
                // Flush runs only when the file neither auto-saves nor has buffering disabled,
                // because only in that case can data still be held in the library's buffer.
                if (!tdmsFile.AutoSave && !fileOptions.BufferingDisabled)
                {
                    //Flush buffered data if auto save is off and buffering is enabled.
                    tdmsFile.Flush();
                }

                // Save runs in every case, after any flush.
                tdmsFile.Save();
            }
        }

        /// <summary>
        /// Releases the file and clears the field. It does nothing when no file is open, and it
        /// does not call SaveFile itself. OpenFile and CreateFile call SaveFile before it.
        /// </summary>
        public void CloseFile()
        {
            lock (syncCallsLock)
            {

                if (tdmsFile != null)
                {
                    try
                    {
                        // An ObjectDisposedException from Close is swallowed so that Dispose and
                        // the null assignment below still run.
                        tdmsFile.Close();
                    }
                    catch (ObjectDisposedException)
                    {
                        // Ignore if it's already been closed
                    }

                    tdmsFile.Dispose();
                    // Once the field is null, every later call except CloseFile needs a new
                    // OpenFile or CreateFile first.
                    tdmsFile = null;
                }

            }
        }

        /// <summary>
        /// Adds the group only when no group of that name exists. An existing group is left
        /// unchanged.
        /// </summary>
        public void CreateChannelGroup(String ChannelGroupName)
        {
            lock (syncCallsLock)
            {
                if (!ChannelGroupExists(ChannelGroupName))
                {
                    AddChannelGroup(ChannelGroupName, "");
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but when the group already exists the given Description is
        /// not applied.
        /// </summary>
        public void CreateChannelGroup(String ChannelGroupName, String Description)
        {
            lock (syncCallsLock)
            {
                if (!ChannelGroupExists(ChannelGroupName))
                {
                    AddChannelGroup(ChannelGroupName, Description);
                }
            }
        }

        /// <summary>
        /// Takes no lock of its own: ChannelGroupExists and GetChannelGroup each lock separately. A
        /// missing group is silently ignored.
        /// </summary>
        public void SetChannelGroupTiming(String ChannelGroupName, ChannelGroupWaveformLayout layout)
        {
            if (ChannelGroupExists(ChannelGroupName))
            {
                GetChannelGroup(ChannelGroupName).WaveformLayout = (TdmsWaveformLayout)layout;
            }
        }

        /// <summary>
        /// The group must already exist, because GetChannelGroup returns null for a missing group
        /// and AddChannel would then throw NullReferenceException. The public
        /// TdmsSupportedDataTypes value is mapped to the library type by GetNiTdmsDataType.
        /// </summary>
        public void CreateChannel(String ChannelGroupName, String ChannelName, TdmsSupportedDataTypes tdmsChannelDataType)
        {
            lock (syncCallsLock)
            {
                GetChannelGroup(ChannelGroupName).AddChannel(new TdmsChannel(ChannelName, GetNiTdmsDataType(tdmsChannelDataType)));
            }
        }

        /// <summary>
        /// Same as CreateChannel, with the data type fixed to DateTime. Such a channel is appended
        /// to only on the unscaled path, which has a DateTime case.
        /// </summary>
        public void CreateTimestampChannel(String ChannelGroupName, String ChannelName)
        {
            lock (syncCallsLock)
            {
                TdmsDataType timestampTdmsDataType = TdmsDataType.DateTime;
                GetChannelGroup(ChannelGroupName).AddChannel(new TdmsChannel(ChannelName, timestampTdmsDataType));
            }
        }

        /// <summary>
        /// Builds a waveform whose sample values and irregular timing both come from the same
        /// array, so each sample is stamped with its own time. It touches no instance state and
        /// takes no lock.
        /// </summary>
        public AnalogWaveform<DateTime> GetTimestampWaveform(DateTime[] dateTimes)
        {
            WaveformTiming timestampWaveformTiming = WaveformTiming.CreateWithIrregularInterval(dateTimes);
            AnalogWaveform<DateTime> timestampWaveform = new AnalogWaveform<DateTime>(0) { Timing = timestampWaveformTiming };
            timestampWaveform.Append(dateTimes);
            return timestampWaveform;
        }

        /// <summary>
        /// Same as the three-argument CreateChannel, but also passes a description and a unit
        /// string to the library channel.
        /// </summary>
        public void CreateChannel(String ChannelGroupName, String ChannelName, TdmsSupportedDataTypes tdmsChannelDataType, String Description, String UnitString)
        {
            lock (syncCallsLock)
            {
                GetChannelGroup(ChannelGroupName).AddChannel(new TdmsChannel(ChannelName, GetNiTdmsDataType(tdmsChannelDataType), Description, UnitString));
            }
        }

        /// <summary>
        /// Registers scaling for a channel in memory. The first entry in a group creates that
        /// group's inner dictionary. A repeat call for the same channel does not store the new
        /// object: it passes the new gain and offset to RecalculateScalingInformation on the
        /// existing entry. Scaling affects only data appended afterwards.
        /// </summary>
        public void AddScalingInformation(string ChannelGroupName, string ChannelName, TdmsChannelScalingInformation scalingInformation)
        {
            lock (syncCallsLock)
            {
                if (!TdmsChannelGroupHasScalingInformation(ChannelGroupName))
                {
                    tdmsFileScalingInformation.Add(ChannelGroupName, new Dictionary<string, TdmsChannelScalingInformation>());
                }

                // Without this branch, Dictionary.Add would throw ArgumentException on the second
                // call for the same channel.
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
        /// Selects the write path by whether scaling is registered for this channel. The DataType
        /// argument is used only on the scaled path. On the unscaled path, the channel's own stored
        /// type chooses the element type instead.
        /// </summary>
        public void AppendDataToChannel(string ChannelGroupName, string ChannelName, Object Data, TdmsSupportedDataTypes DataType)
        {
            lock (syncCallsLock)
            {

                // Create objects of Stopwatch type.
                Stopwatch watch1 = new Stopwatch();

                // Start timer
                watch1.Start();
                
                // Scaled data goes through an AnalogWaveform so the linear scale mode travels with
                // the samples. Unscaled data is appended to the channel directly.
                if (TdmsChannelHasScalingInformation(ChannelGroupName, ChannelName))
                {
                    AppendToChannelWithScaling(ChannelGroupName, ChannelName, Data, DataType);
                }
                else
                {
                    AppendDataWithoutScaling(ChannelGroupName, ChannelName, Data);
                }

                // Stop timer
                watch1.Stop();
            }
        }

        /// <summary>
        /// Checks the group key first, so a group that has no scaling returns false instead of
        /// throwing KeyNotFoundException on the inner lookup.
        /// </summary>
        private bool TdmsChannelHasScalingInformation(string ChannelGroupName, string ChannelName)
        {
            lock (syncCallsLock)
            {
                if (tdmsFileScalingInformation.ContainsKey(ChannelGroupName))
                {
                    return tdmsFileScalingInformation[ChannelGroupName].ContainsKey(ChannelName);
                }

                return false;
            }
        }

        private bool TdmsChannelGroupHasScalingInformation(string ChannelGroupName)
        {
            lock (syncCallsLock)
            {
                return tdmsFileScalingInformation.ContainsKey(ChannelGroupName);
            }
        }

        /// <summary>
        /// Indexes both levels directly and throws KeyNotFoundException when either key is absent.
        /// Every caller checks TdmsChannelHasScalingInformation first.
        /// </summary>
        private TdmsChannelScalingInformation GetTdmsChannelScalingInformation(string ChannelGroupName, string ChannelName)
        {
            lock (syncCallsLock)
            {
                return tdmsFileScalingInformation[ChannelGroupName][ChannelName];
            }
        }

        /// <summary>
        /// Turns stored gain and offset into a linear scale mode. A channel with no entry gets
        /// WaveformScaleMode.None, which GetTdmsWriteOptions later reads as "do not write scaled
        /// data".
        /// </summary>
        private WaveformScaleMode GetTdmsChannelScaleMode(string ChannelGroupName, string ChannelName)
        {
            lock (syncCallsLock)
            {
                if (TdmsChannelHasScalingInformation(ChannelGroupName, ChannelName))
                {
                    var scaling = GetTdmsChannelScalingInformation(ChannelGroupName, ChannelName);
                    return WaveformScaleMode.CreateLinearMode(scaling.gain, scaling.offset);
                }

                return WaveformScaleMode.None;
            }
        }

        /// <summary>
        /// Maps the public type enum to a CLR element type for the generic waveform writer. There
        /// is no DateTime case, so a scaled channel given DateTime hits the NotSupportedException
        /// in the default branch, even though such channels can be created.
        /// </summary>
        private void AppendToChannelWithScaling(string ChannelGroupName, string ChannelName, Object Data, TdmsSupportedDataTypes DataType)
        {
            lock (syncCallsLock)
            {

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
            }
        }

        /// <summary>
        /// Accepted forms are List&lt;T&gt; and T[]. A single value of type T throws
        /// NotSupportedException, and so does any other object that is not of these forms.
        /// </summary>
        private void AppendWaveformToChannelWithScaling<T>(string ChannelGroupName, string ChannelName, Object Data)
        {
            lock (syncCallsLock)
            {
                // The list branch has no return. It ends normally because every later check fails
                // for a List<T>: the array cast gives null, the scalar test is false, and the
                // final test sees a non-null dataList, so nothing is thrown.
                var dataList = Data as List<T>;
                if (dataList != null)
                {
                    AnalogWaveform<T> waveform = new AnalogWaveform<T>(0);
                    // The scale mode is set before the samples are appended, from the current gain
                    // and offset for this channel.
                    waveform.ScaleMode = GetTdmsChannelScaleMode(ChannelGroupName, ChannelName);
                    waveform.Append(dataList.ToArray());
                    // The waveform is written to the main file with scaled output enabled, an
                    // empty timing axis name and per-waveform timing.
                    AppendWaveformToChannel(ChannelGroupName, ChannelName, waveform, TdmsSaveFile.Main, true, "", TdmsWaveformTimingType.WFTPerWaveform);
                }

                // The element type must match T exactly. For example, DataType Double with an
                // int[] gives null here, fails the scalar test, and reaches the mismatch exception
                // below.
                var dataArray = Data as T[];
                if (dataArray != null)
                {
                    AnalogWaveform<T> waveform = new AnalogWaveform<T>(0);
                    waveform.ScaleMode = GetTdmsChannelScaleMode(ChannelGroupName, ChannelName);
                    waveform.Append(dataArray);
                    AppendWaveformToChannel(ChannelGroupName, ChannelName, waveform, TdmsSaveFile.Main, true, "", TdmsWaveformTimingType.WFTPerWaveform);
                    return;
                }

                if (Data is T)
                {
                    T dataScalar = (T)Data;

                    throw new NotSupportedException("Scalar data is not supported for scaled channels.");
                }

                // Reached only for data that is neither a List<T> nor a T[] nor a single T.
                if (dataList == null)
                {
                    throw new NotSupportedException("Data does not match the given data type.");
                }
            }
        }

        /// <summary>
        /// Writes one waveform to one channel with caller-supplied write options. Both lookups
        /// return null for a missing name, and the null is passed on to the library call.
        /// </summary>
        private void AppendWaveformToChannel<T>(string ChannelGroupName, string ChannelName, AnalogWaveform<T> waveform, TdmsSaveFile tdmsSaveFile, bool writeScaledData, string TimingAxisName, TdmsWaveformTimingType tdmsWaveformTimingType)
        {
            lock (syncCallsLock)
            {
                TdmsChannelGroup group = GetChannelGroup(ChannelGroupName);
                TdmsChannel channel = GetChannel(ChannelGroupName, ChannelName);
                TdmsAnalogWaveformWriteOptions TdmsAnalogWaveformOptions = new TdmsAnalogWaveformWriteOptions(tdmsSaveFile, writeScaledData, TimingAxisName, tdmsWaveformTimingType);

                group.AppendAnalogWaveform(channel, waveform, TdmsAnalogWaveformOptions);
            }
        }

        /// <summary>
        /// Writes many waveforms in one batch per channel group. For each distinct group, it builds
        /// three index-aligned arrays from that group's waveforms: the matching channels,
        /// AnalogWaveform&lt;T&gt; copies carrying each channel's scale mode, and write options
        /// derived from those scale modes. It then makes a single AppendAnalogWaveforms call for
        /// the group.
        /// </summary>
        public void AppendWaveforms<T>(List<Waveform> waveforms)
        {
            lock (syncCallsLock)
            {
                List<string> groupNames = Waveform.GetDistinctChannelGroupNames(waveforms);

                foreach (string groupName in groupNames)
                {
                    TdmsChannelGroup group = GetChannelGroup(groupName);
                    List<Waveform> waveformsInThisGroup = Waveform.GetWaveformsMatchingChannelGroup(waveforms, groupName);
                    // This array, the converted waveforms and the options are all built by
                    // iterating waveformsInThisGroup in the same order, so index i in each refers
                    // to the same channel.
                    TdmsChannel[] channelsInGroup = GetChannelsMatchingWaveforms(group, waveformsInThisGroup);
                    AnalogWaveform<T>[] convertedWaveforms = GetAnalogWaveforms<T>(waveformsInThisGroup);
                    TdmsAnalogWaveformWriteOptions[] tdmsWriteOptions = GetTdmsWriteOptions(convertedWaveforms);

                    group.AppendAnalogWaveforms(channelsInGroup, convertedWaveforms, tdmsWriteOptions);
                }
            }
        }

        /// <summary>
        /// Builds one option set per waveform. Scaled output is requested only when the waveform's
        /// scale mode is not None, which happens exactly when scaling is registered for its
        /// channel.
        /// </summary>
        private TdmsAnalogWaveformWriteOptions[] GetTdmsWriteOptions<T>(AnalogWaveform<T>[] waveforms)
        {
            lock (syncCallsLock)
            {
                TdmsAnalogWaveformWriteOptions[] outOptions = new TdmsAnalogWaveformWriteOptions[waveforms.Count()];

                for (int i = 0; i < waveforms.Count(); i++)
                {
                    outOptions[i] = new TdmsAnalogWaveformWriteOptions(TdmsSaveFile.Main, waveforms[i].ScaleMode != WaveformScaleMode.None, "", TdmsWaveformTimingType.WFTPerWaveform);
                }

                return outOptions;
            }
        }

        /// <summary>
        /// Resolves each waveform's channel by name within the group, in waveform order. First
        /// throws InvalidOperationException when no channel has that name. If names repeat, the
        /// first match is used.
        /// </summary>
        private TdmsChannel[] GetChannelsMatchingWaveforms(TdmsChannelGroup group, List<Waveform> waveforms)
        {
            lock (syncCallsLock)
            {
                TdmsChannelCollection channels = group.GetChannels();
                List<TdmsChannel> outChannels = new List<TdmsChannel>();

                foreach (var waveform in waveforms)
                {
                    outChannels.Add(channels.Where(item => item.Name == waveform.ChannelName).First() as TdmsChannel);
                }

                return outChannels.ToArray();
            }
        }

        /// <summary>
        /// Copies each waveform's Data into a new AnalogWaveform&lt;T&gt;. Data must be a T[] of
        /// exactly that T; a List or any other array type yields null from the cast, and that null
        /// is handed to Append.
        /// </summary>
        private AnalogWaveform<T>[] GetAnalogWaveforms<T>(List<Waveform> waveforms)
        {
            lock (syncCallsLock)
            {
                AnalogWaveform<T>[] outWaveforms = new AnalogWaveform<T>[waveforms.Count];

                for (int i = 0; i < waveforms.Count; i++)
                {
                    AnalogWaveform<T> newWaveform = new AnalogWaveform<T>(0);
                    newWaveform.Append(waveforms[i].Data as T[]);

                    // Channels without scaling get None here, unlike GetAnalogWaveformWithScaling,
                    // which falls back to a linear mode with gain 1 and offset 0.
                    newWaveform.ScaleMode = GetTdmsChannelScaleMode(waveforms[i].ChannelGroupName, waveforms[i].ChannelName);
                    outWaveforms[i] = newWaveform;
                }

                return outWaveforms;
            }
        }

        /// <summary>
        /// Copies the group's channel collection into an array, keeping the collection's order.
        /// </summary>
        private TdmsChannel[] GetAllChannelsFromGroup(TdmsChannelGroup group)
        {
            lock (syncCallsLock)
            {
                TdmsChannelCollection allChannelsInGroup = group.GetChannels();
                TdmsChannel[] outChannels = new TdmsChannel[allChannelsInGroup.Count()];

                for (int i = 0; i < allChannelsInGroup.Count; i++)
                {
                    outChannels[i] = allChannelsInGroup[i];
                }

                return outChannels;
            }
        }

        /// <summary>
        /// Returns the group's channels reordered to follow ChannelNames. For example, a group
        /// holding [A, B] with names [B, A] gives [B, A]. The loop runs once per channel in the
        /// group and reads ChannelNames[i], so ChannelNames needs at least that many entries or
        /// IndexOutOfRangeException is thrown.
        /// </summary>
        private TdmsChannel[] GetAllChannelsFromGroup(TdmsChannelGroup group, string[] ChannelNames)
        {
            lock (syncCallsLock)
            {
                TdmsChannelCollection allChannelsInGroup = group.GetChannels();
                TdmsChannel[] outChannels = new TdmsChannel[allChannelsInGroup.Count()];

                for (int i = 0; i < allChannelsInGroup.Count(); i++)
                {
                    int channelIndex = allChannelsInGroup.IndexOf(GetChannel(group.Name, ChannelNames[i]));
                    outChannels[i] = allChannelsInGroup[channelIndex];
                }

                return outChannels;
            }
        }

        /// <summary>
        /// Pairs ChannelNames[i] with waveforms[i] and writes all of them in one call. No write
        /// options are passed and the scaling dictionary is not consulted, so any scale mode must
        /// already be set on the waveforms, for example by GetAnalogWaveformWithScaling. A missing
        /// channel name adds null to the array.
        /// </summary>
        public void AppendAnalogWaveforms<T>(string Groupname, string[] ChannelNames, AnalogWaveform<T>[] waveforms)
        {
            lock (syncCallsLock)
            {
                TdmsChannelGroup group = GetChannelGroup(Groupname);
                List<TdmsChannel> channels = new List<TdmsChannel>();

                foreach (string ChannelName in ChannelNames)
                {
                    channels.Add(GetChannel(Groupname, ChannelName));
                }

                group.AppendAnalogWaveforms(channels.ToArray(), waveforms);
            }
        }

        /// <summary>
        /// Builds, but does not write, a waveform from a T[] for later batch use. The scale mode is
        /// the channel's registered scaling or the gain-1 offset-0 default. The waveform's
        /// ChannelName is set so the caller can pair it with its channel. A List&lt;T&gt; is not
        /// accepted here and reaches the "Unknown data type." exception.
        /// </summary>
        public AnalogWaveform<T> GetAnalogWaveformWithScaling<T>(string ChannelGroupName, string ChannelName, Object Data)
        {
            lock (syncCallsLock)
            {
                T[] dataArray = Data as T[];
                if (dataArray != null)
                {
                    AnalogWaveform<T> waveform = new AnalogWaveform<T>(0);
                    TdmsAnalogWaveformWriteOptions tdmsWriteOtions = new TdmsAnalogWaveformWriteOptions(TdmsSaveFile.Main, true, "", TdmsWaveformTimingType.WFTPerWaveform);
                    SetScaleMode(ChannelGroupName, ChannelName, ref waveform);
                    waveform.Append(dataArray);
                    waveform.ChannelName = ChannelName;
                    return waveform;

                }
                else if (Data is T)
                {
                    T Datum = (T)Data;

                    throw new NotSupportedException("Scalar data is not supported for waveforms.");
                }
                else
                {
                    throw new NotSupportedException("Unknown data type.");
                }
            }
        }

        /// <summary>
        /// Always assigns some linear mode. Unscaled channels get the default identity mode instead
        /// of None.
        /// </summary>
        private void SetScaleMode<T>(string ChannelGroupName, string ChannelName, ref AnalogWaveform<T> AnalogWaveform)
        {
            lock (syncCallsLock)
            {
                if (TdmsChannelHasScalingInformation(ChannelGroupName, ChannelName))
                {
                    AnalogWaveform.ScaleMode = GetTdmsChannelScaleMode(ChannelGroupName, ChannelName);
                }
                else
                {
                    AnalogWaveform.ScaleMode = GetDefaultScaleMode();
                }
            }
        }

        /// <summary>
        /// A linear mode with gain 1 and offset 0, so the scaled values equal the raw samples while
        /// the waveform still carries an explicit linear scale mode.
        /// </summary>
        private WaveformScaleMode GetDefaultScaleMode()
        {
            lock (syncCallsLock)
            {
                return WaveformScaleMode.CreateLinearMode(1, 0);
            }
        }

        /// <summary>
        /// Chooses the CLR element type from the type stored on the channel in the file, not from
        /// any caller argument. For example, an I32 channel given a double[] runs
        /// AppendDataToChannel&lt;int&gt;, fails all three shape checks, and throws
        /// ArgumentException.
        /// </summary>
        private void AppendDataWithoutScaling(string ChannelGroupName, string ChannelName, Object Data)
        {
            lock (syncCallsLock)
            {
                TdmsChannel tdmsChannel = GetChannel(ChannelGroupName, ChannelName);

                // GetChannel returns null for an unknown group or channel. This turns that case
                // into an explicit exception carrying the variable name.
                if (tdmsChannel == null) throw new NullReferenceException(nameof(tdmsChannel));


                switch (tdmsChannel.TdmsDataType)
                {
                    case TdmsDataType.Boolean:
                        AppendDataToChannel<bool>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.DoubleFloat:
                        AppendDataToChannel<double>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.SingleFloat:
                        AppendDataToChannel<float>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.String:
                        AppendDataToChannel<string>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.I8:
                        AppendDataToChannel<sbyte>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.I16:
                        AppendDataToChannel<short>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.I32:
                        AppendDataToChannel<int>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.I64:
                        AppendDataToChannel<long>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.U8:
                        AppendDataToChannel<byte>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.U16:
                        AppendDataToChannel<ushort>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.U32:
                        AppendDataToChannel<uint>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.U64:
                        AppendDataToChannel<ulong>(tdmsChannel, Data);
                        break;

                    case TdmsDataType.DateTime:
                        AppendDataToChannel<DateTime>(tdmsChannel, Data);
                        break;

                    default:
                        throw new NotSupportedException("Datatype is not supportes");
                }
            }
        }

        /// <summary>
        /// Accepts a T[], a single T or a List&lt;T&gt;, checked in that order, with exact type
        /// matching. For a string channel, the value "abc" is not a string[], so it is appended as
        /// one scalar. Null or any other shape throws ArgumentException.
        /// </summary>
        private void AppendDataToChannel<T>(TdmsChannel tdmsChannel, Object values)
        {
            lock (syncCallsLock)
            {
                T[] dataArray = values as T[];

                if (dataArray != null)
                {
                    tdmsChannel.AppendData(dataArray);
                    return;
                }

                if (values is T)
                {
                    T dataScalar = (T)values;
                    tdmsChannel.AppendData(dataScalar);
                    return;
                }

                var dataList = values as List<T>;
                if (dataList != null)
                {
                    tdmsChannel.AppendData(dataList.ToArray());
                    return;
                }

                throw new ArgumentException();
            }
        }


        /// <summary>
        /// Same type dispatch as CreateFileProperty, but attached to a channel and without a
        /// PrecisionDateTime branch. A missing group or channel throws NullReferenceException
        /// before any type test.
        /// </summary>
        public void CreateChannelProperty(String ChannelGroupName, String ChannelName, String propertyName, Object propertyValue)
        {
            lock (syncCallsLock)
            {
                TdmsChannel tdmsChannel = GetChannel(ChannelGroupName, ChannelName);

                if (tdmsChannel == null) throw new NullReferenceException(nameof(tdmsChannel));


                if (propertyValue is bool)
                {
                    var value = (bool)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Boolean, value));
                    return;
                }

                if (propertyValue is DateTime)
                {
                    var value = (DateTime)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.DateTime, new PrecisionDateTime(value)));
                    return;
                }

                if (propertyValue is double)
                {
                    var value = (double)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Double, value));
                    return;
                }

                if (propertyValue is float)
                {
                    var value = (float)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Float, value));
                    return;
                }

                if (propertyValue is short)
                {
                    var value = (short)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I16, value));
                    return;
                }

                if (propertyValue is int)
                {
                    var value = (int)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I32, value));
                    return;
                }

                if (propertyValue is long)
                {
                    var value = (long)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I64, value));
                    return;
                }

                if (propertyValue is sbyte)
                {
                    var value = (sbyte)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I8, value));
                    return;
                }

                var stringProp = propertyValue as string;
                if (stringProp != null)
                {
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.String, stringProp));
                    return;
                }

                if (propertyValue is ushort)
                {
                    var value = (ushort)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U16, value));
                    return;
                }

                if (propertyValue is uint)
                {
                    var value = (uint)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U32, value));
                    return;
                }

                if (propertyValue is ulong)
                {
                    var value = (ulong)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U64, value));
                    return;
                }

                if (propertyValue is byte)
                {
                    var value = (byte)propertyValue;
                    tdmsChannel.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U8, value));
                    return;
                }

                throw new NotSupportedException("Datatype not supported by TDMS Libraray.");
            }
        }

        /// <summary>
        /// Same type dispatch as the channel variant, but attached to a channel group. A missing
        /// group throws NullReferenceException.
        /// </summary>
        public void CreateChannelGroupProperty(String ChannelGroupName, String propertyName, Object propertyValue)
        {
            lock (syncCallsLock)
            {
                TdmsChannelGroup tdmsChannelGroup = GetChannelGroup(ChannelGroupName);

                if (tdmsChannelGroup == null) throw new NullReferenceException(nameof(tdmsChannelGroup));


                if (propertyValue is bool)
                {
                    var value = (bool)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Boolean, value));
                    return;
                }

                if (propertyValue is DateTime)
                {
                    var value = (DateTime)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.DateTime, new PrecisionDateTime(value)));
                    return;
                }

                if (propertyValue is double)
                {
                    var value = (double)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Double, value));
                    return;
                }

                if (propertyValue is float)
                {
                    var value = (float)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.Float, value));
                    return;
                }

                if (propertyValue is short)
                {
                    var value = (short)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I16, value));
                    return;
                }

                if (propertyValue is int)
                {
                    var value = (int)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I32, value));
                    return;
                }

                if (propertyValue is long)
                {
                    var value = (long)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I64, value));
                    return;
                }

                if (propertyValue is sbyte)
                {
                    var value = (sbyte)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.I8, value));
                    return;
                }

                var stringProp = propertyValue as string;
                if (stringProp != null)
                {
                    var value = stringProp;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.String, value));
                    return;
                }

                if (propertyValue is ushort)
                {
                    var value = (ushort)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U16, value));
                    return;
                }

                if (propertyValue is uint)
                {
                    var value = (uint)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U32, value));
                    return;
                }

                if (propertyValue is ulong)
                {
                    var value = (ulong)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U64, value));
                    return;
                }

                if (propertyValue is byte)
                {
                    var value = (byte)propertyValue;
                    tdmsChannelGroup.AddProperty(new TdmsProperty(propertyName, TdmsPropertyDataType.U8, value));
                    return;
                }

                throw new NotSupportedException("Datatype not supported by TDMS Libraray.");
            }
        }

        /// <summary>
        /// The group is checked first, so a missing group returns false rather than failing on a
        /// null group. Membership is tested by channel name on the group's channel collection.
        /// </summary>
        public bool ChannelExists(string ChannelGroupName, string ChannelName)
        {
            lock (syncCallsLock)
            {
                if (ChannelGroupExists(ChannelGroupName))
                {
                    return GetChannelGroup(ChannelGroupName).GetChannels().Contains(ChannelName);
                }

                return false;
            }
        }

        /// <summary>
        /// Returns null when either the group or the channel is missing. Callers either throw on
        /// that null themselves or pass it on to library calls.
        /// </summary>
        private TdmsChannel GetChannel(string ChannelGroupName, string ChannelName)
        {
            lock (syncCallsLock)
            {
                if (ChannelExists(ChannelGroupName, ChannelName) && ChannelGroupExists(ChannelGroupName))
                {
                    return GetChannelGroup(ChannelGroupName).GetChannel(ChannelName);
                }

                return null;
            }
        }

        /// <summary>
        /// Tests membership by group name on the open file's group collection, so a file must be
        /// open.
        /// </summary>
        public bool ChannelGroupExists(string ChannelGroupName)
        {
            lock (syncCallsLock)
            {
                return tdmsFile.GetChannelGroups().Contains(ChannelGroupName);
            }
        }

        /// <summary>
        /// Adds without checking for an existing group. Both public CreateChannelGroup overloads
        /// check ChannelGroupExists first.
        /// </summary>
        private void AddChannelGroup(string ChannelGroupName, string Description)
        {
            lock (syncCallsLock)
            {
                tdmsFile.GetChannelGroups().Add(new TdmsChannelGroup(ChannelGroupName, Description));
            }
        }

        /// <summary>
        /// Returns null for a missing group. Callers that call a member on the result directly,
        /// such as CreateChannel, then throw NullReferenceException.
        /// </summary>
        private TdmsChannelGroup GetChannelGroup(string ChannelGroupName)
        {
            lock (syncCallsLock)
            {
                if (ChannelGroupExists(ChannelGroupName))
                {
                    return tdmsFile.GetChannelGroup(ChannelGroupName);
                }

                return null;
            }
        }

        /// <summary>
        /// Maps the public type enum to the library's channel data type, including DateTime. Any
        /// value not listed throws NotImplementedException.
        /// </summary>
        private TdmsDataType GetNiTdmsDataType(TdmsSupportedDataTypes dataType)
        {
            lock (syncCallsLock)
            {
                switch (dataType)
                {
                    case TdmsSupportedDataTypes.Boolean:
                        return TdmsDataType.Boolean;

                    case TdmsSupportedDataTypes.Double:
                        return TdmsDataType.DoubleFloat;

                    case TdmsSupportedDataTypes.Float:
                        return TdmsDataType.SingleFloat;

                    case TdmsSupportedDataTypes.Int16:
                        return TdmsDataType.I16;

                    case TdmsSupportedDataTypes.Int32:
                        return TdmsDataType.I32;

                    case TdmsSupportedDataTypes.Int64:
                        return TdmsDataType.I64;

                    case TdmsSupportedDataTypes.Int8:
                        return TdmsDataType.I8;

                    case TdmsSupportedDataTypes.String:
                        return TdmsDataType.String;

                    case TdmsSupportedDataTypes.UInt16:
                        return TdmsDataType.U16;

                    case TdmsSupportedDataTypes.UInt32:
                        return TdmsDataType.U32;

                    case TdmsSupportedDataTypes.UInt64:
                        return TdmsDataType.U64;

                    case TdmsSupportedDataTypes.UInt8:
                        return TdmsDataType.U8;

                    case TdmsSupportedDataTypes.DateTime:
                        return TdmsDataType.DateTime;

                    default:
                        throw new NotImplementedException("Unknown Type.");
                }
            }
        }

    }
}
