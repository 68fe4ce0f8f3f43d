namespace RENDANOR.Vector.MDF
{
    /// <summary>
    /// definition of a group of measurement data (channels) in an MDF file
    /// </summary>
    public class MdfChannelGrpDefinition
    {
        /// name of this channel group
        public string Name;

        /// all channels in a channel group must have the same data types.
        /// only exception is MIXED type. if MIXED is set you also need to provide 
        /// the data types of each value channel within the channel group
        public MdfSimpleDataType GroupDataType;
        /// <summary>
        /// Name given to the master (time) channel of the group; every constructor sets it to
        /// "Time".
        /// </summary>
        public string MasterChannelName;

        /// names of all value channels
        public string[] ChannelNames;

        /// optional data types of individual channels
        /// is need if GroupDataType is set to MIXED
        public MdfSimpleDataType[] ChannelTypes;

        /// <summary>
        /// Single channel group: one DOUBLE value channel named "Value" plus the "Time" master
        /// channel.
        /// </summary>
        public MdfChannelGrpDefinition(string name)
        {
            Name = name;
            GroupDataType = MdfSimpleDataType.DOUBLE;
            MasterChannelName = "Time";
            ChannelNames = new[] { "Value" };
        }
        /// <summary>
        /// Single channel group holding one value channel named "Value" of the given type.
        /// </summary>
        public MdfChannelGrpDefinition(string name, MdfSimpleDataType dataType)
        {
            Name = name;
            GroupDataType = dataType;
            MasterChannelName = "Time";
            ChannelNames = new[] { "Value" };
        }

        /// <summary>
        /// Multi-channel group. ChannelNames and ChannelTypes are kept by reference, not copied.
        /// With MIXED, both arrays must have the same length; that is checked only when the file is
        /// created.
        /// </summary>
        public MdfChannelGrpDefinition(string name, MdfSimpleDataType dataType, string[] channelNames, MdfSimpleDataType[] channelTypes = null)
        {
            Name = name;
            GroupDataType = dataType;
            MasterChannelName = "Time";
            ChannelNames = channelNames;
            ChannelTypes = channelTypes;

            // MIXED without per-channel types is rejected here, so WriteData never has to index a
            // null ChannelTypes array.
            if (dataType == MdfSimpleDataType.MIXED && channelTypes == null)
            {
                throw new System.InvalidOperationException("if you provide 'MIXED' data type for a channel group you also need to provide an array of channel data types.");
            }
        }
    }

}
