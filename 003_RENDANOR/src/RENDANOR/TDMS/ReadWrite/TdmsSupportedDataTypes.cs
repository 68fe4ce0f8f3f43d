/*
 * Lists the element types TDMS reading and writing supports: numeric types, Boolean, String and
 * DateTime.
 */
using System;

namespace RENDANOR.TDMS.ReadWrite
{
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
