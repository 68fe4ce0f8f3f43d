// Stand-in for NI Measurement Studio TDMS: TdmsFile, TdmsChannelGroup, TdmsChannel and their
// collections, with the members the callers use. Changes are kept until they are saved (Save,
// Flush, or at once with AutoSave / with BufferingDisabled for data); each save appends one TDMS
// segment holding the objects that changed and the new raw data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NationalInstruments;

namespace NationalInstruments.Tdms
{
    /// <summary>
    /// Properties of one object; the ones changed since the last save are written with the next
    /// segment.
    /// </summary>
    internal sealed class PropertyBag
    {
        private readonly List<TdmsProperty> all = new List<TdmsProperty>();
        private readonly List<TdmsProperty> pending = new List<TdmsProperty>();

        /// <summary>True once the object stands in the file.</summary>
        public bool Written;

        public bool HasPending => pending.Count > 0;

        public TdmsProperty Get(string name) => all.FirstOrDefault(p => p.Name == name);

        public void Set(TdmsProperty property, bool fromFile)
        {
            all.RemoveAll(p => p.Name == property.Name);
            all.Add(property);
            if (!fromFile)
            {
                pending.RemoveAll(p => p.Name == property.Name);
                pending.Add(property);
            }
        }

        public List<TdmsProperty> TakePending()
        {
            var taken = new List<TdmsProperty>(pending);
            pending.Clear();
            Written = true;
            return taken;
        }
    }

    public class TdmsFile : IDisposable
    {
        private readonly TdmsFileOptions options;
        private readonly TdmsChannelGroupCollection groups;
        private readonly bool readOnly;
        private FileStream stream;
        private FileStream indexStream;
        private bool closed;
        private bool disposed;
        internal readonly PropertyBag Properties = new PropertyBag();

        /// <summary>
        /// Read access opens an existing file; otherwise an existing file is read and appended to,
        /// a missing one is created.
        /// </summary>
        public TdmsFile(string path, TdmsFileOptions options)
        {
            Path = path;
            this.options = options;
            readOnly = options.Access == TdmsFileAccess.Read;
            groups = new TdmsChannelGroupCollection(this);

            if (File.Exists(path))
            {
                Load(TdmsFormat.ReadFile(path));
            }
            else if (readOnly)
            {
                throw new FileNotFoundException("TDMS file not found.", path);
            }

            if (!readOnly)
            {
                stream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.Read);
                if (options.CreateIndexFile)
                {
                    indexStream = new FileStream(path + "_index", FileMode.Append, FileAccess.Write, FileShare.Read);
                }
            }
        }

        public string Path { get; }

        public bool AutoSave { get; set; }

        public string Name { get => GetString("name"); set => AddProperty(new TdmsProperty("name", TdmsPropertyDataType.String, value ?? "")); }

        public string Title { get => GetString("title"); set => AddProperty(new TdmsProperty("title", TdmsPropertyDataType.String, value ?? "")); }

        public string Author { get => GetString("author"); set => AddProperty(new TdmsProperty("author", TdmsPropertyDataType.String, value ?? "")); }

        public string Description { get => GetString("description"); set => AddProperty(new TdmsProperty("description", TdmsPropertyDataType.String, value ?? "")); }

        internal bool IsReadOnly => readOnly;

        public TdmsChannelGroupCollection GetChannelGroups() => groups;

        public TdmsChannelGroup GetChannelGroup(string name) => groups[name];

        public TdmsChannelGroup AddChannelGroup(string name)
        {
            var group = new TdmsChannelGroup(name);
            groups.Add(group);
            return group;
        }

        /// <summary>
        /// Null when the file has no property of that name.
        /// </summary>
        public TdmsProperty GetProperty(string name) => Properties.Get(name);

        public void AddProperty(TdmsProperty property)
        {
            CheckWritable();
            Properties.Set(property, false);
            Changed(false);
        }

        public void Flush() => Save();

        /// <summary>
        /// Writes every change not yet on disk as one segment.
        /// </summary>
        public void Save()
        {
            CheckWritable();
            var objects = new List<SegmentObject>();
            AddIfChanged(objects, "/", Properties, null, 0);
            foreach (var group in groups)
            {
                AddIfChanged(objects, group.Path, group.Properties, null, 0);
                foreach (var channel in group.GetChannels())
                {
                    AddIfChanged(objects, channel.Path, channel.Properties, channel.TakePendingData(), (int)channel.TdmsDataType);
                }
            }
            if (objects.Count > 0)
            {
                TdmsFormat.WriteSegment(stream, indexStream, objects);
            }
        }

        private static void AddIfChanged(List<SegmentObject> objects, string path, PropertyBag properties, IList data, int typeCode)
        {
            bool isChannel = typeCode != 0;
            // A channel's first segment carries its type, even without values.
            bool withData = isChannel && (data.Count > 0 || !properties.Written);
            if (!properties.Written || properties.HasPending || withData)
            {
                objects.Add(new SegmentObject { Path = path, Properties = properties.TakePending(), TypeCode = typeCode, Data = withData ? data : null });
            }
        }

