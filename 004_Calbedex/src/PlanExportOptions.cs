/*
 * Export settings pairing an uploaded file record with three flags for surroundings, gridlines and
 * rooms. Only File carries a DataMember attribute; the flags are plain properties that default to
 * false.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

internal sealed class PlanExportOptions
{
	#region fields
	UploadRecord mFile;
	bool mOnlySurroundings;
	bool mEnableGridlines;
	bool mEnableRooms;
	#endregion
	[DataMember(IsRequired = true)]
	public UploadRecord File
	{
		get { return mFile; }
		set { mFile = value; }
	}
	public bool OnlySurroundings
	{
		get { return mOnlySurroundings; }
		set { mOnlySurroundings = value; }
	}
	public bool EnableGridlines
	{
		get { return mEnableGridlines; }
		set { mEnableGridlines = value; }
	}
	public bool EnableRooms
	{
		get { return mEnableRooms; }
		set { mEnableRooms = value; }
	}
}
