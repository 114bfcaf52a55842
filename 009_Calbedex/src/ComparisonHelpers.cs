/*
 * Compares a named value against task records or other named values, appending one rendered
 * message for each close or same-named match, and loads the record lists those comparisons use.
 * LoadUploadModel fetches the lists for a session's first model file and never returns a null
 * list. FindEntryName turns a file's discipline choice into an item code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class ComparisonHelpers
{
	/// <summary>
	/// One record can add two lines: one when the amounts are within tolerance and another when the
	/// name equals the record title. Each record must have an amount, which LoadUploadModel ensures
	/// by dropping records without one.
	/// </summary>
	public static void AppendComparisons(KeyValuePair<string, double> room, List<TaskRecord> revitRoomInfos, StringBuilder sb)
	{
		foreach (TaskRecord current in revitRoomInfos)
		{
			if (IsWithinTolerance(room.Value, current.GetAmount()!.Value))
			{
				StringBuilder stringBuilder = sb;
				string text = BoxDropdownBuilder.FormatValueWithUnit(room.Key, room.Value);
				string text2 = current.GetTitle();
				double? num = current.GetAmount();
				stringBuilder.AppendLine(MessageCatalog.CreateFromStringPairA(text, BoxDropdownBuilder.FormatValueWithUnit(text2, num!.Value)).Render());
			}
			if (room.Key == current.GetTitle())
			{
				StringBuilder stringBuilder2 = sb;
				string text3 = BoxDropdownBuilder.FormatValueWithUnit(room.Key, room.Value);
				string text4 = current.GetTitle();
				double? num = current.GetAmount();
				stringBuilder2.AppendLine(MessageCatalog.CreateFromStringPairB(text3, BoxDropdownBuilder.FormatValueWithUnit(text4, num!.Value)).Render());
			}
		}
	}

	public static void AppendPairComparisons(KeyValuePair<string, double> room, List<KeyValuePair<string, double>> existingRooms, StringBuilder sb)
	{
		foreach (KeyValuePair<string, double> current in existingRooms)
		{
			if (IsWithinTolerance(room.Value, current.Value))
			{
				sb.AppendLine(MessageCatalog.CreateFromStringPairC(BoxDropdownBuilder.FormatValueWithUnit(room.Key, room.Value), BoxDropdownBuilder.FormatValueWithUnit(current.Key, current.Value)).Render());
			}
			if (room.Key == current.Key)
			{
				sb.AppendLine(MessageCatalog.CreateFromStringPairD(BoxDropdownBuilder.FormatValueWithUnit(room.Key, room.Value), BoxDropdownBuilder.FormatValueWithUnit(current.Key, current.Value)).Render());
			}
		}
	}

	/// <summary>
	/// Rounding the difference to five places absorbs floating error. 10.2 minus 10.0 is slightly
	/// under 0.2 as a double but rounds to 0.2, so it fails. 10.0 against 10.15 gives 0.15 and
	/// passes.
	/// </summary>
	public static bool IsWithinTolerance(double revitRoomElevation, double prepopulatedRoomElevation)
	{
		return Math.Round(Math.Abs(revitRoomElevation - prepopulatedRoomElevation), 5) < 0.2;
	}

	/// <summary>
	/// Matches only when the names are equal and the values agree to three decimals. 3.0004 against
	/// 3.0 rounds to 0 and matches, while 3.0006 rounds to 0.001 and does not.
	/// </summary>
	public static bool MatchesKeyAndValue(string revitElevation, double revitElevationFt, string existingRoomElevation, double existingRoomElevationFt)
	{
		if (Math.Round(Math.Abs(revitElevationFt - existingRoomElevationFt), 3) != 0.0 || revitElevation != existingRoomElevation)
		{
			return false;
		}
		return true;
	}

	public static ItemListStore LoadUploadModel(IProjectApiService application, UploadSession selection)
	{
		string candidateGuid = null;
		ItemListStore checkRoomElevationsCandidateData = new ItemListStore();
		checkRoomElevationsCandidateData.SetSecondaryItems(new List<ValueBox2>());
		checkRoomElevationsCandidateData.SetPrimaryItems(new List<TaskRecord>());
		// This empty store is what the method returns when the fetch throws, because it is
		// replaced only after the fetch succeeds.
		ItemListStore candidateData = checkRoomElevationsCandidateData;
		try
		{
			// A null GUID is passed on when no file counts as a model.
			candidateGuid = selection.Files.FirstOrDefault((PluginWeb_File fi) => fi.IsModel())?.NativeFileGuid;
			ItemListStore checkRoomElevationsCandidateData2 = application.GetItemList(selection.Target.FirstStamp, candidateGuid);
			checkRoomElevationsCandidateData2.SetSecondaryItems(checkRoomElevationsCandidateData2.GetSecondaryItems() ?? new List<ValueBox2>());
			checkRoomElevationsCandidateData2.SetPrimaryItems(checkRoomElevationsCandidateData2.GetPrimaryItems() ?? new List<TaskRecord>());
			candidateData = checkRoomElevationsCandidateData2;
		}
		catch (Exception ex)
		{
			FileLogger.Error("Failed to load in 3D elevation data: ", ex);
			return candidateData;
		}
		// Only non-null records that have an amount are kept, which is the precondition
		// AppendComparisons relies on.
		candidateData.SetPrimaryItems((candidateData.GetPrimaryItems() != null) ? candidateData.GetPrimaryItems().Where((TaskRecord item) => item?.GetAmount().HasValue ?? false).ToList() : new List<TaskRecord>());
		candidateData.SetSecondaryItems(candidateData.GetSecondaryItems() ?? new List<ValueBox2>());
		return candidateData;
	}

	public static string FindEntryName(ProjectInfo ifcBuildingResults, PluginWeb_File selectedFile)
	{
		PluginWeb_Property propertyIfExists = selectedFile.GetPropertyIfExists((Identifier2)(long)Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId.Discipline);
		if (propertyIfExists == null)
		{
			return null;
		}
		string disciplineId = propertyIfExists.DropdownValue.SelectedEntry.Id;
		// Null comes back when no discipline Guid equals the selected entry's Id.
		return ifcBuildingResults.GetItems().Find((PluginEntry discipline) => discipline.Guid == disciplineId)?.ItemCode;
	}
}
