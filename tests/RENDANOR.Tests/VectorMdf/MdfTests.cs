using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using RENDANOR.Vector.MDF;
using Vector.Mdf4LibDotNet;
using Xunit;

namespace RENDANOR.Tests.VectorMdf
{
    public class MdfTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mdf-" + Guid.NewGuid().ToString("N"));
        private readonly MDFLib _lib = new MDFLib();

        public MdfTests()
        {
            Directory.CreateDirectory(_dir);
            Assert.True(_lib.OpenLib(new DefaultLogSink()));
        }

        public void Dispose()
        {
            _lib.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Writes an MDF file through 009's interfaces (MDFWriter needs a write licence): a float64 time master
        /// per group, then one channel per (name, type), one row per (time, values).
        /// </summary>
        private string WriteMdf(TimeStampType startType, DateTime start, uint ns, int tzOffsetMin, params (string Name, (string, ChannelDataType)[] Channels, object[][] Rows)[] groups)
        {
            string path = Path.Combine(_dir, "test.mf4");
            using (var lib = new VMdf4Lib())
            {
                lib.Init("test", "test", "test");
                using (IFileManager manager = lib.GetFileManager())
                {
                    var error = ErrorCode.eGeneralError;
                    IFile file = manager.CreateFile(path, 420, ref error, CreateFileOptionFlags.eOverwriteExistingFile, false);
                    Assert.Equal(ErrorCode.eOK, file.SetStartTime((uint)start.Year, (uint)start.Month, (uint)start.Day, (uint)start.Hour, (uint)start.Minute, (uint)start.Second, ns, startType, tzOffsetMin, 0));
                    file.SetCommentTextAndFields("long-term test", "Anna", "Lab 2", "LTT", "DUT 7", null);
                    foreach (var g in groups)
                    {
                        IChannelGroup group = file.CreateChannelGroup(g.Name, null, null, ref error);
                        group.CreateMasterChannel("Time");
                        var channels = g.Channels.Select(c => c.Item2 == ChannelDataType.eString_UTF8
                            ? group.CreateVLSDChannel(c.Item1, group.GetDataByteCount(), c.Item2)
                            : group.CreateDataChannel(c.Item1, group.GetDataByteCount(), 64, c.Item2)).ToArray();
                        IDataWriter writer = group.CreateDataWriter(ref error, 0, ZipTypeAndLevel.eNoCompression);
                        foreach (object[] row in g.Rows)
                        {
                            writer.SetTimeSec((double)row[0]);
                            for (int i = 0; i < channels.Length; i++)
                            {
                                Assert.Equal(ErrorCode.eOK, row[i + 1] is string s ? writer.WriteRawValue(channels[i], s, true) : writer.WriteRawValue(channels[i], (double)row[i + 1], true));
                            }
                            writer.FlushRecord();
                        }
                    }
                    file.Dispose();
                }
            }
            return path;
        }

        [Fact]
        public void TwoChannelGroups_ReadBack_WithHeaderStartTimeAndCorrectedTimes()
        {
            var start = new DateTime(2023, 5, 17, 10, 0, 5, DateTimeKind.Local);
            string path = WriteMdf(TimeStampType.eLocalTimeWithOffsets, start, 250000000, (int)TimeZoneInfo.Local.GetUtcOffset(start).TotalMinutes,
                ("Temperatures", new[] { ("T1", ChannelDataType.eReal_LE), ("T2", ChannelDataType.eReal_LE) },
                    new[] { new object[] { 0.0, 20.5, 21.0 }, new object[] { 1.5, 22.25, 23.0 } }),
                ("Status", new[] { ("State", ChannelDataType.eString_UTF8), ("Count", ChannelDataType.eReal_LE) },
                    new[] { new object[] { 0.5, "running", 1.0 }, new object[] { 2.0, "stopped", 2.0 }, new object[] { 3.0, "", 3.0 } }));

            _lib.MdfReader.GetFileInfo(path, out ITimeStamp startTime, out MdfHeaderData header);
            Assert.Equal(new DateTime(2023, 5, 17, 10, 0, 5, 250, DateTimeKind.Local), MDFLib.ToDateTime(startTime));
            Assert.Equal(new[] { "long-term test", "Anna", "Lab 2", "LTT", "DUT 7" }, new[] { header.Comment, header.Author, header.Department, header.Project, header.Subject });

            var groups = _lib.MdfReader.GetChannelGroups(path);
            Assert.Equal(new[] { "Temperatures", "Status" }, groups.Select(g => g.Name));
            Assert.Equal(new[] { "T1", "T2" }, groups[0].ChannelNames);
            Assert.Equal(MdfSimpleDataType.DOUBLE, groups[0].GroupDataType);
            Assert.Equal(new[] { "State", "Count" }, groups[1].ChannelNames);
            Assert.Equal(MdfSimpleDataType.MIXED, groups[1].GroupDataType);
            Assert.Equal(new[] { MdfSimpleDataType.STRING, MdfSimpleDataType.DOUBLE }, groups[1].ChannelTypes);

            // The file starts 5.25 s after the correction time, so every time moves by 5.25 s.
            var temperatures = _lib.MdfReader.ReadData(path, groups[0], start.AddSeconds(-5));
            Assert.Equal(new[] { 5.25, 6.75 }, temperatures.Select(r => r.Timestamp));
            Assert.Equal(new object[] { 22.25, 23.0 }, temperatures[1].Values);
            var status = _lib.MdfReader.ReadData(path, groups[1]);
            Assert.Equal(new[] { 0.5, 2.0, 3.0 }, status.Select(r => r.Timestamp));
            Assert.Equal(new object[] { "running", "stopped", "" }, status.Select(r => r.Values[0]));
            Assert.Equal(new object[] { 1.0, 2.0, 3.0 }, status.Select(r => r.Values[1]));

            Assert.Empty(_lib.MdfReader.ReadData(path, new MdfChannelGrpDefinition("Pressures")));
            Assert.ThrowsAny<Exception>(() => _lib.MdfReader.GetChannelGroups(Path.Combine(_dir, "missing.mf4")));
        }

        [Fact]
        public void GetChannelGroups_ListsAGroupWithOnlyItsTimeChannel()
        {
            string path = WriteMdf(TimeStampType.eLocalTimeWithOffsets, new DateTime(2023, 5, 17, 10, 0, 0), 0, 120,
                ("Ticks", new (string, ChannelDataType)[0], new[] { new object[] { 0.5 } }),
                ("Temperatures", new[] { ("T1", ChannelDataType.eReal_LE) }, new[] { new object[] { 0.0, 20.5 } }));

            var groups = _lib.MdfReader.GetChannelGroups(path);

            Assert.Equal(new[] { "Ticks", "Temperatures" }, groups.Select(g => g.Name));
            Assert.Empty(groups[0].ChannelNames);
            Assert.Equal(MdfSimpleDataType.UNKOWN, groups[0].GroupDataType);
        }

        /// <summary>
        /// Passes every call on to the group and counts the Dispose calls.
        /// </summary>
        private class DisposeCountingGroup : RealProxy
        {
            private readonly IChannelGroup _group;
            public int Disposed;

            public DisposeCountingGroup(IChannelGroup group) : base(typeof(IChannelGroup)) { _group = group; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == nameof(IDisposable.Dispose)) Disposed++;
                object result = call.MethodBase.Invoke(_group, call.Args);
                return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void ReadDataPrepared_ReadsAGroupTwice_AndDisposeReadReferencesReleasesItOnce()
        {
            var start = new DateTime(2023, 5, 17, 10, 0, 0);
            string path = WriteMdf(TimeStampType.eLocalTimeWithOffsets, start, 0, 120,
                ("Temperatures", new[] { ("T1", ChannelDataType.eReal_LE) }, new[] { new object[] { 0.0, 20.5 }, new object[] { 1.0, 21.5 } }));
            var groups = _lib.MdfReader.GetChannelGroups(path);
            var refs = _lib.MdfReader.PrepareForReading(new MdfFileInfo { FilePath = path, MdfCreationDate = start }, groups);
            var counter = new DisposeCountingGroup(refs.Mapping[groups[0]]);
            refs.Mapping[groups[0]] = (IChannelGroup)counter.GetTransparentProxy();

            var first = _lib.MdfReader.ReadDataPrepared(refs, groups[0]);
            var second = _lib.MdfReader.ReadDataPrepared(refs, groups[0]);
            _lib.MdfReader.DisposeReadReferences(new Dictionary<string, MdfReadReferences> { { path, refs } });

            Assert.Equal(new object[] { 20.5, 21.5 }, first.Select(r => r.Values[0]));
            Assert.Equal(first.Select(r => r.Values[0]), second.Select(r => r.Values[0]));
            Assert.Equal(1, counter.Disposed);
        }

        [Fact]
        public void PrepareForReading_MapsTheFirstOfTwoGroupsSharingAName_AsReadDataReadsIt()
        {
            var start = new DateTime(2023, 5, 17, 10, 0, 0);
            string path = WriteMdf(TimeStampType.eLocalTimeWithOffsets, start, 0, 120,
                ("Temperatures", new[] { ("T1", ChannelDataType.eReal_LE) }, new[] { new object[] { 0.0, 20.5 } }),
                ("Temperatures", new[] { ("T1", ChannelDataType.eReal_LE) }, new[] { new object[] { 1.0, 99.0 } }));
            var groups = _lib.MdfReader.GetChannelGroups(path);

            var refs = _lib.MdfReader.PrepareForReading(new MdfFileInfo { FilePath = path, MdfCreationDate = start }, groups);
            var prepared = _lib.MdfReader.ReadDataPrepared(refs, groups[0]);
            _lib.MdfReader.DisposeReadReferences(new Dictionary<string, MdfReadReferences> { { path, refs } });

            Assert.Equal(new object[] { 20.5 }, prepared.Select(r => r.Values[0]));
            Assert.Equal(_lib.MdfReader.ReadData(path, groups[0]).Select(r => r.Values[0]), prepared.Select(r => r.Values[0]));
        }

        [Fact]
        public void ToDateTime_GivesLocalPartsOfTheOffsetTime_AndDropsSubMilliseconds()
        {
            string path = WriteMdf(TimeStampType.eUtcTimeWithOffsets, new DateTime(2021, 7, 1, 8, 30, 15), 999999999, 120);

            _lib.MdfReader.GetFileInfo(path, out ITimeStamp startTime, out MdfHeaderData header);
            DateTime local = MDFLib.ToDateTime(startTime);

            Assert.Equal(new DateTime(2021, 7, 1, 10, 30, 15, 999), local);
            Assert.Equal(DateTimeKind.Local, local.Kind);
        }

        [Fact]
        public void CreateFile_EndsAtTheLicenceError_WithoutCreatingTheFile()
        {
            string path = Path.Combine(_dir, "written.mf4");

            var e = Assert.Throws<InvalidOperationException>(() => _lib.MdfWriter.CreateFile(path, new MdfHeaderData(), new[] { new MdfChannelGrpDefinition("Temperatures") }));

            Assert.Equal("no valid license for writing", e.Message);
            Assert.False(File.Exists(path));
        }
    }
}
