// Stand-in for NI Measurement Studio TDMS: the binary TDMS file format (segments with a 28-byte
// lead-in "TDSm", ToC mask, version 4713, next-segment and raw-data offsets; metadata with object
// paths, raw data indexes and properties; raw data chunks), little endian, non-interleaved.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;
using NationalInstruments;

namespace NationalInstruments.Tdms
{
    /// <summary>
    /// One object (file "/", group or channel) of a segment to write: its changed properties and,
    /// for a channel, its type and the values of this segment.
    /// </summary>
    internal sealed class SegmentObject
    {
        public string Path;
        public List<TdmsProperty> Properties = new List<TdmsProperty>();
        public int TypeCode;
        public IList Data;
    }

    /// <summary>
    /// An object as read from a file: properties, and for channels the type and all values.
    /// </summary>
    internal sealed class ParsedObject
    {
        public string Path;
        public List<TdmsProperty> Properties = new List<TdmsProperty>();
        public int TypeCode;
        public IList Data;
        public ulong Count;
        public ulong Size;
    }

    internal static class TdmsFormat
    {
        const uint TocMetaData = 1 << 1, TocNewObjList = 1 << 2, TocRawData = 1 << 3, TocInterleaved = 1 << 5, TocBigEndian = 1 << 6, TocDaqmx = 1 << 7;
        const int Version = 4713;
        const uint NoRawData = 0xFFFFFFFF;
        static readonly DateTime Epoch = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        static readonly BigInteger TwoPow64 = BigInteger.One << 64;

        public static Type ClrType(int code)
        {
            switch (code)
            {
                case 1: return typeof(sbyte);
                case 2: return typeof(short);
                case 3: return typeof(int);
                case 4: return typeof(long);
                case 5: return typeof(byte);
                case 6: return typeof(ushort);
                case 7: return typeof(uint);
                case 8: return typeof(ulong);
                case 9: return typeof(float);
                case 10: return typeof(double);
                case 0x20: return typeof(string);
                case 0x21: return typeof(bool);
                case 0x44: return typeof(DateTime);
                // Only these type codes are handled here; the TDMS format defines more, such as
                // complex floats, which NI's library reads.
                default: throw new NotSupportedException("TDMS data type 0x" + code.ToString("X") + " is not supported.");
            }
        }

        public static IList NewList(int code)
        {
            return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(ClrType(code)));
        }

        public static string GroupPath(string group) => "/'" + group.Replace("'", "''") + "'";

        public static string ChannelPath(string group, string channel) => GroupPath(group) + "/'" + channel.Replace("'", "''") + "'";

        /// <summary>
        /// "/" gives no names, "/'g'" the group, "/'g'/'c'" group and channel.
        /// </summary>
        public static List<string> SplitPath(string path)
        {
            var names = new List<string>();
            int i = 0;
            while (i < path.Length)
            {
                if (path[i] == '\'')
                {
                    var name = new StringBuilder();
                    i++;
                    while (i < path.Length)
                    {
                        if (path[i] == '\'' && i + 1 < path.Length && path[i + 1] == '\'') { name.Append('\''); i += 2; }
                        else if (path[i] == '\'') { i++; break; }
                        else { name.Append(path[i]); i++; }
                    }
                    names.Add(name.ToString());
                }
                else
                {
                    i++;
                }
            }
            return names;
        }

        #region Writing

        /// <summary>
        /// Writes one segment to the file and, if given, its metadata to the index file ("TDSh").
        /// </summary>
        public static void WriteSegment(Stream file, Stream index, List<SegmentObject> objects)
        {
            var meta = new MemoryStream();
            var raw = new MemoryStream();
            var mw = new BinaryWriter(meta, Encoding.UTF8);
            var rw = new BinaryWriter(raw, Encoding.UTF8);

            mw.Write((uint)objects.Count);
            foreach (var obj in objects)
            {
                WriteString(mw, obj.Path);
                if (obj.Data == null)
                {
                    mw.Write(NoRawData);
                }
                else if (obj.TypeCode == (int)TdmsDataType.String)
                {
                    long start = raw.Position;
                    WriteStrings(rw, obj.Data);
                    mw.Write(28u);
                    mw.Write((uint)obj.TypeCode);
                    mw.Write(1u);
                    mw.Write((ulong)obj.Data.Count);
                    mw.Write((ulong)(raw.Position - start));
                }
                else
                {
                    foreach (var value in obj.Data)
                    {
                        WriteValue(rw, obj.TypeCode, value);
                    }
                    mw.Write(20u);
                    mw.Write((uint)obj.TypeCode);
                    mw.Write(1u);
                    mw.Write((ulong)obj.Data.Count);
                }
                mw.Write((uint)obj.Properties.Count);
                foreach (var property in obj.Properties)
                {
                    WriteString(mw, property.Name);
                    mw.Write((uint)property.DataType);
                    WriteValue(mw, (int)property.DataType, property.GetValue());
                }
            }
            mw.Flush();
            rw.Flush();

            uint toc = TocMetaData | TocNewObjList | (raw.Length > 0 ? TocRawData : 0);
            WriteLeadIn(file, "TDSm", toc, meta.Length, raw.Length);
            meta.WriteTo(file);
            raw.WriteTo(file);
            file.Flush();
            if (index != null)
            {
                WriteLeadIn(index, "TDSh", toc, meta.Length, raw.Length);
                meta.WriteTo(index);
                index.Flush();
            }
        }

