/*
 * Declares read-only access to one creator info record, which callers dispose when done; every
 * getter except GetIndex comes as a pair, a plain form and one that also returns an ErrorCode.
 */
namespace Vector.Mdf4LibDotNet
{
	using System;

	/// <summary>
	/// Interface to access creator info. 
	/// </summary>
	public interface ICreatorInfo : IDisposable, IBase
	{
		uint GetIndex ();

		IComment GetComment ();
		/// <summary>
		/// The ref overload lets the caller check an ErrorCode for this read.
		/// </summary>
		IComment GetComment (ref ErrorCode errorCode);

		ITimeStamp GetTimeStamp ();
		ITimeStamp GetTimeStamp (ref ErrorCode errorCode);

		string GetToolName ();
		string GetToolName (ref ErrorCode errorCode);

		string GetVendorName ();
		string GetVendorName (ref ErrorCode errorCode);

		string GetToolVersion ();
		string GetToolVersion (ref ErrorCode errorCode);

		string GetUserName ();
		string GetUserName (ref ErrorCode errorCode);
	}

} // namespace Vector.Mdf4LibDotNet
