/*
 * Pairs one timestamp with a list of channel-name and double-value pairs; the list is stored as
 * passed, not copied.
 */
using System;
using System.Collections.Generic;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class TimedChannelPoint
    {
        public DateTime timeStamp { get;}
        public List<KeyValuePair<string,double>> ChannelValuePairs { get;}

        public TimedChannelPoint(DateTime timeStamp, List<KeyValuePair<string,double>> ChannelValuePairs)
        {
            this.timeStamp = timeStamp;
            this.ChannelValuePairs = ChannelValuePairs;
        }
    }
}
