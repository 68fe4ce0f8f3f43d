namespace RENDANOR.Vector.MDF
{
    /// <summary>
    /// represents supported MDF data types
    /// </summary>
    public enum MdfSimpleDataType
    {
        /// <summary>
        /// Writable in WriteData only as DOUBLE and STRING.
        /// </summary>
        DOUBLE,
        UINT,
        INT,
        STRING,
        /// <summary>
        /// special value for channels consisting of different data types
        /// this type must be set in MdfChannelGrpDefinition.GroupDataType
        /// </summary>
        MIXED,
        /// <summary>
        /// Handled neither when writing nor as MIXED; WriteData throws NotImplementedException for
        /// this type.
        /// </summary>
        UNKOWN
    }
}
