/*
 * Plain data holders passed between the reader, the writer and their callers. MdfReadReferences
 * keeps an open file and its channel groups, keyed by definition, from PrepareForReading until
 * DisposeReadReferences. MdfWriteReferences bundles a group, its time and value channels and a
 * data writer. MdfFileInfo and MdfHeaderData carry file facts and header text.
 */
using System;
using System.Collections.Generic;

using Vector.Mdf4LibDotNet;

namespace RENDANOR.Vector.MDF
{
    public class MdfWriteReferences
    {
        public IChannelGroup ChannelGroup;
        public IChannel TimeChannel;
        public IList<IChannel> ValueChannels;
        public IDataWriter DataWriter;
        public MdfChannelGrpDefinition GroupDefinition;

        public MdfWriteReferences()
        {
            this.ValueChannels = new List<IChannel>();
        }
    }


    public class MdfFileInfo
    {
        public DateTime MdfCreationDate;
        public string FilePath;
        public long SizeInBytes;
    }


    public class MdfReadReferences
    {
        public IFile MdfFile;
        public DateTime MdfCreationDate;
        /// <summary>
        /// Each value is a channel group that stays open until DisposeReadReferences disposes it.
        /// </summary>
        public Dictionary<MdfChannelGrpDefinition, IChannelGroup> Mapping;

        public MdfReadReferences()
        {
            this.Mapping = new Dictionary<MdfChannelGrpDefinition, IChannelGroup>();
        }
    }

    public class MdfHeaderData
    {
        public string Comment;
        public string Author;
        public string Department;
        public string Project;
        public string Subject;
    }
}
