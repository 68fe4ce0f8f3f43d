// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: collects one record's time and
// values and appends the record to its channel group on FlushRecord.
using System;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public sealed partial class DataWriter : Mdf4Object
    {
        private readonly ChannelGroup m_Group;
        private byte[] m_Record;
        private bool m_Pending;

        internal DataWriter(ChannelGroup group)
        {
            m_Group = group;
            m_Record = new byte[group.DataBytes + group.InvalBytes];
        }

        public ErrorCode SetTimeSec(double timeStampSec)
        {
            Channel master = m_Group.Channels.Find(c => c.IsMaster && c.Sync == SyncType.eTimeSync);
            if (master == null)
            {
                return ErrorCode.eNoMatchingMasterChannel;
            }
            return Write(master, true, () => master.Write(m_Record, timeStampSec));
        }

        public ErrorCode WriteRawValue(IChannel channel, double value, bool isValid)
        {
            return Write(channel, isValid, () => ((Channel)channel).Write(m_Record, value));
        }

        public ErrorCode WriteRawValue(IChannel channel, string value, bool isValid)
        {
            return Write(channel, isValid, () => ((Channel)channel).Write(m_Record, value));
        }

        /// <summary>
        /// Appends the pending record; with nothing set since the last flush, nothing is appended.
        /// </summary>
        public ErrorCode FlushRecord()
        {
            if (m_Pending)
            {
                m_Group.Records.Add(m_Record);
                m_Record = new byte[m_Group.DataBytes + m_Group.InvalBytes];
                m_Pending = false;
            }
            return ErrorCode.eOK;
        }

        private ErrorCode Write(IChannel channel, bool isValid, Func<ErrorCode> write)
        {
            if (!isValid)
            {
                throw new NotSupportedException("invalidation bits");
            }
            Channel own = channel as Channel;
            if (own == null || own.Group != m_Group)
            {
                return ErrorCode.eFromOtherChannelGroup;
            }
            ErrorCode result = write();
            m_Pending |= result == ErrorCode.eOK;
            return result;
        }
    }
}
