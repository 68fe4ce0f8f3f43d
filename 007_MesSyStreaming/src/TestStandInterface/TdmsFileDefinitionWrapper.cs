/*
 * Lets callers outside the assembly build a TDMS file definition step by step, with each public
 * method forwarding its arguments unchanged to a single TdmsFileDescription. The description is
 * created with the wrapper and exposed only inside the assembly, so code there can read what
 * callers have added. Channel groups, channels, file properties, scaling and typed properties each
 * go in through their own call.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using System;

namespace MesSyStreaming.TestStandInterface
{
    public class TdmsFileDefinitionWrapper
    {
        /// <summary>
        /// Each wrapper has one description, created with it and never replaced, because the
        /// property has no setter.
        /// </summary>
        internal TdmsFileDescription fileDescription { get; } = new TdmsFileDescription();

        public void AddChannelGroup(string Name, string Description)
        {
            fileDescription.AddChannelGroup(Name, Description);
        }

        /// <summary>
        /// TdmsChannelDataType is taken as a plain int and forwarded here without a check or
        /// conversion.
        /// </summary>
        public void AddChannel(string GroupName, string ChannelName, string Description, string UnitString, int TdmsChannelDataType)
        {
            fileDescription.AddChannel(GroupName, ChannelName, Description, UnitString, TdmsChannelDataType);
        }

        /// <summary>
        /// The size limit is a long in megabytes and is passed on as is, together with the path and
        /// the descriptive texts.
        /// </summary>
        public void AddFileProperties(String filePath, string fileType, string Name, string Description, string Title, string Author, long maxFileSizeInMegaByte)
        {
            fileDescription.AddFileProperties(filePath, fileType, Name, Description, Title,  Author, maxFileSizeInMegaByte);
        }

        /// <summary>
        /// Gain and Offset are passed on with the group and channel names; how they are applied is
        /// left to the description.
        /// </summary>
        public void AddScaling(string ChannelGroupName, string ChannelName, double Gain, double Offset)
        {
            fileDescription.AddScaling(ChannelGroupName, ChannelName, Gain, Offset);
        }

        /// <summary>
        /// There is one AddProperty overload per value type, so the static type of the caller's
        /// argument picks the overload and the value keeps that type on the way through; for
        /// example, an int argument picks the int overload rather than the long or double one.
        /// </summary>
        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, DateTime PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, bool PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, double PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, float PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, string PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, sbyte PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, short PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, int PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, long PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, byte PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, ushort PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, uint PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }

        /// <summary>
        /// Unsigned 64-bit values have their own overload, so they are not converted to a signed or
        /// floating-point type in this wrapper.
        /// </summary>
        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, ulong PropertyValue)
        {
            fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);
        }        
    }
}