        static void WriteLeadIn(Stream stream, string tag, uint toc, long metaLength, long rawLength)
        {
            var w = new BinaryWriter(stream, Encoding.ASCII);
            w.Write(Encoding.ASCII.GetBytes(tag));
            w.Write(toc);
            w.Write(Version);
            w.Write((ulong)(metaLength + rawLength));
            w.Write((ulong)metaLength);
            w.Flush();
        }

        static void WriteString(BinaryWriter w, string s)
        {
            var bytes = Encoding.UTF8.GetBytes(s ?? "");
            w.Write((uint)bytes.Length);
            w.Write(bytes);
        }

        /// <summary>
        /// Raw string data: the end offset of every string, then all strings' bytes.
        /// </summary>
        static void WriteStrings(BinaryWriter w, IList values)
        {
            var bytes = new List<byte[]>();
            uint end = 0;
            foreach (string s in values)
            {
                var b = Encoding.UTF8.GetBytes(s ?? "");
                bytes.Add(b);
                end += (uint)b.Length;
                w.Write(end);
            }
            foreach (var b in bytes)
            {
                w.Write(b);
            }
        }

        static void WriteValue(BinaryWriter w, int code, object value)
        {
            switch (code)
            {
                case 1: w.Write((sbyte)value); break;
                case 2: w.Write((short)value); break;
                case 3: w.Write((int)value); break;
                case 4: w.Write((long)value); break;
                case 5: w.Write((byte)value); break;
                case 6: w.Write((ushort)value); break;
                case 7: w.Write((uint)value); break;
                case 8: w.Write((ulong)value); break;
                case 9: w.Write((float)value); break;
                case 10: w.Write((double)value); break;
                case 0x20: WriteString(w, (string)value); break;
                case 0x21: w.Write((bool)value ? (byte)1 : (byte)0); break;
                case 0x44: WriteTimestamp(w, value is PrecisionDateTime p ? p.DateTime : new PrecisionDateTime((DateTime)value).DateTime); break;
                default: throw new NotSupportedException("TDMS data type 0x" + code.ToString("X") + " is not supported.");
            }
        }

        /// <summary>
        /// Positive fractions of a second (units of 2^-64 s), then whole seconds since 1904-01-01
        /// 00:00 UTC.
        /// </summary>
        static void WriteTimestamp(BinaryWriter w, DateTime utc)
        {
            long ticks = utc.Ticks - Epoch.Ticks;
            long seconds = ticks / TimeSpan.TicksPerSecond;
            long rest = ticks % TimeSpan.TicksPerSecond;
            if (rest < 0) { rest += TimeSpan.TicksPerSecond; seconds--; }
            w.Write((ulong)((new BigInteger(rest) << 64) / TimeSpan.TicksPerSecond));
            w.Write(seconds);
        }

        #endregion

        #region Reading

