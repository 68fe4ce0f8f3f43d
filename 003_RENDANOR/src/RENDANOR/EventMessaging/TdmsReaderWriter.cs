using NationalInstruments.Tdms;
using System.Collections.Generic;
using System.Numerics;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Defines a reader and writer for tdms data files.
    /// </summary>
    public class TdmsReaderWriter
    {
        /// <summary>
        /// Public facade in the RENDANOR.EventMessaging namespace over the RENDANOR.TDMS.ReadWrite
        /// implementation. Every call goes to this single instance, so one wrapper works on
        /// whatever file that instance has open.
        /// </summary>
        private RENDANOR.TDMS.ReadWrite.TdmsReaderWriter readerWriter = new RENDANOR.TDMS.ReadWrite.TdmsReaderWriter();

        /// <summary>
        /// Opens an existing tdms data file.
        /// </summary>
        /// <param name="path">The location path.</param>
        public void OpenFile(string path)
        {
            // Passed on without checks. Any exception from opening reaches the caller.
            readerWriter.OpenFile(path);
        }

        /// <summary>
        /// Creates a new and empty tdms data file.
        /// </summary>
        /// <param name="path">The location path.</param>
        /// <param name="bufferingDisabled">Defines whether buffering should be disabled.</param>
        /// <param name="autoSave">Defines whether the file should be saved after a write operation.</param>
        public void CreateFile(string path, bool bufferingDisabled, bool autoSave, bool createIndexFile)
        {
            // createIndexFile and the other flags are passed through unchanged. Their effect is
            // decided by the wrapped writer.
            readerWriter.CreateFile(path, bufferingDisabled, autoSave, createIndexFile);
        }

        /// <summary>
        /// Closes an opened data file.
        /// </summary>
        public void CloseFile()
        {
            readerWriter.CloseFile();
        }

        /// <summary>
        /// Saves the opened tdms data file.
        /// </summary>
        public void SaveFile()
        {
            readerWriter.SaveFile();
        }

        /// <summary>
        /// Appends data to an already existing channel.
        /// </summary>
        /// <param name="ChannelGroupName">The name of the channel group to write.</param>
        /// <param name="ChannelName">The name of the channel to write.</param>
        /// <param name="Data">The data to append.</param>
        /// <param name="DataType">The datatype of the data.</param>
        public void AppendDataToChannel(string ChannelGroupName, string ChannelName, dynamic Data, TdmsSupportedDataTypes DataType)
        {
            // Data is dynamic, so the call on the wrapped writer binds at run time from the actual
            // data type, and a mismatch surfaces as a runtime binder exception. The enum is cast
            // by numeric value, so both enums must keep matching values.
            readerWriter.AppendDataToChannel(ChannelGroupName, ChannelName, Data, (RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes)(DataType));
        }

        /// <summary>
        /// Appends data to an already existing channel.
        /// </summary>
        /// <typeparam name="T">Defines the type of the data to append.</typeparam>
        /// <param name="waveforms">Defines the waveforms to append.</param>
        public void AppendWaveforms<T>(List<Waveform> waveforms)
        {
            // T is passed on as given, together with the converted waveform list.
            readerWriter.AppendWaveforms<T>(Waveform.ToInternal(waveforms));
        }

        /// <summary>
        /// Creates a new property for a channel of a channel group.
        /// </summary>
        /// <param name="ChannelGroupName">The name of the channel group to write.</param>
        /// <param name="ChannelName">The name of the channel to write.</param>
        /// <param name="propertyName">Defines the name of the property.</param>
        /// <param name="propertyValue">Defines the value of the property.</param>
        public void CreateChannelProperty(string ChannelGroupName, string ChannelName, string propertyName, dynamic propertyValue)
        {
            // Passes the property name and dynamic value through. The value binds at run time like
            // Data in AppendDataToChannel.
            readerWriter.CreateChannelProperty(ChannelGroupName, ChannelName, propertyName, propertyValue);
        }

        /// <summary>
        /// Write the waveform scaling information to an already existing channel.
        /// </summary>
        /// <param name="ChannelGroupName">The name of the channel group to write.</param>
        /// <param name="ChannelName">The name of the channel to write.</param>
        /// <param name="scalingInformation">Defines the channel scaling information.</param>
        public void AddScalingInformation(string ChannelGroupName, string ChannelName, TdmsChannelScalingInformation scalingInformation)
        {
            // scalingInformation must not be null. ToInternal passes a new copy, so a later
            // RecalculateScalingInformation does not change what was written here.
            readerWriter.AddScalingInformation(ChannelGroupName, ChannelName, scalingInformation.ToInternal());
        }

        /// <summary>
        /// Creates a new channel for a channel group.
        /// </summary>
        /// <param name="ChannelGroupName">The name of the channel group to write.</param>
        /// <param name="ChannelName">The name of the channel to write.</param>
        /// <param name="DataType">Defines the datatype of the channel.</param>
        /// <param name="Description">Defines the channel description.</param>
        /// <param name="UnitString">Defines the unit of the channel data.</param>
        public void CreateChannel(string ChannelGroupName, string ChannelName, TdmsSupportedDataTypes DataType, string Description, string UnitString)
        {
            // Same numeric enum cast as in AppendDataToChannel. The description and unit strings
            // are passed on unchanged.
            readerWriter.CreateChannel(ChannelGroupName, ChannelName, (RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes)(DataType), Description, UnitString);
        }

        /// <summary>
        /// Creates a new channel for a channel group.
        /// </summary>
        /// <param name="ChannelGroupName">The name of the channel group to write.</param>
        /// <param name="ChannelName">The name of the channel to write.</param>
        /// <param name="DataType">Defines the datatype of the channel.</param>
        public void CreateChannel(string ChannelGroupName, string ChannelName, TdmsSupportedDataTypes DataType)
        {
            // Same numeric enum cast. A value without a counterpart in the internal enum is passed
            // on unchecked.
            readerWriter.CreateChannel(ChannelGroupName, ChannelName, (RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes)(DataType));
        }

        /// <summary>
        /// Creates a new channel group.
        /// </summary>
        /// <param name="ChannelGroupName">The name of the channel group to write.</param>
        public void CreateChannelGroup(string ChannelGroupName)
        {
            readerWriter.CreateChannelGroup(ChannelGroupName);
        }

        /// <summary>
        /// Creates a new channel group.
        /// </summary>
        /// <param name="ChannelGroupName">The name of the channel group to write.</param>
        /// <param name="Description">Defines the description of the channel group.</param>
        public void CreateChannelGroup(string ChannelGroupName, string Description)
        {
            readerWriter.CreateChannelGroup(ChannelGroupName, Description);
        }

        /// <summary>
        /// Creates a new property for a channel group.
        /// </summary>
        /// <param name="ChannelGroupName">The name of the channel group to write.</param>
        /// <param name="ChannelName">The name of the channel to write.</param>
        /// <param name="PropertyName">Defines the name of the property.</param>
        /// <param name="PropertyValue">Defines the value of the property.</param>
        public void CreateProperty(string ChannelGroupName, string ChannelName, string PropertyName, dynamic PropertyValue)
        {
            // Takes a channel name as well as a group name. Which object receives the property is
            // decided by the wrapped writer.
            readerWriter.CreateProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        /// <summary>
        /// Adds standard information to the tdms file. Only usefull if a new file is created.
        /// </summary>
        /// <param name="Name">Defines the name of the file.</param>
        /// <param name="Title">Defines the title of the file.</param>
        /// <param name="Author">Defines the author.</param>
        /// <param name="Description">Defines the description.</param>
        public void SetStandardFileProperties(string Name , string Title , string Author , string Description )
        {
            readerWriter.SetStandardFileProperties(Name, Title, Author, Description);
        }
    }
}
