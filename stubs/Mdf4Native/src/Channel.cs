// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: one channel (MDF 4 CN block) of a
// channel group and the coding of its values in a record. VLSD values live in the channel's signal data
// (SD block: a UINT32 length before each value), the record holds their offset.
using System;
using System.IO;
using System.Text;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public sealed partial class Channel : Mdf4Object
    {
        internal const byte FixedLengthType = 0;
        internal const byte VlsdType = 1;
        internal const byte MasterType = 2;

        internal readonly ChannelGroup Group;
        internal readonly string Name;
        internal readonly byte Type;
        internal readonly SyncType Sync;
        internal readonly ChannelDataType DataType;
        internal readonly uint ByteOffset;
        internal readonly uint BitCount;
        internal byte BitOffset;
        internal MemoryStream SignalData = new MemoryStream();

        internal Channel(ChannelGroup group, string name, byte type, SyncType sync, ChannelDataType dataType, uint byteOffset, uint bitCount)
        {
            Group = group;
            Name = name;
            Type = type;
            Sync = sync;
            DataType = dataType;
            ByteOffset = byteOffset;
            BitCount = bitCount;
        }

        internal bool IsMaster
        {
            get { return Type == MasterType; }
        }

        public string GetName()
        {
            return Name;
        }

        public ChannelDataType GetDataType()
        {
            return DataType;
        }

        internal double ReadDouble(byte[] record)
        {
            switch (DataType)
            {
                case ChannelDataType.eReal_LE:
                    return BitCount == 32 ? BitConverter.ToSingle(record, (int)ByteOffset) : BitConverter.ToDouble(record, (int)ByteOffset);
                case ChannelDataType.eInteger_Unsigned_LE:
                case ChannelDataType.eInteger_Signed_LE:
                    ulong raw = 0;
                    for (int i = (int)((BitOffset + BitCount + 7) / 8) - 1; i >= 0; i--)
                    {
                        raw = (raw << 8) | record[ByteOffset + i];
                    }
                    raw >>= BitOffset;
                    if (BitCount < 64)
                    {
                        raw &= (1UL << (int)BitCount) - 1;
                        if (DataType == ChannelDataType.eInteger_Signed_LE && (raw >> (int)(BitCount - 1)) != 0)
                        {
                            raw |= ulong.MaxValue << (int)BitCount;
                        }
                    }
                    return DataType == ChannelDataType.eInteger_Signed_LE ? (double)(long)raw : raw;
                default:
                    throw new NotSupportedException("reading " + DataType + " as double");
            }
        }

        internal string ReadString(byte[] record)
        {
            byte[] bytes;
            if (Type == VlsdType)
            {
                int offset = (int)BitConverter.ToUInt64(record, (int)ByteOffset);
                byte[] signal = SignalData.GetBuffer();
                bytes = new byte[BitConverter.ToUInt32(signal, offset)];
                Array.Copy(signal, offset + 4, bytes, 0, bytes.Length);
            }
            else
            {
                bytes = new byte[BitCount / 8];
                Array.Copy(record, ByteOffset, bytes, 0, bytes.Length);
            }
            return TextEncoding().GetString(bytes).TrimEnd('\0');
        }

        internal ErrorCode Write(byte[] record, double value)
        {
            byte[] bytes;
            switch (DataType)
            {
                case ChannelDataType.eReal_LE:
                    bytes = BitCount == 32 ? BitConverter.GetBytes((float)value) : BitConverter.GetBytes(value);
                    break;
                case ChannelDataType.eInteger_Unsigned_LE:
                case ChannelDataType.eInteger_Signed_LE:
                    bytes = BitConverter.GetBytes((long)value);
                    break;
                default:
                    return ErrorCode.eInvalidDataTypeForOperation;
            }
            Array.Copy(bytes, 0, record, ByteOffset, BitCount / 8);
            return ErrorCode.eOK;
        }

        internal ErrorCode Write(byte[] record, string value)
        {
            if (TextEncoding() == null)
            {
                return ErrorCode.eInvalidDataTypeForOperation;
            }
            byte[] bytes = TextEncoding().GetBytes(value + "\0");
            if (Type == VlsdType)
            {
                Array.Copy(BitConverter.GetBytes((ulong)SignalData.Length), 0, record, ByteOffset, 8);
                SignalData.Write(BitConverter.GetBytes((uint)bytes.Length), 0, 4);
                SignalData.Write(bytes, 0, bytes.Length);
            }
            else
            {
                Array.Clear(record, (int)ByteOffset, (int)(BitCount / 8));
                Array.Copy(bytes, 0, record, ByteOffset, Math.Min(bytes.Length, BitCount / 8));
            }
            return ErrorCode.eOK;
        }

        private Encoding TextEncoding()
        {
            switch (DataType)
            {
                case ChannelDataType.eString_SBC:
                    return Encoding.GetEncoding(28591);
                case ChannelDataType.eString_UTF8:
                    return new UTF8Encoding(false);
                case ChannelDataType.eString_UTF16_LE:
                    return new UnicodeEncoding(false, false);
                case ChannelDataType.eString_UTF16_BE:
                    return new UnicodeEncoding(true, false);
                default:
                    return null;
            }
        }
    }
}