        /// <summary>
        /// Reads every segment of the file; objects come back in the order they first appear.
        /// </summary>
        public static List<ParsedObject> ReadFile(string path)
        {
            var objects = new List<ParsedObject>();
            var byPath = new Dictionary<string, ParsedObject>();
            var active = new List<ParsedObject>();

            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var r = new BinaryReader(stream, Encoding.UTF8);
                while (stream.Length - stream.Position >= 28)
                {
                    string tag = Encoding.ASCII.GetString(r.ReadBytes(4));
                    if (tag != "TDSm")
                    {
                        throw new InvalidDataException("Not a TDMS segment at " + (stream.Position - 4) + ".");
                    }
                    uint toc = r.ReadUInt32();
                    r.ReadInt32();
                    ulong next = r.ReadUInt64();
                    ulong rawOffset = r.ReadUInt64();
                    long start = stream.Position;
                    long end = next == ulong.MaxValue ? stream.Length : start + (long)next;
                    // This stub rejects big-endian, interleaved and DAQmx raw data, unlike NI's
                    // TDMS library, which reads all three.
                    if ((toc & (TocBigEndian | TocInterleaved | TocDaqmx)) != 0)
                    {
                        throw new NotSupportedException("Big endian, interleaved and DAQmx raw data are not supported.");
                    }

                    if ((toc & TocMetaData) != 0)
                    {
                        if ((toc & TocNewObjList) != 0)
                        {
                            active.Clear();
                        }
                        uint count = r.ReadUInt32();
                        for (uint i = 0; i < count; i++)
                        {
                            string objectPath = ReadString(r);
                            if (!byPath.TryGetValue(objectPath, out var obj))
                            {
                                obj = new ParsedObject { Path = objectPath };
                                byPath.Add(objectPath, obj);
                                objects.Add(obj);
                            }
                            uint indexLength = r.ReadUInt32();
                            if (indexLength != NoRawData)
                            {
                                // 0 means: same index as in the previous segment.
                                if (indexLength != 0)
                                {
                                    int typeCode = (int)r.ReadUInt32();
                                    r.ReadUInt32();
                                    obj.Count = r.ReadUInt64();
                                    obj.Size = typeCode == (int)TdmsDataType.String ? r.ReadUInt64() : 0;
                                    if (obj.Data == null)
                                    {
                                        obj.TypeCode = typeCode;
                                        obj.Data = NewList(typeCode);
                                    }
                                }
                                if (!active.Contains(obj))
                                {
                                    active.Add(obj);
                                }
                            }
                            uint propertyCount = r.ReadUInt32();
                            for (uint p = 0; p < propertyCount; p++)
                            {
                                string name = ReadString(r);
                                var type = (TdmsPropertyDataType)r.ReadUInt32();
                                var property = new TdmsProperty(name, type, ReadValue(r, (int)type, true));
                                obj.Properties.RemoveAll(x => x.Name == name);
                                obj.Properties.Add(property);
                            }
                        }
                    }

                    if ((toc & TocRawData) != 0)
                    {
                        stream.Position = start + (long)rawOffset;
                        long chunkSize = 0;
                        foreach (var obj in active)
                        {
                            chunkSize += obj.TypeCode == (int)TdmsDataType.String ? (long)obj.Size : (long)obj.Count * ValueSize(obj.TypeCode);
                        }
                        while (chunkSize > 0 && stream.Position + chunkSize <= end)
                        {
                            foreach (var obj in active)
                            {
                                ReadChunk(r, obj);
                            }
                        }
                    }
                    stream.Position = end;
                }
            }
            return objects;
        }

        static void ReadChunk(BinaryReader r, ParsedObject obj)
        {
            if (obj.TypeCode == (int)TdmsDataType.String)
            {
                var ends = new uint[obj.Count];
                for (ulong i = 0; i < obj.Count; i++)
                {
                    ends[i] = r.ReadUInt32();
                }
                var bytes = r.ReadBytes((int)(obj.Size - 4 * obj.Count));
                uint begin = 0;
                foreach (var stop in ends)
                {
                    obj.Data.Add(Encoding.UTF8.GetString(bytes, (int)begin, (int)(stop - begin)));
                    begin = stop;
                }
            }
            else
            {
                for (ulong i = 0; i < obj.Count; i++)
                {
                    obj.Data.Add(ReadValue(r, obj.TypeCode, false));
                }
            }
        }

        static int ValueSize(int code)
        {
            switch (code)
            {
                case 1: case 5: case 0x21: return 1;
                case 2: case 6: return 2;
                case 3: case 7: case 9: return 4;
                case 4: case 8: case 10: return 8;
                case 0x44: return 16;
                default: throw new NotSupportedException("TDMS data type 0x" + code.ToString("X") + " is not supported.");
            }
        }

        static string ReadString(BinaryReader r)
        {
            int length = (int)r.ReadUInt32();
            return Encoding.UTF8.GetString(r.ReadBytes(length));
        }

        /// <summary>
        /// Timestamps come back as PrecisionDateTime for properties and as UTC DateTime for data.
        /// </summary>
        static object ReadValue(BinaryReader r, int code, bool property)
        {
            switch (code)
            {
                case 1: return r.ReadSByte();
                case 2: return r.ReadInt16();
                case 3: return r.ReadInt32();
                case 4: return r.ReadInt64();
                case 5: return r.ReadByte();
                case 6: return r.ReadUInt16();
                case 7: return r.ReadUInt32();
                case 8: return r.ReadUInt64();
                case 9: return r.ReadSingle();
                case 10: return r.ReadDouble();
                case 0x20: return ReadString(r);
                case 0x21: return r.ReadByte() != 0;
                case 0x44:
                    ulong fractions = r.ReadUInt64();
                    long seconds = r.ReadInt64();
                    // Converting to DateTime ticks rounds the fraction to the nearest 100 ns, so a
                    // timestamp finer than that does not survive a read in this stub.
                    long rest = (long)((new BigInteger(fractions) * TimeSpan.TicksPerSecond + (TwoPow64 >> 1)) >> 64);
                    var time = Epoch.AddTicks(seconds * TimeSpan.TicksPerSecond + rest);
                    return property ? (object)new PrecisionDateTime(time) : time;
                default: throw new NotSupportedException("TDMS data type 0x" + code.ToString("X") + " is not supported.");
            }
        }

        #endregion
    }
}
