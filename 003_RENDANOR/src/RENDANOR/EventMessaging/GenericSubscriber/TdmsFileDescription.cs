/*
 * Collects in memory the layout of a TDMS file before the file is created: file-level properties,
 * channel groups with their channels, extra properties and per-channel gain and offset scaling.
 * Groups must be added before their channels, because adding a channel looks its group up by name.
 * The nested types are plain data holders, and the writer reads these lists each time it starts a
 * new file.
 */
using System.Collections.Generic;
using System.Linq;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class TdmsFileDescription
    {
        /// <summary>
        /// AddFileProperties replaces this object as a whole; until then it is an empty
        /// FileProperties with a null path and a maxFileSize of 0.
        /// </summary>
        internal FileProperties fileProperties { get; private set; }
        internal List<ChannelGroup> ChannelGroups { get; }
        internal List<Property> Properties { get; }
        internal List<ChannelScaling> Scaling { get; }

        public TdmsFileDescription()
        {
            ChannelGroups = new List<ChannelGroup>();
            Properties = new List<Property>();
            Scaling = new List<ChannelScaling>();
            fileProperties = new FileProperties();
        }

        /// <summary>
        /// Stores the given lists themselves rather than copies, so later Add calls also change the
        /// caller's lists.
        /// </summary>
        public TdmsFileDescription(FileProperties File, List<ChannelGroup> ChannelGroups, List<Property> Properties, List<ChannelScaling> Scaling)
        {
            fileProperties = File;
            this.ChannelGroups = ChannelGroups;
            this.Properties = Properties;
            this.Scaling = Scaling;
        }

        public void AddChannelGroup(string Name, string Description, List<Channel> tdmsChannels)
        {
            ChannelGroups.Add(new ChannelGroup(Name, Description, tdmsChannels));
        }

        public void AddChannelGroup(string Name, string Description)
        {
            ChannelGroups.Add(new ChannelGroup(Name, Description,new List<Channel>()));
        }

        /// <summary>
        /// The group casts the int to TdmsSupportedDataTypes without checking its range.
        /// </summary>
        public void AddChannel(string GroupName, string ChannelName, string Description, string UnitString, int TdmsChannelDataType)
        {
            GetChannelGroup(GroupName).AddChannel(ChannelName, Description, UnitString, TdmsChannelDataType);
        }

        private ChannelGroup GetChannelGroup(string GroupName)
        {
            // First throws InvalidOperationException when no group has this name; if two groups
            // share a name, channels go to the one added first.
            return ChannelGroups.Where(x => x.Name == GroupName).First();
        }

        /// <summary>
        /// maxFileSize is given in megabytes here, and FileProperties converts it to bytes.
        /// </summary>
        public void AddFileProperties(string filePath, string fileType, string Name, string Description, string Title, string Author, long maxFileSize)
        {
            fileProperties = new FileProperties(filePath, fileType, Name, Description, Title, Author, maxFileSize);
        }

        public void AddProperty(Property tdmsProperty)
        {
            Properties.Add(tdmsProperty);
        }

        public void AddProperty(string ChannelGroupName, string ChannelName, string PropertyName, object PropertyValue)
        {
            Properties.Add(new Property(ChannelGroupName, ChannelName, PropertyName, PropertyValue));
        }

        /// <summary>
        /// Each call adds a new entry; nothing merges or rejects a second scaling for the same
        /// channel.
        /// </summary>
        public void AddScaling(string ChannelGroupName, string ChannelName, double Gain, double Offset)
        {
            Scaling.Add(new ChannelScaling(ChannelGroupName, ChannelName, Gain, Offset));
        }

        public void AddScaling(ChannelScaling ChannelScaling)
        {
            Scaling.Add(ChannelScaling);
        }

        public class ChannelScaling
        {
            public string ChannelGroupName { get; private set; }
            public string ChannelName { get; private set; }
            public double Gain { get; private set; }
            public double Offset { get; private set; }

            public ChannelScaling(string ChannelGroupName, string ChannelName, double Gain, double Offset)
            {
                this.ChannelGroupName = ChannelGroupName;
                this.ChannelName = ChannelName;
                this.Gain = Gain;
                this.Offset = Offset;
            }
        }

        public class Property
        {
            public string ChannelGroupName { get; }
            public string ChannelName { get; }
            public string PropertyName { get; }
            public object PropertyValue { get; }

            public Property(string ChannelGroupName, string ChannelName, string PropertyName, object PropertyValue)
            {
                this.ChannelGroupName = ChannelGroupName;
                this.ChannelName = ChannelName;
                this.PropertyName = PropertyName;
                this.PropertyValue = PropertyValue;
            }
        }

        public class FileProperties
        {
            /// <summary>
            /// This is the only settable member, so the path can change after construction while
            /// the other values stay fixed.
            /// </summary>
            public string filePath { get; set; }
            public string fileType { get; }
            public string Name { get; }
            public string Description { get; }
            public string Title { get; }
            public string Author { get; }
            public long maxFileSize { get; }

            /// <summary>
            /// Leaves every member at its default, so maxFileSize is 0 and all strings are null.
            /// </summary>
            public FileProperties()
            {
            }

            public FileProperties(string filePath, string fileType, string Name, string Description, string Title, string Author, long maxFileSizeInMegaByte)
            {
                this.filePath = filePath;
                this.fileType = fileType;
                this.Name = Name;
                this.Description = Description;
                this.Title = Title;
                this.Author = Author;
                // Converts megabytes to bytes: 5 gives 5 * 1024 * 1024 = 5,242,880.
                this.maxFileSize = maxFileSizeInMegaByte * 1024 * 1024;
            }
        }

        public class ChannelGroup
        {
            public string Name { get; }
            public string Description { get; }
            /// <summary>
            /// Holds the list passed to the constructor, not a copy, so channels added here also
            /// appear in that list.
            /// </summary>
            public List<Channel> Channels { get; }

            public ChannelGroup(string name, string description, List<Channel> Channels)
            {
                Name = name;
                Description = description;
                this.Channels = Channels;
            }

            public void AddChannel(string Name, string Description, string UnitString, int TdmsChannelDataType)
            {
                // Casting an int to an enum accepts any value, including numbers that have no
                // named member.
                Channels.Add(new Channel(Name, Description, UnitString, (TdmsSupportedDataTypes)TdmsChannelDataType));
            }

            public void AddChannel(string Name, string Description, string UnitString, TdmsSupportedDataTypes TdmsChannelDataType)
            {
                Channels.Add(new Channel(Name, Description, UnitString, TdmsChannelDataType));
            }
        }

        public class Channel
        {
            public string Name { get; }
            public string Description { get; }
            public string UnitString { get; }
            public TdmsSupportedDataTypes TdmsChannelDataType { get; }

            public Channel(string Name, string Description, string UnitString, TdmsSupportedDataTypes TdmsChannelDataType)
            {
                this.Name = Name;
                this.Description = Description;
                this.UnitString = UnitString;
                this.TdmsChannelDataType = TdmsChannelDataType;
            }
        }
    }
}
