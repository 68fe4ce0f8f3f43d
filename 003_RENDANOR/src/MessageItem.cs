/*
 * Pairs a message with its call tag and the local time at which the item was built.
 */
using System;

namespace LogicFactory.Modules.Common
{
internal struct MessageItem
{

    public readonly object Message;
    public readonly DateTime EnqueueTimestamp;
    public readonly object CallTag;




    public MessageItem(object Message, object CallTag)
    {
        EnqueueTimestamp = DateTime.Now;
        this.Message = Message;
        this.CallTag = CallTag;
    }

}
}