        /// <summary>
        /// Changes not saved yet are dropped.
        /// </summary>
        public void Close()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(TdmsFile));
            }
            stream?.Dispose();
            indexStream?.Dispose();
            closed = true;
        }

        public void Dispose()
        {
            if (!closed)
            {
                stream?.Dispose();
                indexStream?.Dispose();
                closed = true;
            }
            disposed = true;
        }

        internal void Changed(bool data)
        {
            if (AutoSave || (data && options.BufferingDisabled))
            {
                Save();
            }
        }

        internal void CheckWritable()
        {
            if (readOnly)
            {
                throw new InvalidOperationException("The TDMS file is opened read-only.");
            }
            if (closed)
            {
                throw new InvalidOperationException("File not ready.");
            }
        }

        /// <summary>
        /// The values of a channel on disk (for a file opened to write).
        /// </summary>
        internal IList ReadChannelData(string channelPath)
        {
            return TdmsFormat.ReadFile(Path).FirstOrDefault(o => o.Path == channelPath)?.Data;
        }

        private string GetString(string name) => Properties.Get(name)?.GetValue() as string;

        private void Load(List<ParsedObject> objects)
        {
            foreach (var obj in objects)
            {
                var names = TdmsFormat.SplitPath(obj.Path);
                PropertyBag bag;
                if (names.Count == 0)
                {
                    bag = Properties;
                }
                else if (names.Count == 1)
                {
                    var group = new TdmsChannelGroup(names[0]);
                    groups.AddLoaded(group);
                    bag = group.Properties;
                }
                else
                {
                    var channel = new TdmsChannel(names[1], (TdmsDataType)obj.TypeCode);
                    groups[names[0]].GetChannels().AddLoaded(channel);
                    if (readOnly)
                    {
                        channel.LoadedData = obj.Data;
                    }
                    bag = channel.Properties;
                }
                foreach (var property in obj.Properties)
                {
                    bag.Set(property, true);
                }
                bag.Written = true;
            }
        }
    }

    public class TdmsChannelGroupCollection : Collection<TdmsChannelGroup>
    {
        private readonly TdmsFile file;

        internal TdmsChannelGroupCollection(TdmsFile file)
        {
            this.file = file;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name.
        /// </summary>
        public TdmsChannelGroup this[string name] => this.FirstOrDefault(g => g.Name == name) ?? throw new KeyNotFoundException("Channel group not found: " + name);

        public bool Contains(string name) => this.Any(g => g.Name == name);

        internal void AddLoaded(TdmsChannelGroup group)
        {
            group.File = file;
            base.InsertItem(Count, group);
        }

        protected override void InsertItem(int index, TdmsChannelGroup item)
        {
            file.CheckWritable();
            if (Contains(item.Name))
            {
                throw new ArgumentException("A channel group with this name already exists: " + item.Name);
            }
            item.File = file;
            base.InsertItem(index, item);
            file.Changed(false);
        }
    }

    public class TdmsChannelGroup
    {
        private readonly TdmsChannelCollection channels;
        internal readonly PropertyBag Properties = new PropertyBag();

        public TdmsChannelGroup(string name)
        {
            Name = name;
            channels = new TdmsChannelCollection(this);
        }

        public TdmsChannelGroup(string name, string description) : this(name)
        {
            if (!string.IsNullOrEmpty(description))
            {
                Properties.Set(new TdmsProperty("description", TdmsPropertyDataType.String, description), false);
            }
        }

        public string Name { get; }

        public TdmsWaveformLayout WaveformLayout { get; set; }

        internal TdmsFile File { get; set; }

        internal string Path => TdmsFormat.GroupPath(Name);

        public TdmsChannelCollection GetChannels() => channels;

        public TdmsChannel GetChannel(string name) => channels[name];

        public void AddChannel(TdmsChannel channel) => channels.Add(channel);

        public TdmsChannel AddChannel(string name, TdmsDataType dataType)
        {
            var channel = new TdmsChannel(name, dataType);
            channels.Add(channel);
            return channel;
        }

        public TdmsProperty GetProperty(string name) => Properties.Get(name);

        public void AddProperty(TdmsProperty property)
        {
            File.CheckWritable();
            Properties.Set(property, false);
            File.Changed(false);
        }

        public void AppendAnalogWaveform<T>(TdmsChannel channel, AnalogWaveform<T> waveform, TdmsAnalogWaveformWriteOptions options)
        {
            AppendAnalogWaveforms(new[] { channel }, new[] { waveform }, new[] { options });
        }

        /// <summary>
        /// Written raw: T has to be the channels' type.
        /// </summary>
        public void AppendAnalogWaveforms<T>(TdmsChannel[] channels, AnalogWaveform<T>[] waveforms)
        {
            AppendAnalogWaveforms(channels, waveforms, null);
        }

        /// <summary>
        /// Channel i gets waveform i; all of them go into one segment.
        /// </summary>
        public void AppendAnalogWaveforms<T>(TdmsChannel[] channels, AnalogWaveform<T>[] waveforms, TdmsAnalogWaveformWriteOptions[] options)
        {
            File.CheckWritable();
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i].AppendWaveform(waveforms[i], options?[i]);
            }
            File.Changed(true);
        }
    }

    public class TdmsChannelCollection : Collection<TdmsChannel>
    {
        private readonly TdmsChannelGroup group;

        internal TdmsChannelCollection(TdmsChannelGroup group)
        {
            this.group = group;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name.
        /// </summary>
        public TdmsChannel this[string name] => this.FirstOrDefault(c => c.Name == name) ?? throw new KeyNotFoundException("Channel not found: " + name);

        public bool Contains(string name) => this.Any(c => c.Name == name);

        internal void AddLoaded(TdmsChannel channel)
        {
            channel.Group = group;
            base.InsertItem(Count, channel);
        }

        protected override void InsertItem(int index, TdmsChannel item)
        {
            if (group.File == null)
            {
                throw new InvalidOperationException("The channel group is not part of a file.");
            }
            group.File.CheckWritable();
            if (Contains(item.Name))
            {
                throw new ArgumentException("A channel with this name already exists: " + item.Name);
            }
            item.Group = group;
            base.InsertItem(index, item);
            group.File.Changed(false);
        }
    }

    public class TdmsChannel
    {
        private IList pendingData;
        internal readonly PropertyBag Properties = new PropertyBag();
        internal IList LoadedData;

        public TdmsChannel(string name, TdmsDataType dataType)
        {
            Name = name;
            TdmsDataType = dataType;
            pendingData = TdmsFormat.NewList((int)dataType);
        }

        public TdmsChannel(string name, TdmsDataType dataType, string description, string unitString) : this(name, dataType)
        {
            Properties.Set(new TdmsProperty("description", TdmsPropertyDataType.String, description ?? ""), false);
            Properties.Set(new TdmsProperty("unit_string", TdmsPropertyDataType.String, unitString ?? ""), false);
        }

        public string Name { get; }

        public TdmsDataType TdmsDataType { get; }

        internal TdmsChannelGroup Group { get; set; }

        internal string Path => TdmsFormat.ChannelPath(Group.Name, Name);

        public TdmsProperty GetProperty(string name) => Properties.Get(name);

        public void AddProperty(TdmsProperty property)
        {
            Group.File.CheckWritable();
            Properties.Set(property, false);
            Group.File.Changed(false);
        }

        public void AppendData<T>(T[] values)
        {
            Group.File.CheckWritable();
            CheckType(typeof(T));
            foreach (var value in values)
            {
                pendingData.Add(value);
            }
            Group.File.Changed(true);
        }

        public void AppendData<T>(T value)
        {
            AppendData(new[] { value });
        }

        /// <summary>
        /// All values of the channel: read from the file, plus those not saved yet.
        /// </summary>
        public T[] GetData<T>()
        {
            CheckType(typeof(T));
            IList stored = Group.File.IsReadOnly ? LoadedData : Group.File.ReadChannelData(Path);
            var values = new List<T>();
            if (stored != null)
            {
                values.AddRange(stored.Cast<T>());
            }
            values.AddRange(pendingData.Cast<T>());
            return values.ToArray();
        }

        /// <summary>
        /// Scaled: raw * slope + offset in the channel's type; raw: T has to be the channel's type.
        /// Sets wf_samples, and wf_start_time when the waveform has sample times.
        /// </summary>
        internal void AppendWaveform<T>(AnalogWaveform<T> waveform, TdmsAnalogWaveformWriteOptions options)
        {
            var raw = waveform.GetRawData();
            if (options != null && options.WriteScaledData)
            {
                var target = TdmsFormat.ClrType((int)TdmsDataType);
                foreach (var value in raw)
                {
                    pendingData.Add(Convert.ChangeType(waveform.ScaleMode.Scale(Convert.ToDouble(value)), target));
                }
            }
            else
            {
                CheckType(typeof(T));
                foreach (var value in raw)
                {
                    pendingData.Add(value);
                }
            }
            Properties.Set(new TdmsProperty("wf_samples", TdmsPropertyDataType.I32, raw.Length), false);
            if (waveform.Timing.Timestamps.Length > 0)
            {
                Properties.Set(new TdmsProperty("wf_start_time", TdmsPropertyDataType.Timestamp, new PrecisionDateTime(waveform.Timing.Timestamps[0])), false);
            }
        }

        internal IList TakePendingData()
        {
            var taken = pendingData;
            pendingData = TdmsFormat.NewList((int)TdmsDataType);
            return taken;
        }

        private void CheckType(Type type)
        {
            if (type != TdmsFormat.ClrType((int)TdmsDataType))
            {
                throw new ArgumentException("Values of type " + type.Name + " do not fit channel '" + Name + "' of type " + TdmsDataType + ".");
            }
        }
    }
}
