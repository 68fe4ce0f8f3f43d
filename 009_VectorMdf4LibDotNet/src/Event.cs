namespace Vector.Mdf4LibDotNet
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Interface for Events
	/// </summary>
	public interface IEvent : IDisposable, IBase
	{
		/// <summary>
		/// Name of the event.
		/// </summary>
		string GetName ();
		/// <summary>
		/// Overload that also reports through errorCode why the name could not be read.
		/// </summary>
		string GetName (ref ErrorCode errorCode);

		/// <summary>
		/// Comment attached to the event.
		/// </summary>
		IComment GetComment ();
		/// <summary>
		/// Overload that also reports through errorCode why the comment could not be read.
		/// </summary>
		IComment GetComment (ref ErrorCode errorCode);

		/// <summary>
		/// Kind of event.
		/// </summary>
		EventType GetType ();

		/// <summary>
		/// What caused the event.
		/// </summary>
		EventCause GetCause ();

		/// <summary>
		/// Whether the event is a point, a range begin or a range end.
		/// </summary>
		RangeType GetRangeType ();

		/// <summary>
		/// Unit in which the sync value is given.
		/// </summary>
		SyncType GetSyncType ();

		/// <summary>
		/// For event signals the value is built from GetSyncBaseValue and GetSyncFactor.
		/// </summary>
		double GetSyncValue ();
		/// <summary>
		/// Overload that also reports through errorCode why the sync value could not be read.
		/// </summary>
		double GetSyncValue (ref ErrorCode errorCode);

		/// <summary>
		/// Integer part of the sync value, used with GetSyncFactor.
		/// </summary>
		Int64 GetSyncBaseValue();

		/// <summary>
		/// Factor applied to GetSyncBaseValue to give the sync value.
		/// </summary>
		double GetSyncFactor();

		/// <summary>
		/// Length of the interval before the trigger.
		/// </summary>
		double GetPreTrigInterval ();
		/// <summary>
		/// Overload that also reports through errorCode why the interval could not be read.
		/// </summary>
		double GetPreTrigInterval (ref ErrorCode errorCode);

		/// <summary>
		/// Length of the interval after the trigger.
		/// </summary>
		double GetPostTrigInterval ();
		/// <summary>
		/// Overload that also reports through errorCode why the interval could not be read.
		/// </summary>
		double GetPostTrigInterval (ref ErrorCode errorCode);

		/// <summary>
		/// Creator info of the tool that wrote the event.
		/// </summary>
		ICreatorInfo GetCreatorInfo ();
		/// <summary>
		/// Overload that also reports through errorCode why the creator info could not be read.
		/// </summary>
		ICreatorInfo GetCreatorInfo (ref ErrorCode errorCode);

		/// <summary>
		/// For a range end, the event that began the range.
		/// </summary>
		IEvent GetRangeEvent ();
		/// <summary>
		/// Overload that also reports through errorCode why the range event could not be read.
		/// </summary>
		IEvent GetRangeEvent (ref ErrorCode errorCode);

		/// <summary>
		/// Parent of this event in the event hierarchy.
		/// </summary>
		IEvent GetParentEvent ();
		/// <summary>
		/// Overload that also reports through errorCode why the parent could not be read.
		/// </summary>
		IEvent GetParentEvent (ref ErrorCode errorCode);

		/// <summary>
		/// Post processing flag, set through SetIsPostProcessing.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		bool IsPostProcessing ();

		/// <summary>
		/// When true, GetScopeType and the scope lists do not apply.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		bool HasGlobalScope ();

		/// <summary>
		/// Returns the scope type which is valid if the scope is NOT global
		/// </summary>
		ScopeType GetScopeType ();

		/// <summary>
		/// Returns the number of channels or channelgroups listed in the scope
		/// </summary>
		uint GetScopeListCount ();
		/// <summary>
		/// Overload that also reports through errorCode why the count could not be read.
		/// </summary>
		uint GetScopeListCount (ref ErrorCode errorCode);

		/// <summary>
		/// Returns an input channel of the scope list. Only type channel are allowed
		/// </summary>
		IChannel GetScopeListChannelItem (uint index);
		/// <summary>
		/// Overload that also reports through errorCode, e.g. when the entry at index is not a
		/// channel.
		/// </summary>
		IChannel GetScopeListChannelItem (uint index, ref ErrorCode errorCode);

		/// <summary>
		/// Returns an input channel of the scope list. Only type channelgroup are allowed
		/// </summary>
		IChannelGroup GetScopeListGroupItem (uint index);
		/// <summary>
		/// Overload that also reports through errorCode, e.g. when the entry at index is not a
		/// channel group.
		/// </summary>
		IChannelGroup GetScopeListGroupItem (uint index, ref ErrorCode errorCode);

		/// <summary>
		/// Tests if this channel is within the event scope
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		bool IsInScope (IChannel channel);
		/// <summary>
		/// Overload that also reports through errorCode, since false alone cannot tell "not in
		/// scope" from a failure.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		bool IsInScope (IChannel channel, ref ErrorCode errorCode);

		/// <summary>
		/// Get the number of attachments used by the event
		/// </summary>
		UInt64 GetAttachmentCount ();
		/// <summary>
		/// Overload that also reports through errorCode why the count could not be read.
		/// </summary>
		UInt64 GetAttachmentCount (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the attachment on the given index.
		/// </summary>
		IAttachment GetAttachment (UInt64 index);
		/// <summary>
		/// Valid indices run from 0 to GetAttachmentCount minus one.
		/// </summary>
		IAttachment GetAttachment (UInt64 index, ref ErrorCode errorCode);

		/// <summary>
		/// Writes the name of an event
		/// </summary>
		ErrorCode SetName (string name);

		/// <summary>
		/// Writes a comment for an event
		/// </summary>
		ErrorCode SetComment (IComment comment);

		/// <summary>
		/// Writes the synchro value for an event 
		/// Can only be applied on regular events (see GetIsEventSignal)
		/// </summary>
		ErrorCode SetSyncType (SyncType syncType);

		/// <summary>
		/// Sync value for regular events; event signals use the base and factor overload below.
		/// </summary>
		ErrorCode SetSyncValue (double syncValue);

		/// <summary>
		/// Writes the synchro value for an event 
		/// Can only be applied on event signals (see GetIsEventSignal)
		/// </summary>
		ErrorCode SetSyncValue (Int64 syncBase, double syncFactor);

		/// <summary>
		/// Sets the post processing flag
		/// </summary>
		ErrorCode SetIsPostProcessing ([MarshalAs (UnmanagedType.U1)] bool isPostProcessing);

		/// <summary>
		/// Sets the rangeBegin flag
		/// </summary>
		ErrorCode SetRangeBegin ();

		/// <summary>
		/// Sets the rangeEnd flag
		/// </summary>
		ErrorCode SetRangeEnd (IEvent rangeBegin);

		/// <summary>
		/// Set the parent event
		/// </summary>
		ErrorCode SetParentEvent (IEvent parentEvent);

		/// <summary>
		/// Attaching a attachment to an event
		/// </summary>
		ErrorCode AddAttachment (IAttachment attachment, ref UInt64 index);

		/// <summary>
		/// Removes an attachment object reference from the event
		/// </summary>
		ErrorCode RemoveAttachmentRef (UInt64 index);

		/// <summary>
		/// Removes all event references to the attachment object
		/// </summary>
		ErrorCode RemoveAllAttachmentRefsTo (IAttachment attachment);

		/// <summary>
		/// Sets a new channel scope for the event. The list of channels must be referenced by the same 
		/// data group as the reference event.
		/// </summary>
		ErrorCode SetChannelScope (IChannel[] channelList);

		/// <summary>
		/// Sets a new channel group scope for the event. . The list of channel groups must be referenced by the same 
		/// data group as the reference event.
		/// </summary>
		ErrorCode SetGroupScope (IChannelGroup[] channelGroupList);

		/// <summary>
		/// File position of the block holding this event.
		/// </summary>
		Int64 GetBlockStartAddress ();
		/// <summary>
		/// indexOfEventInBlock receives the event's position within that block.
		/// </summary>
		Int64 GetBlockStartAddress (ref uint indexOfEventInBlock);
		
		/// <summary>
		/// An event can be marked as deleted. This flag is only maintained while the event instance is in memory. Therefore it is always false
		/// if a event was read from a file.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		bool IsDeleted();

		/// <summary>
		/// Events procided by templates can have a specific event group name. 
		/// </summary>
		string GetGroupName();
		/// <summary>
		/// Overload that also reports through errorCode why the group name could not be read.
		/// </summary>
		string GetGroupName(ref ErrorCode errorCode);

		/// <summary>
		/// Events procided by templates can have a specific event group name. 
		/// The GroupName is used in the UI to group events. 
		/// Template Events MUST have a specific group name in order to be selectable within the UI.
		/// </summary>
		ErrorCode SetGroupName(string name);

		/// <summary>
		/// A event which is derived from an event template MUST have the isTemplate flag. 
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		bool IsTemplate();

		/// <summary>
		/// Returns the event signal state
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		bool IsEventSignal();
	}

	/// <summary>
	/// Interface for reference based events
	/// </summary>
	public interface IEventSet : IDisposable, IBase
	{
		/// <summary>
		/// Number of references to events stored in this event set.
		/// </summary>
		/// <returns>Number of event references in this event set.</returns>
		ulong GetCount ();

		/// <summary>
		/// Get one instance of the events, which are referenced by the event set. 
		/// </summary>
		/// <param name="index">The index is relative to the event set.
		/// In order to access all events which are referenced, please use allowed indices from 0 to <see cref="GetCount"/>
		/// </param>
		IEvent GetEventByIndex (ulong index);
		/// <summary>
		/// Valid indices are below GetCount; the errorCode overload reports failures.
		/// </summary>
		IEvent GetEventByIndex (ulong index, ref ErrorCode errorCode);
		/// <summary>
		/// Returns a new EventSet object holding all events with the same short name attached. Only the set is evaulated, not the share, priv and template evaluated.
		/// Usefull for example to get "OIL_PRESSURE_OK_FALSE"-Events.
		/// Can only be applied on regular events (see GetIsEventSignal)
		/// The returned pointer can be NULL, if it fails (check errorCode to be sure) or if there are no matching events.
		/// </summary>
		/// <param name="eventName">Complete name of the event you are looking for in the internal encoding.</param>
		IEventSet GetEventSubSet (string eventName);
		/// <summary>
		/// filterFlags as a raw number; the typed overload below takes the same flags.
		/// </summary>
		IEventSet GetEventSubSet (string eventName, uint filterFlags, ref ErrorCode errorCode);
		/// <summary>
		/// The result can be null both when there are no matches and on failure, so check
		/// errorCode.
		/// </summary>
		IEventSet GetEventSubSet (string eventName, EventFilterFlags filterFlags, ref ErrorCode errorCode);
	}
} // namespace Vector.Mdf4LibDotNet
