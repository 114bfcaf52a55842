/*
 * Wraps a 64-bit identifier in the value type LongKey, which converts implicitly to and from long,
 * parses with the invariant culture, and compares and hashes by its one wrapped value.
 * LongKeyExtensions convert nullable keys, lists, arrays and sequences between LongKey and long or
 * int; null lists pass through as null. SiteRestrictionMapper copies restriction limits and flags
 * between two SiteRestrictions types and DisplayOptions, returning null for null input.
 * PluginFileBase takes its upload file metadata from a PluginWeb_File in its constructor, and
 * changes after that go through its Update methods or its public building model setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Equality, hashing and ordering all read only keyValue, so two keys are interchangeable exactly
/// when their long values match, which lets LongKey serve as a dictionary or sort key.
/// </summary>
public struct LongKey : IEquatable<LongKey>, IComparable<LongKey>, IComparable
{
	private long keyValue;

	public LongKey(long value)
	{
		keyValue = value;
	}

	/// <summary>
	/// With conversions in both directions, a long can be passed wherever a LongKey is expected and
	/// the reverse; CompareTo relies on the LongKey-to-long direction.
	/// </summary>
	public static implicit operator LongKey(long value)
	{
		long value2 = value;
		LongKey result = new LongKey(value2);
		return result;
	}

	public static implicit operator long(LongKey value)
	{
		LongKey key = value;
		long keyValue = key.keyValue;
		return keyValue;
	}

	public override string ToString()
	{
		ref LongKey reference = ref this;
		// The invariant culture gives plain digits with a leading minus, so -42 becomes "-42",
		// text that Parse reads back to the same key.
		string result = reference.keyValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
		return result;
	}

	public long GetValue()
	{
		ref LongKey reference = ref this;
		long keyValue = reference.keyValue;
		return keyValue;
	}

	/// <summary>
	/// Only a boxed LongKey can match; a boxed long of the same value returns false because the
	/// type test does not apply user-defined conversions.
	/// </summary>
	public override bool Equals(object value)
	{
		if (value is LongKey)
		{
			LongKey other = (LongKey)value;
			return Equals(other);
		}
		return false;
	}

	/// <summary>
	/// Delegating to the long hash keeps equal keys on equal hash codes, as Equals requires.
	/// </summary>
	public override int GetHashCode()
	{
		ref LongKey reference = ref this;
		int result = reference.keyValue.GetHashCode();
		return result;
	}

	public static bool TryParse(string valueString, out LongKey value)
	{
		// NumberStyles.Integer accepts surrounding whitespace and a leading sign but no group
		// separators or decimal point, so " 42 " parses while "4,2" and values beyond the long
		// range fail.
		bool result = long.TryParse(valueString, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var result2);
		if (!result)
		{
			// On failure the out value wraps 0 and the method returns false, so callers must check
			// the returned flag rather than the key.
			LongKey result3 = default(LongKey);
			value = result3;
		}
		else
		{
			LongKey result3 = new LongKey(result2);
			value = result3;
		}
		return result;
	}

	public static LongKey Parse(string valueString)
	{
		if (!long.TryParse(valueString, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var result))
		{
			// Null input also ends here, since long.TryParse returns false for null; the message
			// carries the type name and the rejected text.
			throw new ArgumentException(typeof(LongKey).Name + StringResolver.Resolve(539556763) + valueString + StringResolver.Resolve(539609959));
		}
		LongKey result2 = new LongKey(result);
		return result2;
	}

	public static LongKey? ParseNullable(string valueString)
	{
		// Blank or whitespace-only text, or one fixed marker string, gives null instead of
		// throwing; any other text goes to Parse, so non-numeric input still throws.
		if (string.IsNullOrWhiteSpace(valueString) || valueString == StringResolver.Resolve(539619734))
		{
			LongKey? result = null;
			return result;
		}
		return Parse(valueString);
	}

	public bool Equals(LongKey other)
	{
		ref LongKey reference = ref this;
		return reference.keyValue == other.keyValue;
	}

	public int CompareTo(LongKey other)
	{
		// Ordering is numeric, so -5 sorts before 3.
		return ((long)this).CompareTo((long)other);
	}

	public int CompareTo(object value)
	{
		LongKey? value2;
		// Returning 1 for null places every key after null, following the IComparable convention.
		if (value == null)
		{
			return 1;
		}
		// The as test succeeds only for a boxed LongKey; a boxed long or int with the same number
		// throws ArgumentException.
		LongKey? obj = value as LongKey?;
		if (!obj.HasValue)
		{
			throw new ArgumentException(StringResolver.Resolve(539556849) + value);
		}
		value2 = obj;
		return ((long)this).CompareTo((long)value2.Value);
	}
}

internal static class LongKeyExtensions
{
	public static long? ToNullableLong(this LongKey? value)
	{
		LongKey? key = value;
		if (!key.HasValue)
		{
			return null;
		}
		// GetValueOrDefault is safe here because the null case has already returned; the key then
		// converts implicitly to long.
		long? result = key.GetValueOrDefault();
		return result;
	}

	public static List<long> ToLongList(this List<LongKey> inputList)
	{
		// A null list gives null instead of throwing; otherwise ConvertAll builds a new list in
		// the same order.
		if (inputList == null)
		{
			return null;
		}
		List<LongKey> inputList2 = inputList;
		return inputList2.ConvertAll((LongKey key) => key.GetValue());
	}

	public static long[] ToLongArray(this LongKey[] inputArray)
	{
		// Copies element by element into a new array of equal length, so an empty array gives an
		// empty array.
		long[] array = new long[inputArray.Length];
		for (int i = 0; i < inputArray.Length; i++)
		{
			array[i] = inputArray[i].GetValue();
		}
		return array;
	}

	public static IEnumerable<long> ToLongEnumerable(this IEnumerable<LongKey> inputEnumerable)
	{
		IEnumerable<LongKey> inputEnumerable2 = inputEnumerable;
		// Select is lazy, so the source is read only when the result is enumerated, and changes
		// made to the source before then are seen.
		return inputEnumerable2.Select((LongKey key) => key.GetValue());
	}

	public static long ToLong(this LongKey inputItem)
	{
		return inputItem.GetValue();
	}

	public static List<LongKey> ToHlListFromInts(this List<int> inputList)
	{
		if (inputList == null)
		{
			return null;
		}
		List<int> inputList2 = inputList;
		// Each int widens to long, then the implicit conversion wraps it in a LongKey.
		return inputList2.ConvertAll((int input) => (LongKey)input);
	}

	public static LongKey[] ToHlArrayFromInts(this int[] inputArray)
	{
		int[] inputArray2 = inputArray;
		return inputArray2.Select((int input) => (LongKey)input).ToArray();
	}

	/// <summary>
	/// This overload shares its name with the int version; the element type of the list picks which
	/// one is called.
	/// </summary>
	public static List<LongKey> ToHlListFromInts(this List<long> inputList)
	{
		if (inputList == null)
		{
			return null;
		}
		List<long> inputList2 = inputList;
		return inputList2.ConvertAll((long input) => (LongKey)input);
	}

	public static LongKey[] ToHlArrayFromLongs(this long[] inputArray)
	{
		long[] inputArray2 = inputArray;
		return inputArray2.Select((long input) => (LongKey)input).ToArray();
	}
}

internal static class SiteRestrictionMapper
{
	/// <summary>
	/// Copies each field through the DisplayOptions setters into a new instance; null input gives
	/// null output.
	/// </summary>
	public static DisplayOptions ToRestrictionsModel(this AppModels.SiteRestrictions inputRestrictions)
	{
		if (inputRestrictions == null)
		{
			return null;
		}
		// displayOptions2 refers to the same object as displayOptions, so every setter call
		// changes the returned instance.
		DisplayOptions displayOptions = new DisplayOptions();
		DisplayOptions displayOptions2 = displayOptions;
		displayOptions2.SetMaxBuildingPolygons(inputRestrictions.MaxBuildingPolygons);
		displayOptions2.SetUsedBuildingPolygons(inputRestrictions.UsedBuildingPolygons);
		displayOptions2.SetMaxDrawings(inputRestrictions.MaxDrawings);
		displayOptions2.SetUsedDrawings(inputRestrictions.UsedDrawings);
		displayOptions2.SetHasElements(inputRestrictions.HasElements);
		displayOptions2.SetSurroundings(inputRestrictions.Surroundings);
		displayOptions2.SetRooms(inputRestrictions.Rooms);
		displayOptions2.SetGridlines(inputRestrictions.Gridlines);
		displayOptions2.SetLevelsAllowed(inputRestrictions.LevelsAllowed);
		return displayOptions;
	}

	/// <summary>
	/// This source has no Rooms or Gridlines, so the rooms and gridlines flags are always set to false
	/// here rather than carried over.
	/// </summary>
	public static DisplayOptions ToRestrictionsModel(this App.Assets.Columns.CadModelClient.SiteRestrictions inputRestrictions)
	{
		if (inputRestrictions == null)
		{
			return null;
		}
		DisplayOptions displayOptions = new DisplayOptions();
		DisplayOptions displayOptions2 = displayOptions;
		displayOptions2.SetMaxBuildingPolygons(inputRestrictions.MaxBuildingPolygons);
		displayOptions2.SetUsedBuildingPolygons(inputRestrictions.UsedBuildingPolygons);
		displayOptions2.SetMaxDrawings(inputRestrictions.MaxDrawings);
		displayOptions2.SetUsedDrawings(inputRestrictions.UsedDrawings);
		displayOptions2.SetHasElements(inputRestrictions.HasElements);
		displayOptions2.SetSurroundings(inputRestrictions.Surroundings);
		displayOptions2.SetRooms(false);
		displayOptions2.SetGridlines(false);
		displayOptions2.SetLevelsAllowed(inputRestrictions.LevelsAllowed);
		return displayOptions;
	}

	public static AppModels.SiteRestrictions ToSiteRestrictions(this DisplayOptions inputOptions)
	{
		if (inputOptions == null)
		{
			return null;
		}
		AppModels.SiteRestrictions siteRestrictions = new AppModels.SiteRestrictions();
		// siteRestrictions2 and siteRestrictions3 are further names for siteRestrictions, so each
		// assignment lands on the returned object.
		AppModels.SiteRestrictions siteRestrictions2 = siteRestrictions;
		siteRestrictions2.MaxBuildingPolygons = inputOptions.GetMaxBuildingPolygons();
		AppModels.SiteRestrictions siteRestrictions3 = siteRestrictions;
		siteRestrictions3.UsedBuildingPolygons = inputOptions.GetUsedBuildingPolygons();
		siteRestrictions3.MaxDrawings = inputOptions.GetMaxDrawings();
		siteRestrictions.UsedDrawings = inputOptions.GetUsedDrawings();
		siteRestrictions.HasElements = inputOptions.GetHasElements();
		siteRestrictions.Surroundings = inputOptions.GetSurroundings();
		siteRestrictions.Rooms = inputOptions.GetRooms();
		siteRestrictions.Gridlines = inputOptions.GetGridlines();
		siteRestrictions.LevelsAllowed = inputOptions.GetLevelsAllowed();
		return siteRestrictions;
	}

	/// <summary>
	/// The DTO has no Rooms or Gridlines members, so the rooms and gridlines flags are dropped; a
	/// round trip through this method and back always yields false for both.
	/// </summary>
	public static App.Assets.Columns.CadModelClient.SiteRestrictions ToSiteRestrictionsDto(this DisplayOptions inputOptions)
	{
		if (inputOptions == null)
		{
			return null;
		}
		App.Assets.Columns.CadModelClient.SiteRestrictions siteRestrictions = new App.Assets.Columns.CadModelClient.SiteRestrictions();
		// Both aliases refer to the new DTO, so the assignments through them fill the returned
		// object.
		App.Assets.Columns.CadModelClient.SiteRestrictions siteRestrictions2 = siteRestrictions;
		siteRestrictions2.MaxBuildingPolygons = inputOptions.GetMaxBuildingPolygons();
		App.Assets.Columns.CadModelClient.SiteRestrictions siteRestrictions3 = siteRestrictions;
		siteRestrictions3.UsedBuildingPolygons = inputOptions.GetUsedBuildingPolygons();
		siteRestrictions3.MaxDrawings = inputOptions.GetMaxDrawings();
		siteRestrictions.UsedDrawings = inputOptions.GetUsedDrawings();
		siteRestrictions.HasElements = inputOptions.GetHasElements();
		siteRestrictions.Surroundings = inputOptions.GetSurroundings();
		siteRestrictions.LevelsAllowed = inputOptions.GetLevelsAllowed();
		return siteRestrictions;
	}
}

/// <summary>
/// Title, fileName, remarks, fileRevision and boxCadFile are not set by the constructor and stay
/// null until the matching Update method runs.
/// </summary>
internal abstract class PluginFileBase
{
	private string title;

	private string fileName;

	private string sourceFileName;

	private string nativeFileGuid;

	private int buildingModelId;

	private string buildingModelExternalId;

	private DocumentKind fileAssetType;

	private string remarks;

	private int? fileRevision;

	private Calbedex.Plugins.Core.RPC.BoxCADFile boxCadFile;

	/// <summary>
	/// Fixed at construction and readonly, so it cannot change for the life of the object.
	/// </summary>
	public readonly string NativeCadName;

	/// <summary>
	/// inputFile must be non-null, because it is dereferenced without a check. Its FileName is
	/// stored as the source file name, not as FileName, which stays null until UpdateFileName.
	/// </summary>
	protected PluginFileBase(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File inputFile)
	{
		NativeCadName = inputFile.NativeCadName;
		SetNativeFileGuid(inputFile.NativeFileGuid);
		SetBuildingModelId(inputFile.BuildingModelId);
		BuildingModelExternalId = inputFile.BuildingModelExternalId;
		FileAssetType = inputFile.FileAssetType;
		SetSourceFileName(inputFile.FileName);
	}

	public string Title
	{
		get
		{
			PluginFileBase reference = this;
			string result = reference.title;
			return result;
		}
		private set
		{
			title = value;
		}
	}

	public string FileName
	{
		get
		{
			PluginFileBase reference = this;
			string result = reference.fileName;
			return result;
		}
		private set
		{
			fileName = value;
		}
	}

	public string GetSourceFileName()
	{
		PluginFileBase reference = this;
		string result = reference.sourceFileName;
		return result;
	}

	private void SetSourceFileName(string desiredState)
	{
		sourceFileName = desiredState;
	}

	public string GetNativeFileGuid()
	{
		PluginFileBase reference = this;
		string result = reference.nativeFileGuid;
		return result;
	}

	private void SetNativeFileGuid(string value)
	{
		nativeFileGuid = value;
	}

	public int GetBuildingModelId()
	{
		PluginFileBase reference = this;
		int result = reference.buildingModelId;
		return result;
	}

	/// <summary>
	/// Unlike most setters here this one is public, so callers can change the building model id
	/// after construction.
	/// </summary>
	public void SetBuildingModelId(int value)
	{
		buildingModelId = value;
	}

	public string BuildingModelExternalId
	{
		get
		{
			PluginFileBase reference = this;
			string result = reference.buildingModelExternalId;
			return result;
		}
		set
		{
			buildingModelExternalId = value;
		}
	}

	public DocumentKind FileAssetType
	{
		get
		{
			PluginFileBase reference = this;
			DocumentKind result = reference.fileAssetType;
			return result;
		}
		private set
		{
			fileAssetType = value;
		}
	}

	public string GetRemarks()
	{
		PluginFileBase reference = this;
		string result = reference.remarks;
		return result;
	}

	private void SetRemarks(string value)
	{
		remarks = value;
	}

	public int? GetFileRevision()
	{
		PluginFileBase reference = this;
		int? result = reference.fileRevision;
		return result;
	}

	private void SetFileRevision(int? value)
	{
		fileRevision = value;
	}

	public Calbedex.Plugins.Core.RPC.BoxCADFile BoxCadFile
	{
		get
		{
			PluginFileBase reference = this;
			Calbedex.Plugins.Core.RPC.BoxCADFile result = reference.boxCadFile;
			return result;
		}
		private set
		{
			boxCadFile = value;
		}
	}

	/// <summary>
	/// Remarks, revision, title, file name and BoxCadFile have private setters, so these Update
	/// methods are the only way for outside code to change them.
	/// </summary>
	public void UpdateRemarks(string desiredState)
	{
		SetRemarks(desiredState);
	}

	public void UpdateFileRevision(int? desiredState)
	{
		SetFileRevision(desiredState);
	}

	public void UpdateTitle(string desiredState)
	{
		Title = desiredState;
	}

	public void UpdateFileName(string desiredState)
	{
		FileName = desiredState;
	}

	public void UpdateBoxCadFile(Calbedex.Plugins.Core.RPC.BoxCADFile desiredState)
	{
		BoxCadFile = desiredState;
	}
}
