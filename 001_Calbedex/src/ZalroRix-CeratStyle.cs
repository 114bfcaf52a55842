/*
 * Checks, for each uploaded model element, that the project files and drawing sheets tied to its
 * GUID and still without a building-model id receive ids from the project service. ValidateGuids
 * gathers those unresolved files and sheets per element and passes them to TryResolveMissingIds.
 * That method rewrites their external ids, requests a CAD import and lets ApplyResolvedIds copy
 * the returned text and number onto matching files, removing each one it fills. If files remain
 * and the count of returned child and extra items equals their count, one retry runs; otherwise,
 * or after that retry, the check fails. ValidateGuids must set projectId before any resolution
 * call reads it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal sealed class ClashValidator
{
	private readonly IProjectService projectService;

	private readonly CadProgram cadProgram;

	private int projectId;

	public ClashValidator(IProjectService service, CadProgram program)
	{
		projectService = service;
		cadProgram = program;
	}

	public bool ValidateGuids(ProjectDataModel model)
	{
		// The id is stored first because every service call made while resolving this model passes
		// it along.
		projectId = model.ModelData.Project.Id;
		try
		{
			using List<FileUploadItem>.Enumerator enumerator = model.ModelElements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				GuidMatcher matcher = new GuidMatcher();
				matcher.sourceItem = enumerator.Current;
				List<PluginFileBase> list = new List<PluginFileBase>();
				// Both filters require the element's GUID and a building-model id of 0, so only
				// files and sheets still lacking an id are collected.
				list.AddRange(model.ModelData.Files.Where(matcher.MatchesItemGuid).ToList());
				list.AddRange(model.DrawingData.Sheets.Where(matcher.MatchesElementGuid).ToList());
				if (!CollectionHelpers.HasItems(list))
				{
					Logger.Info("Shard er tom eller findes ikke. Springer over.");
					// An element with no unresolved files or sheets is skipped, and the check
					// moves on to the next element.
					continue;
				}
				// A failure for any element ends the loop at once and fails the whole check,
				// leaving later elements unprocessed.
				if (!TryResolveMissingIds(list, matcher.sourceItem.Guid, retry: false))
				{
					return false;
				}
			}
		}
		catch (Exception ex)
		{
			// Exceptions, including the PluginException thrown by ApplyResolvedIds when no file
			// matches, end up here and turn into false.
			Logger.Error("UploaderDesignFileIndhold fejlede.", ex);
			return false;
		}
		return true;
	}

	private bool TryResolveMissingIds(List<PluginFileBase> files, string guid, bool retry)
	{
		NameRewriter rewriter = new NameRewriter();
		rewriter.pattern = guid;
		// RewriteName also writes each name into the file's BuildingModelExternalId, which
		// NameMatcher later compares with the text of the returned items.
		List<string> list = files.Select(rewriter.RewriteName).ToList();
		ProjectExportData exportData = projectService.CreateCadImport(cadProgram, list, rewriter.pattern, projectId, retry);
		// Every file that receives an id is removed, so afterwards the list holds only files that
		// are still unresolved.
		ApplyResolvedIds(ref files, retry, exportData);
		if (!CollectionHelpers.HasItems(files))
		{
			Logger.Info("Ingen CadObject manglende IDs er identificeret.");
			return true;
		}
		List<CountLabel> list2 = new List<CountLabel>();
		if (exportData.GetChildItems() != null)
		{
			list2.AddRange(exportData.GetChildItems());
		}
		if (exportData.GetExtraItems() != null)
		{
			list2.AddRange(exportData.GetExtraItems());
		}
		// Example: with two files left, one child item and one extra item give a count of 2, which
		// equals the file count, so the first pass retries; any other count fails at once.
		if (!CollectionHelpers.HasItems(list2) || list2.Count != files.Count)
		{
			Logger.Error("CadObject manglende IDs kunne ikke matches.");
			return false;
		}
		if (!retry)
		{
			// The retry sets retry to true, so ApplyResolvedIds assigns each returned item to the
			// first remaining file instead of matching by name.
			return TryResolveMissingIds(files, rewriter.pattern, retry: true);
		}
		Logger.Error("CadObject manglende IDs kunne ikke afhjælpes. Tjek den fejlende CadObject i objektslisten.");
		return false;
	}

	private static void ApplyResolvedIds(ref List<PluginFileBase> files, bool takeFirst, ProjectExportData exportData)
	{
		if (EnumHelper.IsEmpty(exportData.GetItemList()))
		{
			return;
		}
		foreach (ValueHolder3 item in exportData.GetItemList())
		{
			NameMatcher matcher = new NameMatcher();
			matcher.target = item;
			PluginFileBase file = (takeFirst ? files[0] : files.FirstOrDefault(matcher.MatchesName));
			if (file == null)
			{
				Logger.Error("CadObject med fejlende ID kunne ikke matches: " + matcher.target.GetText() + ".");
				throw new PluginException("DesignDataStore manglende ID kunne ikke identificeres.");
			}
			file.BuildingModelExternalId = matcher.target.GetText();
			file.SetBuildingModelId(matcher.target.GetNumber());
			files.Remove(file);
		}
	}

	private sealed class NameMatcher
	{
		public ValueHolder3 target;

		internal bool MatchesName(PluginFileBase file)
		{
			// A null target yields null text, which matches only files whose external id is also
			// null.
			return file.BuildingModelExternalId == target?.GetText();
		}
	}

	private sealed class GuidMatcher
	{
		public FileUploadItem sourceItem;

		internal bool MatchesItemGuid(WebFileUpload file)
		{
			return file.GetNativeFileGuid() == sourceItem.Guid && file.GetBuildingModelId() == 0;
		}

		internal bool MatchesElementGuid(SheetRecord sheet)
		{
			return sheet.SourceModelGuid == sourceItem.Guid && sheet.GetBuildingModelId() == 0;
		}
	}

	private sealed class NameRewriter
	{
		public string pattern;

		internal string RewriteName(PluginFileBase file)
		{
			string name = HashHelper.HashIfNeeded(file.GetNativeFileGuid(), pattern, null);
			file.BuildingModelExternalId = name;
			return name;
		}
	}
}
internal class LabelProvider : ExportedFile
{
	[SpecialName]
	public override string CreateElementName()
	{
		return "Datatypen \"Dearea\" forventede en værdi af dato medens den var ";
	}
}
/// <summary>
/// Immutable two-value holder whose equality and hash use the default comparers of both component
/// types.
/// </summary>
internal sealed class Pair<T0, T1>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 second;

	[DebuggerHidden]
	public Pair(T0 firstValue, T1 secondValue)
	{
		first = firstValue;
		second = secondValue;
	}

	public T0 First()
	{
		return first;
	}

	public T1 Second()
	{
		return second;
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		if ((object)this == obj)
		{
			return true;
		}
		if (obj is Pair<T0, T1> other && EqualityComparer<T0>.Default.Equals(first, other.first))
		{
			return EqualityComparer<T1>.Default.Equals(second, other.second);
		}
		return false;
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Both component hashes are combined, so pairs that are equal under Equals produce the
		// same hash code.
		return (1658074423 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		T0 val = first;
		string text;
		// A null component prints as nothing, so a pair of null and 5 gives "Key = , Value = 5".
		if ((object)val == null)
		{
			text = null;
		}
		else
		{
			T0 val2 = val;
			text = val2.ToString();
		}
		T1 val3 = second;
		string text2;
		if ((object)val3 == null)
		{
			text2 = null;
		}
		else
		{
			T1 val4 = val3;
			text2 = val4.ToString();
		}
		return $"Key = {text}, Value = {text2}";
	}
}
/// <summary>
/// Stores the name given to the constructor and returns it read-only through KeyName, on
/// properties, fields and parameters.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class KeyNameAttribute : Attribute
{
	private readonly string keyName;

	public KeyNameAttribute([Marker] string name)
	{
		keyName = name;
	}

	[LocalizedText]
	public string KeyName
	{
		get
		{
			return keyName;
		}
	}
}
