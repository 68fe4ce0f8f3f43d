using System;

namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Element types of measurement-file channels, value for value like RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes
    /// (TdmsReaderWriter casts between the two by value).
    /// </summary>
    public enum TdmsSupportedDataTypes {
        Boolean,
        Double,
        Float,
        Int16,
        Int32,
        Int64,
        Int8,
        String,
        UInt16,
        UInt32,
        UInt64,
        UInt8,
        DateTime
    }
}
