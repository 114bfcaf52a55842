/*
 * Holds the drawing file to show and three switches, for surroundings only, gridlines and rooms,
 * all false until set. Only File is marked as a DataMember, and as required.
 */
using System.Runtime.Serialization;

internal class ViewSettings
{
	private DrawingItem file;

	private bool onlySurroundings;

	private bool enableGridlines;

	private bool enableRooms;

	[DataMember(IsRequired = true)]
	public DrawingItem File
	{
		get
		{
			return file;
		}
		set
		{
			file = value;
		}
	}

	public bool OnlySurroundings
	{
		get
		{
			return onlySurroundings;
		}
		set
		{
			onlySurroundings = value;
		}
	}

	public bool EnableGridlines
	{
		get
		{
			return enableGridlines;
		}
		set
		{
			enableGridlines = value;
		}
	}

	public bool EnableRooms
	{
		get
		{
			return enableRooms;
		}
		set
		{
			enableRooms = value;
		}
	}
}
