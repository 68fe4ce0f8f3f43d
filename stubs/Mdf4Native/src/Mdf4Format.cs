// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: the MDF 4 block layout. Writes an
// ID block, the HD block with start time and offsets, the header comment (MD, HDcomment XML), one FH block,
// and per channel group a DG/CG pair with its CN blocks (TX names, SD data of VLSD channels) and a DT block.
// Reads the same, plus data groups holding several channel groups (record ids) and DL lists of DT/SD blocks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    internal static class Mdf4Format
    {
        private const int IdBlockSize = 64;
        private const int HdBlockSize = 24 + 6 * 8 + 32;
        private static readonly string[] HeaderFields = { "author", "department", "project", "subject" };

        private sealed class Block
        {
            public string Id;
            public long[] Links;
            public byte[] Data;
        }

        #region writing

        internal static void Write(MdfFile file, Stream stream)
        {
            stream.SetLength(0);
            var w = new BinaryWriter(stream, Encoding.ASCII);
            w.Write(Encoding.ASCII.GetBytes("MDF     "));
            w.Write(Encoding.ASCII.GetBytes(string.Format("{0}.{1:00}    ", file.Version / 100, file.Version % 100)));
            w.Write(Encoding.ASCII.GetBytes("Mdf4Nat "));
            w.Write(new byte[4]);
            w.Write(file.Version);
            w.Write(new byte[30 + 2 + 2]);
            stream.Position = IdBlockSize + HdBlockSize;

            TimeStamp now = TimeStamp.Now();
            var fhComment = new XElement("FHcomment", new XElement("TX", "created"), new XElement("tool_id", "Mdf4Native"),
                new XElement("tool_vendor", "-"), new XElement("tool_version", "1.0"));
            long fh = WriteBlock(w, "##FH", new long[] { 0, WriteText(w, "##MD", fhComment.ToString(SaveOptions.DisableFormatting)) }, 16);
            w.Write(now.Ns);
            w.Write(now.TimeZoneOffsetMin);
            w.Write(now.DstOffsetMin);
            w.Write(now.Flags);
            w.Write(new byte[3]);

            var properties = new XElement("common_properties");
            string[] values = { file.Author, file.Department, file.Project, file.Subject };
            for (int i = 0; i < HeaderFields.Length; i++)
            {
                properties.Add(new XElement("e", new XAttribute("name", HeaderFields[i]), values[i]));
            }
            var hdComment = new XElement("HDcomment", new XElement("TX", file.Comment), properties);
            long md = WriteText(w, "##MD", hdComment.ToString(SaveOptions.DisableFormatting));

            long firstDg = 0;
            for (int i = file.Groups.Count - 1; i >= 0; i--)
            {
                firstDg = WriteDataGroup(w, file.Groups[i], firstDg);
            }

            stream.Position = IdBlockSize;
            WriteBlock(w, "##HD", new long[] { firstDg, fh, 0, 0, 0, md }, 32);
            w.Write(file.StartTime.Ns);
            w.Write(file.StartTime.TimeZoneOffsetMin);
            w.Write(file.StartTime.DstOffsetMin);
            w.Write(file.StartTime.Flags);
            w.Write(new byte[3]);
            w.Write(0.0);
            w.Write(0.0);
            w.Flush();
        }

        private static long WriteDataGroup(BinaryWriter w, ChannelGroup group, long nextDg)
        {
            long firstCn = 0;
            for (int i = group.Channels.Count - 1; i >= 0; i--)
            {
                Channel channel = group.Channels[i];
                long name = WriteText(w, "##TX", channel.Name);
                long signalData = 0;
                if (channel.Type == Channel.VlsdType)
                {
                    signalData = WriteBlock(w, "##SD", new long[0], channel.SignalData.Length);
                    channel.SignalData.WriteTo(w.BaseStream);
                }
                firstCn = WriteBlock(w, "##CN", new long[] { firstCn, 0, name, 0, 0, signalData, 0, 0 }, 72);
                w.Write(channel.Type);
                w.Write((byte)channel.Sync);
                w.Write((byte)channel.DataType);
                w.Write(channel.BitOffset);
                w.Write(channel.ByteOffset);
                w.Write(channel.BitCount);
                w.Write(0u); // flags
                w.Write(0u); // invalidation bit position
                w.Write(new byte[4]); // precision, reserved, attachment count
                w.Write(new byte[6 * 8]); // value, limit and extended limit ranges
            }

            long acquisitionName = group.Name == null ? 0 : WriteText(w, "##TX", group.Name);
            long cg = WriteBlock(w, "##CG", new long[] { 0, firstCn, acquisitionName, 0, 0, 0 }, 32);
            w.Write(0UL); // record id
            w.Write((ulong)group.Records.Count);
            w.Write((ushort)0); // flags
            w.Write((ushort)0); // path separator
            w.Write(new byte[4]);
            w.Write(group.DataBytes);
            w.Write(group.InvalBytes);

            long dt = WriteBlock(w, "##DT", new long[0], group.Records.Sum(r => (long)r.Length));
            foreach (byte[] record in group.Records)
            {
                w.Write(record);
            }

            long dg = WriteBlock(w, "##DG", new long[] { nextDg, cg, dt, 0 }, 8);
            w.Write(new byte[8]); // record id size 0: one channel group per data group
            return dg;
        }

        /// <summary>
        /// Writes a TX or MD block: the UTF-8 text, zero-terminated and padded to 8 bytes.
        /// </summary>
        private static long WriteText(BinaryWriter w, string id, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            long at = WriteBlock(w, id, new long[0], (bytes.Length + 8) / 8 * 8);
            w.Write(bytes);
            w.Write(new byte[8 - bytes.Length % 8]);
            return at;
        }

        /// <summary>
        /// Writes a block header and its links at the next 8-byte boundary; the caller writes the data.
        /// </summary>
        private static long WriteBlock(BinaryWriter w, string id, long[] links, long dataLength)
        {
            while (w.BaseStream.Position % 8 != 0)
            {
                w.Write((byte)0);
            }
            long at = w.BaseStream.Position;
            w.Write(Encoding.ASCII.GetBytes(id));
            w.Write(0u);
            w.Write((ulong)(24 + links.Length * 8 + dataLength));
            w.Write((ulong)links.Length);
            foreach (long link in links)
            {
                w.Write(link);
            }
            return at;
        }

        #endregion

        #region reading

        internal static void Read(MdfFile file, Stream stream)
        {
            var r = new BinaryReader(stream, Encoding.ASCII);
            if (Encoding.ASCII.GetString(r.ReadBytes(8)) != "MDF     ")
            {
                throw new FormatException("not an MDF file");
            }
            stream.Position = 28;
            file.Version = r.ReadUInt16();
            if (file.Version < 400)
            {
                throw new NotSupportedException("MDF 3 files");
            }

            Block hd = ReadBlock(r, IdBlockSize, "##HD");
            file.StartTime = new TimeStamp(BitConverter.ToUInt64(hd.Data, 0), BitConverter.ToInt16(hd.Data, 8), BitConverter.ToInt16(hd.Data, 10), hd.Data[12]);
            ReadHeaderComment(file, r, hd.Links[5]);

            for (long dgAt = hd.Links[0]; dgAt != 0;)
            {
                Block dg = ReadBlock(r, dgAt, "##DG");
                var groups = new List<ChannelGroup>();
                for (long cgAt = dg.Links[1]; cgAt != 0;)
                {
                    Block cg = ReadBlock(r, cgAt, "##CG");
                    // This stub throws on any channel group with flag bit 0 set, which marks a
                    // VLSD channel group in MDF 4. The library reads such groups.
                    if ((BitConverter.ToUInt16(cg.Data, 16) & 1) != 0)
                    {
                        throw new NotSupportedException("VLSD channel groups");
                    }
                    var group = new ChannelGroup(file, ReadText(r, cg.Links[2]))
                    {
                        RecordId = BitConverter.ToUInt64(cg.Data, 0),
                        DataBytes = BitConverter.ToUInt32(cg.Data, 24),
                        InvalBytes = BitConverter.ToUInt32(cg.Data, 28),
                    };
                    for (long cnAt = cg.Links[1]; cnAt != 0;)
                    {
                        Block cn = ReadBlock(r, cnAt, "##CN");
                        var channel = new Channel(group, ReadText(r, cn.Links[2]), cn.Data[0], (SyncType)cn.Data[1], (ChannelDataType)cn.Data[2],
                            BitConverter.ToUInt32(cn.Data, 4), BitConverter.ToUInt32(cn.Data, 8)) { BitOffset = cn.Data[3] };
                        if (channel.Type == Channel.VlsdType)
                        {
                            byte[] signalData = ReadData(r, cn.Links[5], "##SD");
                            channel.SignalData = new MemoryStream(signalData, 0, signalData.Length, false, true);
                        }
                        group.Channels.Add(channel);
                        cnAt = cn.Links[0];
                    }
                    groups.Add(group);
                    cgAt = cg.Links[0];
                }
                SplitRecords(ReadData(r, dg.Links[2], "##DT"), dg.Data[0], groups);
                file.Groups.AddRange(groups);
                dgAt = dg.Links[0];
            }
        }

        /// <summary>
        /// Hands each record of a data group to its channel group; with several groups every record starts
        /// with its group's record id (recordIdSize bytes).
        /// </summary>
        private static void SplitRecords(byte[] data, byte recordIdSize, List<ChannelGroup> groups)
        {
            for (int pos = 0; pos < data.Length && groups.Count > 0;)
            {
                ChannelGroup group = groups[0];
                if (recordIdSize > 0)
                {
                    ulong recordId = 0;
                    for (int i = recordIdSize - 1; i >= 0; i--)
                    {
                        recordId = (recordId << 8) | data[pos + i];
                    }
                    pos += recordIdSize;
                    group = groups.First(g => g.RecordId == recordId);
                }
                var record = new byte[group.DataBytes + group.InvalBytes];
                Array.Copy(data, pos, record, 0, record.Length);
                group.Records.Add(record);
                pos += record.Length;
            }
        }

        private static void ReadHeaderComment(MdfFile file, BinaryReader r, long at)
        {
            if (at == 0)
            {
                return;
            }
            Block block = ReadBlock(r, at, null);
            string text = Encoding.UTF8.GetString(block.Data).TrimEnd('\0');
            if (block.Id == "##TX")
            {
                file.Comment = text;
                return;
            }
            XElement comment = XElement.Parse(text);
            file.Comment = comment.Elements().Where(e => e.Name.LocalName == "TX").Select(e => e.Value).FirstOrDefault() ?? "";
            var fields = comment.Elements().Where(e => e.Name.LocalName == "common_properties").Elements().Where(e => e.Name.LocalName == "e")
                .GroupBy(e => (string)e.Attribute("name")).ToDictionary(g => g.Key ?? "", g => g.First().Value);
            string value;
            file.Author = fields.TryGetValue("author", out value) ? value : "";
            file.Department = fields.TryGetValue("department", out value) ? value : "";
            file.Project = fields.TryGetValue("project", out value) ? value : "";
            file.Subject = fields.TryGetValue("subject", out value) ? value : "";
        }

        private static string ReadText(BinaryReader r, long at)
        {
            return at == 0 ? null : Encoding.UTF8.GetString(ReadBlock(r, at, null).Data).TrimEnd('\0');
        }

        /// <summary>
        /// The data of a DT or SD block, or of all such blocks in a DL list; compressed data is not read.
        /// </summary>
        private static byte[] ReadData(BinaryReader r, long at, string id)
        {
            if (at == 0)
            {
                return new byte[0];
            }
            Block block = ReadBlock(r, at, null);
            if (block.Id == id)
            {
                return block.Data;
            }
            if (block.Id != "##DL")
            {
                throw new NotSupportedException(block.Id + " data blocks");
            }
            var data = new MemoryStream();
            for (; block != null; block = block.Links[0] == 0 ? null : ReadBlock(r, block.Links[0], "##DL"))
            {
                foreach (long link in block.Links.Skip(1).Where(l => l != 0))
                {
                    byte[] part = ReadBlock(r, link, id).Data;
                    data.Write(part, 0, part.Length);
                }
            }
            return data.ToArray();
        }

        private static Block ReadBlock(BinaryReader r, long at, string expectedId)
        {
            r.BaseStream.Position = at;
            var block = new Block { Id = Encoding.ASCII.GetString(r.ReadBytes(4)) };
            if (expectedId != null && block.Id != expectedId)
            {
                throw new FormatException(string.Format("expected {0} block at {1}, found {2}", expectedId, at, block.Id));
            }
            r.ReadUInt32();
            long length = (long)r.ReadUInt64();
            block.Links = new long[r.ReadUInt64()];
            for (int i = 0; i < block.Links.Length; i++)
            {
                block.Links[i] = r.ReadInt64();
            }
            block.Data = r.ReadBytes((int)(length - 24 - block.Links.Length * 8));
            return block;
        }

        #endregion
    }
}
