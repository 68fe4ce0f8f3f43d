/*
 * Lets callers build a TDMS file description step by step. Every public method forwards its
 * arguments unchanged to one TdmsFileDescription created with the wrapper, and other code in this
 * assembly reads that object through the internal property. Channel groups, channels, file
 * properties, scaling and typed properties on one wrapper all go to that same description object.
 */
using RENDANOR.EventMessaging.GenericSubscriber;

namespace MesSyStreaming.TestStandInterface
{
    /// <summary>
    /// This object is used to define the struct of a tdms file.
    /// </summary>
    public class TdmsFileDefinitionWrapper
    {
        /// <summary>
        /// Created together with the wrapper and never reassigned. It is internal, so callers
        /// outside the assembly reach it only through the forwarding methods.
        /// </summary>
        internal TdmsFileDescription fileDescription { get; } = new TdmsFileDescription();

        public void AddChannelGroup(string Name, string Description) => this.fileDescription.AddChannelGroup(Name, Description);

        /// <summary>
        /// The channel data type arrives as a plain int and is passed through without conversion;
        /// no range check happens at this layer.
        /// </summary>
        public void AddChannel(string GroupName, string ChannelName, string Description, string UnitString, int TdmsChannelDataType)
            => this.fileDescription.AddChannel(GroupName, ChannelName, Description, UnitString, TdmsChannelDataType);


        /// <summary>
        /// The maximum file size is taken in megabytes as a long, unlike the int size in
        /// AsciiFileProperties. No argument is validated here.
        /// </summary>
        public void AddFileProperties(string filePath, string fileType, string Name, string Description, string Title, string Author, long maxFileSizeInMegaByte)
            => this.fileDescription.AddFileProperties(filePath, fileType, Name, Description, Title, Author, maxFileSizeInMegaByte);

        /// <summary>
        /// Gain and offset are forwarded as given for the named group and channel.
        /// </summary>
        public void AddScaling(string ChannelGroupName, string ChannelName, double Gain, double Offset)
            => this.fileDescription.AddScaling(ChannelGroupName, ChannelName, Gain, Offset);


        /// <summary>
        /// There is one overload per property value type, so the C# type of the argument picks the
        /// overload here, and each overload passes its value on with that same static type.
        /// </summary>
        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, System.DateTime PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, bool PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, double PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, float PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, string PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, sbyte PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, short PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, int PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, long PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, byte PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, ushort PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, uint PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);

        /// <summary>
        /// ulong is the last overload. An argument whose type is not listed and has no implicit
        /// conversion to a listed type, such as decimal, does not compile.
        /// </summary>
        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, ulong PropertyValue)
            => this.fileDescription.AddProperty(ChannelGroupName, ChannelName, PropertyName, PropertyValue);


    }
}
