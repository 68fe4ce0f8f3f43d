/*
 * Bit mask for selecting events, made of separate bit groups: event type, sync type, event cause,
 * scope and post-processing pairs, and name matching.
 */
namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// flags for filtering events
	/// </summary>
	[Flags]
	public enum EventFilterFlags
	{
		/// <summary>
		/// Zero (no bits) includes every type. eIncludeAllTriggerEventTypes is 0x08 | 0x10 | 0x20 =
		/// 0x38. Sync-type bits occupy 0x1000–0x8000, cause bits 0x10000–0x100000, and
		/// name-matching bits start at 0x10000000. The highest value, 0x40000000, still fits the
		/// enum's int base.
		/// </summary>
		eIncludeAllEventTypes = 0
		, eIncludeRecordingEvents = 0x0001
		, eIncludeRecordingInterruptEvents = 0x0002
		, eIncludeAcquisitionInterruptEvents = 0x0004
		, eIncludeStartRecordingTriggerEvents = 0x0008
		, eIncludeStopRecordingTriggerEvents = 0x0010
		, eIncludeTriggerEvents = 0x0020
		, eIncludeMarkerEvents = 0x0040
		, eIncludeAllTriggerEventTypes = eIncludeStartRecordingTriggerEvents | eIncludeStopRecordingTriggerEvents | eIncludeTriggerEvents
		, eIncludeEventsWithSyncTypeTime = 0x1000
		, eIncludeEventsWithSyncTypeAngle = 0x2000
		, eIncludeEventsWithSyncTypeDistance = 0x4000
		, eIncludeEventsWithSyncTypeIndex = 0x8000
		, eIncludeEventsWithEventCauseOther = 0x10000
		, eIncludeEventsWithEventCauseError = 0x20000
		, eIncludeEventsWithEventCauseTool = 0x40000
		, eIncludeEventsWithEventCauseScript = 0x80000
		, eIncludeEventsWithEventCauseUser = 0x100000
		, eOnlyEventsWithGlobalScope = 0x800000
		, eExcludeEventsWithGlobalScope = 0x1000000
		, eOnlyPostProcessingEvents = 0x2000000
		, eExcludePostProcessingEvents = 0x4000000
		, eUseEventNameAsMask = 0x10000000
		, eCompareEventNameNoCase = 0x20000000
		, eAcceptIfNoEventName = 0x40000000
	}
}
