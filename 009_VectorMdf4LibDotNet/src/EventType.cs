namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Type of an event
	/// </summary>
	public enum EventType
	{
		/// <summary>
		/// Each type from eRecording to eMarker has an include bit in EventFilterFlags, 0x0001 to
		/// 0x0040 in the same order.
		/// </summary>
		eEventTypeUnspec = -1
		, eRecording = 0
		, eRecordingInterrupt = 1
		, eAcquisitionInterrupt = 2
		, eStartRecordingTrigger = 3
		, eStopRecordingTrigger = 4
		, eTrigger = 5
		, eMarker = 6
	}
}
